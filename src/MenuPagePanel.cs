/*
 * Holds the menu panel's scene references and one delegate slot for each menu button. Each public
 * click method forwards to its delegate only when MenuPage has assigned one, so an unbound button
 * does nothing. On Start it picks between the Lottery and LotteryAndRoulette layouts from the
 * platform and player flags. It also unloads unused assets and shows Plate for one second. The
 * one-element particle array is shared with MenuPage, which fills slot 0; ClearParticle empties
 * it.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;

public class MenuPagePanel : MonoBehaviour 
{
    public Animation m_Animation;
	public GameObject Contents;
	public GameObject Plate;
	public GameObject MenuWebsiteBarGrid;//MenuWebSiteBar
	public GameObject DefultWebSiteBar;//Default MenuWebSiteBar
    public GameObject PagePoint;
    public GameObject Lottery;
    public GameObject LotteryAndRoulette;
	public UIDraggablePanel DragPanel;
    public MenuActivity MenuActivityScript;
    //Delegate declare
    public delegate void MenuBtnClick();
	public MenuBtnClick OnAddSilverBtnClick = null;
	public MenuBtnClick OnAddGoldBtnClick = null;
	public MenuBtnClick OnRankBtnClick = null;
	public MenuBtnClick OnTalkBtnClick = null;
	public MenuBtnClick OnVoteBtnClick = null;
	public MenuBtnClick OnAttentionBtnClick = null;
	public MenuBtnClick OnStoreBtnClick = null;
	public MenuBtnClick OnAcceptGiftBtnClick = null;
    public MenuBtnClick OnNewMainPageBtnClick = null;
    public MenuBtnClick OnBattlePageBtnClick = null;
    public MenuBtnClick OnCallBtnClick = null;
    public MenuBtnClick OnOtherBtnClick = null;
    public MenuBtnClick OnSpecialStoreClick = null;
    public MenuBtnClick OnSpecialBattleClick = null;
    public MenuBtnClick OnRouletteBtnClick = null;
    public MenuBtnClick OnDragLeftClick = null;
    public MenuBtnClick OnDragRightClick = null;

    public GameObject[] ActivityPoint;
    public GameObject[] ParticleRef;
    /// <summary>
    /// A single slot: MenuPage.SetParticle fills index 0, ClearParticle nulls it, and MenuPage.Show
    /// checks it for null.
    /// </summary>
    public GameObject[] ParticleObj = new GameObject[1];
    /// <summary>
    /// MenuPage hides entries 1 and 2 and shifts the rest up when no SpecialScore activity exists.
    /// </summary>
    public List<GameObject> ItemList;
    /// <summary>
    /// Created by MenuPage.AddMarquee under Contents and destroyed by MenuPage.Hide.
    /// </summary>
    public GameObject Marquee;

    //首頁背景
    public Material MenuheadingBarRef;
    public Texture2D MenuheadingBarDefultPic;

    void Start () 
	{
        // Lottery alone shows only on iPhone without the "IOSRoulette" flag or on Android without
        // "AndroidRoulette". Any other platform, including the editor, gets LotteryAndRoulette.
        if((Application.platform == RuntimePlatform.IPhonePlayer && !GameApp.Instance.SelfData.Flags.Contains("IOSRoulette")) ||
            (Application.platform == RuntimePlatform.Android && !GameApp.Instance.SelfData.Flags.Contains("AndroidRoulette")))
        {
            Lottery.SetActive(true);
            LotteryAndRoulette.SetActive(false);
        }
        else
        {
            Lottery.SetActive(false);
            LotteryAndRoulette.SetActive(true);
        }
        Resources.UnloadUnusedAssets();
        Plate.SetActive (true);
        // ClosePlate is called by name after one second, so it must keep that name.
        Invoke("ClosePlate", 1.0f);
	}

    void ClosePlate()
    {
        Plate.SetActive(false);
    }


    void Update () 
	{

	}

	public void AddSilverBtnClick()
	{
		if (OnAddSilverBtnClick != null) 
		{
			OnAddSilverBtnClick ();
		}
    }

	public void AddGoldBtnClick()
	{
		if (OnAddGoldBtnClick != null) 
		{
			OnAddGoldBtnClick ();
		}
    }

	public void RankBtnClick()
	{
		if (OnRankBtnClick != null) 
		{
            // While the gather tutorial is active, its flag is cleared and lockAction set before
            // the callback runs. Both branches call OnRankBtnClick exactly once.
            if (TeachScript.teachScript.useGatherTeach == true) 
            {
                    TeachScript.teachScript.useGatherTeach = false;
                TeachScript.teachScript.lockAction = true;

                OnRankBtnClick ();
                } 
            else 
            {
                OnRankBtnClick ();
            }
        }
    }

    public void DragLeftClick()
    {
        if (OnDragLeftClick != null)
        {
            OnDragLeftClick();
        }
        // The log is written even when no delegate is bound.
        Debug.Log("OnDrageLeftClick");
    }

    public void DragRightClick()
    {
        if (OnDragRightClick != null)
        {
            OnDragRightClick(); 
        }
        Debug.Log("OnDrageRightClick");
    }

	public void TalkBtnClick()
	{
		if (OnTalkBtnClick != null) 
		{
			OnTalkBtnClick ();
		}
	}

	public void VoteBtnClick()
	{
		if (OnVoteBtnClick != null) 
		{
			OnVoteBtnClick ();
		}
	}

	public void AttentionBtnClick()
	{
		if (OnAttentionBtnClick != null) 
		{
			OnAttentionBtnClick ();
		}
	}

	public void StoreBtnClick()
	{
		if (OnStoreBtnClick != null) 
		{
			OnStoreBtnClick ();
		}
	}

	public void AcceptGiftBtnClick()
	{
		if (OnAcceptGiftBtnClick != null) 
		{
			OnAcceptGiftBtnClick ();
		}
	}

    public void BattlePageBtnClick()
    {
        if (OnBattlePageBtnClick != null)
        {
            OnBattlePageBtnClick();
        }
    }

    public void NewMainPageBtnClick()
    {
        if (OnNewMainPageBtnClick != null)
        {
            OnNewMainPageBtnClick();
        }
    }

    public void CallBtnClick()
    {
        if (OnCallBtnClick != null)
        {
            OnCallBtnClick();
        }
    }

    public void RouletteBtnClick()
    {
        if(OnRouletteBtnClick != null)
        {
            OnRouletteBtnClick();
        }
    }

    public void OtherBtnClick()
    {
        if (OnOtherBtnClick != null)
        {
            OnOtherBtnClick();
        }
    }

    /// <summary>
    /// Forwards to OnSpecialStoreClick, which MenuPage binds to its special score page handler.
    /// </summary>
    public void SpecialScoreBtnClick()
    {
        if (OnSpecialStoreClick != null)
        {
            OnSpecialStoreClick();
        }
    }

    public void SpecialBattleBtnClick()
    {
        if (OnSpecialBattleClick != null)
        {
            OnSpecialBattleClick();
        }
    }

    public void ClearParticle()
    {
        // Nulling the slot after DestroyImmediate lets MenuPage.Show detect the missing particle
        // and recreate it.
        DestroyImmediate(ParticleObj[0]);
        ParticleObj[0] = null;
    }
}
