/*
 * Builds the very close kill cutscene: one clip per side, each a single animation step played with
 * the camera container placed at the source position.
 */
using UnityEngine;

public class VeryCloseKillSequence : ActionSequence
{
    public VeryCloseKillSequence(Transform cameraContainer, Camera camera) : base(cameraContainer, camera)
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
        // The single true flag starts this step at the source position.
        RightSequences[0] = new SequenceClip(
            new[] { true },
            new[] { "Right_01_KillCSource" },
            SequenceClip.LineOfActionDirection.RIGHT);
    }

    private void CreateLeft()
    {
        LeftSequences = new SequenceClip[1];
        LeftSequences[0] = new SequenceClip(
            new[] { true },
            new[] { "Left_01_KillCSource" },
            SequenceClip.LineOfActionDirection.LEFT);
    }
}
