using EvteLio.Commands;

namespace EvteLio.TXEditor.Commands
{
	/// <summary>
	/// Selects one scene asset, or clears the selection for null. KeepSelections adds it to the
	/// current selection. Undo restores the selection from before.
	/// </summary>
	public class SelectSceneAsset : IUndoableCommand, IRedoableCommand
	{
		private SceneAsset sceneAsset;
		private SceneState previousState;

		public SelectSceneAsset(SceneAsset sceneAsset)
		{
			this.sceneAsset = sceneAsset;
			this.previousState = SceneState.Create();
			CommandName = "Selection changed";
		}

		public string CommandName { get; set; }

		public bool KeepSelections { get; set; }

		public void Execute()
		{
			SelectionManager.Instance.SelectSceneAsset(sceneAsset, KeepSelections);
		}

		public void Undo()
		{
			previousState.Restore();
		}

		public void Redo()
		{
			Execute();
		}
	}
}
