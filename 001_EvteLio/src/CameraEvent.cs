/*
 * Payload of camera-event messages: the unit involved plus optional source and target positions.
 */
using UnityEngine;
using GarroTix.NetworkedCombatSystem.Model;

public class CameraEvent
{
	public Vector3? SourcePosition;	
	public SHUnit Unit;
	public Vector3? TargetPosition;
	public bool IsMove;
	public bool SpecificSituationsAllowed;
}
