// Stand-in for NGUI 2.x's UICamera (the NGUI toolkit is not available here): the event system.
// There is no pointer here: touches arrive as the messages (OnPress, OnClick) that the host sends
// straight to the touched object, so only the hover state is kept.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// The object the pointer is over, if any.
	/// </summary>

	public static GameObject hoveredObject;

	/// <summary>
	/// Whether the object is highlighted (the pointer is over it).
	/// </summary>

	public static bool IsHighlighted (GameObject go) { return hoveredObject != null && hoveredObject == go; }
}
