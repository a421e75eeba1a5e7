/*
 * Animates a light's intensity by repeating an AnimationCurve over PeriodDuration seconds. It can
 * start after a random delay. When InitialMaxDelay is positive, Start chooses a delay and holds
 * Play off. Update counts time until the delay has passed, then turns Play on.
 */
using UnityEngine;
using System;

public class LightBounce : MonoBehaviour
{
    public Light Light;
    public float BaseIntensity;
    public AnimationCurve Curve;
    public float PeriodDuration;
    public bool Play = false;
    public float InitialMaxDelay;

    private float m_TimeElapsed;
    private float m_Delay;
    // Use this for initialization
    void Start()
    {
        if (InitialMaxDelay > 0)
        {
            // Choosing a random delay means lights with this component don't all pulse in step.
            m_Delay = UnityEngine.Random.Range(0, InitialMaxDelay);
            Play = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Play)
        {
            // The timer wraps once it passes the period, so t stays within 0 to 1.
            if (m_TimeElapsed > PeriodDuration)
            {
                m_TimeElapsed = 0;
            }

            // For example, with PeriodDuration 2 and 0.5 seconds elapsed, t is 0.25, and the
            // intensity is BaseIntensity times Curve(0.25).
            var t = m_TimeElapsed / PeriodDuration;
            var intensityMultiplier = Curve.Evaluate(t);

            Light.intensity = BaseIntensity * intensityMultiplier;
            m_TimeElapsed += Time.deltaTime;
        }
        else if ( InitialMaxDelay > 0)
        {
            if (m_TimeElapsed > m_Delay)
            {
                Play = true;
                // The timer is reset so the first cycle starts at the beginning of the curve.
                m_TimeElapsed = 0;
            }
            else
            {
                m_TimeElapsed += Time.deltaTime;
            }
        }
    }
}
