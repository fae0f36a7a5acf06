/*
 * Shows the outcome of a gift: either a plain result box that destroys itself after three seconds,
 * or a timed special sequence with particles, a voiced fan-rank line and sliding info boxes.
 * ShowResultInfoBox picks the path, and Invoke schedules each later step. IsSpecialType and
 * ShowCloseEnable gate the self-close and the manual close. SetFansInfo must fill the fan-rank
 * text before the sequence shows it.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class GiveGiftResultBox : MonoBehaviour
{
	public string IdolName;
	public int	 IdolID;
	public UITexture IdolPic;
	public GameObject GiveGiftShow;
	public UILabel ResultInfo;
	public UILabel SpecialResultInfo;
	public UILabel FansRankInfo;

	public GameObject PlayBtn;
	public GameObject ResultInfoBox;
	public GameObject SpecialResultInfoBox;
	public GameObject FansRankInfoBox;
	public GameObject ResultInfoBoxBg;
	public infoType ShowType = infoType.NULL;
	public enum infoType {NULL,Normal,BarMax,RankUp}
	public delegate void InfoBoxCloseCallBack();

	public GameObject Plate;
	public GameObject idolPlate;
	public GameObject ParticleRankUp;
	public GameObject ParticleFocus;
	public bool IsSpecialType = false;
	public bool ShowCloseEnable = true;
	List<Color> InfoBgColor;
	Vector3 NormalPos;
	Vector3 SSpacialPos;
	Vector3 ESpacialPos;
	Vector3 SFansRankInfoPos;
	Vector3 EFansRankInfoPos;

	public UILabel RankName;
	public UILabel RankValue;

	public delegate int GetVoiceID();		public GetVoiceID OnGetVoiceID;

	public infoType nowType;
	public InfoBoxCloseCallBack OnInfoBoxCloseCallBack;

	public delegate void NewPlayerTeaching();
	public NewPlayerTeaching OnNewPlayerTeaching;
	/// <summary>
	/// Sets slide positions: the special box enters from the right and the fan-rank box from the
	/// left, both ending at x 0.
	/// </summary>
	void Awake()
	{
		ParticleFocus.SetActive(false);
		ParticleRankUp.SetActive(false);
		nowType = infoType.NULL;
		IsSpecialType = false;
		ShowCloseEnable = true;

		NormalPos = new Vector3(0,0,-15);
		SSpacialPos = new Vector3(825,0,-15);
		ESpacialPos = new Vector3(0,0,-15);

		SFansRankInfoPos = new Vector3(-825,-255,-15);
		EFansRankInfoPos = new Vector3(0,-255,-15);
		idolPlate.SetActive(false);
	}



	public void SetIdolPic(string idolName)
	{


		// Loads the picture through the DownloadAgent on this same object and scales the texture
		// to 720 by 1280.
		gameObject.GetComponent<DownloadAgent>().DownloadWithTexture(
			IdolPic, idolName, null, null, WebAsync.DType.Png,"GiveGiftResultBox");

		IdolPic.transform.localScale = new Vector3(720,1280,0);



	}

	public void ShowResultInfoBox(infoType type,int clickID)
	{
		// Only a Normal result while no type is set takes the plain path; a second Normal after
		// that, or any other type, runs the special sequence.
		if(type == infoType.Normal && nowType == infoType.NULL)
		{
			GiveGiftShow.SetActive(false);
			ResultInfoBox.SetActive(true);
			SpecialResultInfoBox.SetActive(false);
			FansRankInfoBox.SetActive(false);
			SelfClose(3);
			nowType = infoType.Normal;
		}
		else
		{
			// RankUp, once reached, is kept, so a later call cannot swap the rank-up particle for
			// the focus one.
			if(nowType!=infoType.RankUp)
			{
				nowType = type;
			}
			ShowParticle();
			GiveGiftShow.SetActive(false);
			SpecialResultInfoBox.SetActive(false);
			FansRankInfoBox.SetActive(false);
			ResultInfoBox.SetActive(false);
			// Marking the box special stops a pending OnSelfClose from destroying it, and closing
			// stays blocked until ChangeShowClose runs at 3 s. Timeline: GiveGiftShow appears at
			// 2.1 s, then the fan-rank and special boxes slide in at 2.4 s.
			IsSpecialType = true;
			ShowCloseEnable = false;
			SpecialResultInfo.text = ResultInfo.text;
			Invoke("ChangeShowClose",3);
			Invoke("ShowSpecialInfo",2.1f);
		}
	}

	public void SelfClose(float time)
	{
		Invoke("OnSelfClose",time);
	}

	void OnSelfClose()
	{
		// Skips destruction if the box turned special after the timer started.
		if(!IsSpecialType)
		{
			DestroyImmediate(gameObject);
			nowType = infoType.NULL;
		}
	}

	void ShowParticle()
	{
		if(nowType == infoType.RankUp)
		{
			ParticleFocus.SetActive(false);
			ParticleRankUp.SetActive(true);
		}
		else{ParticleFocus.SetActive(true);}
	}

	void ShowSpecialInfo()
	{
		GiveGiftShow.SetActive(true);
		Invoke("ShowFansRankInfo",0.3f);
		Invoke("ShowSpecialResultInfo",0.3f);
	}

	public void SetFansInfo(WebMsg msg)
	{
		// The message must be a GetIdolSupportInfo, or the cast throws.
		Game.GetIdolSupportInfo gcInfo = (Game.GetIdolSupportInfo)msg;
		bool getMyRank = false;
		// Text 168 has its <title>, <boy> and <rank> markers filled; if several entries match this
		// idol the last one wins, and a rank of 0 is shown as 50000.
		foreach(var idolInfo in gcInfo.m_IdolSupportInfoList)
		{
			if(idolInfo.IdolID == IdolID)
			{
				string tempFanTitle = CommonData.Instance.FansTitleTable.GetFansTitle(idolInfo.SupportValue);
					FansRankInfo.text = CommonData.Instance.uiContentTable.FindString(168);
					FansRankInfo.text = FansRankInfo.text.Replace("<title>",tempFanTitle);
					FansRankInfo.text = FansRankInfo.text.Replace("<boy>",IdolName);
					if(idolInfo.SupportRank != 0)
					{
						FansRankInfo.text = FansRankInfo.text.Replace("<rank>",idolInfo.SupportRank.ToString());
						
					}
					else
					{
						FansRankInfo.text = FansRankInfo.text.Replace("<rank>",50000.ToString());
					}
				
				getMyRank = true;
			}
		}
		// With no entry for this idol, the title for support value 0 and rank 50000 are used.
		if(getMyRank == false)
		{
			string tempFanTitle = CommonData.Instance.FansTitleTable.GetFansTitle(0);
			FansRankInfo.text = CommonData.Instance.uiContentTable.FindString(168);
			FansRankInfo.text = FansRankInfo.text.Replace("<title>",tempFanTitle);
			FansRankInfo.text = FansRankInfo.text.Replace("<boy>",IdolName);
			FansRankInfo.text = FansRankInfo.text.Replace("<rank>",50000.ToString());
		}
		// Kept hidden until ShowFansRankInfo slides it in.
		FansRankInfoBox.SetActive(false);
	}
	
	void ShowFansRankInfo()
	{
		FansRankInfoBox.SetActive(true);
		{
			AudioClip clip;
			int randValuew = 1;
			if(OnGetVoiceID!=null){randValuew = OnGetVoiceID();}
			// The voice key joins ID and number, e.g. IdolID 12 and voice 3 give "12-Thank03";
			// without OnGetVoiceID the number is 1, and a missing clip plays nothing.
			if(DownLoadManager.Instance.VoiceDic.TryGetValue(IdolID+"-Thank0"+randValuew,out clip))
			{
				CDaemon<BundleAudioManager>.Instance.PlayMusic(clip, false);
			}
		}
		FansRankInfoBox.GetComponent<TweenPosition>().from = SFansRankInfoPos;
		FansRankInfoBox.GetComponent<TweenPosition>().to = EFansRankInfoPos;
		// Reset before Play so the slide restarts from the start position each time.
		FansRankInfoBox.GetComponent<TweenPosition>().Reset();
		FansRankInfoBox.GetComponent<TweenPosition>().Play(true);
	}
	
	void ShowSpecialResultInfo()
	{
		SpecialResultInfoBox.SetActive(true);
		SpecialResultInfoBox.GetComponent<TweenPosition>().from = SSpacialPos;
		SpecialResultInfoBox.GetComponent<TweenPosition>().to = ESpacialPos;
		SpecialResultInfoBox.GetComponent<TweenPosition>().Reset();
		SpecialResultInfoBox.GetComponent<TweenPosition>().Play(true);
		idolPlate.SetActive(true);
		idolPlate.GetComponent<TweenAlpha> ().Reset();
		idolPlate.GetComponent<TweenAlpha> ().Play(true);
	}

	void ChangeShowClose()
	{
		ShowCloseEnable = true;
	}

	public void CloseInfoBox()
	{
		// Ignored while the special sequence blocks closing. The new-player callback runs before
		// destruction, and the close callback runs after DestroyImmediate in the same call.
		if(ShowCloseEnable)
		{
			if(GameApp.Instance.SelfData.IsNewPlayer && OnNewPlayerTeaching!=null){OnNewPlayerTeaching();}
			GameAudioManager.PlaySound("Sound/SE/Click07");

			DestroyImmediate(gameObject);
			nowType = infoType.NULL;
			if(OnInfoBoxCloseCallBack!=null){
				OnInfoBoxCloseCallBack();
			}
			
		}
	}
}
