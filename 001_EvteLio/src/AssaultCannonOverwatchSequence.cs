/*
 * Builds the assault cannon overwatch cutscene: one clip per side, each in two steps, with the
 * camera container first at the source and then at the target.
 */
using UnityEngine;

public class AssaultCannonOverwatchSequence : ActionSequence
{
    public AssaultCannonOverwatchSequence(Transform cameraContainer, Camera camera) : base(cameraContainer, camera)
    {
        CreateSeqences();
    }

    protected override void CreateSeqences()
    {
        CreateLeft();
        CreateRight();
    }

    private void CreateRight()
    {
        // The flags {true, false} put the first step at the source and the second at the target.
        RightSequences = new SequenceClip[1];
        RightSequences[0] = new SequenceClip(
            new[] {true, false},
            new[] { "Right_00a_AC_OWSource", "Right_00b_AC_OWTarget" },
            SequenceClip.LineOfActionDirection.RIGHT);
    }

    private void CreateLeft()
    {
        LeftSequences = new SequenceClip[1];
        LeftSequences[0] = new SequenceClip(
            new[] { true, false },
            new[] { "Left_00a_AC_OWSource", "Left_00b_AC_OWTarget" },
            SequenceClip.LineOfActionDirection.LEFT);
    }
}
