// Stand-in for NGUI 2.x's UIViewport (the NGUI toolkit is not available here): would fit its
// camera's view rectangle to an area of the UI seen by the source camera. Nothing is drawn here, so
// it only keeps its settings.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
}
