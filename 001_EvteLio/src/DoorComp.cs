/*
 * Scene door that mirrors a door's open, jammed, destroyed and sealed state in animation,
 * textures, sound, effects and world-space status icons, and saves and loads that state for the
 * editor. Init registers the door under a unique ID and, outside the game, adds a matching
 * DoorEntity to the mission control level. In game, UpdateInfo takes a door model, drives the
 * animations through the Open and Destroyed setters and UpdateJam, and rebuilds the status icons.
 * While animating is true the setters only store flags and leave visuals to the open and close
 * coroutines, which clear the flag when the clip ends.
 */
using EvteLio.Helpers;
using EvteLio.MissionControlSystem;
using EvteLio.SpaceHulk.GUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using Debug = UnityEngine.Debug;
using GarroTix;

public class DoorComp : SceneComponent, IIDObject, EvteLio.TXEditor.IEditableComponent
{
	public GameObject EditorPrefab;
	
	public Animation doorAnimation;
	public AudioClip openDoorSfx;
	public AudioClip closeDoorSfx;
	public Transform guiNode;
	
	public GameObject jammedFX;
	public GameObject destroyedFX;
	
	public Texture destroyedDoorTexture;
	public Texture openDoorTexture;
	public Texture closedDoorTexture;
	
	public GameObject statusObject;
	public GameObject statusOverlayObject;
	
	/// <summary>
	/// True while an open or close coroutine owns the door animation; the coroutines and Interrupt
	/// clear it.
	/// </summary>
	private bool animating = false;
	
	/// <summary>
	/// нужно для открытия/закрытия двери
	/// </summary>
	private Transform doorMeshRoot;
	
	/// <summary>
	/// текстура отвечающая за нормальное состояние двери
	/// </summary>
	private Texture normalDoorTexture;

	private bool open;
	private bool jammed;
	private bool destroyed;
	private bool doorSealed;
	private bool sealingAllowed;

	public bool Animating
	{
		get { return animating; }
		set { animating = value; }
	}

	protected override void beforeAwake()
	{
		EditorPrefab = null;
		AttackableBySpaceMarines = true;
		AttackableByTyranids = true;
		foreach (SkinnedMeshRenderer smr in GetComponentsInChildren<SkinnedMeshRenderer>())
		{
			smr.updateWhenOffscreen = false;
		}

		// The clips are only played or sampled from code, and AlwaysAnimate keeps them running
		// while the door is offscreen.
		doorAnimation.playAutomatically = false;
		doorAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
	}

	protected override void Init()
	{
		doorMeshRoot = transform.FindChild("Door01_PS3");
		if (doorMeshRoot == null)
		{
			Debug.LogError("Cannot find the Door01_PS3 object in the door: " + name + " !");
		}
		// Cached so ApplyDestroy can put back the undamaged texture.
		normalDoorTexture = doorMeshRoot.GetComponentInChildren<Renderer>().material.mainTexture;
		
		// A door without an ID gets a generated one starting with Door_, and the GameObject is
		// renamed to match.
		if (string.IsNullOrEmpty(ID))
		{
			ID = Manager.IDManager.GenerateUniqueName("Door_", true);
		}
		gameObject.name = ID;
		Manager.IDManager.RegisterObject(this);
		if (!Manager.SceneManager.IsInGame)
		{
			MissionControlEntity = new DoorEntity(ID);
			Manager.MissionControlManager.Level.AddChild(MissionControlEntity);
		}
	}

	public bool Open
	{
		get
		{
			return open;
		}
		set
		{
			// Outside the game an unchanged value is ignored; in game the pose is always
			// re-sampled, even for the same value.
			if (!SceneManager.Instance.IsInGame && open == value)
			{
				return;
			}
			
			open = value;
			// While a coroutine is animating, only the flag changes and the running clip is left
			// alone.
			if (animating)
			{
				return;
			}
			
			//reset the open animation
			if (open)
			{
				doorAnimation.Sample(openAnim,1f);
			}
			else
			{
				doorAnimation.Sample(openAnim, 0f);
			}
			ApplyOpenClose(open);
		}
	}
	
