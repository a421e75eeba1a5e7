using UnityEngine;

using EvteLio.SpaceHulk;

/// <summary>
/// Component with empty Start and Update.
/// </summary>
public class PanelToolTip : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
