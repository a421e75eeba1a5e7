/*
 * Default viewport tool. It turns clicks into selection commands, Delete and the arrow keys into
 * delete and rotate commands on the current selection, and a left drag on an asset into a handoff
 * to PlaceSceneAssetTool. Hits are resolved by a physics raycast from the main camera and
 * NGUITools.FindInParents to the SceneAssetContainer above the collider, and every change goes
 * through CommandStack so it can be undone.
 */
using System;
using UnityEngine;
using EvteLio.TXEditor.Commands;

namespace EvteLio.TXEditor.Viewport
{
	public class SceneSelectorTool : IViewportTool
	{
		#region IViewportTool implementation

		public void Update ()
		{
		}

		public void OnSelect ()
		{
		}

		public void OnDeselect ()
		{
		}

		public void OnClick (int mouseButton)
		{
			if (mouseButton == -1) { //left MB is -1 in NGUI
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit = new RaycastHit ();
				if (Physics.Raycast (ray, out hit)) {
					SceneAsset selected = NGUITools.FindInParents<SceneAssetContainer> (hit.collider.gameObject).SceneAsset;

					SelectSceneAsset cmd = new SelectSceneAsset (selected);
					// With Left Shift held the command keeps the existing selection and adds the
					// hit asset to it; otherwise the selection is replaced.
					if (Input.GetKey (KeyCode.LeftShift)) {
						cmd.KeepSelections = true;
						cmd.CommandName = "Object added to selection";
					} else {
						cmd.CommandName = "Object selected";
					}
					CommandStack.Instance.AddCommand (cmd);
				} else {
					//nothing selected, empty selectionlist
					if(SelectionManager.Instance.SelectionCount >0) {
						SelectSceneAsset cmd = new SelectSceneAsset (null) { CommandName = "Selection cleared" };
						CommandStack.Instance.AddCommand (cmd);
					}
				}
			}
		}


		public void OnKey (KeyCode keyCode)
		{
			if (keyCode == KeyCode.Delete || keyCode == KeyCode.Backspace) {
				if (SelectionManager.Instance.SelectionCount > 0)
					CommandStack.Instance.AddCommand (new DeleteSceneAssets (SelectionManager.Instance.GetSelectedSceneAssets ()));
			} else if (keyCode == KeyCode.LeftArrow) {
				if (SelectionManager.Instance.SelectionCount > 0) {
					// Left turns the selection by -90 degrees and Right by +90, only when
					// something is selected.
					CommandStack.Instance.AddCommand (new RotateSelection (-90f));
				}
			} else if (keyCode == KeyCode.RightArrow) {
				if (SelectionManager.Instance.SelectionCount > 0) {
					CommandStack.Instance.AddCommand (new RotateSelection (90f));
				}
			}
		}

		public void OnDragStart (int mouseButton)
		{
			if (mouseButton == -1) { //left MB is -1 in NGUI
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit = new RaycastHit ();
				if (Physics.Raycast (ray, out hit)) {
					SceneAsset sceneAsset = NGUITools.FindInParents<SceneAssetContainer> (hit.collider.gameObject).SceneAsset;
					// Shift-drag moves a clone instead of the hit asset; holding Left Control as
					// well links the clone to the original's components.
					if (Input.GetKey (KeyCode.LeftShift)) {

						SceneAsset cloned = sceneAsset.Clone();

						if(Input.GetKey (KeyCode.LeftControl)) {
							cloned.LinkToComponents(sceneAsset);
						}

						sceneAsset = cloned;


						PlaceSceneAssetTool.Instance.SetCurrentAsset(sceneAsset);
						// Set after SetCurrentAsset, because its OnSelect sets this flag itself;
						// forcing false makes a drop record a placement, and a drop outside the
						// viewport return to the selector instead of deleting.
						PlaceSceneAssetTool.Instance.isAlreadyInScene = false;
					} else {
						PlaceSceneAssetTool.Instance.SetCurrentAsset(sceneAsset);
					}

				}
			}
		}

		public void OnDragEnd (bool isInViewport)
		{

		}

		public void OnDoubleClick (int mouseButton)
		{

		}

		public string InfoText {
			get {
				return "Click to select. Drag to move. Shift-drag to duplicate. Shift+Ctrl to duplicate linked.";
			}
		}

		#endregion
	}
}
