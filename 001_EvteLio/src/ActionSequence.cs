/*
 * Plays a scripted camera cutscene for one action. Play puts the camera container at the event's
 * source position facing the target. It then picks the right or left clip set from the overview
 * camera's angle to the source-to-target line, and runs PlaySequence as a coroutine on
 * EventManager. Subclasses must fill LeftSequences and RightSequences through CreateSeqences
 * before Play is called. PlaySequence plays each animation step on the camera, moving the
 * container to the source or target for that step, and then sends ExitActionCam to the default
 * camera event queue.
 */
using EvteLio.Helpers;
using GarroTix.Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ActionSequence {

    protected Transform Container;
    protected Camera CameraReference;
    protected Vector3 TargetPosition;
    protected Vector3 SourcePosition;
    protected SequenceClip[] LeftSequences;
    protected SequenceClip[] RightSequences;
    protected abstract void CreateSeqences();



    public ActionSequence(Transform cameraContainer, Camera camera)
    {
        this.Container = cameraContainer;
        this.CameraReference = camera;
	}

    public void Play(CameraEvent camEvt)
    {
        SourcePosition = camEvt.SourcePosition.Value;
        TargetPosition = camEvt.TargetPosition.Value;
        Container.position = SourcePosition;
        Container.LookAt(TargetPosition);
        // A true result selects the right-hand set.
        if (LineOfActionMagic())
        {
            //Right
            EventManager.Instance.StartCoroutine(PlaySequence(RightSequences[SelectRandom(RightSequences, camEvt.SpecificSituationsAllowed)]));
        }
        else
        {
            //Left
            EventManager.Instance.StartCoroutine(PlaySequence(LeftSequences[SelectRandom(LeftSequences, camEvt.SpecificSituationsAllowed)]));
        }
    }

    protected IEnumerator PlaySequence(SequenceClip clip)
    {
        for(int i = 0; i < clip.AnimationNames.Length; i++)
        {
            HideRendererManager.Instance.ShowAll();

            // The length is read before playing so the wait below covers exactly this step.
            var lenght = CameraReference.GetComponent<Animation>()[clip.AnimationNames[i]].length;

            // SetToSourcePos must be at least as long as AnimationNames, because the same index is
            // used for both.
            Container.transform.position = clip.SetToSourcePos[i] ? SourcePosition : TargetPosition;

            CameraReference.GetComponent<Animation>().Play(clip.AnimationNames[i], PlayMode.StopAll);
            yield return new WaitForSeconds(lenght);
        }
        
        // Sent only after the last step's wait has passed.
        MessageBroker.Instance.SendMessage(CameraEventQueues.Default, this, CameraEventMessages.ExitActionCam);
    }

    protected bool LineOfActionMagic()
    {
        var cameraAngle = AngleHelper.CenterDegrees(CameraManager.Instance.OverviewCamera.Container.transform.eulerAngles.y);
        var ppVec = (TargetPosition - SourcePosition);
        var ppAngle = AngleHelper.AngleFromVector(ppVec.x, ppVec.z)*Mathf.Rad2Deg;
        // A negative centred difference means the overview camera is on the right side of the line
        // of action.
        var num = AngleHelper.CenterDegrees(cameraAngle - ppAngle);
        return num < 0f;
    }

    protected int SelectRandom(SequenceClip[] seq, bool specificSituationsEnabled)
    {
        if(!specificSituationsEnabled)
        {
            List<int> validSeq = new List<int>();
            for(int i = 0; i<seq.Length; i++)
            {
                if(!seq[i].IsSpecificSituation)
                {
                    validSeq.Add(i);
                }
            }
            // Random.Range with ints excludes the maximum, so the index always falls inside
            // validSeq. For example, KillSequence's five clips with index 4 flagged give validSeq
            // {0,1,2,3}.
            return validSeq[Random.Range(0, validSeq.Count)];
        }
        else
        {
            var count = seq.Length;
            // With specific clips allowed, any index from 0 to Length-1 can be chosen.
            var rand = UnityEngine.Random.Range(0, count);
            return rand;
        }
    }
}
