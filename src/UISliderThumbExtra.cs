/*
 * Makes this object follow a slider's thumb along the axes chosen by effectSide. Initialize
 * subscribes to the slider's value-change event. On each change, the object's local x and y are
 * copied from the thumb for each nonzero component of effectSide.
 */
using UnityEngine;

public class UISliderThumbExtra : MonoBehaviour
{
    public UISlider slider;
    public Vector2 effectSide;

	void Start ()
    {
	
	}
	
    public void Initialize(UISlider slider,Vector2 effectSide)
    {
        // A null slider argument falls back to a UISlider on the same GameObject.
        if (slider==null)
        {
            slider = this.gameObject.GetComponent<UISlider>();
        }
        this.effectSide = effectSide;
        this.slider = slider;
        this.slider.onValueChange += OnValueChange;
    }

    void OnValueChange(float val)
    {
        Vector3 pos = this.transform.localPosition;
        // For example, an effectSide of (1,0) follows the thumb's x and keeps this object's own y.
        pos.x = effectSide.x == 0 ? pos.x : this.slider.thumb.transform.localPosition.x;

        pos.y =effectSide.y==0? pos.y:this.slider.thumb.transform.localPosition.y;
        this.transform.localPosition = pos;
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
