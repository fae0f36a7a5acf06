/*
 * Runs a support panel's timed visuals from Update. Every 0.1 s the two support bars get a random
 * change in length, and the particle marker follows the split between them. While StateLine has
 * any fill, the clip window of the state bar shrinks back toward its start. Once ClipPos.x reaches
 * EndClipPos.x, a fever phase of about five seconds begins: it plays sounds, opens the door
 * animation, and fires OnChangeSmallPeopleState and OnShowFeverParticle. When the countdown ends,
 * the bar, the flags and the door reset. Start must run first, because it adds the "open" and
 * "close" clips that the fever steps play.
 */
using UnityEngine;

public class ButtonSupportPagePanel : MonoBehaviour
{
	public GameObject Contents;
	public GameObject  GiftBtnObj;
	public UITexture PPic;
	public UITexture OPic;
	public GameObject PSupportLine;
	public GameObject OSupportLine;
	public UILabel PSupportValue;
	public UILabel OSupportValue;
	public UILabel PName;
	public UILabel OName;
	public GameObject SupportBtn;
	public GameObject State;
	public UIPanel StateLinePanel;
	public UISprite StateLine;
	public GameObject SupportArrowIcon;
	public GameObject SupportParent;
	/// <summary>
	/// Divisor for each shrink step of the clip window, unrelated to the sprite's own fillAmount;
	/// with 20 and a span of 552 (-18 - -570), one step at rate 0.2 is 5.52.
	/// </summary>
	public float FillAmount;
	public Vector4 StartClipPos;
	public Vector4 EndClipPos;
	public Vector4 FeverEndClipPos;
	public Vector4 ClipPos;
	public float tempTime;
	public bool feverTime;
	public GameObject UICheckMessagebox;
	public GameObject FeverShow;
	public GameObject FeverShowRoom;
	public GameObject FeverShowSmoke;
	public GameObject FeverShowObj;
	public GameObject FeverShowRoomObj;
	public GameObject FeverShowSmokeObj;
	/// <summary>
	/// Drops by 0.1 on each 0.1 s fever tick, so the fever lasts about 50 ticks, or five seconds.
	/// </summary>
	private float feverTimeCountdown = 5.0f;
	/// <summary>
	/// Stays true between fevers, so the sounds, tween, door and callbacks fire only on the first
	/// tick of each fever.
	/// </summary>
	private bool playFeverMusic = true;
	public AudioSource FeverSound;
	public AudioSource FeverCountDownSound;
	public AudioSource DoorCloseSound;
	public delegate void ShowFeverParticle();
	public ShowFeverParticle OnShowFeverParticle;
	public float ResetSupportLengthTime;
	public GameObject ParticleSmallPeopleRef;
	public GameObject ParticleFeverSmallPeopleRef;
	public GameObject ParticleLinePeopleRef;
	public GameObject ParticleBtnPeopleRef;
	public GameObject ParticlePSPeople;
	public GameObject ParticleOSPeople;
	public GameObject ParticleLine;
	public GameObject ParticleBtn;
	/// <summary>
	/// The x scales of PSupportLine and OSupportLine are set to add up to this value.
	/// </summary>
	public float TotalSupportLength = 765f;
	public float ParticleLineRange = 1.965f;
	public float ParticleLineBaseOffset = -1.12f;
	public delegate void ChangeSmallPeopleState(bool enable);
	public ChangeSmallPeopleState OnChangeSmallPeopleState;
	public AnimationClip[] ButtonSupportPageDoorAni;
	
	void Start()
	{
		feverTime = false;
		FillAmount = 20f;
		// The start and end clip ranges differ only in x, so only ClipPos.x moves along the bar.
		StartClipPos = new Vector4(-570, -555, 700, 175);
		EndClipPos = new Vector4(-18, -555, 700, 175);
		FeverEndClipPos = new Vector4(-18, -691, 700, 175);
		ClipPos = new Vector4(-570, -555, 700, 175);
		tempTime = 0f;
		StateLinePanel.gameObject.GetComponent<TweenAlpha>().enabled = false;

		PSupportLine.transform.localPosition = new Vector3(-360, 222, 0);
		OSupportLine.transform.localPosition = new Vector3(360, 222, 0);
		
		
		// Both door clips are registered under the names that Update plays, so
		// ButtonSupportPageDoorAni needs at least two entries.
		if (gameObject.animation == null)
			gameObject.AddComponent<Animation>();

		gameObject.animation.AddClip(ButtonSupportPageDoorAni[0],"open");
		gameObject.animation.AddClip(ButtonSupportPageDoorAni[1],"close");
	}

