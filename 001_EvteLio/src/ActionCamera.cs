/*
 * Holds one prebuilt action sequence per action type and plays the one matching a requested shot
 * on this object's camera. Start fetches the Camera component, switches it off and builds every
 * sequence against the same Container and camera, so shots can only be played once Start has run.
 * Activate turns the camera on and moves the scene to the action ambient colour, while Deactivate
 * only turns the camera off.
 */
using System;
using UnityEngine;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem;

public class ActionCamera : MonoBehaviour
{
    public Transform Container;
    public Transform Object;

	/// <summary>
	/// One sequence per ActionType, each created in Start and null until then.
	/// </summary>
	private ActionSequence JamSeq;
    private ActionSequence KillSeq;
    private ActionSequence KillCloseSeq;
    private ActionSequence VeryCloseKillSeq;
    private ActionSequence FlamerSeq;
    private ActionSequence AssaultCannonSeq;
    private ActionSequence AssaultCannonOWSeq;
    private ActionSequence DiagonalKillSeq;

    private Camera myCamera;
    public Camera Camera { get { return myCamera; } }

    /// <summary>
    /// The action view's visibility is the Camera's own enabled flag, so reading or setting it
    /// before Start assigns myCamera throws.
    /// </summary>
    public bool IsActive
    {
        get { return myCamera.enabled; }
        set { myCamera.enabled = value; }
    }

    public Shader gammaFxShader;

	void Awake () 
	{
	}
	
	void Start () 
	{
	    myCamera = GetComponent<Camera>();
        // myCamera must be assigned first because IsActive reads and writes its enabled flag.
        IsActive = false;

        JamSeq = new JamSequence(Container, myCamera);
        KillSeq = new KillSequence(Container, myCamera);
        KillCloseSeq = new KillCloseSequence(Container, myCamera);
        FlamerSeq = new FlamerSequence(Container, myCamera);
        AssaultCannonSeq = new AssaultCannonSequence(Container, myCamera);
        AssaultCannonOWSeq = new AssaultCannonOverwatchSequence(Container, myCamera);
        VeryCloseKillSeq = new VeryCloseKillSequence(Container, myCamera);
        DiagonalKillSeq = new DiagonalKillSequence(Container, myCamera);
    }

    public void Activate()
    {
        IsActive = true;

        EvteLio.SpaceHulk.GUI.IngameGUIManager.Instance.UpdateGUI();

        //Applies Slightly Less Dark Color to environmental ambient color
        AmbientManager.Instance.ambientColor = AmbientManager.Instance.actionAmbientColor;
        //Updates scene ambient color
        AmbientManager.Instance.ForceUpdate();
    }



    public void Deactivate()
    {
        // Only the camera is switched off here; the ambient colour set by Activate is left as it
        // is.
        IsActive = false;
    }

    //Initiate Action Shot
    public void InitNewActionShot(CameraEvent camEvt, ActionType type)
    {
        // An ActionType with no case here plays nothing and raises no error.
        switch (type)
        {
            case ActionType.JAM:
                JamSeq.Play(camEvt);
                break;
            case ActionType.KILL:
                KillSeq.Play(camEvt);
                break;
            case ActionType.KILL_CLOSE:
                KillCloseSeq.Play(camEvt);
                break;
            case ActionType.VERY_CLOSE_KILL:
                VeryCloseKillSeq.Play(camEvt);
                break;
            case ActionType.DIAGONAL_KILL:
                DiagonalKillSeq.Play(camEvt);
                break;
            case ActionType.FLAMER:
                FlamerSeq.Play(camEvt);
                break;
            case ActionType.ASSAULT_CANNON:
                AssaultCannonSeq.Play(camEvt);
                break;
            case ActionType.ASSAULT_CANNON_OVERWATCH:
                AssaultCannonOWSeq.Play(camEvt);
                break;

        }
    }
}
