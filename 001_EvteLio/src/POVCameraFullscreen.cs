using UnityEngine;

/// <summary>
/// Pressing C toggles the HUD element; the big view is simply the HUD hidden.
/// </summary>
public class POVCameraFullscreen : MonoBehaviour {

	public Texture renderTex;
	public GameObject hudElement;
	
	bool bigPov = false;
	
	void Start () {
		
		// Fix texture resolution
		renderTex.width = 512;
		// Sizes are forced here, overriding what is set on the texture asset.
		renderTex.height = 512;
		
		// Stretch hud element
		hudElement.transform.localScale = new Vector3(1280.0f, 720.0f, 0.0f);
		
		// Resposition hud element	
		hudElement.transform.localPosition = new Vector3(-820, 200, 0.0f);
		
		// Tweak for rendering order
		hudElement.GetComponent<NGUISetRenderQueue>().m_RenderQueueNum = 5000;
		
		// Set POV size
		UpdatePOV();
	}
	
	void Update () {
		
		if (Input.GetKeyDown(KeyCode.C)) {
			bigPov = !bigPov;
			UpdatePOV();
		}
	}
	
	
	void UpdatePOV(){
	
		if(bigPov){ 
			hudElement.SetActive(false);
		} else {
			hudElement.SetActive(true);
		}
	
	}
	
}
