// Stand-in for NGUI's tweens (TweenPosition, TweenColor, TweenRotation, TweenScale): a plain
// replacement that moves its transform or colour over game time and calls onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }
	public Style style;
	public float duration = 1;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float factor;

	public void ResetToBeginning()
	{
		factor = 0;
		Sample(0);
	}

	public void PlayForward()
	{
		enabled = true;
	}

	void Update()
	{
		factor += duration > 0 ? Time.deltaTime / duration : 1;
		if (style == Style.Once && factor >= 1)
		{
			Sample(1);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		float f = factor % 2;
		Sample(style == Style.PingPong && f > 1 ? 2 - f : f % 1);
	}

	protected abstract void Sample(float t);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float t) { transform.localPosition = Vector3.Lerp(from, to, t); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Sample(float t) { transform.localScale = Vector3.Lerp(from, to, t); }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float t) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, t)); }
}

/// <summary>Tweens the colour of the widget on its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void Sample(float t)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
			w.color = Color.Lerp(from, to, t);
	}
}
