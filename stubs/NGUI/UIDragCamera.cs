// Stand-in for NGUI 2.x's UIDragCamera (the NGUI toolkit is not available here): put on an object,
// its drags would move the draggable camera. There are no drags here.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	/// <summary>
	/// Target object that will be dragged.
	/// </summary>

	public UIDraggableCamera draggableCamera;
}
