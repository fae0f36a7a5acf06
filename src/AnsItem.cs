/*
 * Holds scene references for one option widget (background, cost objects and counts, label) and
 * fetches the label text or background sprite on request.
 */
using UnityEngine;

public class AnsItem : MonoBehaviour {

	//顯示背景
	public GameObject BackGround;

	//第二範圍
	public GameObject bounds;

	public GameObject Cost;
	public GameObject CostType;
	public GameObject Text;

	public int CostCount;
	public int costType;

	public GameObject NoCostObj;

	public UILabel NoCostText;

	public string GetText()
	{
		// Looks up the UILabel on every call and returns its current text.
		return Text.GetComponent<UILabel>().text;
	}

	public UISprite GetBackGround()
	{
		return BackGround.GetComponent<UISprite>();
	}
}
