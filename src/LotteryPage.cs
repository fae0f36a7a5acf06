/*
 * Page controller for the lottery screen. Show rebuilds the panel from the LotteryPagePanel prefab
 * under the given page's panel, sets up the shared heading and back button, and starts the lottery
 * tutorial. Hide destroys the panel and clears the reference. PagePanel and PageContents read from
 * that panel, so they need Show to have run first.
 */
using UnityEngine;

public class LotteryPage : UIPageManager.UIPage{
	GameObject panel; 
	UIPageManager manager;
	int clock=60;
	
	public override void Initialize(UIPageManager manager){
	   this.manager = manager; 
	}
		
	public override UIPanel PagePanel{
		get{
		    return panel.transform.GetComponent<UIPanel>();
		}
	}
	
	public override GameObject  PageContents{
		get{
		    return  panel.GetComponent<LotteryPagePanel>().Contents;
		}
	}
	
	public override string Name{
		get {
			return "LotteryPage"; 
		}
	}
	
	public override void Show(UIPageManager.UIPage p) {

		// Any earlier panel is destroyed first, so repeated Show calls leave only one instance.
		if(panel != null){
			GameObject.DestroyImmediate(panel);
		}
		SetupUI( p.PagePanel.gameObject); 
	}
	
	public override void Hide() {
		GameObject.DestroyImmediate(panel);
		CleanUp();
	}

	/// <summary>
	/// Destroys only the Contents child and leaves the panel and its reference in place.
	/// </summary>
	void FakeHiding() {
		GameObject.DestroyImmediate(panel.GetComponent<LotteryPagePanel>().Contents);
	}

	void CleanUp() {
	    panel = null;
	}
    
	void SetupUI(GameObject parent){
		manager.mainPage.OnBackBtnClick = new MainPage.HeadingBtnClick(manager.BackToMenuPageFunc);
        manager.SetBackFunction(manager.gameObject,"BackToMenuPageFunc");
		manager.mainPage.HeadingEnable (false);
		manager.mainPage.OldHeadingEnable(true);
		manager.mainPage.HeadingBackBtnEnable(true);
		manager.mainPage.SetMainMenuEnble(true);
		manager.mainPage.SetTitleString(183);
		GameObject obj=(GameObject)Resources.Load("UI/Prefabs/LotteryPagePanel");
		panel = NGUITools.AddChild(parent, obj);
		panel.transform.localPosition=new Vector3(0,0,-50);
		TeachScript.teachScript.ShowTeachLottery(manager.GUI2Panel,manager);
		TeachScript.teachScript.ShowTeachLotteryBack(manager.GUI2Panel);
	}
	
	/// <summary>
	/// updatetime first fires on the 61st call and then on every 60th call after that, because the
	/// reset to 60 is followed by the same call's decrement to 59.
	/// </summary>
	void Update(){
		if(clock==0){
			updatetime();
			clock=60;
		}
		clock--;
	}
	
	void updatetime(){
  	}	
	
	public void BackBtn(){
	    manager.PopPage();
	}
}
