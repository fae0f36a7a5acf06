// Stand-in for NGUI 2.x's UITexture (the NGUI toolkit is not available here): a widget showing a
// whole texture through a material. Nothing is drawn; texture, material and UV rectangle are kept.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;

	/// <summary>
	/// UV rectangle used by the texture.
	/// </summary>

	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	/// <summary>
	/// Material used by the widget.
	/// </summary>

	public override Material material { get { return mMat; } set { mMat = value; } }

	/// <summary>
	/// Texture shown; when the widget has a material, the texture is its main texture too.
	/// </summary>

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return (mMat != null) ? mMat.mainTexture : null;
		}
		set
		{
			mTexture = value;
			if (mMat != null) mMat.mainTexture = value;
		}
	}

	/// <summary>
	/// A pixel-perfect texture is scaled to the size of its part of the texture.
	/// </summary>

	public override void MakePixelPerfect ()
	{
		Texture tex = mainTexture;

		if (tex != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = tex.width * mRect.width;
			scale.y = tex.height * mRect.height;
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
