// Stand-in for NGUI 2.x's UIFont (the NGUI toolkit is not available here): a bitmap font. There
// are no glyph tables, so every font measures the same way: a glyph is one unit high, a full-width
// (CJK) glyph is one unit wide and any other glyph half a unit. Sizes are in these units, which the
// label's scale (the font size) turns into pixels, as in NGUI 2.
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	[SerializeField] int mSize = 24;

	/// <summary>
	/// Pixel size of the font, the scale a pixel-perfect label gets.
	/// </summary>

	public int size { get { return mSize; } }

	/// <summary>
	/// Width of the text as printed, and its height (one per line), in font units.
	/// </summary>

	public Vector2 CalculatePrintedSize (string text, bool encoding, SymbolStyle symbolStyle)
	{
		return PrintedSize(text, encoding);
	}

	/// <summary>
	/// Break the text into lines no wider than width and no more than lines (or than height allows);
	/// 0 means no limit. Words are kept whole where a line has a space to break at; full-width text
	/// breaks between any two glyphs. Returns false when the text had to be cut short.
	/// </summary>

	public bool WrapText (string text, out string finalText, float width, float height, int lines, bool encoding, SymbolStyle symbolStyle)
	{
		return Wrap(text, out finalText, width, height, lines, encoding);
	}

	internal static Vector2 PrintedSize (string text, bool encoding)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;

		float x = 0f;
		float maxX = 0f;
		int lineCount = 1;

		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];

			if (c == '\n')
			{
				if (x > maxX) maxX = x;
				x = 0f;
				++lineCount;
				continue;
			}

			if (encoding)
			{
				int symbol = SymbolLength(text, i);
				if (symbol > 0) { i += symbol - 1; continue; }
			}
			x += GlyphWidth(c);
		}
		if (x > maxX) maxX = x;
		return new Vector2(maxX, lineCount);
	}

	internal static bool Wrap (string text, out string finalText, float width, float height, int lines, bool encoding)
	{
		if (height > 0f)
		{
			int fit = Mathf.Max(1, Mathf.FloorToInt(height));
			if (lines <= 0 || fit < lines) lines = fit;
		}

		StringBuilder sb = new StringBuilder();
		int lineCount = 1;
		float x = 0f;
		float sinceSpace = 0f;
		int lastSpace = -1;

		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];

			if (c == '\n')
			{
				if (lines > 0 && lineCount == lines) { finalText = sb.ToString(); return false; }
				sb.Append(c);
				++lineCount;
				x = 0f;
				lastSpace = -1;
				continue;
			}

			if (encoding)
			{
				int symbol = SymbolLength(text, i);
				if (symbol > 0)
				{
					sb.Append(text, i, symbol);
					i += symbol - 1;
					continue;
				}
			}

			float w = GlyphWidth(c);

			if (width > 0f && x > 0f && x + w > width)
			{
				if (lines > 0 && lineCount == lines) { finalText = sb.ToString(); return false; }
				++lineCount;

				if (c == ' ')
				{
					// The space itself becomes the line break
					sb.Append('\n');
					x = 0f;
					lastSpace = -1;
					continue;
				}

				if (lastSpace != -1 && w < 1f)
				{
					// Carry the word that did not fit over to the next line
					sb[lastSpace] = '\n';
					x = sinceSpace;
				}
				else
				{
					sb.Append('\n');
					x = 0f;
				}
				lastSpace = -1;
			}

			if (c == ' ')
			{
				lastSpace = sb.Length;
				sinceSpace = 0f;
			}
			else sinceSpace += w;

			sb.Append(c);
			x += w;
		}
		finalText = sb.ToString();
		return true;
	}

	/// <summary>
	/// Length of the colour symbol ([rrggbb] or [-]) starting at index, or 0 if there is none.
	/// </summary>

	internal static int SymbolLength (string text, int index)
	{
		if (text[index] != '[') return 0;

		if (index + 2 < text.Length && text[index + 1] == '-' && text[index + 2] == ']') return 3;

		if (index + 7 < text.Length && text[index + 7] == ']')
		{
			for (int i = index + 1; i < index + 7; ++i)
			{
				if (!System.Uri.IsHexDigit(text[i])) return 0;
			}
			return 8;
		}
		return 0;
	}

	static float GlyphWidth (char c)
	{
		bool narrow = c < 0x1100 || (c >= 0xFF61 && c <= 0xFFDC);
		return narrow ? 0.5f : 1f;
	}
}
