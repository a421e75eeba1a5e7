/*
 * Single-instance source of shared animation values that other GUI code reads each frame, such as
 * ScaleProgress for Button's frame corners. Blink, scale and flicker values come from curves
 * sampled at Time.time.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class GUIGlobalColorManager : MonoBehaviour {

    public Color normal;

    [HideInInspector]
    public Color BlinkColor;

    public AnimationCurve blinkCurve;
    public Color blinkColor;
    public float BlinkProgress;

    public float PanelAlpha = 0.25f;
    public float PanelAlphaProgress;
    public bool PanelHover = false;

    [SerializeField]
    private AnimationCurve scaleCurve;
    public float ScaleProgress;

    [SerializeField]
    private AnimationCurve hilightFlickerCurve;
    public float HilightFlickerValue = 1f;

    public static GUIGlobalColorManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        BlinkProgress = blinkCurve.Evaluate(Time.time);
        BlinkColor = Color.Lerp(normal, blinkColor, BlinkProgress);

        ScaleProgress = scaleCurve.Evaluate(Time.time);

        if (PanelHover)
        {
            // The hover fade rises at 4 per second and falls at 2 per second, so a full fade in
            // takes 0.25 s and a full fade out 0.5 s. PanelAlpha maps progress 0 to 1 onto 0.25 to
            // 1, so a progress of 0.5 gives 0.625.
            PanelAlphaProgress = Mathf.Clamp01(PanelAlphaProgress + Time.deltaTime * 4.0f);
        }
        else
        {
            PanelAlphaProgress = Mathf.Clamp01(PanelAlphaProgress - Time.deltaTime * 2.0f);
        }
        PanelAlpha = Mathf.Lerp(0.25f, 1.0f, PanelAlphaProgress);

        HilightFlickerValue = hilightFlickerCurve.Evaluate(Time.time);
    }

    protected void OnDestroy()
    {
        Instance = null;
    }
}
