// Stand-in for NGUI 2.x's UIRoot (the NGUI toolkit is not available here): the top of a UI tree.
// It scales itself so that the screen is activeHeight units high.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles,
	}

	/// <summary>
	/// Type of scaling used by the UIRoot.
	/// </summary>

	public Scaling scalingStyle = Scaling.PixelPerfect;

	/// <summary>
	/// Height of the screen when the scaling style is set to FixedSize.
	/// </summary>

	public int manualHeight = 720;

	/// <summary>
	/// If the screen height goes below this value, it will be as if the scaling style
	/// is set to FixedSize with manualHeight of this value.
	/// </summary>

	public int minimumHeight = 320;

	/// <summary>
	/// If the screen height goes above this value, it will be as if the scaling style
	/// is set to FixedSize with manualHeight of this value.
	/// </summary>

	public int maximumHeight = 1536;

	Transform mTrans;

	/// <summary>
	/// Height of the screen in UI units. The game is an Android build, so FixedSizeOnMobiles is fixed.
	/// </summary>

	public int activeHeight
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (scalingStyle == Scaling.FixedSize || scalingStyle == Scaling.FixedSizeOnMobiles) return manualHeight;
			if (height < minimumHeight) return minimumHeight;
			if (height > maximumHeight) return maximumHeight;
			return height;
		}
	}

	/// <summary>
	/// UI units per screen pixel.
	/// </summary>

	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

	/// <summary>
	/// UI units per screen pixel for a screen of the given height.
	/// </summary>

	public float GetPixelSizeAdjustment (int height)
	{
		height = Mathf.Max(2, height);
		if (scalingStyle == Scaling.FixedSize || scalingStyle == Scaling.FixedSizeOnMobiles) return (float)manualHeight / height;
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}

	void Awake () { mTrans = transform; }

	void Update ()
	{
		float size = 2f / activeHeight;
		Vector3 ls = mTrans.localScale;

		if (!(Mathf.Abs(ls.x - size) <= float.Epsilon) ||
			!(Mathf.Abs(ls.y - size) <= float.Epsilon) ||
			!(Mathf.Abs(ls.z - size) <= float.Epsilon))
		{
			mTrans.localScale = new Vector3(size, size, size);
		}
	}
}
