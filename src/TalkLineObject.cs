/*
 * Lays out one chat line, whether text, gift image or mail with an attachment or reward buttons.
 * Init sizes the content, then stretches the bubble background around it with fixed padding. After
 * that it places the timestamp, the touch collider and the floor marker below the bubble. The
 * floor marks where the line ends. Copy and link buttons send CopyText to the Android clipboard
 * through the current activity, or open LinkUrl.
 */
using UnityEngine;

public class TalkLineObject : MonoBehaviour {

	/// <summary>
	/// Only Date changes layout in the shown code: its bubble gets no vertical padding.
	/// </summary>
	public enum ObjectType {IdolAns=0,IdolGift,IdolVoice,PlayerAns,PlayerGift,Date};
	public ObjectType ObjType;
	
	public int ChatId;
	
	public GameObject BackGround;
	public GameObject Icon;
	public GameObject Text;
	
	public GameObject TimeGroup;
	public GameObject ReadTage;

	public GameObject MsgObj;
	public GameObject Attachment;
	
	public UISprite GiftSprite;
	public UILabel time;

    public UILabel AttachmentTip;

    public BoxCollider BCollider;
	public GameObject Floor;
	
	
	private UILabel Txt;
    /// <summary>
    /// Upper limit on bubble width in MailMsgSize.
    /// </summary>
    private float MaxWidth=460;
	/// <summary>
	/// Gap below the bubble, added into both the collider height and the floor offset.
	/// </summary>
	public int ObjSpace=30;
	
	

	/// <summary>
	/// Bubble padding: indices 0 and 1 pad the height (top, bottom), and indices 2 and 3 pad the
	/// width together with a fixed extra 20.
	/// </summary>
	private float[] space={20,20,20,20};

	public bool REsetTextPoint = false;

    public GameObject Reward;
    public GameObject CopySprite;
    public GameObject LinkSprite;
    public string LinkUrl;
    public string CopyText;

    public GameObject copyLabel;
    public GameObject linkLabel;

	/// <summary>
	/// Entry point after the fields are set. Text takes precedence over GiftSprite, and with
	/// neither nothing is sized.
	/// </summary>
	public void Init () {
		if (Text!=null) {
			TxtResize(Text);
		} else if(GiftSprite != null) {
			GiftSpriteSet(GiftSprite);
		}
	}


