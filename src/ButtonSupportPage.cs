/*
 * Runs a tap-to-support screen: each tap, while gold remains, spends one gold coin and adds one
 * point (two during fever time) to the chosen idol's displayed support value. Each tap also adds
 * to a pending batch for the server. Show builds the panel from a prefab and wires its button,
 * drag and gift-button callbacks back to this component. PanelInit then fills in both idols,
 * mirroring the layout when the right side was picked. Update flushes the batch (addSupValue,
 * costCount) every 15 seconds and polls the server for both support values. Leaving plays an exit
 * animation, flushes the batch and pops the page, and OnDestroy flushes again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonSupportPage : UIPageManager.UIPage
{
    private GameObject BuyGoldSubWin;
    private GameObject BuySilverSubWin;

    /// <summary>
    /// Instantiated panel; null before Show and after Hide, and Update and GetIdolSupValue test it
    /// before touching the panel.
    /// </summary>
    private GameObject panel;
    private UIPageManager manager;
    private GameObject buttonSupportTip;
    /// <summary>
    /// Idol being supported: taps raise its supportValue locally, while oppenentIdolData changes
    /// only from server replies.
    /// </summary>
    public CompetitorBattlePage.idolData idolData;
    public CompetitorBattlePage.idolData oppenentIdolData;
    /// <summary>
    /// Pending batch for the server; both are zeroed right after every send, so they only hold what
    /// was tapped since the last send.
    /// </summary>
    public int addSupValue = 0;
    public int costCount = 0;
    /// <summary>
    /// Seconds since the last timed send and the last support poll, compared against sendServerTime
    /// and callServerTime in Update.
    /// </summary>
    private float tempTime = 0.0f;
    private float reGetsupTime = 0.0f;
    public GameObject msgBox;
    /// <summary>
    /// Points added to the batch per tap, normal and fever; set in Awake.
    /// </summary>
    private int NormalSupAddValue;
    private int FeverSupAddValue;
    /// <summary>
    /// True when idolData is drawn in the P slots (left); false swaps it into the O slots.
    /// </summary>
    private bool IsSupportLeft;
    public AnimationClip[] ButtonSupportPageAni;
    
    private GameObject acceptGiftBtn;
    private AcceptGiftBtn AGBtn;
    private ButtonSupportPagePanel BSPPanel;
    private float callServerTime = 15.0f;
    private float sendServerTime = 15.0f;
    /// <summary>
    /// While true, a tap opens the confirmation box instead of supporting; the box's
    /// OnchageTickEnable callback changes it.
    /// </summary>
    private bool checkInfoBoxEable = true;

    //-----------------//
    void Start(){
        Resources.UnloadUnusedAssets();
    }
    void Awake(){
        NormalSupAddValue = 1;
        FeverSupAddValue = 2;
    }
    
    void ShowBoom(){
        GameAudioManager.PlaySound ("Sound/SE/Boom");
    }
    
    void Update(){
        // Both timers grow every frame; tempTime is reset on each interval even when nothing was
        // pending.
        tempTime += Time.deltaTime;
        reGetsupTime += Time.deltaTime;
        if (tempTime > sendServerTime) {
            if (costCount > 0) {
              SendServerCost ();
            }
            tempTime = 0.0f;
        }
        
        // Polls the server for current support values; GetIdolSupValue skips the request while no
        // panel exists.
        if (reGetsupTime > callServerTime) {
            GetIdolSupValue();
            reGetsupTime = 0.0f;
        }
        
        // SetState reads BSPPanel, so it only runs while the panel exists.
        if (panel != null) {
            SetState ();
        }
        
        // Keeps the gift button label equal to mainPage.GiftItemCount every frame.
        if(AGBtn != null){
            AGBtn.count.text = manager.mainPage.GiftItemCount.ToString();
        }
    }
    
    public override void Initialize(UIPageManager manager)
    {
        // SetupUI and most handlers dereference manager, so this must run before Show.
        this.manager = manager;
    }
    
    public override UIPanel PagePanel
    {
        // Reads the UIPanel from the instantiated panel, so it is only meaningful between Show and
        // Hide.
        get { return panel.GetComponent<UIPanel>(); }
    }

    //-------------------------------
    public override string Name
    {
        get { return "ButtonSupportPage"; }
    }

    public override void Show(UIPageManager.UIPage p)
    {
        // Invoke calls ShowBoom by name half a second later, so that method must keep its name.
        Invoke("ShowBoom",0.5F);
        // Removes a panel left from an earlier Show so two panels never stack.
        if(panel != null)
            DestroyImmediate(panel);
        SetupUI(p.PagePanel.gameObject);
    }
 /// <summary>
 /// Switches the main page to the old heading and hides its menu, then instantiates the page and
 /// gift-button prefabs and wires their callbacks.
 /// </summary>
 void SetupUI(GameObject parent){
    if (manager.mainPage != null) {
                     manager.mainPage.GetComponent<MainPage>().SetMainMenuEnble(false);
                     manager.mainPage.OldHeadingEnable(true);
                     manager.mainPage.HeadingEnable(false);
                     manager.mainPage.HeadingInfoBtnEnable(false);
      }
        // Construct panel
        GameObject newPanel = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
        panel = NGUITools.AddChild(parent, newPanel);
        panel.name = Name + "Panel";
        BSPPanel = panel.GetComponent<ButtonSupportPagePanel>();

        GameObject GiftBtnTemp = Resources.Load("UI/Prefabs/AcceptGiftBtn") as GameObject;
        acceptGiftBtn = NGUITools.AddChild(BSPPanel.GiftBtnObj,GiftBtnTemp);
        AGBtn = acceptGiftBtn.GetComponent<AcceptGiftBtn>();
        // Gift button presses come back through sendInfoToServer.
        AGBtn.OnSendInfoToServer = sendInfoToServer;
        AGBtn.manager = manager;
          // Zero gifts shows an empty label; OnSupportBtnClick treats that empty text as 0.
          if(manager.mainPage.GiftItemCount > 0){
            AGBtn.count.text = manager.mainPage.GiftItemCount.ToString();
          }else{
              AGBtn.count.text = string.Empty;
          }
        
        //------------------//
        BSPPanel.OnChangeSmallPeopleState = ChangeSmallPeopleState;
        // Both button components get this object and a method name, so SupportBtnClick and
        // SupportBtnPress must keep these names.
        BSPPanel.SupportBtn.GetComponent<UIButtonMessage>().target = this.gameObject;
        BSPPanel.SupportBtn.GetComponent<UIButtonMessage>().functionName = "SupportBtnClick";
        BSPPanel.SupportBtn.GetComponent<UIButtonMessageEx>().target = this.gameObject;
        BSPPanel.SupportBtn.GetComponent<UIButtonMessageEx>().functionName = "SupportBtnPress";
        // Dragging off the button stops the repeating support started by a press.
        BSPPanel.SupportBtn.GetComponent<Drag>().OnGetDragVec2 = stopAddScore;
        BSPPanel.OnShowFeverParticle = FeverParticleShow;
        
        // The back action is routed both through the main page button and the manager's back
        // function; both end in BackBtnClick.
        manager.mainPage.OnBackBtnClick = BackBtnClick;
        manager.SetBackFunction(this.gameObject,"BackBtnClick");
        AddParticle();
        // The two small-people particles are created half a second after the line particle.
        Invoke("AddSmallPeopleParticle",0.5F);
        //Teaching
        TeachScript.teachScript.ShowButtonSupportPageTeaching(manager);

        // ButtonSupportPageAni needs at least two clips; the first two are handed to SetAnimation
        // before the enter animation plays.
        SetAnimation(ButtonSupportPageAni[0],ButtonSupportPageAni[1]);
        PlayEnterAnimation();
    }
    
    /// <summary>
    /// Stores both idols and the chosen side; the labels and pictures are only filled when BSPPanel
    /// exists, i.e. after Show.
    /// </summary>
    public void PanelInit(int actID,CompetitorBattlePage.idolData iData, CompetitorBattlePage.idolData oData , bool IsClickLeft){
        
        idolData = iData;
        oppenentIdolData = oData;
        IsSupportLeft = IsClickLeft;
        if(BSPPanel != null){
            manager.mainPage.SetTitleString(iData.name);

            // Left: the supported idol takes the P slots and the arrow icon is turned 180 degrees
            // on Y. Right: the idols swap slots and the arrow is left as it is.
            if(IsClickLeft){
                //button supportLeft
                
                this.gameObject.AddComponent<DownloadAgent>().DownloadWithTexture(BSPPanel.PPic, iData.picName2, null, null, WebAsync.DType.Png, "ButtonSupportPage");
                this.gameObject.AddComponent<DownloadAgent>().DownloadWithTexture(BSPPanel.OPic, oData.picName2, null, null, WebAsync.DType.Png, "ButtonSupportPage");
                BSPPanel.PName.text = iData.name;
                BSPPanel.OName.text = oData.name;
                BSPPanel.PSupportValue.text = iData.supportValue.ToString();
                BSPPanel.OSupportValue.text = oData.supportValue.ToString();
                BSPPanel.SupportArrowIcon.transform.localEulerAngles = new Vector3(0,180,0);
            }else{
                this.gameObject.AddComponent<DownloadAgent>().DownloadWithTexture(BSPPanel.OPic, iData.picName2, null, null, WebAsync.DType.Png, "ButtonSupportPage");
                this.gameObject.AddComponent<DownloadAgent>().DownloadWithTexture(BSPPanel.PPic, oData.picName2, null, null, WebAsync.DType.Png, "ButtonSupportPage");
                BSPPanel.OName.text = iData.name;
                BSPPanel.PName.text = oData.name;
                BSPPanel.OSupportValue.text = iData.supportValue.ToString();
                BSPPanel.PSupportValue.text = oData.supportValue.ToString();
                
            }  
        }
    }
    
    /// <summary>
    /// Particles live under manager.ParticleCamera, not under the panel, so destroying the panel
    /// does not remove them and each is destroyed here.
    /// </summary>
    public override void Hide()
    {
        DestroyImmediate (panel);
        DestroyImmediate (msgBox);
        DestroyImmediate (BSPPanel.ParticleBtn);
        DestroyImmediate (BSPPanel.ParticleLine);
        DestroyImmediate (BSPPanel.ParticlePSPeople);
        DestroyImmediate (BSPPanel.ParticleOSPeople);
        FeverParticleClear();
        CleanUp ();
    }
    
    /// <summary>
    /// Nulls the references so Update, GetIdolSupValue and the particle code see the page as
    /// closed.
    /// </summary>
    void CleanUp(){
        panel = null;
        msgBox = null;
        BSPPanel.ParticlePSPeople = null;
        BSPPanel.ParticleOSPeople = null;
        BSPPanel.ParticleBtn = null;
        BSPPanel.ParticleLine = null;
    }
    
    /// <summary>
    /// Destroys only the panel's Contents object and keeps the panel itself.
    /// </summary>
    void FakeHiding(){
        DestroyImmediate(panel.GetComponent<ButtonSupportPagePanel>().Contents);
        CleanPart();
    }
    

    //------call back
    void CleanPart(){
    }
    
    /// <summary>
    /// Stops any repeating support first, then applies the same gate as a press. While the activity
    /// is running, a tap either shows the confirmation box (reused if it exists) or supports
    /// directly. Otherwise a message offers a return through BackToVoteList.
    /// </summary>
    void SupportBtnClick () {
        StopCoroutine("StartAddScore");
        if(manager.ChickActivityTime()){
            if(checkInfoBoxEable){
                if(msgBox == null){
                    // The confirmation box is created once and then only re-shown through its
                    // Plate object.
                    GameObject newMsgBox = Resources.Load("UI/Prefabs/UICheckMessageBox") as GameObject;
                    msgBox = NGUITools.AddChild(BSPPanel.UICheckMessagebox, newMsgBox);
                    msgBox.transform.localPosition = new Vector3(0,0,-30);
                    msgBox.GetComponent<UICheckMessageBox>().OnchageTickEnable = changeCheckInfoBoxEable;
                }else{
                    msgBox.GetComponent<UICheckMessageBox>().Plate.SetActive(true);
                }
            }else{
                OnSupportBtnClick();
            }
        }else{
            
            // The message text and button label come from the content tables by fixed index.
            string MsgContent = CommonData.Instance.uiContentTable.FindString(215);
            string sOK = CommonData.Instance.offlineContentTable.FindString(4);
            CDaemon<CUIManager>.Instance.UIMessage(panel.transform, MsgContent, sOK, this.gameObject, "BackToVoteList", true);
            //show have be end Message
        }
    }
    /// <summary>
    /// Same gate as a click, then starts the repeat whatever the gate decided; the coroutine is
    /// started by name so StopCoroutine("StartAddScore") can stop it.
    /// </summary>
    void SupportBtnPress(){
        if(manager.ChickActivityTime()){
            if(checkInfoBoxEable){
                if(msgBox == null){
                    GameObject newMsgBox = Resources.Load("UI/Prefabs/UICheckMessageBox") as GameObject;
                    msgBox = NGUITools.AddChild(BSPPanel.UICheckMessagebox, newMsgBox);
                    msgBox.transform.localPosition = new Vector3(0,0,-30);
                    msgBox.GetComponent<UICheckMessageBox>().OnchageTickEnable = changeCheckInfoBoxEable;
                }else{
                    msgBox.GetComponent<UICheckMessageBox>().Plate.SetActive(true);
                }
            }else{
                OnSupportBtnClick();
            }
        }else{
            
            string MsgContent = CommonData.Instance.uiContentTable.FindString(215);
            string sOK = CommonData.Instance.offlineContentTable.FindString(4);
            CDaemon<CUIManager>.Instance.UIMessage(panel.transform, MsgContent, sOK, this.gameObject, "BackToVoteList", true);
            //show have be end Message
        }
        StartCoroutine("StartAddScore",0.25f);
    }
    
    void stopAddScore(Vector2 v2){
        StopCoroutine("StartAddScore");
    }
    
    /// <summary>
    /// Reschedules itself every 0.25 seconds until a click, a drag or running out of gold stops it;
    /// held for one second, a press supports at 0 and then at about 0.25, 0.5, 0.75 and 1.0
    /// seconds.
    /// </summary>
    IEnumerator StartAddScore(float time){
        // The press itself has supported once, so each round waits before it supports.
        yield return new WaitForSeconds(time);
        if(manager.ChickActivityTime()){
            
            if(checkInfoBoxEable){
                if(msgBox == null){
                    GameObject newMsgBox = Resources.Load("UI/Prefabs/UICheckMessageBox") as GameObject;
                    msgBox = NGUITools.AddChild(BSPPanel.UICheckMessagebox, newMsgBox);
                    msgBox.transform.localPosition = new Vector3(0,0,-30);
                    msgBox.GetComponent<UICheckMessageBox>().OnchageTickEnable = changeCheckInfoBoxEable;
                }else{
                    msgBox.GetComponent<UICheckMessageBox>().Plate.SetActive(true);
                }
            }else{
                OnSupportBtnClick();
            }
            
        }else{
            
            string MsgContent = CommonData.Instance.uiContentTable.FindString(215);
            string sOK = CommonData.Instance.offlineContentTable.FindString(4);
            CDaemon<CUIManager>.Instance.UIMessage(panel.transform, MsgContent, sOK, this.gameObject, "BackToVoteList", true);
            //show have be end Message
        }
        StartCoroutine("StartAddScore",0.25f);
    }
    
    void BackToVoteList(){
        // Returns to the vote list by popping pages down to it.
        manager.PopPagesTo("VoteListPage");
    }
    
    void AddSmallPeopleParticle(){
        if(BSPPanel != null){
            // Two small-people particles side by side, at x 0 and 0.55.
            BSPPanel.ParticlePSPeople = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.ParticleSmallPeopleRef);
            BSPPanel.ParticlePSPeople.transform.localPosition = new Vector3(0,-0.15f,0);
            BSPPanel.ParticleOSPeople = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.ParticleSmallPeopleRef);
            BSPPanel.ParticleOSPeople.transform.localPosition = new Vector3(0.55f,-0.15f,0);
        }
    }
    
    void AddParticle(){
        BSPPanel.ParticleLine = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.ParticleLinePeopleRef);
    }
    
    /// <summary>
    /// Fever replaces the two small-people particles with one fever particle, shifted to x 0.9 when
    /// the right side was chosen. Leaving fever rebuilds the same two particles
    /// AddSmallPeopleParticle makes.
    /// </summary>
    public void ChangeSmallPeopleState(bool enable){
        DestroyImmediate(BSPPanel.ParticlePSPeople);
        DestroyImmediate(BSPPanel.ParticleOSPeople);
        BSPPanel.ParticlePSPeople = null;
        BSPPanel.ParticleOSPeople = null;
        if(enable){
            BSPPanel.ParticlePSPeople = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.ParticleFeverSmallPeopleRef);
            //default is left
            if(!IsSupportLeft){
                BSPPanel.ParticlePSPeople.transform.localPosition = new Vector3(0.9f,0,0);   
            }
        }else{
            BSPPanel.ParticlePSPeople = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.ParticleSmallPeopleRef);
            BSPPanel.ParticlePSPeople.transform.localPosition = new Vector3(0,-0.15f,0);
            BSPPanel.ParticleOSPeople = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.ParticleSmallPeopleRef);
            BSPPanel.ParticleOSPeople.transform.localPosition = new Vector3(0.55f,-0.15f,0);
        }
    }
    
    /// <summary>
    /// Stores the tick choice from the confirmation box, then performs the support the box was
    /// opened for.
    /// </summary>
    void changeCheckInfoBoxEable(bool b){
        checkInfoBoxEable = b;
        OnSupportBtnClick();
    }   
     
    /// <summary>
    /// Does nothing while the web connection is down. Otherwise it plays the tap effect and
    /// advances the state line. It then spawns a message tip and a value tip, and either spends a
    /// coin or reports not enough gold.
    /// </summary>
    void OnSupportBtnClick(){
        if(!manager.WebConnectState()){
            return;
        }
        BSPPanel.ParticleBtn = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.ParticleBtnPeopleRef);
        BSPPanel.ParticleBtn.transform.localPosition = new Vector3(0,-0.3f,0);
        // The tap particle removes itself after 1.5 seconds.
        BSPPanel.ParticleBtn.GetComponent<SelfDestroy>().timeToDestroy = 1.5f;
        GameAudioManager.PlaySound ("Sound/SE/Combo");
        SetStateLine (BSPPanel);
        if (buttonSupportTip == null)
         buttonSupportTip = Resources.Load("UI/Prefabs/ButtonSupportTip") as GameObject;
        // The message tip sits at the centre; the value tip floats from y 345 to 445 above the
        // chosen side, at x -100 for left and 320 for right.
        GameObject tempObj = NGUITools.AddChild(BSPPanel.SupportParent,buttonSupportTip);
        tempObj.transform.localPosition = new Vector3(0.0f,0,-50.0f);
        GameObject tempValueObj = NGUITools.AddChild(BSPPanel.SupportParent,buttonSupportTip);

        if(IsSupportLeft){
            tempValueObj.GetComponent<TweenPosition>().from = new Vector3(-100.0f,345,-50.0f);
            tempValueObj.GetComponent<TweenPosition>().to = new Vector3(-100.0f,445,-50.0f);
        }else{
            tempValueObj.GetComponent<TweenPosition>().from = new Vector3(320, 345f, -50.0f);
            tempValueObj.GetComponent<TweenPosition>().to = new Vector3(320, 445f, -50.0f);
        }
        
  
        tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.effectStyle = UILabel.Effect.Outline;
        tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.effectDistance = new Vector2(2.0f,2.0f);
        tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.effectColor = Color.black;
        // Spending happens only with gold left. For example, with 3 coins on a normal tap, coins
        // fall to 2. costCount, addSupValue, supportValue and the gift count each rise by 1.
        if (Game.GameApp.Instance.SelfData.GoldCoin > 0)
        {
            manager.mainPage.GiftItemCount ++;
             // An empty label counts as 0, so int.Parse is never given an empty string.
             if(AGBtn.count.text == string.Empty){
                AGBtn.count.text = "1";
             }else{
                AGBtn.count.text = (int.Parse(AGBtn.count.text) + 1).ToString();
             }
            AGBtn.ShowAddAnimation();
            Game.GameApp.Instance.SelfData.GoldCoin--;
            costCount ++;
            idolData.btnClickCount ++;
            // During fever the batch grows by FeverSupAddValue while the shown value adds 2
            // directly; the two match only while FeverSupAddValue stays 2.
            if(BSPPanel.feverTime){
                string showText = idolData.name + CommonData.Instance.uiContentTable.FindString(544);
                addSupValue = addSupValue + FeverSupAddValue;
                idolData.supportValue = idolData.supportValue + 2;
                if(IsSupportLeft){
                    BSPPanel.PSupportValue.text = idolData.supportValue.ToString();
                }else{
                    BSPPanel.OSupportValue.text = idolData.supportValue.ToString();
                }
                tempObj.GetComponent<ButtonSupportTip>().TipInfo.transform.localScale = new Vector3(80,80,80);
                 tempObj.GetComponent<ButtonSupportTip>().TipInfo.text = showText;
                tempObj.GetComponent<ButtonSupportTip>().TipInfo.color = Color.yellow;
                tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.transform.localScale = new Vector3(40,40,40);
                
                tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.text = "+2";
                tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.color = Color.yellow;
            }else{
             string showText = idolData.name + CommonData.Instance.uiContentTable.FindString(518);
             addSupValue = addSupValue + NormalSupAddValue;
             idolData.supportValue = idolData.supportValue + 1;
                 tempObj.GetComponent<ButtonSupportTip>().TipInfo.text = showText;
             if(IsSupportLeft){
                    BSPPanel.PSupportValue.text = idolData.supportValue.ToString();
                }else{
                    BSPPanel.OSupportValue.text = idolData.supportValue.ToString();
                }
               tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.transform.localScale = new Vector3(40,40,40);
               tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.text = "+1";
            }
                 
        }else{
            // Out of gold: the repeat is stopped, the message tip turns red and the value tip is
            // left empty.
            manager.ShowGoldNotEnough();
            StopCoroutine("StartAddScore");
            tempObj.GetComponent<ButtonSupportTip>().TipInfo.text = CommonData.Instance.uiContentTable.FindString(524);
            tempObj.GetComponent<ButtonSupportTip>().TipInfo.color = Color.red;
            tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.transform.localScale = new Vector3(40,40,40);
            tempValueObj.GetComponent<ButtonSupportTip>().TipInfo.text = string.Empty;
        } 
    }
    
    
     /// <summary>
     /// Called every frame. Fill percent is the distance ClipPos.x has moved from StartClipPos.x
     /// over the full start-to-end span. For example, start 0, end 200 and clip 50 give 25%, which
     /// selects the 10–30 band. Above 100 the sprite is left unchanged.
     /// </summary>
     private void SetState()
    {
        UISprite StateSprite = BSPPanel.State.GetComponent<UISprite>();
        float percen = ((BSPPanel.ClipPos.x - BSPPanel.StartClipPos.x) / (BSPPanel.EndClipPos.x - BSPPanel.StartClipPos.x)) * 100.0f;

        if (percen <= 10.0f){
            StateSprite.spriteName = "F4_p13";
        }
        else if (percen > 10.0f && percen <= 30.0f){
            StateSprite.spriteName = "F4_p14";
        }
        else if(percen > 30.0f && percen <= 60.0f){
            StateSprite.spriteName = "F4_p15";
        }
        else if (percen > 60.0f && percen <= 80.0f){
            StateSprite.spriteName = "F4_p16";
        }
        else if (percen > 80.0f && percen <= 100.0f){
            StateSprite.spriteName = "F4_p17";
        }
    }
     /// <summary>
     /// Outside fever, each tap moves ClipPos.x by the full span divided by FillAmount, so
     /// FillAmount taps cover start to end. For example, span 200 with FillAmount 20 moves it 10
     /// per tap, taking 20 taps. The sprite is picked from the percent before this step; during
     /// fever nothing moves.
     /// </summary>
     private void SetStateLine(ButtonSupportPagePanel bSPagePanel)
    {
        UISprite StateSprite = bSPagePanel.State.GetComponent<UISprite>();
        float percen = ((bSPagePanel.ClipPos.x - bSPagePanel.StartClipPos.x) / (bSPagePanel.EndClipPos.x - bSPagePanel.StartClipPos.x)) * 100.0f;
        if (!bSPagePanel.feverTime)
        {
            if (percen <= 10.0f)
            {
                StateSprite.spriteName = "F4_p26_1";
            }
            else if (percen > 10.0f && percen <= 30.0f)
            {
                StateSprite.spriteName = "F4_p26_2";
            }
            else if (percen > 30.0f && percen <= 60.0f)
            {
                StateSprite.spriteName = "F4_p26_3";
            }
            else if (percen > 60.0f && percen <= 80.0f)
            {
                StateSprite.spriteName = "F4_p26_4";
            }
            else if (percen > 80.0f && percen <= 100.0f)
            {
                StateSprite.spriteName = "F4_p26_5";
            }
            bSPagePanel.ClipPos.x = bSPagePanel.ClipPos.x + (bSPagePanel.EndClipPos.x - bSPagePanel.StartClipPos.x) / bSPagePanel.FillAmount;
            bSPagePanel.StateLinePanel.clipRange = bSPagePanel.ClipPos;
        }

    }
    
    //send to server!!
    void sendInfoToServer(){
        //if have gift to open
        if(costCount > 0){
            // With a pending batch it is flushed, and the gift box opens when the reply reaches
            // ReSetGiftNum. Otherwise the box opens at once if gifts are waiting or the button's
            // countdown finished.
            Game.GameApp.Instance.MsgHandler.Listener.OnSendSupportValue = ReSetGiftNum;
            Game.GameApp.Instance.MsgHandler.SendSupportValue(manager.m_ActivityInfo.ActivityID, idolData.id , addSupValue , costCount);
            
            addSupValue = 0;
            costCount = 0;
            tempTime = 0;
        }else if(manager.mainPage.GiftItemCount > 0 || AGBtn.CountDownFinish){ 
            AGBtn.ShowGiftBoxOpen();
        }
    }

    
    /// <summary>
    /// Adds each reward's amount and one to its count in GiftInfoDic, raises GiftItemCount by the
    /// number of rewards, then opens the gift box.
    /// </summary>
    void ReSetGiftNum(WebMsg msg){
        Game.SendSupportValue Result = (Game.SendSupportValue)msg;
        for(int i=0;i<Result.m_RewardList.Count;i++){
            manager.mainPage.GiftInfoDic[Result.m_RewardList[i].ID].amount += Result.m_RewardList[i].Amount;
            manager.mainPage.GiftInfoDic[Result.m_RewardList[i].ID].count ++;
        }
        
        manager.mainPage.GiftItemCount += Result.m_RewardList.Count;
        AGBtn.ShowGiftBoxOpen();
    }
    
   /// <summary>
   /// Sends only when something is pending. OnSendSupportValue is a single assigned slot, so
   /// whichever send assigned it last decides which handler is in place for the reply.
   /// </summary>
   void SendServerCost(){
    
        if(addSupValue != 0 || costCount != 0){
        
            Game.GameApp.Instance.MsgHandler.Listener.OnSendSupportValue = OnSendServerCost;
            Game.GameApp.Instance.MsgHandler.SendSupportValue(manager.m_ActivityInfo.ActivityID, idolData.id , addSupValue , costCount);
            
            addSupValue = 0;
            costCount = 0;
        }
        
        
            // Restarts the 15-second send interval whether or not anything was sent.
            tempTime = 0;
    }

    
    /// <summary>
    /// Merges rewards into GiftInfoDic like ReSetGiftNum but leaves GiftItemCount and the gift box
    /// untouched.
    /// </summary>
    void OnSendServerCost(WebMsg msg){
        Game.SendSupportValue Result = (Game.SendSupportValue)msg;
        for(int i=0;i<Result.m_RewardList.Count;i++){
            manager.mainPage.GiftInfoDic[Result.m_RewardList[i].ID].amount += Result.m_RewardList[i].Amount;
            manager.mainPage.GiftInfoDic[Result.m_RewardList[i].ID].count ++;
        }
        Debug.Log(manager.mainPage.GiftItemCount.ToString());
        Debug.Log("OnSendSupportValueFinish!");
    }
    
    //---------
    void GetIdolSupValue(){
        // Polls only while the page is shown; replies go to ReSetSupValue.
        if(panel != null){
            Game.GameApp.Instance.MsgHandler.Listener.OnGetCompetitorSup = ReSetSupValue;
            Game.GameApp.Instance.MsgHandler.GetCompetitorSup(manager.m_ActivityInfo.ActivityID);
        }
    }
    
    /// <summary>
    /// Error replies are ignored. The supported idol's value is only ever raised, so taps not yet
    /// sent are not lost to a lagging server total. For example, local 120 with server 115 stays
    /// 120, while server 130 gives 130. The opponent's value is always taken from the server.
    /// </summary>
    void ReSetSupValue(WebMsg msg){
        if(msg.ErrorCode == WebErrorCode.NoError){

            Game.GetCompetitorSup result = (Game.GetCompetitorSup)msg;
            foreach(var item in result.m_CompetitorInfo){
                if(idolData.id == item.ID){
                    if(idolData.supportValue < item.Support){
                        idolData.supportValue = item.Support;
                        if(IsSupportLeft){
                            BSPPanel.PSupportValue.text = idolData.supportValue.ToString();
                        }else{
                            BSPPanel.OSupportValue.text = idolData.supportValue.ToString();
                        }
                    }
                }else if(oppenentIdolData.id == item.ID){
                    oppenentIdolData.supportValue = item.Support;
                    if(IsSupportLeft){
                        BSPPanel.OSupportValue.text = oppenentIdolData.supportValue.ToString();
                    }else{
                        BSPPanel.PSupportValue.text = oppenentIdolData.supportValue.ToString();
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Fever effects go under the particle camera and stay until FeverParticleClear.
    /// </summary>
    void FeverParticleShow(){
        BSPPanel.FeverShowObj = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.FeverShow);
        BSPPanel.FeverShowRoomObj = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.FeverShowRoom);
        BSPPanel.FeverShowSmokeObj = NGUITools.AddChild(manager.ParticleCamera, BSPPanel.FeverShowSmoke);
    }
    /// <summary>
    /// Called from Hide and BackBtnClick; the references are nulled after destruction.
    /// </summary>
    void FeverParticleClear(){
        DestroyImmediate (BSPPanel.FeverShowObj);
        DestroyImmediate (BSPPanel.FeverShowRoomObj);
        DestroyImmediate (BSPPanel.FeverShowSmokeObj);
        BSPPanel.FeverShowObj = null;
        BSPPanel.FeverShowRoomObj = null;
        BSPPanel.FeverShowSmokeObj = null;
    }
    /// <summary>
    /// The page is not popped here; the leave animation calls LeaveAniCompleted when done, while
    /// particles are removed immediately.
    /// </summary>
    public void BackBtnClick(){
         GameAudioManager.PlaySound ("Sound/SE/Return");
        
        PlayLeaveAnimation("LeaveAniCompleted");
        DestroyImmediate (BSPPanel.ParticlePSPeople);
        DestroyImmediate (BSPPanel.ParticleOSPeople);
        FeverParticleClear();
    }
    
    void LeaveAniCompleted(){
            // Flushes the pending batch before the page is popped.
            SendServerCost();
            manager.PopPage();
    }
    
    void OnDestroy(){
        // A last flush; when the batch was already sent, SendServerCost finds both counters at
        // zero and sends nothing.
        SendServerCost();
    }
}
