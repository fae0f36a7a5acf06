// Stand-in for NGUI 2.x's UILabel (the NGUI toolkit is not available here): a text widget. It
// keeps the text it is given, wraps it to its line width and line count, and measures it with the
// font's units (see UIFont), so that its relativeSize is the printed size as in NGUI 2.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineWidth = 0;
	[SerializeField] int mMaxLineHeight = 0;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount = 0; // 0 denotes unlimited
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;

	/// <summary>
	/// Set the font used by this label.
	/// </summary>

	public UIFont font
	{
		get
		{
			// A label of a blank prefab (art nobody has here) gets one shared blank font.
			if (mFont == null)
			{
				if (mBlankFont == null) mBlankFont = new GameObject("Blank Font").AddComponent<UIFont>();
				mFont = mBlankFont;
			}
			return mFont;
		}
		set { mFont = value; }
	}

	static UIFont mBlankFont;

	/// <summary>
	/// Text that's being displayed by the label.
	/// </summary>

	public string text
	{
		get
		{
			return mText;
		}
		set
		{
			if (value == null) value = "";
			mText = value;
		}
	}

	/// <summary>
	/// Whether this label will support color encoding in the format of [RRGGBB] and new line in the form of a "\\n" string.
	/// </summary>

	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }

	/// <summary>
	/// Style used for symbols.
	/// </summary>

	public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }

	/// <summary>
	/// Maximum width of the label in pixels (0 for no limit).
	/// </summary>

	public int lineWidth { get { return mMaxLineWidth; } set { mMaxLineWidth = value; } }

	/// <summary>
	/// Maximum height of the label in pixels (0 for no limit).
	/// </summary>

	public int lineHeight { get { return mMaxLineHeight; } set { mMaxLineHeight = value; } }

	/// <summary>
	/// The maximum number of lines this label may show (0 for no limit).
	/// </summary>

	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Mathf.Max(value, 0); } }

	/// <summary>
	/// What effect is used by the label.
	/// </summary>

	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }

	/// <summary>
	/// Color used by the effect, if it's enabled.
	/// </summary>

	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	/// <summary>
	/// Effect distance in pixels.
	/// </summary>

	public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; } }

	/// <summary>
	/// The text as printed: "\\n" turned into line breaks, and wrapped to the line width and count.
	/// </summary>

	public string processedText
	{
		get
		{
			string processed = mEncoding ? mText.Replace("\\n", "\n") : mText;
			Vector3 scale = cachedTransform.localScale;
			float width = (mMaxLineWidth > 0) ? mMaxLineWidth / scale.x : 0f;
			float height = (mMaxLineHeight > 0) ? mMaxLineHeight / scale.y : 0f;

			if (width > 0f || height > 0f || mMaxLineCount > 0)
				UIFont.Wrap(processed, out processed, width, height, mMaxLineCount, mEncoding);
			return processed;
		}
	}

	/// <summary>
	/// Printed size of the text in units of the label's scale (the font size).
	/// </summary>

	public override Vector2 relativeSize
	{
		get
		{
			string processed = processedText;
			return string.IsNullOrEmpty(processed) ? Vector2.one : UIFont.PrintedSize(processed, mEncoding);
		}
	}

	/// <summary>
	/// A pixel-perfect label is scaled to its font's size.
	/// </summary>

	public override void MakePixelPerfect ()
	{
		if (mFont != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = mFont.size;
			scale.y = scale.x;
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
