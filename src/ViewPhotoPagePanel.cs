/*
 * Handles the photo viewer's input. Swipes snap to whole photos by comparing the scroll value with
 * the current page's position, and preview taps jump to a photo. The preview strip follows so the
 * current photo stays in view and highlighted. Init must run before any drag, since it sets the
 * per-photo scroll widths. Drags, taps and the save and reload buttons reset _TimePass, and after
 * five idle seconds Update slides the title and preview bar away.
 */
using UnityEngine;

public class ViewPhotoPagePanel : MonoBehaviour
{
	public delegate void backBtn();

	public delegate void saveBtn();

	public delegate void reloadButtonClick();

	public GameObject Title;
	public GameObject Content;

	public UILabel lblTitle;
	public UILabel lblBackBtn;
	public UIScrollBar ContentScrollBar;

	public GameObject PreviewGrid;
	public UIScrollBar PreviewScrollBar;

	public GameObject ReloadButton;

	public backBtn BackBtnClick;
	public saveBtn SaveBtnClick;
	public reloadButtonClick OnReloadButtonClick;

	UIGrid ContentUIGrid;
	UIDraggablePanel ContentDraggablePanel;
	UIGrid PreviewUIGrid;
	UIDraggablePanel PreviewDraggablePanel;

	int _ContentPageIndex;
	float _ContentCellWidth;
	float _ContentMoveEdge;

	int _PreviewPageIndex;
	float _PreviewCellWidth;
	float _PreviewMoveEdge;

	int _PhotoNumber;
	/// <summary>
	/// Starts at -1 so the first MovePhoto always counts as a page change.
	/// </summary>
	private int _LastPageIndex = -1;
	private bool _HideTopAndButtomBar = false;
	private float _lastScrollBarValue = 0;

	float _TimePass;

	/// <summary>
	/// 自動隱藏上下選單
	/// </summary>
	private bool _AutoHideTopAndButtomBar = false;

	public void BackBtn()
	{
		if (BackBtnClick != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Return");
			BackBtnClick();
		}
	}

	public void SaveBtn()
	{
		if (SaveBtnClick != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			_TimePass = 0.0f;
			SaveBtnClick();
		}
	}

	public void ReloadButtonClick()
	{
		if (OnReloadButtonClick != null)
		{
			OnReloadButtonClick();
		}
		_TimePass = 0.0f;
	}

	private void Update()
	{
		// Counts only while the bars are shown; once they are hidden, by timer or by tap, the
		// timer stops until they are shown again.
		if (!_AutoHideTopAndButtomBar && !_HideTopAndButtomBar)
		{
			_TimePass += Time.deltaTime;
			if (_TimePass >= 5f)
			{
				MoveTopAndButtom();
				_AutoHideTopAndButtomBar = true;
				_TimePass = 0f;
			}
		}
	}

	void Start()
	{
		ContentUIGrid = Content.GetComponent<UIGrid>();
		ContentDraggablePanel = Content.GetComponent<UIDraggablePanel>();

		float screenWidth = GetscreenWidth();
		// On wide screens each grid cell and the clip width take the full virtual width, so one
		// photo fills the view.
		if (screenWidth > 854)
		{
			ContentUIGrid.cellWidth = screenWidth;
			Vector4 clipRange = Content.GetComponent<UIPanel>().clipRange;
			clipRange.z = screenWidth;
			clipRange.w = 1600;
			Content.GetComponent<UIPanel>().clipRange = clipRange;
		}


		ContentDraggablePanel.onDragFinished = OnPhotoDragEnd;

		PreviewUIGrid = PreviewGrid.GetComponent<UIGrid>();
		PreviewDraggablePanel = PreviewGrid.GetComponent<UIDraggablePanel>();

		PreviewDraggablePanel.onDragFinished = OnPreviewPhotoDragEnd;
	}

