/*
 * Base for an editor panel bound to one editable scene component. Start finds the panel's child
 * widgets, copies the component's state dictionary into currentState, subscribes to the
 * component's OnChanged event and then calls the subclass Init, which builds its widgets from
 * currentState. Subclasses edit currentState in place and call CommitChanges to push a
 * ComponentModified command onto the shared command stack. When the component reports a change,
 * the editor re-reads state, removes what Init created through AfterDestroy and runs Init again.
 */
using EvteLio.Helpers;
using EvteLio.TXEditor;
using EvteLio.TXEditor.Commands;
using System.Collections.Generic;
using UnityEngine;

public abstract class ComponentEditorBase : MonoBehaviour
{
	private UISprite openCloseArrow;
	private UITransform uiTransform;
	protected Transform compAssets;
	protected Transform content;
	private Transform horizontalLine;
	
	protected Dictionary<string, object> currentState;

	private float height;

	public IEditableComponent SceneComponent { get; set; }

	public abstract void Init();

	// Use this for initialization
	void Start()
	{
		uiTransform = this.GetComponent<UITransform>();
		compAssets = TransformHelper.FindChildRecursively(this.transform, "Comp assets");
		openCloseArrow = TransformHelper.FindChildRecursively(compAssets, "OpenCloseBtn/Background").GetComponent<UISprite>();
		content = TransformHelper.FindChildRecursively(this.transform, "Content");
		horizontalLine = TransformHelper.FindChildRecursively(this.transform, "HorizontalLine");
		// The expanded panel height comes from where the horizontal line sits at start, e.g. a
		// line at y -120 gives a height of 120.
		height = -horizontalLine.localPosition.y;

		Name = SceneComponent.ID;
		SceneComponent.OnChanged += OnSceneComponentChanged;

		currentState = SceneComponent.GetComponentState();
		if (SceneComponent.Linked != null)
		{
			DrawLinkedComponents.Instance.ShowLinks(SceneComponent.Linked, this.SceneComponent as SceneComponent);
		}
		else
		{
			DrawLinkedComponents.Instance.HideLinks();
		}
		// Init runs last, so subclasses can rely on currentState and the children found above.
		Init();
	}
	
	public void ToggleOpenClose()
	{
		// Flips the content's visibility: expanded restores the height found in Start plus 2,
		// collapsed uses a fixed 27 with the line at -25.
		var state = !NGUITools.GetActive(content.gameObject);
		NGUITools.SetActive(content.gameObject, state);
		if (state)
		{
			openCloseArrow.transform.localRotation = Quaternion.Euler(0, 0, 270);
			horizontalLine.localPosition = new Vector3(285, -height, 0);
			uiTransform.SizeY = height+2;
		}
		else
		{
			openCloseArrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
			horizontalLine.localPosition = new Vector3(285, -25, 0);
			uiTransform.SizeY = 27;
		}
	}
	public string Name
	{
		get { return TransformHelper.FindChildRecursively(compAssets, "ComponentName").GetComponent<UILabel>().text; }
		set { TransformHelper.FindChildRecursively(compAssets, "ComponentName").GetComponent<UILabel>().text = value; }
	}
	protected void CommitChanges(string cmdName)
	{
		ComponentModified cmd = new ComponentModified(currentState, SceneComponent);
		cmd.CommandName = cmdName;
		CommandStack.Instance.AddCommand(cmd);
	}

	private void OnSceneComponentChanged()
	{
		// Update current state
		currentState = SceneComponent.GetComponentState();
		Name = SceneComponent.ID;
		// What the last Init made in the scene (a zone's tile markers) goes before Init makes it
		// again.
		AfterDestroy();
		Init();
	}

	private void OnDestroy()
	{
		DrawLinkedComponents.Instance.HideLinks();
		// Unsubscribing keeps the component from calling back into a destroyed editor.
		this.SceneComponent.OnChanged -= OnSceneComponentChanged;
		this.AfterDestroy();
	}
	protected virtual void AfterDestroy() {  }

	public void OnComponentMenu(ListItem item)
	{
		// Other menu ids are ignored.
		if (item.data.Id == "renameComponent")
		{
			TXPanel popup = TXPanel.OpenPanel(GUIPrefabs.Instance.RenameComponentPrefab, null, true);
			RenameComponent renameTag = popup.GetComponent<RenameComponent>();
			renameTag.ComponentEditor = SceneComponent;
		}
	}
}
