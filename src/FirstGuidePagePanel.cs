/*
 * A guide panel that follows a horizontally dragged strip of pages and checks the indicator point
 * for the page in view. A sound plays each time a newly checked point is set. The page width comes
 * from the drag panel's clip width, read at Start. The end button forwards to OnEndButtonClick.
 */
using UnityEngine;

public class FirstGuidePagePanel : UnityEngine.MonoBehaviour 
{
	public UICheckbox[] IndexPoint;

	public GameObject DragPanel;

    public delegate void onEndButtonClick();
    public onEndButtonClick OnEndButtonClick;

    /// <summary>
    /// The clip range's z, the visible width of one page.
    /// </summary>
    private float _ClipRageX;
	
    private void Start()
    {
        _ClipRageX = DragPanel.GetComponent<UIPanel>().clipRange.z;
    }
		
    private void Update()
    {
        CheckIndexPoint();
    }

	private void CheckIndexPoint()
	{
		// Boundaries sit at half-page offsets: x ≥ -0.5w is page 0, and each later page lies one
		// width further left. For example, with w = 960 and x = -1000, the value falls between
		// -480 and -1440, so point 1 is checked. The fifth band spans -3.5w to -5.5w, and past
		// that nothing changes.
		if(DragPanel.transform.localPosition.x >= -0.5 * _ClipRageX)
        {
            if(IndexPoint[0].isChecked != true)
            {
                IndexPoint[0].isChecked =true;
                GameAudioManager.PlaySound("Sound/SE/Photo");
            }
        }
        else if((DragPanel.transform.localPosition.x < -0.5 * _ClipRageX) && (DragPanel.transform.localPosition.x >= -1.5 * _ClipRageX))
        {
            if(IndexPoint[1].isChecked != true)
            {
                IndexPoint[1].isChecked =true;
                GameAudioManager.PlaySound("Sound/SE/Photo");
            }
        }
		else if((DragPanel.transform.localPosition.x < -1.5 * _ClipRageX) && (DragPanel.transform.localPosition.x >= -2.5 * _ClipRageX))
        {
            if(IndexPoint[2].isChecked != true)
            {
				IndexPoint[2].isChecked =true;
                GameAudioManager.PlaySound("Sound/SE/Photo");
            }
        }
		else if((DragPanel.transform.localPosition.x < -2.5 * _ClipRageX) && (DragPanel.transform.localPosition.x >= -3.5 * _ClipRageX))
        {
            if(IndexPoint[3].isChecked != true)
            {
				IndexPoint[3].isChecked =true;
                GameAudioManager.PlaySound("Sound/SE/Photo");
            }
        }
		else if((DragPanel.transform.localPosition.x < -3.5 * _ClipRageX) && (DragPanel.transform.localPosition.x >= -5.5 * _ClipRageX))
        {
            if(IndexPoint[4].isChecked != true)
            {
				IndexPoint[4].isChecked =true;
                GameAudioManager.PlaySound("Sound/SE/Photo");
            }
        }
	}
	
	/// <summary>
	/// Forwards to OnEndButtonClick when one is assigned.
	/// </summary>
	void EndButtonClick()
	{
		if(OnEndButtonClick != null)
		{
			OnEndButtonClick();
		}
	}
}