    void Start()
    {
        // Localized captions from the UI string table for the optional copy and link buttons.
        if (copyLabel != null)
        {
            copyLabel.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1290);
        }
        if (linkLabel != null)
        {
            linkLabel.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1289);
        }
    }
	
	
	/// <summary>
	/// Wraps wide text at 400 units, turns right-anchored text into left-anchored text, then sizes
	/// the bubble as mail or as a plain line.
	/// </summary>
	public void TxtResize(GameObject Obj) {
		Txt = Obj.GetComponent<UILabel>();
		// Text wider than 400 units is wrapped at 400. Shorter text keeps its own width.
		if (NGUIMath.CalculateRelativeWidgetBounds(Txt.gameObject.transform.parent.transform, Txt.transform).size.x > 400) {
			Txt.lineWidth=400;
		}

		// Wrapped right-anchored text switches to a left pivot and moves down by the top padding
		// (20). Unwrapped right-anchored text switches pivot below without moving.
		if (Txt.pivot == UIWidget.Pivot.TopRight && Txt.lineWidth == 400)
		{
			Txt.pivot = UIWidget.Pivot.TopLeft;
            this.Text.transform.localPosition = new Vector3(this.Text.transform.localPosition.x, -this.space[0], this.Text.transform.localPosition.z);
		}
		
		if (Txt.pivot == UIWidget.Pivot.TopRight) {
			TextRePoint();
		}
		
		// Lines with an Attachment object use mail layout. It relies on Txt, which was just
		// assigned above.
		if (Attachment != null) {
			MailMsgSize(Text);
		} else {
			BGResize(Text);
		}
	}
	
	//画像を伸ばす
	public void GiftSpriteSet(UISprite Sprite) {
		Sprite.MakePixelPerfect();
		// Images wider than 400 units shrink uniformly: 800x600 gives bil = 2, so 400x300.
		// Narrower images keep their pixel-perfect size.
		float bil = Sprite.gameObject.transform.localScale.x/400;
		if (bil > 1) {
			Sprite.gameObject.transform.localScale = new Vector3(Sprite.gameObject.transform.localScale.x/bil,Sprite.gameObject.transform.localScale.y/bil,Sprite.gameObject.transform.localScale.z);
		}
		BGResize(Sprite.gameObject);
	}
	
	
	
	
	//文字の位置変更
	void TextRePoint() {
		// Only the pivot changes, so the text reflows from its left edge.
		Txt.pivot = UIWidget.Pivot.TopLeft;
	}
	
	//吹き出しの白と黒を伸ばす
	public void BGResize(GameObject Obj) {
		// Sizes the background to the content, then places timestamp, collider and floor. Those
		// three read the background scale, so it must be set first.
		if (Obj != null) {
			UILabel TxtObj = Obj.GetComponent<UILabel>();

            if (this.ObjType == TalkLineObject.ObjectType.Date)
            {
                // Date line: width is text width + 60 (20 + 20 + 20), and height is the bare text
                // height.
                this.BackGround.transform.localScale = new Vector3((20 + space[2]) + NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.x + space[3], NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.y, 1f);
            }
            else if (TxtObj != null)
            {
                // Text line: width is text width + 60 and height is text height + 40. A 300x50
                // label gives a 360x90 bubble.
                this.BackGround.transform.localScale = new Vector3((20 + space[2]) + NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.x + space[3], space[0] + NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.y + space[1], 1f);
            }
            else
            {
                UISprite SpriteObj = Obj.GetComponent<UISprite>();
                if (SpriteObj != null)
                {
                    // Sprite line: the same padding applied to the sprite's scale, since UISprite
                    // size lives in localScale here.
                    this.BackGround.transform.localScale = new Vector3((20 + space[2]) + Obj.transform.localScale.x + space[3], space[0] + Obj.transform.localScale.y + space[1], 1f);
                }
            }
			
			SetTimeGroup();
			BColliderResize();
			SetFloor();
		}			
		
	}
	
	
	void BColliderResize() {
		
		// Collider spans from y = 0 down to the bubble bottom plus ObjSpace. A bubble height of
		// 100 gives size 130, centered at -65.
		BCollider.center = new Vector3(BCollider.center.x,-(BackGround.GetComponent<UISprite>().transform.localScale.y/2+ObjSpace/2),BCollider.center.z);
		BCollider.size = new Vector3(BCollider.size.x,BackGround.GetComponent<UISprite>().transform.localScale.y+ObjSpace,BCollider.size.z);
	}
	
	
	void SetFloor() {
		// Floor sits at the collider's bottom edge, so 100 high gives -130.
		Floor.transform.localPosition = new Vector3(0,-(BackGround.transform.localScale.y+ObjSpace),Floor.transform.localPosition.z);
	}
	
	void SetTimeGroup() {
		
		if (TimeGroup != null) {
			// With the icon to the right of the timestamp, the timestamp goes one bubble width
			// left of the message. Otherwise it goes one bubble width right. Either way it sits at
			// the bubble's bottom.
			if (Icon.transform.localPosition.x >TimeGroup.transform.localPosition.x) {
				TimeGroup.transform.localPosition = new Vector3(MsgObj.transform.localPosition.x - BackGround.transform.localScale.x,BackGround.transform.localPosition.y - BackGround.transform.localScale.y,TimeGroup.transform.localPosition.z);
			} else {
				TimeGroup.transform.localPosition = new Vector3(MsgObj.transform.localPosition.x + BackGround.transform.localScale.x,BackGround.transform.localPosition.y - BackGround.transform.localScale.y,TimeGroup.transform.localPosition.z);
			}
		}
		
	}
	
	/// <summary>
	/// Mail layout: the Attachment branch fits text plus a gift row, the Reward branch fits text
	/// plus copy and link buttons, and otherwise it falls back to BGResize. When Attachment is
	/// inactive, Reward must be assigned.
	/// </summary>
	void MailMsgSize(GameObject Obj) {
		UILabel TxtObj = Obj.GetComponent<UILabel>();
        if (this.Attachment.activeSelf)
        {
            if (TxtObj != null)
            {
                
                // Width needed by the padded text alone.
                float checkY = (20 + space[2]) + NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.x + space[3];
                // Width needed by gift icon plus text plus 50 on one row.
                float btnCheckY = (20 + space[2]) + GiftSprite.transform.localScale.x + (NGUIMath.CalculateRelativeWidgetBounds(Txt.gameObject.transform.parent.transform, Txt.transform).size.x + 50) + space[3];

                float newX = (20 + space[2]) + NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.x + space[3];
                // Width needed by gift icon plus attachment tip.
                float btnNewX = (20 + space[2]) + GiftSprite.transform.localScale.x + NGUIMath.CalculateRelativeWidgetBounds(AttachmentTip.gameObject.transform.parent.transform, AttachmentTip.transform).size.x + space[3];

                float MaxWidth = 0f;
                // When the tip row is wider than the text, the tip row wins. Otherwise the
                // icon-plus-text row is used.
                if (checkY < btnNewX)
                {
                    MaxWidth = btnNewX;
                }
                else
                {
                    MaxWidth = btnCheckY;
                }
                // Capped at 460. For example, a 300-wide text beside an 80-wide gift gives 40 + 80
                // + 350 = 470 (20 + 20 for padding plus 300 + 50 for the text row), which is cut
                // to 460.
                if (MaxWidth >= this.MaxWidth)
                {
                    MaxWidth = this.MaxWidth;
                }
					
                // Height is 92 when padded text is under 92. Otherwise it is padded text plus the
                // gift height.
                this.BackGround.transform.localScale = new Vector3(MaxWidth, (space[0] + NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.y + space[1]) < 92 ? 92 : (space[0] + NGUIMath.CalculateRelativeWidgetBounds(Txt.gameObject.transform.parent.transform, Txt.transform).size.y) + space[1] + GiftSprite.transform.localScale.y, 1f);
            }
            else
            {
                UnityEngine.Debug.Log(" No Msg !!!");
            }
            SetTimeGroup();
            BColliderResize();
            SetFloor();
        }
        else if (Reward.activeSelf)
        {
            float checkXX = (20 + space[2]) + NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.x + space[3];
            // Button row width: copy + link + 100 of padding, so two 80-wide buttons need 260. A
            // 300-wide text needs 360, and the wider value is used.
            float btnCheckXX = (20 + space[2]) + CopySprite.transform.localScale.x + space[2] + LinkSprite.transform.localScale.x + 20 + space[3];

            float MaxWidth = 0f;
            if (checkXX < btnCheckXX)
            {
                MaxWidth = btnCheckXX;
            }
            else
            {
                MaxWidth = checkXX;
            }
            if (MaxWidth >= this.MaxWidth)
            {
                MaxWidth = this.MaxWidth;
            }

            // These two values are only written to the log.
            float checkYY = (this.space[0] + NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.y + this.space[1]);
            float btnCheckYY = (this.space[0] + NGUIMath.CalculateRelativeWidgetBounds(Txt.gameObject.transform.parent.transform, Txt.transform).size.y + this.space[1]) + CopySprite.transform.localScale.y + space[3];
            UnityEngine.Debug.Log("checkY:" + checkYY);
            UnityEngine.Debug.Log("btnCheckY:" + btnCheckYY);
            // Height is 92 for short text, else padded text plus the copy button height.
            this.BackGround.transform.localScale = new Vector3(MaxWidth, (this.space[0] + NGUIMath.CalculateRelativeWidgetBounds(TxtObj.gameObject.transform.parent.transform, TxtObj.transform).size.y + this.space[1]) < 92f ? 92f : ((this.space[0] + NGUIMath.CalculateRelativeWidgetBounds(Txt.gameObject.transform.parent.transform, Txt.transform).size.y + this.space[1]) + CopySprite.transform.localScale.y), 1f);

            SetTimeGroup();
            BColliderResize();
            SetFloor();
        }
        else
        {
            // Neither attachment nor reward is visible, so it is sized as a plain text line.
            BGResize(Obj);
        }

	}

    /// <summary>
    /// On Android, copies CopyText to the clipboard by calling the current activity's
    /// CopyToClipboard method on its UI thread. Empty text does nothing.
    /// </summary>
    public void OnCopyClick()
    {
        Debug.Log("onCopyClick");

        if (CopyText.Length != 0)
        {
            Debug.Log("CopyText:" + CopyText);
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            // The call is posted through runOnUiThread because Android clipboard access is done on
            // the UI thread.
            jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                jo.Call("CopyToClipboard", CopyText);
            }));
        }
    }

    /// <summary>
    /// Opens LinkUrl with the platform's URL handler. Empty text does nothing.
    /// </summary>
    public void OnLinkClick()
    {
        Debug.Log("onLinkClick");
        if (LinkUrl.Length != 0)
        {
            Application.OpenURL(LinkUrl);
        }
    }
	
}
