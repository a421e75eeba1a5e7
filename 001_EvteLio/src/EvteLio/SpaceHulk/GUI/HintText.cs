/*
 * A single on-screen hint box. The static ShowHint and HideHint forward to the most recently
 * awoken instance and do nothing when none exists. Showing enables the label and the background
 * and widens the background to fit the text.
 */
using UnityEngine;
using EvteLio.Helpers;

namespace EvteLio.SpaceHulk.GUI
{
    public class HintText : MonoBehaviour
    {
        [SerializeField]
        private UISprite backgroundSprite;

        [SerializeField]
        private UILabel label;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Every time the object is enabled, the hint starts hidden.
        /// </summary>
        private void OnEnable()
        {
            Hide();
        }

        private static HintText instance { get; set; }

        private void ShowText(string text)
        {
            label.enabled = true;
            backgroundSprite.enabled = true;
            label.text = text;
            Vector3 scale = backgroundSprite.transform.localScale;
            // The width is the label's scaled size plus 10 of padding; for example, scale.x 20 and
            // relativeSize.x 4.5 give 100.
            scale.x = label.transform.localScale.x * label.relativeSize.x + 10;
            backgroundSprite.transform.localScale = scale;
        }

        private void Hide()
        {
            label.enabled = false;
            backgroundSprite.enabled = false;
        }

        public static void ShowHint(string text)
        {
            if (instance != null)
            {
                instance.ShowText(text);
            }
        }

        public static void HideHint()
        {
            if (instance != null)
            {
                instance.Hide();
            }
        }

        protected void OnDestroy()
        {
            instance = null;
        }
    }
}
