/*
 * List entry for one idol in a ranking that reports clicks with its IdolId and toggles a favor
 * marker.
 */
using UnityEngine;
using Game;

public class RankObject : MonoBehaviour {
	public int IdolId;
	public UITexture Icon;
	public UISprite SortChange;
	public UISprite BackGround;
	public UISprite OnFavor;
	public UILabel Name;
	public UILabel Fance;
	public UILabel Lose;
	public UILabel Rank;
	public UILabel RankKing;
	public int FanceNimber;
	public int LoseNumber;

	public delegate void BtnClick(int id);
	public BtnClick Click;

	public void OnClick()
	{
		if(Click != null)
		{
			// For a new player the click is dropped while the tutorial has actions locked.
			if(GameApp.Instance.SelfData.IsNewPlayer)
			{
				if(!TeachScript.teachScript.lockAction)
				{
					Click(IdolId);
				}
			}
			else
			{
				Click(IdolId);
			}
		}
	}

	public void SetOnFavor(bool b)
	{
		if(OnFavor != null)
		{
			OnFavor.enabled = b;
		}
	}
}
