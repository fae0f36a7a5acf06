/*
 * Sets up a competitor portrait widget by toggling and repositioning its child objects.
 * SetCompetitorByType first hides the optional parts and restores the default name layout, then
 * switches on only what the chosen type needs, so it can be called again to switch a widget from
 * one type to another. setCompetitorState maps a support value to one of five sprites on State,
 * and IdolPicEnable turns the click handler on or off.
 */
using UnityEngine;

public class CompetitorPic : MonoBehaviour {


    public UILabel CName;
    public GameObject BottomBg;
    public UISprite BottomIcon;
    public GameObject Rank;
    public UILabel RankValue;
    public GameObject CPic;
    public GameObject State;
    public GameObject FinishIcon;
    public UILabel FinishLabel;
    public UISprite black;

    private UIButtonMessage btnMsg;

    public GameObject ShareIcon;
    public GameObject LeadIcon;
    
    public enum CompetitorType
    {
        Normal,
        FinishScoreType,
        BattleType,
        FinishPredictionType,
        ResultPredictionType,
        IdolPredictionType
    }

    /// <summary>
    /// Element 0 is the default name background scale; element 1 is the taller one used only by
    /// ResultPredictionType.
    /// </summary>
    public Vector3[] NameBgSize = { new Vector3(400.0f,100.0f,1f),new Vector3(400.0f,130.0f,1.0f)};

	// Use this for initialization
    void Start()
    {
	
	}
	

    /// <summary>
    /// Normal, BattleType and IdolPredictionType keep the reset state unchanged. The number passed
    /// to FindString picks an entry in the UI content table, and each type that shows text uses a
    /// different entry.
    /// </summary>
    public void SetCompetitorByType(CompetitorType type)
    {
        BottomIcon.gameObject.SetActive(false);
        State.SetActive(false);
        Rank.SetActive(false);
        FinishIcon.SetActive(false);

        ShareIcon.SetActive(false);
        LeadIcon.SetActive(false);

        // The name background scale, pivot and position are always restored here, because
        // ResultPredictionType changes all three and would otherwise carry them over to the next
        // type.
        BottomBg.transform.localScale = NameBgSize[0];
        CName.pivot = UIWidget.Pivot.Bottom;
        CName.gameObject.transform.localPosition = new Vector3(0.0f,-267.0f,-5.0f);
    
        switch(type)
        {
            case CompetitorType.FinishScoreType:
                FinishIcon.SetActive(true);
                FinishLabel.text = CommonData.Instance.uiContentTable.FindString(538);
                break;

            case CompetitorType.BattleType:

                break;

            case CompetitorType.FinishPredictionType:
                FinishIcon.SetActive(true);
                FinishLabel.text = CommonData.Instance.uiContentTable.FindString(540);
                break;

            case CompetitorType.ResultPredictionType:
                BottomIcon.gameObject.SetActive(true);
                FinishLabel.text = CommonData.Instance.uiContentTable.FindString(539);
                BottomBg.transform.localScale = NameBgSize[1];

                // A left pivot moved 55 units left lines the name up beside the bottom icon that
                // this type shows.
                CName.pivot = UIWidget.Pivot.BottomLeft;
                CName.gameObject.transform.localPosition = new Vector3(-55.0f, -267.0f, -5.0f);

                break;

            case CompetitorType.IdolPredictionType:

                break;
        }
    }


    /// <summary>
    /// Each upper bound is exclusive. For example, 1500 fails the first two tests and gets the
    /// third sprite, 3000 gets the fifth, and any negative value gets the first. The method only
    /// changes the sprite and does not activate State.
    /// </summary>
    public void setCompetitorState(int supValue)
    {
        if (supValue < 500)
        {
            State.GetComponent<UISprite>().spriteName = "F4_p26_1";
        }
        else if (supValue >= 500 && supValue < 1000)
        {
            State.GetComponent<UISprite>().spriteName = "F4_p26_2";
        }
        else if (supValue >= 1000 && supValue < 2000)
        {
            State.GetComponent<UISprite>().spriteName = "F4_p26_3";
        }
        else if (supValue >= 2000 && supValue < 3000)
        {
            State.GetComponent<UISprite>().spriteName = "F4_p26_4";
        }
        else if (supValue >= 3000)
        {
            State.GetComponent<UISprite>().spriteName = "F4_p26_5";
        }
    }


    public void IdolPicEnable(bool enable)
    {
        // The UIButtonMessage component is looked up again on every call, so the object must carry
        // one whenever this runs.
        btnMsg = this.gameObject.GetComponent<UIButtonMessage>();

        btnMsg.enabled = enable;
    }
}
