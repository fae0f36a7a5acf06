/*
 * Plays a sound when shown. The OK click plays another sound and reverses the scale tween, then
 * 0.3 s later calls OnOkBtnClick before destroying the object.
 */
using UnityEngine;

public class FavorNotEnoughReward : MonoBehaviour {
	public GameObject OKBtn;
	public GameObject TweenObj;
	public delegate void OkBtnClick();
	public OkBtnClick OnOkBtnClick;

	public UISprite		m_NewPlayerTeachSprite;

	void Start () {
		GameAudioManager.PlaySound ("Sound/SE/Get", false);
	}
	
	void Update () {
	
	}	
	
	void OnOKClick(){
		GameAudioManager.PlaySound ("Sound/SE/Show");

		TweenObj.GetComponent<TweenScale>().Play(false);
		this.Invoke("SelfDestroy",0.3f);
	}
	
	void SelfDestroy(){
		if(OnOkBtnClick != null){
			OnOkBtnClick();
		}
		GameObject.DestroyImmediate(gameObject);
	}
}
