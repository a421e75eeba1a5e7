/*
 * Drives genestealer deployment from a gamepad. It is a plain class, so its owner must call
 * UpdateGenestealerController every frame. The constructor orders all lurk places into a chain of
 * nearest neighbours, and lurkIndex moves along that chain. R1 and L1 step the index. The left
 * stick moves the selection between a lurk zone and its entry tile. Cross clicks whichever is
 * selected. After a click or SelectFirstLurk, a 0.5 second timer reselects the current lurk.
 * Selection skips zones that are not available for deployment and keeps moving in the last
 * direction stepped.
 */
using EvteLio.SpaceHulk.GUI;
using System;
using System.Collections.Generic;
using System.Linq;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

public class GenestealerDeployController
{
    private GamepadController pad;

    /// <summary>
    /// Lurk places in nearest-neighbour order, built once in the constructor. lurkIndex indexes
    /// into this list.
    /// </summary>
    private List<LurkPlace> lurks;
    private int lurkIndex;
    /// <summary>
    /// True when the entry tile is highlighted and false when the lurk zone is.
    /// </summary>
    private bool isTileSelected;
    private float timerSelect;
    private bool timer;
    /// <summary>
    /// Direction of the last R1 (+1) or L1 (-1) step. CheckAvailableLurk keeps searching in this
    /// direction.
    /// </summary>
    private int increment = 1;
    public GenestealerDeployController()
    {
        pad = GamepadController.Instance;
        InitLurkList();
    }

    /// <summary>
    /// Builds a greedy chain. On the first pass the first dictionary entry is added. Then each pass
    /// adds the unvisited place nearest to the last one added. For example, with A at x=0, B at
    /// x=10 and C at x=3, the order is A, C, B. An empty dictionary leaves the list empty.
    /// </summary>
    private void InitLurkList()
    {
        lurks = new List<LurkPlace>();
        Dictionary<int, LurkPlace> dict = SHModel.Instance.GenestealerData.LurkPlaces;
        while (lurks.Count != dict.Count)//O(c^2)...
        {
            float distance;
            LurkPlace near = null;
            distance = 0;
            foreach (KeyValuePair<int, LurkPlace> lurk in dict)
            {
                // The first entry is added partway through the first pass. The later entries in
                // that same pass then compete to be nearest to it.
                if (lurks.Count == 0)
                {
                    lurks.Add(lurk.Value);
                }
                else
                {
                    if (lurks.Contains(lurk.Value))
                    {
                        continue;
                    }
                    float d = Vector3.Distance(LurkZoneObject.GetLurkzonePosition(lurks[lurks.Count - 1]), LurkZoneObject.GetLurkzonePosition(lurk.Value));
                    // The near == null test lets the first candidate be taken even though distance
                    // starts at 0.
                    if (near == null || distance > d)
                    {
                        near = lurk.Value;
                        distance = Vector3.Distance(LurkZoneObject.GetLurkzonePosition(lurks[lurks.Count - 1]), LurkZoneObject.GetLurkzonePosition(lurk.Value));
                    }
                }
            }
            if (near != null)
            {
                lurks.Add(near);
            }
        }
    }

    /// <summary>
    /// Resets to the start of the chain and arms the timer. The lurk is selected 0.5 seconds later,
    /// not immediately.
    /// </summary>
    public void SelectFirstLurk()
    {
        lurkIndex = 0;
        timerSelect = 0.5f;
        timer = true;
        increment=1;
    }

    public void UpdateGenestealerController()
    {
        if (timer)
        {
            // The timer counts down using frame time, then selects the current lurk once.
            if (this.timerSelect > 0)
            {
                this.timerSelect -= Time.deltaTime;
            }
            else
            {
                timer = false;
                SelecCurrentLurk();
            }
        }

        CheckChangeLurk();
        CheckDirection();
        CheckSelect();
    }

    /// <summary>
    /// Moves the selection between zone and tile. Going to the tile happens only if ActionManager
    /// accepts the hover on the entry tile; otherwise the flag is set back. Going back to the zone
    /// calls SelecCurrentLurk, which clears the flag again.
    /// </summary>
    void ToggleLurkTile()
    {
        isTileSelected = !isTileSelected;
        if (isTileSelected) {
            if (ActionManager.Instance.TileOvered(lurks[lurkIndex].EntryPoint.View))
            {
                DeselectCurrentLurk();
            }
            else {
                isTileSelected = !isTileSelected;
            }
        }
        else
        {
            SelecCurrentLurk();
        }
    }

