/*
 * Builds the jam cutscene: one clip per side, each a single animation step played with the camera
 * container at the source position.
 */
using UnityEngine;

public class JamSequence : ActionSequence
{
    public JamSequence(Transform cameraContainer, Camera camera) : base(cameraContainer, camera)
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
        // The single true flag puts the container at the source.
        RightSequences[0] = new SequenceClip(
            new[] {true},
            new[] { "Right_00_JamSource" },
            SequenceClip.LineOfActionDirection.RIGHT);
    }

    private void CreateLeft()
    {
        LeftSequences = new SequenceClip[1];
        LeftSequences[0] = new SequenceClip(
            new[] {true},
            new[] { "Left_00_JamSource" },
            SequenceClip.LineOfActionDirection.LEFT);
    }
}
