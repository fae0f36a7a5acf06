/*
 * Relays the four button clicks of the website page prefab to delegates that the owning page
 * assigns; a click whose delegate is unset does nothing. Contents is the child object the page
 * exposes as its contents.
 */
using UnityEngine;

public class OfficialWebsitePagePanel : MonoBehaviour
{
    public GameObject Contents;

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Shared signature for the four click callbacks.
    /// </summary>
    public delegate void ItemBtnClick();
    public ItemBtnClick OnItemBtn1Click;
    public ItemBtnClick OnItemBtn2Click;
    public ItemBtnClick OnItemBtn3Click;
    public ItemBtnClick OnItemBtn4Click;
    
    public void OnItem1Click()
    {
        if ( OnItemBtn1Click != null )
            OnItemBtn1Click();
    }

    public void OnItem2Click()
    {
        if ( OnItemBtn2Click != null )
            OnItemBtn2Click();
    }

    public void OnItem3Click()
    {
        if ( OnItemBtn3Click != null )
            OnItemBtn3Click();
    }

    public void OnItem4Click()
    {
        if ( OnItemBtn4Click != null )
            OnItemBtn4Click();
    }
}
