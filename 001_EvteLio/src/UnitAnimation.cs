using UnityEngine;

/// <summary>
/// Plays a unit's animation actions on its Animation component. An action is played from the
/// clip named after it, with the variant as suffix when the model has variants ("Attack",
/// "Attack1" …); a unit without the clip gets one of a second, so the action still takes its time.
/// </summary>
public class UnitAnimation
{
	private const float DefaultClipLength = 1f;

	private bool skipDefaultIdle;
	private UnitManager owner;

	public UnitAnimation(UnitManager owner, Animation anim, Animation detailAnimation)
	{
		this.owner = owner;
		Anim = anim;
		DetailAnimation = detailAnimation;
		Animate = true;
	}

	public Animation Anim { get; private set; }

	/// <summary>
	/// Animation of the unit's weapon or gear, played along with the body where it has the clip.
	/// </summary>
	public Animation DetailAnimation { get; private set; }

	/// <summary>
	/// False keeps the unit in its last pose (a dead unit); no action plays then.
	/// </summary>
	public bool Animate { get; set; }

	/// <summary>
	/// The variant of the last action played.
	/// </summary>
	public int ChoosenVariant { get; private set; }

	private AnimationState GetState(AnimationActions action, int variant)
	{
		string name = action.ToString();
		if (variant > 0 && Anim[name + variant] != null)
		{
			name += variant;
		}
		if (Anim[name] == null)
		{
			AnimationClip clip = new AnimationClip(name, DefaultClipLength);
			clip.wrapMode = IsIdle(action) ? WrapMode.Loop : WrapMode.Once;
			Anim.AddClip(clip, name);
		}
		return Anim[name];
	}

	private static bool IsIdle(AnimationActions action)
	{
		return action == AnimationActions.Idle || action == AnimationActions.Los_Idle || action == AnimationActions.Crawl_Idle
			|| action == AnimationActions.Overwatch_Idle || action == AnimationActions.Guard_Idle;
	}

	public AnimationState CrossFade(AnimationActions action)
	{
		return CrossFade(action, 0, 0.3f, 1f);
	}

	public AnimationState CrossFade(AnimationActions action, int variant, float fadeLength, float speed)
	{
		ChoosenVariant = variant;
		AnimationState state = GetState(action, variant);
		if (!Animate)
		{
			return state;
		}
		state.speed = speed;
		Anim.CrossFade(state.name, fadeLength);
		PlayDetail(state.name);
		skipDefaultIdle = false;
		return state;
	}

	public AnimationState CrossFadeQueued(AnimationActions action, float fadeLength, QueueMode queueMode)
	{
		AnimationState state = GetState(action, 0);
		if (!Animate)
		{
			return state;
		}
		Anim.CrossFadeQueued(state.name, fadeLength, queueMode);
		return state;
	}

	public AnimationState Play(AnimationActions action)
	{
		AnimationState state = GetState(action, 0);
		if (Animate)
		{
			Anim.Play(state.name);
			PlayDetail(state.name);
		}
		return state;
	}

	private void PlayDetail(string name)
	{
		if (DetailAnimation != null && DetailAnimation[name] != null)
		{
			DetailAnimation.Play(name);
		}
	}

	/// <summary>
	/// The idle fitting the unit's mode: overwatch, guard, or the plain one.
	/// </summary>
	private AnimationActions GetIdle()
	{
		if (owner.Unit.OverwatchMode)
		{
			return AnimationActions.Overwatch_Idle;
		}
		if (owner.Unit.GuardMode)
		{
			return AnimationActions.Guard_Idle;
		}
		return AnimationActions.Idle;
	}

	public void AnimateIdle()
	{
		CrossFade(GetIdle(), 0, 0.4f, 1f);
	}

	public void AnimateIdleQueued(float fadeLength, QueueMode queueMode)
	{
		CrossFadeQueued(GetIdle(), fadeLength, queueMode);
	}

	/// <summary>
	/// The idle the unit would fall back to after the current action is not played.
	/// </summary>
	public void SkipDefaultIdle()
	{
		skipDefaultIdle = true;
	}

	public bool SkipIdle
	{
		get { return skipDefaultIdle; }
	}

	public void Stop()
	{
		Anim.Stop();
		if (DetailAnimation != null)
		{
			DetailAnimation.Stop();
		}
	}

	/// <summary>
	/// Brings a dead unit back to life and to its idle.
	/// </summary>
	public void Revive()
	{
		Animate = true;
		Stop();
		AnimateIdle();
	}
}