	public float GetscreenWidth()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
		// Converts screen pixels to UIRoot units using the active height: activeHeight 1280 on a
		// 1920×1080 screen gives a ratio of about 1.185 and a width of 2276.
		float ratio = root.activeHeight / (float)Screen.height;
		float width = Mathf.Ceil(Screen.width * ratio);
		return width;
	}

	public void Init(int photoCount)
	{
		_PhotoNumber = photoCount;
		// Scroll value per page is 1/(n-1), e.g. 5 photos gives 0.25 per page; a drag past a tenth
		// of a page turns it. One photo uses a divisor of 1.
		_ContentCellWidth = 1.0f / Mathf.Max(1, _PhotoNumber - 1);
		_ContentMoveEdge = 0.1f / Mathf.Max(1, _PhotoNumber - 1);

		// The preview step divides by the photo count minus five: with 10 photos previewCount is 6
		// and each preview step is 0.2.
		int previewCount = _PhotoNumber - 4;
		_PreviewCellWidth = 1.0f / (previewCount - 1);
		_PreviewMoveEdge = 0.1f / (previewCount - 1);

		//如果相片不超過5張則不能拖曳
		if (photoCount <= 5)
		{
			PreviewGrid.GetComponent<UIDraggablePanel>().enabled = false;
		}
	}

	//Content部分
	//用拖曳來更換next & Privous Page
	void OnPhotoDragEnd()
	{
		// Distance of the scroll bar from the current page's position. With 5 photos on page 1
		// (0.25), a value of 0.30 gives 0.05, past the 0.025 edge, so the page becomes 2; a value
		// of 0.26 gives 0.01 and snaps back.
		float moveValue = ContentScrollBar.scrollValue - _ContentCellWidth * _ContentPageIndex;

		//如果右方滑動
		if (moveValue > _ContentMoveEdge)
		{
			//圖片換左張
			_ContentPageIndex += 1;
			MovePhoto();
			//如果為自動隱藏上下面板
			if (_AutoHideTopAndButtomBar)
			{
				// Showing the bars here also clears the auto-hide flag, so after an automatic hide
				// a page turn brings them back.
				MoveTopAndButtom();
			}
		}
		else if (moveValue >= 0 && moveValue <= _ContentMoveEdge)
		{
			MovePhoto();
		}
		else if (moveValue < -1 * _ContentMoveEdge)
		{
			//圖片換右張
			_ContentPageIndex -= 1;
			MovePhoto();
			//如果為自動隱藏上下面板
			if (_AutoHideTopAndButtomBar)
			{
				MoveTopAndButtom();
			}
		}
		else if (moveValue < 0 && moveValue >= -1 * _ContentMoveEdge)
		{
			MovePhoto();
		}

		_TimePass = 0f;
	}

	void OnPreviewPhotoDragEnd()
	{
		_TimePass = 0f;
	}

	void OnIdolPhotoClick()
	{
		MoveTopAndButtom();
		_TimePass = 0f;
	}

	void OnPreviewPhotoClick(GameObject btn)
	{
		Debug.Log(btn.name);

		// Preview names are 1-based positions, so one is subtracted to get the page index.
		int clickedPhotoIndex = System.Convert.ToInt32(btn.name);
		_ContentPageIndex = clickedPhotoIndex - 1;
		MovePhoto();
		_TimePass = 0;
	}

	void MovePhoto()
	{
		// A drag that left the page unchanged only tweens back, with no sound and no preview move.
		if (_LastPageIndex == _ContentPageIndex)
		{
			TweenScrollValue.Begin(ContentScrollBar.gameObject, 0.2f, _ContentCellWidth * _ContentPageIndex);
			return;
		}



		GameAudioManager.PlaySound("Sound/SE/Photo");
		TweenScrollValue.Begin(ContentScrollBar.gameObject, 0.2f, _ContentCellWidth * _ContentPageIndex);
		MovePreviewPhoto(_ContentPageIndex + 1);
		_LastPageIndex = _ContentPageIndex;
	}

	public void MovePhoto(int index)
	{
		GameAudioManager.PlaySound("Sound/SE/Photo");
		// Jumps almost instantly; InitPhoto uses this to open on the clicked photo.
		TweenScrollValue.Begin(ContentScrollBar.gameObject, 0.001f, _ContentCellWidth * index);
		MovePreviewPhoto(index + 1);
		_ContentPageIndex = index;
		_LastPageIndex = _ContentPageIndex;
	}

	/// <summary>
	/// Index is 1-based: the first three photos pin the strip to the start and the last three to
	/// the end, checked in that order. Between them, with 10 photos, Index 5 scrolls to 0.2 × 2 =
	/// 0.4.
	/// </summary>
	public void MovePreviewPhoto(int Index)
	{
		//move
		if (Index <= 3)
		{
			TweenScrollValue.Begin(PreviewScrollBar.gameObject, 0.1f, 0);
		}
		else if (Index >= _PhotoNumber - 2)
		{
			TweenScrollValue.Begin(PreviewScrollBar.gameObject, 0.1f, 1.0f);
		}
		else if (Index >= 4 && Index <= _PhotoNumber - 3)
		{
			TweenScrollValue.Begin(PreviewScrollBar.gameObject, 0.1f, _PreviewCellWidth * (Index - 3));
		}

		HightLightPreviewPhoto(Index);
	}

	void HightLightPreviewPhoto(int Index)
	{
		GameObject selectedPreviewPhoto = PreviewGrid.transform.FindChild(Index.ToString()).gameObject;
		// Because the page set a radio root, checking this preview unchecks the others.
		selectedPreviewPhoto.GetComponent<UICheckbox>().isChecked = true;
	}


	void MoveTopAndButtom()
	{
		if (_HideTopAndButtomBar)
		{
			TweenPosition.Begin(PreviewGrid.transform.parent.gameObject, 0.5f, new Vector3(0, -543, -10));
			TweenPosition.Begin(Title, 0.5f, new Vector3(0, 0f, 0));
			_HideTopAndButtomBar = false;

			_AutoHideTopAndButtomBar = false;
		}
		else
		{
			TweenPosition.Begin(PreviewGrid.transform.parent.gameObject, 0.5f, new Vector3(0, -750, -10));
			TweenPosition.Begin(Title, 0.5f, new Vector3(0, 140f, 0));
			_HideTopAndButtomBar = true;
		}
	}

	public int PictureIndex
	{
		get
		{
			return _ContentPageIndex + 1;
		}
	}
}
