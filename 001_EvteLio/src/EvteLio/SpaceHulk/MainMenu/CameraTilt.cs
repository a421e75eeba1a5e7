/*
 * Tilts a target object toward the mouse. Each frame, the pointer position is clamped to the TV
 * screen size and turned into fractions of the screen. Those fractions become rotation offsets on
 * a base rotation, limited to 12 degrees either way about x and 22 about y. PositionReset must be
 * called to capture the base rotation; until then the base is zero.
 */
namespace EvteLio.SpaceHulk.MainMenu {

    #region using

    using EvteLio.SpaceHulk.GUI;

    using UnityEngine;

    #endregion
    public class CameraTilt : MonoBehaviour {
        #region Fields

        [SerializeField]
        private float maxTiltAngleX = 300;

        [SerializeField]
        private float maxTiltAngleY = 300;

        [SerializeField]
        private GameObject targetGameObject;

        private Vector3 originalBackgroundRotation;
        private readonly bool disableTiltInStandalone = false;
        private readonly bool inversedY = true;
        private bool isInitialized = false;

        private float xTiltOld;
        private float yTiltOld;

        #endregion

        #region Methods

        public void PositionReset() {
            if (!isInitialized) {
                // The base rotation is captured only once; later calls keep the first value.
                this.originalBackgroundRotation = this.targetGameObject.transform.rotation.eulerAngles;
                this.isInitialized = true;
            }
        }
        #endregion
        #region Methods

        private void Update() {
            // Skip if tilt is not allowed
            if (disableTiltInStandalone) return;

            var mousePositionX = Mathf.Clamp(Input.mousePosition.x, 0, ScreenUtils.GetScreenWidth(ScreenType.TV));
            var mousePositionY = Mathf.Clamp(Input.mousePosition.y, 0, ScreenUtils.GetScreenHeight(ScreenType.TV));
            // xTilt runs from 0.5 at the left edge to -0.5 at the right edge.
            var xTilt = (ScreenUtils.GetScreenWidth(ScreenType.TV) / 2 - mousePositionX) / ScreenUtils.GetScreenWidth(ScreenType.TV);
            float yTilt;
            // With inversedY set, yTilt runs from 0.5 at the bottom to 1.5 at the top, so it is
            // not centred on zero.
            if (inversedY) yTilt = (ScreenUtils.GetScreenHeight(ScreenType.TV) / 2 + mousePositionY) / ScreenUtils.GetScreenHeight(ScreenType.TV);
            else yTilt = (ScreenUtils.GetScreenHeight(ScreenType.TV) / 2 - mousePositionY) / ScreenUtils.GetScreenHeight(ScreenType.TV);
            var newBackgroundRotation = new Vector3();
            // Vertical mouse position drives the x rotation and horizontal position drives the y
            // rotation. Example: maxTiltAngleX 300 and yTilt 1.0 give 3 degrees above the base.
            newBackgroundRotation.x = this.originalBackgroundRotation.x + (this.maxTiltAngleX * yTilt / 100);
            newBackgroundRotation.y = this.originalBackgroundRotation.y + (this.maxTiltAngleY * xTilt / 100);

            newBackgroundRotation.x = Mathf.Clamp(newBackgroundRotation.x, this.originalBackgroundRotation.x - 12, this.originalBackgroundRotation.x + 12);
            newBackgroundRotation.y = Mathf.Clamp(newBackgroundRotation.y, this.originalBackgroundRotation.y - 22, this.originalBackgroundRotation.y + 22);

            // The z rotation keeps the base value.
            this.targetGameObject.transform.rotation = Quaternion.Euler(newBackgroundRotation.x, newBackgroundRotation.y, originalBackgroundRotation.z);
        }

        #endregion
    }
}
