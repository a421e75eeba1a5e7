/*
 * Scales and shows each list entry by its distance from the list's main index. Entries more than
 * two positions away have all child renderers switched off, the main entry eases toward 1.6 times
 * its original scale and the others ease back to 1. AjustView sets these targets, and LateUpdate
 * animates them only while the GUI is ready on the screen copied from the controller.
 */
using UnityEngine;

public class ScrollItem : MonoBehaviour, IScrollListItem {
	private float originalScale;
	
	private Transform thisTransform;
	private GameObject obj;
	private GUIScreens currentScreen;	

	public static int lastScaleIndex = -1;
	private float scaleSpeed = 6f;
	private float scale = 1f;
	private float targetScale = 1f;
	
	private void Awake() {
		obj = gameObject;
		thisTransform = transform;
		// Only the x component is kept, so every animated frame writes a uniform scale built from
		// it.
		originalScale = transform.localScale.x;
	}

	private void LateUpdate() {
		if (GUIControllerObsolete.Instance.State != GUIStatesObsolete.Ready || GUIControllerObsolete.Instance.CurrentScreen != currentScreen) return;

		// Easing stops once within 0.05 of the target, so the scale can settle slightly off, for
		// example at 1.56 instead of 1.6.
		if (Mathf.Abs(scale - targetScale) > 0.05f) {
			scale = Mathf.Lerp(scale, targetScale, Time.deltaTime * scaleSpeed);

			thisTransform.localScale = Vector3.one * originalScale * scale;
		}
	}

	public void AjustView(ScrollListController controller, int mainIndex, int i, bool fixedAjustment) {
		currentScreen = controller.currentScreen;
		int diff = i - mainIndex;

		// Example: with mainIndex 3, items 1 to 5 render while items 0 and 6 onward are hidden.
		if(diff > 2 || diff < -2) {
			DeactivateRenderers();
		}
		else {
			ActivateRenderers();
		}

		if (i == mainIndex) {
			targetScale = 1.6f;
		} else {
			targetScale = 1f;
		}
	}

	private void DeactivateRenderers()  {
		Component[] renderers = obj.GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer renderer in renderers) {
            renderer.enabled = false;
        }
	}

	private void ActivateRenderers()  {
        Component[] renderers = obj.GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer renderer in renderers) {
            renderer.enabled = true;
        }
	}

}
