/*
 * Runs a three-step tutorial. Each entry in Steps is shown one at a time, while a shared info box
 * moves and shows text from the UI content table. GoNextStep advances the step, and after the last
 * step it stores a per-account completion flag in PlayerPrefs and raises OnFinishTeach.
 */
using UnityEngine;

public class ButtonSupportPageTeaching : MonoBehaviour
{
    public delegate void FinishTeach();
    public FinishTeach OnFinishTeach;
    public GameObject[] Steps;
    public GameObject infoBox;
    
    private int stepIdx = 0;
    private int fingerType = 0;

    /// <summary>
    /// Steps needs at least three entries, because GoNextStep activates indexes up to 2.
    /// </summary>
    void Start()
    {
        Steps[0].SetActive(true);
        infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3037);
        infoBox.transform.localPosition = new Vector3(0, -75, -300);
        infoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(true);
        stepIdx = 0;
        fingerType = 0;
    }

    void Update()
    {
    }

    private void GoNextStep()
    {
        stepIdx++;
        switch (stepIdx)
        {
            case 1:
                Steps[0].SetActive(false);
                Steps[1].SetActive(true);
                infoBox.transform.localPosition = new Vector3(0, 325, -300);
                infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3038);
                break;
            case 2:
                Steps[1].SetActive(false);
                Steps[2].SetActive(true);
                infoBox.transform.localPosition = new Vector3(0, -75, -300);
                infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3039);
                break;
            // Every call after step 2 lands here. The completion flag is written only when a
            // listener is attached, so with none the tutorial is never marked finished and stepIdx
            // keeps growing.
            default:
                if (OnFinishTeach != null)
                {
                    PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "ButtonSupportPageTeachingFinish", 1);
                    OnFinishTeach();
                }
                break;
        }
    }
}
