/*
 * Lays out a row of objects along movingAxis, offset apart, with the current index at
 * centerPosition, and moves them each frame by speed while scrolling. Free scrolling halts when
 * the next step would carry the first or last object past the bounds set in StartScroll.
 * ScrollToIndex moves at a fixed speed until the target reaches the center, then ArrangeObjects
 * snaps every object into place. After each step every item gets AjustView with the nearest index.
 * objTransforms and items stay parallel to objects by index.
 */
using UnityEngine;
using System.Collections;

public class ScrollListController : MonoBehaviour {
	public Vector3 movingAxis = -Vector3.up;
	public float offset = 0.7f;
	public float scrollSpeed = 1f;
	public float scrollToIndexSpeed = 3f;
	public float sideTolerance = 0.5f;
	public GUIScreens currentScreen;
	public Transform centerPosition;
	public GameObject[] objects;
	
	private IScrollListDispatcher scrollListDispatcher;
	private int axisIndex;
	private bool scrolling;
	private ArrayList objTransforms = new ArrayList();
	private ArrayList items = new ArrayList();
	private int currentIndex = -1;
	private float direction;
	private float speed;
	private Vector3 leftPosition;
	private Vector3 rightPosition;
	
	private int targetIndex;
	private float currentPos;
	private float targetPos;
	private bool scrollingToIndex;
	
	
	public int CurrentIndex { get { return currentIndex; } }
	public float Speed { get { return speed; } set { speed = value; } }
	public float Direction { get { return direction; } }
	public bool Scrolling { get { return scrolling; } }

	private void InitScrollList(int ind) {
		objTransforms.Clear();
		items.Clear();
		// The dispatcher is optional; when absent, ArrangeObjects only skips the CurrentIndex
		// notification.
		scrollListDispatcher = gameObject.GetComponent(typeof(IScrollListDispatcher)) as IScrollListDispatcher;
		
		// axisIndex selects the localPosition component used by ScrollToIndex and the bounds
		// checks; any axis other than exactly plus or minus right or up falls to z.
		if (movingAxis == Vector3.right || movingAxis == -Vector3.right) axisIndex = 0;
		else if (movingAxis == Vector3.up || movingAxis == -Vector3.up) axisIndex = 1;
		else axisIndex = 2;
		
		foreach(GameObject o in objects) {
			// DontRequireReceiver lets objects without an UpdateIcon handler pass without error.
			o.SendMessage("UpdateIcon", null, SendMessageOptions.DontRequireReceiver);
			objTransforms.Add(o.transform);
			items.Add(o.GetComponent(typeof(IScrollListItem)));
		}

		currentIndex = ind;
		speed = scrollSpeed;
		ArrangeObjects();
	}
	
	private void ArrangeObjects() {
		for (int i = 0; i < objects.Length; i++) {
			Transform t = objTransforms[i] as Transform;
			// Example: offset 0.7, movingAxis -up, currentIndex 2 puts item 4 at 1.4 below center
			// and item 0 at 1.4 above.
			Vector3 diff = movingAxis * offset * (i - currentIndex);
			t.localPosition = centerPosition.localPosition + diff;
			(items[i] as IScrollListItem).AjustView(this, currentIndex, i, true);
		}

		if (scrollListDispatcher != null) {
			scrollListDispatcher.CurrentIndex(currentIndex);

		}
	}

	public int GetNearestIndex() {
		return GetNearestIndex(centerPosition.localPosition);
	}
	
	public int GetNearestIndex(Vector3 position) {
		float minDistance = float.MaxValue;
		int index = -1;
		
		for (int i = 0; i < objects.Length; i++) {
			Vector3 vec1 = position;
			// The x component is dropped from both points before projecting, so only y and z
			// offsets count.
			vec1[0] = 0;
			Vector3 vec2 = (objTransforms[i] as Transform).localPosition;
			vec2[0] = 0;
			
			Vector3 v1 = Vector3.Project(vec1, movingAxis);
			Vector3 v2 = Vector3.Project(vec2, movingAxis);
			
			float distance = Vector3.Distance(v1, v2);
			
			
			// Strict less-than keeps the lower index on ties, and an empty objects array returns
			// -1.
			if (distance < minDistance) {
				minDistance = distance;
				index = i;
			}
			
		}
		return index;
	}
	
