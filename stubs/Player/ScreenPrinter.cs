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
        /// The active screens, each visible label's text, each enabled button's name, each slider's value, what OnGUI
        /// drew in the last frame and, in a mission, the units on the board.
        /// </summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("== scene " + Host.CurrentScene);
            foreach (EvteLio.SpaceHulk.GUI.GUIScreen screen in Object.FindObjectsOfType<EvteLio.SpaceHulk.GUI.GUIScreen>())
                text.AppendLine("screen  " + screen.name);
            foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && !string.IsNullOrEmpty(l.text)))
                text.AppendLine("label   " + label.text);
            foreach (Collider button in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.GetComponentInParent<UIRoot>() != null))
                text.AppendLine("button  " + button.name);
            foreach (EvteLio.SpaceHulk.GUI.Slider slider in Object.FindObjectsOfType<EvteLio.SpaceHulk.GUI.Slider>())
                text.AppendLine("slider  " + slider.name + " " + slider.Result.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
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
            }
            return text.ToString();
        }
    }
}
