using UnityEngine;

/// <summary>
/// Turns a swipe on its object into a message, as UIButtonMessage does for a tap. A swipe counts
/// once its horizontal travel reaches Distance and is at least Ratio times its vertical travel;
/// it then sends once per press, to each target whose trigger matches its direction.
/// </summary>
public class DragBehavior : MonoBehaviour {

	public enum Trigger
	{
		OnLeft,
		OnRight,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnLeft;

	public GameObject Secondtarget;
	public string SecondfunctionName;
	public Trigger Secondtrigger = Trigger.OnRight;

	public float Distance = 2f;
	public float Ratio = 1f;

	private Vector2 mTravel = Vector2.zero;
	private bool mSent = false;

	void OnPress(bool isPressed)
	{
		// Every press starts a new swipe.
		if (isPressed)
		{
			mTravel = Vector2.zero;
			mSent = false;
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (mSent)
		{
			return;
		}

		mTravel += delta;
		if (Mathf.Abs(mTravel.x) < Distance || Mathf.Abs(mTravel.x) < Mathf.Abs(mTravel.y) * Ratio)
		{
			return;
		}

		mSent = true;
		Trigger direction = mTravel.x < 0f ? Trigger.OnLeft : Trigger.OnRight;
		Send(direction, trigger, target, functionName);
		Send(direction, Secondtrigger, Secondtarget, SecondfunctionName);
	}

	private void Send(Trigger direction, Trigger when, GameObject receiver, string function)
	{
		if (direction == when && receiver != null && !string.IsNullOrEmpty(function))
		{
			receiver.SendMessage(function, SendMessageOptions.DontRequireReceiver);
		}
	}
}
