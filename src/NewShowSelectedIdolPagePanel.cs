/*
 * Shows the player's focus idols in three rows of recycled photo slots that scroll vertically.
 * Init keeps only the ids that the player's data marks as focus idols, deals them in turn into
 * three name lists and fills each row from slot 1, so slot k shows entry NowTop + k. Update
 * compares IdolPanel's drag offset with half a row height and calls ChangePhoto, which shifts slot
 * contents by one, loads the newly exposed photo and moves the panel and its clip range back one
 * row. Zone clicks reset the lists and scroll state before firing their callbacks, and other
 * delegates report clicks and favourite toggles to the owner.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// [鬥兔新後宮]
/// 新建顯示後宮首頁物件，修改了一些圖片變換之規則。
/// </summary>
public class NewShowSelectedIdolPagePanel : MonoBehaviour
{
    public Animation m_Animation;

    /// <summary>
    /// Parent for the message box that Init shows when no focus idol remains; Update does nothing
    /// while this is null.
    /// </summary>
    public GameObject Contents;

    /// <summary>
    /// Highlight object that the zone clicks re-parent under the chosen tab and then tween into
    /// place.
    /// </summary>
    public GameObject ZoneSelect;

    /// <summary>
    /// Scrolled panel holding the photo rows. Its local position is measured against OrigenPosition
    /// to detect a row's worth of drag, and its UIPanel clip range is moved opposite to it.
    /// </summary>
    public GameObject IdolPanel;

    public GameObject Row1;
    public GameObject Row2;
    public GameObject Row3;

    public delegate void EventDel();

    /// <summary>
    /// Raised by the matching ZoneNClick after the name lists and scroll state are reset, so a
    /// handler that calls Init again starts from empty lists.
    /// </summary>
    public EventDel OnZone1;
    public EventDel OnZone2;
    public EventDel OnZone3;
    public EventDel OnZone4;

    /// <summary>
    /// Clip range captured in Start. Only its size (z, w) is reused when the clip center is
    /// rewritten during scrolling and on reset.
    /// </summary>
    public Vector4 ClipRange;

    /// <summary>
    /// Local position of IdolPanel at Start. It is the zero point for drag offsets and for the clip
    /// center.
    /// </summary>
    private Vector3 OrigenPosition;

    void Start()
    {
        // Both values are captured once here, and ReSetStat and ChangePhoto depend on them, so
        // Start has to run before any zone click or scroll.
        OrigenPosition = IdolPanel.transform.localPosition;
        this.ClipRange = IdolPanel.GetComponent<UIPanel>().clipRange;

        // Registers this panel's tag with AssetModel. The same tag is passed to every LoadTexture
        // call in this class, and OnDestroy cancels the status.
        AssetModel.Instance.CheckBundleDownloadStatus("NewShowSelectedIdolPagePanel");
    }

    /// <summary>
    /// 取得偶像照片
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private string GetPic( int id )
    {
        // Get_Pic04 yields a comma-separated list and only its first entry is used, so "a,b" gives
        // "a", and a value with no comma is returned whole.
        string _fullPicName = CommonData.Instance.boysDataTable.Get_Pic04( id );
        string[] fileSPlit = _fullPicName.Split( ',' );

        return fileSPlit[ 0 ];
    }

    public List<UILabel> ZoneNameText;
    /// <summary>
    /// Slot objects per row, each carrying a PassObj with texture, label, star sprite and Id. The
    /// loops index all three lists with Row1Photo's count, so Row2Photo and Row3Photo need at least
    /// as many slots.
    /// </summary>
    public List< GameObject > Row1Photo;
    public List< GameObject > Row2Photo;
    public List< GameObject > Row3Photo;

    /// <summary>
    /// Ids dealt to each row by Init, in display order. Init only appends to them, so ClearData has
    /// to run before a second Init.
    /// </summary>
    public List<int> Row1Name;
    public List<int> Row2Name;
    public List<int> Row3Name;

    /// <summary>
    /// Fills the grid from a list of idol ids. Entries not found by FindForcusIdol are dropped; if
    /// none remain, a message is shown instead and no slot is filled.
    /// </summary>
    public void Init( List<int> IdolPicName )
    {
        int count = 0;
        // Hides every slot first, including slot 0, so leftovers from an earlier list do not stay
        // visible.
        for ( int i = 0; i < Row1Photo.Count; i++ )
        {
            Row1Photo[ i ].SetActive( false );
            Row2Photo[ i ].SetActive( false );
            Row3Photo[ i ].SetActive( false );
        }

        List<int> CheckList = new List<int>();

        foreach ( int v in IdolPicName )
        {
            if( Game.GameApp.Instance.SelfData.FindForcusIdol( v ) == true )
                CheckList.Add( v );
        }

        if ( CheckList.Count == 0 )
        {
            // The message box is given this object and the method name, so its reply reaches
            // OnGoToIdolSelectPageClick, which forwards to OnGoToIdolSelectPage.
            CDaemon<CUIManager>.Instance.UIMessage( Contents.transform, CommonData.Instance.uiContentTable.FindString( 205 ), this.gameObject, "OnGoToIdolSelectPageClick" );
            return;
        }

        // i is advanced inside the body as well as by the loop, which deals the ids round-robin.
        // With five ids, the 1st and 4th go to Row1Name, the 2nd and 5th to Row2Name, and the 3rd
        // to Row3Name.
        for ( int i = 0; i < CheckList.Count; i++ )
        {
            Row1Name.Add( CheckList[ i ] );

            if( ( i = i + 1 ) < CheckList.Count )
                Row2Name.Add( CheckList[ i ] );

            if ( ( i = i + 1 ) < CheckList.Count )
                Row3Name.Add( CheckList[ i ] );
        }

        // Slot 0 is kept for the entry before the visible ones, so at most Count - 1 slots are
        // filled. With 5 slots and 7 names, count is 4 and slots 1 to 4 get names 0 to 3.
        count = Row1Name.Count > Row1Photo.Count - 1 ? Row1Photo.Count - 1 : Row1Name.Count;

        //設定初始時照片與照片下方名字
        for ( int i = 0; i < count; i++ )
        {
            // For each slot: show it, start the texture load, set its name label and Id, then hide
            // its star through IsMyFavor.
            Row1Photo[ i + 1 ].SetActive( true );
            //直接先讀圖
            AssetModel.Instance.LoadTexture( Row1Photo[ i + 1 ].GetComponent<PassObj>().uiTexture, GetPic( Row1Name[ i ] ), "NewShowSelectedIdolPagePanel" );
            Row1Photo[ i + 1 ].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name( Row1Name[ i ] );
            Row1Photo[ i + 1 ].GetComponent<PassObj>().Id = Row1Name[ i ];
            IsMyFavor( Row1Photo[ i + 1 ] );
        }

        // The second and third rows use the same clamp and fill, each against its own list length.
        count = Row2Name.Count > Row2Photo.Count - 1 ? Row2Photo.Count - 1 : Row2Name.Count;

        for ( int i = 0; i < count; i++ )
        {
            Row2Photo[ i + 1 ].SetActive( true );
            //直接先讀圖
            AssetModel.Instance.LoadTexture( Row2Photo[ i + 1 ].GetComponent<PassObj>().uiTexture, GetPic( Row2Name[ i ] ), "NewShowSelectedIdolPagePanel" );
            Row2Photo[ i + 1 ].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name( Row2Name[ i ] );
            Row2Photo[ i + 1 ].GetComponent<PassObj>().Id = Row2Name[ i ];
            IsMyFavor( Row2Photo[ i + 1 ] );
        }

        count = Row3Name.Count > Row3Photo.Count - 1 ? Row3Photo.Count - 1 : Row3Name.Count;

        for ( int i = 0; i < count; i++ )
        {
            Row3Photo[ i + 1 ].SetActive( true );
            //直接先讀圖
            AssetModel.Instance.LoadTexture( Row3Photo[ i + 1 ].GetComponent<PassObj>().uiTexture, GetPic( Row3Name[ i ] ), "NewShowSelectedIdolPagePanel" );
            Row3Photo[ i + 1 ].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name( Row3Name[ i ] );
            Row3Photo[ i + 1 ].GetComponent<PassObj>().Id = Row3Name[ i ];
            IsMyFavor( Row3Photo[ i + 1 ] );
        }
    }

    public void SetZone( int ZoneCount, string[] ZoneName )
    {
    }

    /// <summary>
    /// Runs every frame. Crossing half a row height in either direction triggers one ChangePhoto
    /// step, which moves the panel back by a full row so the offset returns inside that band.
    /// </summary>
    private void Update()
    {
        if ( Contents != null )
        {
            // The row height is the local scale y of Row1's slot 0 texture. For a height of 200
            // and an origin of 0, an offset of 101 calls ChangePhoto(1), which moves the panel to
            // 101 - 200 = -99.
            if ( IdolPanel.transform.localPosition.y - OrigenPosition.y > Row1Photo[ 0 ].GetComponent<PassObj>().uiTexture.transform.localScale.y / 2 )
            {
                ChangePhoto( 1 );
            }
            else if ( IdolPanel.transform.localPosition.y - OrigenPosition.y < -Row1Photo[ 0 ].GetComponent<PassObj>().uiTexture.transform.localScale.y / 2 )
            {
                ChangePhoto( -1 );
            }
        }
    }

    /// <summary>
    /// Index into the name lists of the entry shown in slot 0; -1 means slot 0 is hidden and slot 1
    /// shows the first entry. ChangePhoto keeps it at 0 or more, and only ReSetStat puts it back to
    /// -1.
    /// </summary>
    private int NowTop = -1;

    /// <summary>
    /// 控制照片往前或往後捲動一列
    /// </summary>
    /// <param name="UD"></param>
    private void ChangePhoto( int UD )
    {
        //UD為1時，往後一列照片，為-1時往前一列照片
        if ( NowTop + UD + Row1Photo.Count > Row1Name.Count || NowTop + UD < 0 )
            return;

        // The guard above refuses any step that would put slot 0 before the first entry or push
        // the last slot past the end of Row1Name. With 5 slots and 7 names, NowTop can rise from
        // -1 to 2, where the last slot shows entry 6.
        NowTop += UD;

        //往後
        if ( UD == 1 )
        {
            // Scrolling on: each slot takes the texture, Id and label of the slot after it. The
            // existing textures are reused this way, so only the last slot needs a new load.
            for ( int i = 0; i < Row1Photo.Count - 1; i++ )
            {
                if ( Row1Photo[ i + 1 ].GetComponent<PassObj>().uiTexture != null )
                {
                    Row1Photo[ i ].SetActive( true );
                    Row1Photo[ i ].GetComponent<PassObj>().uiTexture.mainTexture = Row1Photo[ i + 1 ].GetComponent<PassObj>().uiTexture.mainTexture;
                    Row1Photo[ i ].GetComponent<PassObj>().Id = Row1Photo[ i + 1 ].GetComponent<PassObj>().Id;
                    Row1Photo[ i ].GetComponent<PassObj>().Label.text = Row1Photo[ i + 1 ].GetComponent<PassObj>().Label.text;
                    IsMyFavor( Row1Photo[ i ] );
                }
                else
                {
                    Row1Photo[ i ].gameObject.SetActive( false );
                }

                if ( Row2Photo[ i + 1 ] != null )
                {
                    Row2Photo[ i ].SetActive( true );
                    Row2Photo[ i ].GetComponent<PassObj>().uiTexture.mainTexture = Row2Photo[ i + 1 ].GetComponent<PassObj>().uiTexture.mainTexture;
                    Row2Photo[ i ].GetComponent<PassObj>().Id = Row2Photo[ i + 1 ].GetComponent<PassObj>().Id;
                    Row2Photo[ i ].GetComponent<PassObj>().Label.text = Row2Photo[ i + 1 ].GetComponent<PassObj>().Label.text;
                    IsMyFavor( Row2Photo[ i ] );
                }
                else
                {
                    Row2Photo[ i ].SetActive( false );
                }
                
                if ( Row3Photo[ i + 1 ] != null )
                {
                    Row3Photo[ i ].SetActive( true );
                    Row3Photo[ i ].GetComponent<PassObj>().uiTexture.mainTexture = Row3Photo[ i + 1 ].GetComponent<PassObj>().uiTexture.mainTexture;
                    Row3Photo[ i ].GetComponent<PassObj>().Id = Row3Photo[ i + 1 ].GetComponent<PassObj>().Id;
                    Row3Photo[ i ].GetComponent<PassObj>().Label.text = Row3Photo[ i + 1 ].GetComponent<PassObj>().Label.text;
                    IsMyFavor( Row3Photo[ i ] );
                }
                else
                {
                    Row3Photo[ i ].SetActive( false ); 
                }
            }

            // Row1's last slot gets entry NowTop + Count - 1, which the guard keeps inside
            // Row1Name.
            Row1Photo[ Row1Photo.Count - 1 ].SetActive( true );
            AssetModel.Instance.LoadTexture( Row1Photo[ Row1Photo.Count - 1 ].GetComponent<PassObj>().uiTexture, GetPic( Row1Name[ NowTop + Row1Photo.Count - 1 ] ), "NewShowSelectedIdolPagePanel" );
            Row1Photo[ Row1Photo.Count - 1 ].GetComponent<PassObj>().Id = Row1Name[ NowTop + Row1Photo.Count - 1 ];
            Row1Photo[ Row1Photo.Count - 1 ].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name( Row1Name[ NowTop + Row1Photo.Count - 1 ] );
            IsMyFavor( Row1Photo[ Row1Photo.Count - 1 ] );

            // Rows 2 and 3 can hold fewer ids than row 1 after the round-robin deal, so their last
            // slot is hidden once the index passes the end of their list.
            if( NowTop + Row1Photo.Count - 1 < Row2Name.Count )
            {
                Row2Photo[ Row2Photo.Count - 1 ].SetActive( true );
                AssetModel.Instance.LoadTexture( Row2Photo[ Row2Photo.Count - 1 ].GetComponent<PassObj>().uiTexture, GetPic( Row2Name[ NowTop + Row2Photo.Count - 1 ] ), "NewShowSelectedIdolPagePanel" );
                Row2Photo[ Row2Photo.Count - 1 ].GetComponent<PassObj>().Id = Row2Name[ NowTop + Row1Photo.Count - 1 ];
                Row2Photo[ Row2Photo.Count - 1 ].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name( Row2Name[ NowTop + Row1Photo.Count - 1 ] );
                IsMyFavor( Row2Photo[ Row2Photo.Count - 1 ] );
            }
            else
            {
                Row2Photo[ Row2Photo.Count - 1 ].SetActive( false );
            }
            
            if ( NowTop + Row1Photo.Count - 1 < Row3Name.Count )
            {
                Row3Photo[ Row3Photo.Count - 1 ].SetActive( true );
                AssetModel.Instance.LoadTexture( Row3Photo[ Row3Photo.Count - 1 ].GetComponent<PassObj>().uiTexture, GetPic( Row3Name[ NowTop + Row3Photo.Count - 1 ] ), "NewShowSelectedIdolPagePanel" );
                Row3Photo[ Row3Photo.Count - 1 ].GetComponent<PassObj>().Id = Row3Name[ NowTop + Row1Photo.Count - 1 ];
                Row3Photo[ Row3Photo.Count - 1 ].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name( Row3Name[ NowTop + Row1Photo.Count - 1 ] );
                IsMyFavor( Row3Photo[ Row3Photo.Count - 1 ] );
            }
            else
            {
                Row3Photo[Row3Photo.Count - 1].SetActive(false);
            }

            // Moving the panel back one row height undoes the drag that triggered the step.
            // Setting the clip center to OrigenPosition.y minus the new y keeps the clipped area
            // where it was at Start.
            IdolPanel.transform.localPosition = new Vector3( 0, IdolPanel.transform.localPosition.y - Row1Photo[ 0 ].GetComponent<PassObj>().uiTexture.transform.localScale.y, 0 );
            IdolPanel.GetComponent<UIPanel>().clipRange = new Vector4( 0, OrigenPosition.y - IdolPanel.transform.localPosition.y, this.ClipRange.z, this.ClipRange.w );
        }
        else if ( UD == -1 )
        {
            // Scrolling back: slots 3 to 0 are copied into slots 4 to 1, then slot 0 is loaded
            // with entry NowTop.
            for ( int i = 4; i > 0; i-- )
            {
                if ( Row1Photo[ i - 1 ] != null )
                {
                    Row1Photo[ i ].SetActive( true );
                    Row1Photo[ i ].GetComponent<PassObj>().uiTexture.mainTexture = Row1Photo[ i - 1 ].GetComponent<PassObj>().uiTexture.mainTexture;
                    Row1Photo[ i ].GetComponent<PassObj>().Id = Row1Photo[ i - 1 ].GetComponent<PassObj>().Id;
                    Row1Photo[ i ].GetComponent<PassObj>().Label.text = Row1Photo[ i - 1 ].GetComponent<PassObj>().Label.text;
                    IsMyFavor( Row1Photo[ Row1Photo.Count - 1 ] );
                }
                else
                {
                    Row1Photo[ i ].SetActive( false );
                }
                
                if ( Row2Photo[ i - 1 ] != null )
                {
                    Row2Photo[ i ].SetActive( true );
                    Row2Photo[ i ].GetComponent<PassObj>().uiTexture.mainTexture = Row2Photo[ i - 1 ].GetComponent<PassObj>().uiTexture.mainTexture;
                    Row2Photo[ i ].GetComponent<PassObj>().Id = Row2Photo[ i - 1 ].GetComponent<PassObj>().Id;
                    Row2Photo[ i ].GetComponent<PassObj>().Label.text = Row2Photo[ i - 1 ].GetComponent<PassObj>().Label.text;
                    IsMyFavor( Row2Photo[ Row2Photo.Count - 1 ] );
                }
                else
                {
                    Row2Photo[ i ].SetActive( false );
                }
                
                if ( Row3Photo[ i - 1 ] != null )
                {
                    Row3Photo[ i ].SetActive( true );
                    Row3Photo[ i ].GetComponent<PassObj>().uiTexture.mainTexture = Row3Photo[ i - 1 ].GetComponent<PassObj>().uiTexture.mainTexture;
                    Row3Photo[ i ].GetComponent<PassObj>().Id = Row3Photo[ i - 1 ].GetComponent<PassObj>().Id;
                    Row3Photo[ i ].GetComponent<PassObj>().Label.text = Row3Photo[ i - 1 ].GetComponent<PassObj>().Label.text;
                    IsMyFavor( Row3Photo[ Row3Photo.Count - 1 ] );
                }
                else
                {
                    Row3Photo[ i ].SetActive( false );
                }
            }
            Row1Photo[ 0 ].SetActive( true );
            AssetModel.Instance.LoadTexture( Row1Photo[ 0 ].GetComponent<PassObj>().uiTexture, GetPic( Row1Name[ NowTop ] ), "NewShowSelectedIdolPagePanel" );
            Row1Photo[ 0 ].GetComponent<PassObj>().Id = Row1Name[ NowTop ];
            Row1Photo[ 0 ].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name( Row1Name[ NowTop ] );
            IsMyFavor( Row1Photo[ Row1Photo.Count - 1 ] );

            Row2Photo[ 0 ].SetActive( true );
            AssetModel.Instance.LoadTexture( Row2Photo[ 0 ].GetComponent<PassObj>().uiTexture, GetPic( Row2Name[ NowTop ] ), "NewShowSelectedIdolPagePanel" );
            Row2Photo[ 0 ].GetComponent<PassObj>().Id = Row2Name[ NowTop ];
            Row2Photo[ 0 ].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name( Row2Name[ NowTop ] );
            IsMyFavor( Row2Photo[ Row2Photo.Count - 1 ] );

            Row3Photo[ 0 ].SetActive( true );
            AssetModel.Instance.LoadTexture( Row3Photo[ 0 ].GetComponent<PassObj>().uiTexture, GetPic( Row3Name[ NowTop ] ), "NewShowSelectedIdolPagePanel" );
            Row3Photo[ 0 ].GetComponent<PassObj>().Id = Row3Name[ NowTop ];
            Row3Photo[ 0 ].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name( Row3Name[ NowTop ] );
            IsMyFavor( Row3Photo[ Row3Photo.Count - 1 ] );

            // This mirrors the forward step: the panel moves up one row height and the clip center
            // follows, so the view stays put.
            IdolPanel.transform.localPosition = new Vector3( 0, IdolPanel.transform.localPosition.y + Row1Photo[ 0 ].GetComponent<PassObj>().uiTexture.transform.localScale.y, 0 );
            IdolPanel.GetComponent<UIPanel>().clipRange = new Vector4( 0, OrigenPosition.y - IdolPanel.transform.localPosition.y, this.ClipRange.z, this.ClipRange.w );
        }

        // Slot 0 is visible only once NowTop points at a real entry.
        if ( NowTop >= 0 )
        {
            Row1Photo[ 0 ].SetActive( true );
            Row2Photo[ 0 ].SetActive( true );
            Row3Photo[ 0 ].SetActive( true );
        }
        else
        {
            Row1Photo[ 0 ].SetActive( false );
            Row2Photo[ 0 ].SetActive( false );
            Row3Photo[ 0 ].SetActive( false );
        }
    }

    /// <summary>
    /// 選擇特定集數
    /// </summary>
    public void Zone1Click()
    {
        // The lists and scroll state are reset before the callback runs, so a refill starts from
        // empty lists, the first entry and the original panel position.
        ClearData();
        ReSetStat();

        // The highlight moves only when a different tab is picked. After re-parenting, its local
        // position is relative to the new tab, so the tween starts from where it was drawn and
        // slides to its configured target.
        if ( ZoneSelect.transform.parent != ZoneTransform.GetChild( 0 ).GetChild( 0 ) )
        {
            ZoneSelect.transform.parent = ZoneTransform.GetChild( 0 ).GetChild( 0 );

            TweenPosition a = ZoneSelect.GetComponent<TweenPosition>();
            a.from = ZoneSelect.transform.localPosition;
            a.Reset();
            a.Play( true );
        }

        if ( this.OnZone1 != null )
            this.OnZone1();
    }

    /// <summary>
    /// Same as Zone1Click, for the second tab under the first child of ZoneTransform.
    /// </summary>
    public void Zone2Click()
    {
        ClearData();
        ReSetStat();
        if ( ZoneSelect.transform.parent != ZoneTransform.GetChild( 0 ).GetChild( 1 ) )
        {
            ZoneSelect.transform.parent = ZoneTransform.GetChild( 0 ).GetChild( 1 );

            TweenPosition a = ZoneSelect.GetComponent<TweenPosition>();
            a.from = ZoneSelect.transform.localPosition;
            a.Reset();
            a.Play( true );
        }

        if ( this.OnZone2 != null )
            this.OnZone2();
    }

    /// <summary>
    /// Same as Zone1Click, for the third tab.
    /// </summary>
    public void Zone3Click()
    {
        ClearData();
        ReSetStat();
        if ( ZoneSelect.transform.parent != ZoneTransform.GetChild( 0 ).GetChild( 2 ) )
        {
            ZoneSelect.transform.parent = ZoneTransform.GetChild( 0 ).GetChild( 2 );

            TweenPosition a = ZoneSelect.GetComponent<TweenPosition>();
            a.from = ZoneSelect.transform.localPosition;
            a.Reset();
            a.Play( true );
        }

        if ( this.OnZone3 != null )
            this.OnZone3();
    }

    /// <summary>
    /// Same as Zone1Click, for the fourth tab.
    /// </summary>
    public void Zone4Click()
    {
        ClearData();
        ReSetStat();
        if ( ZoneSelect.transform.parent != ZoneTransform.GetChild( 0 ).GetChild( 3 ) )
        {
            ZoneSelect.transform.parent = ZoneTransform.GetChild( 0 ).GetChild( 3 );
            TweenPosition a = ZoneSelect.GetComponent<TweenPosition>();
            a.from = ZoneSelect.transform.localPosition;
            a.Reset();
            a.Play( true );
        }

        if ( this.OnZone4 != null )
            this.OnZone4();
    }

    /// <summary>
    /// Its first child holds the zone tabs, which the four click handlers address by child index 0
    /// to 3.
    /// </summary>
    public Transform ZoneTransform;
    public UIGrid Zone;

    public delegate void PicEventDel( int Id );

    /// <summary>
    /// Callbacks that receive the Id taken from a slot's PassObj.
    /// </summary>
    public PicEventDel idolPicClick;
    public PicEventDel addFaver;
    public PicEventDel fixFavor;

    public delegate void HideHead();
    public HideHead OnHideHead;

    /// <summary>
    /// Reports the clicked slot's Id when a listener is set, then raises OnHideHead.
    /// </summary>
    public void IdolPicClick( GameObject Obj )
    {
        if ( idolPicClick != null )
            idolPicClick( Obj.GetComponent<PassObj>().Id );

        OnHideHead();
    }

    /// <summary>
    /// Acts only when both favourite callbacks are set. The clicked object sits two levels below
    /// its slot, so the grandparent's PassObj supplies the Id; an id already marked as focus goes
    /// to fixFavor, and any other id goes to addFaver.
    /// </summary>
    public void AddToFavor( GameObject Obj )
    {
        if ( addFaver != null && fixFavor != null )
        {
            Obj = Obj.transform.parent.transform.parent.gameObject;

            if( Game.GameApp.Instance.SelfData.FindForcusIdol( Obj.GetComponent<PassObj>().Id ) == true )
                fixFavor( Obj.GetComponent<PassObj>().Id );
            else
                addFaver( Obj.GetComponent<PassObj>().Id );

            IsMyFavor( Obj );
        }
    }
    /// <summary>
    /// 隱藏星星圖案，並回傳該偶像是否是我喜愛的
    /// </summary>
    /// <param name="Obj"></param>
    public bool IsMyFavor( GameObject Obj )
    {
        // The star sprite is hidden for every slot whatever the result; the return value only
        // reports whether FindForcusIdol matches the slot's Id.
        Obj.GetComponent<PassObj>().Sprite.gameObject.SetActive( false );
        if( Game.GameApp.Instance.SelfData.FindForcusIdol( Obj.GetComponent<PassObj>().Id ) == true )
        {
            return true;
        }

        return false;
    }

    public delegate void GoToPageClick();
    public GoToPageClick OnGoToIdolSelectPage;

    /// <summary>
    /// Returns scrolling to its starting state: NowTop is -1, the panel is back at OrigenPosition,
    /// and the clip center is zero with the size captured in Start.
    /// </summary>
    private void ReSetStat()
    {
        NowTop = -1;
        IdolPanel.transform.localPosition = this.OrigenPosition;
        IdolPanel.GetComponent<UIPanel>().clipRange = new Vector4( 0, 0, this.ClipRange.z, this.ClipRange.w );
    }

    /// <summary>
    /// Empties the three name lists that Init appends to.
    /// </summary>
    private void ClearData()
    {
        this.Row1Name.Clear();
        this.Row2Name.Clear();
        this.Row3Name.Clear();
    }

    public delegate void backButtonClick();
    public backButtonClick OnBackButtonClick;

    /// <summary>
    /// Forwards to OnBackButtonClick when a listener is set.
    /// </summary>
    private void BackButtonClick()
    {
        if ( OnBackButtonClick != null )
            OnBackButtonClick();
    }

    /// <summary>
    /// Target of the message box that Init shows for an empty list; forwards to
    /// OnGoToIdolSelectPage when a listener is set.
    /// </summary>
    private void OnGoToIdolSelectPageClick()
    {
        if ( OnGoToIdolSelectPage != null )
            OnGoToIdolSelectPage();
    }

    /// <summary>
    /// Pairs with the CheckBundleDownloadStatus call in Start.
    /// </summary>
    void OnDestroy()
    {
        AssetModel.Instance.CancelBundleDownloadStatus();
    }
}
