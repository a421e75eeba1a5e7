using UnityEngine;

/// <summary>
/// Scene ambient light: each camera sets the colour it wants and ForceUpdate applies it to the
/// ambient light on this object.
/// </summary>
public class AmbientManager : MonoBehaviour
{
	public Color ambientColor = Color.white;
	public Color overviewAmbientColor = Color.white;
	public Color actionAmbientColor = Color.white;

	public static AmbientManager Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void ForceUpdate()
	{
		Light ambientLight = GetComponent<Light>();
		if (ambientLight != null)
		{
			ambientLight.color = ambientColor;
		}
	}
}
