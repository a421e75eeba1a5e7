using UnityEngine;
using EvteLio.TXEditor.Viewport;

namespace EvteLio.TXEditor
{
	/// <summary>
	/// An asset's button in the assets panel: pressing it takes the asset into the place tool, and
	/// releasing it over the viewport places the asset there.
	/// </summary>
	public class AssetButton : MonoBehaviour
	{
		public Asset Asset;

		void OnPress(bool isDown)
		{
			if (isDown)
			{
				PlaceSceneAssetTool.Instance.SetCurrentAsset(new SceneAsset(Asset));
			}
			else
			{
				ViewportManager.Instance.OnDragEnd();
			}
		}
	}
}