	public IEnumerator PlayOpenCloseCoroutine(bool open)
	{
		if (open)
		{
			// Yielding the started coroutine makes a caller wait until the clip finishes.
			yield return StartCoroutine(PlayOpenCoroutine());
		}
		else
		{
			yield return StartCoroutine(PlayCloseCoroutine());
		}
	}
	
	private IEnumerator PlayOpenCoroutine()
	{
		//open the door
		doorAnimation [openAnim].speed = 1f;
		// PlayMode.StopAll stops any other clip, such as the jammed loop, before opening.
		doorAnimation.Play(openAnim, PlayMode.StopAll);

        // Sound plays only in game, so toggling in the editor is silent.
        if (Manager.SceneManager.IsInGame)
        {
            AudioHandler.Instance.PlayAudio(openDoorSfx);
        }

		ApplyOpenClose(true);
		//wait for it to complete
		float length = doorAnimation[openAnim].length;
		yield return new WaitForSeconds(length);
		
		//done!
		animating = false;
	}
	
	private IEnumerator PlayCloseCoroutine()
	{
		Debug.Log("Closing " + this);
		//close the door
		doorAnimation[openAnim].time = doorAnimation[openAnim].length;
		doorAnimation[openAnim].speed = -1f;
		doorAnimation.Play(openAnim, PlayMode.StopAll);

        if (Manager.SceneManager.IsInGame)
        {
				AudioHandler.Instance.PlayAudio(closeDoorSfx);
		}

		ApplyOpenClose(false);
		//wait for it to complete
		float length = doorAnimation[openAnim].length;
		yield return new WaitForSeconds(length);
		
		//done!
		animating = false;
	}

	private void ApplyOpenClose(bool open)
	{
		if(statusObject)
		{
			statusObject.GetComponent<Renderer>().material.mainTexture = 
				(open)?
				(openDoorTexture):
				(closedDoorTexture);
		}
	}
	
	/// <summary>
	/// Stopping all coroutines skips their final step, so animating is cleared here instead;
	/// without that the setters would keep ignoring visuals.
	/// </summary>
	public void Interrupt()
	{
		//interrupt the coroutine, and interrupt the current open / close animation
		StopAllCoroutines();
		animating = false;
	}

	public bool Jammed 
	{
		get { return jammed; }
		set { if (jammed != value) jammed = value; }
	}
	
	private void UpdateJam(bool jammed)
	{
		//start the animation
		if (jammed) 
		{
			doorAnimation[jammedAnim].speed = 1;
			doorAnimation[jammedAnim].wrapMode = WrapMode.ClampForever;
			//добавим случайности
			doorAnimation[jammedAnim].normalizedTime = UnityEngine.Random.Range(0f, 1f);
			doorAnimation.Play(jammedAnim, PlayMode.StopAll);
			
			//FX on
			if(jammedFX){
				jammedFX.GetComponent<ParticleSystem>().Play();
			}
			
			if (statusOverlayObject)
				statusOverlayObject.SetActive(true);
		}
		//stop the animaton
		else 
		{
				// Rewinding to 0 before stopping leaves the clip at its start for the next jam.
				doorAnimation[jammedAnim].time = 0f;
				doorAnimation.Stop(jammedAnim);
				
			//FX off
			if(jammedFX){
				jammedFX.GetComponent<ParticleSystem>().Stop();
			}
			
			if (statusOverlayObject)
				statusOverlayObject.SetActive(false);
		}
	}

	public bool Destroyed
	{
		get
		{
			return destroyed;
		}
		set
		{
			if (!SceneManager.Instance.IsInGame && destroyed == value)
			{
				return;
			}
			
			destroyed = value;
			if (animating)
			{
				return;
			}
			//reset the animation
			if (destroyed)
			{
				doorAnimation.Sample(destroyedAnim, 1f);
			}
			else
			{
				// Undoing destruction resets the destroyed clip and, if the door is closed, the
				// open clip too, so the closed pose comes back.
				doorAnimation.Sample(destroyedAnim, 0f);
				//если открыто то и не поплавять
				if (!open)
				doorAnimation.Sample(openAnim, 0f);
			}
			ApplyDestroy(destroyed);
		}
	}

