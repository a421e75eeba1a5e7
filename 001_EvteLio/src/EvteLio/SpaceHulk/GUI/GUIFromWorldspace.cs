/*
 * Keeps a sprite and label on the UI over a world-space transform by projecting that transform
 * through the overview camera in every LateUpdate. The static factories add a prefab under the
 * bottom-left anchor and set the target. Unity screen coordinates also start at the bottom left,
 * so the projected pixel position, scaled by the root's pixel size adjustment, lands at the
 * matching UI spot. The panel is hidden when the overview camera is off, when the GUI is hidden,
 * when a key-only marker is suppressed, or when the point falls off screen, and the object
 * destroys itself once its target is gone.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class GUIFromWorldspace : MonoBehaviour
    {
        public Transform WorldSpacePosition;
        public UISprite sprite;
        public UILabel label;

        private UIPanel panel;
        private Camera mainCam;
        private UIRoot uiRoot;
        public bool ShowOnlyIfKeyPressed;

        private void Start()
        {
            mainCam = CameraManager.Instance.OverviewCamera.Camera;
            panel = GetComponent<UIPanel>();
            uiRoot = IngameGUIManager.Instance.UIRoot;
        }
        public void Remove()
        {
            if (gameObject != null)
                NGUITools.Destroy(gameObject);
        }

        public Vector3 Offset
        {
            get
            {
                return sprite.transform.localPosition;
            }
            set
            {
                // Label and sprite share one offset; the getter reads it back from the sprite.
                label.transform.localPosition = sprite.transform.localPosition = value;
            }
        }

        protected virtual void LateUpdate()
        {
            // A cleared or destroyed target makes the marker destroy itself.
            if (WorldSpacePosition == null)
            {
                Remove();
                return;
            }

            if (GarroTix.NetworkedCombatSystem.Model.SHModel.Instance == null || GarroTix.NetworkedCombatSystem.Model.GameModel.Instance == null)
                 return;

            // The GUI-hidden check is waived for the Opening2P combat type, so markers stay up
            // there while the in-game GUI is hidden; an inactive overview camera hides them in
            // every case.
            if (!CameraManager.Instance.OverviewCamera.IsActive ||
                (GarroTix.NetworkedCombatSystem.Combat.CombatType != GarroTix.NetworkedCombatSystem.CombatTypes.Opening2P&& IngameGUIManager.Instance.IsVisible == false))
            {
                panel.enabled = false;
                return;
            }
            else
            {
                panel.enabled = true;
            }

            if (GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.CurrentGameType == GameType.P2P && ShowOnlyIfKeyPressed
                && IngameGUIManager.Instance.GUIFromWorldspaceHidden)
            {
                panel.enabled = false;
                return;
            }
            Vector3 screenPos = mainCam.WorldToScreenPoint(WorldSpacePosition.position);
            // Points up to 20 pixels past an edge still show: at x = -15 the marker is drawn, at x
            // = -25 the panel is hidden.
            if (screenPos.x < -20 || screenPos.x > ScreenUtils.GetScreenWidth(ScreenType.TV) + 20)
            {
                panel.enabled = false;
                return;
            }
            if (screenPos.y < -20 || screenPos.y > ScreenUtils.GetScreenHeight(ScreenType.TV) + 20)
            {
                panel.enabled = false;
                return;
            }
            panel.enabled = true;
            // Every marker gets a fixed depth of 50 before screen pixels are scaled into UI units
            // by pixelSizeAdjustment.
            screenPos.z = 50;
            transform.localPosition = screenPos * uiRoot.pixelSizeAdjustment;
        }

        public virtual string Sprite
        {
            get
            {
                return sprite.spriteName;
            }
            set
            {
                // Only string.Empty hides the sprite; any other value, null included, takes the
                // else branch. A shown sprite follows this component's enabled flag and is resized
                // pixel-perfect to its new image.
                if (value == string.Empty)
                {
                    sprite.enabled = false;
                }
                else
                {
                    sprite.enabled = enabled;
                    sprite.spriteName = value;
                    NGUITools.MakePixelPerfect(sprite.transform);
                }
            }
        }

        public virtual string Text
        {
            get
            {
                return label.text;
            }
            set
            {
                if (value == string.Empty)
                {
                    label.enabled = false;
                }
                else
                {
                    // As with Sprite, the label is shown only if this component is enabled.
                    label.enabled = enabled;
                    label.text = value;
                }
            }
        }

        public static GUIFromWorldspace InstatiateSelf(Transform worldSpacePosition)
        {
            GUIFromWorldspace newComponent = (GUIFromWorldspace)NGUITools.AddChild(IngameGUIManager.Instance.BottomLeftAnchor, IngameGUIManager.Instance.worldPositionPrefab).GetComponent<GUIFromWorldspace>();
            newComponent.WorldSpacePosition = worldSpacePosition;
            return newComponent;
        }

        public static GUIFromWorldspaceCost InstatiateCost(Transform worldSpacePosition)
        {
            // Works like InstatiateSelf but uses the tile cost prefab, whose root has to hold a
            // GUIFromWorldspaceCost for the cast to yield a component.
            GUIFromWorldspaceCost newComponent = (GUIFromWorldspaceCost)NGUITools.AddChild(IngameGUIManager.Instance.BottomLeftAnchor, IngameGUIManager.Instance.tileCostPrefab).GetComponent<GUIFromWorldspaceCost>();
            newComponent.WorldSpacePosition = worldSpacePosition;
            return newComponent;
        }
    }
}
