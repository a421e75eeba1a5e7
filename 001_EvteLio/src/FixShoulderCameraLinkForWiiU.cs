/*
 * Removes itself from its GameObject on its first Start, leaving the two button references
 * untouched.
 */
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using EvteLio.SpaceHulk.GUI;

public class  FixShoulderCameraLinkForWiiU : MonoBehaviour {
     public UIButtonKeys EndTurn;
     public UIButtonKeys Next;

	// Use this for initialization
	void Start () {
        Destroy(this);
	}
}
