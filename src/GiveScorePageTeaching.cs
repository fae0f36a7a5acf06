/*
 * Walks through four tutorial steps on the give-score page. Each step swaps which Steps entry is
 * active and moves the shared info box, to y -395 for step 1 and y 100 from step 2 on, with new
 * text from the UI content table. After step 3, the next GoNextStep call saves a per-account
 * finish flag in PlayerPrefs and invokes OnFinishTeach.
 */
using UnityEngine;

public class GiveScorePageTeaching : MonoBehaviour
{
    public delegate void FinishTeach();
    public FinishTeach OnFinishTeach;
    public GameObject[] Steps;
    public GameObject infoBox;

    private int stepIdx = 0;

    /// <summary>
    /// Steps must hold four entries. The box keeps its current position until step 1 moves it.
    /// </summary>
    void Start()
    {
        Steps[0].SetActive(true);
        infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3029);
        infoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(true);
        stepIdx = 0;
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
                infoBox.transform.localPosition = new Vector3(0, -395, -300);
                infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3030);
                break;
            case 2:
                Steps[1].SetActive(false);
                Steps[2].SetActive(true);
                infoBox.transform.localPosition = new Vector3(0, 100, -300);
                infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3031);
                break;
            case 3:
                Steps[2].SetActive(false);
                Steps[3].SetActive(true);
                infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(3032);
                break;
            // Without a listener the flag is skipped, and this branch repeats on each call.
            default:
                if (OnFinishTeach != null)
                {
                    PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "GiveScorePageTeachingFinish", 1);
                    OnFinishTeach();
                }
                break;
        }
    }
}
