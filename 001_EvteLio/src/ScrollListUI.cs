/*
 * Turns single touches, Q and W keys and raycast hits on raycastsObject into commands on a
 * ScrollListController, with a FiniteStateMachine tracking whether the list is idle, flicked,
 * dragged or moving to an index. A touch enters Flicking; holding past fastFlickTime turns it into
 * a drag whose finger movement sets controller speed, and release either flicks one step or snaps
 * to the nearest index. Each Update handles the touch, then Finish returns the machine to Ready
 * once the controller is no longer scrolling to an index, then checks keys. Input is handled only
 * while enabled and the GUI is ready on currentScreen.
 */
using UnityEngine;
using GarroTix.Core;

public class ScrollListUI : MonoBehaviour {
	public ScrollListController controller;
	public GameObject raycastsObject;
	public int axisIndex = 1;
	public int direction = 1;
	public GUIScreens currentScreen;

	
	
#region STATE_MACHINE
	private enum States {
		Ready,
		Flicking,
		ProcessingFastFlick,
		ProcessingDrag,
		ProcessingAfterDrag,
		ScrollingToIndex,
		Invalid
	};
	
	private enum Transitions {
		Touched,
		ReleasedFast,
		FastFlickDone,
		DragStart,
		DragStop,
		DragToFlick,
		AfterDragDone,
		ScrollToIndex,
		ScrollToIndexDone,
		KeyboardFlicking,
		FlickToIndex,
		FlickCanceled
	};
	
	private FiniteStateMachine stateMachine;
	
	/// <summary>
	/// Until InitScrollList builds the machine, State reports Invalid, so every branch in this
	/// class that tests for a specific state is skipped.
	/// </summary>
	private States State { 
		get { 
			if (stateMachine == null) return States.Invalid;
			return (States)stateMachine.GetCurrentState();
		} 
	}
	
#endregion	
	
	private bool inputEnabled = true;
	public void DisableInput() { inputEnabled = false; }
	public void EnableInput() { inputEnabled = true; }
	
	
	private void InitScrollList() {
		stateMachine = new FiniteStateMachine();
		stateMachine.AddStates(typeof(States));
		
		// ScrollingToIndex is entered from Ready or from Flicking after a tap on another item;
		// both paths return to Ready through Finish.
		stateMachine.AddStateTransition(States.Ready, States.ScrollingToIndex, Transitions.ScrollToIndex);
		stateMachine.AddStateTransition(States.ScrollingToIndex, States.Ready, Transitions.ScrollToIndexDone);
		
		stateMachine.AddStateTransition(States.Ready, States.Flicking, Transitions.Touched);
		stateMachine.AddStateTransition(States.Flicking, States.ProcessingFastFlick, Transitions.ReleasedFast);
		stateMachine.AddStateTransition(States.Flicking, States.Ready, Transitions.FlickCanceled);
        stateMachine.AddStateTransition(States.Flicking, States.ScrollingToIndex, Transitions.FlickToIndex);		
		stateMachine.AddStateTransition(States.ProcessingFastFlick, States.Ready, Transitions.FastFlickDone);
		stateMachine.AddStateTransition(States.Ready, States.ProcessingFastFlick, Transitions.KeyboardFlicking);
		
		// A drag ends either as a flick, if released quickly, or as a snap to the nearest index.
		stateMachine.AddStateTransition(States.Flicking, States.ProcessingDrag, Transitions.DragStart);
		stateMachine.AddStateTransition(States.ProcessingDrag, States.ProcessingAfterDrag, Transitions.DragStop);
		stateMachine.AddStateTransition(States.ProcessingDrag, States.ProcessingFastFlick, Transitions.DragToFlick);
		stateMachine.AddStateTransition(States.ProcessingAfterDrag, States.Ready, Transitions.AfterDragDone);
		
		stateMachine.SetCurrentState(States.Ready);
	}
	
