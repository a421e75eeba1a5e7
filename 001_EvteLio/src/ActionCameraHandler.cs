/*
 * Decides, for each camera event on the default camera event queue, whether to cut to the action
 * camera. The constructor subscribes to the action message ids and the exit id. OnMessage
 * reapplies the view profile from system settings, which sets a show percentage per category, then
 * rolls ShowAction for the event's category. On success, InitialiseCamera plays the matching shot
 * and makes the action camera active, and the exit message returns to the overview camera.
 */
using System;
using System.Collections.Generic;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem;

public class ActionCameraHandler : IMessageSubscriber
{
    private ActionCamera actionCam;

    /// <summary>
    /// Show chances in percent, 0 to 100. They start at the Always values but are overwritten from
    /// the settings profile on every message.
    /// </summary>
    private int ViewJamPercentage = 100;
    private int ViewKillPercentage = 100;
    private int ViewFlamerPercentage = 100;
    private int ViewAssaultCannonPercentage = 100;

    /// <summary>
    /// The integer stored in the settings is cast to this enum; a value outside 0 to 2 matches no
    /// case in SetViewProfile and leaves the percentages unchanged.
    /// </summary>
    public enum ViewProfile
    {
        Always = 0,
        Default = 1,
        Never = 2,
    }

    //Constructor
    public ActionCameraHandler(ActionCamera aCamera)
    {
        this.actionCam = aCamera;
        InitSubsciptions();
    }

    public void SetViewProfile(ViewProfile profile)
    {
        switch (profile)
        {
            case(ViewProfile.Always):
                ViewProfileAlways();
                break;
            case (ViewProfile.Default):
                ViewProfileDefault();
                break;
            case (ViewProfile.Never):
                ViewProfileNever();
                break;
        }
    }

    public void OnMessage(string queueName, Message message)
    {
        CameraEvent camEvt = (CameraEvent)message.MessageObject;
        // Because the profile is reapplied on each message, a settings change takes effect on the
        // next event.
        SetViewProfile((ViewProfile)SystemSettings.Instance.ActionCameraViewProfile);

        // When true, the percentage roll is bypassed, but InitialiseCamera's own checks still
        // apply.
        bool tutSweetHack = (SHModel.Instance.KilledGSCount <= 1 && SHModel.Instance.LevelName == "SinOfDamnation/Intro 1");

        if (message.Is(CameraEventMessages.Jam))
        {
            if (ShowAction(ViewJamPercentage) || tutSweetHack)
                InitialiseCamera(ActionType.JAM, camEvt);
        }
        else if (message.Is(CameraEventMessages.Kill))
        {
            // Close, very close and diagonal kills also use ViewKillPercentage, and both assault
            // cannon messages share one percentage.
            if (ShowAction(ViewKillPercentage) || tutSweetHack)
                InitialiseCamera(ActionType.KILL, camEvt);
        }
        else if (message.Is(CameraEventMessages.KillClose))
        {
            if (ShowAction(ViewKillPercentage) || tutSweetHack)
                InitialiseCamera(ActionType.KILL_CLOSE, camEvt);
        }
        else if (message.Is(CameraEventMessages.VeryCloseKill))
        {
            if (ShowAction(ViewKillPercentage) || tutSweetHack)
                InitialiseCamera(ActionType.VERY_CLOSE_KILL, camEvt);
        }
        else if (message.Is(CameraEventMessages.Flamer))
        {
            if (ShowAction(ViewFlamerPercentage) || tutSweetHack)
                InitialiseCamera(ActionType.FLAMER, camEvt);
        }
        else if (message.Is(CameraEventMessages.AssaultCannon))
        {
            if (ShowAction(ViewAssaultCannonPercentage) || tutSweetHack)
                InitialiseCamera(ActionType.ASSAULT_CANNON, camEvt);
        }
        else if (message.Is(CameraEventMessages.AssaultCannonOverwatch))
        {
            if (ShowAction(ViewAssaultCannonPercentage) || tutSweetHack)
                InitialiseCamera(ActionType.ASSAULT_CANNON_OVERWATCH, camEvt);
        }
        else if (message.Is(CameraEventMessages.DiagonalKill))
        {
            if (ShowAction(ViewKillPercentage) || tutSweetHack)
                InitialiseCamera(ActionType.DIAGONAL_KILL, camEvt);
        }
        else if (message.Is(CameraEventMessages.ExitActionCam))
        {
            // Returns to the overview camera unless the event is a move; a null event counts as a
            // non-move.
            if(camEvt == null || !camEvt.IsMove)
                CameraManager.Instance.SetActiveCamera(CameraType.OVERVIEW);
        }
    }

    private void InitialiseCamera(ActionType type, CameraEvent camEvt)
    {
        // A new shot is ignored while the action camera is already on, so this handler does not
        // replace a running sequence.
        if (actionCam.IsActive) return;
        // Free combat shows no action shots.
        if (GarroTix.NetworkedCombatSystem.Combat.CombatType == GarroTix.NetworkedCombatSystem.CombatTypes.Free) return;

        this.actionCam.InitNewActionShot(camEvt, type);
        CameraManager.Instance.SetActiveCamera(CameraType.ACTION);
    }

    private void InitSubsciptions()
    {
        // Only these nine ids are registered for this subscriber, and they are the same nine that
        // OnMessage tests.
        List<int> lstOfActionEvents = new List<int>();
        lstOfActionEvents.Add((int)CameraEventMessages.Jam);
        lstOfActionEvents.Add((int)CameraEventMessages.Kill);
        lstOfActionEvents.Add((int)CameraEventMessages.KillClose); 
        lstOfActionEvents.Add((int)CameraEventMessages.Flamer);
        lstOfActionEvents.Add((int)CameraEventMessages.AssaultCannon);
        lstOfActionEvents.Add((int)CameraEventMessages.AssaultCannonOverwatch);
        lstOfActionEvents.Add((int)CameraEventMessages.VeryCloseKill);
        lstOfActionEvents.Add((int)CameraEventMessages.DiagonalKill);

        lstOfActionEvents.Add((int)CameraEventMessages.ExitActionCam);

        GarroTix.Core.MessageBroker.Instance.AddSubscriber(CameraEventQueues.Default, this, lstOfActionEvents);
    }

    private bool ShowAction(int chance)
    {
        // The early return is needed because rand can be 0, so without it a chance of 0 would
        // still pass once in 101 rolls.
        if (chance == 0) return false;

        chance = UnityEngine.Mathf.Clamp(chance, 0, 100);
        // Integer Range excludes the upper bound, giving 0 to 100. The test passes for chance + 1
        // of 101 values, so 70 shows 71 times in 101 and 100 always shows.
        int rand = UnityEngine.Random.Range(0, 101);
        return rand <= chance;
    }

    private void ViewProfileAlways() {
        ViewJamPercentage = 100;
        ViewKillPercentage = 100;
        ViewFlamerPercentage = 100;
        ViewAssaultCannonPercentage = 100;
    }

    private void ViewProfileDefault() {
        ViewJamPercentage = 70;
        ViewKillPercentage = 90;
        ViewFlamerPercentage = 100;
        ViewAssaultCannonPercentage = 100;
    }

    private void ViewProfileNever() {
        // Zero makes ShowAction return false at once, so only tutSweetHack can still bring up a
        // shot.
        ViewJamPercentage = 0;
        ViewKillPercentage = 0;
        ViewFlamerPercentage = 0;
        ViewAssaultCannonPercentage = 0;
    }
}
