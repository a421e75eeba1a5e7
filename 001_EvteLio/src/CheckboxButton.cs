using UnityEngine;

/// <summary>
/// Editor checkbox: a click only sends the box's button message; its editor stores the new value and
/// the commit's Init sets Checked from the edited data. DefaultChecked holds the value the edited
/// data had when the panel was filled.
/// </summary>
public class CheckboxButton : MonoBehaviour
{
	public UISprite Checkmark;
	public bool DefaultChecked;

	[SerializeField] private bool isChecked;
	[SerializeField] private bool isEnabled = true;

	public bool Checked
	{
		get { return isChecked; }
		set
		{
			isChecked = value;
			NGUITools.SetActive(Checkmark.gameObject, isChecked);
		}
	}

	/// <summary>
	/// A disabled box takes no clicks, so its button messages are not sent either.
	/// </summary>
	public bool IsEnabled
	{
		get { return isEnabled; }
		set
		{
			isEnabled = value;
			GetComponent<Collider>().enabled = isEnabled;
		}
	}

	void Start()
	{
		Checked = isChecked;
	}
}
