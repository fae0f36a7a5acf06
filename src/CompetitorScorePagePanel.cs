/*
 * Holds the widget references of the scoring page and animates its five-button carousel every
 * frame. When the drag panel moves more than half a grid cell, ResetDragPanel shifts it back by
 * one cell, rotates the dimming alphas and reports the direction through OnResetInfo, so the page
 * can rotate its data to match. ResetBtn scales and dims the buttons around the middle one
 * according to the current drag offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompetitorScorePagePanel : MonoBehaviour {
	
	public Animation m_Animation;
	public GameObject Contents;
	public UILabel AverageScore;
	public UILabel MyScore;
	public GameObject RafflePanel;
	public GameObject Marquee;
	/// <summary>
	/// ボディ画像のデフォルト
	/// </summary>
	public Texture2D DefultBodyTextureDef;
	/// <summary>
	/// 誕生日
	/// </summary>
	public UILabel Birthday;
	/// <summary>
	/// 身長
	/// </summary>
	public UILabel Height;
	/// <summary>
	/// 体重
	/// </summary>
	public UILabel Weight;
	/// <summary>
	/// 出身地
	/// </summary>
	public UILabel Born;
	/// <summary>
	/// 趣味
	/// </summary>
	public UILabel Interest;
	
	
	public List<GameObject> CompetitorBtn;
	public GameObject DragPanel;
	public GameObject BtnGrid;
	
	public float BtnPicSizeX;
	public float BtnPicSizeY;
	
	/// <summary>
	/// Cached in Start, so it must not be read before Start runs.
	/// </summary>
	float BtnGridCellWidth;
	
	
	public GameObject AverageScoreGamobject;
	public GameObject MyScoreGamobject;
	
	public ResetInfo OnResetInfo;
	
	/// <summary>
	/// t is +1 for a shift to the right and -1 for a shift to the left.
	/// </summary>
	public delegate void ResetInfo(int t);
	
	void Start () {
		BtnGridCellWidth = BtnGrid.GetComponent<UIGrid>().cellWidth;
		// Frees assets left without references, such as pictures released by an earlier visit.
		Resources.UnloadUnusedAssets();
	}
	
	// Update is called once per frame
	void Update () {
		// Contents is destroyed while GiveScorePage is shown, which pauses the carousel work.
		if (Contents != null) {
			ResetDragPanel();
			ResetBtn();
		}
	}
	
	void ResetDragPanel(){
		
		Vector3 v3 = DragPanel.transform.localPosition;
		// For example, with a cell width of 200, dragging to x=120 moves the panel to x=-80 and
		// the clip range by +200, so the view does not jump. The spring target also moves by one
		// cell, so the spring keeps its aim.
		if(v3.x > BtnGridCellWidth / 2.0f){
			GameAudioManager.PlaySound("Sound/SE/Slide");
			GameObject go = CompetitorBtn[CompetitorBtn.Count - 1];
			float goAlpha = go.GetComponent<CompetitorPic>().black.alpha;
			// Dimming alphas rotate one slot to the right, wrapping the last to the first, to
			// follow the data rotation that OnResetInfo(1) triggers.
			for(int i = CompetitorBtn.Count - 1 ; i > 0; i--){
				CompetitorBtn[i].GetComponent<CompetitorPic>().black.alpha = 
				CompetitorBtn[i-1].GetComponent<CompetitorPic>().black.alpha;
			}
			CompetitorBtn[0].GetComponent<CompetitorPic>().black.alpha = goAlpha;
			
			v3.x = v3.x - BtnGridCellWidth;
			Vector4 v4 = DragPanel.GetComponent<UIPanel>().clipRange;
			v4.x = v4.x + BtnGridCellWidth;
			DragPanel.transform.localPosition = v3;
			DragPanel.GetComponent<UIPanel>().clipRange = v4;
			v3 = DragPanel.GetComponent<SpringPanel>().target;
			v3.x = v3.x - BtnGridCellWidth;
			DragPanel.GetComponent<SpringPanel>().target = v3;
			if(OnResetInfo != null){OnResetInfo (1);}
		}else if(v3.x < -BtnGridCellWidth / 2.0f){
			GameAudioManager.PlaySound("Sound/SE/Slide");
			GameObject go = CompetitorBtn[0];
			float goAlpha = go.GetComponent<CompetitorPic>().black.alpha;
			// Mirror case: alphas rotate one slot to the left, and the panel, clip range and
			// target shift back by one cell.
			for(int i = 0 ; i < CompetitorBtn.Count - 1; i++){
				CompetitorBtn[i].GetComponent<CompetitorPic>().black.alpha = 
				CompetitorBtn[i+ 1].GetComponent<CompetitorPic>().black.alpha;
			}
			CompetitorBtn[CompetitorBtn.Count - 1].GetComponent<CompetitorPic>().black.alpha 
				= goAlpha;
			
			v3.x = v3.x + BtnGridCellWidth;
			Vector4 v4 = DragPanel.GetComponent<UIPanel>().clipRange;
			v4.x = v4.x - BtnGridCellWidth;
			DragPanel.transform.localPosition = v3;
			DragPanel.GetComponent<UIPanel>().clipRange = v4;
			v3 = DragPanel.GetComponent<SpringPanel>().target;
			v3.x = v3.x + BtnGridCellWidth;
			DragPanel.GetComponent<SpringPanel>().target = v3;
			if(OnResetInfo != null){OnResetInfo (-1);}
		}
	}
	
	void ResetBtn(){
		Vector3 v3 = DragPanel.transform.localPosition;
		// Index of the middle button, which is 2 for five buttons.
		int overZeroGameObjectIndex = (CompetitorBtn.Count - 1)/ 2;
		
		Vector3 vS = CompetitorBtn[overZeroGameObjectIndex].transform.localPosition;
		float turnVscal1 = 0.75f;
		float turnVscal2 = 0.4f;
		
		float TempScale = 0;
		// The middle button shrinks by a quarter of the drag fraction and darkens by the whole
		// fraction. At half a cell it is 0.875 of full size with alpha 0.5.
		TempScale = (1 - turnVscal1) * v3.x / BtnGridCellWidth;
		if(TempScale < 0){TempScale = - TempScale;}
		vS = new Vector3(BtnPicSizeX * (1 - TempScale) , BtnPicSizeY * (1 - TempScale) , 1);
		CompetitorBtn[overZeroGameObjectIndex].transform.localScale = vS;
		
		if(v3.x/BtnGridCellWidth >= 0){
			CompetitorBtn[overZeroGameObjectIndex].GetComponent<CompetitorPic>().black.alpha = 
			v3.x/BtnGridCellWidth;
		}else{
			CompetitorBtn[overZeroGameObjectIndex].GetComponent<CompetitorPic>().black.alpha =
			-v3.x/BtnGridCellWidth;
		}
		// Neighbours i steps away start at scale 0.75 and then 0.5625, because the factor is
		// squared after each step. The right-hand side shrinks and the left-hand side grows as the
		// offset becomes positive.
		for(int i = 1 ; i < (CompetitorBtn.Count - 1) / 2 + 1; i++){
			TempScale = (1 - turnVscal1) * v3.x / BtnGridCellWidth;
			vS = new Vector3(BtnPicSizeX * (turnVscal1 - TempScale) 
						,	BtnPicSizeY * (turnVscal1 - TempScale) , 1);
			CompetitorBtn[overZeroGameObjectIndex + i].transform.localScale = vS;
			vS = new Vector3 (BtnPicSizeX * (turnVscal1 + TempScale)
						, BtnPicSizeY * (turnVscal1 + TempScale), 1);
			CompetitorBtn[overZeroGameObjectIndex - i].transform.localScale = vS;
			turnVscal1 *= turnVscal1;turnVscal2 *= turnVscal2;
			
		}
	}
}
