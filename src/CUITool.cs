/*
 * Keeps a registry of open UI windows by asset name and instantiates window prefabs from Resources
 * under an NGUI anchor. An asset already in the registry is refused, and assets listed in
 * m_MainMenuMap exclude each other, so at most one of them is open at once. A new window's
 * CUIWindow gets its registry name and OnRelease as its release callback, so destroying the window
 * frees the name for reuse. The window type picks a fixed local z.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CUITool : CDaemon<CUITool>
{
    public enum WindowType
    {
        WT_WINODW = 0,
        WT_MESSAGEBOX = 1,
        WT_MESSAGEBOX2 = 2,
        WT_INGAMEPURCHASE = 3,
        WT_ONTOP = 4,
    };

    /// <summary>
    /// Each WindowType maps to one of these local z values, and later enum members get more
    /// negative values.
    /// </summary>
    const float WINDOW_ZORDER = -500f;
    const float MESSAGEBOX_ZORDER = -600f;
    const float MESSAGEBOX2_ZORDER = -650f;
    const float INGAMEPURCHASE_ZORDER = -700f;
    const float ONTOP = -1200f;

    private List<string> m_assetList = new List<string>();
    /// <summary>
    /// Its keys name the assets that count as main menus, and only the keys are read. Start fills
    /// it, so a check made before Start treats no asset as a main menu.
    /// </summary>
    private Dictionary<string, string> m_MainMenuMap = new Dictionary<string, string>();

    void Start()
    {
        m_MainMenuMap.Add("ScenePageData/UICommon/UIMessageBox", "MainMenu");
    }

    /// <summary>  
    /// 判断是否可以开启窗口的方法（目前只是用于打开主菜单时比对是否有别的主菜单在前端）  
    /// </summary>  
    public bool OpenWindow(string assetName)
    {
        if (m_assetList.Contains(assetName))
        {
            return false;
        }

        for (int i = 0; i < m_assetList.Count; i++)
        {
            if (m_MainMenuMap.ContainsKey(m_assetList[i]) && (m_MainMenuMap.ContainsKey(assetName))) 
            {
                return false;
            }
        }

        m_assetList.Add(assetName);
        return true;

    }
    
    /// <summary>
    /// Returns null when the name is registered, main-menu exclusion applies, no UI root is found,
    /// or the prefab does not load; the last two cases are logged. Otherwise it returns the new
    /// window.
    /// </summary>
    public GameObject OpenWindow(string assetName, GameObject parent, WindowType type, Vector2 v2Position, Vector3 v3Scale)
    {
        if (m_assetList.Contains(assetName))
        {
            return null;
        }

        for (int i = 0; i < m_assetList.Count; i++)
        {
            if (m_MainMenuMap.ContainsKey(m_assetList[i]) && (m_MainMenuMap.ContainsKey(assetName)))
            {
                return null;
            }
        }

        // The root comes from the parent when one is given; otherwise it is a scene object found
        // under either of two names.
        GameObject parentUiRoot = null;
        if (parent != null)
        {
            parentUiRoot = NGUITools.GetRoot(parent);
        }

        if (parentUiRoot == null)
        {
            parentUiRoot = GameObject.Find("UI Root (2D)");
            if (parentUiRoot == null)
            {
                parentUiRoot = GameObject.Find("UI_Root(2D)");
                
                if (parentUiRoot == null)
                {
                    Debug.LogError("UI Root not found");
                    return null;
                }
            }
        }

        // Without a parent, the window goes under the first Center anchor in the root. The root
        // must have one, because parent.transform is used below without a check.
        if (parent == null)
        {
            UIAnchor[] parentUiAnchor = parentUiRoot.GetComponentsInChildren<UIAnchor>();
            foreach (UIAnchor a in parentUiAnchor)
            {
                if (a.side == UIAnchor.Side.Center)
                {
                    parent = a.gameObject;
                    break;
                }
            }
        }

        GameObject asset = GetUIAsset(assetName);
        if ((bool)asset)
        {
            GameObject result = Instantiate(asset) as GameObject;

            UnityEngine.Transform trans = result.transform;
            trans.parent = parent.transform;
            
            float zorder = 0f;
            switch (type)
            {
                case WindowType.WT_WINODW:
                    zorder = WINDOW_ZORDER;
                    break;
                case WindowType.WT_MESSAGEBOX:
                    zorder = MESSAGEBOX_ZORDER;
                    break;
                case WindowType.WT_MESSAGEBOX2:
                    zorder = MESSAGEBOX2_ZORDER;
                    break;
                case WindowType.WT_INGAMEPURCHASE:
                    zorder = INGAMEPURCHASE_ZORDER;
                    break;
                case WindowType.WT_ONTOP:
                    zorder = ONTOP;
                    break;
                default:
                    break;
            }
            trans.localPosition = new Vector3(v2Position.x, v2Position.y, zorder);
            trans.localScale = v3Scale;

            // The prefab must carry a CUIWindow. The name is registered only after the window
            // exists, and OnRelease takes it back when that CUIWindow is destroyed.
            CUIWindow window = trans.GetComponent<CUIWindow>();
            window.AssetName = assetName;
            window.OnReleaseHandler = OnRelease;

            m_assetList.Add(assetName);

            return trans.gameObject;
        }
        else
        {
            StringBuilder error = new StringBuilder();
            error.AppendFormat("{0} not found", assetName);
            Debug.LogError(error.ToString());
            error = null;
        }
        return null;
    }
    
    /// <summary>  
    /// 重载单机版开启窗口(针对打开退出时)  
    /// </summary>  
    public GameObject OpenWindow(string assetName, GameObject parent, WindowType type, Vector2 v2Position, Vector3 v3Scale, bool forQuitGame)
    {
        string tempString = string.Empty;
        if (forQuitGame)
        {

            tempString = assetName + "ForQuitGame";
            
        }
        else { tempString = assetName; }

        if (m_assetList.Contains(tempString))
        {
            return null;
        }

        for (int i = 0; i < m_assetList.Count; i++)
        {
            if (m_MainMenuMap.ContainsKey(m_assetList[i]) && (m_MainMenuMap.ContainsKey(tempString)))
            {
                return null;
            }
        }

        GameObject parentUiRoot = null;
        if (parent != null)
        {
            parentUiRoot = NGUITools.GetRoot(parent);
        }

        if (parentUiRoot == null)
        {
            parentUiRoot = GameObject.Find("UI Root (2D)");
            if (parentUiRoot == null)
            {
                parentUiRoot = GameObject.Find("UI_Root(2D)");
                if (parentUiRoot == null)
                {
                    Debug.LogError("UI Root not found");
                    return null;
                }
            }
        }

        if (parent == null)
        {
            UIAnchor[] parentUiAnchor = parentUiRoot.GetComponentsInChildren<UIAnchor>();
            foreach (UIAnchor a in parentUiAnchor)
            {
                if (a.side == UIAnchor.Side.Center)
                {
                    parent = a.gameObject;
                    break;
                }
            }
        }

        GameObject asset = GetUIAsset(assetName);
        if ((bool)asset)
        {
            GameObject result = GameObject.Instantiate(asset) as GameObject;
            UnityEngine.Transform trans = result.transform;
            trans.parent = parent.transform;

            float zorder = 0f;
            switch (type)
            {
                case WindowType.WT_WINODW:
                    zorder = WINDOW_ZORDER;
                    break;
                case WindowType.WT_MESSAGEBOX:
                    zorder = MESSAGEBOX_ZORDER;
                    break;
                case WindowType.WT_MESSAGEBOX2:
                    zorder = MESSAGEBOX2_ZORDER;
                    break;
                case WindowType.WT_INGAMEPURCHASE:
                    zorder = INGAMEPURCHASE_ZORDER;
                    break;
            }
            trans.localPosition = new Vector3(v2Position.x, v2Position.y, zorder);
            trans.localScale = v3Scale;

            CUIWindow window = trans.GetComponent<CUIWindow>();
            window.AssetName = tempString;
            window.OnReleaseHandler = OnRelease;
						
            m_assetList.Add(tempString);

            return trans.gameObject;
        }
        else
        {
            StringBuilder error = new StringBuilder();
            error.AppendFormat("{0} not found", assetName);
            Debug.LogError(error.ToString());
            error = null;
        }
        return null;
    }

    public GameObject GetUIAsset(string assetName)
    {
        return Resources.Load(assetName) as GameObject;
    }

    /// <summary>
    /// List.Remove drops one matching entry and does nothing for a name that is not registered.
    /// </summary>
    public void OnRelease(string assetName)
    {
        m_assetList.Remove(assetName);
    }
}
