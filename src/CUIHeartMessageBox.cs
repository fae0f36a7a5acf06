/*
 * Holds five inspector-assigned UILabel references and one GameObject, with no behaviour of its
 * own.
 */
using UnityEngine;


public class CUIHeartMessageBox : MonoBehaviour 
{
    public UILabel lblName = null;
    public UILabel lblLevel = null;
    public UILabel lblNumber = null;
    public UILabel lblPercentage = null;
    public UILabel lblMessage = null;
    public GameObject ExpBar = null;
}
