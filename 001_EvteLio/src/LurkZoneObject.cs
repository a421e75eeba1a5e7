/*
 * Keeps the view of one lurk place up to date. UpdateInfo places the icon anchor at the zone
 * position and creates the radar blip and the entry object on first use. It shows the blip while
 * units wait there and rebuilds the status icons beside it. The select and place methods forward
 * to the GenestealerEntry found on the entry object.
 */
using System.Collections.Generic;

using EvteLio.SpaceHulk.GUI;

using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

using UnityEngine;

public class LurkZoneObject : MonoBehaviour
{
    public GameObject radarBlip;
    [SerializeField]
    private Transform indicatorPosition;

    /// <summary>
    /// With angle at 0f, the entity rotation and the LurkOffset below are applied unchanged.
    /// </summary>
    private static readonly float angle = 0f;

    private GameObject entryObject = null;
    private GameObject myBlip = null;

    private GenestealerEntry entryComponent;

    private List<GUIFromWorldspace> guiItems = new List<GUIFromWorldspace>();

    public GameObject EntryObject {
        get { return this.entryObject; }
    }


    void Start()
    {

    }

    /// <summary>
    /// Created once as a hidden child at ViewManager.FarPosition; UpdateInfo positions it and shows
    /// it.
    /// </summary>
    private void InstantiateMyBlip()
    {
        if (this.myBlip != null)
        {
            return;
        }

        //instantiate blip
        myBlip = GameObject.Instantiate(this.radarBlip);
        myBlip.transform.parent = transform;
        myBlip.transform.localPosition = ViewManager.FarPosition;
        myBlip.transform.localRotation = Quaternion.identity;
        myBlip.SetActive(false);
    }

    /// <summary>
    /// The select and place methods do nothing until UpdateInfo has created the entry object and
    /// its GenestealerEntry.
    /// </summary>
    public void SelectLurk()
    {
        if (entryComponent == null)
            return;

        this.entryComponent.Select();
    }

    public void DeselectLurk()
    {
        if (entryComponent == null)
            return;

        this.entryComponent.Deselect();
    }

    public void SelectForPlace()
    {
        if (entryComponent == null)
            return;

        this.entryComponent.SelectPlace();
    }

    public void DeselectForPlace()
    {
        if (entryComponent == null)
            return;

        this.entryComponent.DeselectPlace();
    }

    /// <summary>
    /// Can run on every change of the place: the icons are cleared and rebuilt each time, while the
    /// blip and entry object are created only on the first call.
    /// </summary>
    public void UpdateInfo(LurkPlace place)
    {
        Quaternion rot = Quaternion.Euler(0f, place.Entity.Rotation + LurkZoneObject.angle, 0f);
        Vector3 pos = LurkZoneObject.GetLurkzonePosition(place);

        this.indicatorPosition.position = pos;

        this.ClearStatusIcons();

        this.InstantiateMyBlip();

        this.InstantiateEntryObject(place, pos, rot);

        int unitsCount = place.Units.Count;
        // A count of 0 hides the blip; any count above 0 shows it at the zone position and
        // rotation.
        if (unitsCount > 0)
        {
            myBlip.SetActive(true);
            myBlip.transform.position = pos;
            myBlip.transform.rotation = rot;
            // The blip grows with the number of units waiting in the zone.
            myBlip.transform.localScale = new Vector3(unitsCount, unitsCount, unitsCount);

            Player playerext = SHTurnController.Instance.GetCurrentPlayer();
            // Count icons are added only while the current player is an AI-controlled Faction2
            // player. They also need either a P2P game, where each icon shows only while its key
            // is held, or a player for whom BelongsToMe is true. Four or more units share the
            // contains3plus icon.
            if (playerext.Faction == UnitFaction.Faction2 && playerext.Controller == UnitControllerType.AI)
            {
                if (SHModel.Instance.CurrentGameType == GameType.P2P || playerext.BelongsToMe())
                {
                    bool p2p = SHModel.Instance.CurrentGameType == GameType.P2P;
                    if (unitsCount == 1)
                    {
                        GUIFromWorldspace ico = this.AddStatusIcon("contains1");
                        ico.ShowOnlyIfKeyPressed = p2p;
                    }
                    else if (unitsCount == 2)
                    {
                        GUIFromWorldspace ico = this.AddStatusIcon("contains2");
                        ico.ShowOnlyIfKeyPressed = p2p;
                    }
                    else if (unitsCount == 3)
                    {
                        GUIFromWorldspace ico = this.AddStatusIcon("contains3");
                        ico.ShowOnlyIfKeyPressed = p2p;
                    }
                    else
                    {
                        GUIFromWorldspace ico = this.AddStatusIcon("contains3plus");
                        ico.ShowOnlyIfKeyPressed = p2p;
                    }
                }
            }
        }
        else
        {
            //hide blip
            if (myBlip != null && myBlip.activeSelf)
                myBlip.SetActive(false);
        }


        // With lurking disabled, marines near the place add the BlockedEntry icon after any count
        // icon.
        if (SHModel.Instance.GenestealerData.EnabledLurking == false)
        {
            if (place.HasMarinesNear())
            {
                this.AddStatusIcon("BlockedEntry");
            }
        }

        this.RearangeStatusIcons();

        this.entryComponent.SetEnabled(place.Entity.Enabled);

    }

