/*
 * Plays a queue of splash logos one after another, each going through fade-in, show and fade-out
 * phases driven by a small state machine in Update. Callers queue logos with the AddSplash
 * overloads once Awake has created the list; the shorter overloads use one fade time for both
 * fades, a black background, and that background as both curtain colours. Each phase tints the
 * Curtain renderer and counts down a timer, stepping the curtain alpha during the fades. After the
 * last logo fades out, EndSplashEvent fires and the component disables itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AnimationSplash : MonoBehaviour {
	public GameObject Curtain;

	private List<Logo> m_logos;
	private float m_timer;
	private float m_fade;
	/// <summary>
	/// Index of the logo on screen; it starts at -1 so that the first wrap to FadeIn moves it to 0.
	/// </summary>
	private short m_index = -1;

	public Action EndSplashEvent;

	/// <summary>
	/// Estados que recorrerá el SplashManager.
	/// </summary>
	enum SplashState { FadeIn, ShowLogo, FadeOut };
	/// <summary>
	/// Starting at FadeOut with m_endState true makes the very first Update wrap straight into
	/// FadeIn of the first logo.
	/// </summary>
	private SplashState m_animState = SplashState.FadeOut;

	/// <summary>
	/// The state used the control if the state is finished.
	/// </summary>
	private bool m_endState = true;

	public void AddSplash(GameObject splash, float fadeTime, float showTime) {
		float fadeInTime = fadeTime;
		float fadeOutTime = fadeTime; 
		AddSplash(splash, fadeInTime, showTime, fadeOutTime);
	}

	public void AddSplash(GameObject splash, float fadeInTime, float showTime, float fadeOutTime) {
		Color backgroundColor = Color.black;
		AddSplash(splash, fadeInTime, showTime, fadeOutTime, backgroundColor);
	}

	public void AddSplash(GameObject splash, float fadeInTime, float showTime, float fadeOutTime, Color backgroundColor) {
		Color fadeInColor = backgroundColor;
		Color fadeOutColor = backgroundColor;
		AddSplash(splash, fadeInTime, showTime, fadeOutTime, backgroundColor, fadeInColor, fadeOutColor);
	}

	public void AddSplash(GameObject splash, float fadeInTime, float showTime, float fadeOutTime, Color backgroundColor, Color fadeInColor, Color fadeOutColor) {
		m_logos.Add(new Logo(splash, fadeInTime, showTime, fadeOutTime, backgroundColor, fadeInColor, fadeOutColor));
	}
	
	/// <summary>
	/// The queue exists only after Awake, so AddSplash needs Awake to have run.
	/// </summary>
	void Awake() {
		m_logos = new List<Logo>();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
		if(m_endState) {
			m_endState = false;
			// Next state. Loop sequence.
			m_animState = (SplashState)(int)m_animState + 1;
			// Stepping past FadeOut wraps to FadeIn for the next logo; for the first logo every
			// queued splash is hidden and the Curtain shown, so at least one logo must be queued.
			if((int)m_animState > (int)SplashState.FadeOut) {
				m_animState = SplashState.FadeIn;
				m_index++;

				if(m_index == 0) {
					for(int i=0; i <m_logos.Count;i++) {
						m_logos[i].m_splash.SetActive(false);
					}

					m_logos[m_index].m_splash.SetActive(true);
					Curtain.SetActive(true);
				} else if(m_index < m_logos.Count) {
					m_logos[m_index-1].m_splash.SetActive(false);
					m_logos[m_index].m_splash.SetActive(true);
				} else {
					// Out of logos: notify, hide the last splash and stop updating; the return
					// skips the index lookups below.
					if (EndSplashEvent != null)
					{
						EndSplashEvent();
					}

					m_logos[m_index-1].m_splash.SetActive(false);
					enabled = false;
					return;

				}

				Camera.main.backgroundColor = m_logos[m_index].m_backgroundColor;
			}			
			// Setup new state.
			switch (m_animState) {
			case SplashState.FadeIn:
				Curtain.GetComponent<Renderer>().material.color = m_logos[m_index].m_fadeInColor;
				m_timer = m_logos[m_index].m_fadeInTime;
				// The curtain alpha falls by 1/fadeInTime per second, e.g. a 2-second fade gives
				// -0.5 and takes alpha from 1 to 0.
				m_fade = (-1.0f/m_timer);
				break;
			case SplashState.ShowLogo:
				Curtain.GetComponent<Renderer>().material.color = Color.clear;
				m_timer = m_logos[m_index].m_showTime;
				break;
			case SplashState.FadeOut:
				Curtain.GetComponent<Renderer>().material.color = m_logos[m_index].m_fadeOutColor;
				m_timer = m_logos[m_index].m_fadeOutTime;
				m_fade = (1.0f/m_timer);
				break;
			default:
				Debug.LogError("Error: SplashState no exist!!");
				break;
			}

			if(m_animState == SplashState.FadeIn) {
				Curtain.GetComponent<Renderer>().material.color = m_logos[m_index].m_fadeInColor;
				m_timer = m_logos[m_index].m_fadeInTime;
			}
		} else {
			// Wait delta time.
			m_timer -= Time.deltaTime;

			// Once the timer runs out, the next frame sets up the following phase.
			if (m_timer <= 0.0f) {
				m_endState = true;
			}
			else if (m_animState == SplashState.FadeIn || m_animState == SplashState.FadeOut) {
				Color c = Curtain.GetComponent<Renderer>().material.color;
				
					c.a = c.a + (m_fade * Time.deltaTime);
					Curtain.GetComponent<Renderer>().material.color = c;
			}
		}
	}
	
	IEnumerator Fade() {
		float fade = 1.0f;
		while(fade >= 0.0f) {
			Color c = GetComponent<Renderer>().material.color;
			c.a = fade;
			GetComponent<Renderer>().material.color = c;
			yield return null;
			fade = fade - 0.1f;
		}
	}

	/// <summary>
	/// Struct with information about one splash logo.
	/// </summary>
	private struct Logo {
		public GameObject m_splash;
		public float m_fadeInTime, m_showTime, m_fadeOutTime;
		public Color m_backgroundColor;
		public Color m_fadeInColor;
		public Color m_fadeOutColor;
		
		public Logo (
					GameObject splash,
					float fadeInTime, float showTime, float fadeOutTime,
					Color backgroundColor,
					Color fadeInColor,
					Color fadeOutColor
					) {
			this.m_splash = splash;
			this.m_fadeInTime = fadeInTime;
			this.m_showTime = showTime;
			this.m_fadeOutTime = fadeOutTime;
			this.m_backgroundColor = backgroundColor;
			this.m_fadeInColor = fadeInColor;
			this.m_fadeOutColor = fadeOutColor;

			// Fades run from opaque fadeInColor to clear and from clear to opaque fadeOutColor,
			// whatever alpha the caller passed.
			m_fadeInColor.a = 1.0f;
			m_backgroundColor.a = 1.0f;
			m_fadeOutColor.a = 0.0f;
		}

		
	}
}
