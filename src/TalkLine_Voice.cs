/*
 * Plays a downloaded voice clip by name and runs the icon's alpha tween during playback. Update
 * polls the music player; once playback stops, it halts the tween, restores the gift sprite to
 * full alpha and calls Finish.
 */
using UnityEngine;

public class TalkLine_Voice : MonoBehaviour {
    private TweenAlpha TA;
    public string VoiceName;
    public GameObject MainIcon;
    public delegate void CallBack();
    public CallBack Finish;
    private bool OnPlayerMusic;
	public void PlayVoice()
    {
        Debug.Log("PlayVoice    !!" + VoiceName);
        TA = MainIcon.GetComponent<TweenAlpha>();
        AudioClip clip;
        // Clips come only from the downloaded voice dictionary; an unknown name just logs and
        // leaves the flag and tween unchanged.
        if (DownLoadManager.Instance.VoiceDic.TryGetValue(VoiceName, out clip))
        {
            CDaemon<BundleAudioManager>.Instance.PlayMusic((Object)clip, false);
            OnPlayerMusic = true;
            TA.Reset();
            TA.enabled = true;
        }
        else
            Debug.Log("No Voice");
    }
	// Update is called once per frame
	void Update () {
	    // Clearing the flag makes the stop handling run once per playback instead of on every
	    // later frame.
	    if(OnPlayerMusic)
        {
            if(!CDaemon<BundleAudioManager>.Instance.IsMusicPlaying)
            {
                OnPlayerMusic = false;
                TA.enabled = false;
                GetComponent<TalkLineObject>().GiftSprite.alpha = 1;
                if (Finish != null)
                    Finish();
            }
        }
	}
}
