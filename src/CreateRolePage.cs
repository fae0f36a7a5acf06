/*
 * Builds and runs the character-creation page. It instantiates a panel prefab and wires its
 * buttons, by method name, to the handlers below. The chosen name, birth date, blood type and head
 * icon are kept in PlayerPrefs under keys prefixed with the account ID. When the PlayerPrefs int
 * under TeachScript's PFKey is above 2, the panel opens in an icon-change mode whose OK button
 * leads to ChangePhotoComfirm and ChangePhotoFinish. Otherwise OK runs OnOKClick, which checks the
 * name, asks for confirmation and then sends CreatePlayer to the server. Birth date and blood type
 * are picked on a DragPanel built by ShowDragPanel, whose callbacks write the picked values back
 * to PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A page hosted by UIPageManager. Every handler reads and writes the shared CRPPanel and the
/// per-account PlayerPrefs keys, so SetupUI must have run before any of them is called.
/// </summary>
public class CreateRolePage : UIPageManager.UIPage
{
    public override void Initialize(UIPageManager manager)
    {
        // Only stores the manager; the panel is not built until Show.
        this.manager = manager;
    }

    /// <summary>
    /// Root of the instantiated prefab. It is null until Show builds it and null again after Hide,
    /// which is what lets a later Show rebuild the page.
    /// </summary>
    private GameObject panel;
    public override UIPanel PagePanel { get { return panel.GetComponent<UIPanel>(); } }
    private GameObject LoadingPage;
    private UIPageManager manager;
    /// <summary>
    /// Component on the panel that exposes the widgets, the icon name list (iconName), the current
    /// icon index (photoIdx) and the active DragPanel.
    /// </summary>
    private CreateRolePagePanel CRPPanel;
    /// <summary>
    /// Name of the icon to save, set by SelectPhoto, OnFinishGetPhoto and SetChangePhotoType. While
    /// it is empty, OnOKClick falls back to iconName[0].
    /// </summary>
    private string PlayerIconName = string.Empty;

    public override string Name { get { return "CreateRolePage"; } }

    public override void Show(UIPageManager.UIPage p)
    {
        // Showing again while the panel exists is ignored; Hide resets panel to null so the next
        // Show builds a fresh one.
        if (panel != null) return;
        // The new panel is parented under the previous page's panel.
        SetupUI(p.PagePanel.gameObject);
    }

    private void SetupUI(GameObject parent)
    {
        // Closes any waiting box and disables the main menu while this page is up.
        manager.CloseWaitingBox();

        if (manager.mainPage != null)
        {
            manager.mainPage.SetMainMenuEnble(false);
        }
        GameObject PanelData = Resources.Load("UI/Prefabs/CreateRolePagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, PanelData);
        CRPPanel		= panel.GetComponent<CreateRolePagePanel>();
		
		// Must run before SetChangePhotoType, which overrides the OK button's functionName set
		// here.
		SetPanelBtn();

        // Icon-change mode: loads the saved photo, shows a back button routed to OnBackBtnClick,
        // registers the same handler as the manager's back action, and fills the form from
        // SelfData.
        if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey) > 2)
        {
            CRPPanel.GetComponent<GetPhoto>().GetSavePhoto();
            // SetChangePhotoType runs now below and is also registered to run again whenever
            // GetPhoto invokes OnFinishGetPhoto.
            CRPPanel.GetComponent<GetPhoto>().OnFinishGetPhoto = new GetPhoto.FinishGetPhoto(SetChangePhotoType);
            CRPPanel.BackBtn.SetActive(true);
            CRPPanel.BackBtn.GetComponent<UIButtonMessage>().target = gameObject;
            CRPPanel.BackBtn.GetComponent<UIButtonMessage>().functionName = "OnBackBtnClick";
            CRPPanel.TipLabel.SetActive(false);
            // Marks the saved photo as present, so SelectPhoto treats the last icon slot as that
            // photo and OnFinishGetPhoto does not append its name again.
            CRPPanel.IsGetPhoto = true;
            manager.SetBackFunction(gameObject, "OnBackBtnClick");
            SetChangePhotoType();
        }
        else
        {
            // Creation mode: clears any stored name, birth and blood so that OnOKClick's defaults
            // apply, then shows the icon at the current photoIdx by stepping 0.
            CRPPanel.BackBtn.SetActive(false);
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "UserName");
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue");
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue");
            SelectPhoto(0);
        }
    }
	
	/// <summary>
	/// Points every panel button at this page by method name. UIButtonMessage calls the named
	/// method on its target, so renaming a handler silently disconnects its button without a
	/// compile error.
	/// </summary>
	private void SetPanelBtn()
	{
		CRPPanel.LArrow.target               			= gameObject;
		CRPPanel.RArrow.target               			= gameObject;
		CRPPanel.UpDatePhotoBtn.target       			= gameObject;
		CRPPanel.BirthBtn.target             			= gameObject;
		CRPPanel.BloodBtn.target             			= gameObject;
		CRPPanel.Dice.target                 			= gameObject;
		CRPPanel.OKBtn.target                			= gameObject;
		CRPPanel.Plate.GetComponent<UIButtonMessage>().target = gameObject;
		
        CRPPanel.LArrow.functionName        			= "OnLArrowClick";
        CRPPanel.RArrow.functionName        			= "OnRArrowClick";
        CRPPanel.UpDatePhotoBtn.functionName			= "OnUpdatePhotoClick";
        CRPPanel.BirthBtn.functionName      			= "OnBirthBtnClick";
        CRPPanel.BloodBtn.functionName      			= "OnBloodBtnClick";
        CRPPanel.Dice.functionName          			= "OnDiceClick";
        CRPPanel.OKBtn.functionName         			= "OnOKClick";
        CRPPanel.Plate.GetComponent<UIButtonMessage>().functionName = "OnPlateClick";
	}
	
    /// <summary>
    /// Returns through the manager to the menu page; it is also registered as the manager's back
    /// action in icon-change mode.
    /// </summary>
    private void OnBackBtnClick()
    {
        manager.BackToMenuPageFunc();
    }


    /// <summary>
    /// Selects which wheel set ShowDragPanel builds. It is distinct from DragPanel.DragType, which
    /// names the step passed to ResetItemInfo.
    /// </summary>
    private enum DragType
    {
        TimeType,
        BloodType
    }

    /// <summary>
    /// Chooses the icon shown in icon-change mode by comparing two keys: the stored icon name and
    /// the stored saved-photo name.
    /// </summary>
    private void SetChangePhotoType()
    {
        // Case 1: an icon name is stored and either no saved photo exists or the icon differs from
        // it. The icon is then a built-in picture loaded from Resources/Picture.
        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName") &&
            (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto") == false ||
            PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName") !=
            PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto")))
        {
            Texture2D PicData = Resources.Load("Picture/" + PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName")) as Texture2D;
            CRPPanel.HeadIcon.mainTexture = PicData;
            PlayerIconName = PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName");
        }
        else if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName") &&
            PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto") &&
            PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName") ==
            PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto"))
        {
            // Case 2: the stored icon is the saved photo itself, so the texture comes from
            // GetPhoto instead of Resources.
            CRPPanel.HeadIcon.mainTexture = CRPPanel.GetComponent<GetPhoto>().GetTexture.mainTexture;
            PlayerIconName = PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName");
        }
        else
        {
            // Case 3: no icon is stored. The name defaults to the first icon without changing the
            // displayed texture.
            PlayerIconName = CRPPanel.iconName[0];
        }

        CRPPanel.Name.text = Game.GameApp.Instance.SelfData.Name;
        CRPPanel.Name.gameObject.GetComponent<StringLoader>().enabled = false;
        CRPPanel.InputName.text = CRPPanel.Name.text;
        CRPPanel.Name.color = new Color(0.21176471f, 0.21176471f, 0.21176471f, 1.0f);

        // SelfData.Birthday must be a yyyyMMdd number string, because GetBirthValueFromPlayPrefs
        // parses it with int.Parse.
        CRPPanel.Birth.text = GetBirthValueFromPlayPrefs(Game.GameApp.Instance.SelfData.Birthday);
        CRPPanel.Blood.text = Game.GameApp.Instance.SelfData.BloodType;
        
        // Hides the info area and reroutes OK from OnOKClick to ChangePhotoComfirm, so this mode
        // never sends CreatePlayer.
        CRPPanel.InfoBg.SetActive(false);
        CRPPanel.OKBtn.functionName = "ChangePhotoComfirm";
    }

    /// <summary>
    /// Copies the head texture to the main page and stores the icon name. It then restores the
    /// manager's own back action before leaving; otherwise the back action would keep pointing at
    /// this page's OnBackBtnClick, as set in SetupUI.
    /// </summary>
    private void ChangePhotoFinish()
    {
        manager.mainPage.SetPlayerIconTexture(CRPPanel.HeadIcon);    
        PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName", PlayerIconName);
        manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
        manager.BackToMenuPageFunc();
    }

    /// <summary>
    /// Shows a confirmation box naming ChangePhotoFinish on this object as its callback.
    /// </summary>
    private void ChangePhotoComfirm()
    {
        string Cont = CommonData.Instance.uiContentTable.FindString(207);
        string LeftButton = CommonData.Instance.uiContentTable.FindString(25);
        CDaemon<CUIManager>.Instance.UIMessage(panel.transform, Cont, LeftButton, gameObject, "ChangePhotoFinish", true);
    }

    /// <summary>
    /// Arrows step the icon index by -1 or +1; SelectPhoto wraps the result around the list.
    /// </summary>
    private void OnLArrowClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Slide");
        SelectPhoto(-1);
    }

    private void OnRArrowClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Slide");
        SelectPhoto(1);
    }

    /// <summary>
    /// Shows the Plate backdrop, moves the birth box and builds a date picker. Clicking the plate
    /// afterwards cancels through OnPlateClick.
    /// </summary>
    private void OnBirthBtnClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click");
        CRPPanel.Plate.SetActive(true);
        CRPPanel.BirthBoxMove(true);
        ShowDragPanel(DragType.TimeType);
    }

    private void OnBloodBtnClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click");
        CRPPanel.Plate.SetActive(true);
        CRPPanel.BloodBoxMove(true);
        ShowDragPanel(DragType.BloodType);
    }

    /// <summary>
    /// Opens the photo picker and registers OnFinishGetPhoto both with GetPhoto and with the
    /// IOSPicket component, so either source can update the icon.
    /// </summary>
    private void OnUpdatePhotoClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click");
        CRPPanel.GetComponent<GetPhoto>().ShowPhoto();
        CRPPanel.GetComponent<GetPhoto>().OnFinishGetPhoto = new GetPhoto.FinishGetPhoto(OnFinishGetPhoto);
        CRPPanel.IOSPicket.OnGetSavePhoto = new picket.GetSavePhoto(OnFinishGetPhoto);
    }

    /// <summary>
    /// Without the saved-photo key nothing changes. Otherwise the saved photo's name is appended to
    /// iconName at most once: only while IsGetPhoto is false and the name is not already last. Then
    /// the last slot is selected and shown with GetPhoto's texture.
    /// </summary>
    private void OnFinishGetPhoto()
    {
        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto"))
        {
            if (CRPPanel.IsGetPhoto == false)
            {
                if (CRPPanel.iconName[CRPPanel.iconName.Count - 1] !=
                    PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto"))
                {
                    CRPPanel.iconName.Add(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto"));
                    CRPPanel.IsGetPhoto = true;
                }
            }
            // Example: with 6 built-in icons plus the appended photo, Count is 7 and photoIdx
            // becomes 6, the slot that SelectPhoto maps to the saved photo.
            CRPPanel.photoIdx = CRPPanel.iconName.Count - 1;
            CRPPanel.HeadIcon.mainTexture = CRPPanel.GetComponent<GetPhoto>().GetTexture.mainTexture;
            PlayerIconName = PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto");
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Clicking the backdrop closes the picker without saving. It runs the OnDragCancel set by
    /// ShowDragPanel (OnBirthCancel or OnBloodCancel) and plays the DragPanel's tween backwards.
    /// </summary>
    private void OnPlateClick()
    {
        CRPPanel.Plate.SetActive(false);
        CRPPanel.OnDragCancel();
        CRPPanel.DragPanel.GetComponent<TweenPosition>().Play(false);
    }

    /// <summary>
    /// Cancel handlers assigned to CRPPanel.OnDragCancel; each moves its box back.
    /// </summary>
    private void OnBirthCancel()
    {
        CRPPanel.BirthBoxMove(false);
    }
    private void OnBloodCancel()
    {
        CRPPanel.BloodBoxMove(false);
    }

    /// <summary>
    /// Builds a random name from RandomNameTable. The first and second name parts are each included
    /// with chance 4 in 10: Random.Range(0, 10) yields 0 to 9, and only 6 to 9 pass. A last name is
    /// always added.
    /// </summary>
    private void OnDiceClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Get");
        bool Action = false;
        CRPPanel.InputName.text = string.Empty;
        string StrFirstName = string.Empty;
        string StrLastName = string.Empty;
        int tmpCount = 0;

        Action = Random.Range(0, 10) > 5 ? true : false;
        if (Action)
        {
            // Integer Random.Range excludes the upper bound and starts at 1 here, so index 0 is
            // never drawn.
            tmpCount = Random.Range(1, CommonData.Instance.RandomNameTable.Data.Count);
            StrFirstName = CommonData.Instance.RandomNameTable.Data[tmpCount].m_firstName;
        }

        Action = Random.Range(0, 10) > 5 ? true : false;
        if (Action)
        {
            tmpCount = Random.Range(1, CommonData.Instance.RandomNameTable.Data.Count);
            StrFirstName += CommonData.Instance.RandomNameTable.Data[tmpCount].m_SecondName;
        }

        tmpCount = Random.Range(1, CommonData.Instance.RandomNameTable.Data.Count);
        StrLastName = CommonData.Instance.RandomNameTable.Data[tmpCount].m_LastName;

        // If the combined name is longer than 10 characters, only the last name is used. For
        // example, a 6-character first part plus a 5-character last name gives 11, so the first
        // part is dropped.
        if (StrFirstName.Length + StrLastName.Length <= 10)
        {
            CRPPanel.Name.text = StrFirstName + StrLastName;
        }
        else
        {
            CRPPanel.Name.text = StrLastName;
        }

        string EscapeStr = WWW.EscapeURL(CRPPanel.Name.text);

        CRPPanel.Name.color = Color.black;
        // Saved at once; OnOKClick later saves again from the input field, which is set to the
        // same text below.
        PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "UserName", EscapeStr);
        CRPPanel.InputName.text = CRPPanel.Name.text;
    }

    /// <summary>
    /// Saves the form and starts the creation check. An empty input deletes the UserName key, which
    /// leads to the missing-name message at the end.
    /// </summary>
    private void OnOKClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click");
        if (CRPPanel.InputName.text != string.Empty)
        {
            string EscapeStr = WWW.EscapeURL(CRPPanel.InputName.text);
            PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "UserName", EscapeStr);
        }
        else
        {
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "UserName");
        }

        // Defaults for values never picked. 19900101 matches the year wheel's default offset of 76
        // from 1914, and A is blood index 0 in SetBloodDrag.
        if (!PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue"))
        {
            PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue", "19900101");
        }

        if (!PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue"))
        {
            PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue", "A");
        }

        if (PlayerIconName == string.Empty)
        {//null--for the first time, To pass first icon.
            PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName", CRPPanel.iconName[0]);
        }
        else
        {
            PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "PlayerIconName", PlayerIconName);
        }

        // Three outcomes: a prohibited name shows an error box, a missing name shows another, and
        // otherwise showTipBox asks for confirmation before anything is sent.
        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserName"))
        {
            if (IsProhibitName())
            {
                // Text 208 is also the message OnCheckUserName shows when the server rejects the
                // name.
                string Cont = CommonData.Instance.uiContentTable.FindString(208);
                string Title = CommonData.Instance.uiContentTable.FindString(48);
                string LeftButton = CommonData.Instance.uiContentTable.FindString(61);
                CDaemon<CUIManager>.Instance.UIMessage(panel.transform, Cont, Title, gameObject, string.Empty, true, LeftButton, true);
            }
            else
            {
                showTipBox();
            }                       
        }
        else
        {
            string Cont = CommonData.Instance.uiContentTable.FindString(217);
            string Title = CommonData.Instance.uiContentTable.FindString(48);
            string LeftButton = CommonData.Instance.uiContentTable.FindString(61);
            CDaemon<CUIManager>.Instance.UIMessage(panel.transform, Cont, Title, gameObject, string.Empty, true, LeftButton, true);
        }
    }

    /// <summary>
    /// Called by the Loading object as its OnShowNextPage. It marks creation as finished for this
    /// account and requests player data.
    /// </summary>
    private void OpenNextPage()
    {
        PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "IsFinishCreateRole", 1);
        Game.GameApp.Instance.MsgHandler.GetPlayer(0);
    }

    /// <summary>
    /// Registers OnCheckUserName as the result callback before sending, so the reply is handled
    /// here. The name is unescaped, while birth and blood are sent as the stored strings.
    /// </summary>
    private void CheckUserName()
    {
        Game.GameApp.Instance.MsgHandler.Listener.OnCreatePlayerResult = new MsgListener.Callback(OnCheckUserName);
        Game.GameApp.Instance.MsgHandler.CreatePlayer(WWW.UnEscapeURL(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserName")),
            0, "PlayerInitialData", PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue"),
            PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue"));
    }

    /// <summary>
    /// ErrorCode 0 means creation succeeded: logs an analytics event with the account's values and
    /// shows the loading screen. Any other code shows the same error box used for a prohibited
    /// name.
    /// </summary>
    private void OnCheckUserName(WebMsg msg)
    {
        if (msg.ErrorCode == 0)
        {
            Dictionary<string,string> tmpDict = new Dictionary<string,string>();
            tmpDict.Add("ID", Game.GameApp.Instance.SelfData.AccountID);
            tmpDict.Add("Name", WWW.UnEscapeURL(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserName")));
            tmpDict.Add("Birthday", PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue"));
            tmpDict.Add("BloodType", PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue"));
            UMGameAnalyticsFunction.EventLog("CreatePlayer", tmpDict);

            DataComfirm();
           
        }
        else
        {
            string Cont = CommonData.Instance.uiContentTable.FindString(208);
            string Title = CommonData.Instance.uiContentTable.FindString(48);
            string LeftButton = CommonData.Instance.uiContentTable.FindString(61);
            CDaemon<CUIManager>.Instance.UIMessage(panel.transform, Cont, Title, gameObject, string.Empty, true, LeftButton, true);
        }
    }

    /// <summary>
    /// Builds the confirmation text from the stored name, the formatted birth date and the blood
    /// type; the box calls messagerecall with the result.
    /// </summary>
    private void showTipBox()
    {
        string strTitle = CommonData.Instance.uiContentTable.FindString(74);
        string strMessage = CommonData.Instance.uiContentTable.FindString(56) + " " + WWW.UnEscapeURL(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserName"))
            + "\n" + CommonData.Instance.uiContentTable.FindString(57) + " " + GetBirthValueFromPlayPrefs(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue"))
            + "\n" + CommonData.Instance.uiContentTable.FindString(58) + " " + PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue")
            + "\n\n" + CommonData.Instance.uiContentTable.FindString(241) + " ";
        string LeftButton = CommonData.Instance.uiContentTable.FindString(25);
        string RightButton = CommonData.Instance.uiContentTable.FindString(26);
        CDaemon<CUIManager>.Instance.UIMessage(panel.transform, strTitle, strMessage, LeftButton, RightButton, gameObject, "messagerecall", true);
    }

    /// <summary>
    /// Button id 1 proceeds to CheckUserName; any other id does nothing here, leaving the form as
    /// it is.
    /// </summary>
    private void messagerecall(ResultPacket packet)
    {
        if (packet.m_id == 1)
        {
            CheckUserName();
        }
        else
        {
        }
    }

    /// <summary>
    /// Adds the Loading prefab under the panel's parent at z -550 and hooks OpenNextPage to it. The
    /// panel is then hidden rather than destroyed, which is why the loader is not its child.
    /// </summary>
    private void DataComfirm()
    {
        GameObject Loading = Resources.Load("UI/Prefabs/Loading") as GameObject;
        manager.LoadingObj = NGUITools.AddChild(panel.transform.parent.gameObject, Loading);
        manager.LoadingObj.transform.localPosition = new Vector3(0.0f, 0.0f, -550.0f);
        manager.LoadingObj.GetComponent<Loading>().OnShowNextPage = new Loading.ShowNextPage(OpenNextPage);
        panel.SetActive(false);
    }

    /// <summary>
    /// A name is prohibited if, ignoring case, it contains any filter string. It is also prohibited
    /// if any character lies outside CJK unified ideographs (U+4E00 to U+9FA5), A-Z, a-z and 0-9.
    /// For example, 'Ann_1' fails on the underscore, and spaces fail too.
    /// </summary>
    private bool IsProhibitName()
    {
        string FixName = WWW.UnEscapeURL(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserName"));

        foreach (KeyValuePair<int, Game.NameFilterInfo> info in CommonData.Instance.nameFilterTable.Data)
        {
            if (FixName.ToLower().Contains(info.Value.m_FilterString.ToLower()))
                return true;
        }

        for (int i = 0; i < FixName.Length; ++i)
        {
            if (FixName[i] >= 0x4E00 && FixName[i] <= 0x9FA5)
                continue;
            if (FixName[i] >= 0x41 && FixName[i] <= 0x5A)
                continue;
            if (FixName[i] >= 0x61 && FixName[i] <= 0x7A)
                continue;
            if (FixName[i] >= 0x30 && FixName[i] <= 0x39)
                continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Moves photoIdx by Direction and wraps it. With 5 icons, -1 from 0 gives 4, and +1 from 4
    /// gives 5, which wraps to 0. Callers pass only -1, 0 or 1, which these checks cover.
    /// </summary>
    private void SelectPhoto(int Direction)
    {
        CRPPanel.photoIdx += Direction;
        if (CRPPanel.photoIdx < 0)
        {
            CRPPanel.photoIdx = CRPPanel.iconName.Count - 1;
        }
        else if (CRPPanel.photoIdx == CRPPanel.iconName.Count)
        {
            CRPPanel.photoIdx = 0;
        }

        // The last slot shows the picked photo's texture when a photo is marked and its key
        // exists. Every other slot loads Resources/Picture/ plus the icon name.
        if (CRPPanel.photoIdx == CRPPanel.iconName.Count - 1 && CRPPanel.IsGetPhoto &&
            PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto"))
        {
            CRPPanel.HeadIcon.mainTexture = CRPPanel.GetComponent<GetPhoto>().GetTexture.mainTexture;
            PlayerIconName = PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto");
        }
        else
        {
            string PhotoName = CRPPanel.iconName[CRPPanel.photoIdx];
            Texture2D PicData = Resources.Load("Picture/" + PhotoName) as Texture2D;
            CRPPanel.HeadIcon.mainTexture = PicData;
            PlayerIconName = PhotoName;
        }
    }

    /// <summary>
    /// Destroys the panel and any picker immediately, then nulls both references so that a later
    /// Show rebuilds the page.
    /// </summary>
    public override void Hide()
    {
        DestroyImmediate(panel);
        DestroyImmediate(CRPPanel.DragPanel);
        CleanUp();
    }

    private void CleanUp()
    {
        panel = null;
        CRPPanel.DragPanel = null;
    }


    /// <summary>
    /// Destroys any previous picker first so only one DragPanel exists, then builds a fresh one
    /// under the panel and wires its callbacks. Only the date picker gets OnReSetCorrelationValue,
    /// since blood type has no dependent wheel.
    /// </summary>
    private void ShowDragPanel(DragType dType)
    {
        DestroyImmediate(CRPPanel.DragPanel);
        GameObject DataDragPanel = Resources.Load("UI/Prefabs/DragPanel") as GameObject;
        CRPPanel.DragPanel = NGUITools.AddChild(panel, DataDragPanel);

        if (dType == DragType.TimeType)
        {
            // Year and month changes call TimeAdjustment, OK calls GetBirthValue, and a plate
            // click calls OnBirthCancel.
            CRPPanel.DragPanel.GetComponent<DragPanel>().OnReSetCorrelationValue = new DragPanel.ReSetCorrelationValue(TimeAdjustment);
            CRPPanel.DragPanel.GetComponent<DragPanel>().OnOkBtnClick = new DragPanel.OkBtnClick(GetBirthValue);
            CRPPanel.OnDragCancel = new CreateRolePagePanel.DragCancel(OnBirthCancel);
            SetTimeDrag(CRPPanel.DragPanel.GetComponent<DragPanel>());
        }
        else if (dType == DragType.BloodType)
        {
            CRPPanel.DragPanel.GetComponent<DragPanel>().OnOkBtnClick = new DragPanel.OkBtnClick(GetBloodValue);
            CRPPanel.OnDragCancel = new CreateRolePagePanel.DragCancel(OnBloodCancel);
            SetBloodDrag(CRPPanel.DragPanel.GetComponent<DragPanel>());
        }
    }

    /// <summary>
    /// Sets up three wheels (year, month, day) and turns them to the stored birth date. The
    /// yyyyMMdd value splits by integer division: 19900407 gives year 1990, month (19900407 -
    /// 19900000) / 100 = 4, and day 7. With no stored value, month and day stay 0.
    /// </summary>
    private void SetTimeDrag(DragPanel dPanel)
    {
        int year = 0, month = 0, day = 0;
        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue"))
        {
            year = int.Parse(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue")) / 10000;
            month = (int.Parse(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue")) - year * 10000) / 100;     
            day = int.Parse(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue")) - year * 10000 - month * 100;
        }

        dPanel.initDrag();
        dPanel.dragItem[0].id = 0;
        dPanel.dragItem[0].infoCount = 110;
        dPanel.dragItem[0].maxCount = 110;
        dPanel.dragItem[0].enable = true;
        dPanel.dragItem[0].IsUsingRingType = false;
        // Year wheel offset: the stored year minus 1914, or 76 (that is, 1990) when nothing is
        // stored.
        dPanel.dragItem[0].adjustmentCount = PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue") ? int.Parse(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue")) / 10000 - 1914 : 76;
        dPanel.dragItem[0].unitName = "年";

        // Labels run from 1914 through 1914 + infoCount inclusive.
        for (int i = 1914; i <= 1914 + dPanel.dragItem[0].infoCount; ++i)
            dPanel.dragItem[0].LabelInfo.Add(i.ToString());

        // Month and day are ring wheels whose read-out slot is adjustmentCount 3; GetBirthValue
        // and TimeAdjustment read LabelInfo at that index.
        dPanel.dragItem[1].id = 1;
        dPanel.dragItem[1].infoCount = 12;
        dPanel.dragItem[1].maxCount = 7;
        dPanel.dragItem[1].enable = true;
        dPanel.dragItem[1].IsUsingRingType = true;
        dPanel.dragItem[1].adjustmentCount = 3;
        dPanel.dragItem[1].unitName = "月";

        for (int i = 1; i <= dPanel.dragItem[1].infoCount; ++i)
            dPanel.dragItem[1].LabelInfo.Add(i.ToString());

        dPanel.dragItem[2].id = 2;
        dPanel.dragItem[2].infoCount = 31;
        dPanel.dragItem[2].maxCount = 7;
        dPanel.dragItem[2].enable = true;
        dPanel.dragItem[2].IsUsingRingType = true;
        dPanel.dragItem[2].adjustmentCount = 3;
        dPanel.dragItem[2].unitName = "日";

        for (int i = 1; i <= 31; ++i)
            dPanel.dragItem[2].LabelInfo.Add(i.ToString());

        // Must follow the label setup, because it builds the wheel items from dragItem before the
        // steps below move them.
        dPanel.DragPanelItemManager();

        // Three Down steps on month and day, then month-1 and day-1 Up steps. For a stored date of
        // April 7, that is 3 and 6 Up steps. With no stored date, month and day are 0, so no Up
        // steps run.
        for (int i = 0; i < 3; ++i)
        {
            dPanel.ResetItemInfo(DragPanel.DragType.Down, dPanel.dragItem[1]);
            dPanel.ResetItemInfo(DragPanel.DragType.Down, dPanel.dragItem[2]);
        }
        for (int i = 0; i < month - 1; ++i)
        {
            dPanel.ResetItemInfo(DragPanel.DragType.Up, dPanel.dragItem[1]);
        }
        for (int i = 0; i < day - 1; ++i)
        {
            dPanel.ResetItemInfo(DragPanel.DragType.Up, dPanel.dragItem[2]);
        }

        // Records each wheel panel's position after turning, as its starting position.
        dPanel.dragPanelObj[0].initPanelPos = dPanel.dragPanelObj[0].uiPanel.transform.localPosition;
        dPanel.dragPanelObj[1].initPanelPos = dPanel.dragPanelObj[1].uiPanel.transform.localPosition;
        dPanel.dragPanelObj[2].initPanelPos = dPanel.dragPanelObj[2].uiPanel.transform.localPosition;
    }

    /// <summary>
    /// DragPanel callback with the id of the wheel that moved. For the year (0) or month (1) wheel,
    /// it resizes the day wheel to the month's length in the chosen year by inserting or removing
    /// labels 29 to 31. It then steps the day wheel by adjustCount.
    /// </summary>
    private void TimeAdjustment(int id)
    {
        DragPanel dPanel = CRPPanel.DragPanel.GetComponent<DragPanel>();
        // GetDragValue(0) is called before dragItem[0].index is read to pick the year label.
        dPanel.GetDragValue(0);

        int Index = dPanel.dragItem[0].index;
        string temp = dPanel.dragItem[0].LabelInfo[Index];
        int year = int.Parse(temp);
        bool IsLeap = IsLeapYear(year);

        int adjustCount = 0;

        if (id != 2)
        {
            // The selected month and day are the labels at each ring's read-out slot,
            // adjustmentCount.
            int intMonth = int.Parse(dPanel.dragItem[1].LabelInfo[dPanel.dragItem[1].adjustmentCount]);
            int intDay = int.Parse(dPanel.dragItem[2].LabelInfo[dPanel.dragItem[2].adjustmentCount]);

            // 31-day months add whichever of 29, 30 and 31 are missing. Insert positions subtract
            // the day wheel's index. Example: 28 labels at index 5 put 29, 30 and 31 at positions
            // 23, 24 and 25.
            if (intMonth == 1 || intMonth == 3 || intMonth == 5 || intMonth == 7 ||
                   intMonth == 8 || intMonth == 10 || intMonth == 12)
            {
                if (dPanel.dragItem[2].infoCount == 28)
                {
                    dPanel.dragItem[2].LabelInfo.Insert(28 - dPanel.dragItem[2].index, "29");
                    dPanel.dragItem[2].LabelInfo.Insert(29 - dPanel.dragItem[2].index, "30");
                    dPanel.dragItem[2].LabelInfo.Insert(30 - dPanel.dragItem[2].index, "31");
                    if (intDay <= 3)
                    {
                        adjustCount = 3;
                    }
                }
                if (dPanel.dragItem[2].infoCount == 29)
                {
                    dPanel.dragItem[2].LabelInfo.Insert(29 - dPanel.dragItem[2].index, "30");
                    dPanel.dragItem[2].LabelInfo.Insert(30 - dPanel.dragItem[2].index, "31");
                    if (intDay <= 3)
                    {
                        adjustCount = 2;
                    }
                }
                else if (dPanel.dragItem[2].infoCount == 30)
                {
                    dPanel.dragItem[2].LabelInfo.Insert(30 - dPanel.dragItem[2].index, "31");
                    if (intDay <= 3)
                    {
                        adjustCount = 1;
                    }
                }
                dPanel.dragItem[2].infoCount = 31;
            }
            else if (intMonth == 4 || intMonth == 6 || intMonth == 9 || intMonth == 11)
            {
                // 30-day months grow a 28- or 29-day wheel to 30, or drop the 31 from a 31-day
                // wheel.
                if (dPanel.dragItem[2].infoCount == 28)
                {
                    dPanel.dragItem[2].LabelInfo.Insert(28 - dPanel.dragItem[2].index, "29");
                    dPanel.dragItem[2].LabelInfo.Insert(29 - dPanel.dragItem[2].index, "30");
                    if (intDay <= 3)
                    {
                        adjustCount = 2;
                    }
                }
                if (dPanel.dragItem[2].infoCount == 29)
                {
                    dPanel.dragItem[2].LabelInfo.Insert(29 - dPanel.dragItem[2].index, "30");
                    if (intDay <= 3)
                    {
                        adjustCount = 1;
                    }
                }
                else if (dPanel.dragItem[2].infoCount == 31)
                {
                    dPanel.dragItem[2].LabelInfo.RemoveRange(30 - dPanel.dragItem[2].index, 1);
                    if (intDay <= 3)
                    {
                        adjustCount = -1;
                    }
                }
                dPanel.dragItem[2].infoCount = 30;
            }
            else if (intMonth == 2)
            {
                // February in a common year shrinks the wheel to 28. When the wheel index is past
                // 28, labels are removed from both the end and the front of the list, index is
                // reset to 28, and the step count is fixed rather than tied to the selected day.
                if (IsLeap == false)
                {
                    if (dPanel.dragItem[2].infoCount == 29)
                    {
                        dPanel.dragItem[2].LabelInfo.RemoveRange(28 - dPanel.dragItem[2].index, 1);
                        if (intDay <= 3)
                        {
                            adjustCount = -1;
                        }
                    }
                    else if (dPanel.dragItem[2].infoCount == 30)
                    {
                        if (dPanel.dragItem[2].index <= 28)
                        {
                            dPanel.dragItem[2].LabelInfo.RemoveRange(28 - dPanel.dragItem[2].index, 2);
                            if (intDay <= 3)
                            {
                                adjustCount = -2;
                            }
                        }
                        else
                        {
                            dPanel.dragItem[2].LabelInfo.RemoveRange(29, 1);
                            dPanel.dragItem[2].LabelInfo.RemoveRange(0, 1);
                            dPanel.dragItem[2].index = 28;
                            adjustCount = -1;
                        }
                    }
                    else if (dPanel.dragItem[2].infoCount == 31)
                    {
                        if (dPanel.dragItem[2].index <= 28)
                        {
                            dPanel.dragItem[2].LabelInfo.RemoveRange(28 - dPanel.dragItem[2].index, 3);
                            if (intDay <= 3)
                            {
                                adjustCount = -3;
                            }
                        }
                        else if (dPanel.dragItem[2].index == 29)
                        {
                            dPanel.dragItem[2].LabelInfo.RemoveRange(30, 1);
                            dPanel.dragItem[2].LabelInfo.RemoveRange(0, 2);
                            dPanel.dragItem[2].index = 28;
                            adjustCount = -2;
                        }
                        else
                        {
                            dPanel.dragItem[2].LabelInfo.RemoveRange(29, 2);
                            dPanel.dragItem[2].LabelInfo.RemoveRange(0, 1);
                            dPanel.dragItem[2].index = 28;
                            adjustCount = -1;
                        }
                    }

                    dPanel.dragItem[2].infoCount = 28;
                }
                else
                {
                    // Leap-year February grows a 28-day wheel to 29 or shrinks a 30- or 31-day
                    // wheel to 29.
                    if (dPanel.dragItem[2].infoCount == 28)
                    {
                        dPanel.dragItem[2].LabelInfo.Insert(28 - dPanel.dragItem[2].index, "29");
                        if (intDay <= 3)
                        {
                            adjustCount = 1;
                        }
                    }
                    else if (dPanel.dragItem[2].infoCount == 30)
                    {
                        dPanel.dragItem[2].LabelInfo.RemoveRange(29 - dPanel.dragItem[2].index, 1);
                        if (intDay <= 3)
                        {
                            adjustCount = -1;
                        }
                    }
                    else if (dPanel.dragItem[2].infoCount == 31)
                    {
                        if (dPanel.dragItem[2].index <= 29)
                        {
                            dPanel.dragItem[2].LabelInfo.RemoveRange(29 - dPanel.dragItem[2].index, 2);
                        }
                        else
                        {
                            dPanel.dragItem[2].LabelInfo.RemoveRange(30, 1);
                            dPanel.dragItem[2].LabelInfo.RemoveRange(0, 1);
                            dPanel.dragItem[2].index = 29;
                        }
                        if (intDay <= 3)
                        {
                            adjustCount = -2;
                        }
                    }

                    dPanel.dragItem[2].infoCount = 29;
                }
            }
        }

        // NoMove refreshes the day wheel after its labels changed; then a positive adjustCount
        // steps Up and a negative one steps Down. Example: common-year February from a 31-day
        // wheel at index 10 removes 3 labels, and if the selected day is 3 or less, the wheel
        // steps Down three times.
        dPanel.ResetItemInfo(DragPanel.DragType.NoMove, dPanel.dragItem[2]);

        if (adjustCount > 0)
        {
            for (int i = 0; i < adjustCount; ++i)
            {
                dPanel.ResetItemInfo(DragPanel.DragType.Up, dPanel.dragItem[2]);
            }
        }
        else
        {
            for (int i = 0; i < -adjustCount; ++i)
            {
                dPanel.ResetItemInfo(DragPanel.DragType.Down, dPanel.dragItem[2]);
            }
        }
    }

    /// <summary>
    /// Gregorian rule: 2004 and 2000 are leap years, while 1900 is not, since it is divisible by
    /// 100 but not by 400.
    /// </summary>
    private bool IsLeapYear(int year)
    {
        if (year % 4 == 0)
        {
            if (year % 100 == 0 && year % 400 != 0)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a blood picker that uses only the middle wheel; the outer two are disabled.
    /// </summary>
    private void SetBloodDrag(DragPanel dPanel)
    {
        int index = 0;

        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue"))
        {
            // Maps A, B and O to 0, 1 and 2, and any other stored text to 3, the position of AB.
            index = PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue") == "A" ? 0 : PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue") == "B" ? 1 : PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue") == "O" ? 2 : 3;
        }

        dPanel.initDrag();
        dPanel.dragItem[0].enable = false;
        dPanel.dragItem[0].IsUsingRingType = false;

        // Sets the middle wheel's clip range height (w) to 220.
        Vector4 rangePT = dPanel.SubDrag[1].GetComponent<UIPanel>().clipRange;
        rangePT.w = 220.0f;
        dPanel.SubDrag[1].GetComponent<UIPanel>().clipRange = rangePT;

        dPanel.dragItem[1].id = 1;
        dPanel.dragItem[1].infoCount = 8;
        dPanel.dragItem[1].maxCount = 5;
        dPanel.dragItem[1].enable = true;
        dPanel.dragItem[1].IsUsingRingType = true;
        dPanel.dragItem[1].adjustmentCount = 2;
        dPanel.dragItem[1].unitName = string.Empty;
        // The four types appear twice, giving the ring 8 labels.
        dPanel.dragItem[1].LabelInfo.Add("A");
        dPanel.dragItem[1].LabelInfo.Add("B");
        dPanel.dragItem[1].LabelInfo.Add("O");
        dPanel.dragItem[1].LabelInfo.Add("AB");
        dPanel.dragItem[1].LabelInfo.Add("A");
        dPanel.dragItem[1].LabelInfo.Add("B");
        dPanel.dragItem[1].LabelInfo.Add("O");
        dPanel.dragItem[1].LabelInfo.Add("AB");

        dPanel.dragItem[2].enable = false;
        dPanel.dragItem[2].IsUsingRingType = false;

        dPanel.DragPanelItemManager();

        // Two Down steps, then index Up steps; a stored O gives two Up steps. GetBloodValue reads
        // LabelInfo at adjustmentCount 2.
        for (int i = 0; i < 2; ++i)
        {
            dPanel.ResetItemInfo(DragPanel.DragType.Down, dPanel.dragItem[1]);
        }
        for (int i = 0; i < index; ++i)
        {
            dPanel.ResetItemInfo(DragPanel.DragType.Up, dPanel.dragItem[1]);
        }

        dPanel.dragPanelObj[1].initPanelPos = dPanel.dragPanelObj[1].uiPanel.transform.localPosition;
    }

    /// <summary>
    /// OK callback of the date picker. It reads the year at the wheel's index and month and day at
    /// their read-out slot, stores them as yyyyMMdd (April 7, 1990 becomes 19900407), and shows
    /// them with unit labels. It closes the plate and box and plays the picker tween backwards
    /// without destroying it.
    /// </summary>
    private void GetBirthValue()
    {
        if (CRPPanel.DragPanel != null)
        {
            DragPanel dPanel = CRPPanel.DragPanel.GetComponent<DragPanel>();
            dPanel.GetDragValue(0);

            string year = dPanel.dragItem[0].LabelInfo[dPanel.dragItem[0].index];
            int intYear = int.Parse(year);
            int month = int.Parse(dPanel.dragItem[1].LabelInfo[dPanel.dragItem[1].adjustmentCount]);
            int day = int.Parse(dPanel.dragItem[2].LabelInfo[dPanel.dragItem[2].adjustmentCount]);

            PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "UserBirthValue", intYear.ToString("0000") + month.ToString("00") + day.ToString("00"));
            CRPPanel.Birth.text = "  " + intYear.ToString("0000") + "年  " +
                month.ToString("00") + "月  " + day.ToString("00") + "日";

            CRPPanel.Plate.SetActive(false);
            CRPPanel.BirthBoxMove(false);
            CRPPanel.DragPanel.GetComponent<TweenPosition>().Play(false);
        }
    }

    /// <summary>
    /// OK callback of the blood picker. It stores the label at read-out slot 2, updates the text,
    /// closes the plate and box and destroys the picker immediately.
    /// </summary>
    private void GetBloodValue()
    {
        if (CRPPanel.DragPanel != null)
        {
            DragPanel dPanel = CRPPanel.DragPanel.GetComponent<DragPanel>();
            string bValueMap = dPanel.dragItem[1].LabelInfo[dPanel.dragItem[1].adjustmentCount];
            PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "UserBloodValue", bValueMap);
            CRPPanel.Blood.text = bValueMap;

            CRPPanel.Plate.SetActive(false);
            CRPPanel.BloodBoxMove(false);
            DestroyImmediate(CRPPanel.DragPanel);
        }
    }

    /// <summary>
    /// Turns a yyyyMMdd string into display text; 19900101 becomes '1990 年01 月01 日'. int.Parse
    /// throws on text that is not a plain integer.
    /// </summary>
    private string GetBirthValueFromPlayPrefs(string s)
    {
        int tmp = int.Parse(s);
        int intYear = tmp / 10000;
        int month = (tmp - intYear * 10000) / 100;
        int day = tmp - intYear * 10000 - month * 100;

        return intYear.ToString() + " 年" + month.ToString("00") + " 月" + day.ToString("00") + " 日";
    }
}
