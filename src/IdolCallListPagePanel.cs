/*
 * Holds the page's widget references and forwards each UI event to a delegate that the owning page
 * assigns, doing nothing while that delegate is unset.
 */
using UnityEngine;

public class IdolCallListPagePanel : MonoBehaviour
{
    /// <summary>
    /// One delegate type per event; the check event passes the checkbox's new state, and the click
    /// event passes the clicked item.
    /// </summary>
    public delegate void backBtnClick();
    public delegate void checkBtnClick(GameObject btn);
    public delegate void checkBtnCheck(bool Checked);
    public delegate void addVoiceBtnClick();
    public delegate void tipBtnClick();

    public GameObject Contents;
    public UILabel TopLabel;
    public UILabel CallPeopleNumber;
    public UIGrid CallList;

    public backBtnClick OnBackBtnClick;
    public checkBtnClick OnCheckBtnClick;
    public checkBtnCheck OnCheckBtnCheck;
    public addVoiceBtnClick OnAddVoiceBtnClick;
    public tipBtnClick OnTipBtnClick;

    /// <summary>
    /// Public, unlike the other forwarders, which are private and so can only be reached through
    /// Unity's name-based messaging, such as the message targets set on each list item.
    /// </summary>
    public void BackBtnClick()
    {
        if (OnBackBtnClick != null)
        {
            OnBackBtnClick();
        }
    }

    void CheckBtnClick(GameObject btn)
    {
        if (OnCheckBtnClick != null)
        {
            OnCheckBtnClick(btn);
        }
    }

    void CheckBtnCheck(bool Checked)
    {
        if (OnCheckBtnCheck != null)
        {
            OnCheckBtnCheck(Checked);
        }
    }

    void AddVoiceBtnClick()
    {
        if (OnAddVoiceBtnClick != null)
        {
            OnAddVoiceBtnClick();
        }
    }

    void TipBtnClick()
    {
        if (OnTipBtnClick != null)
        {
            OnTipBtnClick();
        }
    }
}
