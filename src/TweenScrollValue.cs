using UnityEngine;

/// <summary>
/// Tweens the value of the UIScrollBar on its object, as TweenAlpha tweens an alpha.
/// </summary>
public class TweenScrollValue : UITweener {

	public float from;
	public float to;

	UIScrollBar mScrollBar;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (mScrollBar == null)
		{
			mScrollBar = GetComponent<UIScrollBar>();
		}
		mScrollBar.scrollValue = Mathf.Lerp(from, to, factor);
	}

	/// <summary>
	/// Starts from the bar's present value. A duration of 0 or less jumps to the value at once.
	/// </summary>
	static public TweenScrollValue Begin(GameObject go, float duration, float value)
	{
		TweenScrollValue comp = UITweener.Begin<TweenScrollValue>(go, duration);
		comp.from = go.GetComponent<UIScrollBar>().scrollValue;
		comp.to = value;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
