/*
 * Shows an averaged frame rate at the top right when the ini enables it, and persists across scene
 * loads. Otherwise the object destroys itself at start.
 */
using UnityEngine;

/*
 * FPS Counter for unity 4.0 but its compatible with other version of Unity
 */

namespace PSPort
{
	public class FPSCounter : MonoBehaviour 
	{
		private float m_accum;
	    private int m_frames;
	    private float m_timeLeft;
	    private float m_fps;
	    private float m_updateInterval = 0.5f;
	    
	    private GUIStyle m_style;
	    private System.Text.StringBuilder m_string;
	    private Rect m_labelRect;

	    void Start()
	    {
			if(!IniFile.Instance.ShowFPS)
			{
				Destroy(gameObject);
				return;
			}

			m_timeLeft = m_updateInterval;
	        m_string = new System.Text.StringBuilder();
	        m_style = new GUIStyle();
	        m_style.fontSize = 80;
	        DontDestroyOnLoad(gameObject);
	        m_labelRect = new Rect(IniFile.Instance.GameResolution.x - 100.0f, 30.0f, 100.0f, 100.0f);
	    }

		void Update()
		{
		 	m_timeLeft -= Time.deltaTime;
	        // timeScale divided by deltaTime gives the instant rate. For example, 30 frames at
	        // 1/60 s with timeScale 1 add up to 1800, which averages to 60 FPS over the 0.5 s
	        // interval.
	        m_accum += Time.timeScale / Time.deltaTime;
	        ++m_frames;
	
	        // Interval ended - update GUI text and start new interval
	        if( m_timeLeft <= 0.0f )
		    {
				m_fps = m_accum / (float)m_frames;
		        m_timeLeft = m_updateInterval;
		        m_accum = 0.0f;
		        m_frames = 0;
			}
		}

	    void OnGUI()
	    {
	        m_string.AppendFormat("{0} FPS", (int)m_fps);
	        GUI.Label( m_labelRect, m_string.ToString() );           
	        // The builder is cleared after drawing so the next pass starts empty without
	        // allocating a new one.
	        m_string.Remove(0, m_string.Length);
	    }
	}
}
