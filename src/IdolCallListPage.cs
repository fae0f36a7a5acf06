/*
 * Lets the player choose which idols may place calls. Show builds one checkbox item for each entry
 * in the player's idol call data and wires the panel's delegates to this page's handlers. Clicking
 * an item arms a flag, and the check event that follows consumes it. Ticks and unticks are kept in
 * two pending ID lists while a running count is shown. The pending changes are written to each
 * idol's CanCatchCall only when the player leaves through the back button with at least one caller
 * selected.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using System;

public class IdolCallListPage : UIPageManager.UIPage
{
    private GameObject panel = null;
    private GameObject Contents = null;

    private MainPage main;
    private UIPageManager manager;

    /// <summary>
    /// When false, clicking an item opens the calling info page instead of toggling it; no code in
    /// this class sets it to false.
    /// </summary>
    private bool IsSelectIdolMode = true;

    /// <summary>
    /// ID of the item most recently clicked, parsed from its object name; the next handled check
    /// event applies to this ID.
    /// </summary>
    private int ClickIdolID = 0;

    /// <summary>
    /// Number of currently ticked idols; the back button only leaves the page when this is above
    /// zero.
    /// </summary>
    private int _CallPeopleNumber = 0;

    /// <summary>
    /// Pending changes not yet written to the call data; an ID sits in at most one of the two
    /// lists, and both survive a rebuild so unsaved choices reappear.
    /// </summary>
    private List<int> AddCatchCallList = new List<int>();
    private List<int> DeleteCatchCallList = new List<int>();

    /// <summary>
    /// Set by an item click and cleared by the check event it arms, so check events without a
    /// preceding click are ignored.
    /// </summary>
    private bool AfterButtonMessage = false;

    /// <summary>
    /// Counts handled check events since Show; while it is zero, the next one may open the tip box.
    /// </summary>
    private int _CheckCount = 0;

    #region Public Interface of UIPage

    private GameObject ClickedIdol = null;

    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        get { return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name
    {
        get { return "IdolCallListPage"; }
    }

    public override void Show(UIPageManager.UIPage p)
    {
        // Reset so the tip box can appear again on the first tick after each showing.
        _CheckCount = 0;

        // Drops any panel left from an earlier showing so the items are not built twice.
        if (panel != null)
        {
            UnityEngine.Object.DestroyImmediate(panel);
        }

        this.SetupUI(p.PagePanel.gameObject);
    }

    public override void Hide()
    {
        // Just delete the whole UI now.
        UnityEngine.Object.DestroyImmediate(panel);
        this.CleanUp();
    }

    void CleanUp()
    {
        panel = null;
    }

    #endregion

    private void SetupUI(GameObject parent)
    {
        GameObject go = Resources.Load("UI/Prefabs/IdolCallListPagePanel") as GameObject;

        panel = NGUITools.AddChild(parent, go);

        panel.transform.localPosition = new Vector3(0, 0, -50);

        manager.mainPage.HeadingEnable(false);

        IdolCallListPagePanel vp = panel.GetComponent<IdolCallListPagePanel>();
        Contents = vp.Contents;

        vp.OnBackBtnClick = OnBackBtnClick;
        vp.OnCheckBtnClick = OnCheckBtnClick;
        vp.OnCheckBtnCheck = OnCheckBtnCheck;
        vp.OnAddVoiceBtnClick = OnAddVoiceBtnClick;
        vp.OnTipBtnClick = OnTipBtnClick;

        // Registers the back handler by method name, so this string has to match the handler's
        // name.
        manager.SetBackFunction(this.gameObject, "OnBackBtnClick");

        vp.TopLabel.text = CommonData.Instance.uiContentTable.FindString(6609);

        InitIdolCallCheckBtn();
    }

    void OnBackBtnClick()
    {
        // Leaving with no callers selected is refused with a message, and the pending changes stay
        // unsaved.
        if (_CallPeopleNumber <= 0)
        {
            CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(6686), gameObject, "");         
        }
        else
        {
            // Pending flags are written before the call data and the idol call manager are
            // refreshed, so those calls run after the new flags are in place.
            SaveCatchCallList();
            manager.PopPage();
            GameApp.Instance.SelfData._setIdolCallData();
            CDaemon<IdolCallManager>.Instance.ResetIdolCall();
            GameAudioManager.PlaySound("Sound/SE/Return");
        }
    }

    void OnTipBtnClick()
    {
        CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(6678), gameObject, "");
        GameAudioManager.PlaySound("Sound/SE/Click06");
    }
    void OnCheckBtnClick(GameObject btn)
    {
        if (IsSelectIdolMode)
        {
            // Items are named after their idol ID in InitIdolCallCheckBtn, so the name parses back
            // to that ID.
            ClickIdolID = Convert.ToInt32(btn.name);
            AfterButtonMessage = true;
            ClickedIdol = btn;
        }
        else
        {
            manager.PushPage("CallingInfoPage");
            // Contents stays hidden while the pushed page is on top.
            Contents.SetActive(false);
        }
    }

    void OnCheckBtnCheck(bool Checked)
    {
        if (!AfterButtonMessage) return;
        if (!IsSelectIdolMode) return;

        AfterButtonMessage = false;

        if (_CheckCount == 0)
        {
            // Per-account preference; any nonzero value suppresses the tip box.
            if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "DontShowIdolCheckTipTip", 0) == 0)
            {
                GameObject go = Resources.Load("UI/Prefabs/CallIdolCheckTipBox") as GameObject;
                GameObject idolCheckTipBox = NGUITools.AddChild(panel.gameObject, go);
                idolCheckTipBox.transform.localPosition = new Vector3(0, 0, -400);
            }
            // Incremented even when the tip is suppressed, so this check runs once per showing.
            _CheckCount++;
        }

        // Ticking records a pending enable and unticking a pending disable; each one cancels the
        // other for the same ID.
        if (Checked)
        {
            AddIdolInTempList(ClickIdolID);
            
            _CallPeopleNumber++;
            GameAudioManager.PlaySound("Sound/SE/Click05");
        }
        else
        {
            DeleteIdolInTempList(ClickIdolID);          
            _CallPeopleNumber--;
            GameAudioManager.PlaySound("Sound/SE/Click05");
        }
        // The count is set inside fixed text; for example, 3 selected gives 来电人数3人.
        panel.GetComponent<IdolCallListPagePanel>().CallPeopleNumber.text = "来电人数" + _CallPeopleNumber.ToString() + "人";
    }

    void OnAddVoiceBtnClick()
    {
        manager.PushPage("GachaPage");
        Contents.SetActive(false);
    }

    void InitIdolCallCheckBtn()
    {
        // The count is rebuilt from scratch as the items are created.
        _CallPeopleNumber = 0;

        foreach (IdolCallData t in GameApp.Instance.SelfData.IdolCallDataList)
        {
            GameObject go = Resources.Load("UI/Prefabs/IdolCallItem") as GameObject;
            GameObject Btn = NGUITools.AddChild(panel.GetComponent<IdolCallListPagePanel>().CallList.gameObject, go);
            Btn.name = t.IdolID.ToString();

            // A local placeholder is shown until the head picture loads through AssetModel.
            Btn.transform.FindChild("Icon").GetComponent<UITexture>().mainTexture = Resources.Load("Picture/pic00016_ss") as Texture2D;
            AssetModel.Instance.LoadTexture(Btn.transform.FindChild("Icon").GetComponent<UITexture>(), CommonData.Instance.boysDataTable.Get_HeadPic(t.IdolID), WebAsync.DType.Png, Name, null);
            Btn.transform.FindChild("Name").GetComponent<UILabel>().text = CommonData.Instance.boysDataTable.Get_Name(t.IdolID);

            Btn.GetComponent<UICheckbox>().eventReceiver = panel;
            Btn.GetComponent<UIButtonMessage>().target = panel;

            // An item starts ticked if it is saved as callable or is a pending enable, unless it
            // is a pending disable; for example, CanCatchCall true with the ID in
            // DeleteCatchCallList stays unticked.
            if ((t.CanCatchCall || AddCatchCallList.Contains(t.IdolID)) && !DeleteCatchCallList.Contains(t.IdolID))
            {
                ClickIdolID = t.IdolID;
                Btn.GetComponent<UICheckbox>().isChecked = true;
                _CallPeopleNumber++;             
            }
        }
        panel.GetComponent<IdolCallListPagePanel>().CallPeopleNumber.text = "来电人数" + _CallPeopleNumber.ToString() + "人";
    }

    /// <summary>
    /// Keeps the two lists disjoint: a pending enable replaces any pending disable for the same ID.
    /// </summary>
    private void AddIdolInTempList(int idolID)
    {
        if (!AddCatchCallList.Contains(idolID)) AddCatchCallList.Add(idolID);
        if (DeleteCatchCallList.Contains(idolID)) DeleteCatchCallList.Remove(idolID);
    }

    private void DeleteIdolInTempList(int idolID)
    {
        if (!DeleteCatchCallList.Contains(idolID)) DeleteCatchCallList.Add(idolID);
        if (AddCatchCallList.Contains(idolID)) AddCatchCallList.Remove(idolID);
    }

    /// <summary>
    /// Applies pending adds, then deletes, to each idol's CanCatchCall; because the lists are
    /// disjoint, the order makes no difference. Fresh empty lists then replace both.
    /// </summary>
    private void SaveCatchCallList()
    {
        foreach (int t in AddCatchCallList)
        {
            GameApp.Instance.SelfData.GetIdolCallDataByID(t).CanCatchCall = true;
        }

        foreach (int t in DeleteCatchCallList)
        {
            GameApp.Instance.SelfData.GetIdolCallDataByID(t).CanCatchCall = false;
        }

        AddCatchCallList = new List<int>();
        DeleteCatchCallList = new List<int>();
    }
}
