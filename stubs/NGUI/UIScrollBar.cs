// Stand-in for NGUI 2.x's UIScrollBar (the NGUI toolkit is not available here): holds its scroll
// value and bar size (both 0 to 1), sizes and places its foreground sprite along its background to
// match, and reports each change to onChange, through which a draggable panel follows it.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnScrollBarChange (UIScrollBar sb);

	[SerializeField] UISprite mBG;
	[SerializeField] UISprite mFG;
	[SerializeField] Direction mDir = Direction.Horizontal;
	[SerializeField] bool mInverted = false;
	[SerializeField] float mScroll = 0f;
	[SerializeField] float mSize = 1f;

	/// <summary>
	/// Delegate triggered when the scroll bar's value or size changes.
	/// </summary>

	public OnScrollBarChange onChange;

	/// <summary>
	/// The sprite used for the background.
	/// </summary>

	public UISprite background { get { return mBG; } set { if (mBG != value) { mBG = value; ForceUpdate(); } } }

	/// <summary>
	/// The sprite used for the foreground, the bar itself.
	/// </summary>

	public UISprite foreground { get { return mFG; } set { if (mFG != value) { mFG = value; ForceUpdate(); } } }

	/// <summary>
	/// Direction of the scroll bar.
	/// </summary>

	public Direction direction { get { return mDir; } set { mDir = value; } }

	/// <summary>
	/// Modifiable value for the scroll bar, 0-1 range.
	/// </summary>

	public float scrollValue
	{
		get
		{
			return mScroll;
		}
		set
		{
			float val = Mathf.Clamp01(value);

			if (mScroll != val)
			{
				mScroll = val;
				ForceUpdate();
				if (onChange != null) onChange(this);
			}
		}
	}

	/// <summary>
	/// The value of the scroll bar is multiplied by this when scrolled, the part of the content in view, 0-1 range.
	/// </summary>

	public float barSize
	{
		get
		{
			return mSize;
		}
		set
		{
			float val = Mathf.Clamp01(value);

			if (mSize != val)
			{
				mSize = val;
				ForceUpdate();
				if (onChange != null) onChange(this);
			}
		}
	}

	/// <summary>
	/// Size the foreground to barSize of the background and place it by scrollValue: from the left
	/// (horizontal) or from the top (vertical), or the other way when inverted.
	/// </summary>

	public void ForceUpdate ()
	{
		if (mBG != null && mFG != null)
		{
			Vector3 bgs = mBG.cachedTransform.localScale;
			float val = mInverted ? 1f - mScroll : mScroll;

			if (mDir == Direction.Horizontal)
			{
				float fgx = bgs.x * mSize;
				mFG.pivot = UIWidget.Pivot.Left;
				mBG.pivot = UIWidget.Pivot.Left;
				mBG.cachedTransform.localPosition = Vector3.zero;
				mFG.cachedTransform.localPosition = new Vector3((bgs.x - fgx) * val, 0f, 0f);
				mFG.cachedTransform.localScale = new Vector3(fgx, bgs.y, 1f);
			}
			else
			{
				float fgy = bgs.y * mSize;
				mFG.pivot = UIWidget.Pivot.Top;
				mBG.pivot = UIWidget.Pivot.Top;
				mBG.cachedTransform.localPosition = Vector3.zero;
				mFG.cachedTransform.localPosition = new Vector3(0f, -(bgs.y - fgy) * val, 0f);
				mFG.cachedTransform.localScale = new Vector3(bgs.x, fgy, 1f);
			}
		}
	}
}
