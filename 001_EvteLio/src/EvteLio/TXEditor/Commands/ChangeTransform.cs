using EvteLio.Commands;
using UnityEngine;

namespace EvteLio.TXEditor.Commands
{
	/// <summary>
	/// Records a move of a placed scene asset: the offset and rotation it has now, and the ones
	/// given as before. Executing selects the asset and returns to the selector tool.
	/// </summary>
	public class ChangeTransform : IUndoableCommand, IRedoableCommand
	{
		private SceneAsset sceneAsset;
		private Vector3 oldOffset;
		private Quaternion oldRotation;
		private Vector3 newOffset;
		private Quaternion newRotation;
		private SceneState previousState;

		public ChangeTransform(SceneAsset sceneAsset, Vector3 oldOffset, Quaternion oldRotation)
		{
			this.sceneAsset = sceneAsset;
			this.oldOffset = oldOffset;
			this.oldRotation = oldRotation;
			this.newOffset = sceneAsset.Offset;
			this.newRotation = sceneAsset.Rotation;
			this.previousState = SceneState.Create();
			CommandName = "Object moved";
		}

		public string CommandName { get; set; }

		public void Execute()
		{
			sceneAsset.Offset = newOffset;
			sceneAsset.Rotation = newRotation;
			SelectionManager.Instance.SelectSceneAsset(sceneAsset, false);
			ViewportToolManager.Instance.SetViewportTool(ViewportToolManager.Tools.Selector);
		}

		public void Undo()
		{
			sceneAsset.Offset = oldOffset;
			sceneAsset.Rotation = oldRotation;
			previousState.Restore();
		}

		public void Redo()
		{
			Execute();
		}
	}
}
