/*
 * Base class for objects placed in a level. Awake disables the component when no SceneManager
 * instance exists, and otherwise runs the beforeAwake and afterAwake hooks. Start then calls Init,
 * and OnDestroy unregisters the ID and removes any mission-control entity. The class also supplies
 * default XML output, a yaw-to-compass helper, and the link group and state dictionary that
 * IEditableComponent subclasses use to share edits.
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

public abstract class SceneComponent : MonoBehaviour, IIDObject
{
	public string _Id = string.Empty;

	public IEntity MissionControlEntity;

	protected SceneComponent()
	{
	}

	public string ID
	{
		get
		{
			return _Id;
		}
		set
		{
			_Id = value;
		}
	}

	private void Awake()
	{
		// we're not inside a level, so disable this component
		if (SceneManager.Instance == null)
		{
			// Unity skips Start on a disabled behaviour, so Init does not run either.
			this.enabled = false;
			return;
		}

		this.beforeAwake();
		this.afterAwake();
	}

	protected virtual void beforeAwake()
	{

	}

	protected virtual void afterAwake()
	{

	}

	// Use this for initialization
	private void Start()
	{
		Init();
	}

	virtual protected void Init()
	{
	}

	protected string getUniqueName(string baseName)
	{
		return MissionControlManager.Instance.Level.CreateUniqueName(baseName);
	}

	private void OnDestroy()
	{
		if (string.IsNullOrEmpty(ID) == false && Manager.IDManager != null)
		{
			Manager.IDManager.UnregisterObject(this);
		}

		if (this.MissionControlEntity != null)
		{
			Manager.MissionControlManager.Level.RemoveChild(this.MissionControlEntity);
		}
	}

	public string TransformPath
	{
		get
		{
			string hierarchy = TransformHelper.GetHierarchy(gameObject);
			string lhierarchy = TransformHelper.GetHierarchy(SceneManager.Instance.SceneContainer.gameObject);
			// Drops the container path and the slash after it, then the first remaining segment.
			// For a container at A/B, an object at A/B/G/S/O gives G/S/O and then S/O, while A/B/O
			// has no slash left and yields the empty string.
			hierarchy = hierarchy.Substring(lhierarchy.Length + 1);
			if (hierarchy.IndexOf("/") == -1)
			{
				hierarchy = string.Empty;
			}
			else
			{
				hierarchy = hierarchy.Substring(hierarchy.IndexOf("/") + 1);
			}
			return hierarchy;
		}
	}

	public virtual XmlNode ToMetaXml(XmlNode node)
	{
		XmlNode metaData = node.OwnerDocument.CreateElement("Meta");

		if (string.IsNullOrEmpty(this.ID) == false)
		{
			XmlHelper.SetAttribute(metaData, "ID", this.ID);
		}

		return metaData;
	}

	public virtual XmlNode ToXml(XmlDocument doc)
	{
		if (string.IsNullOrEmpty(this.ID) == false)
		{
			XmlNode node = doc.CreateElement("data");
			XmlHelper.SetAttribute(node, "ID", this.ID);
			return node;
		}

		return null;
	}


	public virtual XmlNode ToModelXml(XmlDocument doc)
	{
		return null;
	}

	public virtual void FromXml(XmlNode data)
	{
		// The node must carry an ID attribute, since the attribute collection's indexer returns
		// null for a missing name.
		this.ID = data.Attributes["ID"].Value;
	}

	protected string GetDirection()
	{
		return RotationToDirection(this.transform.eulerAngles.y);
	}

	protected string RotationToDirection(float rotation)
	{
		// Rounds the normalized yaw to quarter turns: 44 gives 0 (North) and 46 gives 1 (East),
		// while 316 gives 3.51, which rounds to 4 and falls through to North.
		int i = Mathf.RoundToInt(AngleHelper.NormalizeDegrees(rotation) / 90f);

		switch (i)
		{
			case 0:
				return "North";
			case 1:
				return "East";
			case 2:
				return "South";
			case 3:
				return "West";
		}

		return "North";
	}

	#region IEditableComponent Members

	private NoParams onChanged = new NoParams(() => { });
	public NoParams OnChanged
	{
		get
		{
			return onChanged;
		}
		set
		{
			onChanged = value;
		}
	}

	public List<IEditableComponent> Linked { get; set; }

	public void LinkTo(IEditableComponent source)
	{
		if (!(this is IEditableComponent))
			return;

		var me = this as IEditableComponent;

		// A component belongs to only one group at a time, so it leaves its old shared list before
		// joining the source's list.
		if (Linked != null)
		{
			// unregister us from the current list
			Linked.Remove(me);
		}

		// Every member of a group refers to the same List instance, which starts out holding the
		// source itself.
		if (source.Linked == null)
		{
			source.Linked = new List<IEditableComponent>();
			source.Linked.Add(source);
		}

		// register in new target list
		this.Linked = source.Linked;
		this.Linked.Add(me);

		// use state of target
		me.SetComponentState(source.GetComponentState(), false);
	}

	public void Unlink()
	{
		if (Linked != null)
		{
			Linked.Remove(this as IEditableComponent);
			Linked = null;
		}
	}

	public virtual Dictionary<string, object> GetComponentState()
	{
		var dic = new Dictionary<string, object>();

		if (this is IEditableComponent)
		{
			// The list reference goes into the state rather than a copy, so restoring the state
			// rejoins the same shared group.
			dic.Add("Linked", this.Linked);
		}
		return dic;
	}

	public virtual void SetComponentState(Dictionary<string, object> state, bool includeLinked)
	{
		if (state.ContainsKey("Linked"))
		{
			this.Linked = state["Linked"] as List<IEditableComponent>;
			if (this.Linked != null && !this.Linked.Contains(this as IEditableComponent))
			{
				this.Linked.Add(this as IEditableComponent);
			}
		}
	}
	#endregion
}
