/*
 * Sizes BottomPlate to four fifths of the screen width in UI units and moves it to x at minus half
 * that width. This runs once on Start and again whenever ResetPlateSize is called.
 */
using UnityEngine;

public class TeachToLottery : MonoBehaviour 
{
	public GameObject BottomPlate;

	void Start () 
	{
		ResetPlateSize();
	}
	
	void Update () 
	{
		
	}

	public void ResetPlateSize()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		// Example: activeHeight 640 on a 1280x720 screen gives scale 0.889, width 1138, plate
		// width 910.4, and x -569.
		float scale = 1f*root.activeHeight/Screen.height;
		Vector2 win_size;
		win_size.x = Mathf.Ceil(Screen.width * scale);
		win_size.y = Mathf.Ceil(Screen.height * scale);

		Vector3 scalePlate = BottomPlate.transform.localScale;
		scalePlate.x = win_size.x * 4 / 5;
		BottomPlate.transform.localScale = scalePlate;

		scalePlate = BottomPlate.transform.localPosition;
		scalePlate.x = -win_size.x / 2;
		BottomPlate.transform.localPosition = scalePlate;
	}
}
