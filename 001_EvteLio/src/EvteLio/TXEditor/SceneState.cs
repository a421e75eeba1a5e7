/*
 * Captures the selected scene assets when Create runs the private constructor. Restore later
 * selects that same array again and switches the viewport back to the Selector tool.
 */
using EvteLio.TXEditor.Commands;
using System.Runtime.CompilerServices;
using EvteLio.TXEditor.Viewport;

namespace EvteLio.TXEditor
{
	public class SceneState
	{

		public static SceneState Create ()
		{
			return new SceneState ();		
		}

		public SceneAsset[] SelectedSceneAssets { get; private set; }

		private SceneState ()
		{
			SelectedSceneAssets = SelectionManager.Instance.GetSelectedSceneAssets ();
		}


		public void Restore ()
		{
			//restore selection state
			SelectionManager.Instance.SelectSceneAssets (SelectedSceneAssets, false);

			//restore Viewport tool
			ViewportToolManager.Instance.SetViewportTool (ViewportToolManager.Tools.Selector);
		}


	}
}
