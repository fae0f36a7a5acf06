/*
 * Drives the full-screen photo viewer page. Show rebuilds the panel prefab and wires its back,
 * save and reload buttons here. InitPhoto, which needs that panel, fills the main and preview
 * strips with one entry per photo ID and opens on the clicked photo. Entries are named by 1-based
 * position and photoIDList keeps the IDs in the same order, so the panel's PictureIndex finds both
 * the shown texture and its ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ViewPhotoPage : UIPageManager.UIPage
{
	GameObject panel;
	GameObject Content;
	GameObject PreviewGrid;

	UIPageManager manager;

	private List<string> photoIDList = new List<string>();
	/// <summary>
	/// Cleared while a reload download runs, so repeated taps start no second download; the reload
	/// callback and each Show set it again.
	/// </summary>
	private bool _CanClickReloadButton = true;

	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
	}

	public override UIPanel PagePanel
	{
		get
		{
			return panel.transform.GetComponent<UIPanel>();
		}
	}

	public override string Name
	{
		get
		{
			return "ViewPhotoPage";
		}
	}

	public override void Show(UIPageManager.UIPage p)
	{
		_CanClickReloadButton = true;
		if (panel != null)
		{
			
			// An existing panel is destroyed and rebuilt, so each Show starts with empty strips.
			Object.DestroyImmediate(panel);
		}
		SetupUI(p.PagePanel.gameObject);
		
	}

	public override void Hide()
	{
		Object.DestroyImmediate(panel);
		CleanUp();
	}

	void CleanUp()
	{
		panel = null;
	}

	//隐藏界面但不删除，以免重复下载
	private void FakeHiding()
	{
		Object.DestroyImmediate(Content);
		CleanPart();
	}

	private void CleanPart()
	{
	}

	void SetupUI(GameObject parent)
	{
		GameObject Obj = Resources.Load("UI/Prefabs/talkPrefabs/ViewPhotoPagePanel") as GameObject;
		panel = NGUITools.AddChild(parent, Obj) as GameObject;
		panel.transform.localPosition = new Vector3(0, 0, -100);

		ViewPhotoPagePanel viewphotopagepanel = panel.GetComponent<ViewPhotoPagePanel>();

		viewphotopagepanel.BackBtnClick = BackBtnClick;
		viewphotopagepanel.SaveBtnClick = SaveBtnClick;
		viewphotopagepanel.OnReloadButtonClick = OnReloadButtonClick;

		Content = viewphotopagepanel.Content;
		PreviewGrid = viewphotopagepanel.PreviewGrid;

		//加入返回按鈕動作
		this.gameObject.GetComponent<PopPageEventHandler>().m_OnPopPageEvent = BackBtnClick;
		manager.SetBackFunction(this.gameObject, "BackBtnClick");
		viewphotopagepanel.lblBackBtn.text = CommonData.Instance.uiContentTable.FindString(1013);
	}

	public void BackBtnClick()
	{
		// Relies on this panel's parent carrying IdolInfoPagePanel and on the page beneath being
		// an IdolInfoPage.
		panel.transform.parent.gameObject.GetComponent<IdolInfoPagePanel>().Content.SetActive(true);
		IdolInfoPage ev = manager.PopPage() as IdolInfoPage;
		ev.SetIdolInfo();
		ev.BackToIdolInfoPhoto();

	}

	public void InitPhoto(string ClickedPhotoID, int ClickedNumber, int index, List<string> PhotoList)
	{
		ViewPhotoPagePanel viewphotopagepanel = panel.GetComponent<ViewPhotoPagePanel>();

		// Only index values 0 to 3 set a title; any other value keeps the prefab's title text.
		switch (index)
		{
			case 0:
				viewphotopagepanel.lblTitle.text = CommonData.Instance.uiContentTable.FindString(1017);
				break;
			case 1:
				viewphotopagepanel.lblTitle.text = CommonData.Instance.uiContentTable.FindString(1018);
				break;
			case 2:
				viewphotopagepanel.lblTitle.text = CommonData.Instance.uiContentTable.FindString(1019);
				break;
			case 3:
				viewphotopagepanel.lblTitle.text = CommonData.Instance.uiContentTable.FindString(1020);
				break;
		}
		photoIDList = new List<string>();
		int itemCount = 1;
		int correctCount = 1;

		ABAssetModel abAssetModel = new ABAssetModel();
		foreach (string photoId in PhotoList)
		{
			photoIDList.Add(photoId);
			GameObject objPhotoView = Resources.Load("UI/Prefabs/IdolPhoto") as GameObject;
			GameObject childPhotoView = NGUITools.AddChild(Content, objPhotoView) as GameObject;
			childPhotoView.name = itemCount.ToString();
			//click to action
			childPhotoView.transform.FindChild("Texture").GetComponent<UIButtonMessage>().target = panel;

			// A placeholder shows until LoadTexture fills in the photo; previews use their own
			// placeholder and load the ID plus "_s" as a PNG.
			childPhotoView.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = Resources.Load("Picture/body00001") as Texture2D;

			AssetModel.Instance.LoadTexture(childPhotoView.transform.FindChild("Texture").GetComponent<UITexture>(), photoId, this.Name);

			float screenWidth = viewphotopagepanel.GetscreenWidth();
			if (screenWidth > 854)
			{
				// On screens wider than 854 units the photo scales by width/854 on both axes: a
				// width of 1281 gives 1.5, so 854×1280 becomes 1281×1920.
				float bScale = screenWidth / 854;
				childPhotoView.transform.FindChild("Texture").localScale = new Vector3(854 * bScale, 1280 * bScale, 1);
			}

			objPhotoView = Resources.Load("UI/Prefabs/IdolPreviewPhoto") as GameObject;
			// Root and target are set on the loaded prefab before AddChild, so each preview copy
			// gets them; the shared root makes the previews one radio group.
			objPhotoView.GetComponent<UICheckbox>().radioButtonRoot = PreviewGrid.transform;
			objPhotoView.GetComponent<UIButtonMessage>().target = panel;
			GameObject childPreviewPhotoView = NGUITools.AddChild(PreviewGrid, objPhotoView) as GameObject;
			childPreviewPhotoView.name = itemCount.ToString();

			childPreviewPhotoView.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = Resources.Load("Picture/pic00016_ss") as Texture2D;

			AssetModel.Instance.LoadTexture(childPreviewPhotoView.transform.FindChild("Texture").GetComponent<UITexture>(), photoId + "_s", WebAsync.DType.Png, this.Name);

			// If the clicked ID appears more than once, the last match wins; if it is absent, the
			// viewer opens on the first photo.
			if (photoId == ClickedPhotoID)
			{
				correctCount = itemCount;
			}
			itemCount++;
		}

		// itemCount ends one past the photo count, so 2 means a single photo, and its preview is
		// made untappable.
		if (itemCount == 2)
		{
			PreviewGrid.transform.FindChild("1").GetComponent<BoxCollider>().enabled = false;
		}

		//update preview scrollbar
		viewphotopagepanel.Init(PhotoList.Count);
		// correctCount is 1-based while MovePhoto takes a 0-based index; the first photo needs no
		// move.
		if (correctCount != 1)
		{
			viewphotopagepanel.MovePhoto(correctCount - 1);
		}
	}

	void SaveBtnClick()
	{
		SavePicture();
	}

	void OnReloadButtonClick()
	{
		if (_CanClickReloadButton)
		{
			_CanClickReloadButton = false;
			var viewPhotoPagePanel = panel.GetComponent<ViewPhotoPagePanel>();
			// PictureIndex is 1-based: it names the strip child directly and is reduced by one to
			// index photoIDList.
			var texUI = Content.transform.FindChild(viewPhotoPagePanel.PictureIndex.ToString()).FindChild("Texture").GetComponent<UITexture>();
			// OnReloadCallBack is passed for both callback arguments, so the guard is lifted
			// whichever one fires.
			DownloadAgent.Instance.ReDownload(texUI, photoIDList[viewPhotoPagePanel.PictureIndex - 1], OnReloadCallBack, OnReloadCallBack, WebAsync.DType.Jpg, this.Name);
		}


	}

	void OnReloadCallBack(string msg)
	{
		_CanClickReloadButton = true;
	}



	//保存图片的函式(存取Resources皆可)
	public void SavePicture()
	{
		//Get a reference texture2D.

		var viewPhotoPagePanel = panel.GetComponent<ViewPhotoPagePanel>();
		// Takes the shown photo by its 1-based child name; GetPixels needs a readable texture, and
		// the PNG is written one folder above Application.dataPath, named after the texture.
		GameObject image = Content.transform.FindChild(viewPhotoPagePanel.PictureIndex.ToString()).FindChild("Texture").gameObject;
		Texture2D picture = image.GetComponent<UITexture>().mainTexture as Texture2D;

		//Create a new texture2D to copy the pixels of the original texture in.
		Texture2D copy = new Texture2D(picture.width, picture.height, TextureFormat.ARGB32, false);
		//Copy the pixels from the orginal to the copy.
		copy.SetPixels(0, 0, picture.width, picture.height, picture.GetPixels());
		//Apply the copied pixels.
		copy.Apply();
		//Encode the copy to a png
		var bytes = copy.EncodeToPNG();
		//Save it to a file
		File.WriteAllBytes((Application.dataPath + "/../") + picture.name + ".png", bytes);
		Debug.Log("Saved picture" + image.name);
	}
}
