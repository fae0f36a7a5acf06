// Stand-in for NGUI 2.x's UIDragObject (the NGUI toolkit is not available here): would move its
// target while the object is dragged. There are no drags here, so it only keeps its target.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	/// <summary>
	/// Target object that will be dragged.
	/// </summary>

	public Transform target { get { return mTarget != null ? mTarget : (mTarget = transform); } set { mTarget = value; } }

	// Every prefab names a target; on a blank one (a prefab nobody wrote) the object drags itself.
	Transform mTarget;
}
