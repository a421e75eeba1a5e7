/*
 * Lets a viewer retexture a genestealer model and its eyes from an on-screen button column, and
 * the B key hides or shows that column. Each button sets a body texture through SwitchSkin, an eye
 * texture through SwitchEye, and one of four inspector colors on both eye lights. The skin, eye
 * texture and light color are chosen separately for each button and are not derived from each
 * other.
 */
using UnityEngine;

public class GenestealerSkinSwitcherTester : MonoBehaviour {

	public Color standardEyeColor;

	public Color greenEyeColor;

	public Color redEyeColor;

	public Color lightBlueEyeColor;

	public Texture spaceHulkSkin;

	public Texture behemothSkin;

	public Texture krakenSkin;

	public Texture leviathanSkin;

	public Texture alastorSkin;

	public Texture cerastesSkin;

	public Texture hydrusSkin;

	public Texture typhonSkin;

	public Texture thamuzSkin;

	public Texture valafarSkin;

	public GameObject genestealerModel;

	public GameObject eyeModel;

	public Light EyeLight1;

	public Light EyeLight2;

	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// Read by OnGUI on each GUI pass. When false, OnGUI returns before drawing, so no buttons
	/// exist and no skin can change until B is pressed again.
	/// </summary>
	private bool showButtons = true;
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.B)) 
		{
			showButtons = !showButtons;
		}
	}
	
	void OnGUI()
	{
		if (!showButtons) 
		{
			return;
		}

		// The 100-wide area starts 110 units left of the width ScreenUtils reports for
		// ScreenType.TV, and 300 above the reported height.
		GUILayout.BeginArea(new Rect(ScreenUtils.GetScreenWidth(ScreenType.TV) - 110, ScreenUtils.GetScreenHeight(ScreenType.TV) - 300, 100, 400));
		GUILayout.Label("Genestealer Skin");
		if (GUILayout.Button("Space Hulk"))
		{
			SwitchSkin(spaceHulkSkin);
			SwitchEye(spaceHulkSkin);
			EyeLight1.GetComponent<Light>().color = standardEyeColor;
			EyeLight2.GetComponent<Light>().color = standardEyeColor;
		}
		if (GUILayout.Button("Behemoth"))
		{
			SwitchSkin(behemothSkin);
			// Behemoth, Kraken and Leviathan keep the Space Hulk eye texture and the standard
			// light color; only the body texture differs.
			SwitchEye(spaceHulkSkin);
			EyeLight1.GetComponent<Light>().color = standardEyeColor;
			EyeLight2.GetComponent<Light>().color = standardEyeColor;
		}
		if (GUILayout.Button("Kraken"))
		{
			SwitchSkin(krakenSkin);
			SwitchEye(spaceHulkSkin);
			EyeLight1.GetComponent<Light>().color = standardEyeColor;
			EyeLight2.GetComponent<Light>().color = standardEyeColor;
		}
		if (GUILayout.Button("Leviathan"))
		{
			SwitchSkin(leviathanSkin);
			SwitchEye(spaceHulkSkin);
			EyeLight1.GetComponent<Light>().color = standardEyeColor;
			EyeLight2.GetComponent<Light>().color = standardEyeColor;
		}
		if (GUILayout.Button("Alastor"))
		{
			SwitchSkin(alastorSkin);
			SwitchEye(alastorSkin);
			EyeLight1.GetComponent<Light>().color = greenEyeColor;
			EyeLight2.GetComponent<Light>().color = greenEyeColor;
		}
		if (GUILayout.Button("Cerastes"))
		{
			SwitchSkin(cerastesSkin);
			SwitchEye(cerastesSkin);
			EyeLight1.GetComponent<Light>().color = greenEyeColor;
			EyeLight2.GetComponent<Light>().color = greenEyeColor;
		}
		if (GUILayout.Button("Hydrus"))
		{
			SwitchSkin(hydrusSkin);
			SwitchEye(hydrusSkin);
			EyeLight1.GetComponent<Light>().color = lightBlueEyeColor;
			EyeLight2.GetComponent<Light>().color = lightBlueEyeColor;
		}
		if (GUILayout.Button("Typhon"))
		{
			SwitchSkin(typhonSkin);
			SwitchEye(typhonSkin);
			EyeLight1.GetComponent<Light>().color = greenEyeColor;
			EyeLight2.GetComponent<Light>().color = greenEyeColor;
		}
		if (GUILayout.Button("Thamuz"))
		{
			SwitchSkin(thamuzSkin);
			// Thamuz reuses the Typhon eye texture but gets light blue lights instead of Typhon's
			// green.
			SwitchEye(typhonSkin);
			EyeLight1.GetComponent<Light>().color = lightBlueEyeColor;
			EyeLight2.GetComponent<Light>().color = lightBlueEyeColor;
		}
		if (GUILayout.Button("Valafar"))
		{
			SwitchSkin(valafarSkin);
			SwitchEye(valafarSkin);
			EyeLight1.GetComponent<Light>().color = standardEyeColor;
			EyeLight2.GetComponent<Light>().color = standardEyeColor;
		}
		GUILayout.EndArea();
	}
	
	//----------------------------------------------------------------------------------------//	
	private void SwitchSkin(Texture newTexture)
	{
		// GetComponentsInChildren includes the model's own Renderer as well as its children's.
		// Reading r.material gives each renderer its own material instance, so the shared material
		// asset and other objects that use it keep their texture.
		Renderer[] renderers = genestealerModel.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			r.material.mainTexture = newTexture;
		}
	}
	
	//----------------------------------------------------------------------------------------//	
	private void SwitchEye(Texture newTexture)
	{
		// Same walk as SwitchSkin but over eyeModel, so the eye renderers can get a texture
		// different from the body's.
		Renderer[] renderers = eyeModel.GetComponentsInChildren<Renderer>();;
		foreach (Renderer r in renderers)
		{
			r.material.mainTexture = newTexture;
		}
	}
}
