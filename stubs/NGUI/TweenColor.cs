// Stand-in for NGUI 2.x's TweenColor (the NGUI toolkit is not available here): tweens the colour
// of the first widget on or under the object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;

	/// <summary>
	/// Current color.
	/// </summary>

	public Color color
	{
		get
		{
			return (mWidget != null) ? mWidget.color : Color.black;
		}
		set
		{
			if (mWidget != null) mWidget.color = value;
		}
	}

	/// <summary>
	/// Find all needed components.
	/// </summary>

	void Awake () { mWidget = GetComponentInChildren<UIWidget>(); }

	/// <summary>
	/// Interpolate and update the color.
	/// </summary>

	override protected void OnUpdate (float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	/// <summary>
	/// Start the tweening operation from the current colour.
	/// </summary>

	static public TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
