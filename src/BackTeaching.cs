/*
 * Creates a teaching info box only when init is called. The box goes near the top for tutorial
 * progress values 14 to 16 and near the bottom for any other value, with its next-button icon
 * hidden.
 */
using UnityEngine;

public class BackTeaching : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	public void init()
	{
        
        GameObject go = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        infoBox = NGUITools.AddChild(gameObject,go);
        // The progress value is read from PlayerPrefs under the key in
        // TeachScript.teachScript.PFKey. A missing key reads as 0, which takes the bottom
        // position.
        if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey) == 14)
        {
            infoBox.transform.localPosition = new Vector3(0, 300, -5);
        }
        else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey) == 15)
        {
            infoBox.transform.localPosition = new Vector3(0, 300, -5);
        }
        else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey) == 16)
        {
            infoBox.transform.localPosition = new Vector3(0, 300, -5);
        }
        else 
        {
            infoBox.transform.localPosition = new Vector3(0, -300, -5);
        }
        infoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);

	}
    public GameObject infoBox;

	void Update () 
	{
	
	}
}
