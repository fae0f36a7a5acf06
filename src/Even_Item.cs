/*
 * On click, plays click and show sounds and spawns a scaled transition effect under EvenItem. Two
 * seconds later it passes that object's TalkLineObject ChatId to GoToEvent and destroys the
 * effect.
 */
using UnityEngine;

public class Even_Item : MonoBehaviour {

	public GameObject EvenItem;
	public delegate void passid(int id);
	public passid GoToEvent;
    public GameObject F4_sfx_trans_in;
    GameObject goSFX_Trans_in;
    

    void OnClick()
    {
        // The IsInvoking check ignores clicks while a transition is pending, so only one effect
        // and one callback run per transition.
        if (GoToEvent != null && !IsInvoking("TransInCompleted"))
        {
            GameAudioManager.PlaySound("Sound/SE/Click");

            PlayTransInSFX();
            Invoke("TransInCompleted", 2);
        }
    }
    
    void PlayTransInSFX()
    {
        GameAudioManager.PlaySound("Sound/SE/Show");

        goSFX_Trans_in = NGUITools.AddChild(EvenItem, F4_sfx_trans_in);
        goSFX_Trans_in.transform.localScale = new Vector3(860, 640, 640);
    }

    void TransInCompleted()
	{
		GoToEvent(EvenItem.GetComponent<TalkLineObject>().ChatId);

        Destroy(goSFX_Trans_in);
	}
}
