/*
 * Adds a sized, optionally titled and draggable frame to a panel by rescaling named child sprites
 * and the collider. Setting Size or ShowTitle reapplies the layout only when the value changes.
 * UpdateSize always ends by redoing the title layout, so the header width follows the window
 * width. Pressing the window brings it to the front, and dragging moves it.
 */
using UnityEngine;
using EvteLio.Helpers;

public class TXWindow : TXPanel 
{
	
	[SerializeField] private bool __draggable = true;
	[SerializeField] private Vector2 __size = new Vector2(200,100);
	[SerializeField] private bool __showTitle = true;
	
	// Use this for initialization
	void Start () 
	{
		UpdateSize();
	}
	
	public bool Draggable
	{
		get {
			return __draggable;
		}
		set {
			__draggable = value;
		}
	}
	
	public Vector2 Size
	{
		get {
			return __size;
		}
		set 
		{
			if (__size == value)
			{
				return;
			}
			__size = value;
			UpdateSize();
		}
	}
	
	public string Title
	{
		get 
		{
			// Looked up by child path on each access, as in the layout methods below.
			return TransformHelper.FindChildRecursively(transform, "Window Assets/Label").GetComponent<UILabel>().text;
		}
		set
		{
			UILabel sublabel = TransformHelper.FindChildRecursively(transform, "Window Assets/Label").GetComponent<UILabel>();			
			sublabel.text = value;
			sublabel.MakePixelPerfect();
		}
	}
	
	
	public bool ShowTitle
	{
		get {
			return __showTitle;
		}
		set {
			if (__showTitle == value)
			{
				return;
			}
			__showTitle = value;
			UpdateShowLabel();
		}
	}
	
	void UpdateSize() 
	{
		UISlicedSprite frame = TransformHelper.FindChildRecursively(transform, "Window Assets/Frame").GetComponent<UISlicedSprite>();
		UITiledSprite background = TransformHelper.FindChildRecursively(transform, "Window Assets/Background").GetComponent<UITiledSprite>();
		Vector3 newSize = new Vector3(Size.x, Size.y, 0);
		
		// Sprites are scaled slightly beyond the size: a 200 by 100 window gives a 201 by 100
		// background and a 228 by 127 frame.
		background.transform.localScale = new Vector3(newSize.x + 1, newSize.y, 0);
		frame.transform.localScale = new Vector3(newSize.x+28, newSize.y+27, 1);		
		
		BoxCollider boxCollider = (BoxCollider) GetComponent<Collider>();
		boxCollider.size = new Vector3(newSize.x, newSize.y, 0);
		// The center offset puts the collider's top-left corner at the window origin, so a 200 by
		// 100 window centers it at (100,-50).
		boxCollider.center = new Vector3(newSize.x/2, -newSize.y/2, 0);
		UpdateShowLabel();
	}
	
	void UpdateShowLabel()
	{
		UISlicedSprite header = TransformHelper.FindChildRecursively(transform, "Window Assets/Header").GetComponent<UISlicedSprite>();
		UILabel label = TransformHelper.FindChildRecursively(transform, "Window Assets/Label").GetComponent<UILabel>();
		Vector3 newSize = new Vector3(Size.x, Size.y, 0);
		
		if (__showTitle)
		{
			header.transform.localScale = new Vector3(newSize.x+2, 30, 1);
			NGUITools.SetActive(header.gameObject, true);
			NGUITools.SetActive(label.gameObject, true);
			// Content sits 30 units lower with a title, matching the header height, and 1 unit
			// lower without one.
			TransformHelper.FindChildRecursively(transform, "Content").localPosition = new Vector3(1, -30, -0.2f);
		}
		else
		{
			NGUITools.SetActive(header.gameObject, false);
			NGUITools.SetActive(label.gameObject, false);
			TransformHelper.FindChildRecursively(transform, "Content").localPosition = new Vector3(1, -1, -0.2f);
		}
	}
	
	
	#region EventListeners
	
	public void OnDrag(Vector2 delta)
	{
		if (Draggable)
		{
			transform.localPosition += new Vector3(delta.x, delta.y, 0);
		}
	}
	
	public void OnPress(bool down)
	{
		if (down)
		{
			BringToFront();
		}
	}
	
	#endregion
}
