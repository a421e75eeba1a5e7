/*
 * On Awake, deactivates every direct child of this object when DetectTV.IsTV holds.
 */
using UnityEngine;

public class AndroidChildrenGameObjectDisablerOnTV : MonoBehaviour {

	void Awake () {
		if (DetectTV.IsTV) {
			// Disable children.
			for(int i = 0; i < transform.childCount; i++) {
				transform.GetChild(i).gameObject.SetActive (false);
			}
		}
	}
}
