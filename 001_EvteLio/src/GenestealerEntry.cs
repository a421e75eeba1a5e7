using UnityEngine;

/// <summary>
/// The entry marker of a lurk zone: highlighted when the zone is selected, marked when blips may
/// be placed through it, and shown only while the zone is enabled.
/// </summary>
public class GenestealerEntry : MonoBehaviour
{
	public GameObject selection;
	public GameObject placeSelection;

	/// <summary>
	/// True while the entry is offered for placing blips.
	/// </summary>
	public bool SelectedPlacement { get; private set; }

	private static void Show(GameObject marker, bool show)
	{
		if (marker != null)
		{
			marker.SetActive(show);
		}
	}

	public void Select()
	{
		Show(selection, true);
	}

	public void Deselect()
	{
		Show(selection, false);
	}

	public void SelectPlace()
	{
		SelectedPlacement = true;
		Show(placeSelection, true);
	}

	public void DeselectPlace()
	{
		SelectedPlacement = false;
		Show(placeSelection, false);
	}

	public void SetEnabled(bool enabled)
	{
		gameObject.SetActive(enabled);
	}
}
