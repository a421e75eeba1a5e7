/*
 * Places a deploy zone marker in a scene: it gives itself a unique ID, registers with the ID
 * manager and, outside play, keeps a DeployZoneEntity named after the ID on the mission control
 * level. The entity holds the zone tiles, the per-squad flags and the one-unit and one-squad
 * limits, and writes them to XML at the marker's position. Editor state travels as a dictionary
 * keyed TileOffsets, ForSquads, OneUnitOnly and OneSquadOnly: GetComponentState fills it, and
 * SetComponentState either applies it or hands it on to linked components.
 */
using System.Collections.Generic;
using System.Xml;
using EvteLio.Helpers;
using EvteLio.MissionControlSystem;
using EvteLio.TXEditor;
using GarroTix.Core;
using UnityEngine;

public class DeployZoneMarker : SceneComponent, GarroTix.IIDObject, IEditableComponent {
	public GameObject EditorPrefab;
	public Color          MarkerColor;

    [SerializeField]
    private DeployZoneEntity deployZoneEntity;

	#region IEditableComponent

	protected override void beforeAwake() {
	}

    protected override void afterAwake() {
        base.afterAwake();
    }

    protected override void Init() {
        if (string.IsNullOrEmpty(ID)) {
            ID = Manager.IDManager.GenerateUniqueName("DeployZone_", true);
        }

        Manager.IDManager.RegisterObject(this);

        if (!Manager.SceneManager.IsInGame) {
            if (deployZoneEntity == null || string.IsNullOrEmpty(deployZoneEntity.Name)) {
                deployZoneEntity = new DeployZoneEntity(ID);
            } else if(deployZoneEntity.Name != ID) {
                deployZoneEntity.Name = ID;
            }

            MissionControlEntity = deployZoneEntity;
            Manager.MissionControlManager.Level.AddChild(MissionControlEntity);
        }

        var markerObj = TransformHelper.FindChildRecursively(transform, "tform/Marker");
        markerObj.GetComponent<Renderer>().material.color = MarkerColor;
    }

	public override XmlNode ToMetaXml(XmlNode node) {
        return null;
    }

	public override XmlNode ToModelXml(XmlDocument doc) {
        var node  = doc.CreateNode(XmlNodeType.Element, "object", string.Empty);
        XmlHelper.SetAttribute(node, "ID", ID);
        deployZoneEntity.ToXml(node, transform.position);
        return node;
    }

	public override XmlNode ToXml(XmlDocument doc) {
        var node = base.ToXml(doc);
        deployZoneEntity.ToXml(node, transform.position);
        return node;
    }

	public override void FromXml(XmlNode data) {
        base.FromXml(data);
        deployZoneEntity = new DeployZoneEntity(ID);
        deployZoneEntity.FromXml(data);
    }

	public override Dictionary<string, object> GetComponentState() {
        var state = base.GetComponentState();
        state.Add("TileOffsets", ZoneTile.Clone(deployZoneEntity.ZoneTiles));
        // Array.Clone gives the state its own bool array, so later edits to the entity's flags do
        // not change it.
        state.Add("ForSquads", deployZoneEntity.ForSquad.Clone());
        state.Add("OneUnitOnly", deployZoneEntity.OneUnitOnly);
        state.Add("OneSquadOnly", deployZoneEntity.OneSquadOnly);
        return state;
    }

	public override void SetComponentState(Dictionary<string, object> state, bool includeLinked) {
        base.SetComponentState(state, includeLinked);
        // When links exist, the state goes to each linked component with includeLinked set to
        // false, so they apply it without passing it further; this marker's own entity is not set
        // in this branch. A linked DeployZoneMarker takes the else branch below.
        if (includeLinked && Linked != null) {
            foreach (var component in Linked) {
                component.SetComponentState(state, false);
            }
        } else {
            // Every key must be present, or a KeyNotFoundException is thrown; a value of the wrong
            // type becomes null through the as casts, or throws on the bool casts.
            if(deployZoneEntity == null) deployZoneEntity = new DeployZoneEntity(ID);
            deployZoneEntity.ZoneTiles = state["TileOffsets"] as ZoneTile[];
            deployZoneEntity.ForSquad     = state["ForSquads"] as bool[];
            deployZoneEntity.OneUnitOnly  = (bool)state["OneUnitOnly"];
            deployZoneEntity.OneSquadOnly = (bool)state["OneSquadOnly"];
            // OnChanged is invoked directly, so a handler must be assigned.
            OnChanged();
        }
    }

	public GameObject GetEditorPrefab() {
        return EditorPrefab;
    }

    void IEditableComponent.LinkTo(IEditableComponent source) {
        LinkTo(source);
    }

    void IEditableComponent.Unlink() {
        Unlink();
    }

    EvteLio.TXEditor.Events.NoParams IEditableComponent.OnChanged {
        get { return OnChanged; }
        set { OnChanged = value; }
    }

    List<IEditableComponent> IEditableComponent.Linked {
        get { return Linked; }
        set { Linked = value; }
    }

    #endregion
}