	private void ApplyDestroy(bool detsroyed)
	{
		// Every renderer under the door mesh swaps to the destroyed texture or back to the cached
		// normal one; the status icon shows destroyed or closed, never open.
		foreach(Renderer rnd in doorMeshRoot.GetComponentsInChildren<Renderer>())
		{
			rnd.material.mainTexture = (destroyed)?(destroyedDoorTexture):(normalDoorTexture);
		}
		if (statusObject != null)
		{
			statusObject.GetComponent<Renderer>().material.mainTexture = 
				(destroyed)?
				(destroyedDoorTexture):
				(closedDoorTexture);
		}
		if (statusOverlayObject != null)
		{
			statusOverlayObject.SetActive(destroyed);
		}
	}

	public void PlayDestroy()
	{
		// The field is set directly so the Destroyed setter does not sample the end pose over the
		// playing clip.
		destroyed = true;
		//start the animation
		doorAnimation[destroyedAnim].time = 0f;
		doorAnimation[destroyedAnim].speed = 1f;
		doorAnimation.Play(destroyedAnim, PlayMode.StopAll);

        if (EffectsManager.Instance.destroyDoorSfx)
        {
            AudioHandler.Instance.PlayAudio(EffectsManager.Instance.destroyDoorSfx, transform.position);
		}

		if (destroyedFX)
		{
			var fx = Instantiate(destroyedFX) as GameObject;
			// Parenting to the door makes the effect move with it and be destroyed with it.
			fx.transform.parent = this.transform;
			fx.transform.localPosition = new Vector3(0,2,-0.45f);
			fx.GetComponent<ParticleSystem>().Play();
			
		}
		//FX on
		if(jammedFX != null)
		{
			jammedFX.GetComponent<ParticleSystem>().Play();
		}
		ApplyDestroy(true);
	}

    public bool Sealed
    {
        get { return doorSealed; }
        set { doorSealed = value; }
    }


    public bool SealingAllowed
    {
        get { return sealingAllowed; }
        set { sealingAllowed = value; }
    }

	private string openAnim = "DoorOpen";
	private string jammedAnim = "DoorJammed";
	private string destroyedAnim = "DoorDestroy";
	private List<GUIFromWorldspace> guiItems = new List<GUIFromWorldspace>();

	private void UpdateDoorAnimations(SHDoor door)
	{
		// Destroyed is applied first; a destroyed door keeps its Open flag, and the jam loop plays
		// only for a jammed door that is not crashed, opened or sealed.
		Destroyed = door.Crashed;
		if (!Destroyed)
		{
			Open = door.Opened;
		}
		UpdateJam(door.Jammed && !door.Crashed && !door.Opened && !door.Sealed);
	}

