using UnityEngine;

namespace EvteLio.TXEditor
{
	/// <summary>
	/// Root object of a placed SceneAsset in the scene; leads from a picked object back to its
	/// asset.
	/// </summary>
	public class SceneAssetContainer : MonoBehaviour
	{
		public SceneAsset SceneAsset;

		/// <summary>
		/// The scene component at a path below this container, as given by
		/// SceneComponent.TransformPath; an empty path means the container itself.
		/// </summary>
		public SceneComponent GetChildComponent(string transformPath)
		{
			Transform child = transformPath == string.Empty ? transform : transform.Find(transformPath);
			if (child == null)
			{
				return null;
			}
			return child.GetComponent<SceneComponent>();
		}
	}
}
