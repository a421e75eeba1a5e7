/*
 * Draws line segments from one scene component to every other component in a list, using a
 * LineRenderer that is found or added on this object. ShowLinks rebuilds the vertices and shows
 * them, HideLinks hides them, and the instance is exposed as a static singleton while it exists.
 */
using UnityEngine;
using EvteLio.TXEditor;
using System.Collections.Generic;

public class DrawLinkedComponents : MonoBehaviour {

	private LineRenderer lineRenderer;

	public static DrawLinkedComponents Instance { get; private set; }

	void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		lineRenderer = GetComponent<LineRenderer> ();
		if (lineRenderer == null) {
			lineRenderer = gameObject.AddComponent<LineRenderer> ();
		}
		lineRenderer.enabled = false;
	}


	public void ShowLinks(List<IEditableComponent> list, SceneComponent center) {
		// Each linked component needs two vertices, the center and then itself, and the center is
		// skipped, so this count assumes the center is in the list exactly once: 4 entries give 6
		// vertices and 3 segments.
		lineRenderer.SetVertexCount ((list.Count - 1) * 2);
		Vector3 centerPosition = center.transform.position;
		// Both ends are lifted to height 1 so the lines sit at the same level whatever the
		// components' own heights are.
		centerPosition.y = 1f;

		int pointer = 0;
		for (int i = 0, length = list.Count; i < length; i++) {
			SceneComponent comp = list [i] as SceneComponent;
			if (comp != center) {
				lineRenderer.SetPosition (pointer, centerPosition);
				comp = list [i] as SceneComponent;

				Vector3 comppos = comp.transform.position;
				comppos.y = 1f;
				lineRenderer.SetPosition (pointer + 1, comppos);		
				pointer += 2;
			}
		}

		lineRenderer.enabled = true;
	}

	public void HideLinks() {
		if (lineRenderer != null)
			lineRenderer.enabled = false;
	}


	protected void OnDestroy() {
		Instance = null;
	}


}
