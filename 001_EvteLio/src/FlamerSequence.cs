/*
 * Builds the flamer cutscene: one clip per side, each in two animation steps, with both steps
 * played with the camera container at the source position.
 */
using UnityEngine;

public class FlamerSequence : ActionSequence
{
    public FlamerSequence(Transform cameraContainer, Camera camera) : base(cameraContainer, camera)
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
        RightSequences = new SequenceClip[1];
        // Both flags are true, so the container stays at the source for both steps.
        RightSequences[0] = new SequenceClip(
            new[] {true, true},
            new[] { "Right_00a_HFSource", "Right_00b_HFSource" },
            SequenceClip.LineOfActionDirection.RIGHT);
    }

    private void CreateLeft()
    {
        LeftSequences = new SequenceClip[1];
        LeftSequences[0] = new SequenceClip(
            new[] {true, true},
            new[] { "Left_00a_HFSource", "Left_00b_HFSource" },
            SequenceClip.LineOfActionDirection.LEFT);
    }
}
