using UnityEngine;

namespace EvteLio.TXEditor
{
	/// <summary>
	/// The inspector panel: on a selection change it drops the open inspectors and opens one for each
	/// editable component of the selection that has an editor prefab.
	/// </summary>
	public class InspectorPanel : MonoBehaviour
	{
		void Start()
		{
			SelectionManager.Instance.OnSelectionChanged += OnSelectionChanged;
		}

		void OnSelectionChanged()
		{
			foreach (ComponentEditorBase inspector in GetComponentsInChildren<ComponentEditorBase>())
			{
				Destroy(inspector.gameObject);
			}
			foreach (SceneAsset sceneAsset in SelectionManager.Instance.GetSelectedSceneAssets())
			{
				foreach (SceneComponent component in sceneAsset.GetContainer().GetComponentsInChildren<SceneComponent>())
				{
					IEditableComponent editable = component as IEditableComponent;
					if (editable != null && editable.GetEditorPrefab() != null)
					{
						NGUITools.AddChild(gameObject, editable.GetEditorPrefab()).GetComponent<ComponentEditorBase>().SceneComponent = editable;
					}
				}
			}
		}
	}
}
