/*
 * Holds scene references for an input box with a gift icon and an enter button.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
	public GameObject BackGround;
	public GameObject GiftIcon;
	public GameObject InputBackGround;
	public GameObject EnterBtn;
	public GameObject Text;
}
