/*
 * Opens a list of ListItem children below the button, one per entry of items, and removes them on
 * the next click or when one is picked. Picking sets SelectedIndex, which refreshes TargetLabel,
 * and only then sends FunctionName to Target. A non-empty openItems is what marks the list as
 * open.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Button that opens a list of items below itself. Choosing one selects it, shows its label in
/// TargetLabel and sends FunctionName with the chosen ListItem to Target.
/// </summary>
public class PopUpListButton : MonoBehaviour
{
	public UILabel TargetLabel;
	public GameObject ListItemPrefab;
	public float ItemHeight = 20f;
	public GameObject Target;
	public string FunctionName;
	public int DefaultSelectedIndex;
	public bool Disabled;

	[SerializeField] private ListItemData[] items = new ListItemData[] { };
	/// <summary>
	/// -1 means nothing is chosen yet, and the label keeps its text.
	/// </summary>
	private int selectedIndex = -1;
	private List<ListItem> openItems = new List<ListItem>();

	public ListItemData[] Items
	{
		get { return items; }
		set
		{
			items = value;
			UpdateLabel();
		}
	}

	public int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			selectedIndex = value;
			UpdateLabel();
		}
	}

	/// <summary>
	/// The first entry with a matching Id wins; an unknown id leaves the selection unchanged.
	/// </summary>
	public void SelectById(string id)
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].Id == id)
			{
				SelectedIndex = i;
				return;
			}
		}
	}

	void OnClick()
	{
		// An open list closes even while Disabled, since that flag is only checked before opening.
		if (openItems.Count > 0)
		{
			CloseList();
			return;
		}
		if (Disabled)
		{
			return;
		}

		for (int i = 0; i < items.Length; i++)
		{
			ListItem item = NGUITools.AddChild(gameObject, ListItemPrefab).GetComponent<ListItem>();
			item.data = items[i];
			item.Index = i;
			item.Owner = this;
			// Entries stack downward: item 0 sits at -20 with the default ItemHeight, item 2 at
			// -60.
			item.transform.localPosition = new Vector3(0f, -(i + 1) * ItemHeight, -1f);
			openItems.Add(item);
		}
	}

	public void OnItemSelected(ListItem item)
	{
		SelectedIndex = item.Index;
		// The receiver already sees the new SelectedIndex. A Target without that method raises no
		// error.
		Target.SendMessage(FunctionName, item, SendMessageOptions.DontRequireReceiver);
		CloseList();
	}

	private void CloseList()
	{
		foreach (ListItem item in openItems)
		{
			NGUITools.Destroy(item.gameObject);
		}
		openItems.Clear();
	}

	private void UpdateLabel()
	{
		if (TargetLabel != null && selectedIndex >= 0 && selectedIndex < items.Length)
		{
			TargetLabel.text = items[selectedIndex].Label;
		}
	}
}
