/*
 * Places an action zone marker in a scene: it gives itself a unique ID, registers with the ID
 * manager and, outside play, keeps an ActionZoneEntity named after that ID and attached to the
 * mission control level. The entity holds the zone's tiles and writes its XML at the marker's
 * current position, and FromXml rebuilds it from saved data. The marker also reports its tile
 * state to the editor and exposes its link and change members through IEditableComponent.
 */
using System.Collections.Generic;
using System.Xml;
using EvteLio.Helpers;
using EvteLio.MissionControlSystem;
using EvteLio.TXEditor;
using GarroTix.Core;
using UnityEngine;

public class ActionZoneMarker : SceneComponent, GarroTix.IIDObject, IEditableComponent {
	public GameObject EditorPrefab;
	public Color          MarkerColor;
    
    [SerializeField]
    private ActionZoneEntity actionZoneEntity;

	#region IEditableComponent

	/// <summary>
	/// Overrides without calling base, so no base beforeAwake step runs.
	/// </summary>
	protected override void beforeAwake() {
	}

    protected override void afterAwake() {
        base.afterAwake();
    }

    protected override void Init() {
        if (string.IsNullOrEmpty(ID)) {
            ID = Manager.IDManager.GenerateUniqueName("ActionZone_", true);
        }

        Manager.IDManager.RegisterObject(this);

        // Entity setup runs only outside play; in game, MissionControlEntity is not assigned here.
        if (!Manager.SceneManager.IsInGame) {
            if (actionZoneEntity == null || string.IsNullOrEmpty(actionZoneEntity.Name)) {
                actionZoneEntity = new ActionZoneEntity(ID);
            } else if(actionZoneEntity.Name != ID) {
                actionZoneEntity.Name = ID;
            }

            MissionControlEntity = actionZoneEntity;
            Manager.MissionControlManager.Level.AddChild(MissionControlEntity);
        }

        var markerObj = TransformHelper.FindChildRecursively(transform, "tform/Marker");
        // Renderer.material gives this renderer its own material instance, so the color change
        // affects only this marker.
        markerObj.GetComponent<Renderer>().material.color = MarkerColor;
    }

	public override XmlNode ToMetaXml(XmlNode node) {
        return null;
    }

	/// <summary>
	/// Builds a standalone "object" element that holds only the ID plus the entity data, unlike
	/// ToXml, which extends the base node.
	/// </summary>
	public override XmlNode ToModelXml(XmlDocument doc) {
        var node = doc.CreateNode(XmlNodeType.Element, "object", string.Empty);
        XmlHelper.SetAttribute(node, "ID", ID);
        actionZoneEntity.ToXml(node, transform.position);
        return node;
    }

	public override XmlNode ToXml(XmlDocument doc) {
        var node = base.ToXml(doc);
        actionZoneEntity.ToXml(node, transform.position);
        return node;
    }

	public override void FromXml(XmlNode data) {
        base.FromXml(data);
        // The entity is rebuilt after base.FromXml, so it takes the ID as it stands once the base
        // data has been read.
        actionZoneEntity = new ActionZoneEntity(ID);
        actionZoneEntity.FromXml(data);
    }

	public override Dictionary<string, object> GetComponentState() {
        var state = base.GetComponentState();
        // Tiles pass through ZoneTile.Clone before they go into the state dictionary.
        state.Add("TileOffsets", ZoneTile.Clone(actionZoneEntity.ZoneTiles));
        return state;
    }

	/// <summary>
	/// Only base state is applied; the entity's tiles are not read back from the state here.
	/// </summary>
	public override void SetComponentState(Dictionary<string, object> state, bool includeLinked) {
        base.SetComponentState(state, includeLinked);
    }

	public GameObject GetEditorPrefab() {
        return EditorPrefab;
    }

    /// <summary>
    /// The explicit interface members forward to the inherited SceneComponent members of the same
    /// name.
    /// </summary>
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
