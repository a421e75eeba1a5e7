/*
 * Shows the active tool's hint text on the UILabel of the same object; SetText needs Start to have
 * run, since the label is fetched there.
 */
using UnityEngine;

public class ToolsInfoText : MonoBehaviour
{
	private UILabel label;

	public static ToolsInfoText Instance { get; private set; }

	void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		label = GetComponent<UILabel> ();
	}

	public void SetText(string text) {
		label.text = text;
	}

	protected void OnDestroy() {
		Instance = null;
	}
}
