/*
 * Gives each opened window a full-screen collider when it has none, and reroutes the finish
 * message of an existing TweenScale through itself. On destruction it passes its asset name to
 * OnReleaseHandler, which is how CUITool frees that name.
 */
using UnityEngine;

public class CUIWindow : MonoBehaviour
{
    public delegate void ReleaseHandler(string assetName);
    public ReleaseHandler OnReleaseHandler = null;
	
    private string m_assetName = null;
    private BoxCollider m_bcCollider = null;

    private GameObject m_tweenScaleEventReceiver = null;
    private string m_tweenScaleCallWhenFinished = null;

    public string AssetName
    {
        get { return m_assetName; }
        set { m_assetName = value; }
    }

    void Start()
    {
        // Only a collider added here is stored, so OnDestroy removes that one and leaves any
        // collider the prefab already had.
        if (m_bcCollider == null)
        {
            BoxCollider bc = gameObject.GetComponent<BoxCollider>();
            if (bc == null)
            {
                m_bcCollider = gameObject.AddComponent<BoxCollider>();
                m_bcCollider.size = new Vector3(1366, 768, 0);
                m_bcCollider.center = new Vector3(0, 0, 1);
            }
        }

        TweenScale bsTweenScale = gameObject.GetComponent<TweenScale>();
        if (bsTweenScale != null)
        {
            // The original receiver and method name are saved and the tween is pointed at this
            // object; OnStartTweenScaleEnd then forwards the finish message to the saved receiver.
            m_tweenScaleEventReceiver = bsTweenScale.eventReceiver;
            m_tweenScaleCallWhenFinished = bsTweenScale.callWhenFinished;

            bsTweenScale.eventReceiver = gameObject;
            bsTweenScale.callWhenFinished = "OnStartTweenScaleEnd";

            return;
        }
    }

    void OnStartTweenScaleEnd()
    {
        if (m_tweenScaleEventReceiver)
        {
            m_tweenScaleEventReceiver.SendMessage(m_tweenScaleCallWhenFinished,
                SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDestroy()
    {
        if (m_bcCollider != null)
        {
            Destroy(m_bcCollider);
            m_bcCollider = null;
        }

        if (OnReleaseHandler != null)
        {
            OnReleaseHandler(m_assetName);
        }
    }
}
