using UnityEngine;

/// <summary>
/// An entry shown by an open PopUpListButton; a click selects it there.
/// </summary>
public class ListItem : MonoBehaviour
{
	public ListItemData data;
	public int Index;
	public UILabel Label;
	public PopUpListButton Owner;

	void Start()
	{
		Label.text = data.Label;
	}

	void OnClick()
	{
		Owner.OnItemSelected(this);
	}
}