	public bool ScrollingToIndex { get { return scrollingToIndex; } }
	
	public void ScrollUp() {
		if (scrollingToIndex) return;
		
		int ind = currentIndex + 1;
		// Clamping means that at the last index the current index is requested again; if that
		// object is already centered, diff is 0 and nothing moves.
		if (ind >= objects.Length) ind = objects.Length - 1;
		
		ScrollToIndex(ind);
	}
	
	public void ScrollDown() {
		if (scrollingToIndex) return;
		
		int ind = currentIndex - 1;
		if (ind < 0) ind = 0;
		
		ScrollToIndex(ind);
	}

	public void ScrollToIndex(int ind) {

		if (scrollingToIndex) return;
		if (ind < 0 || ind > objects.Length - 1) return;

		currentPos  = (objTransforms[ind] as Transform).localPosition[axisIndex];
		targetPos = centerPosition.localPosition[axisIndex];
		
		float diff = targetPos - currentPos;
		if (diff == 0) return;
	
		// Only the sign of diff is used. With movingAxis -up, an object at y -1.4 and center at 0
		// gives diff 1.4 and speed -3, so each step moves items by -3·dt along -up, upward toward
		// center.
		speed = -scrollToIndexSpeed * diff / Mathf.Abs(diff);
		scrollingToIndex = true;
		targetIndex = ind;
		StartScroll();
	}
	
	public void StartScroll() {
		// leftPos is where the first object sits when the last one is centered, rightPos where the
		// last sits when the first is centered; sideTolerance widens both.
		Vector3 leftPos = movingAxis * offset * (0 - objects.Length + 1) + centerPosition.localPosition;
		Vector3 rightPos = movingAxis * offset * (objects.Length - 1) + centerPosition.localPosition;
		
		leftPosition = leftPos - movingAxis * sideTolerance;
		rightPosition = rightPos + movingAxis * sideTolerance;
		scrolling = true;
	}
	
	public void StopScroll() {
		scrolling = false;
	}

	private void Update() {
		if (scrolling) {
			float dif = Time.deltaTime * speed;
			
			if (scrollingToIndex) {
				Vector3 lastItemPos = (objTransforms[targetIndex] as Transform).localPosition;
				float itemPos = lastItemPos[axisIndex];
				
				// The scroll ends once the target is within one frame's step of center, or speed
				// is zero; ArrangeObjects then snaps all positions exactly, removing any
				// overshoot.
				if (speed == 0 || Mathf.Abs(itemPos - targetPos) <= Mathf.Abs(dif)) {
					StopScroll();
					scrollingToIndex = false;
					currentIndex = targetIndex;
					ArrangeObjects();

					return;
				}
			}
			else {
				Vector3 firstPos = dif * movingAxis + (objTransforms[0] as Transform).localPosition;
				Vector3 lastPos = dif * movingAxis + (objTransforms[objects.Length - 1] as Transform).localPosition;

				// Free scrolling stops instead of clamping; with the default -up axis, this fires
				// when the first object would rise above leftPosition or the last would drop below
				// rightPosition.
				if (firstPos[axisIndex] > leftPosition[axisIndex] || lastPos[axisIndex] < rightPosition[axisIndex]) {

					scrolling = false;

					return;
				}
				
			}

			foreach(Transform tt in objTransforms) {
				tt.localPosition += dif * movingAxis;
			}
			
			// Items follow the nearest index during motion, while currentIndex only changes when a
			// ScrollToIndex finishes.
			int index = GetNearestIndex();
			int nn = 0;
			
			foreach(GameObject o in objects) {
				(items[nn] as IScrollListItem).AjustView(this, index, nn, false);
				nn++;
			}

			
		}
	}


}
