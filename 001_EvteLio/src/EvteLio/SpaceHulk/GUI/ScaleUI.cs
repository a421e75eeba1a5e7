/*
 * Rescales a UI element, and may offset it, each time it is enabled, depending on the screen
 * class. It starts from the scale and position captured in Awake. The original y scale is applied
 * uniformly to all three axes.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class ScaleUI : MonoBehaviour
    {
        public const float scaleFactorRetina = 1.8f;
        public const float scaleFactorLowRes = 0.9f;
        [SerializeField]
        private Vector3 positionOffset;
        [SerializeField]
        private bool scaleDownIfLowRes;
        private float originalScale;
        private Vector3 originalPosition;

        void Awake()
        {
            originalScale = transform.localScale.y;
            originalPosition = transform.localPosition;
        }

        void OnEnable()
        {
            var scaleFactor = 1f;

            if (IsRetina())
            {
                scaleFactor = scaleFactorRetina;
                transform.localPosition = originalPosition + positionOffset;
            }
            else if (scaleDownIfLowRes && IsLowRes())
            {
                scaleFactor = scaleFactorLowRes;
            }
            // Multiplying onto the captured scale keeps repeated enables from compounding; an
            // original y scale of 2 on a low-res screen gives 1.8 on every axis.
            scaleFactor = originalScale * scaleFactor;
            transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        }

        /// <summary>
        /// Returns false as written, so the retina scale and position offset are not applied.
        /// </summary>
        public static bool IsRetina()
        {
            return false;
        }

        /// <summary>
        /// Treats a TV screen as low resolution when its longer side is at most 1024, in landscape
        /// or portrait; a square screen matches neither branch.
        /// </summary>
        public static bool IsLowRes()
        {
            if (ScreenUtils.GetScreenWidth(ScreenType.TV) > ScreenUtils.GetScreenHeight(ScreenType.TV) && 
                ScreenUtils.GetScreenWidth(ScreenType.TV) <= 1024)
            {
                return true;
            }
            if (ScreenUtils.GetScreenWidth(ScreenType.TV) < ScreenUtils.GetScreenHeight(ScreenType.TV) && 
                ScreenUtils.GetScreenHeight(ScreenType.TV) <= 1024)
            {
                return true;
            }
            return false;
        }
    }
}
