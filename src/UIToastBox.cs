/*
 * Three seconds after Start, fades its GameObject to zero alpha over one second and then destroys
 * it.
 */
using UnityEngine;

public class UIToastBox : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("AutoFadeOut",3.0f);
	}
	
	private void AutoFadeOut()
	{
		TweenAlpha.Begin(this.gameObject,1f, 0f);
		this.gameObject.GetComponent<TweenAlpha>().onFinished = (a) => 
		{
			OnClose();
		};
	}
	private void OnClose()
	{
		Destroy(gameObject);
	}
}
