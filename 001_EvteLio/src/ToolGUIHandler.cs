/*
 * Connects the toolbar toggle buttons to the editor. Clicks flip the panel or view flags on
 * UIBackground and ViewportManager, and UIChanged, subscribed in Start to both of their change
 * events, copies those flags back onto the buttons so they show the current state.
 */
using UnityEngine;
using EvteLio.TXEditor;
using EvteLio.TXEditor.Commands;
using EvteLio.TXEditor.Viewport;

public class ToolGUIHandler : MonoBehaviour {

	public ToggleButton SelectorToolButton;
	public ToggleButton ShowInspectorButton;
	public ToggleButton ShowAssetsButton;
	public ToggleButton PerspectiveViewButton;


	// Use this for initialization
	void Start () {
		UIBackground.Instance.OnRearrange += UIChanged;
		ViewportManager.Instance.OnPerspectiveViewChanged += UIChanged;
	}

	public void OnDeleteClick (object sender) {
		// Delete only runs while the Selector tool is active, so it cannot fire in the middle of
		// placing an asset.
		if (SelectionManager.Instance.SelectionCount > 0 
		    && SelectionManager.Instance.SelectionCount > 0 
		    && ViewportToolManager.Instance.CurrentViewportTool == ViewportToolManager.Tools.Selector) {
			
			CommandStack.Instance.AddCommand (new DeleteSceneAssets (SelectionManager.Instance.GetSelectedSceneAssets ()));
		}
	}

	public void OnShowInspectorClick(object sender) {
		// Rearrange must follow the flag change; it also raises OnRearrange, which refreshes the
		// buttons.
		UIBackground.Instance.ShowInspectorPanel = ! UIBackground.Instance.ShowInspectorPanel;
		UIBackground.Instance.Rearrange ();
	}

	public void OnShowAssetsClick(object sender) {
		UIBackground.Instance.ShowAssetsPanel = ! UIBackground.Instance.ShowAssetsPanel;
		UIBackground.Instance.Rearrange ();
	}

	public void OnSelectInInspector(object sender) {
	}

	public void OnPerspectiveClick(object sender) {
		ViewportManager.Instance.SetViewMode (!ViewportManager.Instance.IsPerspectiveView);
	}

	void UIChanged() {
		ShowAssetsButton.IsDown = UIBackground.Instance.ShowAssetsPanel;
		ShowInspectorButton.IsDown = UIBackground.Instance.ShowInspectorPanel;
		// Inverted: this button shows as pressed while the view is orthographic.
		PerspectiveViewButton.IsDown = !ViewportManager.Instance.IsPerspectiveView;
	}
}
