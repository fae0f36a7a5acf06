// Stand-in for NGUI 2.x's UIDraggableCamera (the NGUI toolkit is not available here): would move
// its camera while a UIDragCamera object is dragged. There are no drags here, so it only keeps its
// settings.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	/// <summary>
	/// Scale value applied to the drag delta. Set X or Y to 0 to disallow dragging in that direction.
	/// </summary>

	public Vector2 scale = Vector2.one;
}
