// Stand-in for NGUI 2.x's Spin (the NGUI toolkit is not available here): turns the object at
// rotationsPerSecond (whole turns per second about each axis) over game time.
using UnityEngine;

public class Spin : MonoBehaviour
{
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	Transform mTrans;

	void Start () { mTrans = transform; }

	void Update () { ApplyDelta(Time.deltaTime); }

	public void ApplyDelta (float delta)
	{
		delta *= 360f;
		Quaternion offset = Quaternion.Euler(rotationsPerSecond * delta);
		mTrans.localRotation = mTrans.localRotation * offset;
	}
}
