// Stand-in for the engine's renderer: prints what a player would see, as text.
using System.Globalization;
using System.Linq;
using System.Text;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.TXEditor;
using EvteLio.SpaceHulk.GUI;
using UnityEngine;
using Button = EvteLio.SpaceHulk.GUI.Button;

namespace Player
{
    public static class ScreenPrinter
    {
        /// <summary>
        /// The active screens, each visible label's text, each enabled or greyed button's name (the chosen
        /// language or chapter and the pad's selection marked), each slider's value, what OnGUI
        /// drew in the last frame and, in a mission, the units on the board and the aliens' lurk zones.
        /// </summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            // In a mission the game scene, loaded beside the loading scene, holds the board.
            text.AppendLine("== scene " + (GameManager.Instance != null ? Scenes.Game : Host.CurrentScene));
            foreach (EvteLio.SpaceHulk.GUI.GUIScreen screen in Object.FindObjectsOfType<EvteLio.SpaceHulk.GUI.GUIScreen>())
                text.AppendLine("screen  " + screen.name);
            foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && !string.IsNullOrEmpty(l.text) && Drawn(l)
                && l.GetComponentInParent<CursorHint>() == null && l.GetComponentInParent<GUIFromWorldspaceCost>() == null))
            {
                AchievementHolder achievement = label.name == "Name" ? label.GetComponentInParent<AchievementHolder>() : null;
                text.AppendLine("label   " + label.text + (achievement != null && achievement.State == AchievementHolder.HolderState.Unlocked ? " (unlocked)" : ""));
            }
            foreach (Collider button in Object.FindObjectsOfType<Collider>().Where(c => (c.enabled || Greyed(c)) && c.GetComponentInParent<UIRoot>() != null && Drawn(c)))
            {
                // A language or chapter button marks the one chosen; the pad's selection is a button with key navigation.
                LanguageButton choice = button.GetComponent<LanguageButton>();
                text.AppendLine("button  " + button.name + (Greyed(button) ? " (greyed)" : "") + (choice != null && choice.IsActiveLanguage ? " (chosen)" : "")
                    + (button.gameObject == UICamera.selectedObject && button.GetComponent<UIButtonKeys>() != null ? " (selected)" : ""));
            }
            foreach (EvteLio.SpaceHulk.GUI.Slider slider in Object.FindObjectsOfType<EvteLio.SpaceHulk.GUI.Slider>().Where(Drawn))
                text.AppendLine("slider  " + slider.name + " " + slider.Result.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            foreach (GUIItem item in GUI.Drawn)
                text.AppendLine("gui     " + item.Kind + " " + item.Text);
            if (SceneManager.Instance != null && !SceneManager.Instance.IsInGame)
                DescribeEditor(text);
            if (GameManager.Instance != null && SHModel.Instance != null)
            {
                SHUnit current = SHTurnController.Instance.GetCurrentUnit();
                foreach (GameUnit unit in SHModel.Instance.Units)
                {
                    SHUnit u = (SHUnit)unit;
                    if (u.SafeTile == null || u.IsOutOfPlay())
                        continue;
                    SHWeapon weapon = u == current ? u.GetRangeWeapon() : null;
                    text.AppendLine("unit    unit_" + u.Id + " " + u.SHID + " " + u.Faction + " tile_" + u.SafeTile.Id
                        + " facing " + u.Direction + (u.IsDead() ? " dead" : " AP " + u.PersonalAP) + (u == current ? " (selected)" : "")
                        + (weapon == null ? "" : " ammo " + (weapon.Ammo == 0 ? "unlimited" : weapon.LoadedAmmo + "/" + weapon.Ammo) + (weapon.Jammed ? " jammed" : "")));
                }
                text.AppendLine("CP      " + SHModel.Instance.CP);
                // The tile info over the confirmed tile: its cost badge and the hint (the hit chance).
                foreach (GUIFromWorldspaceCost cost in Object.FindObjectsOfType<GUIFromWorldspaceCost>().Where(Drawn))
                    text.AppendLine("cost    tile_" + ActionManager.Instance.LastConfirmationTile.Id + " AP " + cost.apLabel.text + (cost.cpLabel.enabled ? " CP " + cost.cpLabel.text : ""));
                if (CursorHint.Instance != null && CursorHint.Instance.enabled && Drawn(CursorHint.Instance))
                    text.AppendLine("hint    " + CursorHint.Instance.GetComponentInChildren<UILabel>().text);
                // The shoulder camera's big view is its window's HUD texture hidden (POVCameraFullscreen).
                if (Object.FindObjectsOfType<POVCameraFullscreen>().Any(p => !p.hudElement.activeSelf))
                    text.AppendLine("view    POV big");
                foreach (LurkPlace place in SHModel.Instance.GenestealerData.LurkPlaces.Values)
                    text.AppendLine("lurk    lurk_" + place.EntryPoint.Id);
                // The active camera: the ground point its rig heads for (an action shot's rig where
                // it stands), the rig's turn, the overview's zoom and the field of view.
                CameraType kind = CameraManager.Instance.GetActiveCameraType();
                BaseCamera rig = CameraManager.Instance.GetCurrentCamera();
                Vector3 target = rig != null ? rig.GetTargetPosition() : CameraManager.Instance.ActionCamera.Container.position;
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera  {0} target {1:0.##;-0.##;0},{2:0.##;-0.##;0},{3:0.##;-0.##;0} turned {6:0}{4} fov {5:0.#}", kind, target.x, target.y, target.z,
                    kind == CameraType.OVERVIEW ? string.Format(CultureInfo.InvariantCulture, " zoom {0:0.##}", CameraManager.Instance.OverviewCamera.CurrentZoomDist) : "", CameraManager.Instance.GetActiveCamera().fieldOfView,
                    (rig != null ? rig.Container : CameraManager.Instance.ActionCamera.Container).eulerAngles.y));
            }
            return text.ToString();
        }

        /// <summary>
        /// Whether a widget shows: under a UI root, only while that root's GUI camera is live, the
        /// camera that clicks are picked through (UICamera).
        /// </summary>
        static bool Drawn(Component widget)
        {
            UIRoot root = widget.GetComponentInParent<UIRoot>();
            UICamera camera = root != null ? root.GetComponentInChildren<UICamera>(true) : null;
            return camera == null || camera.enabled && camera.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// A greyed button: the game's Button inactive, or a menu button in its Inactive state, which
        /// switches its collider off.
        /// </summary>
        static bool Greyed(Component button)
        {
            Button plain = button.GetComponent<Button>();
            MenuButton menu = button.GetComponent<MenuButton>();
            return plain != null && plain.Inactive || menu != null && menu.State == MenuButton.ButtonState.Inactive;
        }

        /// <summary>
        /// The level editor: the file name (with "*" when modified), the placed assets with their
        /// board position and turn, the selection, and each open inspector with its fields.
        /// </summary>
        static void DescribeEditor(StringBuilder text)
        {
            text.AppendLine("file    " + UIBackground.Instance.FileInfoText.text);
            foreach (SceneAssetContainer placed in SceneManager.Instance.SceneContainer.GetComponentsInChildren<SceneAssetContainer>())
            {
                Vector3 at = placed.transform.position;
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "asset   {0} ({1}) at {2},{3} turned {4}{5}", placed.name, placed.SceneAsset.Asset.Name,
                    at.x, at.z, Mathf.Round(placed.transform.eulerAngles.y), SelectionManager.Instance.IsSelected(placed.SceneAsset) ? " (selected)" : ""));
            }
            foreach (ComponentEditorBase inspector in Object.FindObjectsOfType<ComponentEditorBase>())
            {
                text.AppendLine("inspect " + inspector.Name);
                foreach (CheckboxButton box in inspector.GetComponentsInChildren<CheckboxButton>())
                    text.AppendLine("field   " + box.name + (box.Checked ? " [x]" : " [ ]"));
                foreach (UILabel label in inspector.GetComponentsInChildren<UILabel>().Where(l => l.transform.parent.name != "Comp assets"))
                    text.AppendLine("field   " + label.transform.parent.name + ": " + label.text);
            }
            // The entries of an open list or variable tree, under the name a click takes.
            foreach (IGrouping<string, GameObject> entries in EngineLoop.AllObjects.Where(g => g.activeInHierarchy && (g.GetComponent<TreeElement>() != null || g.GetComponent<ListItem>() != null)).GroupBy(g => g.name))
            {
                int n = 0;
                foreach (GameObject entry in entries)
                    text.AppendLine("choice  " + entry.name + "#" + ++n + " " + entry.GetComponentInChildren<UILabel>().text);
            }
        }
    }
}
