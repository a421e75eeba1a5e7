using UnityEngine;

/// <summary>
/// The editor's popup and widget prefabs, set in the scene.
/// </summary>
public class GUIPrefabs : MonoBehaviour
{
	public GameObject RenameComponentPrefab;
	public GameObject LabelPartButtonPrefab;
	public GameObject VariableSelectorDialogPrefab;
	public GameObject ExpressionEditorDialogPrefab;
	public GameObject InfoDialogPrefab;

	public static GUIPrefabs Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	protected void OnDestroy()
	{
		Instance = null;
	}
}
