/*
 * Makes one position or edge of a Target UITransform follow a position or edge of a Source. Start
 * subscribes to the single Source event chosen by Link, and each event then writes the received
 * value plus Offset into the Target. Because the Target's setters raise its own events, links can
 * be chained. Target defaults to the UITransform on this object.
 */
using UnityEngine;

[RequireComponent(typeof(UITransform))]
public class UITransformLink : MonoBehaviour
{
    /// <summary>
    /// Each name reads target property first, then the source property it follows.
    /// </summary>
    public enum LinkTypes
    {
        TargetXToSourceX, TargetXToSourceExtX,
        TargetExtXToSourceExtX, TargetExtXToSourceX,
        TargetYToSourceY, TargetYToSourceExtY,
        TargetExtYToSourceExtY, TargetExtYToSourceY
    }
    public LinkTypes Link;
    public UITransform Source;
    public UITransform Target;
    public float Offset;

    void Start()
    {
        if (Target == null) { Target = GetComponent<UITransform>(); }
        
        // Source must be assigned before Start. The Source's first LateUpdate broadcast comes
        // after Start, so the Target receives its initial value from that broadcast.
        switch (Link)
        {
            case LinkTypes.TargetXToSourceX: Source.OnPosXChanged += new UITransform.UITransformEvent(OnSetPosX);
                break;
            case LinkTypes.TargetXToSourceExtX: Source.OnExtXChanged += new UITransform.UITransformEvent(OnSetPosX);
                break;
            case LinkTypes.TargetExtXToSourceExtX: Source.OnExtXChanged += new UITransform.UITransformEvent(OnSetExtX);
                break;
            case LinkTypes.TargetExtXToSourceX: Source.OnPosXChanged += new UITransform.UITransformEvent(OnSetExtX);
                break;
            case LinkTypes.TargetYToSourceY: Source.OnPosYChanged += new UITransform.UITransformEvent(OnSetPosY);
                break;
            case LinkTypes.TargetYToSourceExtY: Source.OnExtYChanged += new UITransform.UITransformEvent(OnSetPosY);
                break;
            case LinkTypes.TargetExtYToSourceExtY: Source.OnExtYChanged += new UITransform.UITransformEvent(OnSetExtY);
                break;
            case LinkTypes.TargetExtYToSourceY: Source.OnPosYChanged += new UITransform.UITransformEvent(OnSetExtY);
                break;
        }
    }

    void OnSetPosX(float value)
    {
        // For example, with TargetXToSourceExtX, a source extent of 675 and an Offset of 4 set the
        // target x to 679.
        Target.PositionX = value + Offset;
    }
    void OnSetExtX(float value)
    {
        Target.ExtentX = value + Offset;
    }

    void OnSetPosY(float value)
    {
        Target.PositionY = value + Offset;
    }
    void OnSetExtY(float value)
    {
        Target.ExtentY = value + Offset;
    }
}
