/*
 * Single-instance text hint that follows ViewManager's tile-info position each frame while it has
 * text. Empty or null text hides the panel and disables the component, which also stops LateUpdate
 * from moving it.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class CursorHint : MonoBehaviour
    {
        [SerializeField]
        private UILabel uiLabel;
        [SerializeField]
        private UIPanel uiPanel;

        private void Awake()
        {
            Instance = this;
            uiPanel.enabled = false;
            // Starts hidden until SetText receives non-empty text.
            enabled = false;
        }

        public void SetText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                uiPanel.enabled = false;
                enabled = false;
                return;
            }
            uiPanel.enabled = true;
            enabled = true;
            uiLabel.text = text;
        }

        private void LateUpdate()
        {
            transform.position = ViewManager.Instance.TileInfoGUIPosition;
        }

        public static CursorHint Instance { get; private set; }

        protected void OnDestroy()
        {
            Instance = null;
        }
    }
}
