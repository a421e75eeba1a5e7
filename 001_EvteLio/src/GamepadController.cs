using UnityEngine;

/// <summary>
/// Reads every pad once a frame and answers what happened on it this frame. Pad 0 reads the
/// default input names, pads 1 and 2 the names ending in "_Player_1" and "_Player_2".
/// </summary>
public class GamepadController : MonoBehaviour
{
    private const int PadCount = 3;

    /// <summary>
    /// Seconds between two reads of a held axis in GetAxisTimeWait.
    /// </summary>
    private const float AxisRepeatTime = 0.25f;

    private static GamepadController instance;

    /// <summary>
    /// The first controller awakened; one is made, and kept across scenes, if none exists yet.
    /// </summary>
    public static GamepadController Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject holder = new GameObject("GamepadController");
                DontDestroyOnLoad(holder);
                holder.AddComponent<GamepadController>();
            }
            return instance;
        }
    }

    private GamepadState[] current = new GamepadState[PadCount];
    private GamepadState[] previous = new GamepadState[PadCount];
    private float[,] axisWait = new float[PadCount, (int)Controls.Axis.Count];
    private bool blocked;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        for (int i = 0; i < PadCount; i++)
        {
            GamepadStateSharedData data = new GamepadStateSharedData(i == 0 ? string.Empty : "_Player_" + i);
            current[i] = new GamepadState(data);
            previous[i] = new GamepadState(data);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Update()
    {
        for (int i = 0; i < PadCount; i++)
        {
            GamepadState.Swap(ref previous[i], ref current[i]);
            current[i].Update(previous[i]);

            for (int a = 0; a < (int)Controls.Axis.Count; a++)
            {
                axisWait[i, a] -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// True on the frame the button goes down.
    /// </summary>
    public bool IsPressed(Controls.Button button, int pad)
    {
        return !blocked && current[pad].NewPress(button, previous[pad]);
    }

    /// <summary>
    /// True on the frame the axis passes the threshold in the given direction.
    /// </summary>
    public bool IsPressed(Controls.Axis axis, bool positive, float threshold, int pad)
    {
        return !blocked && IsPast(current[pad], axis, positive, threshold) && !IsPast(previous[pad], axis, positive, threshold);
    }

    /// <summary>
    /// True on the frame the button comes up.
    /// </summary>
    public bool IsReleased(Controls.Button button, int pad)
    {
        return !blocked && !current[pad][button] && previous[pad][button];
    }

    public bool IsReleased(Controls.Axis axis, bool positive, float threshold, int pad)
    {
        return !blocked && !IsPast(current[pad], axis, positive, threshold) && IsPast(previous[pad], axis, positive, threshold);
    }

    /// <summary>
    /// True while the button is down.
    /// </summary>
    public bool IsDown(Controls.Button button, int pad)
    {
        return !blocked && current[pad][button];
    }

    /// <summary>
    /// True while the button stays down after the frame it was pressed.
    /// </summary>
    public bool IsHold(Controls.Button button, int pad)
    {
        return !blocked && current[pad][button] && previous[pad][button];
    }

    public float GetAxis(Controls.Axis axis, int pad)
    {
        return blocked ? 0f : current[pad][axis];
    }

    /// <summary>
    /// The axis value when it is first pushed and then once every AxisRepeatTime while it stays
    /// pushed; 0 in between.
    /// </summary>
    public float GetAxisTimeWait(Controls.Axis axis, int pad)
    {
        float value = GetAxis(axis, pad);
        if (value == 0f)
        {
            axisWait[pad, (int)axis] = 0f;
            return 0f;
        }
        if (axisWait[pad, (int)axis] > 0f)
        {
            return 0f;
        }
        axisWait[pad, (int)axis] = AxisRepeatTime;
        return value;
    }

    public Vector2 LeftStick(int pad)
    {
        return new Vector2(GetAxis(Controls.Axis.LeftStickX, pad), GetAxis(Controls.Axis.LeftStickY, pad));
    }

    public bool AnyButtonIsPressed(int pad)
    {
        for (int i = 0; i < (int)Controls.Button.SIZE; i++)
        {
            if (IsPressed((Controls.Button)i, pad))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Forgets the pad's buttons, so a press that is still held does not count again.
    /// </summary>
    public void ClearPad(int pad)
    {
        current[pad].ClearState();
        previous[pad].ClearState();
    }

    /// <summary>
    /// While blocked, every pad reads as untouched.
    /// </summary>
    public void BlockGamepadsControllers(bool block)
    {
        blocked = block;
    }

    private static bool IsPast(GamepadState state, Controls.Axis axis, bool positive, float threshold)
    {
        return positive ? state[axis] > threshold : state[axis] < -threshold;
    }
}
