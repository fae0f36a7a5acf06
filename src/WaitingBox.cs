/*
 * Shows a waiting box with a tip chosen at random. The static UIWaiting loads the prefab from
 * Resources, places it beside the given panel, and returns it to the caller, or returns null if
 * loading or instantiating fails.
 */
using UnityEngine;


public class WaitingBox : MonoBehaviour {


    public UILabel Title;

    public UILabel Info;

    public UILabel TipInfo;

	// Use this for initialization
    void Start()
    {
        // The integer Random.Range leaves out the upper bound, so the tip comes from the offline
        // content table IDs 411 to 420.
        int value = Random.Range(411, 421);
        TipInfo.text = CommonData.Instance.offlineContentTable.FindString(value);
	}
	

	// Update is called once per frame
    void Update()
    {
	    
	}


    //generate wait ui
    public static GameObject UIWaiting(GameObject panel)
    {
        GameObject waitingBoxPrefab = Resources.Load("UI/Prefabs/WaitingBox") as GameObject;
        if (waitingBoxPrefab != null)
        {
            GameObject waitobj = Instantiate(waitingBoxPrefab) as GameObject;
            if (waitobj != null)
            {
                // The box is attached to the panel's parent rather than the panel itself. The z
                // value of −550 places it in front of the sibling widgets.
                waitobj.transform.parent = panel.transform.parent;
                waitobj.transform.localPosition = new Vector3(0f, 0f, -550f);
                waitobj.transform.localScale = new Vector3(1f, 1f, 1f);

                return waitobj;
            }
        }
        return null;
    }
}
