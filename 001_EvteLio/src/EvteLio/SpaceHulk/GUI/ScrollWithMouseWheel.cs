/*
 * Feeds the mouse wheel axis into a draggable panel on each LateUpdate and refreshes its
 * scrollbars. When useMouseOverCollider is set, scrolling happens only while the last OnHover
 * reported the pointer over this object and the scrolling panel was active.
 */
namespace EvteLio.SpaceHulk.GUI {
    #region using


    using UnityEngine;

    #endregion

    public class ScrollWithMouseWheel : MonoBehaviour {
        #region Fields

        [SerializeField]
        private UIDraggablePanel scrollingPanel;

        [SerializeField]
        private bool useMouseOverCollider = false;

        [SerializeField]
        private ForwardEvent onHover = null;

        private bool mouseOver;

        #endregion

        #region Methods

        private void Scroll() {
            // Scroll runs even when the axis is zero, so the scrollbars are updated every frame.
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            this.scrollingPanel.Scroll(scroll);
            this.scrollingPanel.UpdateScrollbars(true);
        }

        private void LateUpdate() {
            if (this.gameObject.activeSelf) {
                if (!useMouseOverCollider) {
                    this.Scroll();
                } else if (mouseOver) {
                    this.Scroll();
                }
            }
        }

        private void OnHover(bool isOver) {
            // If the scrolling panel is inactive, hover is treated as off, so that panel receives
            // no wheel input.
            if (scrollingPanel.gameObject.activeSelf) {
                mouseOver = isOver;
            } else {
                mouseOver = false;
            }
        }

        #endregion
    }
}
