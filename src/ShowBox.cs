/*
 * Shows a dialog with a message, an amount and optional OK and cancel callbacks. SetMsg stores the
 * text and callbacks and then calls ReSetSize, which stretches the background to fit the message
 * and stacks the top, middle and bottom sections over it. Clicking either button plays a click
 * sound, runs its callback if one is set, and then destroys the dialog at once.
 */
using UnityEngine;

public class ShowBox : MonoBehaviour {

    public GameObject Top;
    public GameObject Mid;
    public GameObject Bottom;

    public GameObject BackGround;
    public GameObject Result;
	
    public UILabel Title;
	public UILabel Tip;
	public UILabel Message;
    public UILabel Amount;


	public System.Action OK;
	public System.Action Cancle;


	public void SetTitle(string s)
	{
		Title.text=s;
	}

    // Use this for initialization
    void Start()
    {
	    ReSetSize();
	}

    public void SetResult(bool b)
    {
        Result.SetActive(b);
    }

    public void SetMsg(string s,string amount,System.Action ok, System.Action cancle)
    {
        Message.text = s;
        Amount.text = amount.ToString();
		OK=ok;
		Cancle=cancle;
		ReSetSize();
	}
	

    /// <summary>
    /// The height is 120 plus the message bounds plus 180. For a 60 unit message, the background
    /// becomes 360 high, Top sits at 180 − 41 = 139, Mid sits at 98, and Bottom sits at −180, on
    /// the lower edge.
    /// </summary>
    public void ReSetSize()
    {
        
        float topSize = 120.0f;
        float bottomSize = 180.0f;

        // The bounds are measured relative to the message's parent, so the result follows the
        // label's current text and size.
        float midSize = NGUIMath.CalculateRelativeWidgetBounds(Message.gameObject.transform.parent, Message.transform).size.y;


        BackGround.transform.localScale = new Vector3(
            BackGround.transform.localScale.x,
            topSize + midSize + bottomSize,
            1.0f);


        Top.transform.localPosition = new Vector3(
            0.0f,
            BackGround.transform.localScale.y / 2 - 41.0f,
            Top.transform.localPosition.z);

        Mid.transform.localPosition = new Vector3(
            0.0f,
            Top.transform.localPosition.y - 41.0f,
            Mid.transform.localPosition.z);


        Bottom.transform.localPosition = new Vector3(
            0.0f,
            -(BackGround.transform.localScale.y / 2),
            Bottom.transform.localPosition.z);

    }
	
    public void OnOkClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click07");
		if(OK!=null)
			OK();
        // The callback runs before DestroyImmediate, so it can still read the dialog's state.
        SelfObjectDestory();
    }
	
    public void OnCancleClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click07");
		if(Cancle!=null)
			Cancle();
        SelfObjectDestory();
    }

	void SelfObjectDestory()
	{
		Object.DestroyImmediate(this.gameObject);
	}
}
