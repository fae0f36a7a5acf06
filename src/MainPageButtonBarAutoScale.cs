/*
 * Each frame, sets the target's x scale to Screen.width / (700 × Screen.height / 1280); e.g. a
 * 720×1280 screen gives 720 / 700 ≈ 1.03.
 */
using UnityEngine;

public class MainPageButtonBarAutoScale : MonoBehaviour 
{
	public GameObject ButtonBarScalePoint;

	void _UpdateButtonBarScalePoint() 
	{
		float minScaleVal = Screen.height * 1.0f / 1280.0f;
		float newScaleXVal = minScaleVal * 700.0f;
		Vector3 newScaleVec = ButtonBarScalePoint.transform.localScale;
		newScaleVec.x = Screen.width / newScaleXVal;

		ButtonBarScalePoint.transform.localScale = newScaleVec;
	}
	
	void Start () 
	{
	}
	

	void Update () 
	{
		_UpdateButtonBarScalePoint();
	}
}