    private void CheckDirection()
    {
        int direction=-1;
        // Positive X is checked first, so a diagonal push counts as horizontal. Each branch passes
        // a fixed angle to GetDirection, and stick values under 0.3 are ignored.
        if (pad.IsPressed(Controls.Axis.LeftStickX, true, 0.3f, ControllerDirector.Instance.CurrentController))
        {
            direction = 90;
        }
        else if (pad.IsPressed(Controls.Axis.LeftStickX, false, 0.3f, ControllerDirector.Instance.CurrentController))
        {
            direction = 240;
        }
        else if (pad.IsPressed(Controls.Axis.LeftStickY, true, 0.3f, ControllerDirector.Instance.CurrentController))
        {
            direction = 180;
        }
        else if (pad.IsPressed(Controls.Axis.LeftStickY, false, 0.3f, ControllerDirector.Instance.CurrentController))
        {
            direction = 0;
        }

        if (direction != -1)
        {
            GarroTix.NetworkedCombatSystem.UnitDirections des = ActionViewHelper.Instance.GetDirection(direction);
            // With the tile selected, only the direction from the tile back to the zone returns to
            // the zone. With the zone selected, only the direction from the zone to its entry tile
            // moves onto the tile. Any other direction does nothing.
            if (isTileSelected)
            {
                if (des == ActionViewHelper.Instance.GetDirectionFromPosition(lurks[lurkIndex].EntryPoint.View.GetObjectPosition(), 
                                LurkZoneObject.GetLurkzonePosition(lurks[lurkIndex])))
                {
                    ToggleLurkTile();
                }
            }
            else if (des == 
                ActionViewHelper.Instance.GetDirectionFromPosition(LurkZoneObject.GetLurkzonePosition(lurks[lurkIndex]),
                lurks[lurkIndex].EntryPoint.View.GetObjectPosition()))
            {
                ToggleLurkTile();
            }
        }
    }

    private void CheckSelect()
    {
        if (pad.IsPressed(Controls.Button.Cross, ControllerDirector.Instance.CurrentController))
        {
            if (isTileSelected)
            {
                GameInputHelper.Instance.TileSimpleClicked(lurks[lurkIndex].EntryPoint.View, TileClickType.Click);
            }
            else
            {
                GameInputHelper.Instance.ObjectClicked(GameManager.Instance.GetLurkZone(lurks[lurkIndex].EntryPoint.Id).EntryObject, 0, TileClickType.Click);
            }
            // The timer is re-armed so the lurk is selected again 0.5 seconds after the click.
            timerSelect = 0.5f;
            timer = true;
        }
        
    }

    /// <summary>
    /// Moves lurkIndex in the increment direction, wrapping at both ends, until the zone is
    /// available to deploy. If it takes more than lurks.Count steps, it sets the index to 0 and
    /// returns.
    /// </summary>
    private void CheckAvailableLurk()
    {
        int count = 0;
        while (!GameManager.Instance.GetLurkZone(lurks[lurkIndex].EntryPoint.Id).IsAvailableToDeploy())
        {
            lurkIndex += increment;
            if (lurkIndex >= lurks.Count)
            {
                lurkIndex = 0;
            }
            if (lurkIndex < 0)
            {
                lurkIndex = lurks.Count - 1;
            }
            if (count > lurks.Count)
            {
                lurkIndex = 0;
                return;
            }
            count++;
        }
    }

    private void CheckChangeLurk()
    {
        if (pad.IsPressed(Controls.Button.R1, ControllerDirector.Instance.CurrentController))
        {
            // The old zone is deselected before the index changes, so it clears the highlight on
            // the zone that was actually selected.
            DeselectCurrentLurk();
            lurkIndex++;
            if (lurkIndex >= lurks.Count)
            {
                lurkIndex = 0;
            }
            increment = 1;
            SelecCurrentLurk();
        }

        if (pad.IsPressed(Controls.Button.L1, ControllerDirector.Instance.CurrentController))
        {
            DeselectCurrentLurk();
            lurkIndex--;
            if (lurkIndex < 0)
            {
                lurkIndex = lurks.Count - 1;
            }
            increment = -1;
            SelecCurrentLurk();
        }
    }

    /// <summary>
    /// Selection runs in this order: move to an available lurk, clear any tile hover, select the
    /// zone, pan the overview camera to it, and reset the tile flag.
    /// </summary>
    private void SelecCurrentLurk()
    {
        CheckAvailableLurk();
        ActionManager.Instance.ProcessTileOut();
        LurkZoneObject lzO = GameManager.Instance.GetLurkZone(lurks[lurkIndex].EntryPoint.Id);
        if (lzO != null)
        {
            lzO.SelectLurk();
        }
        CameraManager.Instance.OverviewCamera.PanTo(LurkZoneObject.GetLurkzonePosition(lurks[lurkIndex]), false);
        isTileSelected = false;
    }

    private void DeselectCurrentLurk()
    {
        LurkZoneObject lzO = GameManager.Instance.GetLurkZone(lurks[lurkIndex].EntryPoint.Id);
        lzO=GameManager.Instance.GetLurkZone(lurks[lurkIndex].EntryPoint.Id);
        if (lzO != null)
        {
            lzO.DeselectLurk(); 
        }
    }
}
