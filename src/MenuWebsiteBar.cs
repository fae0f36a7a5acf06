/*
 * Represents one banner in the menu carousel. Horizontal drags of more than 10 units become right
 * or left callbacks, and a click opens URL in an in-game web view. MenuPage sets the delegates,
 * manager and URL. It also toggles IsBarDrag and UIDPC around each slide.
 */
using UnityEngine;

using System;
using Game;
public class MenuWebsiteBar : MonoBehaviour
{
    public UITexture WebsiteTexture;
    public UIDragPanelContents UIDPC;
    //Delegate declare
    public DragBar OnDragBarRight = null;
    public DragBar OnDragBarLeft = null;
    public BarClick OnBarClick = null;

    public string URL;

    public delegate void BarClick();
    public delegate void DragBar();

    public UIPageManager manager;
    /// <summary>
    /// Set by MenuPage while the bar slides away, so the click that ends a swipe is ignored.
    /// </summary>
    public bool IsBarDrag = false;

    void Start()
    {
    }
    void Update()
    {

    }


    /// <summary>
    /// A drag delta of x = 15 fires the right callback and x = -15 the left one; anything from -10
    /// to 10 is ignored. Each drag event can fire again, and MenuPage drops the repeats while its
    /// tween runs.
    /// </summary>
    void OnDrag(Vector2 V2)
    {
        if (V2.x > 10)
        {
            if (OnDragBarRight != null) OnDragBarRight();
        }
        else if (V2.x < -10)
        {
            if (OnDragBarLeft != null) OnDragBarLeft();
        }
    }
    void OnClick()
    {
        if (IsBarDrag == false)
        {
            if (URL != null)
            {
                AddRaffleView(URL);
            }
        }

    }
    public void UIDPCEnable(bool b)
    {
        UIDPC.enabled = b;
    }
    private RaffleView raffleView;
    private void AddRaffleView(string SetURL)
    {
        // An empty URL does nothing; null is filtered out earlier by OnClick.
        if (URL != string.Empty)
        {
            GameAudioManager.PlaySound("Sound/SE/Click07");
            GameObject RIloader = Resources.Load("UI/Prefabs/RaffleView") as GameObject;
            raffleView = NGUITools.AddChild(manager.GUI2Panel, RIloader).GetComponent<RaffleView>();
            raffleView.RaffleBtn.SetActive(false);
            raffleView.gameObject.transform.localPosition = new Vector3(0, 0, -650);
            raffleView.OpenWebView(SetURL);
            // The back button is routed to the web view's OnBackClick.
            manager.SetBackFunction(raffleView.gameObject, "OnBackClick");
        }
    }
}
