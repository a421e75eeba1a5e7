/*
 * Turns NGUI input events on the viewport's box collider into viewport actions on ViewportManager:
 * clicks, double clicks, tool drags, panning, orbiting, zooming and key presses. Each frame it
 * reports whether the last touch lies inside the collider's bounds. isDragging, reset on press and
 * set by any drag, decides whether a release counts as a click or ends a drag.
 */
using System;
using UnityEngine;
using EvteLio.Helpers;

public class ViewportCollider : MonoBehaviour {

	ViewportManager manager;

	bool isDragging;

	Bounds bounds;

	#region Singleton Instance
	public static ViewportCollider Instance { get; private set; }

	void Awake() {
		Instance = this;
	}
	#endregion
	// Use this for initialization
	void Start () {
		manager = ViewportManager.Instance;
		UpdateBounds ();
	}


	public void UpdateBounds() {
		BoxCollider coll = GetComponent<Collider> () as BoxCollider;
		// Bounds come from the collider's local center and size, so they must be refreshed by
		// calling this again whenever the collider is resized.
		bounds = new Bounds (coll.center, coll.size);
	}

	// Update is called once per frame
	void Update () {
		// The touch y is shifted down by the screen height from ScreenUtils before testing, so the
		// bounds are compared in that offset space.
		manager.SetMouseInViewport (bounds.Contains (new Vector3 (UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y - ScreenUtils.GetScreenHeight(ScreenType.TV), 0f)));
	}

	void OnPress(bool isDown) {
		if (isDown) {
			isDragging = false;
		} else if (isDragging) {
			// Only touch ID -1 ends a tool drag; pans and orbits with other buttons need no end
			// call.
			if (UICamera.currentTouchID == -1) {
				OnDragEnd();
			}
		} else {
			OnClickHandler();
		}
	}

	void OnClickHandler() {
		if (!isDragging)
			manager.OnClick (UICamera.currentTouchID);
	}

	void OnDoubleClick() {
		manager.OnDoubleClick (UICamera.currentTouchID);
	}

	void OnDrag(Vector2 delta) {
		// Shift+Ctrl is checked before plain Shift, so with both held a left drag pans instead of
		// orbiting; only the first plain drag event starts a tool drag.
		if (UICamera.currentTouchID == -3 || (UICamera.currentTouchID == -1 && Input.GetKey (KeyCode.LeftShift) && Input.GetKey (KeyCode.LeftControl))) {
			manager.PanBy (-delta);
		} else if (UICamera.currentTouchID == -2 || (UICamera.currentTouchID == -1 && Input.GetKey (KeyCode.LeftShift))) {
			manager.RotateBy (new Vector2(-delta.y, delta.x));
		} else if (!isDragging) {
			manager.OnDragStart (UICamera.currentTouchID);
		}
		isDragging = true;
	}
	public void OnDragEnd() {
		manager.OnDragEnd ();
		isDragging = false;
	}

	void OnScroll(float delta) {
		// Scroll is scaled by the frame time before ZoomBy scales it again.
		manager.ZoomBy (delta * Time.deltaTime);
	}

	void OnGUI() {
		if (Input.anyKeyDown) {
			Event current = Event.current;
			// Keys are ignored while an NGUI input field has focus, so typing never reaches the
			// tools.
			if (current.isKey && !UICamera.inputHasFocus) {
				manager.OnKey (current.keyCode);
			}
		}
	}

	protected void OnDestroy() {
		Instance = null;
	}
}
