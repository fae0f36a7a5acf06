/*
 * Moves this object every frame according to AutoType, using Target's local position or local
 * scale plus the offset and spacing fields. Case 1 keeps the object at Target's position plus
 * PositionWithTarget. Cases 2 and 3 place it below and beside Target's scaled size. Any other
 * AutoType value leaves the object alone, and Target must be assigned before any of the three
 * cases runs.
 */
using UnityEngine;

public class AutoSetPosition : MonoBehaviour {
	//父目錄
	public Transform Target;
    //與父目錄之偏移
    public Vector3 PositionWithTarget;
	//Auto Setting Type
	public int AutoType;
	//AutoSetting Space
	public float SpaceX, SpaceY, SpaceZ;

	// Update is called once per frame
	void Update () 
	{
		// The comparisons avoid writing the transform when it already holds the wanted value.
		switch(AutoType)
		{
		    case 1:
			    if(Target.localPosition + PositionWithTarget != this.gameObject.transform.localPosition)
			    {
				    this.gameObject.transform.localPosition = Target.localPosition + PositionWithTarget;
			    }
			    break;
			case 2:
				// Sets y to -Target.localScale.y + SpaceY, so Target scale y 2 with SpaceY 1 gives
				// y -1. The same write also shifts x by SpaceX.
				if(Target.localScale.y !=  - this.gameObject.transform.localPosition.y + SpaceY)
				{
					this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x + SpaceX,  -Target.localScale.y + SpaceY, this.gameObject.transform.localPosition.z);
				}
				break;
			case 3:
				if(Target.localScale.y != -this.gameObject.transform.localPosition.y + SpaceY)
				{
					this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, -Target.localScale.y + SpaceY, this.gameObject.transform.localPosition.z);
				}
				// Runs after the y step has been applied. It sets x to Target.localScale.x +
				// SpaceX and keeps y and z.
				if(Target.localScale.x != this.gameObject.transform.localPosition.x + SpaceX)
				{
					this.gameObject.transform.localPosition = new Vector3(Target.localScale.x + SpaceX, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
				}
			break;
		}
	}
}
