/*
 * Holds the give-score panel's widgets and draws a score as three digit sprites laid out on a
 * grid.
 */
using UnityEngine;

public class GiveScorePagePanel : MonoBehaviour {
	public GameObject	Contents;
	public GameObject LScoreBtn;
	public GameObject RScoreBtn;
	public UIGrid	ScoreGrid;
	public UISprite[]	Score;
	public UILabel	AverageScore;
	public GameObject	tickIcon;
	public bool tickIconEnable;
	public GameObject ScendBtn;
	public GameObject plate;
	private Vector3 scorePos = new Vector3(-120,205,0);
	private Vector3 scorePos2 = new Vector3(-53.5f,205,0);
	private Color ScoreColorBlack = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private Color ScoreColorRed = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	// Use this for initialization
	void Start () 
	{	
		Resources.UnloadUnusedAssets();
		plate.SetActive (false);
		scorePos = new Vector3(-120,205,0);
		scorePos2 = new Vector3(-53.5f,205,0);
		SetScoreIcon (60);
	}

	/// <summary>
	/// Shows the hundreds digit only at 100 or more and moves the grid to match. It then names each
	/// digit sprite "0" plus its digit, so for 125 the sprites become 01, 02 and 05. Score must
	/// hold at least three sprites.
	/// </summary>
	public void SetScoreIcon(int score){
		if(score>=100){
			Score[0].gameObject.SetActive(true);
			ScoreGrid.gameObject.transform.localPosition = scorePos;
		}else{
			Score[0].gameObject.SetActive(false);
			ScoreGrid.gameObject.transform.localPosition = scorePos2;
		}

		if(score>100){
			for(int i=0;i<3;i++){
				Score[i].color=ScoreColorRed;
			}
		}else{
			for(int i=0;i<3;i++){
				Score[i].color=ScoreColorBlack;
			}
		}

		Score[0].spriteName="0"+score/100;
		Score[1].spriteName="0"+(score%100)/10;
		Score[2].spriteName="0"+score%10;
		ScoreGrid.Reposition();
	}
}
