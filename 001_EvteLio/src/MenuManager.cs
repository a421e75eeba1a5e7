using UnityEngine;

/// <summary>
/// Holds the prefabs of the editor's file dialogs, set in the scene.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public GameObject FileBrowserSavePrefab;
	public GameObject FileBrowserLoadPrefab;

	public static MenuManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	protected void OnDestroy()
	{
		Instance = null;
	}
}
