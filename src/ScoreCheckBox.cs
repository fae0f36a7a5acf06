using UnityEngine;

/// <summary>
/// Only holds inspector references for the score dialog; Start and Update do nothing.
/// </summary>
public class ScoreCheckBox : MonoBehaviour {

    public GameObject plate;
	public UILabel Score;
	public UILabel diamondCost;
    public TweenScale CheckBox;
	public GameObject OKBtn;
	public GameObject CancelBtn;
    public GameObject CloseBtn;
	// Use this for initialization
    void Start()
    {
	
	}
	
	// Update is called once per frame
    void Update()
    {
	    
	}


}