    public static Vector3 GetLurkzonePosition(LurkPlace place)
    {
        return SHModel.Instance.GetTile(place.Entity.TileId).View.GetObjectPosition() + Quaternion.Euler(0f, LurkZoneObject.angle, 0f) * place.Entity.LurkOffset;
    }

    /// <summary>
    /// Runs once, so the entry object's position, rotation and name are fixed by the first
    /// UpdateInfo. The entry object is not parented to this object.
    /// </summary>
    private void InstantiateEntryObject(LurkPlace place, Vector3 position, Quaternion rotation)
    {
        if (this.entryObject != null)
        {
            return;
        }

        this.entryObject = (GameObject)GameObject.Instantiate(ViewManager.Instance.entryObjectPrefab);
        this.entryObject.transform.position = position;
        this.entryObject.transform.rotation = rotation;
        this.entryObject.name = "lurk_" + place.EntryPoint.Id;

        this.entryComponent = this.entryObject.GetComponent<GenestealerEntry>();
    }

    private void ClearStatusIcons()
    {
        for (int i = 0; i < this.guiItems.Count; i++)
        {
            GUIFromWorldspace ico = null;
            ico = this.guiItems[i];
            ico.Remove();
        }
        guiItems.Clear();
    }

    private GUIFromWorldspace AddStatusIcon(string iconName)
    {
        var newBtn = GUIFromWorldspace.InstatiateSelf(this.indicatorPosition);

        newBtn.Sprite = iconName;
        newBtn.sprite.pivot = UIWidget.Pivot.BottomLeft;

        this.guiItems.Add(newBtn);
        return newBtn;
    }    

    /// <summary>
    /// Lays the icons out left to right from a computed start, 2 units apart. Bottom-left pivots
    /// make each Offset the icon's left edge: two icons 10 wide start at -(3 + 3) - 2 = -8 and 4,
    /// both at y -18.
    /// </summary>
    private void RearangeStatusIcons()
    {
        float corner1Off = 0f;
        float additionalOffset = 2;
        foreach (GUIFromWorldspace ico in guiItems)
        {
            corner1Off -= ico.sprite.transform.localScale.x / 2.0f - additionalOffset;
        }
        corner1Off -= additionalOffset;

        Vector3 offset = new Vector3(corner1Off, -18f, 0);
        foreach (GUIFromWorldspace ico in guiItems)
        {
            ico.Offset = offset;
            offset.x += ico.sprite.transform.localScale.x + additionalOffset;
        }
    }

    /// <summary>
    /// Needs UpdateInfo to have run, since entryComponent is set there.
    /// </summary>
    public bool IsAvailableToDeploy() {
        return this.entryComponent.SelectedPlacement;
    }
}
