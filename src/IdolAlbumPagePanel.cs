/*
 * Shows one album picture full-screen and lets the player swipe to neighbouring pictures, save the
 * current one as the desktop picture or to the device gallery, or reload it. SetUp builds
 * m_AllPictureList from every idol's unlocked pictures and creates the current slot. Update then
 * polls the drag target each frame. A swipe past 30 units creates a neighbour slot beside the
 * current one and tweens their shared parent by one picture width. m_CurPictureIndex, m_CurSlot
 * and m_NextSlot are shared by the swipe, tween-end and sub-window handlers, so SetUp must run
 * before any of them; the tool button opens m_SubWindow, whose buttons act on m_CurSlot and then
 * close it.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class IdolAlbumPagePanel : MonoBehaviour
{
    public delegate void OnBackButtonClick();
    public OnBackButtonClick m_OnBackButtonClick;
    public Animation m_Animation;
    public GameObject m_Content;
    public UILabel m_TopBarLabel;
    public UIDragObject m_DragObject;
    public GameObject m_IdolAlbumSlotPrefab;
    public TweenPosition m_TopBarTween;
    public GameObject m_SubWindow;
    public TweenAlpha m_MessageBarLabelTween;
    public TweenAlpha m_MessageBarBackgroundTween;
    public TweenPosition m_PictureTweenPos;
    private System.Collections.Generic.List<string> m_AllPictureList = new List<string>();
    private IdolAlbumSlot m_CurSlot;
    private IdolAlbumSlot m_NextSlot;
    /// <summary>
    /// SetUp replaces this with an index into m_AllPictureList; the swipe, tween-end and save
    /// handlers all read it as one.
    /// </summary>
    private int m_CurPictureIndex = -1000;
    /// <summary>
    /// Holds the intended top-bar state and flips as soon as a show or hide tween starts, so
    /// OnDragBoundClick toggles correctly even while the bar is still moving.
    /// </summary>
    bool m_IsSHowTopBar = true;
    bool m_CanReloadTexture = false;

    //取得图片
    private List<string> _GetPhotoList(int index, int IdolID)
    {
        string str = string.Empty;
        // Maps group index 0..3 to one of the idol's four picture lists in boysDataTable; any
        // other index yields an empty list.
        switch (index)
        {
            case 0:
                return CommonData.Instance.boysDataTable.Get_Pic01List(IdolID);
            case 1:
                return CommonData.Instance.boysDataTable.Get_Pic02List(IdolID);
            case 2:
                return CommonData.Instance.boysDataTable.Get_Pic03List(IdolID);
            case 3:
                return CommonData.Instance.boysDataTable.Get_Pic04List(IdolID);
            default:
                return new List<string>();
        }
    }

    //已解锁的偶像
    private IdolTalkData _CheckIdolUnLock(int id)
    {
        // When the player has no record for this idol, a fresh IdolTalkData is returned, so
        // callers always get an object whose heart values they can read.
        if (GameApp.Instance.SelfData.SelectIdol(id) == null)
        {
            IdolTalkData newIDD = new IdolTalkData();
            return newIDD;
        }
        else {
            return GameApp.Instance.SelfData.SelectIdol(id);
        }
    }

    //当前可显示的图片列表
    private List<string> _GetCanViewPhotoList(int index, int IdolID)
    {
        List<string> pictureList = _GetPhotoList(index, IdolID);
        List<string> canViewList = new List<string>();

        // Level and heart make one score: level 3 with 40 hearts gives 3*100+40 = 340, which
        // unlocks a pay-type-1 picture whose amount is at most 340.
        int totalHeart = _CheckIdolUnLock(IdolID).GetHeartLv * 100 + _CheckIdolUnLock(IdolID).GetHeart;
        // Only pictures that CanOpen accepts are considered. Pay type 1 needs enough hearts, type
        // 2 needs the picture in the bought list, and any other type is shown freely. Input order
        // is kept.
        foreach (string item in pictureList)
        {
            //显示场景
            if (CommonData.Instance.boysShowTable.CanOpen(item))
            {
                //显示消耗
                if (CommonData.Instance.boysShowTable.Get_PayType(item) == 1)
                {
                    if (totalHeart >= CommonData.Instance.boysShowTable.Get_Amount(item))
                    {
                        canViewList.Add(item);
                    }
                }
                else if (CommonData.Instance.boysShowTable.Get_PayType(item) == 2)
                {
                    //购买过图片
                    if (GameApp.Instance.SelfData.BuyedPhotoIDList.Contains(item))
                    {
                        canViewList.Add(item);
                    }
                }
                else
                {
                    canViewList.Add(item);
                }
            }
        }
        return canViewList;
    }

    //所有可以浏览的图片
    private List<string> _GetAllCanViewPhotoList(int IdolID)
    {
        List<string> canViewList = new List<string>();
        // Concatenates groups 0 to 3 in order, so each idol's pictures appear group by group.
        for (int i = 0; i < 4; ++i)
        {
            foreach (string item in _GetCanViewPhotoList(i, IdolID))
            {
                canViewList.Add(item);
            }
        }
        return canViewList;
    }

    //从PlayerData中取得图片
    private void _GetPictureFromPlayerData()
    {
        // Rebuilds from scratch in boysDataTable.Data enumeration order. IdolMainAlbumPagePanel
        // builds its grid the same way, so a name clicked there is found at the matching position
        // here, or at its first occurrence if it is duplicated.
        m_AllPictureList.Clear();
        foreach (var item in CommonData.Instance.boysDataTable.Data)
        {
            List<string> canViewList = _GetAllCanViewPhotoList(item.Value.m_ID);
            m_AllPictureList.AddRange(canViewList);
        }
    }

    //更新Drag,处理切换图片
    void _UpdateDrag()
    {
        // While the slide tween runs, the drag target is pinned at the origin, so input during the
        // animation cannot start a second swipe.
        if (m_PictureTweenPos.enabled == true)
        {
            m_DragObject.target.transform.localPosition = Vector3.zero;
            return;
        }
        // A drag of 30 units or more either way counts as a swipe. The target snaps back to zero
        // so the same drag is not counted again on the next frame.
        if (m_DragObject.target.transform.localPosition.x <= -30.0f)
        {
            GameAudioManager.PlaySound("Sound/SE/Slide");
            //向右拖,图片向左移动
            m_DragObject.target.transform.localPosition = Vector3.zero;
            // At the last picture the swipe only plays the sound and snaps back.
            if (m_CurPictureIndex < m_AllPictureList.Count - 1)
            {
                // Removes any neighbour slot left from an earlier swipe so only one neighbour is
                // alive at a time.
                if (m_NextSlot != null)
                    Destroy(m_NextSlot.gameObject);
                // Example: from index 2, picture 3 is placed one width (855) to the right, and
                // tweening the shared parent from 0 to -855 brings it to the centre while the
                // current slot leaves to the left.
                m_NextSlot = _NewSlot(m_AllPictureList[m_CurPictureIndex + 1], new Vector3(855.0f, 0.0f, 0.0f));
                //改变在的槽的位置
                m_PictureTweenPos.from = Vector3.zero;
                m_PictureTweenPos.to = new Vector3(-855.0f, 0.0f, 0.0f);
                // An enabled tween marks a swipe in progress and blocks further swipes. The index
                // moves now, before the tween ends, and OnPictureTweenEnd uses it for the new
                // title.
                m_PictureTweenPos.enabled = true;
                m_PictureTweenPos.Reset();
                m_PictureTweenPos.Play(true);
                //换槽
                m_CurPictureIndex++;
            }
        }
        else if (m_DragObject.target.transform.localPosition.x >= 30.0f)
        {
            GameAudioManager.PlaySound("Sound/SE/Slide");
            //向左拖,图片向象移动
            m_DragObject.target.transform.localPosition = Vector3.zero;
            // This mirrors the case above: the previous picture is placed at -855 and the parent
            // tweens to +855. At index 0 nothing happens beyond snapping back.
            if (m_CurPictureIndex > 0)
            {
                if (m_NextSlot != null)
                    Destroy(m_NextSlot.gameObject);
                m_NextSlot = _NewSlot(m_AllPictureList[m_CurPictureIndex - 1], new Vector3(-855.0f, 0.0f, 0.0f));
                //改变在的槽的位置
                m_PictureTweenPos.from = Vector3.zero;
                m_PictureTweenPos.to = new Vector3(855.0f, 0.0f, 0.0f);
                m_PictureTweenPos.enabled = true;
                m_PictureTweenPos.Reset();
                m_PictureTweenPos.Play(true);
                //换槽
                m_CurPictureIndex--;
            }
        }
    }

    private void _RecoverDrag()
    {
        m_DragObject.target.transform.localPosition = Vector3.zero;
        m_DragObject.gameObject.SetActive(true);
    }

    private IdolAlbumSlot _NewSlot(string textureName, Vector3 pos)
    {
        // The slot is parented under the tweened object so the current and neighbour slots move
        // together. The 855 offsets used in _UpdateDrag are one unit more than the 854 x scale set
        // here.
        GameObject newObject = Instantiate(m_IdolAlbumSlotPrefab) as GameObject;
        newObject.transform.parent = m_PictureTweenPos.gameObject.transform;
        newObject.transform.localPosition = pos;
        newObject.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
        newObject.transform.localScale = new Vector3(854.0f, 1280.0f, 1.0f);
        // SetUp starts the texture download; the slot reports IsReady only after that completes.
        newObject.GetComponent<IdolAlbumSlot>().SetUp(textureName);
        return newObject.GetComponent<IdolAlbumSlot>();
    }

    private void _SetUpCurSlot(string textureName)
    {
        // Destroys any previous slot first, so repeated SetUp calls leave only one current slot.
        if (m_CurSlot != null)
        {
            Destroy(m_CurSlot.gameObject);
            m_CurSlot = null;
        }

        // The title comes from _FindPictureName and is empty when no gift entry matches.
        m_TopBarLabel.text = _FindPictureName(textureName);
        m_CurSlot = _NewSlot(textureName, Vector3.zero);
    }

    private void _TweenShowTopBar()
    {
        // Starting from the bar's present position lets a show interrupt a hide, or the reverse,
        // without a jump. Hidden means raised to y = 150.
        m_TopBarTween.from = m_TopBarTween.gameObject.transform.localPosition;
        m_TopBarTween.to = new Vector3(0.0f, 0.0f, 0.0f);
        m_TopBarTween.enabled = true;
        m_TopBarTween.Reset();
        m_TopBarTween.Play(true);
        m_IsSHowTopBar = true;
    }

    private void _TweenHideTopBar()
    {
        m_TopBarTween.from = m_TopBarTween.gameObject.transform.localPosition;
        m_TopBarTween.to = new Vector3(0.0f, 150.0f, 0.0f);
        m_TopBarTween.enabled = true;
        m_TopBarTween.Reset();
        m_TopBarTween.Play(true);
        m_IsSHowTopBar = false;
    }

    private void _TweenShowMessageBar(string content)
    {
        // Fades label and background in from 0 to 1 with no delay; OnMessageTweenEnd then sees to
        // == 1 and queues the fade-out.
        m_MessageBarLabelTween.from = 0.0f;
        m_MessageBarLabelTween.to = 1.0f;
        m_MessageBarLabelTween.delay = 0.0f;
        m_MessageBarLabelTween.enabled = true;
        m_MessageBarLabelTween.Reset();
        m_MessageBarLabelTween.Play(true);

        UILabel label = m_MessageBarLabelTween.gameObject.GetComponent<UILabel>();
        label.text = content;

        m_MessageBarBackgroundTween.from = 0.0f;
        m_MessageBarBackgroundTween.to = 1.0f;
        m_MessageBarBackgroundTween.delay = 0.0f;
        m_MessageBarBackgroundTween.enabled = true;
        m_MessageBarBackgroundTween.Reset();
        m_MessageBarBackgroundTween.Play(true);
    }

    private string _FindPictureName(string textureName)
    {
        // Scans integer keys upward from the start key until 5000000, skipping keys absent from
        // GiftListTable, and stops at the first gift whose m_ItemName equals the texture name.
        int i = 3001001;
        string str = string.Empty;
        while (true)
        {
            if (!CommonData.Instance.GiftListTable.Data.ContainsKey(i))
            {
                i++;
                if (i >= 5000000)
                {
                    break;
                }
                continue;
            }
            if (CommonData.Instance.GiftListTable.Data[i].m_ItemName == textureName)
            {
                // The display text is read from uiContentTable under the same key as the matching
                // gift. When nothing matches, an empty string is returned.
                str = CommonData.Instance.uiContentTable.Data[i].m_Content;
                break;
            }
            i++;
            if (i >= 5000000)
            {
                break;
            }
        }
        return str;
    }

    private void OnTopBarBackButtonClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Return");
        // When no handler is assigned, the click only plays the sound.
        if (m_OnBackButtonClick != null)
        {
            m_OnBackButtonClick();
        }
    }

    private void OnPictureTweenEnd()
    {
        // Completes a swipe: the outgoing slot is destroyed, the neighbour becomes current, and
        // both it and the shared parent return to the origin so the next swipe starts from zero
        // offset.
        Destroy(m_CurSlot.gameObject);
        m_CurSlot = m_NextSlot;
        m_NextSlot = null;

        m_TopBarLabel.text = _FindPictureName(m_AllPictureList[m_CurPictureIndex]);
        m_CurSlot.gameObject.transform.localPosition = Vector3.zero;
        m_PictureTweenPos.gameObject.transform.localPosition = Vector3.zero;
    }

    private void OnDragBoundClick()
    {
        if (m_IsSHowTopBar == true)
        {
            _TweenHideTopBar();
        }
        else
        {
            _TweenShowTopBar();
        }
    }

    private void OnToolButtonClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click");
        // Records whether the current picture has finished loading before showing the menu; with
        // no slot it counts as not ready.
        if (m_CurSlot != null)
        {
            m_CanReloadTexture = m_CurSlot.IsReady;
        }
        else
        {
            m_CanReloadTexture = false;
        }
        m_SubWindow.SetActive(true);
    }

    private void OnSubWindowButton0Click()
    {
        GameAudioManager.PlaySound("Sound/SE/Click07");
        // The picture name is stored under a key prefixed with the account ID, so each account on
        // the device keeps its own choice. It is saved even if the texture has not loaded.
        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "PlayerDesktopPictureName", m_AllPictureList[m_CurPictureIndex]);
        _TweenShowMessageBar(CommonData.Instance.uiContentTable.Data[344].m_Content);
        m_SubWindow.SetActive(false);
    }

    private void OnSubWindowButton1Click()
    {
        GameAudioManager.PlaySound("Sound/SE/Click07");
        // An unfinished download closes the menu without saving. With no slot at all, both checks
        // fail and the menu just closes.
        if (m_CurSlot != null && m_CurSlot.IsReady == false)
        {
            m_SubWindow.SetActive(false);
            return;
        }

        if (m_CurSlot != null && m_CurSlot.IsReady)
        {
            //将图片保存到android系统的相册里
            Texture2D texture = new Texture2D((int)m_CurSlot.m_Texture.mainTexture.width, (int)m_CurSlot.m_Texture.mainTexture.height, TextureFormat.ARGB32, false);
            // Copies the displayed pixels into a new ARGB32 texture of the same size without
            // mipmaps, which is then encoded to PNG bytes.
            Texture2D srcTexture = m_CurSlot.m_Texture.mainTexture as Texture2D;

            texture.SetPixels(0, 0, srcTexture.width, srcTexture.height, srcTexture.GetPixels());
            texture.Apply();

            byte[] b = texture.EncodeToPNG();
            // This default is replaced by the directory returned from the Android plugin's
            // GetAlbumDirectoryPath, so this branch relies on the Android runtime.
            string pathName = Application.persistentDataPath;


            AndroidJavaClass jar = new AndroidJavaClass("com.QualeZa.bingc.CAndroidAPI");
            pathName = jar.CallStatic<string>("GetAlbumDirectoryPath");


            // Creates the subfolder on the first save.
            if (System.IO.Directory.Exists(pathName + "/RoadToStar") == false)
            {
                System.IO.Directory.CreateDirectory(pathName + "/RoadToStar");
            }

            // The file is named after the top-bar label. Pictures that share a display name
            // overwrite each other, and an empty label gives just ".png".
            string fileName = pathName +"/RoadToStar/" + m_TopBarLabel.text + ".png";

            // After writing, the gallery is asked to scan the file so it appears in the device
            // album.
            System.IO.File.WriteAllBytes(fileName, b);
            //重新扫描图片文件
            AndroidCommonMethod.NotifyGalleryScanFile(fileName);
            _TweenShowMessageBar(CommonData.Instance.uiContentTable.Data[216].m_Content);
        }
        m_SubWindow.SetActive(false);
    }
    private void OnSubWindowButton2Click()
    {
        // Reload is offered only for a loaded slot; IdolAlbumSlot.ReloadTexture makes the same
        // check.
        if (m_CurSlot != null && m_CurSlot.IsReady == true)
        {
            m_CurSlot.ReloadTexture();
        }
        m_SubWindow.SetActive(false);
    }
    private void OnSubWindowButton3Click()
    {
        GameAudioManager.PlaySound("Sound/SE/Return");
        m_SubWindow.SetActive(false);
    }

    private void OnMessageTweenEnd()
    {
        // The tween's own to value marks the phase. After a fade-in, it queues a fade-out to 0
        // after a 2-second delay. After that fade-out, to is 0, so the cycle ends.
        if (m_MessageBarLabelTween.to == 1.0f)
        {
            m_MessageBarLabelTween.from = 1.0f;
            m_MessageBarLabelTween.to = 0.0f;
            m_MessageBarLabelTween.delay = 2.0f;
            m_MessageBarLabelTween.enabled = true;
            m_MessageBarLabelTween.Reset();
            m_MessageBarLabelTween.Play(true);

            m_MessageBarBackgroundTween.from = 1.0f;
            m_MessageBarBackgroundTween.to = 0.0f;
            m_MessageBarBackgroundTween.delay = 2.0f;
            m_MessageBarBackgroundTween.enabled = true;
            m_MessageBarBackgroundTween.Reset();
            m_MessageBarBackgroundTween.Play(true);
        }
    }
    public void SetUp(string picName)
    {
        _GetPictureFromPlayerData();
        // Selects the first occurrence of picName; an unknown name falls back to the first
        // picture.
        m_CurPictureIndex = m_AllPictureList.FindIndex(name => { return name == picName; });
        if (m_CurPictureIndex < 0)
        {
            Debug.Log("Can't find picture:" + picName);
            m_CurPictureIndex = 0;
        }
        _SetUpCurSlot(m_AllPictureList[m_CurPictureIndex]);

    }
    // Use this for initialization
    void Start()
    {


    }
    // Update is called once per frame
    void Update()
    {
        // Drag is polled every frame rather than handled through drag events.
        _UpdateDrag();
    }
}
