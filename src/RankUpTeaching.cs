/*
 * init adds a teaching info box at the bottom with its next-button icon shown. PlateClick forwards
 * a click to OnShowNextTeaching when a listener is set.
 */
using UnityEngine;

public class RankUpTeaching : MonoBehaviour
{
    public delegate void ShowNextTeaching();
    public ShowNextTeaching OnShowNextTeaching;
    public GameObject infoBox;


    public GameObject BackPanel;

    public void init()
    {
        GameObject go = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        infoBox = NGUITools.AddChild(gameObject, go);
        infoBox.transform.localPosition = new Vector3(0, -300, -5);
        infoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(true);
    }

    private void PlateClick()
    {
        if (OnShowNextTeaching != null)
        {
            OnShowNextTeaching();
        }
    }
}
