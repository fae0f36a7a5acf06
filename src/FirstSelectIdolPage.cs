/*
 * Runs a five-step first-idol selection flow on an NGUI panel built from a prefab: a start screen,
 * a place list, a type choice, a head-to-head idol contest and a confirm screen.
 * FirstSelectIdolPagePanel forwards its button methods to the handlers wired in SetupUI. Each step
 * change tweens one step container off screen along x and brings another to the centre. The
 * contest keeps its shared state in _SelectIdolList, _PKCount and the two portrait objects, and
 * control passes between SetIdolPKPicture1/2, OnIdolChoose and the Reset methods through timed
 * Invoke calls. Confirming saves the choice, updates player data and hands off to a tutorial,
 * whose end pushes the main pages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;
public class FirstSelectIdolPage : UIPageManager.UIPage {
	GameObject panel;
	GameObject Contents;
	MainPage main;
	UIPageManager manager;
	
	/// <summary>
	/// Must hold at least four clips. Indices 0 and 1 become "Win" and "Lose" on the Player01
	/// portrait, and indices 2 and 3 do the same on Player02.
	/// </summary>
	public AnimationClip[] IdolPkAnimations;
	
	/// <summary>
	/// Only stores the manager, which is used later to pop this page and to push the idol list,
	/// main and menu pages.
	/// </summary>
	public override void Initialize(UIPageManager manager) {
		this.manager = manager;
		
	}
	
	public override UIPanel PagePanel {
		get {
			return panel.transform.GetComponent<UIPanel>();
		}
	}
	
	public override string Name {
		get {
			return "FirstSelectIdolPage";
		}
	}

	 
	/// <summary>
	/// The first Show builds the panel under the caller's panel. Later Shows, while the panel still
	/// exists, reload this account's saved selection (default ID 1) into _FinalSelectedIdolID and
	/// refresh the confirm step with it.
	/// </summary>
	public override void Show(UIPageManager.UIPage p) {
		DownLoadManager.Instance.ClearPageDL(Name);

		if (panel != null) {
			_FinalSelectedIdolID = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdolSelectedID", 1);
			InitialConfirmSelectedIdol();
		}
		else SetupUI(p.PagePanel.gameObject);
	}
	
	/// <summary>
	/// Destroys the panel at once and clears the reference, so the next Show takes the SetupUI
	/// branch and rebuilds everything.
	/// </summary>
	public override void Hide() {
		GameObject.DestroyImmediate(panel);  
		CleanUp();
	}
	
	void CleanUp()
	{
		panel = null;
	}

	void SetupUI(GameObject parent)
	{
		GameObject OBJ_FirstSelectIdolPage = Resources.Load("UI/Prefabs/FirstSelectIdolPagePanel") as GameObject;
		panel = NGUITools.AddChild(parent, OBJ_FirstSelectIdolPage);
		panel.transform.localPosition = new Vector3(0f, 0f, -50f);
		// The panel's button methods reach this page only through these delegate assignments. A
		// delegate left unassigned makes its button do nothing.
		FirstSelectIdolPagePanel _FirstSelectIdolPagePanel = panel.GetComponent<FirstSelectIdolPagePanel>();
		_FirstSelectIdolPagePanel.OnStartClick = OnStartClick;
		_FirstSelectIdolPagePanel.OnGoToStep2 = OnGoToStep2;
		_FirstSelectIdolPagePanel.OnGoToStep3 = OnGoToStep3;
		_FirstSelectIdolPagePanel.OnGoToStep4 = OnGoToStep4;
		_FirstSelectIdolPagePanel.OnGoToStep5 = OnGoToStep5;
		_FirstSelectIdolPagePanel.OnBackToStep1 = OnBackToStep1;
		_FirstSelectIdolPagePanel.OnBackToStep2 = OnBackToStep2;
		_FirstSelectIdolPagePanel.OnBackToStep3 = OnBackToStep3;
		_FirstSelectIdolPagePanel.OnBackToStep4 = OnBackToStep4;
		_FirstSelectIdolPagePanel.OnPlaceButtonCheck = OnPlaceButtonCheck;
		_FirstSelectIdolPagePanel.OnPlaceButtonClick = OnPlaceButtonClick;
		_FirstSelectIdolPagePanel.OnTypeSelect = OnTypeSelect;
		_FirstSelectIdolPagePanel.OnIdolChoose = OnIdolChoose;
		_FirstSelectIdolPagePanel.OnIdolSelectDone = OnIdolSelectDone;
		_FirstSelectIdolPagePanel.OnReplayIdolSelect = OnReplayIdolSelect;
		_FirstSelectIdolPagePanel.OnOpenIdolList = OnOpenIdolList;
		
		InitialPlaceList();
	}

	#region Page Control
	/// <summary>
	/// Forward steps slide the current container to x = -900 and the next one to x = 0 over 0.30 s.
	/// Back steps slide the current one to 900 and the previous one to 0, so containers before the
	/// visible step wait at -900 and those after it wait at 900.
	/// </summary>
	void OnGoToStep2() { // from initial to PlaceList
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step1, 0.30f, new Vector3(-900f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step2, 0.30f, new Vector3(0f, 0f, 0f));
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}
	
	void OnGoToStep3() { // from PlaceList to TypeSelect
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step2, 0.30f, new Vector3(-900f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step3, 0.30f, new Vector3(0f, 0f, 0f));
	}
	
	void OnGoToStep4() { // from TypeSelect to IdolPK
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step3, 0.30f, new Vector3(-900f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step4, 0.30f, new Vector3(0f, 0f, 0f));
		SetStep4Title();
		// InitialIdolPK runs 0.5 s later, after the 0.30 s slide has finished, and each contest
		// starts with a fresh shuffle and a zeroed count.
		Invoke("InitialIdolPK", 0.5f);
	}
	
	void OnGoToStep5() { // from IdolPk to Confirm
		// Zero-duration tweens make this switch instant, because OnIdolPKDone has already spent 2
		// s animating the winner.
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step4, 0f, new Vector3(-900f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step5, 0f, new Vector3(0f, 0f, 0f));
		InitialConfirmSelectedIdol();
	}
	
	void OnBackToStep1() {
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step1, 0.30f, new Vector3(0f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step2, 0.30f, new Vector3(900f, 0f, 0f));
		GameAudioManager.PlaySound("Sound/SE/Return");
	}
	
	void OnBackToStep2() {
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step2, 0.30f, new Vector3(0f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step3, 0.30f, new Vector3(900f, 0f, 0f));
		GameAudioManager.PlaySound("Sound/SE/Return");
	}
	
	void OnBackToStep3() {
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step3, 0.30f, new Vector3(0f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step4, 0.30f, new Vector3(900f, 0f, 0f));
		// The contest portraits are destroyed 0.5 s later, after Step4 has slid off, so entering
		// Step4 again builds new ones.
		Invoke("DestoryIdolPKGameobject", 0.5f);
		GameAudioManager.PlaySound("Sound/SE/Return");
	}

	void OnBackToStep4() {
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step4, 0.30f, new Vector3(0f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step5, 0.30f, new Vector3(900f, 0f, 0f));
		GameAudioManager.PlaySound("Sound/SE/Return");
	}
	#endregion
	
	void InitialPlaceList() {
		UIGrid PlaceGrid = panel.GetComponent<FirstSelectIdolPagePanel>().PlaceList;
		GameObject PlaceGridGameobject = PlaceGrid.gameObject;
		
		// Place IDs run from 1 to the table count inclusive. Each item is named with its ID, so
		// OnPlaceButtonClick can parse the ID back from the button name.
		for (int i = 1; i <= CommonData.Instance.PlaceTable.Get_Count(); i++) {
			GameObject OBJ_PlaceItem = Resources.Load("UI/Prefabs/PlaceItem") as GameObject;
			GameObject PlaceItem = NGUITools.AddChild(PlaceGridGameobject, OBJ_PlaceItem);
			PlaceItem.transform.localPosition = new Vector3(0f, 0f, 0f);
			PlaceItem.name = i.ToString();
			PlaceItem.transform.FindChild("Label").GetComponent<UILabel>().text = CommonData.Instance.PlaceTable.Get_Place(i);
			// Using the grid as the radio root keeps one place checked at a time. The panel
			// receives both the checkbox and the button messages.
			PlaceItem.GetComponent<UICheckbox>().radioButtonRoot = PlaceGridGameobject.transform;
			PlaceItem.GetComponent<UICheckbox>().eventReceiver = panel;
			PlaceItem.GetComponent<UIButtonMessage>().target = panel;
		}
	}

	void DestoryIdolPKGameobject() {
		Destroy(_IdolPKPlayer01);
		Destroy(_IdolPKPlayer02);
	}

	void OnPlaceButtonCheck(bool Checked) {
		
	}
	
	void OnPlaceButtonClick(GameObject btn) {
		// The button name holds the ID set in InitialPlaceList; for example, the third item is
		// named "3" and gives ID 3.
		_SelectedPlaceID = Convert.ToInt32(btn.name);
		Invoke("DelayGoToStep3", 0.5f);
		// Block stays active through the 0.5 s wait, and DelayGoToStep3 turns it off after
		// starting the slide. This stops a second place click from queueing another step change
		// during the delay.
		panel.GetComponent<FirstSelectIdolPagePanel>().Block.SetActive(true);
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}
	
	void DelayGoToStep3() {
		OnGoToStep3();
		panel.GetComponent<FirstSelectIdolPagePanel>().Block.SetActive(false);
	}

	void OnTypeSelect(GameObject btn) {
		// Only the first character of the button name is read, so a name starting with "2" selects
		// type 2. A non-digit first character makes Convert.ToInt32 throw.
		_SelectedType = Convert.ToInt32(btn.name.Substring(0, 1));
		OnGoToStep4();
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}
	
	void SetStep4Title() {
		// Types 1 to 4 each get their own title sprite; any other value leaves the sprite as it
		// was.
		switch (_SelectedType) {
		case 1:
			panel.GetComponent<FirstSelectIdolPagePanel>().Step4Title.spriteName = "F4_p127";
			break;
		case 2:
			panel.GetComponent<FirstSelectIdolPagePanel>().Step4Title.spriteName = "F4_p127_2";
			break;
		case 3:
			panel.GetComponent<FirstSelectIdolPagePanel>().Step4Title.spriteName = "F4_p127_3";
			break;
		case 4:
			panel.GetComponent<FirstSelectIdolPagePanel>().Step4Title.spriteName = "F4_p127_4";
			break;
		}
	}
	
	void InitialIdolPK() {
		_PKCount = 0;
		_SelectIdolList = GetSelectIdolList();
		SetIdolPKPicture1();
		SetIdolPKPicture2();
	}
	
	/// <summary>
	/// Collects each idol that both IsIdolInShow and Get_Choosen accept, then shuffles them by
	/// inserting each one at a random index from 0 to the current count. For example, keys 3, 7, 9
	/// with draws 0, 0, 2 give [3], then [7, 3], then [7, 3, 9].
	/// </summary>
	List<int> GetSelectIdolList() {
		List<int> KeyList = new List<int>();
		foreach (int ID in CommonData.Instance.boysDataTable.Data.Keys) {
			if (CommonData.Instance.boysDataTable.IsIdolInShow(ID) && CommonData.Instance.boysDataTable.Get_Choosen(ID)) KeyList.Add(ID);
		}
		
		System.Random rand = new System.Random();
		List<int> RandList = new List<int>();
		foreach (int k in KeyList) {
			RandList.Insert(rand.Next(RandList.Count + 1), k);
		}
		
		KeyList = RandList;
		return KeyList;
	}
	
	
	int _SelectedPlaceID;
	int _SelectedType;
	/// <summary>
	/// Destroys the previous Player01 portrait first, then either ends the contest or builds a new
	/// portrait for the next shuffled idol. The new portrait slides in from x = 700 to 201 over 0.5
	/// s.
	/// </summary>
	void SetIdolPKPicture1() {
		Destroy(_IdolPKPlayer01);
		
		// The two opening portraits bring _PKCount to 2, and each later replacement adds 1, so the
		// third choice brings it to 5. The fourth choice calls a replacement that sees 5, has just
		// destroyed the loser, and hands the surviving winner to OnIdolPKDone. So four choices
		// among five portraits decide the result.
		if (_PKCount != 0 && _PKCount % 5 == 0) {    // 重組靠左的臉
			OnIdolPKDone(_IdolPKPlayer02, _Player02ID);
			_PKCount = 0;
			return;
		}
		
		ABAssetModel TempModel = new ABAssetModel();
		GameObject parent = panel.GetComponent<FirstSelectIdolPagePanel>().IdolPKTextureParent;
		AssetModel.Instance.CheckBundleDownloadStatus("SetIdolPKPicture");
		GameObject OBJ_IdolPKPlayer = Resources.Load("UI/Prefabs/IdolPKPlayer") as GameObject;
		_IdolPKPlayer01 = NGUITools.AddChild(parent, OBJ_IdolPKPlayer);
		_IdolPKPlayer01.transform.localPosition = new Vector3(700f, 11f, 0f);
		_IdolPKPlayer01.name = "Player01";
		
		// _SelectIdolList must hold at least one ID here. The front entry is shown and then
		// removed, and an emptied list is refilled with a new shuffle, so idols can reappear once
		// all have been shown.
		string PlayPicPath = CommonData.Instance.boysDataTable.Get_HelloPic(_SelectIdolList[0]);
		// A local placeholder texture is set first, and then AssetModel.LoadTexture is asked for
		// the idol's picture under this page's name.
		_IdolPKPlayer01.transform.FindChild("PlayerPic1").GetComponent<UITexture>().mainTexture = Resources.Load("Picture/body00001") as Texture2D;
		AssetModel.Instance.LoadTexture(_IdolPKPlayer01.transform.FindChild("PlayerPic1").GetComponent<UITexture>(), PlayPicPath, Name);
		_IdolPKPlayer01.transform.FindChild("PlayerID1").GetComponent<UILabel>().text = CommonData.Instance.boysDataTable.Get_Name(_SelectIdolList[0]);
		// The portrait's name "Player01" is what OnIdolChoose switches on when the panel receives
		// the click.
		_IdolPKPlayer01.GetComponent<UIButtonMessage>().target = panel;
		_IdolPKPlayer01.AddComponent<Animation>();
		_IdolPKPlayer01.animation.AddClip(IdolPkAnimations[0], "Win");
		_IdolPKPlayer01.animation.AddClip(IdolPkAnimations[1], "Lose");
		
		TweenPosition.Begin(_IdolPKPlayer01, 0.5f, new Vector3(201f, 11f, 0f));
		_Player01ID = _SelectIdolList[0];
		_SelectIdolList.RemoveAt(0);
		
		if (_SelectIdolList.Count == 0) _SelectIdolList = GetSelectIdolList();
		_PKCount++;
	}
	
	/// <summary>
	/// Mirrors SetIdolPKPicture1 for the Player02 portrait. This one enters from x = -700 to -201,
	/// uses clips 2 and 3, and on a count of 5 passes Player01 as the winner.
	/// </summary>
	void SetIdolPKPicture2() {
		Destroy(_IdolPKPlayer02);
		
		if (_PKCount != 0 && _PKCount % 5 == 0) {    // 重組靠右的臉
			OnIdolPKDone(_IdolPKPlayer01, _Player01ID);
			_PKCount = 0;
			return;
		}
		
		ABAssetModel TempModel = new ABAssetModel();
		GameObject parent = panel.GetComponent<FirstSelectIdolPagePanel>().IdolPKTextureParent;
		AssetModel.Instance.CheckBundleDownloadStatus("SetIdolPKPicture");
		GameObject OBJ_IdolPKPlayer = Resources.Load("UI/Prefabs/IdolPKPlayer") as GameObject;
		_IdolPKPlayer02 = NGUITools.AddChild(parent, OBJ_IdolPKPlayer);
		_IdolPKPlayer02.transform.localPosition = new Vector3(-700f, 11f, 0f);
		_IdolPKPlayer02.name = "Player02";
		
	    string PlayPicPath = CommonData.Instance.boysDataTable.Get_HelloPic(_SelectIdolList[0]);
		_IdolPKPlayer02.transform.FindChild("PlayerPic1").GetComponent<UITexture>().mainTexture = Resources.Load("Picture/body00001") as Texture2D;
		AssetModel.Instance.LoadTexture(_IdolPKPlayer02.transform.FindChild("PlayerPic1").GetComponent<UITexture>(), PlayPicPath, Name);
		_IdolPKPlayer02.transform.FindChild("PlayerID1").GetComponent<UILabel>().text = CommonData.Instance.boysDataTable.Get_Name(_SelectIdolList[0]);
		_IdolPKPlayer02.GetComponent<UIButtonMessage>().target = panel;
		_IdolPKPlayer02.AddComponent<Animation>();
		_IdolPKPlayer02.animation.AddClip(IdolPkAnimations[2], "Win");
		_IdolPKPlayer02.animation.AddClip(IdolPkAnimations[3], "Lose");
		
		TweenPosition.Begin(_IdolPKPlayer02, 0.5f, new Vector3(-201f, 11f, 0f));
		_Player02ID = _SelectIdolList[0];
		_SelectIdolList.RemoveAt(0);
		
		if (_SelectIdolList.Count == 0) _SelectIdolList = GetSelectIdolList();
		_PKCount++;
	}
	
	List<int> _SelectIdolList = new List<int>();
	int _PKCount;
	int _Player01ID;
	int _Player02ID;
	GameObject _IdolPKPlayer01;
	GameObject _IdolPKPlayer02;
	/// <summary>
	/// Both colliders are turned off so only one choice counts while the animations play. The loser
	/// is replaced at 1.5s, and the Reset call at 2s clears the winner mark and turns input back
	/// on while both portraits are there.
	/// </summary>
	void OnIdolChoose(GameObject btn) {
		switch (btn.name) {
		    case "Player01":
			{
			_IdolPKPlayer01.transform.FindChild("WinPic").gameObject.SetActive(true);
			_IdolPKPlayer01.GetComponent<BoxCollider>().enabled = false;
			_IdolPKPlayer02.GetComponent<BoxCollider>().enabled = false;
			_IdolPKPlayer01.animation.Play("Win");
			_IdolPKPlayer02.animation.Play("Lose");
			// Player02 lost, so SetIdolPKPicture2 either replaces it or, on the deciding round,
			// ends the contest.
			Invoke("SetIdolPKPicture2", 1.5f);
			Invoke("ResetPlayer01", 2f);
			break;
			}
		    case "Player02":
			{
			_IdolPKPlayer02.transform.FindChild("WinPic").gameObject.SetActive(true);
			_IdolPKPlayer02.GetComponent<BoxCollider>().enabled = false;
			_IdolPKPlayer01.GetComponent<BoxCollider>().enabled = false;
			_IdolPKPlayer02.animation.Play("Win");
			_IdolPKPlayer01.animation.Play("Lose");
			Invoke("SetIdolPKPicture1", 1.5f);
			Invoke("ResetPlayer02", 2f);
			break;
			}
		}
		GameAudioManager.PlaySound("Sound/SE/Like");
	}
	
	/// <summary>
	/// Runs 0.5 s after the loser's replacement. Unity's == treats a destroyed object as null, so
	/// after the deciding round, where the loser is destroyed and not replaced, neither collider is
	/// re-enabled and the winner stays unclickable while OnIdolPKDone runs.
	/// </summary>
	void ResetPlayer01() {
		if (_IdolPKPlayer01 != null) {
			_IdolPKPlayer01.transform.FindChild("WinPic").gameObject.SetActive(false);
			if (_IdolPKPlayer02 != null) _IdolPKPlayer01.GetComponent<BoxCollider>().enabled = true;
			
		}
		if (_IdolPKPlayer02 != null) _IdolPKPlayer02.GetComponent<BoxCollider>().enabled = true;
	}
	
	void ResetPlayer02() {
		if (_IdolPKPlayer02 != null) {
			_IdolPKPlayer02.transform.FindChild("WinPic").gameObject.SetActive(false);
			if (_IdolPKPlayer01 != null) _IdolPKPlayer02.GetComponent<BoxCollider>().enabled = true;
		}
		if (_IdolPKPlayer01 != null) _IdolPKPlayer01.GetComponent<BoxCollider>().enabled = true;
	}
	int _FinalSelectedIdolID;
	GameObject _FinalSelectedIdol;
	/// <summary>
	/// Disables the winner's collider and records its ID and object. Over 2 s it moves the winner
	/// to (0, 95) and fades the VS sprite to alpha 0, then OnGoToStep5 shows the confirm step.
	/// _FinalSelectedIdol is kept so OnReplayIdolSelect can destroy it.
	/// </summary>
	void OnIdolPKDone(GameObject Idol, int IdolID) {
		Idol.GetComponent<BoxCollider>().enabled = false;
		_FinalSelectedIdolID = IdolID;
		_FinalSelectedIdol = Idol;
		GameObject PlayerPic = null;
		if (Idol.transform.FindChild("PlayerPic1") != null) PlayerPic = Idol.transform.FindChild("PlayerPic1").gameObject;
		else if (Idol.transform.FindChild("PlayerPic2") != null) PlayerPic = Idol.transform.FindChild("PlayerPic2").gameObject;
		TweenPosition.Begin(Idol, 2f, new Vector3(0f, 95f, 0f));
		TweenAlpha.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().VS.gameObject, 2f, 0f);
		Invoke("OnGoToStep5", 2f);
	}
	
	/// <summary>
	/// Shows a placeholder body picture, requests the real picture and frames the idol's name with
	/// star symbols. It reads only _FinalSelectedIdolID, which is set by OnIdolPKDone or Show.
	/// </summary>
	void InitialConfirmSelectedIdol() {
		AssetModel.Instance.CheckBundleDownloadStatus("InitialConfirmSelectedIdol");
		ABAssetModel TempModel = new ABAssetModel();
		FirstSelectIdolPagePanel Step5Panel = panel.GetComponent<FirstSelectIdolPagePanel>();
		Step5Panel.Step5IdolTexture.mainTexture = TempModel.GetAsset("Picture/body00001") as Texture2D;
		AssetModel.Instance.LoadTexture(Step5Panel.Step5IdolTexture, CommonData.Instance.boysDataTable.Get_HelloPic(_FinalSelectedIdolID), Name);
		Step5Panel.Step5IdolName.text = "★☆" + CommonData.Instance.boysDataTable.Get_Name(_FinalSelectedIdolID) + "☆★";
	}

	GameObject goSFX_Trans_in;
	/// <summary>
	/// Saves the final choice for this account and starts loading the idol's introduction voice. It
	/// then applies the card change, unlocks the idol, adds it to the focus list only if it isn't
	/// there yet, and sets the teach progress key to 2. OnSFXDone follows 2 s later while the
	/// transition effect plays.
	/// </summary>
	void OnIdolSelectDone() {
		GameAudioManager.PlaySound("Sound/SE/Show");
		goSFX_Trans_in = NGUITools.AddChild(panel, panel.GetComponent<FirstSelectIdolPagePanel>().F4_sfx_trans_in);
		goSFX_Trans_in.transform.localScale = new Vector3(860f, 640f, 640f);
		PlayerPrefs.SetInt((GameApp.Instance.SelfData.AccountID + "FirstSelectIdol"), _FinalSelectedIdolID);
		VoiceAssetPreLoader.Instance.StartLoadIdolIntroduce(_FinalSelectedIdolID);
		GameApp.Instance.SelfData.AddCard(System.Convert.ToInt32(RewardType.IdolFragment).ToString(), -1);
		GameApp.Instance.MsgHandler.UnlockIdol(_FinalSelectedIdolID);
		if (!GameApp.Instance.SelfData.ContainsFocusIdol(_FinalSelectedIdolID)) GameApp.Instance.SelfData.AddFocusIdol(_FinalSelectedIdolID);
		PlayerPrefs.SetInt(TeachScript.teachScript.PFKey, 2);
		Invoke("OnSFXDone", 2f);
	}
	
	/// <summary>
	/// This page is popped before the tutorial opens, with AVGEnd as the tutorial's completion
	/// callback. The transition effect object is destroyed last.
	/// </summary>
	void OnSFXDone() {
		manager.PopPage();
		TeachScript.teachScript.OpenAVGTeachMode(manager, _FinalSelectedIdolID, AVGEnd);
		Destroy(goSFX_Trans_in);
	}

	/// <summary>
	/// OnIdolPKDone left _PKCount at 0, so the two calls below build a fresh pair from what remains
	/// of the current shuffled list and bring the count back to 2. The VS sprite returns to full
	/// opacity, and Step4 comes back instantly.
	/// </summary>
	void OnReplayIdolSelect() {
		Destroy(_FinalSelectedIdol);
		TweenAlpha.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().VS.gameObject, 0f, 1f);
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step5, 0f, new Vector3(900f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step4, 0f, new Vector3(0f, 0f, 0f));
		SetIdolPKPicture1();
		SetIdolPKPicture2();
		GameAudioManager.PlaySound("Sound/SE/Return");
	}

	void OnOpenIdolList() {
		// The pushed page calls OnPKButtonClick back. The cast result is used directly, so the
		// page pushed under this name must be a FirstSelectIdolSelectPage.
		FirstSelectIdolSelectPage _FirstSelectIdolSelectPage = manager.PushPage("FirstSelectIdolSelectPage") as FirstSelectIdolSelectPage;
		_FirstSelectIdolSelectPage.OnPKButtonClick = OnPKButtonClick;
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}
	
	/// <summary>
	/// Starts a new contest with a fresh shuffle and jumps from the confirm step straight to Step4
	/// with zero-duration tweens.
	/// </summary>
	void OnPKButtonClick() {
		InitialIdolPK();
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step5, 0f, new Vector3(900f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step4, 0f, new Vector3(0f, 0f, 0f));
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}
	
	/// <summary>
	/// Skips the place and type steps: Step1 leaves and Step5 arrives at once, and then the idol
	/// list page is pushed.
	/// </summary>
	void OnStartClick() {
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step1, 0f, new Vector3(-900f, 0f, 0f));
		TweenPosition.Begin(panel.GetComponent<FirstSelectIdolPagePanel>().Step5, 0f, new Vector3(0f, 0f, 0f));
		OnOpenIdolList();
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}

	/// <summary>
	/// Only logs the inbox count; the WebMsg argument is not read.
	/// </summary>
	void LoadOfficialLogDateDone(WebMsg Msg) {
		Debug.Log("LoadOfficialLogDateDone");
		Debug.Log("Game.GameApp.Instance.SelfData.Inbox Count:" + GameApp.Instance.SelfData.Inbox.Count);
	}

	/// <summary>
	/// Sets teach progress to 3, then pushes MainPage followed by MenuPage.
	/// </summary>
	void AVGEnd() {
		PlayerPrefs.SetInt(TeachScript.teachScript.PFKey, 3);
		manager.PushPage("MainPage");
		manager.PushPage("MenuPage");
	}
}
