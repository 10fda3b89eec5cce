// Stand-in for EZ GUI's animations (the EZ GUI plug-in can't be had here): EZAnimation, its runner
// EZAnimator, and the kinds the scripts start: AnimatePosition (local position), AnimateScale (local
// scale), AnimateScreenPosition (EZScreenPlacement screen position), FadeSprite and FadeText (colour),
// each an EZAnimation<T> of the value it moves.
// Do(...) starts timed state: after delay it calls startDel, takes the value from begin (in To mode,
// and in the overloads without begin, from the subject) to dest over dur seconds of the frame loop,
// then sets dest and calls del. Stop() ends it at once the same way; Clear() drops its delegates.
// EZAnimator, a hidden object kept across scenes, steps them each frame; an animation whose subject
// is destroyed ends without its delegate.
using System.Collections.Generic;
using UnityEngine;

public class EZAnimation
{
	public enum ANIM_MODE { To, FromTo }
	public enum EASING_TYPE { Linear }
	public delegate void CompletionDelegate(EZAnimation anim);
	public delegate float Interpolator(float time, float start, float delta, float duration);

	protected GameObject subject;
	protected ANIM_MODE mode;
	Interpolator interp;
	float duration, delay, time;
	CompletionDelegate startDel, del;
	bool started, running;

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		return delegate(float t, float start, float delta, float dur) { return start + delta * t / dur; };
	}

	// A transition that only waits (UIPanelBase).
	internal static EZAnimation Wait(GameObject sub, float dur, CompletionDelegate del)
	{
		return new EZAnimation().Begin(sub, ANIM_MODE.To, null, dur, 0f, null, del);
	}

	protected EZAnimation Begin(GameObject sub, ANIM_MODE m, Interpolator i, float dur, float dly, CompletionDelegate sd, CompletionDelegate d)
	{
		subject = sub;
		mode = m;
		interp = i ?? GetInterpolator(EASING_TYPE.Linear);
		duration = dur;
		delay = dly;
		startDel = sd;
		del = d;
		running = true;
		EZAnimator.Add(this);
		return this;
	}

	// In To mode, takes begin from the subject.
	protected virtual void Setup() { }
	// Sets the subject f of the way from begin to dest.
	protected virtual void Apply(float f) { }

	bool Gone() { return (object)subject != null && subject == null; }

	void Open()
	{
		started = true;
		Setup();
		if (startDel != null)
			startDel(this);
	}

	void End()
	{
		running = false;
		Apply(1f);
		if (del != null)
			del(this);
	}

	// One frame of the animation; false once it is over.
	internal bool Step(float dt)
	{
		if (!running)
			return false;
		if (Gone())
			return running = false;
		time += dt;
		if (!started)
		{
			if (time < delay)
				return true;
			time -= delay;
			Open();
		}
		if (time < duration)
		{
			Apply(interp(time, 0f, 1f, duration));
			return true;
		}
		End();
		return false;
	}

	public void Stop()
	{
		if (!running)
			return;
		if (Gone())
		{
			running = false;
			return;
		}
		if (!started)
			Open();
		End();
	}

	public void Clear()
	{
		startDel = null;
		del = null;
	}

	protected static Color Mix(Color a, Color b, float f)
	{
		return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
	}
}

public class EZAnimator : MonoBehaviour
{
	static EZAnimator runner;
	static readonly List<EZAnimation> anims = new List<EZAnimation>();

	internal static void Add(EZAnimation anim)
	{
		if (runner == null)
		{
			anims.Clear();
			GameObject go = new GameObject("EZAnimator");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<EZAnimator>();
		}
		anims.Add(anim);
	}

	void Update()
	{
		foreach (EZAnimation anim in anims.ToArray())
			if (!anim.Step(Time.deltaTime))
				anims.Remove(anim);
	}
}

// An animation of one value of type T from begin to dest.
public abstract class EZAnimation<T> : EZAnimation
{
	protected T begin, dest;

	protected static A Make<A>(A anim, GameObject sub, ANIM_MODE mode, T begin, T dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del) where A : EZAnimation<T>
	{
		anim.begin = begin;
		anim.dest = dest;
		anim.Begin(sub, mode, interp, dur, delay, startDel, del);
		return anim;
	}
}

public class AnimatePosition : EZAnimation<Vector3>
{
	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Make(new AnimatePosition(), sub, mode, begin, dest, interp, dur, delay, startDel, del);
	}

	protected override void Setup() { if (mode == ANIM_MODE.To) begin = subject.transform.localPosition; }
	protected override void Apply(float f) { subject.transform.localPosition = Vector3.Lerp(begin, dest, f); }
}

public class AnimateScale : EZAnimation<Vector3>
{
	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Make(new AnimateScale(), sub, mode, begin, dest, interp, dur, delay, startDel, del);
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Do(sub, ANIM_MODE.To, dest, dest, interp, dur, delay, startDel, del);
	}

	protected override void Setup() { if (mode == ANIM_MODE.To) begin = subject.transform.localScale; }
	protected override void Apply(float f) { subject.transform.localScale = Vector3.Lerp(begin, dest, f); }
}

public class AnimateScreenPosition : EZAnimation<Vector3>
{
	EZScreenPlacement placement;

	public static AnimateScreenPosition Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Make(new AnimateScreenPosition { placement = sub.GetComponent<EZScreenPlacement>() }, sub, mode, begin, dest, interp, dur, delay, startDel, del);
	}

	public static AnimateScreenPosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Do(sub, ANIM_MODE.To, dest, dest, interp, dur, delay, startDel, del);
	}

	protected override void Setup() { if (mode == ANIM_MODE.To && placement != null) begin = placement.screenPos; }
	protected override void Apply(float f) { if (placement != null) placement.PositionOnScreen(Vector3.Lerp(begin, dest, f)); }
}

public class FadeSprite : EZAnimation<Color>
{
	SpriteRoot sprite;

	public static FadeSprite Do(SpriteRoot sprt, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Make(new FadeSprite { sprite = sprt }, sprt.gameObject, mode, begin, dest, interp, dur, delay, startDel, del);
	}

	protected override void Setup() { if (mode == ANIM_MODE.To) begin = sprite.Color; }
	protected override void Apply(float f) { sprite.SetColor(Mix(begin, dest, f)); }
}

public class FadeText : EZAnimation<Color>
{
	SpriteText text;

	public static FadeText Do(SpriteText text, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Make(new FadeText { text = text }, text.gameObject, mode, begin, dest, interp, dur, delay, startDel, del);
	}

	protected override void Setup() { if (mode == ANIM_MODE.To) begin = text.Color; }
	protected override void Apply(float f) { text.SetColor(Mix(begin, dest, f)); }
}
