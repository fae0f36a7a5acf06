/*
 * Relays NGUI button and checkbox events from the backpack prefab to delegates assigned by the
 * owning page. Each relay does nothing while its delegate is unset. It also exposes the grid, tip
 * labels and animation that the page fills and plays.
 */
using UnityEngine;

public class BackPackPagePanel : MonoBehaviour
{
    public UnityEngine.Animation m_Animation;
    public GameObject m_Content;

    public UILabel ItemName;
    public UILabel ItemTip;

    public UIGrid ItemGrid;

    public delegate void backButtonClick();
    public delegate void itemCheck( bool Checked );
    public delegate void itemClick( GameObject btn );
    public delegate void addButtonClick();

    public backButtonClick OnBackButtonClick;
    public itemCheck OnItemCheck;
    public itemClick OnItemClick;
    public addButtonClick OnAddButtonClick;



    public void BackButtonClick()
    {
        if( OnBackButtonClick != null )
            OnBackButtonClick();
    }
    public void ItemCheck( bool Checked )
    {
        if ( OnItemCheck != null )
            OnItemCheck( Checked );
    }
    public void ItemClick( GameObject btn )
    {
        if ( OnItemClick != null )
            OnItemClick( btn );

    }
    public void AddButtonClick()
    {
        if ( OnAddButtonClick != null )
            OnAddButtonClick();
    }
}
