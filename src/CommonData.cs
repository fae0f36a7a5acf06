/*
 * Holds one shared set of game data tables, each created empty with its resource path, and fills
 * them from text through one of two paths that LoadDataFromCache picks by GameApp.BundleSwitch. On
 * the download path, the offline content and Chat200 talk tables go into m_LoadingTask and are
 * read through an ABAssetModel, while every other table goes into m_DownLoadingTask, is fetched by
 * DownloadAgent and handed to Main.RunParseText. One talk table is then downloaded per
 * boysDataTable entry, and Chat200's arrival finishes the load. On the local path, every table is
 * read from m_LoadingTask, then that queue is refilled with talk tables and read again. Both task
 * lists, assetModelTabel, _talkDataTable and onTableCBack are single shared fields that each step
 * overwrites, and every talk file is parsed into the one _talkDataTable and copied out to a
 * per-idol callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class CommonData
{
    /// <summary>
    /// Set to true by the completion handlers once tables are parsed. LoadDataFromCache checks it
    /// so that a second load starts from freshly constructed tables.
    /// </summary>
    private bool _cachedDataLoaded = false;
    // 目标库不存在时使用
    private List<GUtTable> m_DownLoadingTask;
    // 开始检查之前使用   - 检查本地目标库(load)
    private List<GUtTable> m_LoadingTask;
    /// <summary>
    /// Signature shared by the finish and error hooks below.
    /// </summary>
    public delegate void LoadTableCallBack();
    /// <summary>
    /// Raised only by ChatLoadDone, and only when it has a subscriber.
    /// </summary>
    public LoadTableCallBack OnLoadTableFinish;
    /// <summary>
    /// Raised from the onLoadError listener of every ABAssetModel load started here. DownloadAgent
    /// failures go to OnError instead and do not reach this hook.
    /// </summary>
    public LoadTableCallBack OnLoadTableError;

    // 资源读取标志
    private bool _resourceDataLoaded = false;

    #region start chat and line data table

    /// <summary>
    /// Created eagerly when the type is first used. With the private constructor, this is the only
    /// instance, so every table property below is global state.
    /// </summary>
    private static readonly CommonData _instance = new CommonData();
    public static CommonData Instance { get { return _instance; } }
    /// <summary>
    /// The one ABAssetModel in use. Each loader replaces it and each completion handler reads
    /// assets from it and then sets it to null, so a handler reads from whatever model was stored
    /// last.
    /// </summary>
    private ABAssetModel assetModelTabel;
    #endregion

    #region 各种数据表

    //===================
    //粉丝对话、礼物固定文本
    //===================
    private Game.UIContentTable _uiContentTable = new Game.UIContentTable("Table/UI_content");
    /// <summary>
    /// The properties return the current field. A caller that keeps a table reference keeps the old
    /// object after ResetCacheTables assigns new ones.
    /// </summary>
    public Game.UIContentTable uiContentTable { get { return _uiContentTable; } }

    //===================
    //本地对话 对话触发条件表
    //===================
    private Game.OfflineContentTable _offlineContentTable = new Game.OfflineContentTable("Table/OfflineContent");
    public Game.OfflineContentTable offlineContentTable { get { return _offlineContentTable; } }

    //===================
    //屏蔽字表
    //===================
    private Game.NameFilterTable _nameFilterTable = new Game.NameFilterTable("Table/Name_filter");
    public Game.NameFilterTable nameFilterTable { get { return _nameFilterTable; } }

    //===================
    //闲聊载入界面文本
    //===================
    private Game.LoadingTable _loadingTable = new Game.LoadingTable("Table/Loading");
    public Game.LoadingTable loadingTable { get { return _loadingTable; } }

    //===================
    //卡袋分组概率表
    //===================
    private Game.CashaponGroupTable _cashaponGroup = new Game.CashaponGroupTable("Table/CashaponGroup");
    public Game.CashaponGroupTable cashaponGroup { get { return _cashaponGroup; } }
    //===================
    //Data200 AssetBoundle 聊天数据
    //===================
    private Game.TalkDataTable _talkDataTable = new Game.TalkDataTable("Table/Chat200");
    public Game.TalkDataTable talkDataTable { get { return _talkDataTable; } }


    /// <summary>
    /// The chat loaders walk this table's Data by keys 1 through Count to get each idol's m_ID.
    /// </summary>
    private Game.BoysDataTable _boysDataTable = new Game.BoysDataTable("Table/BoysData");
    public Game.BoysDataTable boysDataTable { get { return _boysDataTable; } }

    /// <summary>
    /// 粉丝好感图片表 FavorPic
    /// </summary>
    private Game.FavorPicTable _FavorPicTable = new Game.FavorPicTable("Table/FavorPic");
    public Game.FavorPicTable favorpicTable { get { return _FavorPicTable; } }
    /// <summary>
    /// 头像框 底板
    /// </summary>
    private Game.RouletteTable _RouletteTable = new Game.RouletteTable("Table/Roulette");
    public Game.RouletteTable RouletteTable { get { return _RouletteTable; } }

    /// <summary>
    /// 粉丝好感表 Favor
    /// </summary>
    private Game.FavorTable _FavorTable = new Game.FavorTable("Table/Favor");
    public Game.FavorTable favorcTable { get { return _FavorTable; } }

    //===================
    //粉丝BoysShow
    //===================
    private Game.BoysShowTable _boysShowTable = new Game.BoysShowTable("Table/BoysShow");
    public Game.BoysShowTable boysShowTable { get { return _boysShowTable; } }

    //活动投票show
    private Game.ActivityTable _ActivityTable = new Game.ActivityTable("Table/Vote");
    public Game.ActivityTable ActivityTable
    {
        get { return _ActivityTable; }
    }
    //聚分活动show
    private Game.GatherUpTable _GatherUpTable = new Game.GatherUpTable("Table/GatherUp");
    public Game.GatherUpTable GatherUpTable
    {
        get { return _GatherUpTable; }
    }
    /// <summary>
    /// 粉丝称号表
    /// </summary>
    private Game.FansTitleTable _FansTitleTable = new Game.FansTitleTable("Table/Fans");
    public Game.FansTitleTable FansTitleTable
    {
        get { return _FansTitleTable; }
    }
    //随机名字
    private Game.RandomNameTable _RandomNameTable = new Game.RandomNameTable("Table/RandomName");
    public Game.RandomNameTable RandomNameTable
    {
        get { return _RandomNameTable; }
    }
    //刷榜活动
    private Game.ScoreActivityTable _ScoreActivityTable = new Game.ScoreActivityTable("Table/Score");
    public Game.ScoreActivityTable ScoreActivityTable
    {
        get { return _ScoreActivityTable; }
    }
    //对抗
    private Game.VersusActivityTable _VersusActivityTable = new Game.VersusActivityTable("Table/VS");
    public Game.VersusActivityTable VersusActivityTable
    {
        get { return _VersusActivityTable; }
    }
    //聚分
    private Game.GatherActivityTable _GatherActivityTable = new Game.GatherActivityTable("Table/Gather");
    public Game.GatherActivityTable GatherActivityTable
    {
        get { return _GatherActivityTable; }
    }
    //预测
    private Game.PredictionTable _PredictionTable = new Game.PredictionTable("Table/Predict");
    public Game.PredictionTable PredictionTable
    {
        get { return _PredictionTable; }
    }
    //聚分商品
    private Game.GatherGoodsTable _GatherGoodsTable = new Game.GatherGoodsTable("Table/Goods");
    public Game.GatherGoodsTable GatherGoodsTable
    {
        get { return _GatherGoodsTable; }
    }

    //礼物明细
    private Game.GiftListTable _GiftListTable = new Game.GiftListTable("Table/GiftList");
    public Game.GiftListTable GiftListTable
    {
        get { return _GiftListTable; }
    }
    //偶遇本地文本
    private Game.MeetEventTable _MeetEventTable = new Game.MeetEventTable("Table/MeetEvent");
    public Game.MeetEventTable MeetEventTable
    {
        get { return _MeetEventTable; }
    }
    //登录云彩表
    private Game.LoginRewardTable _LoginRewardTable = new Game.LoginRewardTable("Table/LoginReward");
    public Game.LoginRewardTable LoginRewardTable
    {
        get { return _LoginRewardTable; }
    }

    private Game.RandomRewardTable _RandomRewardTable = new Game.RandomRewardTable("Table/RandomReward");
    public Game.RandomRewardTable RandomRewardTable
    {
        get { return _RandomRewardTable; }
    }
    //公告
    private Game.AnnouncementTable _AnnouncementTable = new Game.AnnouncementTable("Table/Announcement");
    public Game.AnnouncementTable AnnouncementTable
    {
        get { return _AnnouncementTable; }
    }
    //来电
    private Game.CallTable _CallTable = new Game.CallTable("Table/Call");
    public Game.CallTable CallTable
    {
        get { return _CallTable; }
    }
    //来电时间
    private Game.CallTimeTable _CallTimeTable = new Game.CallTimeTable("Table/CallTime");
    public Game.CallTimeTable CallTimeTable
    {
        get { return _CallTimeTable; }
    }
    //JavaServerConfig
    private GameSettings _GameSettings = new GameSettings("Table/GameSettings");
    public GameSettings GameSettings
    {
        get { return _GameSettings; }
    }

    //心情表
    private Game.MoodTable _MoodTable = new Game.MoodTable("Table/Mood");
    public Game.MoodTable MoodTable
    {
        get { return _MoodTable; }
    }
    //背景场景表
    private Game.PlaceTable _PlaceTable = new Game.PlaceTable("Table/Place");
    public Game.PlaceTable PlaceTable
    {
        get { return _PlaceTable; }
    }

    private Game.StoreTable _StoreTable = new Game.StoreTable("Table/Stores");
    public Game.StoreTable StoreTable { get { return _StoreTable; } }

    /// <summary>
    /// A separate instance over the same path as _cashaponGroup. Both are queued and parsed on
    /// their own, so each gets its own copy of the data.
    /// </summary>
    private Game.CashaponGroupTable _CashaponGroupTable = new Game.CashaponGroupTable("Table/CashaponGroup");
    public Game.CashaponGroupTable CashaponGroupTable { get { return _CashaponGroupTable; } }

    private Game.ThanklistTable _ThanklistTable = new Game.ThanklistTable("Table/Thanklist");
    public Game.ThanklistTable ThanklistTable { get { return _ThanklistTable; } }
    #endregion

    #region 公共数据接口与获取方式

    /// <summary>
    /// Private so that Instance is the only way to reach the tables.
    /// </summary>
    private CommonData()
    {
    }

    public int LoadingTaskNum
    {
        // Reports 0 before any task has been queued, when m_LoadingTask is still null.
        get {return m_LoadingTask == null? 0 :m_LoadingTask.Count; }

    }

    public bool CachedDataLoaded
    {
        get { return _cachedDataLoaded; }
    }

    public bool ResourceDataLoaded
    {
        get
        {
            return _resourceDataLoaded;
        }

        private set
        {
            _resourceDataLoaded = value;
        }
    }

    public void LoadDataFromResource()
    {
    }
    //
    //清除缓存表：可用于在加载数据前确保缓存被清空
    //
    public void ResetCacheTables()
    {
        // Each assignment swaps in an empty table with the same path. The task lists are not
        // touched here, so any entries they still hold refer to the previous objects.
        _cashaponGroup = new Game.CashaponGroupTable("Table/CashaponGroup");
        _offlineContentTable = new Game.OfflineContentTable("Table/OfflineContent");
        _nameFilterTable = new Game.NameFilterTable("Table/Name_filter");
        _loadingTable = new Game.LoadingTable("Table/Loading");
        _boysDataTable = new Game.BoysDataTable("Table/BoysData");
        _FavorPicTable = new Game.FavorPicTable("Table/FavorPic");
        _FavorTable = new Game.FavorTable("Table/Favor");
        _RouletteTable = new Game.RouletteTable("Table/Roulette");
        _boysShowTable = new Game.BoysShowTable("Table/BoysShow");
        _FansTitleTable = new Game.FansTitleTable("Table/Fans");
        _RandomNameTable = new Game.RandomNameTable("Table/RandomName");
        _ActivityTable = new Game.ActivityTable("Table/Vote");
        _GatherUpTable = new Game.GatherUpTable("Table/GatherUp");
        _ScoreActivityTable = new Game.ScoreActivityTable("Table/Score");
        _VersusActivityTable = new Game.VersusActivityTable("Table/VS");
        _GatherActivityTable = new Game.GatherActivityTable("Table/Gather");
        _GatherGoodsTable = new Game.GatherGoodsTable("Table/Goods");
        _GiftListTable = new Game.GiftListTable("Table/GiftList");
        _PredictionTable = new Game.PredictionTable("Table/Predict");
        _MeetEventTable = new Game.MeetEventTable("Table/MeetEvent");
        _LoginRewardTable = new Game.LoginRewardTable("Table/LoginReward");
        _RandomRewardTable = new Game.RandomRewardTable("Table/RandomReward");
        _AnnouncementTable = new Game.AnnouncementTable("Table/Announcement");
        _CallTable = new Game.CallTable("Table/Call");
        _CallTimeTable = new Game.CallTimeTable("Table/CallTime");
        _GameSettings = new GameSettings("Table/GameSettings");
        _MoodTable = new Game.MoodTable("Table/Mood");
        _PlaceTable = new Game.PlaceTable("Table/Place");
        _StoreTable = new Game.StoreTable("Table/Stores");
        _CashaponGroupTable = new Game.CashaponGroupTable("Table/CashaponGroup");
        _ThanklistTable = new Game.ThanklistTable("Table/Thanklist");


        //聊天相关  始终放在最后一出初始化
        _talkDataTable = new Game.TalkDataTable("Table/Chat200");
        _uiContentTable = new Game.UIContentTable("Table/UI_content");
   }
    //
    //载入缓存数据表
    //
    public void LoadDataFromCache()
    {
        // A repeat load first replaces every table, so data from the previous load is not mixed
        // into the new parse.
        if (_cachedDataLoaded)
        {
            ResetCacheTables();
        }
        Debug.Log("ABCommonData::LoadDataFromCache");
        Debug.Log("Game.GameApp.Instance.BundleSwitch:" + Game.GameApp.Instance.BundleSwitch);
        // Created here because the single-argument LoadChatTable and GetTalkDataTable clear this
        // list without a null check.
        if (m_LoadingTask == null)
            m_LoadingTask = new List<GUtTable>();
        if (Game.GameApp.Instance.BundleSwitch)
        {

            // Order matters. The remote queue must be filled first, because the two starters below
            // read m_LoadingTask and m_DownLoadingTask respectively.
            AddRemoteTableTask();
            _StartLoadTableUseRemote();
            // Starts the batch download of every other table. It does not wait for the asset-model
            // load above to finish.
            _StartLoadTableUseDA();
            
        }
        else
        {
            // The local path puts every table in m_LoadingTask and leaves m_DownLoadingTask
            // untouched.
            AddLocalTableTask();
            _StartLoadTableUseLocal();
        }

        _LoadBSC();
    }
   
    //只加载静态表 在001场景
    public void LoadStaticTable()
    {
        // Appends to whatever m_LoadingTask already holds without clearing it, so tables queued
        // earlier are requested again. Completion goes through _OnLoadTableCompletelyUseRemote,
        // which also sets _cachedDataLoaded.
        _AddTableLoadingTaskFromLocal(_offlineContentTable);
        _StartLoadTableUseRemote();
    }

    //多语言化表名字
    public string GetLocalizedFile(string path)
    {
        // Returns the path unchanged.
        return path;
    }

    private void DisplayTimeZone()
    {
        // Logs each system time zone. Allocation or permission failures while listing are caught
        // and logged rather than thrown.
        try
        {
            Debug.Log("Display the infomation of all time zone.");
            ReadOnlyCollection<TimeZoneInfo> zones = TimeZoneInfo.GetSystemTimeZones();
            foreach (TimeZoneInfo zone in zones)
            {
                Debug.Log(zone.ToString());
            }
        }
        catch (System.OutOfMemoryException)
        {
            Debug.Log("Failed to display the infomation of all time zone.");
        }
        catch (System.Security.SecurityException)
        {
            Debug.Log("Failed to display the infomation of all time zone.");
        }
    }

    public int cacheAssetMapNum
    {
        // Non-zero only while a load is in flight, since every completion handler sets
        // assetModelTabel to null.
        get { return assetModelTabel != null?assetModelTabel.CachedAssetMap.Count:0;}
    }

    /// <summary>
    /// m_LoadingTask must already exist, which LoadDataFromCache ensures, because it is cleared
    /// below. Completion only parses. OnLoadTableFinish is raised separately by ChatLoadDone.
    /// </summary>
    public void LoadChatTable(string fileName)
    {
        _talkDataTable = new Game.TalkDataTable(fileName);
        assetModelTabel = new ABAssetModel();
        ABAssetModel.Listener listener = new ABAssetModel.Listener();
        listener.onLoadComplete = LoadChatTableCompletely;
        listener.onLoadError = (index, error) =>
        {
            if (OnLoadTableError != null)
            {
                OnLoadTableError();
            }
        };
       
        // Replaces the whole queue with just this chat table. Any static tables still listed are
        // dropped from m_LoadingTask.
        m_LoadingTask.Clear();
        m_LoadingTask.Add(_talkDataTable);

       List<string> lst = new List<string>(); ;
        foreach (GUtTable t in m_LoadingTask)
        {
            if (t != null)
            {
                Debug.Log("t.FileName:" + t.FileName);
                lst.Add(t.FileName);
            }
        }
       
        assetModelTabel.InceptTask(lst, listener);

    }
    private void LoadChatTableCompletely(int index)
    {
        Debug.Log("LoadChatTableCompletely");
        // Walks m_LoadingTask, which at this point holds only the chat table queued by
        // LoadChatTable or GetTalkDataTable.
        List<UnityEngine.Object> loadedAssets = new List<UnityEngine.Object>(m_LoadingTask.Count);
        foreach (GUtTable t in m_LoadingTask)
        {
            TextAsset content = assetModelTabel.GetAsset(t.FileName) as TextAsset;
            // A missing asset is logged and skipped, leaving that table empty.
            if (content == null)
            {
                Debug.Log("Failed to load table " + t.FileName);
                continue;
            }

            
            t.ParseText(content.text);
            loadedAssets.Add(content);
        }

        assetModelTabel = null;
    }
    /// <summary>
    /// Reached only when the Chat200 download completes. It marks the whole cache as loaded and
    /// starts the post-load steps.
    /// </summary>
    private void RunParseDownloadTaskText()
    {
        // On the download path, OnListComplete has already called runSCFun, so it runs a second
        // time here.
        Main.Instance.myLogin.runSCFun();
        
        assetModelTabel = null;

        _MakeAssociation();

        _cachedDataLoaded = true;
        _OnLoadTableFinish();
    }
    private void _OnLoadTableFinish()
    {
        // The virtual server is initialized before any asset-model data is requested.
        Game.VirtualServerApp.Instance.Initialize();
        // The extra asset loading only happens when a scene object named AssetModel exists.
        // Otherwise the step is logged and skipped.
        GameObject go = GameObject.Find("AssetModel");
        if (go != null)
        {
            Debug.Log("=============== use AsstModel load ===============");
            AssetModel assetModel = go.GetComponent<AssetModel>();
            // Asset data is requested before preload data.
            assetModel.LoadAssetData();
			assetModel.LoadPreloadData();
        }
        else
        {
            Debug.Log("=============== not use AsstModel load ===============");
        }
    }

    private void _MakeAssociation()
    {
        
    }

    /// <summary>
    /// 比较大小
    /// </summary>
    private int CompareKeyValuePair<A, B>(KeyValuePair<A, B> a, KeyValuePair<A, B> b)
        where A : IComparable
    {
        // Orders pairs by key alone. For example, (2, x) sorts before (5, y), and two pairs with
        // the same key compare as 0 whatever their values.
        return a.Key.CompareTo(b.Key);
    }
    private void _LoadBSC()
    {
    }

    public void GetTalkDataTable(int idolid)
    {
        // Negative ids do nothing. For example, 0 gives Table/Chat100 and 7 gives Table/Chat107.
        if (idolid > -1)
        {
            // In the custom format "100", the leading 1 is a literal and 00 pads to two digits. So
            // id 7 becomes "107" and id 23 becomes "123".
            _talkDataTable = new Game.TalkDataTable("Table/Chat" + idolid.ToString("100"));

            assetModelTabel = new ABAssetModel();

            ABAssetModel.Listener listener = new ABAssetModel.Listener();

            listener.onLoadComplete = LoadChatTableCompletely;
            listener.onLoadError = (index, error) =>
            {
                if (OnLoadTableError != null)
                {
                    OnLoadTableError();
                }
            };

            // Same queue handling as the single-argument LoadChatTable, so m_LoadingTask must
            // already exist.
            m_LoadingTask.Clear();
            m_LoadingTask.Add(_talkDataTable);

            List<string> lst = new List<string>(); ;
            foreach (GUtTable t in m_LoadingTask)
            {
                if (t != null)
                {
                    lst.Add(t.FileName);
                }
            }

            assetModelTabel.InceptTask(lst, listener);
        }
    }
    /// <summary>
    /// 进入聊天
    /// </summary>
    public void ChatLoadDone()
    {
        // Without a subscriber, neither the hook nor runCloseBox runs.
        if (OnLoadTableFinish != null)
        {
            OnLoadTableFinish();
            Debug.Log("================== ChatLoadDone =====================");
            Main.Instance.myLogin.runCloseBox();
        }
    }
    #endregion
    #region 需要下载的table数据一次性下载数据（除了增量maxid之外的文件）包括开始界面
    /// <summary>
    /// Creates the download list on first use and keeps the order tables were added in.
    /// </summary>
    private void _AddTableLoadingTask(GUtTable table)
    {
        if (m_DownLoadingTask == null)
        {
            m_DownLoadingTask = new List<GUtTable>();
        }
        m_DownLoadingTask.Add(table);
    }
    /// <summary>
    /// Offline content and the talk table are read locally through the asset model, while every
    /// other table is queued for download by DownloadAgent.
    /// </summary>
    public void AddRemoteTableTask()
    {
        Debug.Log("read bundle table");
        _AddTableLoadingTaskFromLocal(_offlineContentTable);
        _AddTableLoadingTaskFromLocal(_talkDataTable);
        _AddTableLoadingTask(_cashaponGroup);
        _AddTableLoadingTask(_nameFilterTable);
        _AddTableLoadingTask(_loadingTable);
        _AddTableLoadingTask(_boysDataTable);
        _AddTableLoadingTask(_FavorPicTable);
        _AddTableLoadingTask(_FavorTable);
        _AddTableLoadingTask(_RouletteTable);
        _AddTableLoadingTask(_boysShowTable);
        _AddTableLoadingTask(_FansTitleTable);
        _AddTableLoadingTask(_RandomNameTable);
        _AddTableLoadingTask(_ActivityTable);
        _AddTableLoadingTask(_GatherUpTable);
        _AddTableLoadingTask(_ScoreActivityTable);
        _AddTableLoadingTask(_VersusActivityTable);
        _AddTableLoadingTask(_GatherActivityTable);
        _AddTableLoadingTask(_GatherGoodsTable);
        _AddTableLoadingTask(_PredictionTable);
        _AddTableLoadingTask(_GiftListTable);
        _AddTableLoadingTask(_MeetEventTable);
        _AddTableLoadingTask(_LoginRewardTable);
        _AddTableLoadingTask(_RandomRewardTable);
        _AddTableLoadingTask(_AnnouncementTable);
        _AddTableLoadingTask(_CallTable);
        _AddTableLoadingTask(_CallTimeTable);
        _AddTableLoadingTask(_GameSettings);
        _AddTableLoadingTask(_MoodTable);
        _AddTableLoadingTask(_PlaceTable);
        _AddTableLoadingTask(_StoreTable);
        _AddTableLoadingTask(_CashaponGroupTable);
        _AddTableLoadingTask(_ThanklistTable);
        _AddTableLoadingTask(_uiContentTable);
    }
    /// <summary>
    /// When asset bundles are disabled, the completion handler runs at once in this same call, with
    /// an ABAssetModel that was given no task.
    /// </summary>
    private void _StartLoadTableUseRemote()
    {
        Debug.Log("==================== _StartLoadTable");
        assetModelTabel = new ABAssetModel();
        if (Game.GameApp.Instance.IsAssetBundleEnabled)
        {
            ABAssetModel.Listener listener = new ABAssetModel.Listener();

            // The index passed by the listener is ignored. One completion parses the whole queue.
            listener.onLoadComplete = index => { _OnLoadTableCompletelyUseRemote(); };
            listener.onLoadError = (index, error) =>
            {
                if (OnLoadTableError != null)
                {
                    OnLoadTableError();
                }
            };

            listener.onLoadProgress = (index, progress) =>
            {
            };

            List<string> lst = new List<string>();

            // Null entries are left out of the request list.
            foreach (GUtTable t in m_LoadingTask)
            {
                if (t != null)
                {
                    Debug.Log(">>>>>>>>>>>>>>>>>>>>> t.FileName:" + t.FileName);
                    lst.Add(t.FileName);
                }
            }

            assetModelTabel.InceptTask(lst, listener);


        }
        else
        {
            _OnLoadTableCompletelyUseRemote();
        }
    }

    /// <summary>
    /// Parses each queued table from the asset model. It does not clear m_LoadingTask, so those
    /// entries stay queued for later calls.
    /// </summary>
    private void _OnLoadTableCompletelyUseRemote()
    {
        Debug.Log("XXXXXXXXXXXXXXXXXXXXXXX ABCommonData::_OnLoadTableCompletely");
        foreach (GUtTable t in m_LoadingTask)
        {
            // A missing asset is logged and skipped, so that table stays empty while the rest
            // still parse.
            TextAsset content = assetModelTabel.GetAsset(t.FileName) as TextAsset;
            if (content == null)
            {
                Debug.Log("Failed to load table " + t.FileName);
                continue;
            }
            t.ParseText(content.text);
           
        }

        assetModelTabel = null;

        _MakeAssociation();

        _cachedDataLoaded = true;
        // Runs whether or not any table failed to load above.
        Main.Instance.RunCansExitFun();
    }
    #endregion

    #region 下载 ==>>> 开始界面
   
    /// <summary>
    /// Does nothing when no table was queued for download, so neither the batch request nor the
    /// wait box starts.
    /// </summary>
    private void _StartLoadTableUseDA()
    {
        Debug.Log("_StartLoadTableUseDA");
       List<string> lst = new List<string>(); ;
        string fileName = string.Empty;
        if (m_DownLoadingTask != null)
        {
            foreach (GUtTable t in m_DownLoadingTask)
            {
                if (t != null)
                {
                    // Sends only the part after the first slash. For example, Table/Loading
                    // becomes Loading. Each FileName therefore needs a slash.
                    fileName = t.FileName.Split('/')[1];
                    lst.Add(fileName);
                }
            }
            // Requested under the Tables category. The per-idol chat downloads use DynamicTables.
            DownloadAgent.Instance.DownloadWithListUseBatch(lst, null, OnListComplete, WebAsync.DType.Table, "Tables");

            //底部提示
            Main.Instance.myLogin.runWaitBox();
        } 
    }
  
    private void OnListComplete()
    {
        Debug.Log("==================== Agent OnListComplete");
        Debug.Log("DownLoadManager.Instance.TableDic Count:" + DownLoadManager.Instance.TableDic.Count);

        // Must run before the loop, because each LoadChatTable call clears m_DownLoadingTask and
        // puts a single talk table in it.
        Main.Instance.RunParseText(m_DownLoadingTask);

        // Assumes Data is keyed 1 through Count. With three idols it reads keys 1, 2 and 3.
        for (int i = 1; i < Instance.boysDataTable.Data.Count+1; i++)
        {
            int idolID = Instance.boysDataTable.Data[i].m_ID;

            // The AddAllTable delegate is bound to whichever talk table is current when this
            // argument is evaluated, before LoadChatTable replaces _talkDataTable. Each call also
            // overwrites onTableCBack.
            Instance.LoadChatTable("Table/Chat" + idolID.ToString("100"), Instance.talkDataTable.AddAllTable);
        }

        // Requested last, and its completion is what triggers RunParseDownloadTaskText, whether or
        // not the per-idol downloads have finished.
        Instance.LoadChatTable("Table/Chat200", Instance.talkDataTable.AddAllTable);
    
        Main.Instance.myLogin.runSCFun();
    }
    /// <summary>
    /// Only logs. A failed chat download neither raises OnLoadTableError nor completes the load.
    /// </summary>
    private void OnError(string msg)
    {
        Debug.Log("Agent OnError:" + msg);
    }
    #endregion
    #region 小对话相关的接口
    /// <summary>
    /// 商务亲密度对话
    /// </summary>

    public delegate void loadTableCBack(int idolID, Dictionary<int, Game.TalkData> Data);
    public loadTableCBack LoadTableCBack;
    /// <summary>
    /// Replaces _talkDataTable and the single onTableCBack on every call, so a download that
    /// finishes later parses into, and reports through, whatever the latest call set.
    /// m_DownLoadingTask must already exist.
    /// </summary>
    public void LoadChatTable(string fileName, loadTableCBack CallBack)
    {
        _talkDataTable = new Game.TalkDataTable(fileName);

        assetModelTabel = new ABAssetModel();

        m_DownLoadingTask.Clear();
        m_DownLoadingTask.Add(_talkDataTable);

        // For example, Table/Chat105 becomes Chat105, which is both the download name and the
        // TableDic key checked on completion.
        string subfileName = fileName.Split('/')[1];
        onTableCBack = CallBack;
        DownloadAgent.Instance.Download(subfileName, LoadDynamicChatTableCompletely, OnError, WebAsync.DType.Table, "DynamicTables");

    }
    /// <summary>
    /// Holds one callback at a time. The latest LoadChatTable call decides which one every later
    /// completion uses.
    /// </summary>
    public loadTableCBack onTableCBack;

    private void LoadDynamicChatTableCompletely(string name)
    {
        Debug.Log("=================== LoadChatTableCompletely");
        Debug.Log("chat Table name:" + name);
        List<UnityEngine.Object> loadedAssets = new List<UnityEngine.Object>(m_DownLoadingTask.Count);

        // If the name is not in TableDic, nothing is parsed and no callback fires, but the Chat200
        // check below still runs.
        if (DownLoadManager.Instance.TableDic.ContainsKey(name))
        {
            Debug.Log("find text");
            TextAsset content ;
            if (DownLoadManager.Instance.TableDic.TryGetValue(name, out content))
            {
                //存起来
                DownLoadManager.Instance.addTableDic(name,content);
                // The shared table is emptied first so that only this file's rows remain after
                // parsing.
                Instance.talkDataTable.Data.Clear();
                _talkDataTable.ParseText(content.text);

                loadedAssets.Add(content);
                Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>> count:" + Instance.talkDataTable.Data.Count);
                 // Skips "Chat1", which removes the literal prefix added by the format. For
                 // example, Chat105 gives "05", which parses to 5, and Chat200 gives 0.
                 string idolId = name.Substring(5);
                Debug.Log("idolId:" + idolId);
                //回调
                 if (onTableCBack != null)
                 {
                     // Copied because the shared Data is cleared and refilled by the next chat
                     // file. Handing over Data itself would lose this idol's rows.
                     Dictionary<int, Game.TalkData> dic = new Dictionary<int, Game.TalkData>();
                     foreach (var t in Instance.talkDataTable.Data)
                     {
                         dic.Add(t.Key, t.Value);
                     }
                     onTableCBack(int.Parse(idolId),dic);
                 }

            }
        }

        assetModelTabel = null;
        // Only Chat200 finishes the cache load on this path.
        if (name == "Chat200")
        {
            RunParseDownloadTaskText();
        }

    }
    #endregion

    #region 聊天 -》》》 从本地RESOURCES路径下
    /// <summary>
    /// The new table only carries a FileName. The parse step reads that name and fills the shared
    /// _talkDataTable instead of this object.
    /// </summary>
    private void LoadChatTableFromLocal(string fileName)
    {
        Game.TalkDataTable tab = new Game.TalkDataTable(fileName);

        _AddTableLoadingTaskFromLocal(tab);

    }
    #endregion

    #region 本地  resources 路径下
    /// <summary>
    /// Queues every table field, with offline content and Chat200 last. Chat200 is parsed here once
    /// and again in the chat pass.
    /// </summary>
    public void AddLocalTableTask()
    {
        Debug.Log("read resource table");
        _AddTableLoadingTaskFromLocal(_cashaponGroup);
        _AddTableLoadingTaskFromLocal(_nameFilterTable);
        _AddTableLoadingTaskFromLocal(_loadingTable);
        _AddTableLoadingTaskFromLocal(_boysDataTable);
        _AddTableLoadingTaskFromLocal(_FavorPicTable);
        _AddTableLoadingTaskFromLocal(_FavorTable);
        _AddTableLoadingTaskFromLocal(_RouletteTable);
        _AddTableLoadingTaskFromLocal(_boysShowTable);
        _AddTableLoadingTaskFromLocal(_FansTitleTable);
        _AddTableLoadingTaskFromLocal(_RandomNameTable);
        _AddTableLoadingTaskFromLocal(_ActivityTable);
        _AddTableLoadingTaskFromLocal(_GatherUpTable);
        _AddTableLoadingTaskFromLocal(_ScoreActivityTable);
        _AddTableLoadingTaskFromLocal(_VersusActivityTable);
        _AddTableLoadingTaskFromLocal(_GatherActivityTable);
        _AddTableLoadingTaskFromLocal(_GatherGoodsTable);
        _AddTableLoadingTaskFromLocal(_PredictionTable);
        _AddTableLoadingTaskFromLocal(_GiftListTable);
        _AddTableLoadingTaskFromLocal(_MeetEventTable);
        _AddTableLoadingTaskFromLocal(_LoginRewardTable);
        _AddTableLoadingTaskFromLocal(_RandomRewardTable);
        _AddTableLoadingTaskFromLocal(_AnnouncementTable);
        _AddTableLoadingTaskFromLocal(_CallTable);
        _AddTableLoadingTaskFromLocal(_CallTimeTable);
        _AddTableLoadingTaskFromLocal(_GameSettings);
        _AddTableLoadingTaskFromLocal(_MoodTable);
        _AddTableLoadingTaskFromLocal(_PlaceTable);
        _AddTableLoadingTaskFromLocal(_StoreTable);
        _AddTableLoadingTaskFromLocal(_CashaponGroupTable);
        _AddTableLoadingTaskFromLocal(_ThanklistTable);
        _AddTableLoadingTaskFromLocal(_uiContentTable);
        _AddTableLoadingTaskFromLocal(_offlineContentTable);
        _AddTableLoadingTaskFromLocal(_talkDataTable);
    }
    /// <summary>
    /// Same flow as _StartLoadTableUseRemote, but completion leads into the chat pass instead of
    /// finishing.
    /// </summary>
    private void _StartLoadTableUseLocal()
    {
        Debug.Log("==================== _StartLoadTable");
        assetModelTabel = new ABAssetModel();
        if (Game.GameApp.Instance.IsAssetBundleEnabled)
        {
            ABAssetModel.Listener listener = new ABAssetModel.Listener();

            listener.onLoadComplete = index => { _OnLoadTableCompletelyUseLocal(); };
            listener.onLoadError = (index, error) =>
            {
                if (OnLoadTableError != null)
                {
                    OnLoadTableError();
                }
            };

            listener.onLoadProgress = (index, progress) =>
            {
            };

            List<string> lst = new List<string>();

            foreach (GUtTable t in m_LoadingTask)
            {
                if (t != null)
                {
                    Debug.Log(">>>>>>>>>>>>>>>>>>>>> t.FileName:" + t.FileName);
                    lst.Add(t.FileName);
                }
            }

            assetModelTabel.InceptTask(lst, listener);


        }
        else
        {
            _OnLoadTableCompletelyUseLocal();
        }
    }
    /// <summary>
    /// Creates the list on first use. It does not check for duplicates, so adding a table twice
    /// loads it twice.
    /// </summary>
    private void _AddTableLoadingTaskFromLocal(GUtTable table)
    {
        if (m_LoadingTask == null)
        {
            m_LoadingTask = new List<GUtTable>();
        }
        m_LoadingTask.Add(table);
    }
    private void _OnLoadTableCompletelyUseLocal()
    {
        Debug.Log("XXXXX _OnLoadTableCompletelyUseLocal XXXXX");
        foreach (GUtTable t in m_LoadingTask)
        {
            TextAsset content = assetModelTabel.GetAsset(t.FileName) as TextAsset;
            if (content == null)
            {
                Debug.Log("Failed to load table " + t.FileName);
                continue;
            }
            // Each static table parses its own text. Missing assets are skipped as on the remote
            // path.
            t.ParseText(content.text);
        }
        //需要清空以下表
        if (m_LoadingTask != null)
        {
            // Needed before queueing chat files, because the chat pass treats every entry in
            // m_LoadingTask as a talk table and reads an idol id from its name.
            m_LoadingTask.Clear();
        }
        // Chat200 is queued first here, while the download path requests it last.
        LoadChatTableFromLocal("Table/Chat200");
        // Needs Data keyed 1 through Count, as in OnListComplete.
        for (int i = 1; i < Instance.boysDataTable.Data.Count + 1; i++)
        {
            int idolID = Instance.boysDataTable.Data[i].m_ID;
            Debug.Log("load chat table:Table/Chat" + idolID.ToString("100"));
            LoadChatTableFromLocal("Table/Chat" + idolID.ToString("100"));
        }
        // Starts a second asset-model load over the chat files that were just queued.
        _StartLoadTableUseLocalWithChat();
    }
    private void _StartLoadTableUseLocalWithChat()
    {
        Debug.Log("==================== _StartLoadTable");
        assetModelTabel = new ABAssetModel();
        if (Game.GameApp.Instance.IsAssetBundleEnabled)
        {
            ABAssetModel.Listener listener = new ABAssetModel.Listener();

            // AddAllTable is bound to the talk table current when the listener fires, and that
            // same delegate is called once per idol.
            listener.onLoadComplete = index => { _OnLoadTableCompletelyUseLocalWithChat(Instance.talkDataTable.AddAllTable); };
            listener.onLoadError = (index, error) =>
            {
                if (OnLoadTableError != null)
                {
                    OnLoadTableError();
                }
            };

            listener.onLoadProgress = (index, progress) =>
            {
            };

            List<string> lst = new List<string>();

            foreach (GUtTable t in m_LoadingTask)
            {
                if (t != null)
                {
                    Debug.Log(">>>>>>>>>>>>>>>>>>>>> t.FileName:" + t.FileName);
                    lst.Add(t.FileName);
                }
            }

            assetModelTabel.InceptTask(lst, listener);


        }
        else
        {
            _OnLoadTableCompletelyUseLocalWithChat(Instance.talkDataTable.AddAllTable);
        }
    }
    /// <summary>
    /// 聊天列表
    /// </summary>
    private void _OnLoadTableCompletelyUseLocalWithChat(loadTableCBack CallBack)
    {
        Debug.Log("XXXXX _OnLoadTableCompletelyUseLocalWithChat XXXXX");
        Game.TalkDataTable t;
        // Every queued file is parsed in turn into the one _talkDataTable, then copied out before
        // the next file clears it.
        foreach (GUtTable t0 in m_LoadingTask)
        {
            t = new Game.TalkDataTable(t0.FileName);
            TextAsset content = assetModelTabel.GetAsset(t0.FileName) as TextAsset;
            if (content == null)
            {
                Debug.Log("Failed to load table " + t0.FileName);
                continue;
            }
            Instance.talkDataTable.Data.Clear();
            _talkDataTable.ParseText(content.text);
            Debug.Log("CommonData.Instance.talkDataTable.Data.count:" + Instance.talkDataTable.Data.Count);
            string fileName = t0.FileName.Split('/')[1];
            // For example, Table/Chat200 gives "Chat200", then "00", then id 0, and Table/Chat105
            // gives id 5.
            string idolId = fileName.Substring(5);
            Debug.Log("idolId:" + idolId);
            if (CallBack != null)
            {
                Dictionary<int, Game.TalkData> dic = new Dictionary<int, Game.TalkData>();
                foreach (var item in Instance.talkDataTable.Data)
                {
                    dic.Add(item.Key, item.Value);
                }
                // int.Parse throws if the name after "Chat1" is not numeric, which stops the
                // remaining files from being handled.
                CallBack(int.Parse(idolId), dic);
            }
        }

        // Cleared only after every chat file has been read from the model.
        assetModelTabel = null;

        _MakeAssociation();

        // Set before the finish steps so that code they trigger sees the cache as loaded.
        _cachedDataLoaded = true;
        // Finishes as the download path does: the virtual server, then the asset bundle lists.
        _OnLoadTableFinish();
        // runSCFun and RunCansExitFun are skipped when Main has not been created.
        if (Main.Instance != null)
        {
            Main.Instance.myLogin.runSCFun();
            Main.Instance.RunCansExitFun();
        }

    }
    #endregion
}
