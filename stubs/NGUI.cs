// Stand-in for the NGUI members this game calls: a small working replacement of its tweens,
// label, event trigger and delegates, not NGUI itself.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	Callback callback;
	public EventDelegate(Callback call) { callback = call; }
	public void Execute() { callback(); }
}

public class UITweener : MonoBehaviour
{
	public static UITweener current;
	public float duration = 1f;
	public float tweenFactor;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float direction = 1f;

	public void PlayForward() { direction = 1f; enabled = true; }
	public void PlayReverse() { direction = -1f; enabled = true; }
	public void ResetToBeginning() { tweenFactor = direction > 0 ? 0 : 1; Sample(); }
	public void AddOnFinished(EventDelegate del) { onFinished.Add(del); }
	protected virtual void Sample() { }

	/// <summary>
	/// This stub's tween plays once and stops at its end; NGUI's UITweener also offers a start
	/// delay and loop and ping-pong styles, which are absent here.
	/// </summary>
	public void Update()
	{
		tweenFactor = Math.Clamp(tweenFactor + direction * Time.deltaTime / duration, 0f, 1f);
		Sample();
		if (tweenFactor == (direction > 0 ? 1 : 0))
		{
			enabled = false;
			current = this;
			foreach (EventDelegate del in onFinished.ToArray()) del.Execute();
			current = null;
		}
	}
}

// From and to on a transform vector; Begin reuses or adds the tween and plays it from where it is.
public class TweenVector<T> : UITweener where T : TweenVector<T>
{
	public Vector3 from, to;
	protected virtual Vector3 value { get; set; }
	protected override void Sample() { value = from + (to - from) * tweenFactor; }

	public static T Begin(GameObject go, float duration, Vector3 target)
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.from = tween.value;
		tween.to = target;
		tween.duration = duration;
		tween.tweenFactor = 0;
		tween.PlayForward();
		return tween;
	}
}

public class TweenPosition : TweenVector<TweenPosition>
{
	protected override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
}

public class TweenScale : TweenVector<TweenScale>
{
	protected override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
}

public class UILabel : MonoBehaviour
{
	public string text;
	public override string ToString() { return "text " + text; }
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		current = this;
		foreach (EventDelegate del in onClick) del.Execute();
		current = null;
	}
}
