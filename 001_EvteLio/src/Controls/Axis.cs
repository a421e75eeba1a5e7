/*
 * Numbers the gamepad axes 0 to 7; Count, at 8, equals the number of axes before it.
 */
using UnityEngine;

namespace Controls
{
    public enum Axis
    {
        LeftStickX = 0,
        LeftStickY = 1,
        R2 = 2,
        L2 = 3,
        RightStickX = 4,
        RightStickY = 5,
        Horizontal = 6,
        Vertical = 7,
        Count = 8
    }
}
