/*
 * Holds the two viewport tools, keeps one of them current, and forwards the input that
 * ViewportManager passes on to it. SetViewportTool deselects the old tool, selects the new one,
 * raises OnToolChanged and updates the info text, in that order. Update only runs the current tool
 * while the mouse is in the viewport.
 */
using UnityEngine;
using EvteLio.TXEditor.Viewport;
using EvteLio.TXEditor;

public class ViewportToolManager : MonoBehaviour
{
	public delegate void ViewportToolEvent(Tools from, Tools to);
	/// <summary>
	/// Starts as an empty lambda so raising the event needs no null check.
	/// </summary>
	public ViewportToolEvent OnToolChanged = (from, to) => {};
	public Tools CurrentViewportTool { get; private set; }

	private IViewportTool currentTool;
	private SceneSelectorTool sceneSelectorTool = new SceneSelectorTool();
	/// <summary>
	/// Constructed with this manager, which also sets PlaceSceneAssetTool.Instance, the instance
	/// the selector tool hands drags to.
	/// </summary>
	private PlaceSceneAssetTool placeSectionTool = new PlaceSceneAssetTool();

	public static ViewportToolManager Instance { get; private set; }
	void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		SetViewportTool (Tools.Selector);
	}


	public enum Tools
	{
		None,
		Selector,
		PlaceSceneObject
	}

	public void SetViewportTool(Tools tool, bool forceToolUpdate) {
		// Skips reselecting the current tool unless forced; the one-argument overload below always
		// reselects.
		if (!forceToolUpdate && CurrentViewportTool == tool)
			return;
		
		SetViewportTool (tool);
	}

	public void SetViewportTool(Tools tool) {
		//cleanup last tool
		if (currentTool != null)
			currentTool.OnDeselect ();

		Tools from = CurrentViewportTool;
		//make new tool
		CurrentViewportTool = tool;

		switch (CurrentViewportTool) {
		case Tools.Selector:
			currentTool = sceneSelectorTool;
			break;
		case Tools.PlaceSceneObject:
			currentTool = placeSectionTool;
			break;
		default:
			// None, or any other value, leaves no tool, and the info text becomes empty.
			currentTool = null;
			break;
		}

		if (currentTool != null)
			currentTool.OnSelect ();


		this.OnToolChanged (from, CurrentViewportTool);
		// Needs ToolsInfoText.Instance to exist and its label to be set, since the first call
		// comes from Start.
		ToolsInfoText.Instance.SetText (currentTool != null ? currentTool.InfoText : string.Empty);
	}

	public IViewportTool GetCurrentTool() {
		return currentTool;
	}

	void Update() {
		if (currentTool != null && ViewportManager.Instance.IsMouseInViewport) {
			currentTool.Update ();
		}
	}

	public void OnClick(int mouseButton) {
		if (currentTool != null)
			currentTool.OnClick (mouseButton);
	}

	public void OnKey(KeyCode key) {
		if (currentTool != null)
			currentTool.OnKey (key);
	}

	public void OnDragStart(int mouseButton) {
		if (currentTool != null)
			currentTool.OnDragStart (mouseButton);
	}

	public void OnDoubleClick (int mouseButton) {
		if (currentTool != null)
			currentTool.OnDoubleClick (mouseButton);
	}

	public void OnDragEnd(bool isMouseInViewport) {
		if (currentTool != null)
			currentTool.OnDragEnd (isMouseInViewport);
	}

	protected void OnDestroy() {
		Instance = null;
	}
}