	void Update()
	{		
		tempTime += Time.deltaTime;
		// Separate timer for the bar jitter, independent of tempTime.
		ResetSupportLengthTime += Time.deltaTime;

		if(ResetSupportLengthTime > 0.1f)
		{
			Vector3 temp = PSupportLine.transform.localScale;
			// Random.Range with ints excludes 60, and the integer division truncates, so each
			// change is a whole step from -6 to 5.
			temp.x += Random.Range(-60, 60) / 10;			
			
			// With 765 the clamp keeps the P bar between 344.25 and 420.75.
			if(temp.x > TotalSupportLength * 0.55f)
				temp.x = TotalSupportLength * 0.55f;
			
			if(temp.x < TotalSupportLength * 0.45f)
				temp.x = TotalSupportLength * 0.45f;
			
			PSupportLine.transform.localScale = temp;
			PSupportLine.transform.localPosition = new Vector3(-360, 222, 0);

			temp = OSupportLine.transform.localScale;
			// The O bar takes the remainder, so the two always total TotalSupportLength.
			temp.x = (TotalSupportLength - PSupportLine.transform.localScale.x);
			OSupportLine.transform.localScale = temp;

			OSupportLine.transform.localPosition = new Vector3(360, 222, 0);
			
			ResetSupportLengthTime = 0f;
			
			
			temp = ParticleLine.transform.localPosition;
			// Example: a P scale of 382.5 gives X = 0.5, so the particle x is 0.5 * 1.965 - 1.12 =
			// -0.1375.
			float X = PSupportLine.transform.localScale.x / (float)TotalSupportLength;
			temp.x = X * ParticleLineRange + ParticleLineBaseOffset;
			ParticleLine.transform.localPosition = temp;
		}


		// Both the shrink and the fever steps run only while the state sprite has some fill.
		if (StateLine.GetComponent<UISprite>().fillAmount > 0)
		{
			// This method only lowers ClipPos.x, so crossing EndClipPos.x is what switches into
			// fever.
			if(ClipPos.x >= EndClipPos.x)
				feverTime = true;

			if (tempTime > 0.1f)
			{
				if (!feverTime)
				{
					// A player with gold coins loses 5.52 per tick; one without loses three times
					// as much, 16.56.
					if(Game.GameApp.Instance.SelfData.GoldCoin > 0)
					{
						ClipPos.x -= (EndClipPos.x - StartClipPos.x) * 0.2f / FillAmount;
					}
					else
					{
						ClipPos.x -= (EndClipPos.x - StartClipPos.x) * 0.6f / FillAmount;
					}
					
					// Clamps at the empty end of the bar.
					if(ClipPos.x < StartClipPos.x)
						ClipPos.x = StartClipPos.x;
					
					StateLinePanel.clipRange = ClipPos;
				}
				else
				{
					if(playFeverMusic)
					{
						// Sound plays unless the stored preference is something other than 1; a
						// missing key counts as 1.
						if (PlayerPrefs.GetInt("UserSetSoundFlag", 1) == 1)
						{
							FeverSound.Play();
							FeverCountDownSound.Play();
						}
						
						if(OnChangeSmallPeopleState != null)
							OnChangeSmallPeopleState(true);
						
						playFeverMusic = false;
						StateLinePanel.gameObject.GetComponent<TweenAlpha>().enabled = true;
						StateLinePanel.gameObject.GetComponent<TweenAlpha>().Reset();
						StateLinePanel.gameObject.GetComponent<TweenAlpha>().Play(true);

						gameObject.animation.Play("open");

						if(OnShowFeverParticle != null)
							OnShowFeverParticle();
					}
					
					// Counts in fixed 0.1 steps because this branch runs once per 0.1 s tick.
					feverTimeCountdown -= 0.1f;				
					StateLinePanel.clipRange = ClipPos;
					
					// Ends the fever by restoring the alpha, the start clip range, the sprite, the
					// countdown and both flags, then closes the door.
					if(feverTimeCountdown <= 0)
					{
						if (PlayerPrefs.GetInt("UserSetSoundFlag", 1) == 1)
						{
							DoorCloseSound.Play();
						}
						
						StateLinePanel.gameObject.GetComponent<TweenAlpha>().enabled = false;
						StateLinePanel.gameObject.GetComponent<TweenAlpha>().alpha = 1;
						StateLinePanel.clipRange = StartClipPos;
						ClipPos = StartClipPos;
						StateLine.spriteName = "F4_p24";
						feverTimeCountdown = 5f;
						feverTime = false;
						playFeverMusic = true;
						if(OnChangeSmallPeopleState != null)
							OnChangeSmallPeopleState(false);

						gameObject.animation.Play("close");
					}
				}
				tempTime = 0;
			}
		}
	}
}
