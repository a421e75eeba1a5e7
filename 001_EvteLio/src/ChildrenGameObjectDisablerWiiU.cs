/*
 * Component with no members; adding it changes nothing at runtime.
 */
using UnityEngine;

public class ChildrenGameObjectDisablerWiiU : MonoBehaviour {
	
}
