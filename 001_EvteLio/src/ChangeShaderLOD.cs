using UnityEngine;

public class ChangeShaderLOD : MonoBehaviour {

	public int _shaderLOD;

	// Use this for initialization
	void Start () {
		// This is set again every frame as well as at start, so changes to the field in the
		// inspector apply at once.
		Shader.globalMaximumLOD = _shaderLOD;
	}
	
	// Update is called once per frame
	void Update () {
		Shader.globalMaximumLOD = _shaderLOD;
	}
}
