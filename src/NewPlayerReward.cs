/*
 * Shows the new-player reward pop-up. On OK it reads the idol chosen at first selection from
 * PlayerPrefs and maps it to an item ID through game settings. It grants that item's attribute and
 * card, and stores the item's name as the desktop picture name. Then it plays the shrink tween
 * and, 0.3 s later, calls OnOkBtnClick and destroys itself.
 */
using UnityEngine;
using System;
using Game;

public class NewPlayerReward : MonoBehaviour
{

    public delegate void OkBtnClick();
    public OkBtnClick OnOkBtnClick = null;
    public GameObject OKBtn;
    public GameObject TweenObj;
    public UISprite m_NewPlayerTeachSprite;

    void Start()
    {
        GameAudioManager.PlaySound("Sound/SE/Get", false);
    }

    void Update()
    {

    }

    void OnOKClick()
    {
        JSONObject EventID2ItemId = CommonData.Instance.GameSettings.Get("PlayerInitialPicture");
        // A missing key gives idol 0, so the lookup below uses field "0".
        int IdolID = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", 0);
        // Convert.ToInt32 throws on a non-numeric string, which stops the grant before anything is
        // added.
        int ItemId = Convert.ToInt32(EventID2ItemId.GetField(IdolID.ToString()).str);
        GameApp.Instance.SelfData.AddPlayerAttrByItemId (ItemId, 1);
        GameApp.Instance.SelfData.AddCard(ItemId.ToString(), 1);           
        string name = CommonData.Instance.GiftListTable.Get_ItemName(ItemId);       
        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "PlayerDesktopPictureName", name);
        GameAudioManager.PlaySound("Sound/SE/Show");
        TweenObj.GetComponent<TweenScale>().Play(false);
        // The delay lets the reversed scale tween play before the object is destroyed.
        Invoke("SelfDestroy", 0.3f);
        
    }

    void SelfDestroy()
    {
        // The callback runs before the destroy, so it can still use this object.
        if (OnOkBtnClick != null)
        {
            OnOkBtnClick();
        }
        DestroyImmediate(this.gameObject);
    }

}
