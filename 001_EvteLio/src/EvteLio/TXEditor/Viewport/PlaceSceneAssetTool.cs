/*
 * Lets the user carry one scene asset under the mouse, turn it in 90-degree steps and drop it, as
 * the viewport tool that SetCurrentAsset activates. OnSelect parents the asset's container to the
 * shared selection container and, for an asset already placed, remembers its offset and rotation.
 * Update then moves that container to the snapped ground point every frame and eases the rotation
 * toward newRotation. OnDragEnd turns the drop into an undoable command, or restores and deletes
 * an asset dropped outside the viewport, and Escape puts a placed asset back.
 */
using UnityEngine;
using EvteLio.TXEditor.Commands;

namespace EvteLio.TXEditor.Viewport
{
	public class PlaceSceneAssetTool : IViewportTool
	{
		/// <summary>
		/// Set by the constructor, so it points to the most recently constructed tool.
		/// </summary>
		public static PlaceSceneAssetTool Instance { get; private set; }
		private SceneAsset sceneAsset;


		private Vector3 originalPosition;
		private Quaternion originalRotation;
		private Quaternion newRotation;
		/// <summary>
		/// Chooses between a move (ChangeTransform), a first placement (PlaceSceneAsset) or a
		/// delete when the drag ends; callers may overwrite it after OnSelect.
		/// </summary>
		public bool isAlreadyInScene = false;

		public PlaceSceneAssetTool ()
		{
			Instance = this;
		}

		#region IViewportTool implementation

		public void Update ()
		{
			Vector3 pos = ViewportManager.Instance.GetMousePosition (sceneAsset.Asset.Snapping);
			SelectionManager.Instance.SelectionContainer.transform.position = pos;
			// Slerping by 15 times the frame time each frame eases the container toward the target
			// instead of snapping to it.
			sceneAsset.GetContainer().transform.localRotation = Quaternion.Slerp (sceneAsset.GetContainer().transform.localRotation, newRotation, Time.deltaTime * 15f);

			if (sceneAsset.Asset.ShowTileMarker) {
				// Snaps the marker to the center of a 2-unit tile: x = 5.3 gives floor(2.65) = 2,
				// then 4 + 1 = 5.
				pos.x = Mathf.Floor(pos.x / 2f) * 2f + 1f;
				pos.z = Mathf.Floor(pos.z / 2f) * 2f + 1f;
				SelectionManager.Instance.TileMarker.transform.position = pos;
			}
		}

		public void OnSelect ()
		{
			newRotation = Quaternion.identity;

			// A missing container means the asset is not in the scene yet, so PutToScene creates
			// it and there is nothing to restore later.
			if ( sceneAsset.GetContainer() == null) {
				sceneAsset.PutToScene ();
				isAlreadyInScene = false;
			}
			else 
			{
				isAlreadyInScene = true;
				originalPosition = sceneAsset.Offset;
				originalRotation = newRotation = sceneAsset.Rotation;
			}
			// Reparenting makes the asset follow the selection container that Update moves; the
			// offset is zeroed so it sits exactly at the cursor point.
			sceneAsset.GetContainer().transform.parent = SelectionManager.Instance.SelectionContainer.transform;
			sceneAsset.Offset = Vector3.zero;

			SelectionManager.Instance.TileMarker.SetActive(sceneAsset.Asset.ShowTileMarker);
		}

		public void OnDeselect ()
		{
			SelectionManager.Instance.TileMarker.SetActive(false);
		}


		public void OnClick(int mouseButton) {
		}


		public void OnDragEnd (bool isInViewport)
		{
			if (isInViewport) {
				//When placed in viewport, set the sceneAsset to normal render and add it to the undo stack
				sceneAsset.PutToScene ();
				sceneAsset.Rotation = newRotation;

				if (isAlreadyInScene)
				{

					ChangeTransform cmd = new ChangeTransform(sceneAsset, originalPosition, originalRotation);
					CommandStack.Instance.AddCommand(cmd);

				} else {
					PlaceSceneAsset cmd = new PlaceSceneAsset (sceneAsset);
					CommandStack.Instance.AddCommand (cmd);
				}

			} else if (isAlreadyInScene) {
				sceneAsset.PutToScene ();
				sceneAsset.Offset = originalPosition;
				sceneAsset.Rotation = originalRotation;
				DeleteSceneAssets cmd = new DeleteSceneAssets (new SceneAsset[] { sceneAsset });
				CommandStack.Instance.AddCommand (cmd);
			} else {
				//switch back to selector tool
				ViewportToolManager.Instance.SetViewportTool (ViewportToolManager.Tools.Selector);
			}
		}

	
		public void OnKey (KeyCode keyCode)

		{
			if (keyCode == KeyCode.LeftArrow) {
				Quaternion originalEuler = sceneAsset.Rotation;
				Vector3 rotationVector = originalEuler.eulerAngles;
				// Rounds to the grid after adding 90, so 90 becomes 180 and an off-grid 37 becomes
				// round(127 / 90) * 90 = 90.
				rotationVector.y = Mathf.Round((rotationVector.y + 90f) / 90f) * 90f;
				newRotation = Quaternion.Euler(rotationVector);
			} else if (keyCode == KeyCode.RightArrow) {
				Quaternion originalEuler = sceneAsset.Rotation;
				Vector3 rotationVector = originalEuler.eulerAngles;
				rotationVector.y = Mathf.Round((rotationVector.y - 90f) / 90f) * 90f;
				newRotation = Quaternion.Euler(rotationVector);
			}



			if (keyCode == KeyCode.Escape) {
				//cancel
				if (isAlreadyInScene) {
					sceneAsset.GetContainer().transform.parent = SceneManager.Instance.SceneContainer;
					sceneAsset.Offset = originalPosition;
					sceneAsset.Rotation = originalRotation;
					newRotation = originalRotation;
					sceneAsset = null;
				}

				//switch back to selector tool
				ViewportToolManager.Instance.SetViewportTool (ViewportToolManager.Tools.Selector);
			}


		}

		public void OnDragStart (int mouseButton)
		{
			//Nothing
		}

		public void OnDoubleClick (int mouseButton)
		{
			//Nothing
		}

		public string InfoText {
			get {
				return "Release MB to place object. Rotate object with left/right arrow keys.";
			}
		}

		#endregion

		/// <summary>
		/// Switching the tool runs OnSelect through ViewportToolManager, so sceneAsset must be set
		/// before the switch.
		/// </summary>
		public void SetCurrentAsset(SceneAsset asset) {
			sceneAsset = asset;
			SelectionManager.Instance.TileMarker.SetActive(sceneAsset.Asset.ShowTileMarker);
			ViewportToolManager.Instance.SetViewportTool (ViewportToolManager.Tools.PlaceSceneObject);
		}

	}
}
