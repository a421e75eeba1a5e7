using EvteLio.Commands;
using UnityEngine;

namespace EvteLio.TXEditor.Commands
{
	/// <summary>
	/// Turns every asset selected at construction about its own vertical axis by the angle in
	/// degrees.
	/// </summary>
	public class RotateSelection : IUndoableCommand, IRedoableCommand
	{
		private SceneAsset[] sceneAssets;
		private float angle;

		public RotateSelection(float angle)
		{
			this.angle = angle;
			this.sceneAssets = SelectionManager.Instance.GetSelectedSceneAssets();
			CommandName = "Selection rotated";
		}

		public string CommandName { get; set; }

		public void Execute()
		{
			Rotate(angle);
		}

		public void Undo()
		{
			Rotate(-angle);
		}

		public void Redo()
		{
			Execute();
		}

		private void Rotate(float degrees)
		{
			foreach (SceneAsset sceneAsset in sceneAssets)
			{
				sceneAsset.Rotation = Quaternion.Euler(0f, degrees, 0f) * sceneAsset.Rotation;
			}
		}
	}
}
