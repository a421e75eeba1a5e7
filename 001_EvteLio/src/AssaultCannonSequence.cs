/*
 * Builds the assault cannon cutscene: one clip per side, each in two steps, with the container
 * placed first at the source position and then at the target position.
 */
using UnityEngine;

public class AssaultCannonSequence : ActionSequence
{
    public AssaultCannonSequence(Transform cameraContainer, Camera camera) : base(cameraContainer, camera)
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
        // Index 0 is the only entry, so SelectRandom always returns 0 here.
        RightSequences = new SequenceClip[1];
        RightSequences[0] = new SequenceClip(
            new[] {true, false},
            new[] { "Right_00a_ACSource", "Right_00b_ACTarget" },
            SequenceClip.LineOfActionDirection.RIGHT);
    }

    private void CreateLeft()
    {
        LeftSequences = new SequenceClip[1];
        LeftSequences[0] = new SequenceClip(
            new[] { true, false },
            new[] { "Left_00a_ACSource", "Left_00b_ACTarget" },
            SequenceClip.LineOfActionDirection.LEFT);
    }
}
