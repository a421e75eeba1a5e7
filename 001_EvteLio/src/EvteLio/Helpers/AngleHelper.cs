using UnityEngine;

namespace EvteLio.Helpers
{
    public static class AngleHelper
    {
        /// <summary>
        /// Brings an angle into [0, 360).
        /// </summary>
        public static float NormalizeDegrees(float degrees)
        {
            degrees %= 360f;
            if (degrees < 0f)
            {
                degrees += 360f;
            }
            return degrees;
        }

        /// <summary>
        /// Brings an angle into (-180, 180].
        /// </summary>
        public static float CenterDegrees(float degrees)
        {
            degrees = NormalizeDegrees(degrees);
            if (degrees > 180f)
            {
                degrees -= 360f;
            }
            return degrees;
        }

        /// <summary>
        /// Heading of a ground vector in radians, measured like a yaw: 0 along +z, a quarter turn
        /// along +x.
        /// </summary>
        public static float AngleFromVector(float x, float z)
        {
            return Mathf.Atan2(x, z);
        }
    }
}
