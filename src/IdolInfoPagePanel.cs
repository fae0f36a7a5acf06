/*
 * Holds the widgets of an idol info page and passes its enter-select and heart clicks on to
 * delegates that a controlling page assigns. Each forwarder does nothing while its delegate is
 * unset.
 */
using UnityEngine;

public class IdolInfoPagePanel : MonoBehaviour
{
	public
	Animation m_Animation;

	public
	GameObject stat;

	public GameObject Content;
	public GameObject fistinShowObj;
	public GameObject BlackPlate;
	public delegate
	void enterSelect();

	public enterSelect OnEnterSelect;
	public delegate
	void heartClick();

	public heartClick OnHeartClick;
	public GameObject Locker;

	public GameObject Percentage;
	public UILabel lblHeartPercentage;
	public UISprite sprHeartFill;
	public UITexture HeadPic;
	public UILabel lblname;
	public UILabel lblBorn;
	public UILabel lblHeartRank;

	public GameObject F4_sfx_Unlock;
	public void EnterSelect()
	{
		if (OnEnterSelect != null)
		{
			OnEnterSelect();
		}
	}

	public void HeartClick()
	{
		if (OnHeartClick != null)
		{
			OnHeartClick();
		}
	}

	/// <summary>
	/// Only switches the first-in object on; nothing in this class switches it off again.
	/// </summary>
	public void AddNewIdol()
	{
		fistinShowObj.SetActive(true);
	}
}
