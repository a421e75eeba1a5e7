/// <summary>
/// One entry of a pop-up list: the id handed to the handler and the text shown.
/// </summary>
[System.Serializable]
public class ListItemData
{
	public string Id;
	public string Label;
}
