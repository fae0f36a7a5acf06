/*
 * A UIPageManager.UIPage with the fixed name "_ROOT_" whose panel is the inspector-assigned
 * rootPanel. Show, Hide and Initialize do nothing.
 */
using UnityEngine;

public class RootPage : UIPageManager.UIPage
{
    public UIPanel rootPanel;

    public override string Name
    {
        get { return "_ROOT_"; }
    }

    public override void Show(UIPageManager.UIPage topPage)
    {
        
    }

    public override void Hide()
    {
        
    }

    public override UIPanel PagePanel
    {
        get
        {
            return rootPanel;
        }
    }

    public override void Initialize(UIPageManager manager)
    {

    }

}
