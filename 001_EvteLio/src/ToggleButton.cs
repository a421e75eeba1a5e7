using UnityEngine;

/// <summary>
/// Tool bar button that shows whether its mode is on.
/// </summary>
public class ToggleButton : MonoBehaviour
{
	public UISprite Background;
	public string NormalSprite;
	public string DownSprite;

	private bool isDown;

	public bool IsDown
	{
		get { return isDown; }
		set
		{
			isDown = value;
			Background.spriteName = isDown ? DownSprite : NormalSprite;
		}
	}
}
