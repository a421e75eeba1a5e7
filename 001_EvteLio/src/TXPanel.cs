/*
 * Creates panels from prefabs under the UI manager's anchors and registers them so BringToFront
 * can reorder them. On Close it passes a result to the opener's ReturnEvent, then unregisters and
 * destroys the panel.
 */
using UnityEngine;

public class TXPanel : MonoBehaviour 
{	
	public delegate void ReturnDelegate(object evt);
	public ReturnDelegate ReturnEvent;
	
	public bool Modal;
	public UIAnchor.Side anchor;
	
	public void BringToFront()
	{
		UIFrameworkManager.Instance.BringPanelToFront(this);	
	}
	
	public static TXPanel OpenPanel(GameObject panelPrefab, ReturnDelegate returnEvent)
	{
		return OpenPanel(panelPrefab, returnEvent, false);
	}
	
	public static TXPanel OpenPanel(GameObject panelPrefab, ReturnDelegate returnEvent, bool modal)
	{
		UIAnchor root = UIFrameworkManager.Instance.AnchorTL;
		
		// Every panel starts under the top-left anchor, and the prefab's own anchor field decides
		// whether it moves.
		TXPanel panel = NGUITools.AddChild(root.gameObject, panelPrefab).GetComponent<TXPanel>();

		panel.ReturnEvent = returnEvent;
		panel.Modal = modal;
		
		if(panel.anchor != UIAnchor.Side.TopLeft)
			panel.SetPosition(panel.transform.localPosition, panel.anchor);
		
		UIFrameworkManager.Instance.RegisterPanel(panel);
		
		return panel;
	}
	
	public void Close (object obj)
	{
		// A null result closes the panel without calling ReturnEvent.
		if(obj != null)
			ReturnEvent(obj);
		
		UIFrameworkManager.Instance.UnregisterPanel(this);
		
		NGUITools.Destroy(gameObject);
	}
	
	public void SetPosition(Vector3 position, UIAnchor.Side anchor)
	{
		this.anchor = anchor;
		
		switch(anchor)
		{
			case UIAnchor.Side.Center:
			transform.parent = UIFrameworkManager.Instance.AnchorC.transform;
			
				break;
			case UIAnchor.Side.TopLeft:
			transform.parent = UIFrameworkManager.Instance.AnchorTL.transform;
			
				break;
			// Other sides keep the current parent, yet the position below is still applied.
			default:
				Debug.LogError("Anchor not implemented yet");
				break;
		}
		
		transform.localPosition = position;
		
		NGUITools.MakePixelPerfect(transform);
	}
	
	public void CenterOnScreen ()
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		// Negating the bounds center moves the panel's visual center onto the anchor; bounds
		// centered at (100,-50) give (-100,50).
		Vector3 pos = -b.center;
		pos.z = transform.localPosition.z;
		
		SetPosition(pos, UIAnchor.Side.Center);
	}
}
