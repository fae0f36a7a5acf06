/*
 * Draws a vertical vote bar whose height grows with DataValue compared with MaxVoteNum.
 * setBarLength also works out the height at which the select and player icons sit. Because of
 * that, SIconEnable and PIconEnable use the last computed height and should run after
 * setBarLength.
 */
using UnityEngine;

public class UIDataBar : MonoBehaviour {

    public GameObject DataBar;

    public UILabel DataValueLabel;  //number

    public UILabel DataNameLabel;   //name

    public int DataValue;   //number   
    public Vector3 DataBarSize; //size of dataBar

	public float MaxLength;

    public int MaxVoteNum;

    public GameObject SelectIcon;

    public GameObject PlayerIcon;

    private float iconPosY;		// height for select icon
	// Use this for initialization
    void Awake()
    {
        iconPosY = 0.0f;
        MaxLength =120.0f;
        MaxVoteNum = 10000;
        DataValue = 0;
        DataBarSize = new Vector3(120.0f,120.0f,1.0f);
        SelectIcon.SetActive(false);
        PlayerIcon.SetActive(false);
    }

    public void setBarLength()
    {
        if(DataValue > MaxVoteNum)
        {
            DataBarSize.y = MaxLength;
        }
        else
        {
            // The float cast stops integer division from rounding down to zero. With the Awake
            // defaults, 2500 votes give 30 units and 50 votes give 0.6, which is raised to the 10
            // unit minimum. Any value above 10000 gives the full 120.
            DataBarSize.y = (float)DataValue / MaxVoteNum * MaxLength;
            if(DataBarSize.y < 10.0f)
            {
                DataBarSize.y = 10.0f;
            }
        }

        // The icons sit 30 units above the top of the bar; for a 30 unit bar that is 60.
        iconPosY = DataBarSize.y+30;

        DataBar.transform.localScale = DataBarSize;
    }

    public void SIconEnable(bool enable)
    {
        SelectIcon.SetActive(enable);

        if (enable)
        {
            Vector3 selfPos = SelectIcon.transform.localPosition;

            selfPos.y = iconPosY;

            SelectIcon.transform.localPosition = selfPos;
        }
    }

    public void PIconEnable(bool enable)
    {
        PlayerIcon.SetActive(enable);

        if (enable)
        {
            Vector3 selfPos = PlayerIcon.transform.localPosition;

            selfPos.y = iconPosY;

            PlayerIcon.transform.localPosition = selfPos;
        }
    }
	
	// Update is called once per frame
    void Update()
    {
	    
	}
}
