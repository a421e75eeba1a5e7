/*
 * Plays every clip on the attached Animation component in turn and wraps back to the first. Awake
 * records the clip names, and Update calls NextAnimation whenever nothing is playing or the
 * current clip's length has elapsed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PortPS3
{
	/// <summary>
	/// Cycles through available animations, one after the other. Loops.
	/// </summary>
	public class AnimationTest : MonoBehaviour {

		private Animation m_animationComp;
		private int m_animationIndex;
		private List<string> m_animationNames;

		private float m_timeAnimationStarted;
		private float m_currentAnimationDuration;

		void Awake () 
		{
			m_animationComp = GetComponent<Animation>();

			// Starting at -1 makes the first NextAnimation call select index 0.
			m_animationIndex = -1;
			m_animationNames = new List<string>(m_animationComp.GetClipCount());

			foreach (AnimationState state in m_animationComp)
			{
				m_animationNames.Add(state.name);
			}
		}

		void NextAnimation() 
		{
			// The modulo wraps the index; with 3 clips, index 2 moves on to 0.
			m_animationIndex = (m_animationIndex + 1) % m_animationComp.GetClipCount();
			m_currentAnimationDuration = m_animationComp.GetClip(m_animationNames[m_animationIndex]).length;

			m_timeAnimationStarted = Time.time;

			Debug.Log("Playing animation " + m_animationNames[m_animationIndex] + "[" + m_animationIndex + "]");
			m_animationComp.Play(m_animationNames[m_animationIndex]);
		}

		void Update ()
		{
			// Start time and duration are both 0 before the first clip, so the first Update always
			// starts playback.
			if (!m_animationComp.isPlaying || Time.time >= m_timeAnimationStarted + m_currentAnimationDuration)
			{
				NextAnimation();
			}
		}
	}
}
