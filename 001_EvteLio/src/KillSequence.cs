/*
 * Builds the kill cutscene with five clips per side. Clips 0 to 3 each play a source step followed
 * by a target step. Clip 4 is a single target step flagged as a specific situation, so
 * SelectRandom only picks it when the camera event has SpecificSituationsAllowed set.
 */
using UnityEngine;

public class KillSequence : ActionSequence
{
    public KillSequence(Transform cameraContainer, Camera camera) : base(cameraContainer, camera)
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
        // The array size must match the number of filled entries, because SelectRandom indexes
        // every element.
        RightSequences = new SequenceClip[5];
        RightSequences[0] = new SequenceClip(
            new[] { true, false },
            new[] { "Right_00a_KillMSource", "Right_00b_KillMTarget" },
            SequenceClip.LineOfActionDirection.RIGHT);
        // Clips 1 to 3 follow clip 0's pattern: the source step first, then the target step.
        RightSequences[1] = new SequenceClip(
            new[] { true, false },
            new[] {"Right_01a_KillMSource", "Right_01b_KillMTarget"},
            SequenceClip.LineOfActionDirection.RIGHT);
        RightSequences[2] = new SequenceClip(
            new[] { true, false },
            new[] {"Right_02a_KillMSource", "Right_02b_KillMTarget"},
            SequenceClip.LineOfActionDirection.RIGHT);
        RightSequences[3] = new SequenceClip(
            new[] { true, false },
            new[] {"Right_03a_KillMSource", "Right_03b_KillMTarget"},
            SequenceClip.LineOfActionDirection.RIGHT);
        // The extra true argument sets IsSpecificSituation. Without SpecificSituationsAllowed, the
        // choice on this side falls among indices 0 to 3.
        RightSequences[4] = new SequenceClip(
            new[] {false},
            new[] { "Right_00a_GSDeathTarget" },
            SequenceClip.LineOfActionDirection.RIGHT,
            true);
    }

    private void CreateLeft()
    {
        // This mirrors CreateRight with left-side animations, keeping both arrays the same size
        // and order.
        LeftSequences = new SequenceClip[5];
        LeftSequences[0] = new SequenceClip(
            new[] { true, false },
            new[] { "Left_00a_KillMSource", "Left_00b_KillMTarget" },
            SequenceClip.LineOfActionDirection.LEFT);
        LeftSequences[1] = new SequenceClip(
            new[] { true, false },
            new[] {"Left_01a_KillMSource", "Left_01b_KillMTarget"},
            SequenceClip.LineOfActionDirection.LEFT);
        LeftSequences[2] = new SequenceClip(
            new[] { true, false },
            new[] {"Left_02a_KillMSource", "Left_02b_KillMTarget"},
            SequenceClip.LineOfActionDirection.LEFT);
        LeftSequences[3] = new SequenceClip(
            new[] { true, false },
            new[] {"Left_03a_KillMSource", "Left_03b_KillMTarget"},
            SequenceClip.LineOfActionDirection.LEFT);
        // This entry is flagged as a specific situation, like index 4 on the right side.
        LeftSequences[4] = new SequenceClip(
            new[] {false},
            new[] { "Left_00a_GSDeathTarget" },
            SequenceClip.LineOfActionDirection.LEFT,
            true);
    }
}