	/// <summary>
	/// With iPhoneMode on, a touch on a non-current item is remembered and acted on at release
	/// rather than at once.
	/// </summary>
	private bool iPhoneMode = true;
	private float fastFlickTime = 0.5f;
	private float flickAfterDragTime = 0.25f;
	private float dragSpeed = 0.3f;
	private float dragStopDuration = 0.13f;
	
	private float touchTime;
	private float dragStopTimer;
	private float dif;
	private float statTime;
	private Vector3 lastSavedPos;
	private Vector2 lastMousePosition;
	private float firstTouch;
	private int touchStartedAtIndex = -1;
	
	/// <summary>
	/// dif is the pixel movement on axisIndex since last frame, and speed takes the opposite sign
	/// scaled by direction. Example: dragSpeed 0.3, direction 1, a 10 px move gives speed -3. A
	/// still finger keeps the last speed until 0.13 s pass, then speed becomes 0.
	/// </summary>
	private void DoDrag(float dif) {
		if (dif < 0) {
			dragStopTimer = 0;
			controller.Speed = dragSpeed * direction * Mathf.Abs(dif);
		}
		else if (dif > 0) {
			dragStopTimer = 0;
			controller.Speed = -dragSpeed * direction * Mathf.Abs(dif);
		}
		else {
			dragStopTimer += Time.deltaTime;
			if (dragStopTimer > dragStopDuration) controller.Speed = 0;
		}
		
		// StartScroll also recomputes the free-scroll bounds.
		if (!controller.Scrolling) controller.StartScroll();
	}
	
	private void StopDrag() {
		controller.StopScroll();
		// If the nearest item is already centered, no index scroll starts and Finish returns the
		// machine to Ready.
		controller.ScrollToIndex(controller.GetNearestIndex());
	}

