/*
 * Plays the Broodlord model's idle clip on start and draws a column of buttons, each of which
 * crossfades the model to one of its named clips. The movement and turn buttons also play a clip
 * on MyParent's Animation component, so the parent's transform moves while the model's clip plays,
 * and they then queue idle to follow. The last button samples the first frame of two parent clips
 * to bring the parent back to their starting pose.
 */
using UnityEngine;

public class BroodlordAnimation1 : MonoBehaviour {

    /// <summary>
    /// Its Animation component must hold StepBack, StepLeft, StepRight, StepBackLeft,
    /// StepBackRight, TurnLeft, TurnRight and TurnLeft180, the names used by the buttons and the
    /// reset.
    /// </summary>
    public GameObject MyParent;

    // Use this for initialization
    void Start ()
    {
        GetComponent<Animation>().Play("idle_bl");
    }

    void OnGUI()
    {
        // A fixed 250 by 700 pixel area at the top left. GUILayout stacks the label and buttons
        // down it in call order, and the EndArea call at the end must pair with this one.
        GUILayout.BeginArea (new Rect(16, 16, 250, 700));
        GUILayout.Label("Broodlord Animation");
        if (GUILayout.Button("Walkcycle"))
        {
            GetComponent<Animation>().CrossFadeQueued("walkcycle_bl", 0.4f, QueueMode.PlayNow);
        }

        if (GUILayout.Button("Step Back"))
        {
            // The parent clip and the model clip start on the same click, so the parent's move and
            // the model's step run together.
            MyParent.GetComponent<Animation>().Play("StepBack");
            GetComponent<Animation>().CrossFadeQueued("stepBack_bl", 0.2f, QueueMode.PlayNow);
            // CompleteOthers holds idle until the step clip has finished and then fades it in over
            // 0.2 seconds, so the model returns to idle without another click.
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.2f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Step Left"))
        {
            MyParent.GetComponent<Animation>().Play("StepLeft");
            GetComponent<Animation>().CrossFadeQueued("stepLeft_bl", 0.2f, QueueMode.PlayNow);
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.2f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Step Right"))
        {
            MyParent.GetComponent<Animation>().Play("StepRight");
            GetComponent<Animation>().CrossFadeQueued("stepRight_bl", 0.2f, QueueMode.PlayNow);
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.2f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Step Back Left"))
        {
            MyParent.GetComponent<Animation>().Play("StepBackLeft");
            GetComponent<Animation>().CrossFadeQueued("stepBackLeft_bl", 0.2f, QueueMode.PlayNow);
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.2f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Step Back Right"))
        {
            MyParent.GetComponent<Animation>().Play("StepBackRight");
            GetComponent<Animation>().CrossFadeQueued("stepBackRight_bl", 0.2f, QueueMode.PlayNow);
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.2f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Turn Left"))
        {
            MyParent.GetComponent<Animation>().Play("TurnLeft");
            GetComponent<Animation>().CrossFadeQueued("turnLeft_bl", 0.2f, QueueMode.PlayNow);
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.2f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Turn Right"))
        {
            MyParent.GetComponent<Animation>().Play("TurnRight");
            GetComponent<Animation>().CrossFadeQueued("turnRight_bl", 0.2f, QueueMode.PlayNow);
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.2f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Turn 180"))
        {
            MyParent.GetComponent<Animation>().Play("TurnLeft180");
            GetComponent<Animation>().CrossFadeQueued("turnLeft180_bl", 0.2f, QueueMode.PlayNow);
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.2f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Idle"))
        {
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.4f, QueueMode.PlayNow);
        }

        if (GUILayout.Button("Death By SB-00"))
        {
            // Death, walk, idle and hibernating queue nothing afterwards, so the model stays on
            // that clip until another button is pressed.
            GetComponent<Animation>().CrossFadeQueued("deathByStormBolter_bl-00", 0.2f, QueueMode.PlayNow);
        }

        if (GUILayout.Button("Melee Combo-00"))
        {
            GetComponent<Animation>().CrossFadeQueued("meleeCombo_bl-00", 0.2f, QueueMode.PlayNow);
            // Melee combo and block also return to idle, but with a longer 0.4-second fade.
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.4f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Block"))
        {
            GetComponent<Animation>().CrossFadeQueued("block_bl", 0.2f, QueueMode.PlayNow);
            GetComponent<Animation>().CrossFadeQueued("idle_bl", 0.4f, QueueMode.CompleteOthers);
        }

        if (GUILayout.Button("Hibernating"))
        {
            GetComponent<Animation>().CrossFadeQueued("hibernating_bl", 0.2f, QueueMode.PlayNow);
        }

        if (GUILayout.Button("Reset Direction & Position"))
        {
            // Rewind, Play, Sample and Stop put a parent clip at time zero, apply that frame to
            // the parent once and then stop it. Doing this for StepBack and then TurnLeft leaves
            // the parent at the position and rotation keyed at the start of those clips.
            MyParent.GetComponent<Animation>().Rewind();
            MyParent.GetComponent<Animation>().Play("StepBack");
            MyParent.GetComponent<Animation>().Sample();
            MyParent.GetComponent<Animation>().Stop();
            MyParent.GetComponent<Animation>().Rewind();
            // TurnLeft is sampled last, so where it and StepBack key the same property, TurnLeft's
            // first-frame value is the one left on the parent.
            MyParent.GetComponent<Animation>().Play("TurnLeft");
            MyParent.GetComponent<Animation>().Sample();
            MyParent.GetComponent<Animation>().Stop();
        }
        GUILayout.EndArea();
    }
}
