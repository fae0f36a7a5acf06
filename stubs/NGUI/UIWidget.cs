// Stand-in for NGUI 2.x's UIWidget (the NGUI toolkit is not available here): the base of every
// drawn element, with its colour, depth and pivot. As in NGUI 2, a widget's size is its
// transform's scale times its relativeSize; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;

	Transform mTrans;

	/// <summary>
	/// Color used by the widget.
	/// </summary>

	public Color color { get { return mColor; } set { mColor = value; } }

	/// <summary>
	/// Widget's alpha, a shortcut to color.a.
	/// </summary>

	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }

	/// <summary>
	/// Depth controls the order in which widgets are drawn.
	/// </summary>

	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>
	/// Where the widget's transform sits on its rectangle. Changing it keeps the rectangle where it
	/// was, moving the transform instead (as NGUI 2 does).
	/// </summary>

	public Pivot pivot
	{
		get
		{
			return mPivot;
		}
		set
		{
			if (mPivot != value)
			{
				Vector2 before = Vector2.Scale(pivotOffset, relativeSize);
				mPivot = value;
				Vector2 after = Vector2.Scale(pivotOffset, relativeSize);

				Transform t = cachedTransform;
				Vector3 scale = t.localScale;
				Vector3 pos = t.localPosition;
				pos.x = Mathf.Round(pos.x + (before.x - after.x) * scale.x);
				pos.y = Mathf.Round(pos.y + (before.y - after.y) * scale.y);
				t.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Transform gets cached for speed.
	/// </summary>

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>
	/// Material used by the widget.
	/// </summary>

	public virtual Material material { get { return null; } set { } }

	/// <summary>
	/// Texture used by the widget.
	/// </summary>

	public virtual Texture mainTexture { get { Material mat = material; return (mat != null) ? mat.mainTexture : null; } set { } }

	/// <summary>
	/// Size of the widget in units of its transform's scale. Most widgets are 1 by 1: their scale is their size.
	/// </summary>

	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>
	/// Where the rectangle starts, relative to the transform, in units of relativeSize: x from 0
	/// (left pivot) to -1 (right pivot), y from 0 (top pivot) to 1 (bottom pivot).
	/// </summary>

	public Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	/// <summary>
	/// Snap the widget's scale and position to whole pixels.
	/// </summary>

	public virtual void MakePixelPerfect ()
	{
		Transform t = cachedTransform;
		Vector3 scale = t.localScale;
		scale.x = Mathf.Round(scale.x);
		scale.y = Mathf.Round(scale.y);
		scale.z = 1f;
		t.localScale = scale;

		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		t.localPosition = pos;
	}
}
