/*
 * Draws the current TV screen size as large text. The label starts at the screen centre and is 200
 * by 100.
 */
using UnityEngine;
using System.Text;
using EvteLio.Helpers;

public class ShowResolution : MonoBehaviour 
{
	GUIStyle m_style;
	StringBuilder m_string;
	Rect m_labelRect;

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start () 
	{
		m_string = new StringBuilder();

		m_style = new GUIStyle();
		m_style.fontSize = 80;

		DontDestroyOnLoad(this.gameObject);
		m_labelRect = new Rect (ScreenUtils.GetScreenWidth (ScreenType.TV)/2, ScreenUtils.GetScreenHeight (ScreenType.TV)/2, 200, 100);
	}
	
	/// <summary>
	/// Draws the current screen resolution.
	/// </summary>
	void OnGUI() 
	{
		m_string.AppendFormat("{0} x {1}", (int)ScreenUtils.GetScreenWidth (ScreenType.TV), ScreenUtils.GetScreenHeight (ScreenType.TV));
		GUI.Label( m_labelRect, m_string.ToString() );

		// Clearing the builder after each draw keeps OnGUI, which can run several times per frame,
		// from piling up text.
		m_string.Remove(0, m_string.Length);
	}
}
