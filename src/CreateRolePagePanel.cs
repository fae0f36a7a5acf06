/*
 * Unity component for a role-creation page. On Awake it hides the plate, sets two tween offsets
 * and builds the icon name list from five built-in names plus a photo name saved for the current
 * account in PlayerPrefs. The two move methods share one TweenPosition on ContentInfo, aiming it
 * from the origin to an offset or back, then restarting it.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class CreateRolePagePanel : MonoBehaviour {
    public UITexture HeadIcon;
    public GameObject ContentInfo;
    public GameObject InfoBg;
    public picket IOSPicket;
    public UIInput InputName;
    public UILabel Name;
    public UILabel Birth;
    public UILabel Blood;
    public UIButtonMessage Dice;
    public UIButtonMessage LArrow;
    public UIButtonMessage RArrow;
    public UIButtonMessage UpDatePhotoBtn;
    public UIButtonMessage BirthBtn;
    public UIButtonMessage BloodBtn;
    public UIButtonMessage OKBtn;
    public List<string> iconName;
    public List<string> FirstName;
    public List<string> SecondName;
    public List<string> LastName;
    public delegate void DragCancel();
    public delegate void plateFunc(bool b);
    public GameObject Plate;
    public GameObject TipLabel;
    public int photoIdx;
    public bool IsGetPhoto;
    private Vector3 birthBoxTweenPos;
    private Vector3 bloodBoxTweenPos;
    public GameObject DragPanel;
    public DragCancel OnDragCancel;
    public GameObject BackBtn;

    void Awake()
    {
        Plate.SetActive(false);
        // The birth offset equals the origin, so BirthBoxMove tweens between identical points,
        // while the blood offset shifts content up by 100 units.
        birthBoxTweenPos = new Vector3(0f, 0f, 0f);
        bloodBoxTweenPos = new Vector3(0f, 100f, 0f);
        photoIdx = 0;
        iconName = new List<string>();
        iconName.Add("PlayerIcon01");
        iconName.Add("PlayerIcon02");
        iconName.Add("PlayerIcon03");
        iconName.Add("PlayerIcon04");
        iconName.Add("PlayerIcon05");
        // The key joins the account ID with "UserSavePhoto", so each account keeps its own saved
        // photo name; when present it becomes the sixth entry, index 5.
        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "UserSavePhoto")) 
        {
            iconName.Add(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "UserSavePhoto"));
        }
    }


    public void BirthBoxMove(bool enable)
    {
        if(enable)
        {
            ContentInfo.GetComponent<TweenPosition>().from = new Vector3(0f, 0f, 0f);
            ContentInfo.GetComponent<TweenPosition>().to = birthBoxTweenPos;
        }
        else
        {
            ContentInfo.GetComponent<TweenPosition>().from = birthBoxTweenPos;
            ContentInfo.GetComponent<TweenPosition>().to = new Vector3(0f, 0f, 0f);
        }
        // Reset rewinds the tween so it starts at the newly set from value rather than resuming a
        // previous run.
        ContentInfo.GetComponent<TweenPosition>().Reset();
        ContentInfo.GetComponent<TweenPosition>().Play(true);
    }


    /// <summary>
    /// With enable true the content moves from (0,0,0) to (0,100,0); with false it returns from
    /// (0,100,0) to the origin.
    /// </summary>
    public void BloodBoxMove(bool enable)
    {
        if (enable)
        {
            ContentInfo.GetComponent<TweenPosition>().from = new Vector3(0f, 0f, 0f);
            ContentInfo.GetComponent<TweenPosition>().to = bloodBoxTweenPos;
        }
        else
        {
            ContentInfo.GetComponent<TweenPosition>().from = bloodBoxTweenPos;
            ContentInfo.GetComponent<TweenPosition>().to = new Vector3(0f, 0f, 0f);
        }
        ContentInfo.GetComponent<TweenPosition>().Reset();
        ContentInfo.GetComponent<TweenPosition>().Play(true);
    }

}
