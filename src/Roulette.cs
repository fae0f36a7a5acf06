/*
 * A 15-slice prize wheel built at Start from the roulette table. StartBtnClick raises
 * OnGetRewardID only while the button is enabled. OnStartBtnClick begins a spin and disables the
 * button. Update then calls StartRotate every 0.1 s: the speed rises, drops, and the wheel stops
 * only once its z angle falls inside the window for RewardID. The stop re-enables the button and
 * raises OnRotationFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class Roulette : MonoBehaviour {

    public UIPageManager manager;
    public Spin SpinObj;
    public UIAtlas RouletteAtlasRef;
    public UIAtlas ItemAtlasRef;
    GameObject [] RouletteObj;
    /// <summary>
    /// Slice colours. Index 4 marks slice 0 and the upgraded first-prize slices; indices 1 and 3
    /// are the same grey.
    /// </summary>
    private Color[] RouletteColor = { new Color(1.0f, 235f / 255.0f, 118f / 255.0f), new Color(111f / 255.0f, 111f / 255.0f, 111f / 255.0f), new Color(253f / 255.0f, 140f / 255.0f, 40f / 255.0f), new Color(111f / 255.0f, 111f / 255.0f, 111f / 255.0f), new Color(241f / 255.0f, 42f / 255.0f, 42f / 255.0f) };
    public TweenRotation pointTweenRot;

    /// <summary>
    /// RewardID chooses the stop window in StartRotate. RewardProbability is read in AddItem to
    /// decide which extra slices become first prize, so changing it after Start has no effect.
    /// </summary>
    public int RewardID = 1;
    public float RewardProbability = 1f;

    public delegate void GetRewardID();
    public GetRewardID OnGetRewardID;

    public delegate void RotationFinish();
    public RotationFinish OnRotationFinish;

    Dictionary<int, RouletteInfo> RouletteInfoDic;
    public List<int> RouletteList;

    public List<int> FirstPrizeID;
    public List<int> NotGetAnythingID;

    float RPS;
    bool IsStartRotate;
    bool IsStopRotate;
    float ControlTime;
    bool BtnEnable = true;

    /// <summary>
    /// 15 slices of 24 degrees each make a full 360.
    /// </summary>
    int RouletteCount = 15;
    bool IsSpeedAdd = true;

    public float StopAng;
    public float TotalRiotateValue;

    private List<string> atlasList;

    private class RouletteInfo
    {
        public float StartAng = 0.0f;
        public int ItemID = -1;
        public string IconName = string.Empty;
    }

	// Use this for initialization
	void Start () {       
        atlasList = new List<string>();
        atlasList.Add("F4_RankIconAtlas");
        SetInfo();
        AddItem();

        SpinObj.rotationsPerSecond = new Vector3(0.0f, 0.0f, 0.0f);
        pointTweenRot.enabled = false;
	}

    void SetInfo()
    {
        RouletteInfoDic = new Dictionary<int, RouletteInfo>();
        RouletteList = new List<int>();
        FirstPrizeID = new List<int>();
        NotGetAnythingID = new List<int>();

        // Entries are keyed by m_ID. A repeated ID would make Dictionary.Add throw.
        foreach (KeyValuePair<int, Game.RouletteInfo> elem in CommonData.Instance.RouletteTable.Data)
        {
            RouletteInfo Info = new RouletteInfo();
            Info.ItemID = elem.Value.m_ID;
            Info.IconName = elem.Value.m_ItemIconName;
            Info.StartAng = 0;

            RouletteInfoDic.Add(Info.ItemID, Info);
        }

        // Builds 16 entries alternating 1 to 8 with 9: 1, 9, 2, 9 and so on through 8, 9. AddItem
        // uses only the first 15, so slice 0 is always item 1.
        for(int i = 0; i < 8; i++)
        {
            RouletteList.Add(1 + i);
            RouletteList.Add(9);
        }
    }

    void StartBtnClick()
    {
        if (BtnEnable)
        {
            if (OnGetRewardID != null)
                OnGetRewardID();
        }
    }

    public void OnStartBtnClick()
    {
        IsStartRotate = true;
        IsStopRotate = false;
        SpinObj.rotationsPerSecond = new Vector3(0.0f, 0.0f, 0.0f);
        ControlTime = 0.0f;
        pointTweenRot.enabled = true;
        BtnEnable = false;
    }

    void AddItem()
    {
        RouletteObj = new GameObject[RouletteCount];
        // Slice i is rotated -24(i+1) degrees: -24, -48 and so on.
        float RouletteAngle = -24.0f;

        for (int i = 0; i < RouletteCount; i++ )
        {
            GameObject NGUIView = new GameObject();
            GameObject NGUIBgSprite = new GameObject();
            GameObject NGUIItemSprite = new GameObject();
            GameObject NGUIStripSprite = new GameObject();

            NGUIBgSprite.AddComponent<UISprite>();
            NGUIBgSprite.GetComponent<UISprite>().atlas = RouletteAtlasRef;
            NGUIBgSprite.GetComponent<UISprite>().spriteName = "F4_06";
            NGUIBgSprite.GetComponent<UISprite>().type = UISprite.Type.Filled;
            // A fill of one fifteenth lets each background cover exactly one 24-degree wedge.
            NGUIBgSprite.GetComponent<UISprite>().fillAmount = (1 / 15.0f);

            NGUIStripSprite.AddComponent<UISprite>();
            NGUIStripSprite.GetComponent<UISprite>().atlas = RouletteAtlasRef;
            NGUIStripSprite.GetComponent<UISprite>().spriteName = "F4_p09";
            NGUIStripSprite.GetComponent<UISprite>().depth = 5;

            NGUIItemSprite.AddComponent<UISprite>();
            NGUIItemSprite.GetComponent<UISprite>().atlas = ItemAtlasRef;

            GameObject Bg = NGUITools.AddChild(NGUIView, NGUIBgSprite);
            // Slice 0 gets the highlight colour. The others cycle by i % 4, giving indices 1, 2,
            // 3, 0 in turn.
            if (i == 0)
            {
                Bg.GetComponent<UISprite>().color = RouletteColor[4];
            }
            else
            {
                Bg.GetComponent<UISprite>().color = RouletteColor[i % 4];
            }
                
            Bg.transform.localScale = new Vector3(500, 500, 1);

            GameObject Strip = NGUITools.AddChild(NGUIView, NGUIStripSprite);
            Strip.transform.localScale = new Vector3(200, 5, 1);
            Strip.transform.localEulerAngles = new Vector3(0, 0, 90f);
            Strip.transform.localPosition = new Vector3(0,140, -20);

            GameObject ItemSprite = NGUITools.AddChild(NGUIView, NGUIItemSprite);
            ItemSprite.transform.localScale = new Vector3(75, 75, 1);
            ItemSprite.transform.localEulerAngles = new Vector3(0, 0, 15f);
            ItemSprite.transform.localPosition = new Vector3(-38f, 185, -20);
            // If the item atlas lacks the icon, the atlases named in atlasList are searched for
            // it.
            if (!manager.IsSpriteInAtlas(ItemSprite.GetComponent<UISprite>().atlas, RouletteInfoDic[RouletteList[i]].IconName))
            {
                string atlasName = manager.SearchAtlas(RouletteInfoDic[RouletteList[i]].IconName, atlasList);
                ItemSprite.GetComponent<UISprite>().atlas = manager.SetAtlasReference(atlasName);
            }
            ItemSprite.GetComponent<UISprite>().spriteName = RouletteInfoDic[RouletteList[i]].IconName;

            // Each threshold turns one odd slice into a first prize. For example,
            // RewardProbability 30 upgrades slices 3, 5, 7 and 9, and 100 or more also upgrades
            // slice 1.
            if((i == 3 && RewardProbability >= 5f) || (i == 5 && RewardProbability >= 10f) || (i == 7 && RewardProbability >= 20f) ||
                (i == 9 && RewardProbability >= 30f) || (i == 11 && RewardProbability >= 50f) || (i == 13 && RewardProbability >= 70f) || (i == 1 && RewardProbability >= 100f) )
            {
                Bg.GetComponent<UISprite>().color = RouletteColor[4];
                if (!manager.IsSpriteInAtlas(ItemSprite.GetComponent<UISprite>().atlas, RouletteInfoDic[1].IconName))
                {
                    string atlasName = manager.SearchAtlas(RouletteInfoDic[1].IconName, atlasList);
                    ItemSprite.GetComponent<UISprite>().atlas = manager.SetAtlasReference(atlasName);
                }
                ItemSprite.GetComponent<UISprite>().spriteName = RouletteInfoDic[1].IconName;
                RouletteList[i] = 1;
            }

            // FirstPrizeID and NotGetAnythingID hold slice indices, not item IDs.
            if (RouletteList[i] == 1)
                FirstPrizeID.Add(i);

            if (RouletteList[i] == 9)
                NotGetAnythingID.Add(i);

            // AddChild places a copy of the template under SpinObj. The templates and their
            // children are then destroyed, so only the copy remains.
            RouletteObj[i] = NGUITools.AddChild(SpinObj.gameObject, NGUIView);
            RouletteObj[i].transform.localEulerAngles = new Vector3(0f, 0f, RouletteAngle);
            RouletteAngle -= 24.0f;

            DestroyImmediate(NGUIView);
            DestroyImmediate(NGUIBgSprite);
            DestroyImmediate(NGUIItemSprite);
            DestroyImmediate(NGUIStripSprite);
            DestroyImmediate(Strip);
            DestroyImmediate(Bg);
            DestroyImmediate(ItemSprite);
        }
    }

	// Update is called once per frame
	void Update () {

        if (IsStartRotate)
        {
            ControlTime += Time.deltaTime;
            // Speed changes in steps of 0.1 s regardless of frame rate.
            if (ControlTime >= 0.1f)
            {
                StartRotate();
                ControlTime = 0.0f;
            }
        }
	}

    void StartRotate()
    {
        // Speeding up adds 0.2 per step, so reaching 4 takes 20 steps (2 s). The speed then drops
        // to 2 and slows by 0.075 per step.
        if (IsSpeedAdd)
        {
            RPS += 0.2f;

            if (RPS >= 4.0f)
            {
                IsSpeedAdd = false;
                RPS = 2.0f;
            }
        }
        else
        {
            RPS -= 0.075f;
            // The angle is first checked once RPS falls to -0.5 or below, about 34 steps after the
            // drop. It is checked again every step until it lands in the window. For RewardID 3
            // the window is 57 to 72 degrees.
            if (RPS <= -0.5f)
            {
                float currentStopAng = SpinObj.gameObject.transform.localEulerAngles.z;
                if (currentStopAng >= ((RewardID - 1) * 24 + 9) && currentStopAng <= RewardID * 24)
                {
                    IsSpeedAdd = true;
                    IsStopRotate = true;
                    IsStartRotate = false;
                }
            }
        }

        // RPS from 0.05 up to 2 is used as the spin speed, and the pointer tween shortens with
        // speed. Below 0.05 the wheel crawls at 0.1 until the stop flag is set.
        if(RPS < 2.0f && RPS >= 0.05f)
        {
            SpinObj.rotationsPerSecond = new Vector3(0.0f, 0.0f, RPS);
            pointTweenRot.duration = 0.1f;
        }
        else if(RPS < 0.05f && !IsStopRotate)
        {
            SpinObj.rotationsPerSecond = new Vector3(0.0f, 0.0f, 0.1f);
            pointTweenRot.duration = 0.25f;
        }
        else if (RPS < 0.05f && IsStopRotate)
        {
            // Only here does a spin end. The state is reset so the next OnStartBtnClick starts
            // cleanly from zero speed.
            SpinObj.rotationsPerSecond = new Vector3(0.0f, 0.0f, 0.0f);
            RPS = 0.0f;
            pointTweenRot.enabled = false;
            BtnEnable = true;
            if (OnRotationFinish != null)
                OnRotationFinish();
        }
        else
        {
            // Speeds of 2 and above, including the peak of 4, are capped at 2 rotations per
            // second.
            SpinObj.rotationsPerSecond = new Vector3(0.0f, 0.0f, 2.0f);
            pointTweenRot.duration = 0.05f;
        }
    }
}
