using UnityEngine;

/// <summary>
/// Modal message window with a title, a text and an OK button.
/// </summary>
public class InfoDialog : MonoBehaviour
{
	public UILabel Text;

	public static void Open(string title, string text)
	{
		TXWindow window = TXPanel.OpenPanel(GUIPrefabs.Instance.InfoDialogPrefab, null, true) as TXWindow;
		window.Title = title;
		window.GetComponent<InfoDialog>().Text.text = text;
		window.CenterOnScreen();
	}

	public void OnOkClick()
	{
		GetComponent<TXPanel>().Close(null);
	}
}
