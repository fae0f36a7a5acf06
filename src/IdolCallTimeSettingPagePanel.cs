/*
 * Panel behind the time setting page: it holds the switch bar and the two hour wheels, and
 * forwards back and switch clicks to delegates the page sets, playing a return sound on back.
 */
using UnityEngine;

public class IdolCallTimeSettingPagePanel : MonoBehaviour {

	public GameObject Contents;
	
	public GameObject SwitchBar;
	
	public IdolCallTimeSettingList TimeList1;
	public IdolCallTimeSettingList TimeList2;
	
	// Event defined
	public delegate void switchClick();
	public switchClick OnSwitchClick;	
	
    public delegate void backBtnClick();
    public backBtnClick OnBackBtnClick;

	public void BackBtnClick()
	{
        GameAudioManager.PlaySound("Sound/SE/Return");

        if (OnBackBtnClick != null)
            OnBackBtnClick();
    }

	public void SwitchClick()
	{
		if ( OnSwitchClick != null )
			OnSwitchClick();
	}

}
