/*
 * Turns a localized paragraph with brace-delimited expressions into label text whose values can be
 * refreshed on demand. SetText parses each {...} span into an Expression and rewrites the span to
 * hold that expression's index. UpdateGUI then fills each index with the expression's current
 * Value. OnStart creates the expression list before it loads the scene's objectives text, so
 * SetText cannot run before Start.
 */
using Game.Model;
using System.Collections.Generic;

namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// Panel containing a paragraph with variable text substitution.
    /// 
    /// The Instance property can be queried from any build, it'll return null when not present.
    /// </summary>
    public class ObjectivesList : Panel
    {
        public static ObjectivesList Instance { get; private set; }

        [UnityEngine.SerializeField]
        private UILabel paragraphText = null;

        private List<MissionControlSystem.Expression> expressions;
        private string originalText = string.Empty;

        protected override void OnAwake()
        {
            Instance = this;
        }
        protected override void OnStart()
        {
            expressions = new List<MissionControlSystem.Expression>();
            SetText(Localizer.GetText(SceneManager.Instance.Info.ObjectivesListKey));
        }

        public void SetText(string text)
        {
            expressions.Clear();

            string rips = text;
            int firstNdx = 0;
            int secondNdx = 0;
            // Trace for "Kill {a} of {b}": the first brace is at 5 and its match at 7, so "a" is
            // parsed and the text becomes "Kill {0} of {b}". The increment moves the scan to 6,
            // the next brace is found at 12, and the final text is "Kill {0} of {1}".
            for (; firstNdx > -1; firstNdx++)
            {
                firstNdx = rips.IndexOf('{', firstNdx);
                if (firstNdx < 0)
                {
                    break;
                }

                secondNdx = rips.IndexOf('}', firstNdx);
                int n = secondNdx - firstNdx;

                expressions.Add(MissionControlSystem.Expression.Parse(rips.Substring(firstNdx + 1, n - 1)));
                // Keeps everything up to and including the opening brace and appends the index.
                // The closing brace is re-added from rips.Substring(secondNdx).
                string ooo = rips.Substring(0, firstNdx + 1) + (expressions.Count - 1);
                rips = ooo + rips.Substring(secondNdx);
            }

            originalText = rips;
            UpdateGUI();
        }

        public void UpdateGUI()
        {
            string rtn = originalText;

            for (int i = 0; i < expressions.Count; i++)
            {
                // Including the braces in the search means "{1}" cannot match inside "{10}".
                rtn = rtn.Replace("{" + i + "}", string.Empty + expressions[i].Value);
            }

            paragraphText.text = rtn;
        }

        protected void OnDestroy()
        {
            Instance = null;
        }
    }
}
