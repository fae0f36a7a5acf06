/*
 * Holds references to one status row's background, quantity, name, talk, time-limit, tip and text
 * widgets.
 */
using UnityEngine;

public class TalkStatusObject : MonoBehaviour {

	public GameObject Backend;//背景
	public GameObject Quantity;//數量
	public GameObject NameLabel;//名字
	public GameObject TalkLabel;//對聊識少
	public GameObject TimeLabel;//時限
	public GameObject Tip;
	public UILabel Text;
}
