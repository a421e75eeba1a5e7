using EvteLio.Commands;

namespace EvteLio.TXEditor.Commands
{
	/// <summary>
	/// Puts a new scene asset into the scene, selects it and returns to the selector tool. Undo
	/// takes it out again.
	/// </summary>
	public class PlaceSceneAsset : IUndoableCommand, IRedoableCommand
	{
		private SceneAsset sceneAsset;
		private SceneState previousState;

		public PlaceSceneAsset(SceneAsset sceneAsset)
		{
			this.sceneAsset = sceneAsset;
			this.previousState = SceneState.Create();
			CommandName = "Object placed";
		}

		public string CommandName { get; set; }

		public void Execute()
		{
			sceneAsset.PutToScene();
			SelectionManager.Instance.SelectSceneAsset(sceneAsset, false);
			ViewportToolManager.Instance.SetViewportTool(ViewportToolManager.Tools.Selector);
		}

		public void Undo()
		{
			SelectionManager.Instance.RemoveSceneAssetFromSelection(sceneAsset);
			sceneAsset.RemoveFromScene();
			previousState.Restore();
		}

		public void Redo()
		{
			Execute();
		}
	}
}
