// Stand-in for NGUI 2.x's UISprite (the NGUI toolkit is not available here): a widget showing one
// sprite of an atlas, by name, simple, sliced, tiled or filled. Nothing is drawn; the sprite name,
// fill amount and size are kept.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] Type mType = Type.Simple;
	[SerializeField] float mFillAmount = 1.0f;

	/// <summary>
	/// How the sprite is drawn.
	/// </summary>

	public Type type { get { return mType; } set { mType = value; } }

	/// <summary>
	/// Atlas used by this widget.
	/// </summary>

	public UIAtlas atlas
	{
		get
		{
			// A sprite of a blank prefab (art nobody has here) gets one shared blank atlas.
			if (mAtlas == null)
			{
				if (mBlankAtlas == null) mBlankAtlas = new GameObject("Blank Atlas").AddComponent<UIAtlas>();
				mAtlas = mBlankAtlas;
			}
			return mAtlas;
		}
		set { mAtlas = value; }
	}

	static UIAtlas mBlankAtlas;

	/// <summary>
	/// Sprite within the atlas used to draw this widget.
	/// </summary>

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	/// <summary>
	/// Amount of the sprite shown by a filled sprite, 0 to 1.
	/// </summary>

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	/// <summary>
	/// The atlas' entry for this sprite, null if the atlas has none of that name.
	/// </summary>

	public UIAtlas.Sprite GetAtlasSprite () { return (mAtlas != null) ? mAtlas.GetSprite(mSpriteName) : null; }

	public override Material material { get { return (mAtlas != null) ? mAtlas.spriteMaterial : null; } }

	/// <summary>
	/// A pixel-perfect simple or filled sprite is scaled to the sprite's size in the atlas.
	/// </summary>

	public override void MakePixelPerfect ()
	{
		UIAtlas.Sprite sprite = GetAtlasSprite();

		if (sprite != null && (mType == Type.Simple || mType == Type.Filled))
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = sprite.outer.width * Mathf.Sign(scale.x);
			scale.y = sprite.outer.height * Mathf.Sign(scale.y);
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
