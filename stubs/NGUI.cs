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

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample() { transform.localPosition = from + (to - from) * tweenFactor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.duration = duration;
		tween.tweenFactor = 0;
		tween.PlayForward();
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from, to;
	protected override void Sample() { transform.localScale = from + (to - from) * tweenFactor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.duration = duration;
		tween.tweenFactor = 0;
		tween.PlayForward();
		return tween;
	}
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
