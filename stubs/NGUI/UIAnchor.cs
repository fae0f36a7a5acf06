// Stand-in for NGUI 2.x's UIAnchor (the NGUI toolkit is not available here): keeps its object on a
// side or corner of the screen. With no camera to ask, the screen is taken as its UIRoot sees it:
// activeHeight units high, as wide as the screen's aspect makes it, centred on the root.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	/// <summary>
	/// Side or corner to anchor to.
	/// </summary>

	public Side side = Side.Center;

	/// <summary>
	/// If set to 'true', UIAnchor will execute once, then will be disabled.
	/// </summary>

	public bool runOnlyOnce = false;

	/// <summary>
	/// Relative offset value, if any. For example "0.25" with 'side' set to Left, means 25% from the left side.
	/// </summary>

	public Vector2 relativeOffset = Vector2.zero;

	Transform mTrans;
	UIRoot mRoot;

	void Awake () { mTrans = transform; }

	void Start ()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		Update();
	}

	void Update ()
	{
		if (mRoot == null) return;

		float height = mRoot.activeHeight;
		float width = height * Screen.width / Screen.height;
		Vector3 v = Vector3.zero;

		if (side == Side.Left || side == Side.TopLeft || side == Side.BottomLeft) v.x = -0.5f * width;
		else if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight) v.x = 0.5f * width;

		if (side == Side.Top || side == Side.TopLeft || side == Side.TopRight) v.y = 0.5f * height;
		else if (side == Side.Bottom || side == Side.BottomLeft || side == Side.BottomRight) v.y = -0.5f * height;

		v.x += relativeOffset.x * width;
		v.y += relativeOffset.y * height;

		// From the root's space to the space of this object's parent
		v = mRoot.transform.TransformPoint(v);
		if (mTrans.parent != null) v = mTrans.parent.InverseTransformPoint(v);
		v.z = mTrans.localPosition.z;

		if (mTrans.localPosition != v) mTrans.localPosition = v;
		if (runOnlyOnce) enabled = false;
	}
}
