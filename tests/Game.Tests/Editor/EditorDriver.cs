using System.Linq;
using EvteLio.TXEditor;
using EvteLio.TXEditor.Viewport;
using GarroTix.NetworkedCombatSystem;
using Player;
using UnityEngine;

namespace Game.Tests.Editor
{
    /// <summary>
    /// Starts the host's editor scene and works it as a user does: the mouse over the viewport,
    /// clicks, drags and keys through the viewport collider, buttons through their messages.
    /// </summary>
    public static class EditorDriver
    {
        public static void Start()
        {
            GameSetup.InitGlobal();
            // The editor starts without a running mission.
            Combat.Model = null;
            GameSetup.ClearSightData();
            Host.Init();
            Host.Start("Editor");
            Host.RunFrames(2);
        }

        static GameObject Viewport { get { return ViewportCollider.Instance.gameObject; } }

        /// <summary>
        /// Points the mouse at a spot on the ground inside the viewport.
        /// </summary>
        public static void PointAt(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            Input.SetMousePosition(screen);
            UICamera.lastTouchPosition = new Vector2(screen.x, screen.y);
            Host.RunFrames(1);
        }

        public static void Click(Vector3 world, bool shift = false)
        {
            Input.SetKey(KeyCode.LeftShift, shift);
            PointAt(world);
            UICamera.SimulateClick(Viewport);
            Input.SetKey(KeyCode.LeftShift, false);
            Host.RunFrames(1);
        }

        /// <summary>
        /// A left-button drag in the viewport from one spot to another.
        /// </summary>
        public static void Drag(Vector3 from, Vector3 to)
        {
            PointAt(from);
            UICamera.SimulatePress(Viewport, true);
            UICamera.SimulateDrag(Viewport, new Vector2(4f, 0f));
            PointAt(to);
            UICamera.SimulatePress(Viewport, false);
            Host.RunFrames(1);
        }

        /// <summary>
        /// A Shift-drag from a placed asset, as the viewport hands a drag start to the tools.
        /// </summary>
        public static void Copy(Vector3 from, Vector3 to)
        {
            Input.SetKey(KeyCode.LeftShift, true);
            PointAt(from);
            ViewportManager.Instance.OnDragStart(-1);
            Input.SetKey(KeyCode.LeftShift, false);
            PointAt(to);
            ViewportManager.Instance.OnDragEnd();
            Host.RunFrames(1);
        }

        /// <summary>
        /// Drags an asset from the assets panel and drops it on the viewport spot.
        /// </summary>
        public static SceneAsset Place(string assetName, Vector3 world)
        {
            var sceneAsset = new SceneAsset(AssetsManager.Instance.AssetsByIndex.First(a => a.Name == assetName));
            PlaceSceneAssetTool.Instance.SetCurrentAsset(sceneAsset);
            PointAt(world);
            ViewportManager.Instance.OnDragEnd();
            Host.RunFrames(1);
            return sceneAsset;
        }

        public static void Key(KeyCode key)
        {
            Input.PressKey(key);
            Host.RunFrames(1);
        }

        public static void Menu(string button)
        {
            Host.Click(button);
        }

        /// <summary>
        /// Opens the component's inspector in the inspector panel, as selecting it in the editor does.
        /// </summary>
        public static ComponentEditorBase Inspect(SceneAsset sceneAsset)
        {
            IEditableComponent component = sceneAsset.GetContainer().GetComponentsInChildren<SceneComponent>().OfType<IEditableComponent>().First();
            GameObject editor = NGUITools.AddChild(Host.Find("Inspector Panel"), component.GetEditorPrefab());
            editor.GetComponent<ComponentEditorBase>().SceneComponent = component;
            Host.RunFrames(1);
            return editor.GetComponent<ComponentEditorBase>();
        }

        /// <summary>
        /// Clicks a widget by its path below a window or panel.
        /// </summary>
        public static void Click(Component window, string path)
        {
            UICamera.SimulateClick(EvteLio.Helpers.TransformHelper.FindChildRecursively(window.transform, path).gameObject);
            Host.RunFrames(1);
        }

        public static T[] Placed<T>() where T : Component
        {
            return SceneManager.Instance.SceneContainer.GetComponentsInChildren<T>();
        }
    }
}
