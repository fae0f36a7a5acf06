/*
 * Downloads game assets (JPG images, PNG textures, voice clips, objects, tables and other files)
 * through WebAsync. Each finished file is then loaded from its local path into the shared caches
 * of DownLoadManager, and images are applied to UITexture targets along the way. The download
 * methods build a WebAsync per file and start the RunStart coroutine. RunStart waits a fixed
 * delay, runs the download and on success hands off to a type-specific loader that fills the
 * matching dictionary, keyed by the part of the name before the first dot. Results are counted
 * through CheckRunEnd against listCount, so OnListComplete fires once a whole list has reported. A
 * separate batch mode fetches one file at a time, starting the next file from the per-file
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// Scene component reached through the static Instance; Start sets that reference and keeps the
/// object alive across scene loads.
/// </summary>
public class DownloadAgent : MonoBehaviour {
	public DownloadAgent() {}
	
	// 實作委派函式簽名給delegate
	public delegate void CompleteCallBack(string fileName);
	/// <summary>
	/// Receives either a download or load error text, or the file name when a load step fails,
	/// depending on the path that failed.
	/// </summary>
	public delegate void ErrorCallBack(string msg);
	/// <summary>
	/// Takes no arguments; it is the type of both the per-list OnListComplete and the batch
	/// BatchListComplete.
	/// </summary>
	public delegate void ListComplete();
	
	/// <summary>
	/// Scratch list shared by the download entry points: each one clears it and adds one name
	/// before starting RunStart, whose loop reads its count, so it normally holds a single name.
	/// </summary>
	public List<string> DownloadList = new List<string>();
	public List<UITexture> textureList = new List<UITexture>();
	
	/// <summary>
	/// Holds the name of the latest texture or single download, after CheckFile in most paths; the
	/// cached-texture branch of DownloadWithTexture cuts it at the first dot to report completion.
	/// </summary>
	public string DownloadFile = string.Empty;
	
	private CompleteCallBack BatchComplete;
	private ErrorCallBack BatchError;
	
	/// <summary>
	/// Set by the seven-argument DownloadWithTexture and kept for later loads until replaced; the
	/// JPG and PNG loaders and the cached-texture branch call it with each texture they apply.
	/// </summary>
	public Action<Texture2D> OnTalkFunc = null;
	/// <summary>
	/// Fired by CheckRunEnd when finishCount reaches listCount; replaced by each DownloadWithList
	/// or DownloadWithUrl call.
	/// </summary>
	public ListComplete OnListComplete;
	/// <summary>
	/// Set by DownloadWithListUseBatch and fired from OnBatchComplete or OnBatchError once the
	/// index passes the last file.
	/// </summary>
	public ListComplete BatchListComplete;
	
	/// <summary>
	/// State of the current batch: names, optional targets, type, page, the index being fetched and
	/// the file count. A new batch, or the textured DownloadWithList, overwrites these fields.
	/// </summary>
	private List<string> BatchSendList = new List<string>();
	private List<UITexture> BatchSendTexList = new List<UITexture>();
	private int BatchListCount = 0;
	private int BatchDownloadIndex = 0;
	private WebAsync.DType BatchType = WebAsync.DType.Jpg;
	private string BatchPageName = string.Empty;
	/// <summary>
	/// One waiting indicator per target in order, with null where a target was null; it stays empty
	/// for non-image types or when no targets were given.
	/// </summary>
	private List<GameObject> BatchUIWaitList = new List<GameObject>();
	/// <summary>
	/// While true, RunStart does not create its own waiting indicator, because the batch already
	/// made one for each target.
	/// </summary>
	private bool doBatch = false;
	
	/// <summary>
	/// Set by the first agent whose Start runs, so Instance is null until then.
	/// </summary>
	private static DownloadAgent mInstance;
	public static DownloadAgent Instance {
		get {
			return mInstance;
		}
	}
	
	/// <summary>
	/// listCount and finishCount drive CheckRunEnd: the list entry points set listCount to the list
	/// size and reset finishCount to zero, and each finished file adds one.
	/// </summary>
	private int listCount = 0;
	public int finishCount = 0;
	
	/// <summary>
	/// Set by the single-file Download and cleared whenever RunStart destroys a waiting indicator.
	/// </summary>
	private bool useLoadUI = false;
	
	public GameObject GetObj;
	/// <summary>
	/// Shared by every JPG loader coroutine; it holds the texture read by the most recent JPG
	/// request.
	/// </summary>
	private Texture texture;
	
	void Awake() {}
	
	
	/// <summary>
	/// Clears the per-type path lists and claims the singleton only when none is set, so a second
	/// agent keeps running but cannot be reached through Instance.
	/// </summary>
	void Start () 
	{
		// 先重置
		JpgList.Clear();
		PngList.Clear();
		VoiceList.Clear();
		ObjList.Clear();
		OtherList.Clear();
		
        if (mInstance == null)
        {
            mInstance = this;
            DontDestroyOnLoad (gameObject);
        }
	}
	
	/// <summary>
	/// 使用批次下載單一物件
	/// </summary>
	public void DownloadWithListUseBatch(List<string> sendList, List<UITexture> sendTexList, ListComplete onListComplete, WebAsync.DType senderType, string pageName )
	{
		// A null or empty list returns before any field changes, so an earlier BatchListComplete
		// stays in place.
		if(sendList == null) { return; }
		if(sendList.Count == 0) { return; }
        
		BatchListComplete = onListComplete;
		
		// sendTexList may be null; when it is given it needs at least as many entries as sendList,
		// because BatchDownload indexes it by BatchDownloadIndex.
		if(sendList.Count != 0) {
			BatchDownloadIndex = 0;
			BatchListCount = sendList.Count;
			BatchSendList = sendList;
			BatchSendTexList = sendTexList;
			BatchType = senderType;
			BatchPageName = pageName;
			doBatch = true;
			// Indicators are created up front for every image target, so BatchUIWaitList lines up
			// index for index with sendTexList and each entry is removed as its file finishes.
			BatchUIWaitList.Clear();
			
			if(sendTexList != null) {
				foreach(UITexture tex in sendTexList) {
					GameObject obj = null;
					if(BatchType == WebAsync.DType.Jpg || BatchType == WebAsync.DType.Png) {
						if(tex != null) {
							obj = CUIManager.Instance.UIWaiting(tex.transform, "Loading", 1);
						}
						BatchUIWaitList.Add(obj);
					}
				}
			}
			
			// Starts the chain at index 0; each following file is started from OnBatchComplete or
			// OnBatchError.
			CheckBatchDownload();
		}
	}
	
	/// <summary>
	/// Skips the network for a file that is already cached. The name after CheckFile is cut at the
	/// first dot and looked up in the dictionary for BatchType; for example "icon" with Png becomes
	/// "icon.unity3d" and is checked as "icon" in PngDic. Other and Obj both look in ObjDic.
	/// </summary>
	void CheckBatchDownload() {
		string NewName = CheckFile(BatchSendList[BatchDownloadIndex], BatchType);
		string[] nameSplit = NewName.Split(new char[]{'.'});
		string checkName = nameSplit[0];
		bool hasLoad = false;
		
		switch(BatchType) {
		case WebAsync.DType.Jpg:
			if(DownLoadManager.Instance.JpgDic.ContainsKey(checkName)) {
				hasLoad = true;
			}
			break;
		case WebAsync.DType.Png:
			if(DownLoadManager.Instance.PngDic.ContainsKey(checkName)) {
				hasLoad = true;
			}
			break;
		case WebAsync.DType.Voice:
			if(DownLoadManager.Instance.VoiceDic.ContainsKey(checkName)) {
				hasLoad = true;
			}
			break;
		case WebAsync.DType.Table:
			if(DownLoadManager.Instance.TableDic.ContainsKey(checkName)) {
				hasLoad = true;
			}
			break;
		case WebAsync.DType.Other:
			if(DownLoadManager.Instance.ObjDic.ContainsKey(checkName)) {
				hasLoad = true;
			}
			break;
		case WebAsync.DType.Obj:
			if(DownLoadManager.Instance.ObjDic.ContainsKey(checkName)) {
				hasLoad = true;
			}
			break;
		}
		
		// On a hit no RunStart runs for this file, so its indicator is destroyed here and the
		// chain advances directly.
		if(hasLoad) {
			if(BatchDownloadIndex < BatchUIWaitList.Count && BatchUIWaitList[BatchDownloadIndex] != null) {
				GameObject.Destroy(BatchUIWaitList[BatchDownloadIndex]);
			}
			OnBatchComplete(checkName);
		} else {
			BatchDownload();
		}
	}
	
	/// <summary>
	/// Starts one RunStart for the current index with a 0.20 s delay. Its result comes back through
	/// OnBatchComplete or OnBatchError, which is what keeps the downloads one at a time.
	/// </summary>
	void BatchDownload() {
		string NewName = CheckFile(BatchSendList[BatchDownloadIndex], BatchType);
		DownloadList.Clear();
		DownloadList.Add(NewName);
			
		List<UITexture> conTexList = new List<UITexture>();
		UITexture conTex = null;
			
		// Without targets, RunStart gets a null target list and the WebAsync gets a null texture.
		if(BatchSendTexList != null) {
			conTex = BatchSendTexList[BatchDownloadIndex];
			conTexList.Add(conTex);
		} else {
			conTexList = null;
		}
			
		WebAsync newWebAsync = new WebAsync();
		newWebAsync.fileName = NewName;
		newWebAsync.texture = conTex;
		newWebAsync.webType = BatchType;
		newWebAsync.pageName = BatchPageName;
		newWebAsync.OnFinish = new WebAsync.finishCallback(WebAsyncFinish);
		newWebAsync.OnError = new WebAsync.errorCallback(WebAsyncError);
			
		// An empty BatchUIWaitList means no indicators were made (no targets, or a non-image
		// type), so the index is not read.
		if(BatchUIWaitList.Count != 0) {
			newWebAsync.uiWaiting = BatchUIWaitList[BatchDownloadIndex];
		} else {
			newWebAsync.uiWaiting = null;
		}
			
		StartCoroutine(RunStart(0.20f, DownloadList, conTexList, BatchType, BatchPageName, newWebAsync, 
			new CompleteCallBack(OnBatchComplete), new ErrorCallBack(OnBatchError)));
	}
	
	/// <summary>
	/// Advances the index and runs the cache check for the next file. After the last index it
	/// clears doBatch and fires BatchListComplete, but only when that callback is set. For example,
	/// with 3 files, the call that moves the index to 3 ends the batch.
	/// </summary>
	private void OnBatchComplete(string fileName) {
		BatchDownloadIndex += 1;
		if(BatchDownloadIndex < BatchListCount) {
			CheckBatchDownload();
		}	
		else { 
			if(BatchListComplete != null) { 
				doBatch = false;
				BatchListComplete(); 
			}	
		}
	}
	
	/// <summary>
	/// After an error the next file goes straight to BatchDownload, without the cache check that
	/// CheckBatchDownload makes.
	/// </summary>
	private void OnBatchError(string msg) {
		BatchDownloadIndex += 1;
		if(BatchDownloadIndex < BatchListCount) {
			BatchDownload();
		} else { 
			if(BatchListComplete != null) { 
				doBatch = false;				
				BatchListComplete(); 
			}
		}
	}
	
	/// <summary>
	/// The download with multiple list.
	/// </summary>
	/// <param name='sendList'>
	/// Send list.
	/// </param>
	/// <param name='sendTexList'>
	/// Send tex list.
	/// </param>
	/// <param name='onComplete'>
	/// On complete.檔案完成一個回呼一次
	/// </param>
	/// <param name='onError'>
	/// On error.
	/// </param>
	/// <param name='onListComplete'>
	/// On list complete.清單上的檔案全部結束後回呼一次
	/// </param>
	public void DownloadWithList(List<string> sendList, List<UITexture> sendTexList, 
			CompleteCallBack onComplete, ErrorCallBack onError, ListComplete onListComplete, WebAsync.DType senderType, string pageName)
	{
		// Null or empty inputs return before any field changes.
		if(sendList == null) { return; }
		if(sendList.Count == 0) { return; }
		if(sendTexList == null) { return ;}
		if(sendTexList.Count == 0) { return; }
		
		CompleteCallBack OnComplete = onComplete;
		ErrorCallBack OnError = onError;
		// Kept in a field because CheckRunEnd, not the per-file callbacks, decides when the list
		// is done.
		OnListComplete = onListComplete;
		
		// When the two lists differ in length, nothing is downloaded, but OnListComplete has
		// already been replaced.
		if(sendList.Count == sendTexList.Count) {
			string fileName = string.Empty;
			listCount = sendList.Count;
			finishCount = 0;
			
			// 為批次下載作準備用的變數初始化
			BatchSendList = sendList;
			BatchSendTexList = sendTexList;
			BatchType = senderType;
			BatchPageName = pageName;
			
			// All files start at once, each in its own RunStart with a 1.00 s delay; results can
			// arrive in any order, and each one counts toward listCount through CheckRunEnd.
			for(int i = 0; i < sendList.Count; i++) {
				fileName = CheckFile(sendList[i], senderType);
				// DownloadList is shared by every coroutine started here; RunStart downloads
				// webAsync.fileName, so the list only sets how many times its loop runs.
				DownloadList.Clear();
				DownloadList.Add(fileName);
				
				UITexture conTex = sendTexList[i];
				List<UITexture> conTexList = new List<UITexture>();
				conTexList.Add(conTex);
				
				WebAsync newWebAsync = new WebAsync();
				newWebAsync.fileName = fileName;
				newWebAsync.texture = conTex;
				newWebAsync.webType = senderType;
				newWebAsync.pageName = pageName;
				newWebAsync.OnFinish = new WebAsync.finishCallback(WebAsyncFinish);
				newWebAsync.OnError = new WebAsync.errorCallback(WebAsyncError);
				
				StartCoroutine(RunStart(1.00f, DownloadList, conTexList, senderType, pageName, newWebAsync, OnComplete, OnError));
			}		
		}
	}
	/// <summary>
	/// The download with multire Slist
	/// </summary>
	/// <param name='sendList'>
	/// Send list.
	/// </param>
	/// <param name='onComplete'>
	/// On complete.檔案完成一個回呼一次
	/// </param>
	/// <param name='onError'>
	/// On error.
	/// </param>
	/// <param name='onListComplete'>
	/// On list complete.清單上的檔案全部結束後回呼一次
	/// </param>
	public void DownloadWithList(List<string> sendList, CompleteCallBack onComplete, ErrorCallBack onError, ListComplete onListComplete, WebAsync.DType senderType, string pageName)
	{
		if(sendList == null) { return; }
		if(sendList.Count == 0) { return; }
		
		CompleteCallBack OnComplete = onComplete;
		ErrorCallBack OnError = onError;
		OnListComplete = onListComplete;
		
		bool useShared = false;
		// Starts as an empty dictionary for other types and is read only when useShared is true.
		Dictionary<string, AudioClip> useDic = new Dictionary<string, AudioClip>();
		
		// Only Voice uses the cache here; every other type always downloads.
		switch(senderType) {
		case WebAsync.DType.Voice:
			useShared = true;
			useDic = DownLoadManager.Instance.VoiceDic;
			break;
		}
		
		string fileName = string.Empty;
		listCount = sendList.Count;
		finishCount = 0;
		
		for(int i = 0; i < sendList.Count; i++) {
			fileName = CheckFile(sendList[i], senderType);
			DownloadList.Clear();
			DownloadList.Add(fileName);
			
			// These types have no target, so the one-element list holds null and RunStart's loop
			// can still index it.
			UITexture conTex = null;
			List<UITexture> conTexList = new List<UITexture>();
			conTexList.Add(conTex);
			
			if(useShared) {
				// The lookup uses the name as given, while the voice loader stores clips under the
				// name before the first dot. A name with an extension therefore misses here,
				// downloads, and is then answered by the loader's own cache check.
				if(!useDic.ContainsKey(sendList[i])) {
					WebAsync newWebAsync = new WebAsync();
					newWebAsync.fileName = fileName;
					newWebAsync.texture = conTex;
					newWebAsync.webType = senderType;
					newWebAsync.pageName = pageName;
					newWebAsync.OnFinish = new WebAsync.finishCallback(WebAsyncFinish);
					newWebAsync.OnError = new WebAsync.errorCallback(WebAsyncError);
					
					StartCoroutine(RunStart(1.00f, DownloadList, conTexList, senderType, pageName, newWebAsync, OnComplete, OnError));
				} else {
					// A cache hit reports the name exactly as passed and counts toward the list at
					// once.
					if(OnComplete!= null) { OnComplete(sendList[i]); }
					CheckRunEnd();
				}
			} else {
				WebAsync newWebAsync = new WebAsync();
				newWebAsync.fileName = fileName;
				newWebAsync.texture = conTex;
				newWebAsync.webType = senderType;
				newWebAsync.pageName = pageName;
				newWebAsync.OnFinish = new WebAsync.finishCallback(WebAsyncFinish);
				newWebAsync.OnError = new WebAsync.errorCallback(WebAsyncError);
				
				StartCoroutine(RunStart(1.00f, DownloadList, conTexList, senderType, pageName, newWebAsync, OnComplete,OnError));
			}
		}
	}

	/// <summary>
	/// 提供網址的時候使用的Web下載物件
	/// </summary>
	/// <param name='url'>
	/// 存到本機路徑裡的子網址
	/// </param>
	/// <param name='sendList'>
	/// 檔案名稱
	/// </param>
	/// <param name='onComplete'>
	/// 完成回呼
	/// </param>
	/// <param name='onError'>
	/// 失敗回呼方式
	/// </param>
	/// <param name='onListComplete'>
	/// 全部下載結束回呼方式
	/// </param>
	/// <param name='senderType'>
	/// 資料類型
	/// </param>
	public void DownloadWithUrl(string url, List<string> sendList, CompleteCallBack onComplete, ErrorCallBack onError, ListComplete onListComplete, WebAsync.DType senderType)
	{
		if(sendList == null) { return; }
		if(sendList.Count == 0) { return; }
		// A non-empty url replaces the static DownLoadManager.otherWebUrl, which stays set for
		// later requests.
		if(url.Length != 0) { DownLoadManager.otherWebUrl = url; }
		
		CompleteCallBack OnComplete = onComplete;
		ErrorCallBack OnError = onError;
		OnListComplete = onListComplete;
		
		// Every file here is registered under the page name "Url" when RemoveDLpageDic later
		// clears it.
		string pageName = "Url";
		string fileName = string.Empty;
		listCount = sendList.Count;
		finishCount = 0;
		for(int i = 0; i < sendList.Count; i++) {
			fileName = CheckFile(sendList[i], senderType);
			DownloadList.Clear();
			DownloadList.Add(fileName);
			
			UITexture conTex = null;
			List<UITexture> conTexList = new List<UITexture>();
			conTexList.Add(conTex);
			
			WebAsync newWebAsync = new WebAsync();
			newWebAsync.fileName = fileName;
			newWebAsync.texture = conTex;
			newWebAsync.webType = senderType;
			newWebAsync.pageName = pageName;
			newWebAsync.OnFinish = new WebAsync.finishCallback(WebAsyncFinish);
			newWebAsync.OnError = new WebAsync.errorCallback(WebAsyncError);
			// These downloads start together, each after a 0.75 s delay.
			StartCoroutine(RunStart(0.75f, DownloadList, conTexList, senderType, pageName, newWebAsync, OnComplete, OnError));
		}
	}
	
	/// <summary>
	/// The download.跑UI loading的目錄必須玩家下載
	/// </summary>
	/// <param name='fileName'>
	/// File name.
	/// </param>
	/// <param name='onComplete'>
	/// On complete.
	/// </param>
	/// <param name='onError'>
	/// On error.
	/// </param>
	public void Download(string fileName, CompleteCallBack onComplete, ErrorCallBack onError, WebAsync.DType senderType, string pageName)
	{
		// This method does not touch listCount or finishCount, so the loader's CheckRunEnd call
		// adds to the counts of the latest list.
		if(fileName == null) { return; }
		if(fileName.Length == 0) { return; }
		
		DownloadList.Clear();
		DownloadList.Add(CheckFile(fileName, senderType));
		
		CompleteCallBack OnComplete = onComplete;
		ErrorCallBack OnError = onError;
		
		// The target is this agent's own UITexture, null when the object has none; in that case
		// RunStart shows no indicator.
		UITexture conTex = gameObject.GetComponent<UITexture>();
		List<UITexture> conTexList = new List<UITexture>();
		conTexList.Add(conTex);
		
		string tempfileName = CheckFile(fileName, senderType);
		DownloadFile = tempfileName;
		
		WebAsync newWebAsync = new WebAsync();
		newWebAsync.fileName = tempfileName;
		newWebAsync.texture = conTex;
		newWebAsync.webType = senderType;
		newWebAsync.pageName = pageName;
		newWebAsync.OnFinish = new WebAsync.finishCallback(WebAsyncFinish);
		newWebAsync.OnError = new WebAsync.errorCallback(WebAsyncError);
		
		useLoadUI = true;
		
		// Single downloads start without a delay.
		StartCoroutine(RunStart(0.0f, DownloadList, conTexList, senderType, pageName, newWebAsync, OnComplete, OnError));
	}
	/// <summary>
	/// 提供網址的時候使用的Web下載物件
	/// </summary>
	/// <param name='url'>
	/// 存到本機路徑裡的子網址
	/// </param>
	/// <param name='fileName'>
	/// 檔案名稱
	/// </param>
	/// <param name='onComplete'>
	/// 完成回呼
	/// </param>
	/// <param name='onError'>
	/// 失敗回呼方式
	/// </param>
	/// <param name='senderType'>
	/// 資料類型
	/// </param>
	public void Download(string url, string fileName, CompleteCallBack onComplete, ErrorCallBack onError, WebAsync.DType senderType)
	{
		if(fileName == null) { return; }
		if(fileName.Length == 0) { return; }
		// As in DownloadWithUrl, a non-empty url replaces DownLoadManager.otherWebUrl for this and
		// later requests.
		if(url.Length != 0) { DownLoadManager.otherWebUrl = url; }
		
		DownloadList.Clear();
		DownloadList.Add(CheckFile(fileName, senderType));
		
		CompleteCallBack OnComplete = onComplete;
		ErrorCallBack OnError = onError;
		
		UITexture conTex = null;
		List<UITexture> conTexList = new List<UITexture>();
		conTexList.Add(conTex);
		
		string pageName = "Url";
		
		string tempfileName = CheckFile(fileName, senderType);
		DownloadFile = tempfileName;
		
		WebAsync newWebAsync = new WebAsync();
		newWebAsync.fileName = tempfileName;
		newWebAsync.texture = conTex;
		newWebAsync.webType = senderType;
		newWebAsync.pageName = pageName;
		newWebAsync.OnFinish = new WebAsync.finishCallback(WebAsyncFinish);
		newWebAsync.OnError = new WebAsync.errorCallback(WebAsyncError);
		StartCoroutine(RunStart(0.0f, DownloadList, conTexList, senderType, pageName, newWebAsync, OnComplete, OnError));
	}
	
	/// <summary>
	/// Deletes the local copy first, so the following download fetches the file again instead of
	/// reusing the old one; the call then goes through Instance, which may be a different agent
	/// from this one.
	/// </summary>
	public void ReDownload(UITexture sender, string bundleName,
	                     CompleteCallBack onComplete, ErrorCallBack onError, WebAsync.DType senderType, string pageName)
	{
		if(bundleName == null) { return; }
		
		DownLoadManager.Instance.DeleteLocalFile(bundleName, senderType);
		
		DownloadAgent.Instance.DownloadWithTexture(sender, bundleName, onComplete, onError, senderType, pageName);
	}
	
	/// <summary>
	/// The download.跑UI loading的目錄必須玩家下載
	/// </summary>
	/// <param name='fileName'>
	/// File name.
	/// </param>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='onComplete'>
	/// On complete.
	/// </param>
	/// <param name='onError'>
	/// On error.
	/// </param>
	/// <param name='onTalkFunc'>
	/// On talk func.
	/// </param>
	public void DownloadWithTexture(UITexture sender, string fileName,
		CompleteCallBack onComplete, ErrorCallBack onError, Action<Texture2D> onTalkFunc, WebAsync.DType senderType, string pageName)
	{
		// OnTalkFunc is assigned before the null check, so it is replaced even when nothing is
		// downloaded.
		OnTalkFunc = onTalkFunc;
		if(fileName == null) { return; }
		DownloadWithTexture(sender, fileName, onComplete, onError, senderType, pageName);
	}
	/// <summary>
	/// The download.跑UI loading的目錄必須玩家下載
	/// </summary>
	/// <param name='fileName'>
	/// File name.
	/// </param>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='onComplete'>
	/// On complete.
	/// </param>
	/// <param name='onError'>
	/// On error.
	/// </param>
	public void DownloadWithTexture(UITexture sender, string fileName,
		CompleteCallBack onComplete, ErrorCallBack onError, WebAsync.DType senderType, string pageName)
	{
		// Only Jpg and Png are handled; any other type returns without a download, callback or
		// count.
		DownloadFile = fileName;
		if(fileName == null) { return; }
		if(fileName.Length == 0) { return; }
		
		bool useShared = false;
		Dictionary<string, Texture2D> useDic = new Dictionary<string, Texture2D>();
		
		switch(senderType) {
		case WebAsync.DType.Jpg:
			useShared = true;
			useDic = DownLoadManager.Instance.JpgDic;
			break;
		case WebAsync.DType.Png:
			useShared = true;
			useDic = DownLoadManager.Instance.PngDic;
			break;
		}
		
		CompleteCallBack OnComplete = onComplete;
		ErrorCallBack OnError = onError;
		
		if(useShared) {
			DownloadList.Clear();
			DownloadList.Add(CheckFile(fileName, senderType));
			
			UITexture conTex = sender;
			List<UITexture> conTexList = new List<UITexture>();
			conTexList.Add(conTex);
			
			string tempfileName = CheckFile(fileName, senderType);
			DownloadFile = tempfileName;
			
			// The cache check uses fileName as passed, while the loaders store entries under the
			// name before the first dot. A name with an extension misses here and is answered by
			// the loader's cache check after the download.
			if(!useDic.ContainsKey(fileName)) {
				WebAsync newWebAsync = new WebAsync();
				newWebAsync.fileName = tempfileName;
				newWebAsync.texture = conTex;
				newWebAsync.webType = senderType;
				newWebAsync.pageName = pageName;
				newWebAsync.OnFinish = new WebAsync.finishCallback(WebAsyncFinish);
				newWebAsync.OnError = new WebAsync.errorCallback(WebAsyncError);
				StartCoroutine(RunStart(0.75f, DownloadList, conTexList, senderType, pageName, newWebAsync, OnComplete, OnError));
			} else {
				// A cache hit reports only when both the stored texture and the target are
				// non-null; otherwise no callback and no count happen.
				Texture2D getTex = null;
				if(useDic.TryGetValue(fileName, out getTex)) {
					if(getTex != null) {
						if(conTex != null) {
							conTex.mainTexture = getTex;
							if(OnComplete != null) { OnComplete(DownloadFile.Split(new char[]{'.'})[0]); }
							if(OnTalkFunc != null) { OnTalkFunc(getTex); }
							CheckRunEnd();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Adds an extension only when the name has no dot at all. "hero" becomes "hero.jpg" for Jpg
	/// and "hero.unity3d" for every other listed type, while "hero.png" is returned unchanged.
	/// </summary>
	private string CheckFile(string fileName, WebAsync.DType senderType) {
		string NewName = fileName;
		
		if(fileName.LastIndexOf('.') == -1)
		{
			switch(senderType) {
			case WebAsync.DType.Jpg:
				NewName = fileName + ".jpg";
				break;
			case WebAsync.DType.Png:
			case WebAsync.DType.Voice:
            case WebAsync.DType.Obj:
			case WebAsync.DType.Other:
            case WebAsync.DType.Table:
				NewName = fileName + ".unity3d";
				break;
			}
		}
		return NewName;
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Drives one download and its load step. It shows a waiting indicator for image targets unless
	/// a batch made one, waits wt seconds, starts webAsync.DownloadFile and polls isFinish. On
	/// success it hands the local path to the loader for webType, records the path in that type's
	/// list and saves through SavePicsUsePlayerPref. On failure it reports errorMsg and counts the
	/// file. Either way the file leaves the page's pending list and indicators are destroyed.
	/// </summary>
	IEnumerator RunStart(float wt, List<string> ItemList, List<UITexture> uiTexlist, WebAsync.DType sendType, string pageName, WebAsync webAsync ,CompleteCallBack OnComplete, ErrorCallBack OnError ) {
		GameObject uiWaiting = null;
		
		if(!doBatch) {
			if(webAsync.webType == WebAsync.DType.Jpg || webAsync.webType == WebAsync.DType.Png) {
				if(webAsync.texture != null) {
					if(uiWaiting == null) {
						uiWaiting = CUIManager.Instance.UIWaiting(webAsync.texture.transform, "Loading", 1);
						webAsync.uiWaiting = uiWaiting;
					}
				}
			}
		}
		
		yield return new WaitForSeconds(wt);
		
		// Loops once per entry in ItemList, which callers keep at one, and downloads
		// webAsync.fileName rather than the list entry.
		for(int i = 0; i < ItemList.Count; i++) {
			string itemName = ItemList[i];
			UITexture texture = null;
			if(uiTexlist != null) {
				texture = uiTexlist[i];
			}
			StartCoroutine(webAsync.DownloadFile(webAsync.fileName));
			
			// yield return null resumes the next frame, so isFinish is checked once per frame.
			while(!webAsync.isFinish) {
				yield return null;
			}
			
			if(webAsync.isFinish) {
				if(webAsync.isComplete) {
					// The loaders read the local copy written by the download, not the server
					// copy.
					string url = DownLoadManager.Instance.getLocalPath(webAsync.fileName, webAsync.webType);
					switch(webAsync.webType) {
					case WebAsync.DType.Jpg:
						StartCoroutine(WaitForRequestWithTextureForJpg(webAsync.fileName, DownLoadManager.localJpgPath + "/" + webAsync.fileName, url, webAsync.texture, webAsync.pageName, OnComplete, OnError));
						// Each path list records a path only once, however many times the file is
						// downloaded.
						if(!JpgList.Contains(url)){ JpgList.Add(url); }
						break;
					case WebAsync.DType.Png:
						StartCoroutine(WaitForRequestWithUnity3dForPng(webAsync.fileName, DownLoadManager.localPngPath + "/" + webAsync.fileName, url, webAsync.texture, webAsync.pageName, OnComplete, OnError));
						if(!PngList.Contains(url)){ PngList.Add(url); }
						break;
					case WebAsync.DType.Voice:
						StartCoroutine(WaitForRequestWithVoice(webAsync.fileName, DownLoadManager.localVoicePath + "/" + webAsync.fileName, url, webAsync.pageName, OnComplete, OnError ));
						if(!VoiceList.Contains(url)){ VoiceList.Add(url); }
						break;
					case WebAsync.DType.Obj:
						StartCoroutine(WaitForRequestWithUnity3dForObj(webAsync.fileName, DownLoadManager.localObjPath + "/" + webAsync.fileName, url, webAsync.pageName, OnComplete, OnError));
						if(!ObjList.Contains(url)){ ObjList.Add(url); }
						break;
					case WebAsync.DType.Table:
						StartCoroutine(WaitForRequestWithUnity3dForTable(webAsync.fileName, DownLoadManager.localTablePath + "/" + webAsync.fileName, url, webAsync.pageName, OnComplete, OnError));
						if(!TableList.Contains(url)){ TableList.Add(url); }
						break;
					// Other has no loader. It reports the full file name, extension included, and
					// then calls CheckRunEnd.
					case WebAsync.DType.Other:
						if(!OtherList.Contains(url)){ OtherList.Add(url); }
						if(OnComplete != null) { OnComplete(webAsync.fileName); }
						CheckRunEnd();
						break;
					}
					
					// This runs right after the loader coroutine is started, before that loader
					// has finished.
					DownLoadManager.Instance.SavePicsUsePlayerPref();
				}
				else {
					// Both branches pass errorMsg; the failed file still counts toward listCount.
					if(webAsync.isError) {
						if(OnError != null) { OnError(webAsync.errorMsg); }
					} else {
						if(OnError != null) { OnError(webAsync.errorMsg); }
					}
					CheckRunEnd();
				}
				RemoveDLpageDic(webAsync.pageName, webAsync.fileName);
				if(webAsync.uiWaiting != null) {
					GameObject.Destroy(webAsync.uiWaiting);
					useLoadUI = false;
				}
				if(uiWaiting != null) {
					GameObject.Destroy(uiWaiting);
					uiWaiting = null;
					useLoadUI = false;
				}
				
				webAsync = null;
			}	
		}
	}
	
	/// <summary>
	/// These handlers are given to each WebAsync but do nothing here; RunStart reads the result
	/// from isFinish and isComplete instead.
	/// </summary>
	public void WebAsyncFinish( string fileName, GameObject uiWait) {}
	
	public void WebAsyncError( string fileName, string msg, GameObject uiWait) {}
	
	/// <summary>
	/// Fires OnListComplete on the exact call that makes finishCount equal listCount. For example,
	/// with listCount 3 the third call fires it and a fourth does not fire it again.
	/// </summary>
	private void CheckRunEnd() {
		finishCount += 1;
		if(finishCount == listCount) {
			if(OnListComplete != null) { OnListComplete(); } 
		} 
	}
	
	/// <summary>
	/// Removes the name before the first dot from the page's pending list in DLPageDic, then stores
	/// the same list back under the page key; pages missing from the dictionary are left alone.
	/// </summary>
	private void RemoveDLpageDic(string pageName, string fileName) {
		string[] fileSplit = fileName.Split(new char[]{'.'});
		string checkName = fileSplit[0];
		if(DownLoadManager.Instance.DLPageDic.ContainsKey(pageName)) {
			List<string> DLList = null;
			if(DownLoadManager.Instance.DLPageDic.TryGetValue(pageName, out DLList)) {
				if(DLList.Contains(checkName)) {
					DLList.Remove(checkName);
				}
				DownLoadManager.Instance.DLPageDic.Remove(pageName);
				DownLoadManager.Instance.DLPageDic.Add(pageName, DLList);
			}
		}
	}
	
	#region "呼叫完成後進行顯示工作"	
	/// <summary>
	/// Local paths of loaded files per type, filled by RunStart without duplicates; Start clears
	/// all of them except TableList.
	/// </summary>
	public List<string> JpgList = new List<string>();
	public List<string> PngList = new List<string>();
	public List<string> VoiceList = new List<string>();
    public List<string> ObjList = new List<string>();
	public List<string> OtherList = new List<string>();
    public List<string> TableList = new List<string>();
	
	/// <summary>
	/// Loads a downloaded JPG from url unless JpgDic already holds its base name. The texture is
	/// cached, reported with the base name, applied to the target and passed to OnTalkFunc; for
	/// example "hero.jpg" is cached and reported as "hero". Every path ends with one CheckRunEnd.
	/// </summary>
	public IEnumerator WaitForRequestWithTextureForJpg(string fileName, string localFile, string url, UITexture sendTexture, string pageName, CompleteCallBack OnComplete, ErrorCallBack OnError ) {
		string[] fileSplit = fileName.Split(new char[]{'.'});
		string check = fileSplit[0];
		Texture2D end = null;
		
		if(DownLoadManager.Instance.JpgDic.ContainsKey(check) == false) {
		string outFile = localFile;
		WWW www = new WWW(url);
		yield return www;
		if(www.error == null) {
			// Read into the shared texture field first and then cast to Texture2D.
			texture = www.texture;
			Texture2D tex = null;
			
			if(texture != null) {
				tex = (Texture2D)texture;
				DownLoadManager.Instance.addJpgDic(check, tex);
				if(OnComplete != null) { OnComplete(check); }
				
				if(sendTexture != null) {
					sendTexture.mainTexture = tex;
					
					if(OnTalkFunc != null) { OnTalkFunc(tex); }
				}
				CheckRunEnd();
			} else {
				if(OnError != null) { OnError(fileName); }
				CheckRunEnd();
			}
		} else {
			// On a load error the local file is deleted so the next request fetches it again.
			// OnError is called and the end count advances.
			if(File.Exists(outFile))
				DownLoadManager.Instance.DeleteLocalFile(outFile, fileName, WebAsync.DType.Jpg);
			
			// Here OnError receives the WWW error text, while the other loaders pass the file
			// name.
			if(OnError != null) { OnError(www.error); }
			CheckRunEnd();
		}
		} else {
			// When the image is already cached, completion is reported without loading the file,
			// and the cached image is applied to sendTexture.
			DownLoadManager.Instance.JpgDic.TryGetValue(check, out end);
			if(sendTexture != null) { sendTexture.mainTexture = end; if(OnTalkFunc != null) { OnTalkFunc(end); } }
			
			if(OnComplete != null) { OnComplete(check); }
			CheckRunEnd();
		}
	}
	
	/// <summary>
	/// Loads a PNG bundle from the local path and applies the asset named fileName to the target,
	/// with no caching, callbacks or count. The name is not cut at the dot, so it must match the
	/// asset name exactly.
	/// </summary>
	public IEnumerator LoadPngFromLocal(string fileName, UITexture sendTexture) {
	    string url = DownLoadManager.Instance.getLocalPath(fileName, WebAsync.DType.Png);
	    
		WWW www = new WWW(url);
		
		yield return www;
		
		if(www.error == null) {
			AssetBundle bundle = www.assetBundle;
			if(bundle != null) {
				Texture getTX = bundle.Load(fileName, typeof(Texture)) as Texture;
				Texture2D tex = (Texture2D)getTX;
				// Unload(false) releases the bundle while keeping the loaded texture usable.
				bundle.Unload(false);
				
				if(sendTexture != null) {
					sendTexture.mainTexture = tex;
				}				
			}	
		}
	}
	
	/// <summary>
	/// Loads the texture asset named by the base name from the downloaded bundle, caches it,
	/// applies it to the target and reports completion; every path ends with one CheckRunEnd.
	/// </summary>
	public IEnumerator WaitForRequestWithUnity3dForPng(string fileName, string localFile, string url, UITexture sendTexture, string pageName, CompleteCallBack OnComplete, ErrorCallBack OnError ) {
	    
		string[] fileSplit = fileName.Split(new char[]{'.'});
		string check = fileSplit[0];
		Texture2D end = null;
		
		if(DownLoadManager.Instance.PngDic.ContainsKey(check) == false) {
		string outFile = localFile;
		WWW www = new WWW(url);
		
		yield return www;
		if(www.error == null) {
			AssetBundle bundle = www.assetBundle;
			if(bundle != null) {
				Texture getTX = bundle.Load(check, typeof(Texture)) as Texture;
				if(getTX != null) {
					Texture2D tex = (Texture2D) getTX;
					
					// The texture is cached only when its own name equals the base name, but it is
					// still applied and reported in either case.
					if(check.Equals(tex.name)){
						DownLoadManager.Instance.addPngDic(check, tex);
					}
					
					www.assetBundle.Unload(false);
					
					if(sendTexture != null) {
						sendTexture.mainTexture = tex;
						
						if(OnTalkFunc != null) { OnTalkFunc(tex); }
					}
	
					if(OnComplete != null) { OnComplete(check); }
					CheckRunEnd();
				} else {
					if(OnError != null) { OnError(fileName); }
					CheckRunEnd();
				}
			} else {
				if(OnError != null) { OnError(fileName); }
				CheckRunEnd();
			}
		} else {
			if(File.Exists(outFile))
				DownLoadManager.Instance.DeleteLocalFile(outFile, fileName, WebAsync.DType.Png);
			
			if(OnError != null) { OnError(fileName); }
			CheckRunEnd();
		}
		} else {
			DownLoadManager.Instance.PngDic.TryGetValue(check, out end);
			if(sendTexture != null) { sendTexture.mainTexture = end; if(OnTalkFunc != null) { OnTalkFunc(end); } }
			
			if(OnComplete != null) { OnComplete(check); }
			CheckRunEnd();
		}
	}

	/// <summary>
	/// Takes the bundle's main asset as an AudioClip and caches it under the base name. If this
	/// agent has an AudioSource, the clip is set on it without being played.
	/// </summary>
	public IEnumerator WaitForRequestWithVoice(string fileName, string localFile, string url, string pageName, CompleteCallBack OnComplete, ErrorCallBack OnError ) {
		string[] fileSplit = fileName.Split(new char[]{'.'});
		string check = fileSplit[0];
		AudioClip clip = null;
		
		if(DownLoadManager.Instance.VoiceDic.ContainsKey(check) == false) {
		string outFile = localFile;
		WWW www = new WWW(url);
		yield return www;
		if(www.error == null) {
			AssetBundle bundle = www.assetBundle;
			if(bundle != null) {
				clip = bundle.mainAsset as AudioClip;

				if(clip != null) {
					DownLoadManager.Instance.addVoiceDic(check, clip);
					www.assetBundle.Unload(false);
					
					if(this.gameObject.GetComponent<AudioSource>() != null) {
						this.gameObject.GetComponent<AudioSource>().clip = clip;
					}
					
				 	if(OnComplete != null) { OnComplete(check); }
				 	CheckRunEnd();
				} else {
					if(OnError != null) { OnError(fileName); }
					CheckRunEnd();
				}
			} else {
				if(OnError != null) { OnError(fileName); }
				CheckRunEnd();
			}
		} else {
			if(File.Exists(outFile))
				DownLoadManager.Instance.DeleteLocalFile(outFile, fileName, WebAsync.DType.Voice);
			
			if(OnError != null) { OnError(fileName); }
			CheckRunEnd();
		}
		} else {
			// A cached clip is not assigned to the AudioSource; only completion is reported.
			DownLoadManager.Instance.VoiceDic.TryGetValue(check, out clip);
			
			if(OnComplete != null) { OnComplete(check); }
			CheckRunEnd();
		}
	}
	/// <summary>
	/// Loads the GameObject asset named by the base name. The result is cached even when the load
	/// returns null, and completion is reported in either case.
	/// </summary>
	public IEnumerator WaitForRequestWithUnity3dForObj(string fileName, string localFile, string url, string pageName, CompleteCallBack OnComplete, ErrorCallBack OnError ) {
		string[] fileSplit = fileName.Split(new char[]{'.'});
		string check = fileSplit[0];
		GameObject go = null;
		if(DownLoadManager.Instance.ObjDic.ContainsKey(check) == false) {
		string outFile = localFile;
		WWW www = new WWW(url);
		yield return www;
		if(www.error == null) {
			AssetBundle bundle = www.assetBundle;
			if(bundle != null) {
				go = bundle.Load(check, typeof(GameObject)) as GameObject;
				DownLoadManager.Instance.addObjDic(check, go);
				www.assetBundle.Unload(false);
                if(OnComplete != null) { OnComplete(check); }
                CheckRunEnd();
			} else {
				if(OnError != null) { OnError(fileName); }
				CheckRunEnd();
			}
		} else {
			if(File.Exists(outFile))
				DownLoadManager.Instance.DeleteLocalFile(outFile, fileName, WebAsync.DType.Obj);
			
			if(OnError != null) { OnError(fileName); }
			CheckRunEnd();
		}
		} else {
			DownLoadManager.Instance.ObjDic.TryGetValue(check, out go);
			
			if(OnComplete != null) { OnComplete(check); }
			CheckRunEnd();
		}
	}
    /// <summary>
    /// Follows the object loader's flow for a TextAsset; a null asset is also cached and reported
    /// as complete.
    /// </summary>
    public IEnumerator WaitForRequestWithUnity3dForTable(string fileName, string localFile, string url, string pageName, CompleteCallBack OnComplete, ErrorCallBack OnError)
    {
        string[] fileSplit = fileName.Split(new char[] { '.' });
        string check = fileSplit[0];
        TextAsset go = null;
        if (DownLoadManager.Instance.TableDic.ContainsKey(check) == false)
        {
            string outFile = localFile;
            WWW www = new WWW(url);
            yield return www;
            if (www.error == null)
            {
                AssetBundle bundle = www.assetBundle;
                if (bundle != null)
                {
                    TextAsset test = bundle.Load(check, typeof(TextAsset)) as TextAsset;
                    DownLoadManager.Instance.addTableDic(check, test);
                    www.assetBundle.Unload(false);
                    if (OnComplete != null) { OnComplete(check); }
                    CheckRunEnd();
                }
                else
                {
                    if (OnError != null) { OnError(fileName); }
                    CheckRunEnd();
                }
            }
            else
            {
                if (File.Exists(outFile))
                    DownLoadManager.Instance.DeleteLocalFile(outFile, fileName, WebAsync.DType.Table);

                if (OnError != null) { OnError(fileName); }
                CheckRunEnd();
            }
        }
        else
        {
            DownLoadManager.Instance.TableDic.TryGetValue(check, out go);

            if (OnComplete != null) { OnComplete(check); }
            CheckRunEnd();
        }
    }
    /// <summary>
    /// Waits 0.4 s before downloading an image that is not cached, while a cached image is applied
    /// at once with no callbacks. The cached branch uses sendTexture without a null check, so
    /// callers must pass a target.
    /// </summary>
    public IEnumerator checkDownloadJpgDic(UITexture sendTexture, string picName, CompleteCallBack onComplete, ErrorCallBack onError, string pageName)
    {
        if (DownLoadManager.Instance.JpgDic.ContainsKey(picName) == false)
        {
            yield return new WaitForSeconds(0.4f);
            DownloadWithTexture(sendTexture, picName, onComplete, onError, WebAsync.DType.Jpg, pageName);
        }
        else
        {
            Texture2D end = null;
            if (DownLoadManager.Instance.JpgDic.TryGetValue(picName, out end))
            {
                sendTexture.mainTexture = end;
            }
        }

    }
    /// <summary>
    /// Same flow as checkDownloadJpgDic, checked against PngDic and downloaded as Png.
    /// </summary>
    public IEnumerator checkDownloadPngDic(UITexture sendTexture, string picName, CompleteCallBack onComplete, ErrorCallBack onError, string pageName)
    {
        if (DownLoadManager.Instance.PngDic.ContainsKey(picName) == false)
        {
            yield return new WaitForSeconds(0.4f);
            DownloadWithTexture(sendTexture, picName, onComplete, onError, WebAsync.DType.Png, pageName);
        }
        else
        {
            Texture2D end = null;
            if (DownLoadManager.Instance.PngDic.TryGetValue(picName, out end))
            {
                sendTexture.mainTexture = end;
            }
        }
    }
	#endregion
}
