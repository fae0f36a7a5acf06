/*
 * Backpack page that lists the player's gift items from the card album and shows the name and tip
 * text of the selected one. SetupUI hides the main page's menu bar and old heading and
 * instantiates the panel slightly in front. It wires the panel's callbacks to this page, builds
 * one grid entry per gift with a non-zero amount, and plays the slide-in animation. Each entry is
 * named after its item id, which a click reads back. The add button jumps to the daily lottery
 * page's store.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BackPackPage : UIPageManager.UIPage
{
    GameObject panel;
    GameObject Contents;
    MainPage main;
    UIPageManager manager;
    BackPackPagePanel CBackPackPagePanel;

    // Use this for initialization
    public override void Initialize( UIPageManager manager )
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        get { return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name
    {
        get { return "BackPackPage"; }
    }

    public override void Show( UIPageManager.UIPage p )
    {
        // An existing panel is destroyed and rebuilt, so the item list reflects the current
        // amounts.
        if ( panel != null )
        {
            GameObject.DestroyImmediate( panel );
        }
        SetupUI( p.PagePanel.gameObject );
    }

    public override void Hide()
    {
        GameObject.DestroyImmediate( panel );
        CleanUp();
    }

    private void CleanUp()
    {
        panel = null;
    }

    private void SetupUI( GameObject parent )
    {
        // hide all botton
        manager.mainPage.EnableAllMenuBar( false );
        manager.mainPage.OldHeadingEnable( false );
        GameObject prefab = Resources.Load( "UI/Prefabs/BackPackPagePanel" ) as GameObject;

        panel = NGUITools.AddChild( parent, prefab );
        panel.transform.localPosition = new Vector3( 0, 0, -50 );

        CBackPackPagePanel = panel.GetComponent<BackPackPagePanel>();

        CBackPackPagePanel.OnBackButtonClick = OnBackButtonClick;
        // Routes the manager's back handling to OnBackButtonClick by method name, alongside the
        // panel's own back button.
        manager.SetBackFunction( this.gameObject, "OnBackButtonClick" );
        CBackPackPagePanel.OnItemClick = OnItemClick;
        CBackPackPagePanel.OnAddButtonClick = OnAddButtonClick;

        InitialBackPackItem();
        PagePanel.GetComponent<BackPackPagePanel>().m_Animation.Play( "move_center_R_in" );
    }

    private void InitialBackPackItem()
    {
        GameObject prefab = Resources.Load( "UI/Prefabs/BackPackItem" ) as GameObject;

        SortedDictionary<int , int> itemMap = GetItemMap();
        int ItemCounter = 0;

        List<string> searchList = new List<string>();
        searchList.Add( "F4_RankIconAtlas" );
        
        manager.SetGiftItemAtlas();

        foreach ( KeyValuePair<int,int> item in itemMap )
        {

            // Zero-amount gifts get no entry. Because the map is sorted, the first entry created
            // is the lowest id with a positive amount.
            if ( item.Value == 0 ) continue;

            GameObject itemGo = NGUITools.AddChild( CBackPackPagePanel.ItemGrid.gameObject, prefab );
            itemGo.name = item.Key.ToString();

            // Every checkbox shares the grid as its radio root, so checking one unchecks the
            // others; their events go to the panel object.
            UICheckbox box = itemGo.transform.FindChild( "Background" ).GetComponent<UICheckbox>();
            box.radioButtonRoot = CBackPackPagePanel.ItemGrid.transform;
            box.eventReceiver = panel;

            itemGo.transform.FindChild( "Background" ).GetComponent<UIButtonMessage>().target = panel;


            itemGo.transform.FindChild( "Number" ).GetComponent<UILabel>().text = "x" + item.Value.ToString();

            // set atlas reference
            if ( !manager.IsSpriteInAtlas( itemGo.transform.FindChild( "ItemSprite" ).GetComponent<UISprite>().atlas, 
                                                     CommonData.Instance.GiftListTable.Get_PicName( item.Key ) ) )
            {
                string CardAtlas = manager.SearchAtlas( CommonData.Instance.GiftListTable.Get_PicName( item.Key ), searchList );
                itemGo.transform.FindChild( "ItemSprite" ).GetComponent<UISprite>().atlas = manager.SetAtlasReference( CardAtlas );
            }
            
            itemGo.transform.FindChild( "ItemSprite" ).GetComponent<UISprite>().spriteName = CommonData.Instance.GiftListTable.Get_PicName( item.Key );

            // The first entry starts checked and fills the tip, so the tip labels are set whenever
            // at least one gift is owned.
            if ( ItemCounter == 0 )
            {
                box.isChecked = true;
                SetItemTip( item.Key );
            }
            ItemCounter++;
        }

    }

    private void OnBackButtonClick()
    {
        GameAudioManager.PlaySound( "Sound/SE/Return" );
        manager.PopPage();
    }

    private void OnItemClick( GameObject btn )
    {
        // The clicked button is the entry's Background child, so its parent's name is the item id.
        SetItemTip( Convert.ToInt32( btn.transform.parent.name ) );
        GameAudioManager.PlaySound( "Sound/SE/Click01" );
    }

    private void OnAddButtonClick()
    {
        Game.GameApp.Instance.MsgHandler.GetFreeGachaTime( null );
        manager.mainPage.ResetMenuIcon( 4 );
        manager.mainPage.NowPage = "DailyLotteryPage";
        // The lottery page is pushed only after popping back to MainPage, and its store tab is
        // opened.
        manager.PopPagesTo( "MainPage" );
        DailyLotteryPage page = manager.PushPage( "DailyLotteryPage" ) as DailyLotteryPage;
        if ( page != null )
        {
            page.GotoStore();
        }

        GameAudioManager.PlaySound( "Sound/SE/Click01" );
    }

    private void SetItemTip( int itemID )
    {
        int TitleUIC = Convert.ToInt32( CommonData.Instance.GiftListTable.Get_UIC( itemID ) );
        int TipUIC = Convert.ToInt32( CommonData.Instance.GiftListTable.Get_TipUICID( itemID ) );
        CBackPackPagePanel.ItemName.text = CommonData.Instance.uiContentTable.FindString( TitleUIC );
        CBackPackPagePanel.ItemTip.text = CommonData.Instance.uiContentTable.FindString( TipUIC );
    }

    /// <summary>
    /// Collects gift cards keyed by numeric id in ascending order. Add throws if two album entries
    /// convert to the same id.
    /// </summary>
    private SortedDictionary<int , int> GetItemMap()
    {
        SortedDictionary<int , int> itemMap = new SortedDictionary<int , int>();
        foreach ( string s in Game.GameApp.Instance.SelfData.CardAlbum.Keys )
        {
            if ( Game.GameApp.Instance.SelfData.CardAlbum[s].IsGift() )
            {
                int id = Convert.ToInt32( Game.GameApp.Instance.SelfData.CardAlbum[s].ID );
                itemMap.Add( id, Game.GameApp.Instance.SelfData.CardAlbum[s].Amount );
            }
        }

         return itemMap;
    }
   
}