    public void UpdateInfo(GarroTix.NetworkedCombatSystem.SHDoor door)
    {
		UpdateDoorAnimations(door);
		// Icons are rebuilt from scratch on each call: the sustained-fire reticle for a closed,
		// intact door the current unit sustains, and the jammed icon for a jammed intact door or a
		// sealed one.
		ClearStatusIcons();
		if (!door.Opened && !door.Crashed && door.IsSustainedByCurrentUnit())
		{
			AddStatusIcon("TargetReticleSustainedFireIcon");
		}
		if (door.Jammed && !door.Crashed)
			AddStatusIcon("JammedIndicator");
		if (door.Sealed)
			AddStatusIcon("JammedIndicator");

		SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
		// The move-and-fire reticle is only checked for a Faction1 current unit; otherwise the
		// icons are laid out and the method ends.
		if (currentUnit == null || currentUnit.Faction != UnitFaction.Faction1)
		{
			RearangeStatusIcons();
			return;
		}

		SHUnit unitTmp;
		SHDoor selectedDoorTmp;
		currentUnit.GetCurrentFreeShotTarget(out unitTmp, out selectedDoorTmp);
		if (door == selectedDoorTmp)
		{
			AddStatusIcon("TargetReticleMoveAndFireIcon");
		}
		RearangeStatusIcons();
    }
	private void ClearStatusIcons()
	{
		foreach (var item in guiItems)
		{
			// Entries already destroyed compare equal to null in Unity and are skipped.
			if(item == null) continue;
			item.Remove();
		}
		guiItems.Clear();
	}
	private GUIFromWorldspace AddStatusIcon(string iconName)
	{
		GUIFromWorldspace newItem = GUIFromWorldspace.InstatiateSelf(this.guiNode);
		newItem.Sprite = iconName;
		// A bottom-left pivot makes layout offsets refer to each icon's bottom-left corner.
		newItem.sprite.pivot = UIWidget.Pivot.BottomLeft;
		guiItems.Add(newItem);
		return newItem;
	}
	private void RearangeStatusIcons()
	{
		const float rightMargin = 2f;
		const float iconMargin = 2f;
		float xOffset = 0;
		foreach (GUIFromWorldspace icon in guiItems)
		{
			if (icon == null) continue;
			// The row starts left of the node by half of each icon's width less the margin, plus
			// the right margin: two 10-wide icons give -(5-2)-(5-2)-2 = -8, then offsets -8 and 4.
			xOffset -= (icon.sprite.transform.localScale.x / 2f) - iconMargin;
		}
		xOffset -= rightMargin;
		
		Vector3 currentLocalOffset = new Vector3(xOffset, 0, 0);

		foreach (GUIFromWorldspace icon in guiItems)
		{
			if (icon == null) continue;
			icon.Offset = currentLocalOffset;
			currentLocalOffset.x += icon.sprite.transform.localScale.x + iconMargin;
		} 
	}

	public bool AttackableByTyranids
	{
		get { return attackableByTyranids; }
		set { attackableByTyranids = value; }
	}

	public bool AttackableBySpaceMarines
	{
		get { return attackableBySpaceMarines; }
		set { attackableBySpaceMarines = value; }
	}

	[SerializeField]
	private bool attackableByTyranids = true;
	
	[SerializeField]
	private bool attackableBySpaceMarines = true;

	public override XmlNode ToXml(XmlDocument doc)
	{
		// Adds the door flags as text attributes, e.g. open="True", to the node built by the base
		// class.
		XmlNode result = base.ToXml(doc);
		result.Attributes.Append(doc.CreateAttribute("open")).Value = Open.ToString();
		result.Attributes.Append(doc.CreateAttribute("jammed")).Value = Jammed.ToString();
		result.Attributes.Append(doc.CreateAttribute("destroyed")).Value = Destroyed.ToString();
        XmlHelper.SetAttribute(result, "sealed", Sealed.ToString());
        XmlHelper.SetAttribute(result, "sealingAllowed", SealingAllowed.ToString());
		result.Attributes.Append(doc.CreateAttribute("attackBySM")).Value = AttackableBySpaceMarines.ToString();
		result.Attributes.Append(doc.CreateAttribute("attackByTyranid")).Value = AttackableByTyranids.ToString();
		XmlHelper.SetAttribute(result, "attackBySM", AttackableBySpaceMarines.ToString());
		XmlHelper.SetAttribute(result, "attackByTyranid", AttackableByTyranids.ToString());
		return result;
	}

	public override XmlNode ToMetaXml(XmlNode node)
	{
		XmlNode result = base.ToMetaXml(node);

		// The metadata node also carries a fixed Type, the scene manager's temporary layer and the
		// door direction.
		result.Attributes.Append(node.OwnerDocument.CreateAttribute("Type")).Value = "LODoorMetadata";
		result.Attributes.Append(node.OwnerDocument.CreateAttribute("Layer")).Value = SceneManager.Instance.TempLayer;
		result.Attributes.Append(node.OwnerDocument.CreateAttribute("open")).Value = Open.ToString();
		result.Attributes.Append(node.OwnerDocument.CreateAttribute("jammed")).Value = Jammed.ToString();
		result.Attributes.Append(node.OwnerDocument.CreateAttribute("destroyed")).Value = Destroyed.ToString();
		XmlHelper.SetAttribute(result, "sealed", Sealed.ToString());
		XmlHelper.SetAttribute(result, "sealingAllowed", SealingAllowed.ToString());
		result.Attributes.Append(node.OwnerDocument.CreateAttribute("direction")).Value = GetDirection();
		XmlHelper.SetAttribute(result, "attackBySM", AttackableBySpaceMarines.ToString());
		XmlHelper.SetAttribute(result, "attackByTyranid", AttackableByTyranids.ToString());
		return result;
	}

