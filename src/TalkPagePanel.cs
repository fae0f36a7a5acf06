/*
 * Holds the main-page button container that TalkPage exposes as PageContents.
 */
using UnityEngine;

public class TalkPagePanel : MonoBehaviour {


	public GameObject Contents;//主頁的主功能按鈕


}
