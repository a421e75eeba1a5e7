// Stand-in for the engine's renderer: prints what a player would see, as text.
using System.Linq;
using System.Text;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace Player
{
    public static class ScreenPrinter
    {
        /// <summary>
        /// The active screens, each visible label's text, each enabled button's name, what OnGUI
        /// drew in the last frame and, in a mission, the units on the board and the aliens' lurk zones.
        /// </summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            // In a mission the game scene, loaded beside the loading scene, holds the board.
            text.AppendLine("== scene " + (GameManager.Instance != null ? Scenes.Game : Host.CurrentScene));
            foreach (EvteLio.SpaceHulk.GUI.GUIScreen screen in Object.FindObjectsOfType<EvteLio.SpaceHulk.GUI.GUIScreen>())
                text.AppendLine("screen  " + screen.name);
            foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && !string.IsNullOrEmpty(l.text)))
                text.AppendLine("label   " + label.text);
            foreach (Collider button in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.GetComponentInParent<UIRoot>() != null))
                text.AppendLine("button  " + button.name);
            foreach (GUIItem item in GUI.Drawn)
                text.AppendLine("gui     " + item.Kind + " " + item.Text);
            if (GameManager.Instance != null && SHModel.Instance != null)
            {
                SHUnit current = SHTurnController.Instance.GetCurrentUnit();
                foreach (GameUnit unit in SHModel.Instance.Units)
                {
                    SHUnit u = (SHUnit)unit;
                    if (u.SafeTile == null || u.IsOutOfPlay())
                        continue;
                    text.AppendLine("unit    unit_" + u.Id + " " + u.SHID + " " + u.Faction + " tile_" + u.SafeTile.Id
                        + " facing " + u.Direction + " AP " + u.AP + (u.IsDead() ? " dead" : "") + (u == current ? " (selected)" : ""));
                }
                foreach (LurkPlace place in SHModel.Instance.GenestealerData.LurkPlaces.Values)
                    text.AppendLine("lurk    lurk_" + place.EntryPoint.Id);
            }
            return text.ToString();
        }
    }
}
