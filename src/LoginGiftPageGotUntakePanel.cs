/*
 * Fills the untaken-reward text and reports confirm or cancel clicks to m_OnClose as true or
 * false.
 */
using UnityEngine;

public class LoginGiftPageGotUntakePanel : MonoBehaviour {
	public delegate void OnClose(bool isOK);
	public OnClose m_OnClose;
	public UILabel m_ContentLabel;
	public string m_ContentString = string.Empty;
	//每日登入獎勵金幣
	public int m_MoneyPerDay = 3;
	
	/// <summary>
	/// m_ContentString must split on "&lt;tag&gt;" into exactly three parts, otherwise the label is
	/// left unchanged. Example: dayAmount 2 with m_MoneyPerDay 3 inserts "6" and then "2".
	/// </summary>
	public void SetUpContentLabel(int dayAmount)
	{
		string[] dialogMsg = m_ContentString.Split(new string[]{"<tag>"}, System.StringSplitOptions.None);
	    if(dialogMsg.Length != 3)
		    return;
		int moneyGot = m_MoneyPerDay * dayAmount;
		m_ContentLabel.text = dialogMsg[0] + moneyGot.ToString() + dialogMsg[1] + dayAmount.ToString() + dialogMsg[2];
	}
	
	private void OnConfirmButtonClick()
	{
		if(m_OnClose != null)
		{
			m_OnClose(true);
		}
	}
	
	private void OnCancelButtonClick()
	{
		if(m_OnClose != null)
		{
			m_OnClose(false);
		}
	}
}
