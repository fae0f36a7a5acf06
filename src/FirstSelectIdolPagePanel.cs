/*
 * Holds inspector references to the five step containers and the widgets that FirstSelectIdolPage
 * drives, and forwards public button methods to delegate fields. FirstSelectIdolPage assigns every
 * delegate field once, right after instantiating the prefab. Each public method invokes its
 * delegate only when one is set, so a call made before that wiring does nothing.
 */
using UnityEngine;

public class FirstSelectIdolPagePanel : MonoBehaviour {
	/// <summary>
	/// The page moves these containers along x between -900, 0 and 900 to switch steps; the
	/// container at x = 0 is the current step.
	/// </summary>
	public GameObject Step1;
	public GameObject Step2;
	public GameObject Step3;
	public GameObject Step4;
	public GameObject Step5;
	public UIGrid PlaceList;
	/// <summary>
	/// Parent of the contest portraits created by SetIdolPKPicture1 and SetIdolPKPicture2.
	/// </summary>
	public GameObject IdolPKTextureParent;
	public UISprite Step4Title;
	public UISprite VS;
	public UITexture Step5IdolTexture;
	public UILabel Step5IdolName;
	/// <summary>
	/// A prefab, not a scene object: the page instantiates it as a child of the panel when the
	/// choice is confirmed.
	/// </summary>
	public GameObject F4_sfx_trans_in;
	/// <summary>
	/// Turned on during the delay after a place click and turned off again when Step3 starts
	/// sliding in.
	/// </summary>
	public GameObject Block;

	#region Button event delegate
	public delegate void startClick();
	public startClick OnStartClick;
	
	public delegate void goToStep2();
	public goToStep2 OnGoToStep2;
	
	public delegate void goToStep3();
	public goToStep3 OnGoToStep3;
	
	public delegate void goToStep4();
	public goToStep4 OnGoToStep4;
	
	public delegate void goToStep5();
	public goToStep5 OnGoToStep5;
	
	public delegate void backToStep1();
	public backToStep1 OnBackToStep1;
	
	public delegate void backToStep2();
	public backToStep2 OnBackToStep2;
	
	public delegate void backToStep3();
	public backToStep3 OnBackToStep3;
	
	public delegate void backToStep4();
	public backToStep4 OnBackToStep4;
	
	public delegate void placeButtonCheck(bool Checked);
	public placeButtonCheck OnPlaceButtonCheck;
	
	public delegate void placeButtonClick(GameObject btn);
	public placeButtonClick OnPlaceButtonClick;
	
	public delegate void typeSelect(GameObject btn);
	public typeSelect OnTypeSelect;
	
	public delegate void idolChoose(GameObject btn);
	public idolChoose OnIdolChoose;
	
	public delegate void idolSelectDone();
	public idolSelectDone OnIdolSelectDone;
	
	public delegate void replayIdolSelect();
	public replayIdolSelect OnReplayIdolSelect;
	
	public delegate void openIdolList();
	public openIdolList OnOpenIdolList;
	#endregion

	#region Button function
	public void StartClick() { if (OnStartClick != null) OnStartClick(); }
	
	public void GoToStep2() { if (OnGoToStep2 != null) OnGoToStep2(); }
	
	public void GoToStep3() { if (OnGoToStep3 != null) OnGoToStep3(); }
	
	public void GoToStep4() { if (OnGoToStep4 != null) OnGoToStep4(); }
	
	public void GoToStep5() { if (OnGoToStep5 != null) OnGoToStep5(); }
	
	public void BackToStep1() { if (OnBackToStep1 != null) OnBackToStep1(); }
	
	public void BackToStep2() { if (OnBackToStep2 != null) OnBackToStep2(); }
	
	public void BackToStep3() { if (OnBackToStep3 != null) OnBackToStep3(); }
	
	public void BackToStep4() { if (OnBackToStep4 != null) OnBackToStep4(); }
	
	public void PlaceButtonCheck(bool Checked) { if (OnPlaceButtonCheck != null) OnPlaceButtonCheck(Checked); }
	
	/// <summary>
	/// The clicked button object is passed on so the page can read the place ID from its name.
	/// </summary>
	public void PlaceButtonClick(GameObject btn) { if (OnPlaceButtonClick != null) OnPlaceButtonClick(btn); }
	
	public void TypeSelect(GameObject btn) { if (OnTypeSelect != null) OnTypeSelect(btn); }
	
	/// <summary>
	/// The button object is passed on because the page tells the two portraits apart by their
	/// names, "Player01" and "Player02".
	/// </summary>
	public void IdolChoose(GameObject btn) { if (OnIdolChoose != null) OnIdolChoose(btn); }
	
	public void IdolSelectDone() { if (OnIdolSelectDone != null) OnIdolSelectDone(); }
	
	public void ReplayIdolSelect() { if (OnReplayIdolSelect != null) OnReplayIdolSelect(); }
	
	public void OpenIdolList() { if (OnOpenIdolList != null) OnOpenIdolList(); }
	#endregion
}