	public override XmlNode ToModelXml(XmlDocument doc)
	{
		// Builds a standalone object element without the base class node.
		XmlNode result = doc.CreateNode(XmlNodeType.Element, @"object", @"");

		XmlHelper.SetAttribute(result, "ID", this.ID);
		XmlHelper.SetAttribute(result, "type", "Door");
		XmlHelper.SetAttribute(result, "open", Open.ToString());
		XmlHelper.SetAttribute(result, "jammed", Jammed.ToString());
		XmlHelper.SetAttribute(result, "destroyed", Destroyed.ToString());
        XmlHelper.SetAttribute(result, "sealed", Sealed.ToString());
        XmlHelper.SetAttribute(result, "sealingAllowed", SealingAllowed.ToString());
		XmlHelper.SetAttribute(result, "direction", GetDirection());
		XmlHelper.SetAttribute(result, "attackBySM", AttackableBySpaceMarines.ToString());
		XmlHelper.SetAttribute(result, "attackByTyranid", AttackableByTyranids.ToString());
        return result;
	}

	public override void FromXml(XmlNode data)
	{
		base.FromXml(data);
		
		// open, jammed and destroyed must be present, since reading them fails on a missing or
		// non-boolean value; the other flags fall back to defaults. Open is set before Destroyed
		// so its un-destroy step sees the loaded open flag.
		Open = bool.Parse(data.Attributes["open"].Value);
		Jammed = bool.Parse(data.Attributes["jammed"].Value);
		Destroyed = bool.Parse(data.Attributes["destroyed"].Value);
		AttackableBySpaceMarines = XmlHelper.GetAttribute<bool>(data, "attackBySM", true);
		AttackableByTyranids = XmlHelper.GetAttribute<bool>(data, "attackByTyranid", true);
		Sealed = XmlHelper.GetAttribute<bool>(data, "sealed", false);
        SealingAllowed = XmlHelper.GetAttribute<bool>(data, "sealingAllowed", false);
	}

	public override System.Collections.Generic.Dictionary<string, object> GetComponentState()
	{
		var state = base.GetComponentState();
		// Adds the three door flags that the door editor reads and toggles.
		state.Add("Open", this.Open);
		state.Add("Jammed", this.Jammed);
		state.Add("Destroyed", this.Destroyed);
		return state;
	}
	public override void SetComponentState(Dictionary<string, object> state, bool includeLinked)
	{
		base.SetComponentState(state, includeLinked);

		// With includeLinked and a link list, the state goes to each linked component with
		// includeLinked false, so it spreads one level and does not recurse; this door's own flags
		// are set only in the else branch.
		if (includeLinked && Linked != null)
		{
			foreach (var linked in Linked)
			{
				linked.SetComponentState(state, false);
			}
		}
		else
		{
			this.Open = (bool)state["Open"];
			this.Jammed = (bool)state["Jammed"];
			this.Destroyed = (bool)state["Destroyed"];
			// Raising OnChanged lets a bound editor re-read state and rebuild.
			this.OnChanged();
		}
	}
	
	public GameObject GetEditorPrefab() { return EditorPrefab; }
	/// <summary>
	/// Explicit interface members forward to the inherited link and change members.
	/// </summary>
	void EvteLio.TXEditor.IEditableComponent.LinkTo(EvteLio.TXEditor.IEditableComponent source) { this.LinkTo(source); }
	void EvteLio.TXEditor.IEditableComponent.Unlink() { this.Unlink(); }
	EvteLio.TXEditor.Events.NoParams EvteLio.TXEditor.IEditableComponent.OnChanged { get { return this.OnChanged; } set { this.OnChanged = value; } }
	List<EvteLio.TXEditor.IEditableComponent> EvteLio.TXEditor.IEditableComponent.Linked { get { return this.Linked; } set { this.Linked = value; } }
}
