/*
 * Divides this object's x scale once by another object's x scale, the first time that scale is not
 * 1. For example, with the other object at 0.8 and this object at 1, this object becomes 1.25.
 */
using UnityEngine;

public class UnAutoScaleWidthToFit : MonoBehaviour {
	
	public GameObject	AutoScaleWidthToFitObj;
	
	private	bool		IsUnAutoScale;
	
	private float		ScaleValue = 1.0f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		ScaleValue				= AutoScaleWidthToFitObj.transform.localScale.x;
		
		if(ScaleValue != 1.0f && !IsUnAutoScale)
		{
			Vector3 v3			= this.gameObject.transform.localScale;
			
			v3.x				= v3.x / AutoScaleWidthToFitObj.transform.localScale.x;
			
			this.gameObject.transform.localScale	= v3;
			
			IsUnAutoScale		= true;
		}
	}
}
