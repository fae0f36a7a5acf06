/*
 * Shows a message plate with a "don't show again" style tick box. Clicking the box toggles the
 * tick icon and flips TipEnable the opposite way, and the OK button reports TipEnable to the
 * OnchageTickEnable callback.
 */
using UnityEngine;

public class UICheckMessageBox : MonoBehaviour {

	public UILabel Title;

	public GameObject TickIcon;

	public GameObject Plate;

	public GameObject TickBox;

	public GameObject OKBtn;

    public bool TipEnable;

    public delegate void chageTickEnable(bool b);

    public chageTickEnable OnchageTickEnable;

	// Use this for initialization
    void Start()
    {
        TickIcon.SetActive(false);

        // TipEnable is true while the tick is hidden and becomes false once it is shown.
        TipEnable = true;
    }
	
    //ok button event
    public void OnOkBtnClick()
    {
        GameAudioManager.PlayMultiSound("Sound/SE/Click");
        if (OnchageTickEnable != null)
        {
            OnchageTickEnable(TipEnable);
            // The plate is hidden only when a callback is set; without one, clicking OK just plays
            // the sound.
            hidePlate();
        }
        


    }


    public void hidePlate()
    {

        Plate.SetActive(false);
    }

    public void OnCheckBtnClick()
    {
        GameAudioManager.PlayMultiSound("Sound/SE/Click");
        if (TipEnable)
        {
            TickIcon.SetActive(true);
            TipEnable = false;
        }
        else
        {
            TickIcon.SetActive(false);
            TipEnable = true;
        }
    }
	
}
