/*
 * On Start, adds the teaching info box prefab as a child, fills its label from the UI content
 * table using the Content ID, places it at Position, and hides its next-button icon when Hand is
 * set.
 */
using UnityEngine;

public class AddTeachingInfoBox : MonoBehaviour
{
    public int Content;
    public bool Hand = false;
    public Vector3 Position = new Vector3(0, 0, -50);

	void Start () 
    {
        GameObject go = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        GameObject Childs = NGUITools.AddChild(gameObject, go);
        Childs.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(Content);
        Childs.transform.localPosition = Position;
        if (Hand)
            Childs.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
	}
}
