/*
 * Holds the parts of a tutorial speech box and loads its head icon on Start. The icon is the first
 * idol talk entry's icon, or that of the idol picked by a nonzero Idolid, loaded as a PNG.
 * SetHeadIcon instead loads a given icon through the JPG cache.
 */
using UnityEngine;

public class TeachingInfoBox : MonoBehaviour
{
    public UITexture HeadIcon;
    public GameObject NextBtnIcon;
    public UILabel infoLabel;
    public int Idolid;
    public GameObject Background;

    void Start()
    {
        string icon = Game.GameApp.Instance.SelfData.GetIdolTalk.Count > 0 ? Game.GameApp.Instance.SelfData.GetIdolTalk[0].GetIcon : string.Empty;
        if (Idolid != 0)
        {
            icon = Game.GameApp.Instance.SelfData.SelectIdol(Idolid).GetIcon;
        }
        DownLoadManager.Instance.addCatchPngDic(icon);
        AssetModel.Instance.LoadTexture(HeadIcon, icon, WebAsync.DType.Png, null);
    }

    public void SetHeadIcon(string IconName)
    {
        DownLoadManager.Instance.addCatchJpgDic(IconName);
        AssetModel.Instance.LoadTexture(HeadIcon, IconName); 
    }

    void Update()
    {
    }
}
