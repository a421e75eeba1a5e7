/*
 * Marks a scripted trigger: a Trigger holding condition and effect expressions, when it runs, and
 * an enabled flag. Init keeps or generates an ID and registers it. Outside a running game, Init
 * also adds a mission-control Entity with Enabled and Tile children to the level. The trigger
 * writes itself to model and editor XML through its own toXml. GetComponentState turns its
 * expressions into strings, which SetComponentState parses back; TriggerCompEditor edits them in
 * that string form.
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

public class TriggerMarker : SceneComponent, IIDObject, IEditableComponent
{
	public GameObject EditorPrefab;

	public Color MarkerColor;

	private Trigger trigger = new Trigger();

	protected override void beforeAwake()
	{
		// Each list starts as a single False expression, so a new marker has a valid condition and
		// effect before any data loads; this happens only when Awake finds a SceneManager
		// instance.
		this.trigger.Condition = new Expression[1];
		this.trigger.Condition[0] = Expression.Parse("False");

		this.trigger.Effect = new Expression[1];
		this.trigger.Effect[0] = Expression.Parse("False");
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
			this.ID = Manager.IDManager.GenerateUniqueName("Trigger_", true);
		}
		Manager.IDManager.RegisterObject(this);

		if (!Manager.SceneManager.IsInGame)
		{
			// This entity is rebuilt on each Init rather than loaded, and its Enabled child is the
			// one flagged as serializable.
			MissionControlEntity = new Entity(this.ID);
			MissionControlEntity.Description = "Triggers are scripts that are run if a condition is met at the trigger event specified";
			BoolEntity en = new BoolEntity("Enabled");
			en.IsSerializable = true;
			en.Description = "Triggers are only run if they are enabled. Set this to False to prevent it from being testet.";
			MissionControlEntity.AddChild(en);
			TileEntity te = new TileEntity("Tile", null);

			MissionControlEntity.AddChild(te);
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
		XmlHelper.SetAttribute(modelData, "type", "Trigger");
		XmlHelper.SetAttribute(modelData, "ID", ID);
		trigger.toXml(modelData);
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
		return trigger.toXml(node);
	}

	public override void FromXml(XmlNode data)
	{
		base.FromXml(data);
		trigger.FromXml(data);
	}

	public override Dictionary<string, object> GetComponentState()
	{
		var dic = base.GetComponentState();

		// Effect and Condition are stored as strings, so the snapshot shares no Expression objects
		// with the trigger, and the editor can show and replace them as text.
		dic.Add("OnTrigger", this.trigger.WhenToExecute);
		dic.Add("Effect", Trigger.ExpressionArrayToString(this.trigger.Effect));
		dic.Add("Condition", Trigger.ExpressionArrayToString(this.trigger.Condition));
		dic.Add("IsEnabled", this.trigger.Enabled);

		return dic;
	}

	public override void SetComponentState(Dictionary<string, object> state, bool includeLinked)
	{
		base.SetComponentState(state, includeLinked);

		// When the state carries a Linked list, the base call has put this marker in it, so the
		// loop also reaches this marker and updates it through the else branch.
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
			this.trigger.WhenToExecute = (TriggerType)(int)state["OnTrigger"];
			this.trigger.Effect = Trigger.Parse((string)state["Effect"]);
			this.trigger.Condition = Trigger.Parse((string)state["Condition"]);
			this.trigger.Enabled = (bool)state["IsEnabled"];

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

	void IEditableComponent.LinkTo(IEditableComponent source)
	{
		this.LinkTo(source);
	}

	void IEditableComponent.Unlink()
	{
		this.Unlink();
	}

	/// <summary>
	/// These explicit members expose SceneComponent's OnChanged and Linked through the interface.
	/// </summary>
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
