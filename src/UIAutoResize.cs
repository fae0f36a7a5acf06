/*
 * Fixes the NGUI UIRoot height and the scene camera's viewport from the screen's width-to-height
 * ratio, then publishes static scale values for other code. Awake compares the ratio with the
 * hwRatio list, takes the first entry within 0.02, and sets manualHeight, minimumHeight and
 * maximumHeight to one value so the root stays at that height. The static properties are written
 * only when a UIRoot is on the same object; DebugTest only logs.
 */
using UnityEngine;

public class UIAutoResize : MonoBehaviour
{
    /// <summary>
    /// Set by the last UIAutoResize whose Awake found a UIRoot; until then they hold default
    /// values.
    /// </summary>
    public static float UIScale { get; private set; }
    public static Vector2 ScreenCenter { get; private set; }
    public static Vector2 ScreenScale { get; private set; }
    public static float OffsetScale { get; private set; }

    [SerializeField]
    public Camera SceneCamera;

    public bool IsFightSceen = false;   // 判断是否为战斗界面

    /// <summary>
    /// Width divided by height; each entry has its own branch in Awake, in this order.
    /// </summary>
    private float[] hwRatio = { 1.5f, 1.775f, 4f / 3f, 1.6f, 1.7066667f, 1.6666666f };   //当前项目支持的分辨率

    void Awake()
    {
        // A ratio matching no entry leaves the UIRoot and camera as set in the scene, though the
        // static values below are still computed.
        float hwAppRatio = (float)Screen.width / Screen.height;

        UIRoot root = GetComponent<UIRoot>();
        if (root != null)
        {
            // The bands are ±0.02 around each entry and do not overlap, so at most one branch
            // applies.
            float fEpsilon = 0.02f;
            if (hwAppRatio < (hwRatio[0] + fEpsilon) && hwAppRatio > (hwRatio[0] - fEpsilon))                 //Apple 3/2屏 iPhone 4/4s
            {
                root.manualHeight = 640;
                root.minimumHeight = 640;
                root.maximumHeight = 640;
                if (null != SceneCamera)
                    SceneCamera.rect = new Rect(0f, 0.55f, 1f, 0.45f);
            }
            else if (hwAppRatio < (hwRatio[1] + fEpsilon) && hwAppRatio > (hwRatio[1] - fEpsilon))           //Apple 16/9屏 iPhone 5/5c/5s/6/6s/plus
            {
                root.manualHeight = 640;
                root.minimumHeight = 640;
                root.maximumHeight = 640;
                if (null != SceneCamera)
                    SceneCamera.rect = new Rect(0f, 0.54f, 1f, 0.39f);
            }
            else if (hwAppRatio < (hwRatio[2] + fEpsilon) && hwAppRatio > (hwRatio[2] - fEpsilon))         //Apple 4/3屏 iPad 1/2/mini
            {
                root.manualHeight = 720;
                root.minimumHeight = 720;
                root.maximumHeight = 720;
                if (null != SceneCamera)
                    SceneCamera.rect = new Rect(0f, 0.55f, 1f, 0.45f);
            }
            else if (hwAppRatio < (hwRatio[3] + fEpsilon) && hwAppRatio > (hwRatio[3] - fEpsilon))            //16/10屏
            {
                root.manualHeight = 640;
                root.minimumHeight = 640;
                root.maximumHeight = 640;
                if (null != SceneCamera)
                    SceneCamera.rect = new Rect(0f, 0.54f, 1f, 0.39f);
            }
            else if (hwAppRatio < (hwRatio[4] + fEpsilon) && hwAppRatio > (hwRatio[4] - fEpsilon))
            {
                // For these two ratios the fight scene uses a shorter root, 600 instead of 640, so
                // its UI is drawn larger.
                if (IsFightSceen)
                {
                    root.manualHeight = 600;
                    root.minimumHeight = 600;
                    root.maximumHeight = 600;
                }
                else
                {
                    root.manualHeight = 640;
                    root.minimumHeight = 640;
                    root.maximumHeight = 640;
                }
                if (null != SceneCamera)
                    SceneCamera.rect = new Rect(0f, 0.54f, 1f, 0.39f);
            }
            else if (hwAppRatio < (hwRatio[5] + fEpsilon) && hwAppRatio > (hwRatio[5] - fEpsilon))
            {
                if (IsFightSceen)
                {
                    root.manualHeight = 600;
                    root.minimumHeight = 600;
                    root.maximumHeight = 600;
                }
                else
                {
                    root.manualHeight = 640;
                    root.minimumHeight = 640;
                    root.maximumHeight = 640;
                }
                if (null != SceneCamera)
                    SceneCamera.rect = new Rect(0f, 0.54f, 1f, 0.39f);
            }

            UIScale = root.pixelSizeAdjustment;
            // UI units per screen pixel vertically; a 2048x1536 screen takes the 720 branch,
            // giving 720 / 1536 = 0.46875, and ScreenScale becomes (960, activeHeight).
            OffsetScale = (float)root.manualHeight / Screen.height;
            ScreenScale = new Vector2(Screen.width * OffsetScale, root.activeHeight);
            // Half of ScreenScale, in UI units.
            ScreenCenter = ScreenScale / 2f;
        }

        DebugTest();
    }

	void OnDestroy() 
	{
		MRelease.ClearAllObjectPoint(this);
	}

    /// <summary>
    /// Only logs root heights, DPI and a scale estimate; f_Scale is local, so nothing here changes
    /// UIScale or the layout.
    /// </summary>
    private void DebugTest()
    {
        UIRoot root = GetComponent<UIRoot>();

        if (root)
        {
            Debug.LogWarning("HUD root (manualHeight): " + root.manualHeight + "; HUD root (minimumHeight): " + root.minimumHeight + "; HUD root (maximumHeight): " + root.maximumHeight);
        }

        float f_Scale = UIAutoResize.UIScale;

        Debug.LogWarning("HUD SCAL (DPI): " + Screen.dpi + "; HUD SCAL 1 (Scal): " + f_Scale);
        
        {
            float fRatio = 4f / 3f;
            float ratio = (float)Screen.width / Screen.height;

            // The estimate changes only for non-4:3 screens with known DPI: 960x640 gives 1.2,
            // 1136x640 gives 1.5, other 640-high widths keep UIScale, and other heights multiply
            // it by 1.5 below 160 DPI or by 1.2 below 240.
            if (ratio != fRatio)
            {
                if (Screen.dpi > 0)
                {
                    if (Screen.height == 640)
                    {
                        if (Screen.width == 960)
                        {
                            f_Scale = 1.2f;
                        }
                        else if (Screen.width == 1136)
                        {
                            f_Scale = 1.5f;
                        }
                    }
                    else
                    {
                        if (Screen.dpi < 160)
                        {
                            f_Scale *= 1.5f;
                        }
                        else if (Screen.dpi < 240)
                        {
                            f_Scale *= 1.2f;
                        }
                    }
                }

                Debug.LogWarning("HUD SCAL 2 (Scal): " + f_Scale);
            }
        }
    }
}
