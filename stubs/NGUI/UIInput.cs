// Stand-in for NGUI 2.x's UIInput (the NGUI toolkit is not available here): a text field. There is
// no keyboard here: the text is set through 'text' (the host's "type" command does so), limited to
// maxChars, and shown by the label, which shows the default text while the field is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// Text label modified by this input.
	/// </summary>

	public UILabel label;

	/// <summary>
	/// Maximum number of characters allowed before input no longer works.
	/// </summary>

	public int maxChars = 0;

	string mText = "";
	string mDefaultText = "";
	bool mDoInit = true;

	/// <summary>
	/// Text shown while the field is empty, taken from the label at start.
	/// </summary>

	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = value;
			if (label != null && string.IsNullOrEmpty(mText)) label.text = value;
		}
	}

	/// <summary>
	/// Input field's current text value.
	/// </summary>

	public string text
	{
		get
		{
			if (mDoInit) Init();
			return mText;
		}
		set
		{
			if (mDoInit) Init();
			if (value == null) value = "";
			if (maxChars > 0 && value.Length > maxChars) value = value.Substring(0, maxChars);
			mText = value;

			if (label != null)
			{
				label.supportEncoding = false;
				label.text = string.IsNullOrEmpty(value) ? mDefaultText : value;
			}
		}
	}

	void Awake () { Init(); }

	/// <summary>
	/// Find the label and take its text as the default text.
	/// </summary>

	void Init ()
	{
		if (mDoInit)
		{
			mDoInit = false;
			if (label == null) label = GetComponentInChildren<UILabel>();

			if (label != null)
			{
				mDefaultText = label.text;
				label.supportEncoding = false;
			}
			else enabled = false;
		}
	}
}
