/*
 * Builds the diagonal kill cutscene: one clip per side, each a single animation step played with
 * the camera container placed at the target position.
 */
using UnityEngine;

public class DiagonalKillSequence : ActionSequence
{
    public DiagonalKillSequence(Transform cameraContainer, Camera camera) : base(cameraContainer, camera)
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
        // With a single false flag, the only step runs from the target position.
        RightSequences[0] = new SequenceClip(
            new[] {false},
            new[] { "Right_00_KillCDSource" },
            SequenceClip.LineOfActionDirection.RIGHT);
    }

    private void CreateLeft()
    {
        LeftSequences = new SequenceClip[1];
        LeftSequences[0] = new SequenceClip(
            new[] {false},
            new[] { "Left_00_KillCDSource" },
            SequenceClip.LineOfActionDirection.LEFT);
    }
}
