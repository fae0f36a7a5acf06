/*
 * Fills a tip label from a UI text template, filling in the selected idol's name, heart level,
 * heart points and the points still needed for the next level.
 */
using UnityEngine;

public class HeartTip : MonoBehaviour {
	public GameObject Content;
	public UISprite BackGround;
	public UILabel Text;

	private int HeartLv;
	private int HeartPoint;
	private int NextLvPoint;
	private string Name=string.Empty;

	public void SetValue(int id)
	{
		// %Value is the favor table amount for the current heart level minus the current heart
		// points; for example, an amount of 100 with 70 points shows 30.
		Text.text = CommonData.Instance.uiContentTable.FindString(1263).Replace("%Name",Game.GameApp.Instance.SelfData.SelectIdol(id).GetName).Replace("%Level",Game.GameApp.Instance.SelfData.SelectIdol(id).GetHeartLv.ToString()).Replace("%Point",Game.GameApp.Instance.SelfData.SelectIdol(id).GetHeart.ToString()).Replace("%Value",(CommonData.Instance.favorcTable.Get_Amount(Game.GameApp.Instance.SelfData.SelectIdol(id).GetHeartLv)-Game.GameApp.Instance.SelfData.SelectIdol(id).GetHeart).ToString());
	}

	private void Cancel()
	{
		DestroyImmediate(this.gameObject);
	}
}
