// Stand-in for NGUI's UITweener: the base of the tweens. It runs in Update by Time.deltaTime after its delay,
// hands the factor to OnUpdate, and when a Once tween ends it disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mStartTime;
	float mDirection = 1f;
	float mFactor;

	float amountPerDelta { get { return duration > 0f ? mDirection / duration : mDirection * 1000f; } }

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected virtual void Start () { if (!mStarted) Update(); }

	protected virtual void Update ()
	{
		float delta = Time.deltaTime;
		float time = Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
			delta = 0f;
		}
		if (time < mStartTime) return;

		mFactor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - 1f); mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f ||
			(mFactor == 1f && mDirection > 0f) || (mFactor == 0f && mDirection < 0f)))
		{
			mFactor = duration == 0f ? (mDirection > 0f ? 1f : 0f) : Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else Sample(mFactor, false);
	}

	/// Applies the value for a factor (the method is linear).
	public void Sample (float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	public void PlayForward () { Play(true); }

	public void PlayReverse () { Play(false); }

	/// Enables the tween and runs it toward the end (forward) or the start, from the current factor.
	public void Play (bool forward)
	{
		mDirection = forward ? 1f : -1f;
		if (!enabled)
		{
			mStarted = false;
			enabled = true;
		}
		Update();
	}

	/// Back to the start of the current direction (factor 0 forward, 1 in reverse), sampled now; the delay runs again.
	public void ResetToBeginning ()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void AddOnFinished (EventDelegate del) { EventDelegate.Add(onFinished, del); }

	public void RemoveOnFinished (EventDelegate del) { EventDelegate.Remove(onFinished, del); }

	/// Puts the tweened value to 'from'.
	public abstract void SetCurrentValueToStart ();

	/// Puts the tweened value to 'to'.
	public abstract void SetCurrentValueToEnd ();

	/// Applies the factor (0 = from, 1 = to).
	protected abstract void OnUpdate (float factor, bool isFinished);
}
