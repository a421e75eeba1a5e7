/// <summary>
/// Describes one cutscene clip: animation names played in order, with a matching flag per step that
/// chooses source or target placement, a side, and whether the clip is reserved for specific
/// situations. The three-argument constructor leaves IsSpecificSituation false.
/// </summary>
public class SequenceClip
{
    public string[] AnimationNames;
    public bool[] SetToSourcePos;
    public LineOfActionDirection Direction;
    public bool IsSpecificSituation;

    public SequenceClip(bool[] pos, string[] animationNames, LineOfActionDirection direction)
    {
        this.AnimationNames = animationNames;
        this.SetToSourcePos = pos;
        this.Direction = direction;
    }

    public SequenceClip(bool[] pos, string[] animationNames, LineOfActionDirection direction, bool isSpecificSituation)
    {
        this.AnimationNames = animationNames;
        this.SetToSourcePos = pos;
        this.Direction = direction;
        this.IsSpecificSituation = isSpecificSituation;
    }

    public enum LineOfActionDirection
    {
        LEFT,
        RIGHT
    }
}
