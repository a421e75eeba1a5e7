using System.Collections.Generic;
using UnityEngine;
using EvteLio.MissionControlSystem;

/// <summary>
/// Dialog listing the visible mission control entities as an indented tree. Clicking an object
/// entity chooses its path; OK closes the dialog with itself as the result.
/// </summary>
public class VariableSelectorDlg : MonoBehaviour
{
	public GameObject TreeElementPrefab;
	public Transform TreeContainer;
	public UILabel PathLabel;
	public float LineHeight = 20f;
	public float Indent = 15f;

	private int lineCount;

	public string Path { get; private set; }

	void Start()
	{
		Path = string.Empty;
		foreach (IEntity root in MissionControlManager.Instance.GetRootEntities().Values)
		{
			AddElement(root, 0);
		}
	}

	private void AddElement(IEntity entity, int depth)
	{
		if (!entity.Visible)
		{
			return;
		}

		Dictionary<string, IEntity> children = entity.GetChildren();

		TreeElement element = NGUITools.AddChild(TreeContainer.gameObject, TreeElementPrefab).GetComponent<TreeElement>();
		element.Entity = entity;
		element.Type = children.Count > 0 ? TreeElementType.Folder : TreeElementType.Object;
		element.Label.text = entity.Name;
		element.OnClicked = OnElementClicked;
		element.transform.localPosition = new Vector3(depth * Indent, -lineCount * LineHeight, 0f);
		lineCount++;

		foreach (IEntity child in children.Values)
		{
			AddElement(child, depth + 1);
		}
	}

	private void OnElementClicked(TreeElement element)
	{
		if (element.Type == TreeElementType.Object)
		{
			Path = element.Entity.Path;
			PathLabel.text = Path;
		}
	}

	/// <summary>
	/// Stays open until a variable has been chosen.
	/// </summary>
	public void OnOkClick()
	{
		if (Path != string.Empty)
		{
			GetComponent<TXPanel>().Close(this);
		}
	}

	public void OnCancelClick()
	{
		GetComponent<TXPanel>().Close(null);
	}
}
