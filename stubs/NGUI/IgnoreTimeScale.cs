// Stand-in for NGUI 2.x's IgnoreTimeScale (the NGUI toolkit is not available here): the base of
// scripts that run on real time (Time.realtimeSinceStartup) rather than on scaled game time.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mTimeStart = 0f;
	float mTimeDelta = 0f;
	bool mTimeStarted = false;

	/// <summary>
	/// Clear the started flag;
	/// </summary>

	protected virtual void OnEnable ()
	{
		mTimeStarted = true;
		mTimeDelta = 0f;
		mTimeStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Update the 'realTimeDelta' parameter. Should be called once per frame.
	/// </summary>

	protected float UpdateRealTimeDelta ()
	{
		float time = Time.realtimeSinceStartup;

		if (mTimeStarted)
		{
			mTimeDelta = Mathf.Max(0f, time - mTimeStart);
		}
		else
		{
			mTimeStarted = true;
			mTimeDelta = 0f;
		}
		mTimeStart = time;
		return mTimeDelta;
	}
}
