/*
 * Static helpers that apply one animation command to a body Animation and, when one is given, a
 * detail Animation. A parent Animation is also used, but only for culling and stopping. Each
 * public overload fills in a full argument set and forwards it to PlayAll. PlayAll first sets the
 * playback speed of the named state if asked to, then switches on the command type. Overloads
 * without a speed pass setSpeed false, so the state's current speed is left alone. Body is used
 * with no null check; detail and parent are skipped when null.
 */
using UnityEngine;

public class AnimationTool
{
	/// <summary>
	/// Command selector for PlayAll; SetTimer moves a state to a normalized time instead of playing
	/// it.
	/// </summary>
	public enum AnimationType 
	{
		Play,CrossFade,CrossFadeQueued,SetCulling,SetTimer,Stop
	}
	public static void Play(Animation body, Animation detail, string name)
	{
		PlayAll(body, detail, null, AnimationType.Play, false, 0f, name, 0f, QueueMode.PlayNow, AnimationCullingType.AlwaysAnimate);
	}
	
	public static void Play(Animation body, Animation detail, string name, float speed)
	{
		PlayAll(body, detail, null,AnimationType.Play, true, speed, name, 0f, QueueMode.PlayNow, AnimationCullingType.AlwaysAnimate);
	}
	
	public static void CrossFade(Animation body, Animation detail, string name, float fade)
	{
		PlayAll(body, detail, null,AnimationType.CrossFade, false, 0f, name, fade, QueueMode.PlayNow,AnimationCullingType.AlwaysAnimate);
	}

	public static void CrossFade(Animation body, Animation detail, string name, float fade, float speed)
	{
		PlayAll(body, detail, null,AnimationType.CrossFade, true, speed, name, fade, QueueMode.PlayNow, AnimationCullingType.AlwaysAnimate);
	}

	public static void CrossFadeQueued(Animation body, Animation detail, string name, float fade, QueueMode mode)
	{
		PlayAll(body, detail, null,AnimationType.CrossFadeQueued, false, 0f, name, fade, mode, AnimationCullingType.AlwaysAnimate);
	}

	public static void CrossFadeQueued(Animation body, Animation detail, string name, float fade, QueueMode mode, float speed)
	{
		PlayAll(body, detail, null,AnimationType.CrossFadeQueued, true, speed, name, fade, mode, AnimationCullingType.AlwaysAnimate);
	}

	public static void SetCulling(Animation body, Animation detail, AnimationCullingType culltype)
	{
		PlayAll(body, detail, null,AnimationType.SetCulling, false, 0f, string.Empty, 0f, QueueMode.PlayNow, culltype);
	}
	
	public static void SetCulling(Animation body, Animation detail, Animation parent, AnimationCullingType culltype)
	{
		PlayAll(body, detail, parent,AnimationType.SetCulling, false, 0f, string.Empty, 0f, QueueMode.PlayNow, culltype);
	}
	
	/// <summary>
	/// The time goes through PlayAll's speed parameter with setSpeed false, so it only reaches
	/// normalizedTime. For example, 0.5 puts the named state halfway through its clip.
	/// </summary>
	public static void SetTime(Animation body, Animation detail, string name, float time)
	{
		PlayAll(body, detail, null,AnimationType.SetTimer, false, time, name, 0f, QueueMode.PlayNow, AnimationCullingType.AlwaysAnimate);
	}
	
	public static void Stop(Animation body, Animation detail)
	{
		PlayAll(body, detail, null,AnimationType.Stop, false, 0f, string.Empty, 0f, QueueMode.PlayNow, AnimationCullingType.AlwaysAnimate);
	}

	public static void Stop(Animation body, Animation detail, Animation parent)
	{
		PlayAll(body, detail, parent,AnimationType.Stop, false, 0f, string.Empty, 0f, QueueMode.PlayNow, AnimationCullingType.AlwaysAnimate);
	}

	private static void PlayAll(Animation body, Animation detail, Animation parent, AnimationType AnimType, bool setSpeed, float speed, string name, float fade, QueueMode mode, AnimationCullingType cullType)
	{
		// A log line is written only when a detail Animation is present.
		if(detail != null)
			Debug.Log("Trying " + AnimType + " the animation " + name);

		// Speed is written to the named state before the play call, so the clip starts at that
		// rate. Because it is stored on the state, it stays in effect for later plays of the same
		// name.
		if (setSpeed)
		{
			body[name].speed = speed;
			if (detail != null)
				detail[name].speed = speed;
		}

		switch (AnimType) 
		{
		    case AnimationType.Play:
		    {
			    body.Play(name);
			    if(detail != null)
				    detail.Play(name);
			    break;
		    }

		    case AnimationType.CrossFade:
		    {
			    body.CrossFade(name, fade);
			    if (detail != null)
				    detail.CrossFade(name, fade);
			    break;
		    }

		    case AnimationType.CrossFadeQueued:
		    {
			    body.CrossFadeQueued(name, fade, mode);
			    if (detail != null)
				    detail.CrossFadeQueued(name, fade, mode);
			    break;
		    }

		    case AnimationType.SetCulling:
		    {
			    body.cullingType = cullType;
			    if (detail != null)
				    detail.cullingType = cullType;
			    if (parent != null)
				    parent.cullingType = cullType;
			    break;
		    }

		    case AnimationType.SetTimer:
		    {
			    
			    // The state indexer returns null for an unknown name. A bad name therefore raises
			    // an exception here, which is logged instead of being passed to the caller.
			    try
			    {
			        // Enabling the state lets the new time take effect even if the state was not
			        // already playing.
			        body[name].enabled = true;
			        body[name].normalizedTime = speed;
			        if (detail != null)
			        {
			            detail[name].enabled = true;
			            detail[name].normalizedTime = speed;
			        }
			    }
			    catch (System.Exception e)
			    {
			        Debug.LogError("Error calling SetTime on animation: " + name + " => " + e.Message + " " + e.StackTrace);
			    }
			    
			    break;
		    }

		    case AnimationType.Stop:
		    {
			    body.Stop();
			    if(detail != null)
				    detail.Stop();
			    if(parent != null)
				    parent.Stop();

			    break;
		    }
		}
	}
}
