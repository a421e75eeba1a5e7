/*
 * At start, sizes the shoulder-camera view and its frames from ini values. It then replaces the
 * render texture with one at the ini resolution, and both the display texture and the camera use
 * that new texture.
 */
using UnityEngine;

public class ApplyIniSettings : MonoBehaviour {
	
	public GameObject POV;
	public GameObject TopFrame;
	public GameObject BottonFrame;
	public RenderTexture RenderTexturePOV;
	public UITexture POVTexture;
	public Camera POVCamera;
	
	private void Start () {
		POV.transform.localScale = IniFile.Instance.ShoulderCameraSize;
		
		// These are the growth beyond a 360 x 202 base. For example, a size of 400 x 250 gives 40
		// and 48: both frames widen by 40 and the bottom frame moves down by 48.
		float xScala = POV.transform.localScale.x - 360;
		float yScala = POV.transform.localScale.y - 202;
		Vector3 bordersScala = TopFrame.transform.localScale;
		bordersScala.x += xScala;
		TopFrame.transform.localScale = bordersScala;
		BottonFrame.transform.localScale = bordersScala;
		Vector3 BottonFramePosition = BottonFrame.transform.localPosition;
		BottonFramePosition.y -= yScala;
		BottonFrame.transform.localPosition = BottonFramePosition;
		
		RenderTexturePOV.Release();
		RenderTexturePOV = null;
		RenderTexture renderTexture = new RenderTexture((int)IniFile.Instance.ShoulderCameraResolution.x,(int)IniFile.Instance.ShoulderCameraResolution.y, 24);
		POVTexture.mainTexture = renderTexture;
		POVCamera.targetTexture = renderTexture;
	}
}
