/*
 * Builds a thanks list and a version line when the box starts, then plays a shrink animation and
 * destroys itself when closed. Start adds one prefab item per thanks table key and fills either
 * its label or its texture by the entry's type. It registers bundle download tracking under the
 * same tag its texture loads use, and OnDestroy cancels that tracking.
 */
using UnityEngine;
using System.Collections.Generic;

public class AboutGameInfoBox : MonoBehaviour
{
	public GameObject List;
	public GameObject Box;
	public UILabel Version;

	public delegate void CloseInfoBox();
	public CloseInfoBox OnCloseInfoBox;


	void Start ()
	{
		foreach(var tempIndex in CommonData.Instance.ThanklistTable.Data.Keys)
		{
			GameObject temp = Resources.Load("UI/Prefabs/ThanksItem") as GameObject;

			GameObject tempGo = NGUITools.AddChild(List,temp);
			tempGo.transform.localPosition = new Vector3(0,0,-10);
			// Type 1 shows a text label looked up by the entry's company ID, and type 2 loads a
			// PNG into the texture; any other type activates neither child.
			switch(CommonData.Instance.ThanklistTable.Get_Type(tempIndex))
			{
				case 1:
					tempGo.transform.FindChild("Label").GetComponent<UILabel>().text =
						CommonData.Instance.uiContentTable.FindString(
						CommonData.Instance.ThanklistTable.Get_CompanyID(tempIndex));
					tempGo.transform.FindChild("Label").gameObject.SetActive(true);
					break;
				case 2:
					AssetModel.Instance.LoadTexture(tempGo.transform.FindChild("Texture").GetComponent<UITexture>(),
						CommonData.Instance.ThanklistTable.Get_Company(tempIndex),
						WebAsync.DType.Png,"AboutGameInfoBox");
					tempGo.transform.FindChild("Texture").gameObject.SetActive(true);
					break;
				default:
					break;
			}
		}
		Version.text = CommonData.Instance.uiContentTable.FindString(348).Replace("<$Ver>",ServerInterface.Version());
		AssetModel.Instance.CheckBundleDownloadStatus("AboutGameInfoBox");
	}

	/// <summary>
	/// Listeners hear OnCloseInfoBox at once, before the 0.3 s shrink ends; the object is destroyed
	/// only from the tween's onFinished.
	/// </summary>
	void OnAboutInfoBoxClose()
	{
		GameAudioManager.PlaySound("Sound/SE/Return");
		TweenScale.Begin(Box,0.3f,new Vector3(0.001f,0.001f,0.001f));
		if(OnCloseInfoBox != null)
		{
			OnCloseInfoBox();
		}
		Box.GetComponent<TweenScale>().onFinished = delegate(UITweener tw) {
			OnClose();
		};
	}
	void OnClose()
	{
		GameObject.Destroy(gameObject);
	}
    void OnDestroy()
    {
		AssetModel.Instance.CancelBundleDownloadStatus();
    }
}
