/*
 * Receives property-change notifications but does nothing with the property name.
 */
using UnityEngine;

public class SfxVolumeBar : MonoBehaviour {
	private void PropertyChanged(string propName) {
	}
}
