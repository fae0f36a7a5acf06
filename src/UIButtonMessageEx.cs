/*
 * Forwards an NGUI input event to a method on another object by name: the handler matching the
 * chosen Trigger calls Send while the component is enabled, and Send uses SendMessage with this
 * button's GameObject as the argument. OnLongPress is timed in Update from the moment of the
 * press.
 */
using UnityEngine;

public class UIButtonMessageEx : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
		OnDoubleClick,
		OnLongPress
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren = false;

    /// Whether Start has been called
    bool mStarted = false;
    /// Whether the collider is still hovered over (that the press was done on it)
    bool mHighlighted = false;

	/// <summary>
	/// 是否触发了长按操作
	/// </summary>
	private bool longPressTrigger = false;
	/// <summary>
	/// 记录的长按时间
	/// </summary>
	private float longPressTime = 0;

	/// <summary>
	/// 设置长按时间
	/// </summary>
	public float longPressDuration = 1.0f;

    void Start()
    {
        mStarted = true;
    }

	/// <summary>
	/// Fires once when Time.time passes the press time plus longPressDuration; pressing at 5.0 with
	/// duration 1.0 fires on the first frame after 6.0. Releasing or disabling before then cancels
	/// it.
	/// </summary>
	void Update()
	{
		if (trigger == Trigger.OnLongPress)
		{
			if (longPressTrigger)
			{
				if (longPressTime < Time.time)
				{
					longPressTrigger = false;
					Send();
				}
			}
		}
	}

	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}

    void OnEnable()
    {
        if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));
    }

	void OnDisable()
	{
		longPressTrigger = false;
	}

    void OnHover(bool isOver)
    {
		if (enabled)
		{
            if (isOver && trigger == Trigger.OnMouseOver || !isOver && trigger == Trigger.OnMouseOut)
			{
				Send();
			}
            mHighlighted = isOver;
        }
    }

    void OnPress(bool isPressed)
    {
		if (enabled)
		{
	        if (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease)
			{
				Send();
			}
			if (trigger == Trigger.OnLongPress && isPressed)
			{
				longPressTime = Time.time + longPressDuration;
				longPressTrigger = true;
			}
			else
			{
				// A release, or any press when the trigger is not OnLongPress, clears the pending
				// long press.
				longPressTrigger = false;
			}

        }
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
		{
            Send();
        }
    }

    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick)
		{
            Send();
        }
    }

   void Send()
{
    if (string.IsNullOrEmpty(functionName)) return;
    // The default is stored in target, so later calls keep sending to this object.
    if (target == null) target = gameObject;      // 重要，此处不修改是终极bug的保障

    if (includeChildren)
    {
		// GetComponentsInChildren includes target itself, so target receives the message along
		// with its descendants.
		Transform[] transforms = target.GetComponentsInChildren<Transform>();
		for (int i = 0, imax = transforms.Length; i < imax; ++i)
		{
			Transform t = transforms[i];
			t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
	else
	{
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

}
}
