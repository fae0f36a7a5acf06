/*
 * Drives a loading screen. It shows a random title and info pair from the loading table. It then
 * grows a bar, with a minimum width of 5, by one percent every 0.03 s of play. When the count
 * reaches 100 it waits 1.5 s and raises OnShowNextPage. SetBarLength runs at Start and again after
 * 15 s, and seeds both counters from CommonData.LoadingTaskNum.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

    public UILabel TitleLabel;
    public UILabel InfoLabel;
    public GameObject LoadingBar;
    public UILabel LoadingLabel;
    private float controlTime;

    public delegate void ShowNextPage();
    public ShowNextPage OnShowNextPage;

    private int bundleNum;
    private int NowDownloadNum;
    private float percent;
    private float BarMaxLength;

    bool IsFinishLoading;

    // Use this for initialization
    void Start()
    {
        controlTime = 0.0f;
        IsFinishLoading = false;

        // The scale set in the scene is taken as the full-bar width before the bar is shrunk to 5.
        BarMaxLength = LoadingBar.transform.localScale.x;

        Vector3 V3 = LoadingBar.transform.localScale;
        V3.x = 5.0f;
        LoadingBar.transform.localScale = V3;

        //隨機顯示Loading畫面的訊息
        int loadingRandom = Random.Range(1, CommonData.Instance.loadingTable.Data.Count + 1);
        // Random.Range with ints excludes its upper bound, so loadingRandom runs from 1 to Count.
        // The lookup therefore expects the table keyed 1 through Count.
        TitleLabel.text = CommonData.Instance.loadingTable.Data[loadingRandom].m_Title;
        InfoLabel.text = CommonData.Instance.loadingTable.Data[loadingRandom].m_Info;

        SetBarLength();
        Invoke("SetBarLength", 15.0f);
    }

    // Update is called once per frame
    void Update()
    {
        // After finishing, controlTime stops growing. The block below then never runs again, so
        // LoadingFinsh is scheduled only once.
        if (!IsFinishLoading)
            controlTime += Time.deltaTime;

        if (controlTime >= 0.03f)
        {
            FakeSetBarLength();
            if (NowDownloadNum >= bundleNum)
            {
                IsFinishLoading = true;
                // If OnShowNextPage is null when this fires, nothing happens.
                Invoke("LoadingFinsh", 1.5f);
            }
            controlTime = 0.0f;
        }
    }

    void SetBarLength()
    {
        Vector3 V3 = LoadingBar.transform.localScale;

        bundleNum = CommonData.Instance.LoadingTaskNum;
        // Both counters take the same value, so the bar reads 100% here. For example,
        // LoadingTaskNum 3 gives 3/3. The next fake step then counts on from 3, so it shows 4%.
        NowDownloadNum = CommonData.Instance.LoadingTaskNum;

        percent = (float)NowDownloadNum / bundleNum;

        // Width is clamped to at least 5. For example, BarMaxLength 400 at 1% gives 4, which
        // becomes 5, while at 2% it gives 8.
        if ((BarMaxLength * percent) >= 5.0f)
            V3.x = BarMaxLength * percent;
        else
            V3.x = 5.0f;

        LoadingBar.transform.localScale = V3;

        LoadingLabel.text = (percent * 100.0f).ToString("0") + "%";
    }

    void FakeSetBarLength()
    {
        Vector3 V3 = LoadingBar.transform.localScale;

        // Fixed denominator: each step adds 1%, e.g. 50 steps gives BarMaxLength * 0.5. Finishing
        // needs the count to reach 100.
        bundleNum = 100;
        NowDownloadNum++;

        percent = (float)NowDownloadNum / bundleNum;

        if ((BarMaxLength * percent) >= 5.0f)
            V3.x = BarMaxLength * percent;
        else
            V3.x = 5.0f;

        LoadingBar.transform.localScale = V3;

        LoadingLabel.text = (percent * 100.0f).ToString("0") + "%";
    }

    void LoadingFinsh()
    {
        if (OnShowNextPage != null)
            OnShowNextPage();
    }
}
