/*
 * Box form of the hour picker: Init loads the account's saved start and end hours into the two
 * wheels and keeps the settings page, and OKClick saves the selections, notifies that page and
 * destroys the box.
 */
using UnityEngine;

public class IdolCallTimeSettingBox : MonoBehaviour {
	
	public IdolCallTimeSettingList TimeList1;
	public IdolCallTimeSettingList TimeList2;
	
	IdolCallSettingPage _Page;
	
	public void Init(IdolCallSettingPage page)
	{
		TimeList1.DefaultTime = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallStartTime");
		TimeList2.DefaultTime = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallEndTime");
		
		_Page = page;
	}
	

	/// <summary>
	/// Equal start and end hours show message 6615 and keep the box open; index 3 of each wheel's
	/// TimeString is its selected hour.
	/// </summary>
	private void OKClick()
	{
		if ( TimeList1.TimeString[3].Substring(0, 2) == TimeList2.TimeString[3].Substring(0, 2) )
		{
			CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(6615), null, string.Empty);
			return;
		}
		
		PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallStartTime", System.Convert.ToInt32(TimeList1.TimeString[3].Substring(0, 2)));
		PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallEndTime", System.Convert.ToInt32(TimeList2.TimeString[3].Substring(0, 2)));
		
		_Page.OnSettingDone();
		Destroy(gameObject);
	}
}
