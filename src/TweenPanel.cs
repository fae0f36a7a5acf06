/*
 * Fades a UIPanel's alpha over AlphaDuration seconds. PlayAlpha resets the timer and picks the
 * direction, and Update then advances Alpha each frame for as long as UseAlpha stays true. Style
 * decides what happens once the elapsed time passes the duration.
 */
using UnityEngine;

public class TweenPanel : MonoBehaviour {


    public UIPanel panel;


    public enum PlayStyle
    {
        once,
        loop,
        pingpong,
    }

    public PlayStyle Style;

    public bool UseAlpha=false;


    public float AlphaDuration;
    public float AlphaFrom;
    public float AlphaTo;

    private float AlphaControlTime;
    private bool IsPlayAlpha=false;

    public bool playAlphaWhenStart= false;
	
    // Use this for initialization
    void Start()
    {
        // This replaces any panel assigned in the inspector with the UIPanel on this object.
        panel = this.gameObject.GetComponent<UIPanel>();
        AlphaControlTime = 0.0f;
        IsPlayAlpha = false;

        if (playAlphaWhenStart)
        {
            PlayAlpha(true);
        }

    }
	
	// Update is called once per frame
    void Update()
    {
        
        if (UseAlpha)
            Alpha();
        
	}

    /// <summary>
    /// Rate is the elapsed time divided by AlphaDuration. When IsPlayAlpha is true the fade goes
    /// from AlphaFrom to AlphaTo; otherwise once and loop go from AlphaTo to AlphaFrom.
    /// </summary>
    public void Alpha()
    {

        
        AlphaControlTime += Time.deltaTime;
        float rate = AlphaControlTime / AlphaDuration;

        if(Style == PlayStyle.once)
        {
            if (rate >= 1.0f)
            {
                rate = 1.0f;
            }

            if (IsPlayAlpha)
            {
                panel.alpha = AlphaFrom + (AlphaTo - AlphaFrom) * rate;
            }
            else
            {
                panel.alpha = AlphaTo + (AlphaFrom - AlphaTo) * rate;
            }

            // This test can only pass because of the clamp above. Turning UseAlpha off ends the
            // fade and leaves the final alpha in place.
            if (rate == 1.0f)
            {
                UseAlpha = false;
            }
        }
        else if (Style == PlayStyle.pingpong)
        {
            // From 1 to 2 the rate is mirrored back down. For example, with a 2 second duration, 3
            // seconds gives a rate of 1.5, which becomes 0.5. At 2 or more the timer restarts.
            if (rate > 1.0f && rate <= 2.0f)
            {
                rate = 2.0f - rate;
            }
            else if(rate >= 2.0f)
            {
                rate = 0.0f;
                AlphaControlTime = 0.0f;
            }

            if (IsPlayAlpha)
            {
                panel.alpha = AlphaFrom + (AlphaTo - AlphaFrom) * rate;
            }
            else
            {
                // When not playing forward, pingpong holds a fixed AlphaFrom instead of animating.
                panel.alpha = AlphaFrom;
            }
        }
        else if (Style == PlayStyle.loop)
        {
            if (rate >= 1.0f)
            {
                rate = 0.0f;
                AlphaControlTime = 0.0f;
            }

            if (IsPlayAlpha)
            {
                panel.alpha = AlphaFrom + (AlphaTo - AlphaFrom) * rate;
            }
            else
            {
                panel.alpha = AlphaTo + (AlphaFrom - AlphaTo) * rate;
            }
        }
    }

    public void PlayAlpha(bool b)
    {
        AlphaControlTime = 0.0f;

        UseAlpha=true;

        if (b)
        {
            IsPlayAlpha = true;
        }
        else
        {
            IsPlayAlpha = false;
        }
    }
}
