using UnityEngine;

/**
 * 添加了 IgnoreTimeScale 事件的类，无视时间流速
 */
[RequireComponent(typeof(UILabel))]
[AddComponentMenu("NGUI/Examples/Typewriter Effect")]
public class TypewriterEffectEx : IgnoreTimeScale {
    // Number of characters to show per second
	public int charsPerSecond = 40;
    public GameObject eventListener;  //回调用的事件监听对象

    // Labels that have the delay characters in them should usually be set to lower values for the sake of better effect
    string delayChars = ".\n!?，！？";  //需要添加延时的句子间隔标识符

    // Cached value
    UILabel mLabel;
    string mText;
    int mOffset = 0;
    float mNextChar = 0f;

    /// <summary>
    /// Final string that should be shown by this label.
    /// </summary>

    public string FinalText
    {
        get;
        set;
    }

    /// <summary>
    /// Update the text.
    /// </summary>

    void Update()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            mLabel.symbolStyle = UIFont.SymbolStyle.None;

            Vector2 scale = mLabel.cachedTransform.localScale;
            // The text is wrapped once, using width and height divided by the label's scale. mText
            // therefore already holds its line breaks, and the reveal never reflows.
            mLabel.font.WrapText(FinalText, out mText, mLabel.lineWidth / scale.x, mLabel.lineHeight / scale.y, mLabel.maxLineCount, true, UIFont.SymbolStyle.None);
        }

        if (mOffset < mText.Length)
        {
            // Uses real time, so the reveal ignores Time.timeScale.
            if (mNextChar <= Time.realtimeSinceStartup)
            {
                // Clamped to at least 1 so the division below cannot be by zero.
                charsPerSecond = Mathf.Max(1, charsPerSecond);

                // Delay the next character
                float delay = 1f / charsPerSecond;
                char c = mText[mOffset];

                // Sentence breaks pause four times as long. At 40 chars/s that is 0.1 s instead of
                // 0.025 s.
                if (delayChars.IndexOf(c) != -1)
                    delay *= 4f;
                mNextChar = Time.realtimeSinceStartup + delay;

                // If the next character is encoded symbol, skip past it entirely
                if (mText.Substring(mOffset, 1) == "[" && mOffset + 1 < mText.Length)
                {
                    if (mText.Substring(mOffset, 2) != "[-")
                    {
                        mOffset += 8;
                    }
                    else
                    {
                        mOffset += 3;
                    }
                }

                if (mOffset < mText.Length)
                {
                    string currentText = mText.Substring(0, ++mOffset);
                    mLabel.text = currentText;
                }
                else
                {
                    mOffset = mText.Length;
                    mLabel.text = mText;
                }
            }
        }
        else
        {
            // When the reveal finishes, the listener is notified if one is set, and then this
            // component removes itself.
            if (eventListener)
                eventListener.SendMessage("OnTypewriterDone", SendMessageOptions.DontRequireReceiver);

            Destroy(this);
        }
    }
}
