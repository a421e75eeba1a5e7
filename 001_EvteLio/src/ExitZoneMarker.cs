/*
 * Places an exit zone in a level. On Start it keeps or generates an ID and registers it with the
 * ID manager. Outside a running game it also attaches a ZoneEntity to the mission-control level
 * tree, and then it tints its marker. The zone's tiles and four per-squad flags go into model XML
 * and editor XML and come back through FromXml. GetComponentState and SetComponentState carry the
 * same data as a dictionary, so linked markers share edits.
 */
using System.Collections.Generic;
using System.Xml;
using EvteLio.Helpers;
using EvteLio.MissionControlSystem;
using EvteLio.TXEditor;
using EvteLio.TXEditor.Events;
using GarroTix;
using GarroTix.Core;
using UnityEngine;

public class ExitZoneMarker : SceneComponent, IIDObject, IEditableComponent
{
	public GameObject EditorPrefab;

	public Color MarkerColor;

	[SerializeField]
	private ZoneEntity zoneEntity;

	/// <summary>
	/// Holds one flag per squad, with index 0 to 3 written as squad1 to squad4. The initializer
	/// leaves all four false until beforeAwake runs.
	/// </summary>
	public bool[] ForSquads = new bool[4];

	protected override void beforeAwake()
	{
		// Runs from Awake only when a SceneManager instance exists, so a fresh marker defaults to
		// open for every squad; values loaded by FromXml replace these.
		ForSquads[0] = ForSquads[1] = ForSquads[2] = ForSquads[3] = true;
	}

	protected override void Init()
	{
		// if we don't have an ID set one and register us
		if (string.IsNullOrEmpty(this.ID))
		{
			this.ID = Manager.IDManager.GenerateUniqueName("ExitZone_", true);
		}
		Manager.IDManager.RegisterObject(this);

		if (!Manager.SceneManager.IsInGame)
		{
			// A serialized entity with an empty Name counts as missing and is rebuilt under this
			// marker's ID; only this editor path assigns MissionControlEntity, which OnDestroy
			// removes from the level.
			if (zoneEntity == null || string.IsNullOrEmpty(zoneEntity.Name))
			{
				this.zoneEntity = new ZoneEntity(this.ID);
			}

			// setzone
			MissionControlEntity = this.zoneEntity;
			this.MissionControlEntity.Description = string.Empty;
			Manager.MissionControlManager.Level.AddChild(MissionControlEntity);
		}

		Transform mtex = TransformHelper.FindChildRecursively(this.transform, "tform/Marker");
		mtex.GetComponent<Renderer>().material.color = MarkerColor;
	}

	public override XmlNode ToMetaXml(XmlNode node)
	{
		return null;
	}

	public override XmlNode ToModelXml(XmlDocument doc)
	{
		XmlNode modelData = doc.CreateNode(XmlNodeType.Element, "object", string.Empty);

		//ZoneEntity
		this.zoneEntity.ToXml(modelData, this.transform.position);

		XmlHelper.SetAttribute(modelData, "type", "ExitZone");
		XmlHelper.SetAttribute(modelData, "squad1", ForSquads[0]);
		XmlHelper.SetAttribute(modelData, "squad2", ForSquads[1]);
		XmlHelper.SetAttribute(modelData, "squad3", ForSquads[2]);
		XmlHelper.SetAttribute(modelData, "squad4", ForSquads[3]);
		XmlHelper.SetAttribute(modelData, "ID", ID);
		return modelData;
	}

	public override XmlNode ToXml(XmlDocument doc)
	{
		XmlNode metaData = base.ToXml(doc);
		this.zoneEntity.ToXml(metaData, this.transform.position);

		XmlHelper.SetAttribute(metaData, "squad1", ForSquads[0]);
		XmlHelper.SetAttribute(metaData, "squad2", ForSquads[1]);
		XmlHelper.SetAttribute(metaData, "squad3", ForSquads[2]);
		XmlHelper.SetAttribute(metaData, "squad4", ForSquads[3]);

		return metaData;
	}

	public override void FromXml(XmlNode data)
	{
		base.FromXml(data);

		ForSquads[0] = XmlHelper.GetAttribute<bool>(data, "squad1");
		ForSquads[1] = XmlHelper.GetAttribute<bool>(data, "squad2");
		ForSquads[2] = XmlHelper.GetAttribute<bool>(data, "squad3");
		ForSquads[3] = XmlHelper.GetAttribute<bool>(data, "squad4");

		base.FromXml(data);

		// The entity is rebuilt from the node's ID attribute, so nothing from a previous
		// zoneEntity carries over; the node must have that attribute.
		this.zoneEntity = new ZoneEntity(data.Attributes["ID"].Value);
		this.zoneEntity.FromXml(data);
	}

	public override Dictionary<string, object> GetComponentState()
	{
		var dic = base.GetComponentState();

		// ForSquads is copied with Array.Clone, so later flag edits leave the snapshot unchanged;
		// ZoneCompEditor reads TileOffsets back as a ZoneTile array.
		dic.Add("TileOffsets", ZoneTile.Clone(this.zoneEntity.ZoneTiles));
		dic.Add("ForSquads", this.ForSquads.Clone());
		return dic;
	}

	public override void SetComponentState(Dictionary<string, object> state, bool includeLinked)
	{
		base.SetComponentState(state, includeLinked);

		// When the state carries a Linked list, the base call has put this marker in it, so the
		// loop also applies the state here through the else branch.
		if (includeLinked && this.Linked != null)
		{
			// yes this is correcct!
			// if includeLinked is set to true we shouldn't notify THIS object about changes but all other linked onjects, by calling their SetState method
			foreach (IEditableComponent comp in this.Linked)
			{
				comp.SetComponentState(state, false);
			}
		}
		else
		{
			// Both arrays are taken from the dictionary by reference, so the marker and the state
			// then hold the same array objects.
			this.zoneEntity.ZoneTiles = state["TileOffsets"] as ZoneTile[];
			this.ForSquads = state["ForSquads"] as bool[];

			// an object should only notify other objects about their state
			// changed in this object // yeah.. echo
			this.OnChanged();
		}
	}

	#region IEditableComponent Members

	public GameObject GetEditorPrefab()
	{
		return EditorPrefab;
	}

	void IEditableComponent.LinkTo(IEditableComponent source)
	{
		this.LinkTo(source);
	}

	void IEditableComponent.Unlink()
	{
		this.Unlink();
	}

	NoParams IEditableComponent.OnChanged
	{
		get { return base.OnChanged; }
		set { base.OnChanged = value; }
	}

	List<IEditableComponent> IEditableComponent.Linked
	{
		get { return base.Linked; }
		set { base.Linked = value; }
	}

	#endregion
}