	private void Update() {
		if (!inputEnabled) return;
		if (GUIControllerObsolete.Instance.State != GUIStatesObsolete.Ready || GUIControllerObsolete.Instance.CurrentScreen != currentScreen) return;
		
		// Frames with zero or several touches call EndPhase(0), which acts only on a gesture in
		// progress.
		if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began) {
				BeginPhase(touch);
				statTime = 0;
			}
			else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
				MovePhase(touch);
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				// The argument is the total travel on axisIndex since the touch began.
				EndPhase(touch.position[axisIndex] - firstTouch);
			}

			if (touch.phase == TouchPhase.Stationary) {
				statTime += Time.deltaTime;
			}
			else {
				statTime = 0;
			}

			// A finger held still for over a second ends the gesture early, using the travel so
			// far.
			if (statTime > 1f) {
				EndPhase(touch.position[axisIndex] - firstTouch);
			}
			
		} 
		else {
			EndPhase(0);
		}
		
		// When a flick could not start a scroll, such as at the end of the list, Finish returns to
		// Ready in the same frame.
		Finish();
		
		if (State == States.Ready) {
			// Q steps to a higher index and W to a lower one.
			if (Input.GetKeyDown(KeyCode.Q)) { controller.ScrollUp(); stateMachine.ApplyTransition(Transitions.KeyboardFlicking); }
			if (Input.GetKeyDown(KeyCode.W)) { controller.ScrollDown(); stateMachine.ApplyTransition(Transitions.KeyboardFlicking); }
		}
	}
	
	private void BeginPhase(Touch touch) {
		BeginPhase(touch.position);
	}
	
	private void MovePhase(Touch touch) {
		MovePhase(touch.position);
	}
	
	private void ScrollPhase(float axisScroll) {
		if (axisScroll != 0 && (State == States.Ready)) {
			stateMachine.ApplyTransition(Transitions.ScrollToIndex);
			
			if (axisScroll > 0) {
				controller.ScrollUp();
			}
			else if (axisScroll < 0) {
				controller.ScrollDown();
			}
		}
	}
	
	private void BeginPhase(Vector2 position) {
		if (State == States.Ready) {
			touchStartedAtIndex = -1;
			
			Ray ray = GUIControllerObsolete.Instance.GUICamera.ScreenPointToRay(position);
			RaycastHit hit;
			
			// Only hits on raycastsObject itself count; the hit point goes into its parent's space
			// to compare with the items' localPosition values.
			if (Physics.Raycast(ray, out hit, float.PositiveInfinity) && hit.collider.transform == raycastsObject.transform) {
				int index = controller.GetNearestIndex(raycastsObject.transform.parent.InverseTransformPoint(hit.point));
				if (!iPhoneMode) {
					if (index != controller.CurrentIndex) {
						stateMachine.ApplyTransition(Transitions.ScrollToIndex);
						controller.ScrollToIndex(index);
						return;
					}
				}
				else {
					touchStartedAtIndex = index;
				}
				
				stateMachine.ApplyTransition(Transitions.Touched);
				
				touchTime = 0;
				// Only the axisIndex component of lastSavedPos is used; firstTouch anchors the
				// total travel.
				lastSavedPos[axisIndex] = position[axisIndex];
				firstTouch = position[axisIndex];
			}

		}
	}

	private void MovePhase(Vector2 position) {
		dif = position[axisIndex] - lastSavedPos[axisIndex];
		lastSavedPos[axisIndex] = position[axisIndex];
		touchTime += Time.deltaTime;
		
		if (State == States.Flicking) {
			// touchTime is reset here, so it then counts drag duration for EndPhase.
			if (touchTime > fastFlickTime) {
				stateMachine.ApplyTransition(Transitions.DragStart);
				touchTime = 0;
			}
		}
		else if (State == States.ProcessingDrag) {
			DoDrag(dif);
		}
	}
	
	private void EndPhase(float sum) {
		if (State == States.Flicking) {
			// In iPhoneMode, touching a non-current item and releasing scrolls to it whatever the
			// travel.
			if (iPhoneMode && touchStartedAtIndex != -1 && touchStartedAtIndex != controller.CurrentIndex) {
				stateMachine.ApplyTransition(Transitions.FlickToIndex);
				controller.ScrollToIndex(touchStartedAtIndex);
				return;
			}
			
			// Example: in iPhoneMode, 15 px of travel cancels the gesture while 25 px flicks one
			// step.
			if ((!iPhoneMode && sum == 0) || (iPhoneMode && Mathf.Abs(sum) < 20)) {
				stateMachine.ApplyTransition(Transitions.FlickCanceled);
			}
			else {
				DoFlick(sum);
				stateMachine.ApplyTransition(Transitions.ReleasedFast);
			}
		}
		else if (State == States.ProcessingDrag) {
			// Only drags released within 0.25 s of drag start become a flick; longer drags snap to
			// the nearest index.
			if (touchTime < flickAfterDragTime) {
				controller.StopScroll();
				DoFlick(sum);
				stateMachine.ApplyTransition(Transitions.DragToFlick);
			}
			else {
				stateMachine.ApplyTransition(Transitions.DragStop);
				StopDrag();
			}
		}
	}
	
	private void DoFlick(float sum) {
		// Example: direction 1 and travel -40 steps down; zero travel steps up.
		if (direction * sum < 0) {
			controller.ScrollDown();
		}
		else {
			controller.ScrollUp();
		}
	}
	
	private void Finish() {
		// Each in-progress state returns to Ready once no index scroll is running.
		if (!controller.ScrollingToIndex) {
			if (State == States.ProcessingAfterDrag) {
				stateMachine.ApplyTransition(Transitions.AfterDragDone);
			}
			else if (State == States.ProcessingFastFlick) {
				stateMachine.ApplyTransition(Transitions.FastFlickDone);
			}
			else if (State == States.ScrollingToIndex) {
				stateMachine.ApplyTransition(Transitions.ScrollToIndexDone);
			}
		}
	}
}
