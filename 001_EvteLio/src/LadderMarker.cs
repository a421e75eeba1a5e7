/*
 * Marks a ladder tile, its direction and, through ConnectedTo, the ID of another ladder marker.
 * Init keeps or generates an ID and registers it so other ladders can look this one up. ToModelXml
 * resolves the partner through the ID manager to write its tile, and the state dictionary carries
 * direction and partner so linked ladders are edited together.
 */
using System.Collections.Generic;
using System.Xml;
using EvteLio.Helpers;
using EvteLio.MissionControlSystem;
using EvteLio.TXEditor.Events;
using GarroTix;
using GarroTix.Core;
using UnityEngine;

using EvteLio.TXEditor;

public class LadderMarker : SceneComponent, IIDObject, IEditableComponent
{
	public LadderDirection LadderDirection;

	/// <summary>
	/// Holds the ID of the partner LadderMarker, or the empty string when there is none, which is
	/// also FromXml's default.
	/// </summary>
	public string ConnectedTo;

	public GameObject EditorPrefab;

	public Color MarkerColor;

	protected override void beforeAwake()
	{

	}

	protected override void afterAwake()
	{
		base.afterAwake();
	}

	protected override void Init()
	{
		// if we don't have an ID set one and register us
		if (string.IsNullOrEmpty(this.ID))
		{
			this.ID = Manager.IDManager.GenerateUniqueName("Ladder_", true);
		}
		Manager.IDManager.RegisterObject(this);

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
		XmlHelper.SetAttribute(modelData, "type", "Ladder");
		// Tile IDs are derived from world positions at save time, so they follow wherever this
		// ladder and its partner currently stand.
		XmlHelper.SetAttribute(modelData, "tileId", Manager.SceneManager.GetTileIdByRealWorldPosition(this.transform.position));
		if (this.ConnectedTo != string.Empty)
		{
			LadderMarker other = (LadderMarker)Manager.IDManager.GetObject(this.ConnectedTo);
			// Unity's bool conversion is false for a missing or destroyed object; connectToTile is
			// then omitted while connectedTo is still written.
			if (other)
			{
				XmlHelper.SetAttribute(modelData, "connectToTile", Manager.SceneManager.GetTileIdByRealWorldPosition(other.transform.position));
			}
		}
		toXml(modelData);
		return modelData;
	}

	public override XmlNode ToXml(XmlDocument doc)
	{
		XmlNode metaData = base.ToXml(doc);
		toXml(metaData);
		return metaData;
	}

	private XmlNode toXml(XmlNode node)
	{
		XmlHelper.SetAttribute(node, "ID", this.ID);
		XmlHelper.SetAttribute(node, "direction", this.LadderDirection);
		XmlHelper.SetAttribute(node, "connectedTo", this.ConnectedTo);

		return node;
	}

	public override void FromXml(XmlNode data)
	{
		base.FromXml(data);

		// Missing attributes fall back to Up and to no partner.
		LadderDirection = XmlHelper.GetAttribute<LadderDirection>(data, "direction", global::LadderDirection.Up);
		ConnectedTo = XmlHelper.GetAttribute<string>(data, "connectedTo", string.Empty);
	}

	public override Dictionary<string, object> GetComponentState()
	{
		var dic = base.GetComponentState();

		dic.Add("LadderDirection", this.LadderDirection);
		dic.Add("ConnectedTo", this.ConnectedTo);

		return dic;
	}

	public override void SetComponentState(Dictionary<string, object> state, bool includeLinked)
	{
		base.SetComponentState(state, includeLinked);

		// When the state carries a Linked list, this marker is in it after the base call, so the
		// loop also sets its own fields once through the else branch.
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
			this.ConnectedTo = (string)state["ConnectedTo"];
			this.LadderDirection = (LadderDirection)(int)state["LadderDirection"];

			// an object should only notify other objects about their state
			// changed in this object // yeah.. echo
			OnChanged.Invoke();

		}
	}

	#region IEditableComponent Members

	public GameObject GetEditorPrefab()
	{
		return EditorPrefab;
	}

	/// <summary>
	/// The explicit interface members forward to the shared implementations in SceneComponent.
	/// </summary>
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
