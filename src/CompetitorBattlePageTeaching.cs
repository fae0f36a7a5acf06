/*
 * Runs a four-step tutorial on the competitor battle page. GoNextStep hides the current Steps
 * entry, shows the next one, and updates the shared info box text and position from the UI content
 * table. During step 1, ChageFingerType loops through Invoke to alternate a drag-finger animation
 * with a tap-finger animation and particle. A call past the last step stores a per-account
 * completion flag in PlayerPrefs and raises OnFinishTeach.
 */
using UnityEngine;

public class CompetitorBattlePageTeaching : MonoBehaviour
{
    public delegate void FinishTeach();
    public FinishTeach OnFinishTeach;
    public GameObject[] Steps;
    public GameObject MoveFinger;
    public GameObject ClickFinger;
    public GameObject ClickParticle;
    public GameObject infoBox;
    
    private int stepIdx = 0;
    private int fingerType = 0;

    void Start()
    {
        Steps[0].SetActive(true);
        infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3033);
        infoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(true);
        stepIdx = 0;
        fingerType = 0;
    }

    void Update()
    {
    }

    /// <summary>
    /// Alternates two hand hints while stepIdx is 1: the move finger plays, and a second call 1
    /// second later switches to the click finger and particle, which re-schedule after 2.3 seconds.
    /// Once stepIdx leaves 1, the pending Invoke finds the check false and the cycle stops.
    /// </summary>
    private void ChageFingerType()
    {
        if (stepIdx == 1)
        {
            if (fingerType == 0)
            {
                // Reset before Play restarts each tween from its start value, so every cycle
                // animates from the beginning.
                MoveFinger.GetComponent<TweenPosition>().Reset();
                MoveFinger.GetComponent<TweenPosition>().Play(true);
                MoveFinger.GetComponent<TweenAlpha>().Reset();
                MoveFinger.GetComponent<TweenAlpha>().Play(true);
                MoveFinger.SetActive(true);
                ClickFinger.SetActive(false);
                ClickParticle.SetActive(false);
                fingerType = 1;
                Invoke("ChageFingerType", 1);
            }
            else
            {
                MoveFinger.SetActive(false);
                ClickFinger.GetComponent<TweenPosition>().Reset();
                ClickFinger.GetComponent<TweenPosition>().Play(true);
                ClickFinger.GetComponent<TweenScale>().Reset();
                ClickFinger.GetComponent<TweenScale>().Play(true);
                ClickFinger.SetActive(true);
                ClickParticle.SetActive(true);
                fingerType = 0;
                Invoke("ChageFingerType", 2.3f);
            }
        }
    }

    private void GoNextStep()
    {
        stepIdx++;
        switch (stepIdx)
        {
            case 1:
                Steps[0].SetActive(false);
                Steps[1].SetActive(true);
                // Starts the finger loop; stepIdx is already 1 here, which the loop requires.
                ChageFingerType();
                infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3034);
                break;
            case 2:
                Steps[1].SetActive(false);
                Steps[2].SetActive(true);
                infoBox.transform.localPosition = new Vector3(0, 100, -300);
                infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3035);
                break;
            case 3:
                Steps[2].SetActive(false);
                Steps[3].SetActive(true);
                infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3036);
                break;
            // With no OnFinishTeach listener the flag is not saved, and each later call lands here
            // again.
            default:
                if (OnFinishTeach != null)
                {
                    PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "CompetitoBattlePageTeachingFinish", 1);
                    OnFinishTeach();
                }
                break;
        }
    }
}
