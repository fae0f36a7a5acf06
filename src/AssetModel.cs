/*
 * Keeps one persistent component that caches loaded Unity objects by name in mAssetMap and serves
 * them from Resources folders or from downloaded asset bundles. LoadAssetData fetches two
 * tab-separated tables, one mapping asset names to bundle names and one mapping bundle names to
 * versions; while they are empty, every name is resolved through Resources. The GetAsset coroutine
 * checks the cache, then the bundle table, then the Resources name lists built in Start, and hands
 * its result to a callback. StartCaching and InceptTask run it over a task list, starting one load
 * per frame and reporting progress. The class also loads animation packs, forwards texture
 * requests to a DownloadAgent and schedules a delayed check of page downloads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class AssetModel : MonoBehaviour
{
    private static string m_AssetKey = "AssetKey";
    private static string m_AssetKeyValue = "AssetKeyValue";

    /// <summary>
    /// Called with the loaded object, which is null when neither Resources nor the bundle produced
    /// one.
    /// </summary>
    public delegate void OnAssetLoaded(Object asset);
    /// <summary>
    /// Receives the number of tasks finished before the one that just completed (0 for the first),
    /// then -1 once the whole batch is done.
    /// </summary>
    public delegate void OnTaskFinished(int idx);
    /// <summary>
    /// Called with a fresh ErrorHandler; the download coroutine waits until the callee sets
    /// handler.handled to true.
    /// </summary>
    public delegate void OnError(Object asset, ErrorHandler handler);
    /// <summary>
    /// Prefix for every Resources.Load path built here; a folder and the asset name are appended,
    /// e.g. BuiltResource/ + Characters/ + name.
    /// </summary>
    public const string BaseFolder = "BuiltResource/";
    private const int stationCount = 100;
    public List<string> animationNames;
    public List<string> characterNames;
    public List<string> prefabNames;
    public List<string> weaponNames;
    public List<string> soundNames;

    /// <summary>
    /// The values index the folder table in _GetPath, so their order must match it; Count has no
    /// folder entry.
    /// </summary>
    private enum PathType
    {
        NotAvaliable,
        Character,
        Prefab,
        Weapon,
        Sound,
        Count
    }

    /// <summary>
    /// Maps a name to its Resources subfolder and is built from the four serialized name lists in
    /// Start; it is null until then, so synchronous lookups must not run earlier.
    /// </summary>
    private Dictionary<string, PathType> assetPath;
    /// <summary>
    /// Cache of every object loaded or added, keyed by asset name; for AddAsset and for clip
    /// loading, the first entry wins.
    /// </summary>
    private Dictionary<string, Object> mAssetMap = new Dictionary<string, Object>();
    /// <summary>
    /// Counts completed tasks since the last InceptTask; it is reset there and incremented on each
    /// completion in StartCaching.
    /// </summary>
    private int iatIdx = 0;
    /// <summary>
    /// Extra task list merged into the next StartCaching run; it is cleared when that run ends,
    /// which also releases the coroutine form of InceptTask.
    /// </summary>
    private List<string> inceptedAssetTask;
    private OnTaskFinished inceptedCallback;

    /// <summary>
    /// Invoked on each failed bundle download except every tenth consecutive one, which goes to
    /// retryErrorCallback.
    /// </summary>
    public OnError errorCallback;
    public OnError retryErrorCallback;

    /// <summary>
    /// Both tables start empty and are replaced wholesale by Initialize.
    /// </summary>
    public Dictionary<string, string> assetToBundleMap = new Dictionary<string, string>();
    public Dictionary<string, int> versionMap = new Dictionary<string, int>();

    public string assetBundleBaseURL = "http://assets-cdn.example/F4/F4AndroidBundle/";

    /// <summary>
    /// True while a StartCaching run is in progress; InceptTask defers new work until it clears.
    /// </summary>
    bool taskExists = false;
    static AssetModel mInstance = null;

    /// <summary>
    /// Maximum number of bundle downloads GetAsset lets run at once; further requests wait one
    /// frame at a time.
    /// </summary>
    [SerializeField]
    int loadingLimit = 5;
    [SerializeField]
    int loadingCount = 0;
    /// <summary>
    /// Page name checked by PageDLComplete; set by CheckBundleDownloadStatus.
    /// </summary>
    string _DLCompletePageName = string.Empty;

    /// <summary>
    /// Polls once per frame until the handler is marked handled, so a download retry pauses until
    /// the error callback's handling completes.
    /// </summary>
    private IEnumerator waitForHandle(ErrorHandler handler)
    {
        while (!handler.handled)
            yield return null;
    }

    bool initialized = false;

    /// <summary>
    /// Null until the first AssetModel's Start runs.
    /// </summary>
    public static AssetModel Instance
    {
        get
        {
            return mInstance;
        }
    }


    /// <summary>
    /// Keeps the first instance; any later one destroys its own GameObject before touching shared
    /// state, and the surviving object persists across scene loads.
    /// </summary>
    void Start()
    {
        if (AssetModel.mInstance != null)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        mInstance = this;
        GameObject.DontDestroyOnLoad(this.gameObject);
        _LoadAnimations();
        // Must run here, before any GetAsset call, because _GetPath reads the table it builds.
        _PrepareLocalAssetName();
    }

    void Update() {
    }

    void OnDestroy()
    {
		MRelease.ClearAllObjectPoint (this);
    }

    /// <summary>
    /// Replaces the base URL with the one from GameApp and starts downloading both lookup tables.
    /// </summary>
    public void LoadAssetData()
    {
        Debug.Log("LoadAssetData");
        // Turns the current local time into a token by replacing slashes, spaces and colons with
        // underscores. Appending it as a query string gives each call a distinct URL, so an HTTP
        // cache does not return an older table.
        string nowtime = DateTime.Now.ToString();
        nowtime = nowtime.Replace("/", "_");
        nowtime = nowtime.Replace(" ", "_");
        nowtime = nowtime.Replace(":", "_");
        assetBundleBaseURL = Game.GameApp.Instance.AssetURL;
        Instance.StartCoroutine(Instance.Initialize(assetBundleBaseURL + "assetMap.txt?" + nowtime, assetBundleBaseURL + "bundleTable.txt?" + nowtime));

    }

    public void LoadPreloadData()
    {
    }



    /// <summary>
    /// Starts both requests before yielding, so the two tables download concurrently; the second
    /// yield is waited on only after the first completes.
    /// </summary>
    public IEnumerator Initialize(string assetToBundleMapUrl, string versionMapUrl)
    {
        Debug.Log("AssetModel Initialize");
        WWW atbRaw = new WWW(assetToBundleMapUrl);
        WWW vmRaw = new WWW(versionMapUrl);

        Debug.Log("assetToBundleMapUrl:" + assetToBundleMapUrl);
        Debug.Log("versionMapUrl:" + versionMapUrl);

        yield return atbRaw;
        yield return vmRaw;


        // The tables are parsed and installed only when both requests succeed; otherwise each
        // error is logged and Initialized keeps its previous value.
        if (atbRaw.error == null && vmRaw.error == null)
        {
            Initialize(ParseATBText(atbRaw.text), ParseVMText(vmRaw.text));
        }
        else
        {
            if (atbRaw != null && atbRaw.error != null)
                Debug.LogError(atbRaw.error);
            if (vmRaw != null && vmRaw.error != null)
                Debug.LogError(vmRaw.error);
        }
    }

    /// <summary>
    /// Parses lines of the form asset&lt;TAB&gt;bundle into the assetToBundleMap field, clearing it
    /// first and returning that same instance. A trailing carriage return is stripped so CRLF files
    /// parse. A duplicate asset name makes Add throw ArgumentException, and a line with no tab
    /// throws IndexOutOfRangeException.
    /// </summary>
    Dictionary<string, string> ParseATBText(string atbText)
    {
        Debug.Log("====================== ParseATBText ========================");
        assetToBundleMap.Clear();
        string[] data = atbText.Split("\n".ToCharArray());
        foreach (string line in data)
        {
            // Skip the empty lines
            if (line.Length == 0)
            {
                continue;
            }

            string xx = line;
            if (xx.EndsWith("\r"))
                xx = xx.Substring(0, xx.Length - 1);
            string[] pair = xx.Split("\t".ToCharArray());
            assetToBundleMap.Add(pair[0], pair[1]);
        }

        return assetToBundleMap;
    }

    /// <summary>
    /// Parses bundle&lt;TAB&gt;version lines into versionMap; int.Parse throws FormatException on a
    /// non-numeric version, and a duplicate bundle name throws ArgumentException.
    /// </summary>
    Dictionary<string, int> ParseVMText(string vmText)
    {
        Debug.Log("====================== ParseVMText ========================");
        versionMap.Clear();
        string[] data = vmText.Split("\n".ToCharArray());
        for (int i = 0; i < data.Length; i += 2)
        {
            // Skip the empty lines
            if (data[i].Length == 0)
            {
                continue;
            }
            string xx = data[i];
            if (xx.EndsWith("\r"))
                xx = xx.Substring(0, xx.Length - 1);
            string[] pair = xx.Split("\t".ToCharArray());
            versionMap.Add(pair[0], int.Parse(pair[1]));
        }

        return versionMap;
    }

    /// <summary>
    /// Installs both tables and marks the model initialized; the coroutine overload calls it only
    /// after both downloads succeed.
    /// </summary>
    public void Initialize(Dictionary<string, string> assetToBundleMap, Dictionary<string, int> versionMap)
    {
        this.assetToBundleMap = assetToBundleMap;
        this.versionMap = versionMap;
        initialized = true;
    }

    public bool Initialized
    {
        get { return initialized; }
    }

    /// <summary>
    /// Merges the priority list and any incepted tasks into one ordered list without duplicates,
    /// with priority entries first, then loads each one through the GetAsset coroutine.
    /// </summary>
    public IEnumerator StartCaching(List<string> prioritiedCachingList, Dictionary<string, int> cachedVersion)
    {
        taskExists = true;
        List<string> tasks = new List<string>();
        if (prioritiedCachingList != null)
        {
            foreach (string task in prioritiedCachingList)
            {
                if (!tasks.Contains(task))
                    tasks.Add(task);
            }
        }

        if (inceptedAssetTask != null)
        {
            foreach (string task in inceptedAssetTask)
            {
                if (!tasks.Contains(task))
                    tasks.Add(task);
            }
        }

        // Waits one fixed update at a time until Unity's cache is ready; this wait is skipped when
        // there are no tasks.
        while (tasks.Count > 0)
        {
            yield return new WaitForFixedUpdate();
            if (Caching.ready)
                break;
        }

        int i = 0;
        int now = 0;
        int total_tasks = tasks.Count;
        // Starts one GetAsset per frame while i is below the total, and keeps looping until the
        // completion counter now reaches the total. With tasks a and b, a starts in the first
        // frame and b in the second; the callback sees 0 and 1 as they finish, and the loop exits
        // after the second completion.
        while (now < total_tasks)
        {
            if (i < total_tasks)
                StartCoroutine(GetAsset(tasks[i], delegate(Object asset)
                {
                    if (inceptedCallback != null)
                    {
                        try
                        {
                            // now is read before the increment below, so it is the 0-based index
                            // of this completion; exceptions from the callback are swallowed so
                            // that counting continues.
                            inceptedCallback(now);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    now++;
                    iatIdx++;
                }));

            yield return null;
            i++;
        }

        // -1 signals that the whole batch is finished; the callback is then dropped so a later
        // batch cannot call it.
        if (inceptedCallback != null)
        {
            inceptedCallback(-1);
            inceptedCallback = null;
        }
        inceptedAssetTask = null;
        taskExists = false;

        // Frees assets that are no longer referenced after the batch, then forces a managed
        // collection.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// If a batch is running, retries through _InceptWhenIdle once it ends; otherwise it stores the
    /// tasks and callback and starts a batch with an empty priority list.
    /// </summary>
    public void InceptTask(List<string> desiredTask, OnTaskFinished callback)
    {
        if (taskExists)
        {
            StartCoroutine(_InceptWhenIdle(desiredTask, callback));
            return;
        }
        iatIdx = 0;
        inceptedAssetTask = desiredTask;
        inceptedCallback = callback;
        StartCoroutine(StartCaching(new List<string>(), new Dictionary<string, int>()));
    }
    /// <summary>
    /// Polls every frame until taskExists clears, then calls InceptTask again, which either starts
    /// the batch or waits again if another batch started meanwhile.
    /// </summary>
    private IEnumerator _InceptWhenIdle(List<string> desiredTask, OnTaskFinished callback)
    {
        while (taskExists)
            yield return null;
        InceptTask(desiredTask, callback);
    }
    // Coroutine variant of InceptTask that can be yielded on.
    public IEnumerator InceptTask(List<string> desiredTask)
    {
        // Waits until any earlier incepted list has been consumed; this form installs no progress
        // callback.
        while (inceptedAssetTask != null)
            yield return new WaitForFixedUpdate();
        inceptedAssetTask = desiredTask;
        yield return StartCoroutine(StartCaching(new List<string>(), new Dictionary<string, int>()));
    }


    /// <summary>
    /// Returns the bundle that holds the asset, or null when the name is not in the table.
    /// </summary>
    string _GetAssetBundleName(string assetName)
    {
        string aabName = null;
        bool isExist = assetToBundleMap.TryGetValue(assetName, out aabName);

        return aabName;
    }

    /// <summary>
    /// Synchronous lookup that returns the cached object, or loads it from Resources when the name
    /// is in one of the four name lists. Bundle assets and unlisted names return null, and a
    /// successful load is cached.
    /// </summary>
    public Object GetAsset(string name)
    {
        if (mAssetMap.ContainsKey(name))
            return mAssetMap[name];

        if (assetToBundleMap.ContainsKey(name)) // is a file in assetbundles
        {
            Debug.LogError("Asset in AssetBundles can only be used in asynchronized loading: " + name);
            return null;
        }

        string path = _GetPath(name);
        if (path == string.Empty) // did not find matching path from the asset name
            return null;

        // Example: a name listed under Weapons loads from BuiltResource/Weapons/<name>.
        Object asset = Resources.Load(BaseFolder + path + name);
        if (asset)
            mAssetMap.Add(name, asset);

        return asset;
    }

    /// <summary>
    /// Coroutine lookup that passes its result to oal: from the cache at once, from a bundle after
    /// download, or from Resources. Unlike the synchronous form, its Resources branch also loads
    /// unlisted names directly under BuiltResource/.
    /// </summary>
    public IEnumerator GetAsset(string name, OnAssetLoaded oal)
    {
        Debug.Log("GetAsset");
        bool findResource = false;
        if (!findResource)
        {
            Debug.Log("name:" + name);
            if (mAssetMap.ContainsKey(name))
            {
                oal(mAssetMap[name]);
            }
            else if (assetToBundleMap.ContainsKey(name)) // is a file in assetbundles
            {
                Debug.Log("assetToBundleMap has key");
                Debug.Log("loadingCount:" + loadingCount);
                Debug.Log("loadingLimit:" + loadingLimit);
                // Throttles concurrent bundle downloads to loadingLimit; no yield separates this
                // check from the increment below.
                while (loadingCount >= loadingLimit)
                    yield return null; // Wait for the decline the number of loading

                string bundleName = _GetAssetBundleName(name); // file belongs to which asset-bundle: name is a folder or a file.
                string url = assetBundleBaseURL + bundleName + ".unity3d";
                // Throws KeyNotFoundException if the bundle table names a bundle missing from the
                // version table. The version decides whether Unity reuses its cached copy or
                // downloads a fresh one.
                int version = versionMap[bundleName];
				bool downloadResult = false;
				int iRetryCount = 0;
				// Retries until an attempt loads the bundle; a timeout or an error leads to
				// another attempt.
				while( false == downloadResult )
                {
                    using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
                    {
                        ++loadingCount;

                        float lastTime = 0f;
                        float previousProgress = 0f;
                        lastTime = Time.realtimeSinceStartup;
                        previousProgress = www.progress;
                        // Restarts the 60-second window each time progress grows by more than
                        // 1e-6, and abandons the wait if progress stays flat for 60 seconds.
                        // Example: if progress sticks at 0.4 from 10 s to 70 s, the loop breaks at
                        // 70 s.
                        while (!www.isDone)
                        {
                            if (previousProgress - www.progress < -1e-6)
                            {
                                lastTime = Time.realtimeSinceStartup;
                                previousProgress = www.progress;
                            }
                            else if (Time.realtimeSinceStartup - lastTime >= 60)
                            {
                                break;
                            }
                            yield return null;
                        }
						
						// when download not finish, but break out of while.
						// may due to network or file download error.
                        if( !www.isDone )
                        {
							Debug.LogWarning(url + "\ndownload timeout, retrying");
						}
                        else if (string.IsNullOrEmpty(www.error))
                        {
                            // load bundle data
                            AssetBundle bundle = www.assetBundle;
                            // A request for the bundle's own name returns its main asset; any
                            // other name is loaded from inside the bundle, and the result may be
                            // null.
                            Object asset = (name == bundleName) ? bundle.mainAsset : bundle.Load(name);
                            if (asset && !mAssetMap.ContainsKey(name))
                            {
                                // save asset into hash map
                                mAssetMap.Add(name, asset);
                            }

                            oal(asset);             // return asset to the function caller
							
                            // Unload(false) drops the bundle's data but leaves loaded objects
                            // alive, so the cached asset stays usable.
                            bundle.Unload(false);
							
							downloadResult = true;
                        }
                        else
                        {
							Debug.LogError(url + "\n" + www.error);
                            
                            // Failures one to nine go to errorCallback; the tenth consecutive
                            // failure goes to retryErrorCallback and restarts the count. Each path
                            // pauses until the handler is marked handled, then two more seconds
                            // pass before the next attempt.
                            iRetryCount++;
                            if (iRetryCount == 10)
                            {
                                ErrorHandler handler = new ErrorHandler(null, retryErrorCallback);
                                yield return StartCoroutine(waitForHandle(handler));
                                iRetryCount = 0;
                            }
                            else
                            {
                                ErrorHandler handler = new ErrorHandler(null, errorCallback);
                                yield return StartCoroutine(waitForHandle(handler));
                                print(bundleName + " passed");
                            }
                            yield return new WaitForSeconds(2f);
                        }

                        // Released after every attempt, including failed ones, so a retry takes
                        // the slot again.
                        --loadingCount;
                        www.Dispose();
                    }
				}
            }
            else // not a file in assetbundles (in Resources)
            {
                Debug.Log("else");
                // An unlisted name gets an empty folder, giving BuiltResource/<name>.
                string path = BaseFolder + _GetPath(name) + name;
                Object asset = Resources.Load(path);
                if (asset)
                    mAssetMap.Add(name, asset);
                else if (Application.isEditor)
                    Debug.LogWarning("Cannot find asset" + "\n" + path);

                // Called even when the load failed, in which case it receives null.
                oal(asset);
            }
        }
    }

    public bool IsAssetExisted(string name)
    {
        return mAssetMap.ContainsKey(name);
    }

    /// <summary>
    /// Drops cache entries without unloading the objects; unknown names are ignored.
    /// </summary>
    public void RemoveAsset(params string[] names)
    {
        foreach (string element in names)
        {
            if (mAssetMap.ContainsKey(element))
            {
                mAssetMap[element] = null;
                mAssetMap.Remove(element);
            }
        }
    }

    /// <summary>
    /// Drops cache entries and unloads each object through Resources.UnloadAsset; unknown names are
    /// ignored.
    /// </summary>
    public void UnloadAsset(params string[] names)
    {
        foreach (string element in names)
        {
            if (mAssetMap != null && mAssetMap.ContainsKey(element))
            {
                Object asset = mAssetMap[element];
                mAssetMap[element] = null;
                mAssetMap.Remove(element);
                Resources.UnloadAsset(asset);
            }
        }
    }

    /// <summary>
    /// Unloads each non-null object and removes the cache entry keyed by that object's name, then
    /// frees unreferenced assets once; a null or empty array does nothing.
    /// </summary>
    public void UnloadAsset(params Object[] assets)
    {
        if (assets != null && assets.Length > 0)
        {
            foreach (Object asset in assets)
            {
                if (asset)
                {
                    mAssetMap.Remove(asset.name);
                    Resources.UnloadAsset(asset);
                }
            }
            Resources.UnloadUnusedAssets();
        }
    }

    private void _LoadAnimations()
    {
        foreach (string name in animationNames)
        {
        }
    }

    /// <summary>
    /// Maps a listed name to its Resources subfolder, or to the empty string for unlisted names.
    /// </summary>
    private string _GetPath(string name) // Check asset name(for Resources Folder using)
    {
        // Indexed by PathType: NotAvaliable gives the empty string, Character gives Characters/,
        // and so on in enum order.
        string[] folderName = { string.Empty, "Characters/", "Prefabs/", "Weapons/", "Sounds/" };

        PathType type;
        if (!assetPath.TryGetValue(name, out type))
            type = PathType.NotAvaliable;

        return folderName[(int)type];
    }

    /// <summary>
    /// Add throws ArgumentException if a name appears twice across the four lists.
    /// </summary>
    private void _PrepareLocalAssetName() // Make asset name table
    {
        assetPath = new Dictionary<string, PathType>();

        foreach (string name in characterNames)
            assetPath.Add(name, PathType.Character);

        foreach (string name in prefabNames)
            assetPath.Add(name, PathType.Prefab);

        foreach (string name in weaponNames)
            assetPath.Add(name, PathType.Weapon);

        foreach (string name in soundNames)
            assetPath.Add(name, PathType.Sound);
    }

    /**
     * Record all asset data arrangement status.
     **/
    public void RecordAssetNames()
    {
        // Rebuilds the serialized name lists from every ProxyObject in the scene. The list is
        // chosen by the name of each object's parent GameObject, each entry of its AssetBundleList
        // is added, and all lists are sorted at the end.
        animationNames.Clear();
        characterNames.Clear();
        prefabNames.Clear();
        weaponNames.Clear();
        soundNames.Clear();

        ProxyObject[] objects = FindObjectsOfType(typeof(ProxyObject)) as ProxyObject[];
        foreach (ProxyObject element in objects)
        {
            List<string> tempList;

            switch (element.transform.parent.gameObject.name)
            {
                case "Animations":
                    tempList = animationNames;
                    break;

                case "Characters":
                    tempList = characterNames;
                    break;

                case "Prefabs":
                    tempList = prefabNames;
                    break;

                case "Weapons":
                    tempList = weaponNames;
                    break;

                case "Sounds":
                    tempList = soundNames;
                    break;

                default:
                    tempList = null;
                    break;
            }

            int idx = 0;
            try
            {
                foreach (Object asset in element.AssetBundleList)
                {
                    tempList.Add(asset.name);
                    idx++;
                }
            }
            catch (MissingReferenceException e)
            {
                // Reports which ProxyObject and which list index held a destroyed reference, then
                // rethrows.
                Debug.LogError("The object is: " + element.name + "[" + idx + "]");
                throw e;
            }
        }

        animationNames.Sort();
        characterNames.Sort();
        prefabNames.Sort();
        weaponNames.Sort();
        soundNames.Sort();
    }

    /// <summary>
    /// Returns the prefix before the first underscore at index 3 or later, or misc when the name is
    /// shorter than 3 characters or has no such underscore. Example: atk_01_a finds the underscore
    /// at index 3 and gives atk; abc gives misc.
    /// </summary>
    public static string GetPackName(string sAnimation)
    {
        string result = "misc";
        if (sAnimation.Length < 3)
        {
            return result;
        }

        int index = sAnimation.IndexOf("_", 3);

        if (index >= 0)
        {
            result = sAnimation.Substring(0, index);
        }

        return result;
    }

    /// <summary>
    /// 获取动作列表pack
    /// </summary>
    /// <param name="iGroupID"></param>
    /// <param name="sTakeNameList"></param>
    public void LoadAnimationPackByTakeName(int iGroupID, string[] sTakeNameList)
    {
        // Collects distinct pack names in first-seen order, so the takes atk_01 and atk_02 load
        // the pack atk only once.
        List<string> sPackNameList = new List<string>();

        foreach (string sTakeName in sTakeNameList)
        {
            string sPackName = GetPackName(sTakeName);
            if (sPackNameList.IndexOf(sPackName) < 0)
            {
                sPackNameList.Add(sPackName);
            }
        }

        LoadAnimationPack(iGroupID, sPackNameList);
    }

    private static Dictionary<string, int> jj;
    private HashSet<string> mCachedAnimationNames = new HashSet<string>();
    public void LoadAnimationPack(int iGroupID, List<int> sMotionIDList) { }


    /// <summary>
    /// Loads each pack prefab from Resources, caches its non-null clips by clip name and records
    /// those names for ReleaseAnimationPack; a missing pack is logged and skipped.
    /// </summary>
    public void LoadAnimationPack(int iGroupID, List<string> sPackNameList)
    {
        string basepath = "BuiltResource/Animations/Pack/";

        foreach (string sPackName in sPackNameList)
        {
            Console.WriteLine("Load Animation Pack: " + sPackName);
            GameObject packObj = (GameObject)Resources.Load(basepath + sPackName);

            if (packObj == null)
            {
                Debug.Log("couldn't load pack:" + sPackName);
                continue;
            }

            AnimationModel am = packObj.GetComponent<AnimationModel>();

            foreach (AnimationClip clip in am.clips)
            {
                if (clip == null)
                    continue;

                try
                {
                    // An existing cache entry with the same name is kept, but the name is still
                    // recorded, so releasing the pack unloads that existing entry as well.
                    if (!mAssetMap.ContainsKey(clip.name))
                    {
                        mAssetMap.Add(clip.name, clip);
                    }

                    if (!mCachedAnimationNames.Contains(clip.name))
                    {
                        mCachedAnimationNames.Add(clip.name);
                    }
                }
                catch (ArgumentException)
                {
                    Debug.LogError("Duplicated key: " + clip.name);
                }
            }
        }
    }

    /// <summary>
    /// Unloads every recorded clip name through the string overload of UnloadAsset, then forgets
    /// them all.
    /// </summary>
    public void ReleaseAnimationPack(int iGroup)
    {
        foreach (string sKey in mCachedAnimationNames)
        {
            UnloadAsset(sKey);
        }
        mCachedAnimationNames.Clear();
    }


    /////////////////////////////////////////
    // Asset tricks
    public void AddAsset(string name, Object asset)
    {
        // The first registration wins; a later one for the same name is logged and ignored.
        if (!mAssetMap.ContainsKey(name))
        {
            mAssetMap.Add(name, asset);
        }
        else
            Debug.Log("Asset is already existed: " + name);
    }

    public void LoadTexture(UITexture texture, string filename)
    {
        LoadTexture(texture, filename, string.Empty, null);
    }
    public void LoadTexture(UITexture texture, string filename, string pageName)
    {
        LoadTexture(texture, filename, pageName, null);
    }

    public void LoadTexture(UITexture texture, string filename, Action<Texture2D> func)
    {
        LoadTexture(texture, filename, string.Empty, func);

    }

    /// <summary>
    /// Uses pageName as the download key and falls back to AssetModel when it is empty; a null
    /// pageName is not equal to the empty string, so it is passed on as null. Nothing happens when
    /// no GameObject named DownloadManager exists, and the callback overload is chosen only for a
    /// non-null func.
    /// </summary>
    public void LoadTexture(UITexture texture, string filename, string pageName, Action<Texture2D> func)
    {
        string key = "AssetModel";
        if (pageName != string.Empty)
        {
            key = pageName;
        }

        GameObject DLGameObject = GameObject.Find("DownloadManager");

        if (DLGameObject != null)
        {
            Debug.Log("func:" + func);
            if (func != null)
            {
                DLGameObject.GetComponent<DownloadAgent>().DownloadWithTexture(texture, filename, OnDownloadComplete, OnDownloadError, func, WebAsync.DType.Jpg, key);
            }
            else
            {
                DLGameObject.GetComponent<DownloadAgent>().DownloadWithTexture(texture, filename, OnDownloadComplete, OnDownloadError, WebAsync.DType.Jpg, key);
            }
        }
    }

    /// <summary>
    /// Works like the overload above, but the caller chooses the download type and the key is fixed
    /// to AssetModel.
    /// </summary>
    public void LoadTexture(UITexture texture, string filename, WebAsync.DType sendtype, Action<Texture2D> func = null)
    {
        GameObject DLGameObject = GameObject.Find("DownloadManager");

        if (DLGameObject != null)
        {
            Debug.Log("func:" + func);
            if (func != null)
            {
                DLGameObject.GetComponent<DownloadAgent>().DownloadWithTexture(texture, filename, OnDownloadComplete, OnDownloadError, func, sendtype, "AssetModel");
            }
            else
            {
                DLGameObject.GetComponent<DownloadAgent>().DownloadWithTexture(texture, filename, OnDownloadComplete, OnDownloadError, sendtype, "AssetModel");
            }
        }
    }

    /// <summary>
    /// The caller gives both the download type and the key; pageName is passed on unchanged.
    /// </summary>
    public void LoadTexture(UITexture texture, string filename, WebAsync.DType sendtype, string pageName, Action<Texture2D> func = null)
    {
        GameObject DLGameObject = GameObject.Find("DownloadManager");

        if (DLGameObject != null)
        {
            Debug.Log("func:" + func);
            if (func != null)
            {
                DLGameObject.GetComponent<DownloadAgent>().DownloadWithTexture(texture, filename, OnDownloadComplete, OnDownloadError, func, sendtype, pageName);
            }
            else
            {
                DLGameObject.GetComponent<DownloadAgent>().DownloadWithTexture(texture, filename, OnDownloadComplete, OnDownloadError, sendtype, pageName);
            }
        }
    }

    /// <summary>
    /// 下载完成时调用(包括失败)
    /// </summary>
    private void OnDownloadComplete(string fileName)
    {
        Debug.Log("Agent OnComplete:" + fileName);
    }

    /// <summary>
    /// 下载出错时调用
    /// </summary>
    /// <param name="msg"></param>
    private void OnDownloadError(string msg)
    {
        Debug.Log("Agent OnError:" + msg);
    }

    /// <summary>
    /// Clears the page download state, cancels any pending check and schedules PageDLComplete 15
    /// seconds later, so repeated calls restart the delay.
    /// </summary>
    public void CheckBundleDownloadStatus(string pageName)
    {
        DownLoadManager.Instance.ClearPageDL();
        CancelInvoke("PageDLComplete");
        _DLCompletePageName = pageName;
        // Invoke finds the method by its string name, so renaming PageDLComplete silently stops
        // the check.
        Invoke("PageDLComplete", 15f);
    }

    public void CancelBundleDownloadStatus()
    {
        CancelInvoke("PageDLComplete");
    }

    /// <summary>
    /// Shows the downloading tip if the recorded page's downloads are still incomplete, then clears
    /// the recorded name.
    /// </summary>
    void PageDLComplete()
    {
        if (!DownLoadManager.Instance.GetPageDLComplete(_DLCompletePageName))
        {
            CUIManager.Instance.DownloadingTip();
        }
        _DLCompletePageName = string.Empty;
    }

    /// <summary>
    /// The constructor calls the callback synchronously with the new handler; waitForHandle ends
    /// only when the callee, now or later, sets handled.
    /// </summary>
    public class ErrorHandler : Object
    {
        public bool handled = false;
        public ErrorHandler(Object asset, OnError errorCallback)
        {
            if (errorCallback != null)
                errorCallback(asset, this);
        }
    }
}
