/*
 * Keeps downloaded asset files under the app's persistent data folder in step with a remote bundle
 * table, and holds the assets loaded from them in memory. init builds the remote URLs and creates
 * one local folder per asset type. It then downloads the JPG hash table and the version table, and
 * compares that version table with the one saved in PlayerPrefs. For each bundle whose version
 * changed, it deletes the local file and its cache entries, then saves the remote table as the new
 * local one. The list of downloaded items is also stored in PlayerPrefs as JSON. releaseDic
 * empties the in-memory caches except for names on the keep lists, and a per-page map records
 * which downloads a page still waits on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Net;
using System.Text;
using LitJson;
using Game;

public class DownLoadManager : MonoBehaviour {
	/// <summary>
	/// Set by init once it finishes, so later calls to init or StartDownloadInitial do nothing.
	/// </summary>
	bool doInit = false;
	/// <summary>
	/// Downloaded items known to this instance. It is loaded from PlayerPrefs, filtered by
	/// checkDownloadPicsList and shrunk by RemoveDicData.
	/// </summary>
	public List<DownloadItem> fileList = new List<DownloadItem>();
    /// <summary>
    /// After getVersionFromWeb this is the same dictionary object as webMap, because ParseVMText
    /// fills and returns versionMap. init replaces it with the stored table only when one exists in
    /// PlayerPrefs.
    /// </summary>
    public Dictionary<string, DownloadVerItem> versionMap = new Dictionary<string, DownloadVerItem>();

    /// <summary>
    /// PlayerPrefs keys under which the item list and the version table are stored as JSON strings
    /// shaped {"Items":[...]}.
    /// </summary>
    static public string ItemsPK = "DownloadItems";
    static public string VersionPK = "VersionItems";

    /// <summary>
    /// In-memory caches of loaded assets. RemoveDicData removes entries by bundle name without
    /// extension; for example, "bg01.jpg" is removed under "bg01".
    /// </summary>
    Dictionary<string, Texture2D> jpgDic = new Dictionary<string, Texture2D>();
    Dictionary<string, Texture2D> pngDic = new Dictionary<string, Texture2D>();
    Dictionary<string, AudioClip> voiceDic = new Dictionary<string, AudioClip>();
    Dictionary<string, GameObject> objDic = new Dictionary<string, GameObject>();
    Dictionary<string, TextAsset> tableDic = new Dictionary<string, TextAsset>();

    /// <summary>
    /// Keep lists of cache keys. CatchData copies the cache entries named here into the rebuilt
    /// caches, and drops every other entry.
    /// </summary>
    List<string> catchJpgDic = new List<string>();
    List<string> catchPngDic = new List<string>();
    List<string> catchVoiceDic = new List<string>();
    List<string> catchObjDic = new List<string>();
    List<string> catchTableDic = new List<string>();

    /// <summary>
    /// Starts from AssetURL when the class is first used; init overwrites it with GetOriginAssetUrl
    /// before any other URL is built from it.
    /// </summary>
    static public string bundleUrl = GameApp.Instance.AssetURL;
    static public string jpgWebUrl = string.Empty;
    static public string pngWebUrl = string.Empty;
    static public string voiceWebUrl = string.Empty;
    static public string objWebUrl = string.Empty;
    static public string otherWebUrl = string.Empty;
    static public string tabelWebUrl = string.Empty;
    static public string bundleTableUrl = string.Empty;
    static public string jpgBundleTableUrl = string.Empty;

    /// <summary>
    /// Each getter builds a fresh path from persistentDataPath; IsInsideLocalFolder uses these same
    /// six folders.
    /// </summary>
    static public string localJpgPath { get { return Application.persistentDataPath + "/Jpgs"; } }
    static public string localPngPath { get { return Application.persistentDataPath + "/Pngs"; } }
    static public string localVoicePath { get { return Application.persistentDataPath + "/Voices"; } }
    static public string localObjPath { get { return Application.persistentDataPath + "/Objs"; } }
    static public string localOtherPath { get { return Application.persistentDataPath + "/Others"; } }
    static public string localTablePath { get { return Application.persistentDataPath + "/Tables"; } }

    /// <summary>
    /// Static, so it is shared by every instance. It is the list actually written to PlayerPrefs:
    /// SavePicsUsePlayerPref merges fileList into it, and it is never cleared here.
    /// </summary>
    static public List<DownloadItem> saveFileList = new List<DownloadItem>();
    /// <summary>
    /// Remote version table, keyed by bundle name. It is filled by init and is the only source
    /// SaveVersionUsePlayerPref writes.
    /// </summary>
    static public Dictionary<string, DownloadVerItem> webMap = new Dictionary<string, DownloadVerItem>();
    /// <summary>
    /// Bundle name to hash, read from the JPG bundle table. It is empty when that download fails.
    /// </summary>
    static public Dictionary<string, string> jpgMD5Map = new Dictionary<string, string>();

    /// <summary>
    /// Instance returns this object, created when the class is first used.
    /// </summary>
    static DownLoadManager _instance = new DownLoadManager();

    /// <summary>
    /// Page name to the names still pending for that page. An absent page or an empty list counts
    /// as complete.
    /// </summary>
    Dictionary<string, List<string>> downloadPageDic = new Dictionary<string, List<string>>();
	
	public static DownLoadManager Instance{
		get{
		return _instance;
		}
	}

	/// <summary>
	/// Runs init at most once per instance. init also sets doInit itself, so calling init directly
	/// has the same guard.
	/// </summary>
	public void StartDownloadInitial(){

		if (!doInit) {
			init();
			doInit = true;
		}

	}

	/// <summary>
	/// The URLs must be set before the downloads, and the folders must exist before any file check
	/// or delete. The version fetch sits outside the try block, so its exceptions leave init with
	/// doInit still false. Both downloads are synchronous WebClient calls on the calling thread.
	/// </summary>
	public void init(){
		if (!doInit) {

            bundleUrl = GameApp.Instance.GetOriginAssetUrl();
            jpgWebUrl = bundleUrl + "pictures/";
            jpgBundleTableUrl = jpgWebUrl + "JPGBundleTable.txt";
            pngWebUrl = bundleUrl + "Android/";
            voiceWebUrl = bundleUrl + "Android/";
            objWebUrl = bundleUrl + "Android/";
            otherWebUrl = bundleUrl + "Android/";
            tabelWebUrl = bundleUrl + "Android/";

            bundleTableUrl = bundleUrl + "Android/bundleTable.txt";
            // Directory.CreateDirectory would also succeed on an existing folder. The Exists check
            // only skips the call.
            if (!Directory.Exists(localJpgPath))
                Directory.CreateDirectory(localJpgPath);

            if (!Directory.Exists(localPngPath))
                Directory.CreateDirectory(localPngPath);

            if (!Directory.Exists(localVoicePath))
                Directory.CreateDirectory(localVoicePath);

            if (!Directory.Exists(localObjPath))
                Directory.CreateDirectory(localObjPath);

            if (!Directory.Exists(localOtherPath))
                Directory.CreateDirectory(localOtherPath);

            if (!Directory.Exists(localTablePath))
                Directory.CreateDirectory(localTablePath);

            // getJpgBundleFromWeb catches its own download errors; getVersionFromWeb does not.
            jpgMD5Map = getJpgBundleFromWeb();
            webMap = getVersionFromWeb();

            try
            {
                // Loads fileList from PlayerPrefs first, so checkDownloadPicsList can match
                // changed bundles against the stored items.
                GetPicsUsePlayerPref();

                // A stored version table means an earlier run saved one, so changed versions can
                // be found. On a first run there is nothing to compare, and the remote table is
                // simply saved.
                if (PlayerPrefs.HasKey(VersionPK))
                {
                    // Replacing versionMap here breaks its link to webMap. Without that, both
                    // sides of the comparison would be the same dictionary and no change could be
                    // found. An empty stored string returns null, which makes
                    // checkDownloadPicsList throw and falls through to the catch.
                    versionMap = GetVersionUsePlayerPref();
                    checkDownloadPicsList();
                    SaveVersionUsePlayerPref();
                }
                else
                {
                    SaveVersionUsePlayerPref();
                }
            }
            catch (Exception)
            {
                // Any failure while reading or comparing, such as malformed stored JSON, still
                // saves the remote table. The next run then compares against it.
                SaveVersionUsePlayerPref();
            }

            doInit = true;

        }
    }
    /// <summary>
    /// Deletes local copies of bundles whose stored version differs from the remote one. Names
    /// present in only one table are ignored. For example, stored {bg01:2, bg02:5} against remote
    /// {bg01:3, bg02:5, bg03:1} reloads only bg01. The comparison is a nested loop over both maps,
    /// so its cost grows with the product of their sizes.
    /// </summary>
    public void checkDownloadPicsList()
    {
        List<string> reloadList = new List<string>();

        foreach (KeyValuePair<string, DownloadVerItem> vItem in versionMap)
        {
            foreach (KeyValuePair<string, DownloadVerItem> wItem in webMap)
            {
                if (vItem.Key == wItem.Key)
                {
                    if (vItem.Value.Version != wItem.Value.Version)
                    {
                        reloadList.Add(vItem.Key);
                    }
                }
            }
        }

        List<DownloadItem> tempFileList = new List<DownloadItem>();
        // Works on a copy, because DeleteLocalFile calls RemoveDicData, which removes from
        // fileList. Looping over fileList directly would change the list while it is being
        // enumerated.
        List<DownloadItem> currentFileList = new List<DownloadItem>(fileList);

        string itemName = string.Empty;
        bool isChanageFileList = false;

        bool checkChangeFile = false;

        foreach (string reload in reloadList)
        {
            checkChangeFile = false;
            tempFileList = new List<DownloadItem>();
            foreach (DownloadItem tempItem in currentFileList)
            {
                // Matches on the text before the first dot, so "bg01.jpg" and "bg01.unity3d" both
                // match reload "bg01". Names with no dot are not copied into tempFileList, so they
                // drop out of the working list.
                int index = tempItem.NAME.IndexOf('.');
                if (index != -1)
                {
                    itemName = tempItem.NAME.Substring(0, index);

                    if (itemName != reload)
                    {
                        tempFileList.Add(tempItem);
                    }
                    else
                    {
                        isChanageFileList = true;
                        checkChangeFile = true;
                        DeleteLocalFile(tempItem);
                    }
                }
            }

            // Each pass filters the result of the previous one. After the loop, tempFileList holds
            // the list with every reload name removed.
            currentFileList = tempFileList;

            // The name was not in the item list, so the disk is probed instead. The order is
            // Jpgs/name.jpg, then Pngs, Voices, Tables, Objs and Others with name.unity3d, and
            // only the first file found is deleted. This branch does not touch the caches.
            if (!checkChangeFile)
            {
                bool isExistsFile = false;

                string reloadPath = localJpgPath + "/" + reload + ".jpg";
                if (File.Exists(reloadPath))
                {
                    isExistsFile = true;
                }
                else
                {
                    reloadPath = localPngPath + "/" + reload + ".unity3d";
                    if (File.Exists(reloadPath))
                    {
                        isExistsFile = true;
                    }
                    else
                    {
                        reloadPath = localVoicePath + "/" + reload + ".unity3d";
                        if (File.Exists(reloadPath))
                        {
                            isExistsFile = true;
                        }
                        else
                        {
                            reloadPath = localTablePath + "/" + reload + ".unity3d";
                            if (File.Exists(reloadPath))
                            {
                                isExistsFile = true;
                            }
                            else
                            {
                                reloadPath = localObjPath + "/" + reload + ".unity3d";
                                if (File.Exists(reloadPath))
                                {
                                    isExistsFile = true;
                                }
                                else
                                {
                                    reloadPath = localOtherPath + "/" + reload + ".unity3d";
                                    if (File.Exists(reloadPath))
                                    {
                                        isExistsFile = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // reloadPath is the last candidate tried, so isExistsFile guards against deleting
                // a path that was only probed.
                if (isExistsFile && IsInsideLocalFolder(reloadPath))
                {
                    File.Delete(reloadPath);
                }
            }
        }

        // Only assigned when an item matched, because tempFileList is a new empty list whenever
        // reloadList is empty.
        if (isChanageFileList)
        {
            fileList = tempFileList;
        }
    }

    /// <summary>
    /// Maps the item's type to its folder and deletes the file only if the path stays inside a
    /// local folder. An unmapped type leaves the path empty, so File.Exists is false and nothing is
    /// deleted.
    /// </summary>
    public void DeleteLocalFile(DownloadItem item)
    {
        string deletePath = string.Empty;

        switch (item.TYPE)
        {
            case WebAsync.DType.Jpg:
                deletePath = localJpgPath + "/" + item.NAME;
                break;
            case WebAsync.DType.Png:
                deletePath = localPngPath + "/" + item.NAME;
                break;
            case WebAsync.DType.Voice:
                deletePath = localVoicePath + "/" + item.NAME;
                break;
            case WebAsync.DType.Obj:
                deletePath = localObjPath + "/" + item.NAME;
                break;
            case WebAsync.DType.Other:
                deletePath = localOtherPath + "/" + item.NAME;
                break;
            case WebAsync.DType.Table:
                deletePath = localTablePath + "/" + item.NAME;
                break;
        }

        if (File.Exists(deletePath) && IsInsideLocalFolder(deletePath))
        {
            File.Delete(deletePath);
        }

        // Strips the last extension, because RemoveDicData expects the bare bundle name and
        // re-adds the extension for its type. For example, "bg01.jpg" becomes "bg01", which
        // becomes "bg01.jpg" again.
        int extIndex = item.NAME.LastIndexOf('.');
        RemoveDicData(extIndex != -1 ? item.NAME.Substring(0, extIndex) : item.NAME, item.TYPE);
    }

    /// <summary>
    /// Deletes the given path as is, with no folder check. fileName must be the bare bundle name
    /// that RemoveDicData expects.
    /// </summary>
    public void DeleteLocalFile(string check, string fileName, WebAsync.DType dType)
    {
        if (File.Exists(check))
        {
            File.Delete(check);
        }

        RemoveDicData(fileName, dType);
    }

    /// <summary>
    /// Builds the file name from the bundle name: ".jpg" for Jpg and ".unity3d" for every other
    /// type. For example, ("ui01", Png) deletes Pngs/ui01.unity3d.
    /// </summary>
    public void DeleteLocalFile(string bundleName, WebAsync.DType dType)
    {
        string deletePath = string.Empty;
        string fileName = string.Empty;

        switch (dType)
        {
            case WebAsync.DType.Jpg:
                deletePath = localJpgPath + "/" + bundleName + ".jpg";
                break;
            case WebAsync.DType.Png:
                deletePath = localPngPath + "/" + bundleName + ".unity3d";
                break;
            case WebAsync.DType.Voice:
                deletePath = localVoicePath + "/" + bundleName + ".unity3d";
                break;
            case WebAsync.DType.Obj:
                deletePath = localObjPath + "/" + bundleName + ".unity3d";
                break;
            case WebAsync.DType.Other:
                deletePath = localOtherPath + "/" + bundleName + ".unity3d";
                break;
            case WebAsync.DType.Table:
                deletePath = localTablePath + "/" + bundleName + ".unity3d";
                break;
        }

        if (File.Exists(deletePath) && IsInsideLocalFolder(deletePath))
        {
            File.Delete(deletePath);
        }

        RemoveDicData(bundleName, dType);
    }

    /// <summary>
    /// Resolves the path with Path.GetFullPath, so "..", which GetFullPath resolves, cannot move it
    /// out of the six local folders before the prefix test.
    /// </summary>
    private static bool IsInsideLocalFolder(string path)
    {
        string fullPath = Path.GetFullPath(path);
        string[] folders = { localJpgPath, localPngPath, localVoicePath, localObjPath, localOtherPath, localTablePath };
        foreach (string folder in folders)
        {
            // A trailing separator is appended, so ".../Jpgs2/a" does not pass as being inside
            // ".../Jpgs". The ordinal test is case-sensitive.
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (fullPath.StartsWith(fullFolder, StringComparison.Ordinal))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears one bundle from its cache, its keep list, fileList and saveFileList, then saves. Only
    /// the first matching item is removed from each list, so duplicates remain.
    /// </summary>
    public void RemoveDicData(string bundleName, WebAsync.DType dType)
    {
        string fileName = string.Empty;

        switch (dType)
        {
            case WebAsync.DType.Jpg:
                fileName = bundleName + ".jpg";
                JpgDic.Remove(bundleName);
                CatchJpgDic.Remove(bundleName);
                break;
            case WebAsync.DType.Png:
                fileName = bundleName + ".unity3d";
                PngDic.Remove(bundleName);
                CatchPngDic.Remove(bundleName);
                break;
            case WebAsync.DType.Voice:
                fileName = bundleName + ".unity3d";
                VoiceDic.Remove(bundleName);
                CatchVoiceDic.Remove(bundleName);
                break;
            case WebAsync.DType.Obj:
                fileName = bundleName + ".unity3d";
                ObjDic.Remove(bundleName);
                CatchObjDic.Remove(bundleName);
                break;
            // Other bundles share the object cache and keep list, because there is no separate
            // Other cache.
            case WebAsync.DType.Other:
                fileName = bundleName + ".unity3d";
                ObjDic.Remove(bundleName);
                CatchObjDic.Remove(bundleName);
                break;
            case WebAsync.DType.Table:
                fileName = bundleName + ".unity3d";
                TableDic.Remove(bundleName);
                CatchTableDic.Remove(bundleName);
                break;
        }

        // Items are matched by full file name and type, so the name rebuilt above must match the
        // stored NAME exactly.
        if (fileList.Count != 0)
        {
            DownloadItem removeItem = null;

            foreach (DownloadItem item in fileList)
            {
                if (item.NAME == fileName && item.TYPE == dType)
                {
                    removeItem = item;
                    break;
                }
            }

            if (removeItem != null)
            {
                fileList.Remove(removeItem);
            }
        }

        if (saveFileList.Count != 0)
        {
            DownloadItem removeItem = null;
            foreach (DownloadItem item in saveFileList)
            {
                if (item.NAME == fileName && item.TYPE == dType)
                {
                    removeItem = item;
                    break;
                }
            }

            if (removeItem != null)
            {
                saveFileList.Remove(removeItem);
            }
        }

        // Saving merges fileList back into saveFileList. If saveFileList is now empty, nothing is
        // written and the stored string keeps its previous content.
        SavePicsUsePlayerPref();
    }

    /// <summary>
    /// 依檔案類型組出外部檔案資料夾中的 local path
    /// </summary>
    /// <param name="file">檔案名稱</param>
    /// <param name="type">以type來做判斷要讀取的檔案類型</param>
    public string getLocalPath(string file, WebAsync.DType type)
    {
        string filePath = null;

        switch (type)
        {
            case WebAsync.DType.Jpg:
                filePath = "file:///" + localJpgPath + "/" + file;
                break;
            case WebAsync.DType.Png:
                filePath = "file:///" + localPngPath + "/" + file;
                break;
            case WebAsync.DType.Voice:
                filePath = "file:///" + localVoicePath + "/" + file;
                break;
            case WebAsync.DType.Obj:
                filePath = "file:///" + localObjPath + "/" + file;
                break;
            case WebAsync.DType.Other:
                filePath = "file:///" + localOtherPath + "/" + file;
                break;
            case WebAsync.DType.Table:
                filePath = "file:///" + localTablePath + "/" + file;
                break;
        }

        return filePath;
    }

    private void GetPicsUsePlayerPref()
    {
        // Reads {"Items":[{"name":..,"type":..}]}. A missing key or an empty string leaves
        // fileList untouched.
        if (PlayerPrefs.HasKey(ItemsPK))
        {
            string s = PlayerPrefs.GetString(ItemsPK, string.Empty);

            if (s != string.Empty)
            {
                JsonData jd = JsonMapper.ToObject(s);
                JsonData jds = jd["Items"];
                // Only fileList is cleared. saveFileList keeps its earlier entries and receives
                // every item again.
                fileList.Clear();
                if (jds != null)
                {
                    for (int i = 0; i < jds.Count; i++)
                    {
                        string name = jds[i]["name"].ToString();
                        string type = jds[i]["type"].ToString();

                        DownloadItem newItem = new DownloadItem(name, getDType(type));
                        fileList.Add(newItem);
                        saveFileList.Add(newItem);
                        // newItem was just added to fileList, so CheckContainList returns true and
                        // the second add does not run.
                        bool checkAddItem = CheckContainList(newItem, fileList);

                        if (!checkAddItem)
                        {
                            fileList.Add(newItem);
                            saveFileList.Add(newItem);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search that matches on NAME and TYPE together; an empty list returns false.
    /// </summary>
    public bool CheckContainList(DownloadItem check, List<DownloadItem> checkList)
    {
        bool isContain = false;
        foreach (DownloadItem checkItem in checkList)
        {
            if (check.NAME == checkItem.NAME && check.TYPE == checkItem.TYPE)
            {
                isContain = true;
                break;
            }
        }

        return isContain;
    }

    /// <summary>
    /// Parses the type names written by SavePicsUsePlayerPref. "Other" has no branch, so an item
    /// saved as Other reads back as Obj, as does any unknown text.
    /// </summary>
    private WebAsync.DType getDType(string type)
    {
        WebAsync.DType result = WebAsync.DType.Jpg;
        if (type == WebAsync.DType.Jpg.ToString())
        {
            result = WebAsync.DType.Jpg;
        }
        else if (type == WebAsync.DType.Png.ToString())
        {
            result = WebAsync.DType.Png;
        }
        else if (type == WebAsync.DType.Voice.ToString())
        {
            result = WebAsync.DType.Voice;
        }
        else if (type == WebAsync.DType.Table.ToString())
        {
            result = WebAsync.DType.Table;
        }
        else
        {
            result = WebAsync.DType.Obj;
        }

        return result;
    }

    public void SavePicsUsePlayerPref()
    {
        string setList = string.Empty;

        // Adds each fileList item not already in saveFileList, by name and type. saveFileList
        // therefore only grows here.
        foreach (DownloadItem newItem in fileList)
        {
            bool checkAddItem = false;

            foreach (DownloadItem item in saveFileList)
            {
                if (newItem.NAME == item.NAME && newItem.TYPE == item.TYPE)
                {
                    checkAddItem = true;
                    break;
                }
            }

            if (!checkAddItem)
            {
                saveFileList.Add(newItem);
            }
        }

        if (saveFileList != null && saveFileList.Count != 0)
        {
            for (int i = 0; i < saveFileList.Count; i++)
            {
                // Builds the JSON by hand, one object per item with a trailing comma. For example,
                // one item gives {"name":"bg01.jpg", "type":"Jpg"}.
                setList += "{\"name\":\"" + saveFileList[i].NAME + "\", " + "\"type\":\"" + saveFileList[i].TYPE.ToString() + "\"},";
            }

            // Drops the final comma. This is only done when the list is non-empty; otherwise
            // Substring would get a length of -1.
            setList = setList.Substring(0, setList.Length - 1);
            string jsonData = "{\"Items\":[" + setList + "]}";
            PlayerPrefs.SetString(ItemsPK, jsonData);
        }
    }

    private Dictionary<string, DownloadVerItem> GetVersionUsePlayerPref()
    {
        Debug.Log("GetVersionUsePlayerPref");
        // Returns null when the key is missing or the stored string is empty, and an empty map
        // when "Items" is null.
        Dictionary<string, DownloadVerItem> tempVerMap = null;
        if (PlayerPrefs.HasKey(VersionPK))
        {
            string s = PlayerPrefs.GetString(VersionPK, string.Empty);

            if (s != string.Empty)
            {
                JsonData jd = JsonMapper.ToObject(s);
                JsonData jds = jd["Items"];

                tempVerMap = new Dictionary<string, DownloadVerItem>();
                string key = string.Empty;
                int version = 0;
                string md5 = string.Empty;
                if (jds != null)
                {
                    for (int i = 0; i < jds.Count; i++)
                    {
                        key = jds[i]["name"].ToString();
                        // SaveVersionUsePlayerPref writes the version as a quoted string, so it is
                        // read back as text and parsed. A non-numeric value throws.
                        version = int.Parse(jds[i]["version"].ToString());
                        md5 = jds[i]["MD5"].ToString();
                        // The first entry for a name wins; later duplicates are skipped.
                        if (!tempVerMap.ContainsKey(key))
                        {
                            DownloadVerItem newVItem = new DownloadVerItem();
                            newVItem.Name = key;
                            newVItem.Version = version;
                            newVItem.Md5 = md5;
                            tempVerMap.Add(key, newVItem);
                        }
                    }
                }
            }
        }

        return tempVerMap;
    }

    public void SaveVersionUsePlayerPref()
    {
        string setList = string.Empty;
        // Only webMap is saved. If it is empty, the previous stored table stays as it was.
        if(webMap!=null&& webMap.Count!=0)
        {
            foreach (KeyValuePair<string, DownloadVerItem> item in webMap)
            {
                // Each entry looks like {"name":"bg01", "version":"3", "MD5":"..." }, and the
                // final comma is trimmed below.
                setList += "{\"name\":\"" + item.Key + "\", " + "\"version\":\"" + item.Value.Version + "\", " + "\"MD5\":\"" + item.Value.Md5 + "\" },";
            }

            setList = setList.Substring(0, setList.Length - 1);
            string jsonData = "{\"Items\":[" + setList + "]}";
            PlayerPrefs.SetString(VersionPK, jsonData);
        }
        
    }

	/// <summary>
	/// Gets the jpg bundle MD5 table from the web.
	/// </summary>
	/// <returns>The jpg bundle MD5 map.</returns>
	public Dictionary<string,string> getJpgBundleFromWeb(){

        Debug.Log("getJpgBundleFromWeb");

        WebClient client = new WebClient();
        Debug.Log("jpgBundleTableUrl:" + jpgBundleTableUrl);
        string vmText = string.Empty;
        // Download failures are caught and written to Console, which leaves vmText empty. Parsing
        // "" yields one empty line that is skipped, so the result is an empty map.
        try
        {
            vmText = client.DownloadString(jpgBundleTableUrl);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }

        Dictionary<string, string> webVM = ParseJBTText(vmText);
        return webVM;
    }

    public Dictionary<string,DownloadVerItem> getVersionFromWeb(){
		WebClient client = new WebClient();
		
		// Blocks until the table is downloaded; any exception propagates to the caller.
		string vmText =client.DownloadString(bundleTableUrl);

        // The returned dictionary is versionMap itself, because ParseVMText clears and refills
        // that field.
        Dictionary<string ,DownloadVerItem> webVM =ParseVMText(vmText);
        return webVM;
	}

    public Dictionary<string, string> ParseJBTText(string vmText)
    {
        Dictionary<string, string> tempJMD5Map = new Dictionary<string, string>();

        // Each non-empty line must hold a name, a tab and a hash. A trailing "\r" from CRLF text
        // is removed first. A line without a tab, or a name repeated on two lines, throws.
        string[] lines = vmText.Split("\n".ToCharArray());

        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length == 0)
                continue;

            var line = lines[i];

            if (line.EndsWith("\r"))
            {
                line = line.Substring(0, line.Length - 1);
            }

            string[] dataArgs = line.Split("\t".ToCharArray());
          
            tempJMD5Map.Add(dataArgs[0], dataArgs[1]);
        }

        return tempJMD5Map;
    }

    /// <summary>
    /// Expects pairs of lines, "name&lt;TAB&gt;version" followed by that bundle's hash. For
    /// example, "bg01\t3\nHASH\n" gives bg01 with version 3 and hash "HASH", and the empty element
    /// after the last newline is skipped.
    /// </summary>
    public Dictionary<string,DownloadVerItem> ParseVMText(string vmText)
	{
        // Clearing versionMap here discards whatever it held before, including any stored table
        // loaded earlier.
        versionMap.Clear();

		string[] lines = vmText.Split("\n".ToCharArray());
		

		// Stepping by two keeps each name line paired with its hash line. An empty name line skips
		// both lines of its pair.
		for(int i = 0; i<lines.Length; i+=2) {
			if (lines[i].Length == 0)
					continue;

			var line = lines[i];
            // A non-empty name line with no following line throws, because lines[i+1] is out of
            // range.
            var md5 = lines[i+1];

			// Only the name line has its "\r" trimmed; the hash line is stored as read.
			if (line.EndsWith("\r"))
			{
				line = line.Substring(0, line.Length - 1);
			}

			string[] dataArgs = line.Split("\t".ToCharArray());
			DownloadVerItem newItem = new DownloadVerItem();
			newItem.Name =dataArgs[0];
			newItem.Version=int.Parse(dataArgs[1]);
            newItem.Md5 = md5;
			versionMap.Add(dataArgs[0],newItem);
		}
        return versionMap;
	}


	#region image & audio manage
		
	/// <summary>
	/// Callers get the live dictionaries. CatchData replaces these objects, so references held
	/// across releaseDic point to the old, emptied ones.
	/// </summary>
	public Dictionary<string,Texture2D> JpgDic
	{ 
		get { return jpgDic;}
	}

    public Dictionary<string, Texture2D> PngDic {
        get { return pngDic; }
    }

    public Dictionary<string, AudioClip> VoiceDic
    {
        get { return voiceDic; }
    }

    public Dictionary<string, GameObject> ObjDic
    {
        get { return objDic; }
    }

    public Dictionary<string, TextAsset> TableDic
    {
        get { return tableDic; }
    }

    /// <summary>
    /// Recreates the cache if it is null. An existing key is kept, and the new value is ignored
    /// rather than replacing it.
    /// </summary>
    public void addJpgDic(string addKey, Texture2D addValue)
	{
		if (jpgDic == null) {
			jpgDic = new Dictionary<string, Texture2D> ();		
		}
		if (!jpgDic.ContainsKey (addKey)) {
			jpgDic.Add (addKey, addValue);		
		}
    }

    public void addPngDic(string addKey, Texture2D addValue)
    {
        if (pngDic == null)
        {
            pngDic = new Dictionary<string, Texture2D>();
        }
        if (!pngDic.ContainsKey(addKey))
        {
            pngDic.Add(addKey, addValue);
        }

        if (!pngDic.ContainsKey(addKey))
        {
            pngDic.Add(addKey, addValue);
        }
    }

    public void addVoiceDic(string addKey, AudioClip addValue)
    {
        if (voiceDic == null)
        {
            voiceDic = new Dictionary<string, AudioClip>();
        }
        if (!voiceDic.ContainsKey(addKey))
        {
            voiceDic.Add(addKey, addValue);
        }
    }

    public void addObjDic(string addKey, GameObject addValue)
    {
        if (objDic == null)
        {
            objDic = new Dictionary<string, GameObject>();
        }
        if (!objDic.ContainsKey(addKey))
        {
            objDic.Add(addKey, addValue);
        }
    }

    /// <summary>
    /// Same first-value-wins rule as the other add methods, without the null check.
    /// </summary>
    public void addTableDic(string addKey, TextAsset addValue)
    {
        if (!tableDic.ContainsKey(addKey))
        {
            tableDic.Add(addKey, addValue);
        }
    }

	/// <summary>
	/// The keep lists are returned live. CatchData reads them but never changes them.
	/// </summary>
	public List<string> CatchJpgDic{
		get{return catchJpgDic;}
	}

    public List<string> CatchPngDic
    {
        get { return catchPngDic; }
    }

    public List<string> CatchVoiceDic
    {
        get { return catchVoiceDic; }
    }

    public List<string> CatchObjDic
    {
        get { return catchObjDic; }
    }

    public List<string> CatchTableDic
    {
        get { return catchTableDic; }
    }

    /// <summary>
    /// Ignores a name already on the list, so each name appears at most once.
    /// </summary>
    public void addCatchJpgDic(string addKey){
		if (!catchJpgDic.Contains (addKey)) {
			catchJpgDic.Add(addKey);
		}
	}

    public void addCatchPngDic(string addKey)
    {
        if (!catchPngDic.Contains(addKey))
        {
            catchPngDic.Add(addKey);
        }
    }

    public void addCatchVocieDic(string addKey)
    {
        if (!catchVoiceDic.Contains(addKey))
        {
            catchVoiceDic.Add(addKey);
        }
    }

    public void addCatchObjDic(string addKey)
    {
        if (!catchObjDic.Contains(addKey))
        {
            catchObjDic.Add(addKey);
        }
    }

    public void addCatchTableDic(string addKey)
    {
        if (!catchTableDic.Contains(addKey))
        {
            catchTableDic.Add(addKey);
        }
    }

    /// <summary>
    /// Removing a name only stops it being kept at the next releaseDic; the cached asset stays
    /// until then.
    /// </summary>
    public void rmCatchJpgDic(string rmKey)
	{
		if (catchJpgDic.Contains (rmKey)) {
			catchJpgDic.Remove(rmKey);		
		}
    }

    public void rmCatchPngDic(string rmKey)
    {
        if (catchPngDic.Contains(rmKey))
        {
            catchPngDic.Remove(rmKey);
        }
    }

    public void rmCatchVocieDic(string rmKey)
    {
        if (catchVoiceDic.Contains(rmKey))
        {
            catchVoiceDic.Remove(rmKey);
        }
    }

    public void rmCatchObjDic(string rmKey)
    {
        if (catchObjDic.Contains(rmKey))
        {
            catchObjDic.Remove(rmKey);
        }
    }

    /// <summary>
    /// CatchData must drop the unwanted cache references first. Resources.UnloadUnusedAssets can
    /// then free the assets no longer referenced, and the managed garbage is collected after that.
    /// </summary>
    public void releaseDic()
	{
        CatchData();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

    /// <summary>
    /// Rebuilds every cache so it holds only the keys on its keep list. For example, jpgDic {a,b,c}
    /// with catchJpgDic [b,x] becomes {b}; x is skipped because it is not cached. The keep lists
    /// are left as they are.
    /// </summary>
    private void CatchData()
    {
        Dictionary<string, Texture2D> catchJpgData = new Dictionary<string, Texture2D>();
        if (catchJpgDic.Count != 0)
        {
            foreach (string key in catchJpgDic)
            {
                if (jpgDic.Count != 0 && jpgDic.ContainsKey(key))
                {
                    Texture2D value = null;
                    if (jpgDic.TryGetValue(key, out value))
                    {
                        catchJpgData.Add(key, value);
                    }
                }
            }
        }

        Dictionary<string, Texture2D> catchPngData = new Dictionary<string, Texture2D>();
        if (catchPngDic.Count != 0)
        {
            foreach (string key in catchPngDic)
            {
                if (pngDic.Count != 0 && pngDic.ContainsKey(key))
                {
                    Texture2D value = null;
                    if (pngDic.TryGetValue(key, out value))
                    {
                        catchPngData.Add(key, value);
                    }
                }
            }
        }

        Dictionary<string, AudioClip> catchVoiceData = new Dictionary<string, AudioClip>();
        if (catchVoiceDic.Count != 0)
        {
            foreach (string key in catchVoiceDic)
            {
                if (voiceDic.Count != 0 && voiceDic.ContainsKey(key))
                {
                    AudioClip value = null;
                    if (voiceDic.TryGetValue(key, out value))
                    {
                        catchVoiceData.Add(key, value);
                    }
                }
            }
        }

        Dictionary<string, GameObject> catchObjData = new Dictionary<string, GameObject>();
        if (catchObjDic.Count != 0)
        {
            foreach (string key in catchObjDic)
            {
                if (objDic.Count != 0 && objDic.ContainsKey(key))
                {
                    GameObject value = null;
                    if (objDic.TryGetValue(key, out value))
                    {
                        catchObjData.Add(key, value);
                    }
                }
            }
        }

        Dictionary<string, TextAsset> catchTableData = new Dictionary<string, TextAsset>();
        if (catchTableDic.Count != 0)
        {
            foreach (string key in catchTableDic)
            {
                if (tableDic.Count != 0 && tableDic.ContainsKey(key))
                {
                    TextAsset value = null;
                    if (tableDic.TryGetValue(key, out value))
                    {
                        catchTableData.Add(key, value);
                    }
                }
            }
        }

        // The old dictionaries are cleared before being replaced, so anything still holding them
        // sees them empty.
        if (JpgDic != null)
        {
            jpgDic.Clear();
            jpgDic = null;
        }

        if (pngDic != null)
        {
            pngDic.Clear();
            pngDic = null;
        }

        if (voiceDic != null)
        {
            voiceDic.Clear();
            voiceDic = null;
        }

        if (objDic != null)
        {
            objDic.Clear();
            objDic = null;
        }

        if (tableDic != null)
        {
            tableDic.Clear();
            tableDic = null;
        }

        // The null check is always true after the block above, so each cache is recreated from its
        // saved entries.
        if (jpgDic == null)
        {
            jpgDic = new Dictionary<string, Texture2D>();
            foreach (KeyValuePair<string, Texture2D> item in catchJpgData)
            {
                jpgDic.Add(item.Key, item.Value);
            }
            catchJpgData.Clear();
            catchJpgData = null;
        }

        if (pngDic == null)
        {
            pngDic = new Dictionary<string, Texture2D>();
            foreach (KeyValuePair<string, Texture2D> item in catchPngData)
            {
                pngDic.Add(item.Key, item.Value);
            }
            catchPngData.Clear();
            catchPngData = null;
        }

        if (voiceDic == null)
        {
            voiceDic = new Dictionary<string, AudioClip>();
            foreach (KeyValuePair<string, AudioClip> item in catchVoiceData)
            {
                voiceDic.Add(item.Key, item.Value);
            }
            catchVoiceData.Clear();
            catchVoiceData = null;
        }

        if (objDic == null)
        {
            objDic = new Dictionary<string, GameObject>();
            foreach (KeyValuePair<string, GameObject> item in catchObjData)
            {
                objDic.Add(item.Key, item.Value);
            }
            catchObjData.Clear();
            catchObjData = null;
        }

        if (tableDic == null)
        {
            tableDic = new Dictionary<string, TextAsset>();
            foreach (KeyValuePair<string, TextAsset> item in catchTableData)
            {
                tableDic.Add(item.Key, item.Value);
            }
            catchTableData.Clear();
            catchTableData = null;
        }
    }
	#endregion

    #region 管理遊戲頁面所需檔案下載

    /// <summary>
    /// The setter accepts any value, including null, which ClearPageDL() checks for.
    /// </summary>
    public Dictionary<string, List<string>> DLPageDic
    {
        get { return downloadPageDic; }
        set { downloadPageDic = value; }
    }

    /// <summary>
    /// Returns false only when the page is present with a non-empty list. An unknown page, a null
    /// list or an empty list all count as complete.
    /// </summary>
    public bool GetPageDLComplete(string pageName)
    {
        bool result = false;
        if (DLPageDic.ContainsKey(pageName))
        {
            List<string> itemList = null;
            if (DLPageDic.TryGetValue(pageName, out itemList))
            {
                if (itemList == null)
                {
                    result = true;
                }
                else if (itemList.Count == 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = true;
            }
        }
        else
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns true only when the page was present and removed.
    /// </summary>
    public bool ClearPageDL(string pageName)
    {
        bool result = false;
        if (DLPageDic != null)
        {
            if (DLPageDic.ContainsKey(pageName))
            {
                if (DLPageDic.Remove(pageName))
                {
                    result = true;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Replaces the map with a new empty one and returns true. It returns false only when the map
    /// had been set to null, in which case it stays null.
    /// </summary>
    public bool ClearPageDL()
    {
        bool result = false;
        if (DLPageDic != null)
        {
            DLPageDic.Clear();
            DLPageDic = null;
            DLPageDic = new Dictionary<string, List<string>>();
            result = true;
        }

        return result;
    }

    #endregion

}
