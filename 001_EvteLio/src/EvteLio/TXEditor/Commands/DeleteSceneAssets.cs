using System.Xml;
using EvteLio.Commands;

namespace EvteLio.TXEditor.Commands
{
	/// <summary>
	/// Takes scene assets out of the scene and the selection. Their component data is kept as XML,
	/// so Undo puts them back as they were and restores the selection.
	/// </summary>
	public class DeleteSceneAssets : IUndoableCommand, IRedoableCommand
	{
		private SceneAsset[] sceneAssets;
		private XmlNode[] savedData;
		private SceneState previousState;

		public DeleteSceneAssets(SceneAsset[] sceneAssets)
		{
			this.sceneAssets = sceneAssets;
			this.savedData = new XmlNode[sceneAssets.Length];
			this.previousState = SceneState.Create();
			CommandName = "Objects deleted";
		}

		public string CommandName { get; set; }

		public void Execute()
		{
			XmlDocument doc = new XmlDocument();
			SelectionManager.Instance.RemoveSceneAssetsFromSelection(sceneAssets);
			for (int i = 0; i < sceneAssets.Length; i++)
			{
				savedData[i] = sceneAssets[i].ToXMLNode(doc);
				sceneAssets[i].RemoveFromScene();
			}
		}

		public void Undo()
		{
			for (int i = 0; i < sceneAssets.Length; i++)
			{
				sceneAssets[i].PutToScene();

				// Same as loading a scene: each component gets its data back by transform path.
				foreach (XmlNode componentNode in savedData[i].SelectSingleNode("ComponentData").ChildNodes)
				{
					SceneComponent sceneComponent = sceneAssets[i].GetContainer().GetChildComponent(componentNode.Attributes["transformPath"].Value);
					sceneComponent.FromXml(componentNode);
				}
			}
			previousState.Restore();
		}

		public void Redo()
		{
			Execute();
		}
	}
}
