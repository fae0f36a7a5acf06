/*
 * Holds four inspector-assigned UILabel references and has no behaviour of its own.
 */
using UnityEngine;


public class CUIBuyingMessageBox : MonoBehaviour 
{
    public UILabel Title = null;
    public UILabel Cost = null;
    public UILabel ItemName = null;
    public UILabel Tips = null;
}
