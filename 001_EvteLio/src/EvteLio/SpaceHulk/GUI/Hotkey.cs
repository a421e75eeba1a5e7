/*
 * Shows a keyboard-shortcut hint label next to a Button. Setting Text formats it and sizes the
 * background to fit. SetPosition places the hint relative to the button's hint container and
 * scales it for retina or low-resolution screens. Enabling and disabling toggle its widgets and
 * make paired EnableHelpText and DisableHelpText calls on the in-game GUI manager.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class Hotkey : MonoBehaviour
    {
        [SerializeField]
        private UILabel label;
        [SerializeField]
        private UISlicedSprite back;
        [SerializeField]
        private UISprite line;

        public string Text
        {
            get
            {
                return this.label.text;
            }

            set
            {
                string text;
                string desc = string.Empty;
                // The split only applies when a newline appears after the first character. For
                // "Move\nWalk" the index is 4 and becomes 5, giving "MOVE\n" plus "    [aaccaa]-
                // Walk", an NGUI colour tag on the description. A leading newline gives index 0,
                // so the whole string is just upper-cased.
                int split = value.IndexOf('\n');
                if (split > 0)
                {
                    split++;
                    text = value.Substring(0, split).ToUpper();
                    desc = "    [aaccaa]- " + value.Substring(split);
                }
                else
                {
                    text = value.ToUpper();
                }
                this.label.text = text + desc;

                //set size
                Vector3 v = this.back.transform.localScale;
                // The background is the label's rendered size plus 5 units of padding on each
                // axis.
                v.x = this.label.transform.localScale.x * this.label.relativeSize.x + 5;
                v.y = this.label.transform.localScale.y * this.label.relativeSize.y + 5;
                this.back.transform.localScale = v;
            }
        }

        public Button Button { get; set; }

        public void SetPosition()
        {
            if (this.Button != null)
            {
                float k = 77.0f;
                // Takes a point 15 units left and 77 up from the hint container's local position,
                // converts it to world space and then into this hint's parent space. z is
                // flattened and x and y rounded to whole units.
                Vector3 v = this.Button.HintContainer.transform.TransformPoint(this.Button.HintContainer.transform.localPosition + new Vector3(-15, k, 0));
                
                v = transform.parent.InverseTransformPoint(v);
                v.z = 0;
                v.x = Mathf.Round(v.x);
                v.y = Mathf.Round(v.y);
                
                this.transform.localPosition = v;
                // Normal resolution keeps whatever scale the hint already has.
                if (ScaleUI.IsRetina())
                {
                    this.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
                }
                else if (ScaleUI.IsLowRes())
                {
                    this.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                }
            }
        }

        private void OnEnable()
        {
            this.back.enabled = true;
            this.label.enabled = true;
            if (this.line != null)
                this.line.enabled = true;
            if (IngameGUIManager.Instance != null)
            {
                IngameGUIManager.Instance.EnableHelpText();
            }
        }

        private void OnDisable()
        {
            // Any exception while disabling is logged instead of propagating.
            try
            {
                this.label.enabled = false;
                this.back.enabled = false;
                if (this.line != null)
                    this.line.enabled = false;
                if (IngameGUIManager.Instance != null)
                {
                    IngameGUIManager.Instance.DisableHelpText();
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Exception in HotKey:OnDisable => " + e.Message + " " + e.StackTrace);
            }
        }
    }
}
