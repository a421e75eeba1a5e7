/*
 * Shows a scene asset in an editor list by copying its icon to the Content/Thumb sprite and its
 * name to the Content/Label text; SceneAsset must be set before Init.
 */
using UnityEngine;

public class SceneAssetEditor : MonoBehaviour
{
	public EvteLio.TXEditor.SceneAsset SceneAsset;

	public virtual void Init()
	{
		Transform thumb = EvteLio.Helpers.TransformHelper.FindChildRecursively(this.transform, "Content/Thumb");
		thumb.GetComponent<UISprite>().spriteName = this.SceneAsset.Asset.Icon;

		Transform label = EvteLio.Helpers.TransformHelper.FindChildRecursively(this.transform, "Content/Label");
		label.GetComponent<UILabel>().text = this.SceneAsset.Asset.Name;
	}
}
