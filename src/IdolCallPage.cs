using UnityEngine;
using System;
using Game;

public partial class IdolCallPage : UIPageManager.UIPage
{
    public delegate void callFinish();

    #region Properties and Variables
    private GameObject panel = null;
    private GameObject Contents = null;
    private MainPage main = null;
    private UIPageManager manager;
    private string _NowPlayingMusic = string.Empty;
    private bool _OnLine = false;
    private bool _Ring = false;
    private bool _VoiceReady = false;
    private float _TimePass = 0;
    private DateTime OnlineStartTime;
    public callFinish OnCallFinish;
    private bool _IsForceCall = false;
    private string _ForceCallVoice = string.Empty;
    private GameObject GoTutorial1;
    private GameObject GoTutorial2;
    private bool _IsAudioMuted = false;
    private DateTime _GetCallTime;
    private int _IdolID;
    #endregion

    #region Methods
    #region From UIPage
    public IdolCallPage() { }
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        get
        {
            return panel.transform.GetComponent<UIPanel>();
        }
    }

    public override string Name
    {
        get
        {
            return "IdolCallPage";
        }
    }

    public override void Show(UIPageManager.UIPage p)
    {
        if (panel != null)
        {
            GameObject.DestroyImmediate(panel);
        }
        SetupUI(GameObject.Find("UI Root (2D)").transform.GetChild(0).GetChild(0).GetChild(0).gameObject);
    }

    public override void Hide()
    {
        GameObject.DestroyImmediate(panel);
        CleanUp();
    }

    private void CleanUp()
    {
        panel = null;
    }
    #endregion

    private void Update()
    {
        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallTime"))
        {
            PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallTime");
        }

        if (_OnLine)
        {
            if (_VoiceReady)
            {
                TimeSpan ts = ServerTime.Now.DateTime - OnlineStartTime;
                panel.GetComponent<IdolCallPagePanel>().IdolCallState.text = ts.Minutes.ToString().PadLeft(2, '0') + ":" + ts.Seconds.ToString().PadLeft(2, '0');
                if (!CDaemon<BundleAudioManager>.Instance.IsMusicPlaying)
                {
                    IdolCallFinish();
                }
            }
        }
        else
        {
            int Sec = ServerTime.Now.DateTime.Second % 6;
            panel.GetComponent<IdolCallPagePanel>().IdolCallState.text = CommonData.Instance.uiContentTable.FindString(6606).PadRight(4 + Sec, '.');
        }

        if (_Ring)
        {
            _TimePass += Time.deltaTime;
            if (_TimePass > 30)
            {
                IdolCallFinish();
                _Ring = false;
            }
        }
        #if UNITY_ANDROID && !UNITY_EDITOR
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AndroidCommonMethod.GetMediaVolumeValue() <= 0)
            {
                panel.GetComponent<IdolCallPagePanel>().VolumeTip.SetActive(true);
                panel.GetComponent<IdolCallPagePanel>().VolumeTipLabel1.SetActive(true);
                panel.GetComponent<IdolCallPagePanel>().VolumeTipLabel2.SetActive(false);
            }
            else
            {
                panel.GetComponent<IdolCallPagePanel>().VolumeTip.SetActive(false);
            }
        }
        #endif
    }

    public void Init(int IdolID)
    {
        _IdolID = IdolID;
        _GetCallTime = ServerTime.Now.DateTime;
        CDaemon<IdolCallManager>.Instance.AddCallLogToCallRecord(_IdolID, _GetCallTime, 0);
        PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IsCalling", 1);
        if (panel != null)
        {
            GameObject.DestroyImmediate(panel);
        }
        SetupUI(GameObject.Find("UI Root (2D)").transform.GetChild(0).GetChild(0).GetChild(0).gameObject);
    }

    /// <summary>
    /// Setup UI.
    /// </summary>
    private void SetupUI(GameObject parent)
    {
        var GoPanel = Resources.Load("UI/Prefabs/IdolCallPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, GoPanel);
        panel.transform.localPosition = new Vector3(0, 0, -1000);
        panel.layer = LayerMask.NameToLayer("GUI3");

        IdolCallPagePanel CIdolCallPagePanel = panel.GetComponent<IdolCallPagePanel>();
        Contents = CIdolCallPagePanel.Contents;
        CIdolCallPagePanel.OnOKClick = OnOKClick;
        CIdolCallPagePanel.OnCancelClick = OnCancelClick;
        CIdolCallPagePanel.OnFinishClick = OnFinishClick;

        ABAssetModel abm = new ABAssetModel();
        CIdolCallPagePanel.IdolTexture.mainTexture = abm.GetAsset("Picture/" + CommonData.Instance.boysDataTable.Get_Call(_IdolID)) as Texture2D;
        CIdolCallPagePanel.IdolTexture.mainTexture = Resources.Load("Picture/body00001") as Texture2D;
        AssetModel.Instance.LoadTexture(CIdolCallPagePanel.IdolTexture, CommonData.Instance.boysDataTable.Get_Call(_IdolID), Name);
        CIdolCallPagePanel.IdolName.text = CommonData.Instance.boysDataTable.Get_Name(_IdolID);
        CIdolCallPagePanel.IdolCallState.text = CommonData.Instance.uiContentTable.FindString(6606);
        CIdolCallPagePanel.OKLabel.text = CommonData.Instance.uiContentTable.FindString(6608);
        CIdolCallPagePanel.CancelLabel.text = CommonData.Instance.uiContentTable.FindString(6607);
        CIdolCallPagePanel.FinishLabel.text = CommonData.Instance.uiContentTable.FindString(6610);


        _NowPlayingMusic = GameAudioManager.NowPlayingMusic;
        if (GameAudioManager.MusicMuted)
        {
            _IsAudioMuted = true;
            GameAudioManager.UnMuteMusic();
        }
        GameAudioManager.PlayMusic("Sound/Music/IdolCallRing");
        _Ring = true;
    }

    /// <summary>
    /// OnOKClick.
    /// </summary>
    private void OnOKClick()
    {
        DateTime ns = System.Convert.ToDateTime(_GetCallTime.ToString());
        CDaemon<IdolCallManager>.Instance.ModifyCallLogToCallRecord(ns, 1);

        IdolCallPagePanel CIdolCallPagePanel = panel.GetComponent<IdolCallPagePanel>();
        CIdolCallPagePanel.OKButton.SetActive(false);
        CIdolCallPagePanel.CancelButton.SetActive(false);
        CIdolCallPagePanel.FinishButton.SetActive(true);
        CIdolCallPagePanel.Loading.SetActive(true);
        _OnLine = true;
        _Ring = false;
        GameAudioManager.StopMusic();

        if(GameApp.Instance.Flags.Contains("IdolCallSoundSwitch"))
        {
            AndroidCommonMethod.SetSpeakerOn(false);
        }

        string voiceFileName = GetVoiceFileName(_IdolID);
        StartCoroutine(AssetModel.Instance.GetAsset(voiceFileName, delegate(UnityEngine.Object asset) {
            _VoiceReady = true;
            if (GameAudioManager.MusicMuted)
            {
                _IsAudioMuted = true;
            }
            panel.GetComponent<IdolCallPagePanel>().Loading.SetActive(false);
            CDaemon<BundleAudioManager>.Instance.PlayMusic(asset, false);

            Debug.Log("IdolVoice : " + voiceFileName);

            OnlineStartTime = ServerTime.Now.DateTime;

            CIdolCallPagePanel.Loading.SetActive(false);
        }));
    }

    /// <summary>
    /// OnCancelClick.
    /// </summary>
    private void OnCancelClick()
    {
        IdolCallFinish();
    }

    /// <summary>
    /// OnFinishClick.
    /// </summary>
    private void OnFinishClick()
    {
        IdolCallFinish();
    }

    private void IdolCallFinish()
    {
        if (_IsAudioMuted)
        {
            GameAudioManager.MuteMusic();
            _IsAudioMuted = false;
        }

        if (OnCallFinish != null)
        {
            OnCallFinish();
            Debug.Log("OnCallFinish(IdolCallPage) delegate SUCCEED");
        }
        else
        {
            Debug.Log("OnCallFinish(IdolCallPage) delegate is NULL!!!!!!!!!!!!!!!!!");
        }

        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "IsCalling");
        _OnLine = false;
        _VoiceReady = false;
        GameAudioManager.StopMusic();
        CDaemon<BundleAudioManager>.Instance.StopMusic();
        GameAudioManager.FadeIn(1.0F, _NowPlayingMusic);

        if (GameApp.Instance.Flags.Contains("IdolCallSoundSwitch"))
        {
            AndroidCommonMethod.SetSpeakerOn(true);
        }

        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallTutorial") == 1)
        {
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolCallTutorial", 2);
            panel.gameObject.SetActive(false);
            RunIdolCallTutorial();
        }
        else
        {
            Destroy(panel.gameObject);
            Destroy(gameObject);
        }          
    }

    private string GetVoiceFileName(int IdolID)
    {
        if(_IsForceCall)
        {
            return _ForceCallVoice;
        }

        string[] voiceTable = CommonData.Instance.CallTable.Get_VoiceFileName(IdolID).Split(',');
        System.Random rnd = new System.Random();
        string file = string.Empty;
        for(int i = 0; file == string.Empty && i < 1000; ++i)
        {
            int num = rnd.Next(0, voiceTable.Length);
            if(GameApp.Instance.SelfData.GetIdolCallDataByID(IdolID).UnLockVoiceList.Contains(voiceTable[num]))
            {
                var ss = CommonData.Instance.CallTimeTable.Get_Time(voiceTable[num]).Split('~');
                if(ServerTime.Now.DateTime.Hour >= System.Convert.ToInt32(ss[0]))
                {
                    if(ServerTime.Now.DateTime.Hour < System.Convert.ToInt32(ss[1]))
                    {
                        file = voiceTable[num];
                    }
                }
            }
        }

        Debug.Log(file);
        if(file == string.Empty)
        {
            file = IdolID + "-1";
        }

        return file;
    }


    public void IsForceCall(string CallVoice)
    {
        _IsForceCall = true;
        panel.GetComponent<IdolCallPagePanel>().CancelButton.GetComponent<BoxCollider>().enabled = false;
        _ForceCallVoice = CallVoice;
    }

    #region Tutorial
    /// <summary>
    /// First step after the tutorial's demo call: the same overlay and info box as step 2, whose
    /// tap goes on to TutorialStep2.
    /// </summary>
    private void RunIdolCallTutorial()
    {
        GameObject nextPage = GameObject.Find("UI Root (2D)_2").transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
        var GoTutorial0 = Resources.Load("UI/Prefabs/Tutorial/IdolCallTutorial0") as GameObject;
        GoTutorial1 = NGUITools.AddChild(nextPage, GoTutorial0);
        GoTutorial1.transform.localPosition = new Vector3(0, 0, -500);
        GoTutorial1.GetComponent<IdolCallTutorial1>().OnGoToNextStep = TutorialStep2;
        var GoTeachingArrow = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        GameObject arr = NGUITools.AddChild(GoTutorial1, GoTeachingArrow);
        arr.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(6669);
        arr.transform.localPosition = new Vector3(0, -200, -50);
        arr.AddComponent<BoxCollider>();
        UIButtonMessage btnmsg = arr.AddComponent<UIButtonMessage>();
        btnmsg.target = GoTutorial1;
        btnmsg.functionName = "GoToNextStep";
    }

    private void TutorialStep2()
    {
        GameObject.Destroy(GoTutorial1);
        GameObject nextPage = GameObject.Find("UI Root (2D)_2").transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
        var GoTutorial0 = Resources.Load("UI/Prefabs/Tutorial/IdolCallTutorial0") as GameObject;
        GoTutorial2 = NGUITools.AddChild(nextPage, GoTutorial0);
        GoTutorial2.transform.localPosition = new Vector3(0, 0, -500);
        GoTutorial2.GetComponent<IdolCallTutorial1>().OnGoToNextStep = TutorialDone;
        var GoTeachingArrow = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        GameObject arr = NGUITools.AddChild(GoTutorial2, GoTeachingArrow);
        arr.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(6670);
        arr.transform.localPosition = new Vector3(0, -200, -50);
        arr.AddComponent<BoxCollider>();
        UIButtonMessage btnmsg = arr.AddComponent<UIButtonMessage>();
        btnmsg.target = GoTutorial2;
        btnmsg.functionName = "GoToNextStep";
    }

    private void TutorialDone()
    {
        GameObject.Destroy(GoTutorial2);
        GameObject.Destroy(panel.gameObject);
        GameObject.Destroy(gameObject);
    }
    #endregion
    #endregion

}

public class IdolCallPagePanel : MonoBehaviour
{
    public delegate void okClick();
    public delegate void cancelClick();
    public delegate void finishClick();

    public GameObject Contents;
    public UILabel IdolName;
    public UILabel IdolCallState;
    public UITexture IdolTexture;
    public UILabel OKLabel;
    public UILabel CancelLabel;
    public UILabel FinishLabel;
    public GameObject OKButton;
    public GameObject CancelButton;
    public GameObject FinishButton;
    public GameObject Loading;

    public GameObject VolumeTip;
    public GameObject VolumeTipLabel1;
    public GameObject VolumeTipLabel2;

    public okClick OnOKClick;
    public cancelClick OnCancelClick;
    public finishClick OnFinishClick;

    public void OKClick()
    {
        if (OnOKClick != null)
        {
            OnOKClick();
        }
    }

    public void CancelClick()
    {
        if (OnCancelClick != null)
        {
            OnCancelClick();
        }
    }

    /// <summary>
    /// FinishClick.
    /// </summary>
    public void FinishClick()
    {
        if (OnFinishClick != null)
        {
            OnFinishClick();
        }
    }
}
