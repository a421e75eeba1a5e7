using UnityEngine;

namespace EvteLio.TXEditor
{
	/// <summary>
	/// The assets panel: a button per asset of the catalogue, named after it.
	/// </summary>
	public class AssetsPanel : MonoBehaviour
	{
		void Start()
		{
			foreach (Asset asset in AssetsManager.Instance.AssetsByIndex)
			{
				GameObject button = new GameObject(asset.Name);
				button.transform.parent = transform;
				button.AddComponent<BoxCollider>();
				button.AddComponent<AssetButton>().Asset = asset;
			}
		}
	}
}
