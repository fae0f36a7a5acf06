/*
 * Drives a scrolling grid of idol portraits arranged as three parallel rows, with a zone tab bar
 * and a favorite toggle. Init splits an id list across the rows, shows a placeholder in each
 * visible slot, starts per-slot downloads plus one batch download, and brackets the batch with
 * WaitFun and CloseWaitFun. Update watches how far the panel has been dragged and calls
 * ChangePhoto. ChangePhoto reuses a fixed pool of slots: it shifts their contents one step and
 * refills the edge slot from DownLoadManager's texture cache. The zone click handlers reset
 * NowTop, the name lists and the panel position before firing their delayed callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class IdolPagePanel : MonoBehaviour {
	public delegate void EventDel();
	public delegate void PicEventDel(int Id);
	public delegate void IdolDragRight();
	public delegate void InitComplete();
	public delegate void WaitCallback();
	public delegate void CloseWaitCallback();
	
	public Animation m_Animation;
	
	public GameObject Contents;
	public GameObject ZoneSelect;
	public GameObject IdolPanel;
	/// <summary>
	/// Each row object holds one of the slot pools below, and all three rows scroll together.
	/// </summary>
	public GameObject Row1;
	public GameObject Row2;
	public GameObject Row3;
	public GameObject Fx;
	public Transform ZoneTransform;
	public UIGrid Zone;
	public List<UILabel> ZoneNameText;
	
	/// <summary>
	/// Slot pools for the rows, all indexed with Row1Photo.Count. Slot 0 sits above the visible
	/// area and is filled only after scrolling. Slot k shows the name at index NowTop + k, so with
	/// NowTop at -1, slot 1 shows the first name.
	/// </summary>
	public List<GameObject> Row1Photo;
	public List<GameObject> Row2Photo;
	public List<GameObject> Row3Photo;
	
	/// <summary>
	/// Idol ids that Init deals round-robin: the input [10,11,12,13] gives Row1Name [10,13],
	/// Row2Name [11] and Row3Name [12].
	/// </summary>
	public List<int> Row1Name;
	public List<int> Row2Name;
	public List<int> Row3Name;
	
	
	
	/// <summary>
	/// Owner-supplied callbacks, each invoked one second after the matching ZoneNClick.
	/// </summary>
	public EventDel OnZone1;
	public EventDel OnZone2;
	public EventDel OnZone3;
	public EventDel OnZone4;
	
	/// <summary>
	/// Clip rectangle captured in Start; its z and w size are reused each time the clip centre is
	/// moved.
	/// </summary>
	public Vector4 ClipRange;
	
	/// <summary>
	/// Handlers that receive a slot's idol Id. AddToFavor does nothing unless both addFaver and
	/// fixFavor are set.
	/// </summary>
	public PicEventDel idolPicClick;
	public PicEventDel addFaver;
	public PicEventDel fixFavor;
	
	public IdolDragRight OnIdolDragRight;
	
	public InitComplete OnInitComplete;
	
	/// <summary>
	/// True only while the body of Init runs; zone clicks skip moving the selection marker while it
	/// is set.
	/// </summary>
	bool WaitTextureLoad = false;
	
	/// <summary>
	/// Name index shown by slot 0 of each row. A value of -1 means slot 0 is hidden and the list
	/// sits at its top.
	/// </summary>
	int NowTop = -1;
	
	/// <summary>
	/// Panel rest position, recorded in Start; scroll offsets are measured from it.
	/// </summary>
	Vector3 OrigenPosition;
	
	/// <summary>
	/// Placeholder shown until a picture is in the cache. CheckHasDefTexture and OnComplete detect
	/// it by comparing the texture name with defTextureName, so that string must match the loaded
	/// asset's name.
	/// </summary>
	Texture2D defTexture;
	string defTextureName = "body00001";
	string defTextureLoadPath = "Picture/body00001";
	
	public GameObject addFavorWin;
	public GameObject Marquee;
	
	DownloadAgent DMagent;
	
	public WaitCallback WaitFun;
	public CloseWaitCallback CloseWaitFun;
	
	/// <summary>
	/// Unique picture names for the current rows. Init unregisters the previous set from
	/// DownLoadManager before rebuilding it, and TestComplete compares its count with finished
	/// downloads.
	/// </summary>
	public List<string> downloadList = new List<string>();
	
	/// <summary>
	/// Number of finished downloads counted by TestComplete; Init resets it before each batch.
	/// </summary>
	int count = 0;
	
	/// <summary>
	/// Lets only the first TestOnListComplete after an Init run the placeholder sweep; Init clears
	/// it before each batch.
	/// </summary>
	bool checkDoReLoad = false;
	/// <summary>
	/// Results of that sweep: true when the row still had a placeholder slot.
	/// </summary>
	bool checkReLoadRow1 = false;
	bool checkReLoadRow2 = false;
	bool checkReLoadRow3 = false;
	
	// Use this for initialization
	void Start () {
		// Init may run before Start, so both methods load the placeholder on demand.
		if(defTexture == null)
		{
			defTexture = Resources.Load(defTextureLoadPath) as Texture2D;
		}
		
		
		OrigenPosition = IdolPanel.transform.localPosition;
		// Only the clip size is kept from this value; ReSetStat and ChangePhoto rebuild the centre
		// themselves.
		ClipRange = IdolPanel.GetComponent<UIPanel>().clipRange;
		
		addFavorWin.SetActive(false);
		
		DMagent = this.gameObject.GetComponent<DownloadAgent>();
	}
	
	void Destory()
	{
		Debug.Log("Destory");
	}
	
	string GetPic(int id)
	{
		// Keeps the first comma-separated entry of the pick string and appends "_s", so a pick of
		// "a,b" gives "a_s". This name is the key for downloads and for DownLoadManager.PngDic.
		return CommonData.Instance.boysDataTable.Get_Pick(id).Split(',')[0] + "_s";
	}
	
	/// <summary>
	/// Rebuilds the grid for a new id list. It clears and re-deals the name lists, fills slots 1
	/// onward of each row, and starts a download coroutine per slot. It then swaps the registered
	/// download set and fires one batch download whose completion runs TestOnListComplete. NowTop
	/// and the panel position are not reset here; the zone clicks do that through ReSetStat.
	/// </summary>
	public void Init(List<int> IdolPicName)
	{
		
		WaitTextureLoad = true;
		
		if(defTexture == null)
		{
			defTexture = Resources.Load(defTextureLoadPath) as Texture2D;
		}
		
		// The name lists are appended to below, so any earlier ids must be dropped first.
		ClearData();
		
		int c = 0;
		// Hides every slot, slot 0 included, so slots beyond the new list's length stay hidden.
		for(int i = 0; i < Row1Photo.Count; i++)
		{
			Row1Photo[i].SetActive(false);
			Row2Photo[i].SetActive(false);
			Row3Photo[i].SetActive(false);
		}
		
		// The loop index is advanced inside the body as well, so each pass consumes up to three
		// ids, one per row; a list of 5 ids gives rows of 2, 2 and 1.
		for(int i = 0; i < IdolPicName.Count; i++)
		{
			Row1Name.Add(IdolPicName[i]);
			if(++i < IdolPicName.Count)
			{
				Row2Name.Add(IdolPicName[i]);
			}
			if(++i < IdolPicName.Count)
			{
				Row3Name.Add(IdolPicName[i]);
			}
		}
		
		// Visible slots are 1..Count-1. With 5 slots and 2 names, c is 2, so slots 1 and 2 are
		// filled and the rest stay hidden.
		c = Mathf.Min(Row1Photo.Count - 1, Row1Name.Count);
		string fileName = string.Empty;
		
		for (int i = 0; i < c; i++) {
			Row1Photo[i+1].SetActive(true);
			Debug.Log("GetPic:" + GetPic(Row1Name[i]));
			fileName = GetPic(Row1Name[i]);
			
			// The placeholder goes on before the download starts, so a reused slot never keeps
			// showing the previous idol's picture.
			Row1Photo[i+1].GetComponent<PassObj>().uiTexture.mainTexture = defTexture;
			
			StartCoroutine(checkDownloadPic(Row1Photo[i+1].GetComponent<PassObj>().DownloadObj.GetComponent<DownloadAgent>(), fileName, Row1Photo[i+1].GetComponent<PassObj>().uiTexture));
			
			Row1Photo[i+1].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name(Row1Name[i]);
			Row1Photo[i+1].GetComponent<PassObj>().Id = Row1Name[i];
			Row1Photo[i+1].GetComponent<PassObj>().NewTip.gameObject.SetActive(CheckNewEvent(Row1Name[i]));
			
			IsMyFavor(Row1Photo[i+1]);
		}
		
		c = Mathf.Min(Row2Photo.Count - 1, Row2Name.Count);
		for (int i = 0; i < c; i++) {
			Row2Photo[i+1].SetActive(true);
			fileName = GetPic(Row2Name[i]);
			
			Row2Photo[i+1].GetComponent<PassObj>().uiTexture.mainTexture = defTexture;
			
			StartCoroutine(checkDownloadPic(Row2Photo[i+1].GetComponent<PassObj>().DownloadObj.GetComponent<DownloadAgent>(), fileName, Row2Photo[i+1].GetComponent<PassObj>().uiTexture));
			
			Row2Photo[i+1].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name(Row2Name[i]);
			Row2Photo[i+1].GetComponent<PassObj>().Id = Row2Name[i];
			Row2Photo[i+1].GetComponent<PassObj>().NewTip.gameObject.SetActive(CheckNewEvent(Row2Name[i]));
			IsMyFavor(Row2Photo[i+1]);
		}
		
		c = Mathf.Min(Row3Photo.Count - 1, Row3Name.Count);
		for (int i = 0; i < c; i++) {
			Row3Photo[i+1].SetActive(true);
			fileName = GetPic(Row3Name[i]);
			Row3Photo[i+1].GetComponent<PassObj>().uiTexture.mainTexture = defTexture;
			StartCoroutine(checkDownloadPic(Row3Photo[i+1].GetComponent<PassObj>().DownloadObj.GetComponent<DownloadAgent>(), fileName, Row3Photo[i+1].GetComponent<PassObj>().uiTexture));
			
			Row3Photo[i+1].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name(Row3Name[i]);
			Row3Photo[i+1].GetComponent<PassObj>().Id = Row3Name[i];
			Row3Photo[i+1].GetComponent<PassObj>().NewTip.gameObject.SetActive(CheckNewEvent(Row3Name[i]));
			
			IsMyFavor(Row3Photo[i+1]);
		}
		
		WaitTextureLoad = false;
		
		// Unregisters the previous list from DownLoadManager before it is replaced.
		foreach(string f in downloadList){
			DownLoadManager.Instance.rmCatchPngDic(f);
		}
		
		downloadList.Clear();
		
		// Contains keeps the list unique when several ids share a picture, which keeps the count
		// that TestComplete compares against exact.
		foreach(int name in Row1Name)
		{
			if(!downloadList.Contains(GetPic(name)))
				downloadList.Add(GetPic(name));
		}
		
		foreach(int name in Row2Name)
		{
			if(!downloadList.Contains(GetPic(name)))
				downloadList.Add(GetPic(name));
		}
		
		foreach(int name in Row3Name)
		{
			if(!downloadList.Contains(GetPic(name)))
				downloadList.Add(GetPic(name));
		}
		
		// Opens the wait display; TestOnListComplete and TestComplete close it through
		// CloseWaitFun.
		if(WaitFun != null)
		{
			WaitFun();
		}
		
		count = 0;
		
		checkDoReLoad = false;
		
		
		foreach(string download in downloadList){
			DownLoadManager.Instance.addCatchPngDic(download);
		}
		
		// Batch-downloads every name with TestOnListComplete as the list-complete handler,
		// alongside the per-slot downloads that checkDownloadPic started.
		DownloadAgent.Instance.DownloadWithListUseBatch(downloadList,null,new DownloadAgent.ListComplete(TestOnListComplete),WebAsync.DType.Png,"Test");
		
	}
	
	/// <summary>
	/// Counts one finished file and calls CloseWaitFun once the count equals downloadList.Count;
	/// with 3 unique names, the third call closes the wait.
	/// </summary>
	void TestComplete(string fileName)
	{
		count++;
		if(count == downloadList.Count)
		{
			if(CloseWaitFun != null)
			{
				CloseWaitFun();
			}
		}
	}
	
	void TestError(string fileName)
	{
		Debug.Log("TestError:" + fileName);
	}
	
	/// <summary>
	/// Scans the visible slots 1..c of one row for the first one still showing the placeholder. If
	/// that picture is now in PngDic, it assigns the picture. Returns true whenever a placeholder
	/// slot was found, even if it was replaced.
	/// </summary>
	bool CheckHasDefTexture(List<GameObject> PhotoList,List<int> NameList)
	{	
		int c = Mathf.Min(PhotoList.Count - 1, NameList.Count);
		
		bool result = false;
		string checkText = string.Empty;
		
		string fileName = string.Empty;
		
		for (int i = 0; i < c; i++) {
			fileName = GetPic(NameList[i]);
			checkText = PhotoList[i+1].GetComponent<PassObj>().uiTexture.mainTexture.name;
			if(checkText == defTextureName)
			{
				result = true;
				
				if(DownLoadManager.Instance.PngDic.ContainsKey(fileName))
				{					
					Texture2D uitexture = null;
					
					if(DownLoadManager.Instance.PngDic.TryGetValue(fileName,out uitexture))
					{
						PhotoList[i+1].GetComponent<PassObj>().uiTexture.mainTexture = uitexture;
					}
				}
				
				
				// Stops at the first placeholder, so one call patches at most one slot per row.
				break;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Runs when the batch finishes. The first call after Init sweeps each row once for a leftover
	/// placeholder and records the results. Every call closes the wait display.
	/// </summary>
	void TestOnListComplete()
	{
		Debug.Log("TestOnListComplete");
		if(!checkDoReLoad)
		{
			checkReLoadRow1 = CheckHasDefTexture(Row1Photo,Row1Name);
			checkReLoadRow2 = CheckHasDefTexture(Row2Photo,Row2Name);
			checkReLoadRow3 = CheckHasDefTexture(Row3Photo,Row3Name);
			
				if(CloseWaitFun != null)
				{
					CloseWaitFun();
				}
			
			checkDoReLoad = true;
		}
		else
		{
			if(CloseWaitFun != null)
			{
				CloseWaitFun();
			}
		}
	}
	
	/// <summary>
	/// Uses a cached picture immediately. Otherwise it waits 0.4 seconds and has the slot's own
	/// agent download the picture, with OnComplete applying it.
	/// </summary>
	IEnumerator checkDownloadPic(DownloadAgent agent,string picName,UITexture sendTexture)
	{
		if(DownLoadManager.Instance.PngDic.ContainsKey(picName) == false)
		{
			yield return new WaitForSeconds(0.4f);
			
			agent.Download(picName,new DownloadAgent.CompleteCallBack(OnComplete),new DownloadAgent.ErrorCallBack(OnError),WebAsync.DType.Png,"IdolPagePanel");
		}
		else
		{
			Texture2D uitexture = null;
			if(DownLoadManager.Instance.PngDic.TryGetValue(picName,out uitexture)){
			
				sendTexture.mainTexture = uitexture;
			}
		}
	}
	
	/// <summary>
	/// Looks up the finished picture in PngDic and applies it to the slot whose Id maps to that
	/// file name. For each slot index 0..4 it tests rows 1, 2 and 3 in turn, but only when the row
	/// 1 slot at that index has an Id above zero. It returns early if the assigned texture is the
	/// placeholder. A cache miss is logged.
	/// </summary>
	void OnComplete(string fileName)
	{
		Texture2D uitexture = null;
		if(DownLoadManager.Instance.PngDic.TryGetValue(fileName,out uitexture))
		{
			for (int i = 0; i < 5; i++) {
				if(Row1Photo[i].GetComponent<PassObj>().Id > 0)
				{
					if(GetPic(Row1Photo[i].GetComponent<PassObj>().Id).CompareTo(fileName) == 0)
					{
						Row1Photo[i].GetComponent<PassObj>().uiTexture.mainTexture = uitexture;
						
						if(Row1Photo[i].GetComponent<PassObj>().uiTexture.mainTexture.name == defTextureName)
						{
							return;
						}
					}
					else if(GetPic(Row2Photo[i].GetComponent<PassObj>().Id).CompareTo(fileName) == 0)
					{
						Row2Photo[i].GetComponent<PassObj>().uiTexture.mainTexture = uitexture;
						
						if(Row2Photo[i].GetComponent<PassObj>().uiTexture.mainTexture.name == defTextureName)
						{
							return;
						}
					}
					else if(GetPic(Row3Photo[i].GetComponent<PassObj>().Id).CompareTo(fileName) == 0)
					{
						
						Row3Photo[i].GetComponent<PassObj>().uiTexture.mainTexture = uitexture;
						
						if(Row3Photo[i].GetComponent<PassObj>().uiTexture.mainTexture.name == defTextureName)
						{
							return;
						}
					}
				}
			}
		}
		else
		{
			Debug.Log("Error :" + fileName);
		}
	}
	
	void OnError(string msg)
	{
		Debug.Log("Agent OnError:" + msg);
	}
	
	
	/// <summary>
	/// Moves the tab strip 75 units left per zone, so 4 zones put it at x = -300. Then it shows the
	/// first ZoneCount tabs and labels them. ZoneName and ZoneNameText need at least ZoneCount
	/// entries.
	/// </summary>
	public void SetZone(int ZoneCount,string[] ZoneName)
	{
		ZoneTransform.localPosition = new Vector3((-75f)*ZoneCount, ZoneTransform.localPosition.y, ZoneTransform.localPosition.z);
		GameObject ZoneTextObj;
		for(int i = 0; i < ZoneCount; i++)
		{
			ZoneTextObj = ZoneTransform.GetChild(0).GetChild(i).gameObject;
			ZoneTextObj.SetActive(true);
			ZoneNameText[i].text = ZoneName[i];
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Contents != null)
		{
			// Scrolls once the panel is dragged more than half a slot height from its origin. With
			// a slot scale of 200, an offset of +101 calls ChangePhoto(1) and an offset of -101
			// calls ChangePhoto(-1).
			if(IdolPanel.transform.localPosition.y - OrigenPosition.y >  Row1Photo[0].GetComponent<PassObj>().uiTexture.transform.localScale.y/2)
			{
				ChangePhoto(1);
			}
			else if(IdolPanel.transform.localPosition.y - OrigenPosition.y < -Row1Photo[0].GetComponent<PassObj>().uiTexture.transform.localScale.y/2)
			{
				ChangePhoto(-1);
			}
		}
	}
	
	/// <summary>
	/// Applies a cached picture if one exists; on a cache miss the current texture stays and no
	/// download starts.
	/// </summary>
	public void changeUiTexture(string fileName,UITexture uitexture)
	{
		Texture2D tex2d = null;
		
		if(DownLoadManager.Instance.PngDic.TryGetValue(fileName,out tex2d)){
			uitexture.mainTexture = tex2d;
		}
	}
	
	/// <summary>
	/// Scrolls the grid by one row of slots: UD 1 moves toward later names and UD -1 toward earlier
	/// ones. Slot contents are copied between neighbours, the newly exposed edge slot is filled
	/// from the name lists and the cache, and the panel is moved back by one slot height.
	/// </summary>
	void ChangePhoto(int UD)
	{
		
		// Keeps NowTop between 0 and Row1Name.Count - Row1Photo.Count. With 5 slots and 8 names,
		// NowTop can reach 3, where the last slot shows index 7. It can never return to -1 this
		// way; only ReSetStat restores that.
		if((NowTop + UD) + Row1Photo.Count > Row1Name.Count || (NowTop + UD) < 0)
			return;
		
		NowTop += UD;
		if(UD == 1)
		{
			// Ascending order reads each slot i+1 before it is itself overwritten on the next
			// pass.
			for (int i = 0; i < Row1Photo.Count-1; i++) {
				if(Row1Photo[i+1].GetComponent<PassObj>().uiTexture != null)
				{
					Row1Photo[i].SetActive(true);
					Row1Photo[i].GetComponent<PassObj>().uiTexture.mainTexture = Row1Photo[i+1].GetComponent<PassObj>().uiTexture.mainTexture;
					
					Row1Photo[i].GetComponent<PassObj>().Id = Row1Photo[i+1].GetComponent<PassObj>().Id;
					Row1Photo[i].GetComponent<PassObj>().Label.text = Row1Photo[i+1].GetComponent<PassObj>().Label.text;
					
					Row1Photo[i].GetComponent<PassObj>().NewTip.gameObject.SetActive(Row1Photo[i+1].GetComponent<PassObj>().NewTip.gameObject.activeSelf);
					
					IsMyFavor(Row1Photo[i]);
				}
				else
				{
					Row1Photo[i].gameObject.SetActive(false);
				}
				
				if(Row2Photo[i+1] != null)
				{
					Row2Photo[i].SetActive(true);
					Row2Photo[i].GetComponent<PassObj>().uiTexture.mainTexture = Row2Photo[i+1].GetComponent<PassObj>().uiTexture.mainTexture;
					Row2Photo[i].GetComponent<PassObj>().Id = Row2Photo[i+1].GetComponent<PassObj>().Id;
					Row2Photo[i].GetComponent<PassObj>().Label.text = Row2Photo[i+1].GetComponent<PassObj>().Label.text;
					
					Row2Photo[i].GetComponent<PassObj>().NewTip.gameObject.SetActive(Row2Photo[i+1].GetComponent<PassObj>().NewTip.gameObject.activeSelf);
					
					IsMyFavor(Row2Photo[i]);
				}
				else
				{
					Row2Photo[i].SetActive(false);
				}
				
				if(Row3Photo[i+1] != null)
				{
					Row3Photo[i].SetActive(true);
					Row3Photo[i].GetComponent<PassObj>().uiTexture.mainTexture = Row3Photo[i+1].GetComponent<PassObj>().uiTexture.mainTexture;
					Row3Photo[i].GetComponent<PassObj>().Id = Row3Photo[i+1].GetComponent<PassObj>().Id;
					Row3Photo[i].GetComponent<PassObj>().Label.text = Row3Photo[i+1].GetComponent<PassObj>().Label.text;
					
					Row3Photo[i].GetComponent<PassObj>().NewTip.gameObject.SetActive(Row3Photo[i+1].GetComponent<PassObj>().NewTip.gameObject.activeSelf);
					
					IsMyFavor(Row3Photo[i]);
				}
				else
				{
					Row3Photo[i].SetActive(false);
				}
			}
			
			// The last slot now shows index NowTop + Count - 1. It gets the placeholder first and
			// the cached picture if one is available.
			Row1Photo[Row1Photo.Count-1].GetComponent<PassObj>().uiTexture.mainTexture = defTexture;
			changeUiTexture(GetPic(Row1Name[NowTop + Row1Photo.Count-1]),Row1Photo[Row1Photo.Count-1].GetComponent<PassObj>().uiTexture);
			Row1Photo[Row1Photo.Count-1].SetActive(true);
			Row1Photo[Row1Photo.Count-1].GetComponent<PassObj>().Id = Row1Name[NowTop + Row1Photo.Count-1];
			Row1Photo[Row1Photo.Count-1].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name(Row1Name[NowTop + Row1Photo.Count-1]);
			Row1Photo[Row1Photo.Count-1].GetComponent<PassObj>().NewTip.gameObject.SetActive(CheckNewEvent(Row1Name[NowTop + Row1Photo.Count-1]));
			IsMyFavor(Row1Photo[Row1Photo.Count-1]);
			
			// Rows 2 and 3 can be shorter than row 1, so their last slot is hidden when the index
			// is past their list.
			if((NowTop + Row1Photo.Count-1) < Row2Name.Count) {
				Row2Photo[Row2Photo.Count-1].GetComponent<PassObj>().uiTexture.mainTexture = defTexture;
				changeUiTexture(GetPic(Row2Name[NowTop + Row2Photo.Count-1]),Row2Photo[Row2Photo.Count-1].GetComponent<PassObj>().uiTexture);
				Row2Photo[Row2Photo.Count-1].SetActive(true);
				Row2Photo[Row2Photo.Count-1].GetComponent<PassObj>().Id = Row2Name[NowTop + Row2Photo.Count-1];
				Row2Photo[Row2Photo.Count-1].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name(Row2Name[NowTop + Row2Photo.Count-1]);
				Row2Photo[Row1Photo.Count-1].GetComponent<PassObj>().NewTip.gameObject.SetActive(CheckNewEvent(Row2Name[NowTop + Row2Photo.Count-1]));
				IsMyFavor(Row2Photo[Row2Photo.Count-1]);
			}
			else
			{
				Row2Photo[Row2Photo.Count-1].SetActive(false);
			}
			
			if((NowTop + Row1Photo.Count-1) < Row3Name.Count) {
				Row3Photo[Row3Photo.Count-1].GetComponent<PassObj>().uiTexture.mainTexture = defTexture;
				changeUiTexture(GetPic(Row3Name[NowTop + Row3Photo.Count-1]),Row3Photo[Row3Photo.Count-1].GetComponent<PassObj>().uiTexture);
				Row3Photo[Row3Photo.Count-1].SetActive(true);
				Row3Photo[Row3Photo.Count-1].GetComponent<PassObj>().Id = Row3Name[NowTop + Row3Photo.Count-1];
				Row3Photo[Row3Photo.Count-1].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name(Row3Name[NowTop + Row3Photo.Count-1]);
				Row3Photo[Row1Photo.Count-1].GetComponent<PassObj>().NewTip.gameObject.SetActive(CheckNewEvent(Row3Name[NowTop + Row3Photo.Count-1]));
				IsMyFavor(Row3Photo[Row3Photo.Count-1]);
			}
			else
			{
				Row3Photo[Row3Photo.Count-1].SetActive(false);
			}
			
			// Pulls the panel back one slot height and moves the clip centre by the same amount so
			// the visible window stays put. An offset of +101 with height 200 becomes -99, inside
			// the threshold, so Update does not scroll again at once.
			IdolPanel.transform.localPosition = new Vector3(0,IdolPanel.transform.localPosition.y - Row1Photo[0].GetComponent<PassObj>().uiTexture.transform.localScale.y,0);
			IdolPanel.GetComponent<UIPanel>().clipRange = new Vector4(0,OrigenPosition.y - IdolPanel.transform.localPosition.y,ClipRange.z,ClipRange.w);
		}
		else if(UD == -1)
		{
			// Descending order reads each slot i-1 before it is overwritten.
			for (int i = 4; i > 0; i--) {
				if(Row1Photo[i-1] != null)
				{
					Row1Photo[i].SetActive(true);
					Row1Photo[i].GetComponent<PassObj>().uiTexture.mainTexture = Row1Photo[i-1].GetComponent<PassObj>().uiTexture.mainTexture;
					
					Row1Photo[i].GetComponent<PassObj>().Id = Row1Photo[i-1].GetComponent<PassObj>().Id;
					Row1Photo[i].GetComponent<PassObj>().Label.text = Row1Photo[i-1].GetComponent<PassObj>().Label.text;
					
					Row1Photo[i].GetComponent<PassObj>().NewTip.gameObject.SetActive(Row1Photo[i-1].GetComponent<PassObj>().NewTip.gameObject.activeSelf);
					
					IsMyFavor(Row1Photo[i]);
				}
				else
				{
					Row1Photo[i].SetActive(false);
				}
				
				if(Row2Photo[i-1] != null)
				{
					Row2Photo[i].SetActive(true);
					Row2Photo[i].GetComponent<PassObj>().uiTexture.mainTexture = Row2Photo[i-1].GetComponent<PassObj>().uiTexture.mainTexture;
					Row2Photo[i].GetComponent<PassObj>().Id = Row2Photo[i-1].GetComponent<PassObj>().Id;
					Row2Photo[i].GetComponent<PassObj>().Label.text = Row2Photo[i-1].GetComponent<PassObj>().Label.text;
					
					Row2Photo[i].GetComponent<PassObj>().NewTip.gameObject.SetActive(Row2Photo[i-1].GetComponent<PassObj>().NewTip.gameObject.activeSelf);
					
					IsMyFavor(Row2Photo[i]);
				}
				else
				{
					Row2Photo[i].SetActive(false);
				}

				if(Row3Photo[i-1] != null)
				{
					Row3Photo[i].SetActive(true);
					Row3Photo[i].GetComponent<PassObj>().uiTexture.mainTexture = Row3Photo[i-1].GetComponent<PassObj>().uiTexture.mainTexture;
					Row3Photo[i].GetComponent<PassObj>().Id = Row3Photo[i-1].GetComponent<PassObj>().Id;
					Row3Photo[i].GetComponent<PassObj>().Label.text = Row3Photo[i-1].GetComponent<PassObj>().Label.text;
					
					Row3Photo[i].GetComponent<PassObj>().NewTip.gameObject.SetActive(Row3Photo[i-1].GetComponent<PassObj>().NewTip.gameObject.activeSelf);
					
					IsMyFavor(Row3Photo[i]);
				}
				else
				{
					Row3Photo[i].SetActive(false);
				}
			}
			
			// Slot 0 takes the name at NowTop in each row; the bound check keeps NowTop at 0 or
			// above here.
			Row1Photo[0].GetComponent<PassObj>().uiTexture.mainTexture = defTexture;
			changeUiTexture(GetPic(Row1Name[NowTop]),Row1Photo[0].GetComponent<PassObj>().uiTexture);
			Row1Photo[0].SetActive(true);
			Row1Photo[0].GetComponent<PassObj>().Id = Row1Name[NowTop];
			Row1Photo[0].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name(Row1Name[NowTop]);
			Row1Photo[0].GetComponent<PassObj>().NewTip.gameObject.SetActive(CheckNewEvent(Row1Name[NowTop]));
			IsMyFavor(Row1Photo[0]);
			
			Row2Photo[0].GetComponent<PassObj>().uiTexture.mainTexture = defTexture;
			changeUiTexture(GetPic(Row2Name[NowTop]),Row2Photo[0].GetComponent<PassObj>().uiTexture);
			Row2Photo[0].SetActive(true);
			Row2Photo[0].GetComponent<PassObj>().Id = Row2Name[NowTop];
			Row2Photo[0].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name(Row2Name[NowTop]);
			Row2Photo[0].GetComponent<PassObj>().NewTip.gameObject.SetActive(CheckNewEvent(Row2Name[NowTop]));
			IsMyFavor(Row2Photo[0]);
			
			Row3Photo[0].GetComponent<PassObj>().uiTexture.mainTexture = defTexture;
			changeUiTexture(GetPic(Row3Name[NowTop]), Row3Photo[0].GetComponent<PassObj>().uiTexture);
			Row3Photo[0].SetActive(true);
			Row3Photo[0].GetComponent<PassObj>().Id = Row3Name[NowTop];
			Row3Photo[0].GetComponent<PassObj>().Label.text = CommonData.Instance.boysDataTable.Get_Name(Row3Name[NowTop]);
			Row3Photo[0].GetComponent<PassObj>().NewTip.gameObject.SetActive(CheckNewEvent(Row3Name[NowTop]));
			IsMyFavor(Row3Photo[0]);
			
			IdolPanel.transform.localPosition = new Vector3(0,IdolPanel.transform.localPosition.y + Row1Photo[0].GetComponent<PassObj>().uiTexture.transform.localScale.y,0);
			IdolPanel.GetComponent<UIPanel>().clipRange = new Vector4(0,OrigenPosition.y - IdolPanel.transform.localPosition.y,ClipRange.z,ClipRange.w);
		}
		
		// Slot 0 is visible only when some name sits above the first visible slot.
		if(NowTop >=0)
		{
			Row1Photo[0].SetActive(true);
			Row2Photo[0].SetActive(true);
			Row3Photo[0].SetActive(true);
		}
		else
		{
			Row1Photo[0].SetActive(false);
			Row2Photo[0].SetActive(false);
			Row3Photo[0].SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Reports an idol as new if its call data has a new voice or audio. It also reports new if its
	/// id appears in the per-account JSON list stored in PlayerPrefs.
	/// </summary>
	bool CheckNewEvent(int idolid)
	{
		if(Game.GameApp.Instance.SelfData.GetIdolCallDataByID(idolid) != null && Game.GameApp.Instance.SelfData.GetIdolCallDataByID(idolid).HasNewVoiceOrAudio())
		{
			return true;
		}
		
		// The key is the account id followed by a fixed suffix, so each account has its own list.
		// A result that is not a list is treated as no new photos.
		List<object> NewPhotoList = Json.Deserialize(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "NewPhotoIdolIDList",string.Empty)) as List<object>;
		
		if(NewPhotoList != null)
		{
			foreach(object o in NewPhotoList){
				// Convert.ToInt32 makes the comparison work whatever numeric type the parser
				// boxed.
				if(Convert.ToInt32(o) == idolid)
					return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Empties the lists and resets the scroll position. It moves the selection marker to the first
	/// tab unless the marker is already there or Init is running. OnZone1 fires one second later
	/// either way.
	/// </summary>
	public void Zone1Click()
	{
		ClearData();
		ReSetStat();
		if(ZoneSelect.transform.parent != ZoneTransform.GetChild(0).GetChild(0) && !WaitTextureLoad)
		{
			// After reparenting, localPosition is relative to the new tab, so the tween starts
			// from there and runs to its configured target.
			ZoneSelect.transform.parent = ZoneTransform.GetChild(0).GetChild(0);
			
			TweenPosition TP_Sel = ZoneSelect.GetComponent<TweenPosition>();
			TP_Sel.from = ZoneSelect.transform.localPosition;
			TP_Sel.Reset();
			TP_Sel.Play(true);
		}
		StartCoroutine(RunZone1(1f));
	}
	
	IEnumerator RunZone1(float wt)
	{
		yield return new WaitForSeconds(wt);
		if(OnZone1 != null)
		{
			OnZone1();
		}
	}

	/// <summary>
	/// Same steps as Zone1Click, for the second tab and OnZone2.
	/// </summary>
	public void Zone2Click()
	{
		ClearData();
		ReSetStat();
		if(ZoneSelect.transform.parent != ZoneTransform.GetChild(0).GetChild(1) && !WaitTextureLoad)
		{
			ZoneSelect.transform.parent = ZoneTransform.GetChild(0).GetChild(1);
			
			TweenPosition TP_Sel = ZoneSelect.GetComponent<TweenPosition>();
			TP_Sel.from = ZoneSelect.transform.localPosition;
			TP_Sel.Reset();
			TP_Sel.Play(true);
		}
		StartCoroutine(RunZone2(1f));
	}
	
	IEnumerator RunZone2(float wt)
	{
		yield return new WaitForSeconds(wt);
		if(OnZone2 != null)
		{
			OnZone2();
		}
	}
	
	/// <summary>
	/// Same steps as Zone1Click, for the third tab and OnZone3.
	/// </summary>
	public void Zone3Click()
	{
		ClearData();
		ReSetStat();
		if(ZoneSelect.transform.parent != ZoneTransform.GetChild(0).GetChild(2) && !WaitTextureLoad)
		{
			ZoneSelect.transform.parent = ZoneTransform.GetChild(0).GetChild(2);
			
			TweenPosition TP_Sel = ZoneSelect.GetComponent<TweenPosition>();
			TP_Sel.from = ZoneSelect.transform.localPosition;
			TP_Sel.Reset();
			TP_Sel.Play(true);
		}
		StartCoroutine(RunZone3(1f));
	}
	
	IEnumerator RunZone3(float wt)
	{
		yield return new WaitForSeconds(wt);
		if(OnZone3 != null)
		{
			OnZone3();
		}
	}
	
	/// <summary>
	/// Same steps as Zone1Click, for the fourth tab and OnZone4.
	/// </summary>
	public void Zone4Click()
	{
		ClearData();
		ReSetStat();
		if(ZoneSelect.transform.parent != ZoneTransform.GetChild(0).GetChild(3) && !WaitTextureLoad)
		{
			ZoneSelect.transform.parent = ZoneTransform.GetChild(0).GetChild(3);
			
			TweenPosition TP_Sel = ZoneSelect.GetComponent<TweenPosition>();
			TP_Sel.from = ZoneSelect.transform.localPosition;
			TP_Sel.Reset();
			TP_Sel.Play(true);
		}
		StartCoroutine(RunZone4(1f));
	}
	
	IEnumerator RunZone4(float wt)
	{
		yield return new WaitForSeconds(wt);
		if(OnZone4 != null)
		{
			OnZone4();
		}
	}		
	
	public void IdolDragRightE()
	{
		if(OnIdolDragRight != null)
		{
			OnIdolDragRight();
		}
	}
	
	/// <summary>
	/// Passes the clicked slot's idol Id to the owner's handler.
	/// </summary>
	public void IdolPicClick(GameObject Obj)
	{
		if(idolPicClick != null)
		{
			idolPicClick(Obj.GetComponent<PassObj>().Id);
		}
	}
	
	/// <summary>
	/// Toggles a favorite from the button inside a slot. It calls fixFavor if the idol is already
	/// in the focus list and addFaver otherwise. In both cases it shows the confirmation window for
	/// 1.75 seconds and then refreshes the slot's icon.
	/// </summary>
	public void AddToFavor(GameObject Obj)
	{
		if(addFaver != null && fixFavor != null)
		{
			// The button sits two levels below the slot object that carries PassObj.
			Obj = Obj.transform.parent.transform.parent.gameObject;
			if(Game.GameApp.Instance.SelfData.FindForcusIdol(Obj.GetComponent<PassObj>().Id))
			{
				addFavorWin.SetActive(true);
				addFavorWin.GetComponent<AddFavorWin>().info.SetActive(false);
				StartCoroutine(runAfterAddFavor(1.75f));
				
				fixFavor(Obj.GetComponent<PassObj>().Id);
			}
			else
			{
				addFavorWin.SetActive(true);
				addFavorWin.GetComponent<AddFavorWin>().info.SetActive(false);
				StartCoroutine(runAfterAddFavor(1.75f));
				
				addFaver(Obj.GetComponent<PassObj>().Id);
			}
			IsMyFavor(Obj);
		}
	}
	
	IEnumerator runAfterAddFavor(float wt)
	{
		yield return new WaitForSeconds(wt);
		addFavorWin.SetActive(false);
	}
	
	/// <summary>
	/// Chooses the slot's icon sprite from whether its Id is in the player's focus list.
	/// </summary>
	public void IsMyFavor(GameObject Obj)
	{
		if(Game.GameApp.Instance.SelfData.FindForcusIdol(Obj.GetComponent<PassObj>().Id))
		{
			Obj.GetComponent<PassObj>().Sprite.spriteName = "F4_p173";
		}
		else
		{
			Obj.GetComponent<PassObj>().Sprite.spriteName = "F4_p104";
		}
	}
	
	/// <summary>
	/// Returns to the top: NowTop is -1, the panel is back at its origin and the clip is centred at
	/// zero with the saved size.
	/// </summary>
	void ReSetStat()
	{
		NowTop = -1;
		IdolPanel.transform.localPosition = OrigenPosition;
		IdolPanel.GetComponent<UIPanel>().clipRange = new Vector4(0,0,ClipRange.z, ClipRange.w);
	}
	
	/// <summary>
	/// Empties all three name lists; Init and the zone clicks depend on this before refilling.
	/// </summary>
	void ClearData()
	{
		Debug.Log("Row1Name" + Row1Name.Count);
		Row1Name.Clear();
		Debug.Log("Row1Name" + Row1Name.Count);
		Row2Name.Clear();
		Row3Name.Clear();
	}
}
