// Stand-in for the engine's renderer: prints what a player would see, as text.
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
    public static class ScreenPrinter
    {
        /// <summary>
        /// The active screens, each visible label's text, each enabled button's name, and what OnGUI
        /// drew in the last frame.
        /// </summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("== scene " + Host.CurrentScene);
            foreach (EvteLio.SpaceHulk.GUI.GUIScreen screen in Object.FindObjectsOfType<EvteLio.SpaceHulk.GUI.GUIScreen>())
                text.AppendLine("screen  " + screen.name);
            foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && !string.IsNullOrEmpty(l.text)))
                text.AppendLine("label   " + label.text);
            foreach (Collider button in Object.FindObjectsOfType<Collider>().Where(c => c.enabled))
                text.AppendLine("button  " + button.name);
            foreach (GUIItem item in GUI.Drawn)
                text.AppendLine("gui     " + item.Kind + " " + item.Text);
            return text.ToString();
        }
    }
}
