/*
 * Drives the give-gift panel's effects: a total bar whose clip range grows with a count, particles
 * that fly from a gift slot to the head icon, and a plate that can close itself after a delay.
 * playGiveParticle starts the flight, and after Ptime seconds playHeadIconParticle fires
 * OnPlayHeadIconAni and spawns a second particle under a holder on the manager's particle camera.
 * Those holders come from ReAddParticleObj and are destroyed by Hide, so ReAddParticleObj must run
 * before gifts are given.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiveGiftPagePanel : MonoBehaviour
{
	public Animation m_Animation;
	public GameObject Contents;
	public GameObject Marquee;
	public UITexture Icon;
	public UILabel Name;
	public GameObject RankObj;
	public UISprite TopRankIcon;
	public UISprite[] RankNumIcon;
	public UILabel TotalValue;
	public UIPanel TotalBarPanel;
	public UISprite TotalBar;
	public UIGrid GiftItemGrid;
	public List<GiftItem> giftItem;
	public GameObject RafflePanel;
	public UILabel RaffleNum;
	public UIButtonMessage RaffleBtn;
	public UIButtonMessage RankBtn;
	public UIPageManager manager;
	public GameObject plate;
	public GameObject ParticleGiftBoxRef;
	public GameObject particleGiftBox;
	public GameObject RaffleObj;
	public GameObject[] GiveGiftParticleRef;
	private GameObject[] GiveGiftParticleObj = new GameObject[2];
	/// <summary>
	/// Start positions of the flying particle, indexed by gift ID minus one.
	/// </summary>
	private Vector3[] ParticleSPos = new Vector3[]{new Vector3(590,285,0),new Vector3(590,-280,0),new Vector3(590,-865,0),new Vector3(590,-1450,0)};
	private Vector3[] RankSParticlePos = new Vector3[]{new Vector3(.7f,-.7f,0),new Vector3(.7f,-1.2f,0),new Vector3(.7f,-1.8f,0),new Vector3(.7f,-2.3f,0)};
	private Vector3[] RankEParticlePos = new Vector3[]{new Vector3(-.15f,-.7f,0),new Vector3(-.15f,-1.2f,0),new Vector3(-.15f,-1.8f,0),new Vector3(-.15f,-2.3f,0)};
	private Vector3 ParticleHeadIconPos = new Vector3(-705,855,0);
	private Vector4 BarStartPos = new Vector4(-440,200,550,60);
	private Vector4 BarEndPos = new Vector4 (70,220,550,60);
	private int MaxBarValue = 400;
	public float Ptime = 0.8f;
	public float P2time = 0.5f;
	public delegate void PlayHeadIconAni();	    public PlayHeadIconAni OnPlayHeadIconAni;

	public delegate void OnTeachClick();		public OnTeachClick TeachClick;

	public bool IsShowSpacial = false;
	void OnEnable()
	{
		plate.SetActive(false);
		// Each enable resets the bar range; the start y here (220) replaces the field's initial
		// 200.
		BarStartPos = new Vector4 (-440,220,550,60);
		BarEndPos = new Vector4 (70,220,550,60);
	}

	public void ReAddParticleObj()
	{
		// A temporary empty object serves as the template for the two new holders and is destroyed
		// afterwards; the old holders are destroyed first.
		GameObject na = new GameObject();
		GameObject.DestroyImmediate(GiveGiftParticleObj[0]);
		GameObject.DestroyImmediate(GiveGiftParticleObj[1]);
		GiveGiftParticleObj[0] = NGUITools.AddChild(manager.ParticleCamera,na);
		GiveGiftParticleObj[1] = NGUITools.AddChild(manager.ParticleCamera,na);
		GameObject.DestroyImmediate(na);
	}

	public void SetToTalBarLength(int count)
	{
		Vector4 EndPos = BarStartPos;
		// Only x moves, by the count's remainder over MaxBarValue: count 500 gives 100/400 = 0.25
		// of the 510 span, so x = -440 + 127.5 = -312.5, and count 400 wraps to an empty bar.
		EndPos.x = BarStartPos.x + (((float)(count%MaxBarValue)) /((float)MaxBarValue)) * (BarEndPos.x-BarStartPos.x);
		TotalBarPanel.clipRange = EndPos;
	}

	public void playGiveParticle(int GiftID)
	{
		//Play GiveGift Particle 1
		GameObject tempGo = null;
		tempGo = NGUITools.AddChild(gameObject,GiveGiftParticleRef[0]);
		// IDs 1 to 4 tween from the matching slot to the head icon over Ptime and self-destroy
		// then; other IDs keep the prefab's tween settings, yet the head icon step is still
		// scheduled.
		switch(GiftID)
		{
		case 1:
			tempGo.GetComponent<TweenPosition>().from = ParticleSPos[0];
			tempGo.GetComponent<TweenPosition>().to = ParticleHeadIconPos;
			tempGo.GetComponent<TweenPosition>().duration = Ptime;
			tempGo.GetComponent<SelfDestroy>().timeToDestroy = Ptime;
			break;
		case 2:
			tempGo.GetComponent<TweenPosition>().from = ParticleSPos[1];
			tempGo.GetComponent<TweenPosition>().to = ParticleHeadIconPos;
			tempGo.GetComponent<TweenPosition>().duration = Ptime;
			tempGo.GetComponent<SelfDestroy>().timeToDestroy = Ptime;
			break;
		case 3:
			tempGo.GetComponent<TweenPosition>().from = ParticleSPos[2];
			tempGo.GetComponent<TweenPosition>().to = ParticleHeadIconPos;
			tempGo.GetComponent<TweenPosition>().duration = Ptime;
			tempGo.GetComponent<SelfDestroy>().timeToDestroy = Ptime;
			break;
		case 4:
			tempGo.GetComponent<TweenPosition>().from = ParticleSPos[3];
			tempGo.GetComponent<TweenPosition>().to = ParticleHeadIconPos;
			tempGo.GetComponent<TweenPosition>().duration = Ptime;
			tempGo.GetComponent<SelfDestroy>().timeToDestroy = Ptime;
			break;
		default:
			break;
		}

		Invoke("playHeadIconParticle",Ptime);
	}

	void playHeadIconParticle()
	{
		// IsShowSpacial is read when the delayed call runs, not when the gift was given.
		if(gameObject!=null && !IsShowSpacial)
		{
			if(OnPlayHeadIconAni!=null)
			{
				OnPlayHeadIconAni();
			}

			GameObject tempGo = NGUITools.AddChild(GiveGiftParticleObj[1],GiveGiftParticleRef[1]);
			tempGo.GetComponent<TweenPosition>().enabled = false;
			tempGo.GetComponent<SelfDestroy>().timeToDestroy = P2time;
		}
	}

	public void OpenPlate(int openTime,bool useClose)
	{
		plate.SetActive(true);
		// openTime is in seconds; without useClose nothing here hides the plate again until the
		// next OnEnable.
		if(useClose)
		{
			Invoke("ClosePlate",openTime);
		}
	}

	void ClosePlate()
	{
		plate.SetActive(false);
	}

	public void Hide()
	{
		GameObject.DestroyImmediate(GiveGiftParticleObj[0]);
		GameObject.DestroyImmediate(GiveGiftParticleObj[1]);
	}

	public void TeachingShowGiftInfoBox()
	{
		if(TeachClick!=null){TeachClick();}
	}
}
