// Stand-in for NGUI 2.x's UISlider (the NGUI toolkit is not available here): holds a value from 0
// to 1 (in steps if numberOfSteps is set), scales its foreground and moves its thumb to match, and
// reports each change to onValueChange and to functionName on the event receiver.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnValueChange (float val);

	/// <summary>
	/// Object used for the foreground, scaled along the slider's direction by its value.
	/// </summary>

	public Transform foreground;

	/// <summary>
	/// Object that acts as a thumb, placed at the end of the foreground.
	/// </summary>

	public Transform thumb;

	/// <summary>
	/// Direction the slider will expand in.
	/// </summary>

	public Direction direction = Direction.Horizontal;

	/// <summary>
	/// Event receiver that will be notified of the value changes.
	/// </summary>

	public GameObject eventReceiver;

	/// <summary>
	/// Function on the event receiver that will receive the value changes.
	/// </summary>

	public string functionName = "OnSliderChange";

	/// <summary>
	/// Delegate triggered when the slider's value changes.
	/// </summary>

	public OnValueChange onValueChange;

	/// <summary>
	/// Number of steps the slider should be divided into (0 for no steps).
	/// </summary>

	public int numberOfSteps = 0;

	[SerializeField] float rawValue = 1f;

	Vector3 mSize = Vector3.zero;
	bool mInitDone = false;

	/// <summary>
	/// Value of the slider.
	/// </summary>

	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set
		{
			Set(value, false);
		}
	}

	void Init ()
	{
		mInitDone = true;
		if (foreground != null) mSize = foreground.localScale;
	}

	void Start ()
	{
		Init();
		Set(rawValue, true);
	}

	void Set (float input, bool force)
	{
		if (!mInitDone) Init();
		float val = Mathf.Clamp01(input);
		if (val < 0.001f) val = 0f;

		float prevStep = sliderValue;
		rawValue = val;
		float nextStep = sliderValue;

		if (force || prevStep != nextStep)
		{
			if (foreground != null)
			{
				Vector3 scale = mSize;
				if (direction == Direction.Horizontal) scale.x *= nextStep;
				else scale.y *= nextStep;
				foreground.localScale = scale;

				if (thumb != null)
				{
					Vector3 pos = thumb.localPosition;
					if (direction == Direction.Horizontal) pos.x = foreground.localPosition.x + scale.x;
					else pos.y = foreground.localPosition.y + scale.y;
					thumb.localPosition = pos;
				}
			}

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, nextStep, SendMessageOptions.DontRequireReceiver);
			}
			if (onValueChange != null) onValueChange(nextStep);
		}
	}
}
