using UnityEngine;

/// <summary>
/// Lets a key work a button: pressing keyCode sends the button the same OnPress and OnClick a tap
/// sends. Disabling the component stops it, as DoubleClickPreventer does after a click.
/// </summary>
public class UIButtonKeyBinding : MonoBehaviour {

	public KeyCode keyCode = KeyCode.None;

	void Update()
	{
		if (keyCode == KeyCode.None)
		{
			return;
		}

		if (Input.GetKeyDown(keyCode))
		{
			SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}

		if (Input.GetKeyUp(keyCode))
		{
			SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
