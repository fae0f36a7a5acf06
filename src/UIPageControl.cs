/*
 * Base class for UI pages that run a timed enter or leave step and call a handler with the page
 * when the wait ends. The page's GameObject is destroyed on leave or when the page is disabled,
 * unless CancelDestroy has been called.
 */
using UnityEngine;
using System.Collections;

public delegate void UIPageEventHandler(UIPageControl pageToLeave);

public class UIPageControl : MonoBehaviour, UIPageAnimation
{
    public float durationSec;
    bool destroyAct = true;
    

    void OnDisable()
    {
        if (destroyAct)
        {
            SelfDestroy(0f);
        }
    }
    
    //離開_此頁面
    public virtual void LeaveFunction(UIPageEventHandler fn)
    {
        // With no wait, the handler runs as soon as the coroutine resumes, and destruction follows
        // with no extra delay.
        StartCoroutine(WaitForLeave(fn, 0f));
        
    }

    public virtual void StartFunction(UIPageEventHandler fn, float durationTime)
    {
        durationSec = durationTime;
        StartUIPageAnimation(fn);
    }

    public virtual void LeaveFunction(UIPageEventHandler fn, float durationTime)
    {
        durationSec = durationTime;
        LeaveUIPageAnimation(fn);
    }

    #region UIPageAnimation

    public void StartUIPageAnimation(UIPageEventHandler onFinished)
    {
        StartCoroutine(WaitForStart(onFinished, durationSec));
    }

    public void LeaveUIPageAnimation(UIPageEventHandler onFinished)
    {
        StartCoroutine(WaitForLeave(onFinished, durationSec));
    }

    #endregion

    //離開頁面
    IEnumerator WaitForLeave(UIPageEventHandler fn, float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        if (fn != null)
        {
            fn(this);
        }
        if (destroyAct)
        {
            // The destroy delay is added on top of the wait that already elapsed. With 0.25, the
            // handler runs at 0.25 s and the object is destroyed at 0.5 s.
            SelfDestroy(waitSec);
        }
    }

    //開始頁面
    IEnumerator WaitForStart(UIPageEventHandler fn, float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        if (fn != null)
        {
            fn(this);
        }
    }

    public void CancelDestroy()
    {
        destroyAct = false;
    }

    //刪除頁面
    void SelfDestroy(float delaySec)
    {
        Destroy(this.gameObject, delaySec);
    }
    
}
