/*
 * Plays queued gift-drop animations using a pool of 20 slots, where slot i is the Bezier tween,
 * sprite and label at index i of the three public lists. AddTask queues a PlayTask. Update gives a
 * waiting task the lowest free slot once its delay has run out, then sets the slot's icon and
 * optional "nameXamount" label and starts the tween. When the tween ends, its index-specific
 * handler removes the task, marks the slot free and hides its sprite and label. Icons come from a
 * gift-ID-to-sprite-name map built in Start. If the sprite's atlas lacks the icon, the named
 * atlases loaded from Resources are searched.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropItemBox : MonoBehaviour
{
	/// <summary>
	/// When assigned, every slot's sprite is switched to this atlas before the icon lookup, so it
	/// is checked first.
	/// </summary>
	public UIAtlas DefultIconAtlas;
	/// <summary>
	/// One queued drop. m_PlayIndex stays -1 until a slot is assigned, then holds that slot's
	/// index. m_WaitTimer accumulates frame time until it reaches m_WaitTimeSec.
	/// </summary>
	public class PlayTask
	{
		public int m_UIContentID;
		public int m_Amount;
		public float m_WaitTimer;
		public float m_WaitTimeSec;
		public int m_PlayIndex = -1;
	}
	/// <summary>
	/// The tween, sprite and label lists are parallel: entries with the same index form one slot.
	/// Start needs at least 20 tweens, and the sprite and label lists need an entry for every slot
	/// index that gets used.
	/// </summary>
	public List<TweenBezier> m_TweenBezierList = new List<TweenBezier>();
	public List<UISprite> m_SpriteList = new List<UISprite>();
	public List<UILabel> m_LabelList = new List<UILabel>();
	public List<PlayTask> m_TaskList = new List<PlayTask>();
	/// <summary>
	/// One busy flag per slot, true from the start of playback until that slot's end handler runs.
	/// Start fills it with 20 false entries.
	/// </summary>
	private List<bool> m_IsTweenBezierWorkList = new List<bool>();
	/// <summary>
	/// Maps a gift ID to its sprite name. Update looks a task's m_UIContentID up here directly, so
	/// a content ID missing from the gift table raises KeyNotFoundException.
	/// </summary>
	private Dictionary<int, string> m_IconNameMap = new Dictionary<int, string>();
	
	/// <summary>
	/// The task starts unassigned with a zeroed timer. A waitTimeSec of 0 lets it start on the
	/// first Update in which a slot is free.
	/// </summary>
	public void AddTask(int uiContentID, int amount, float waitTimeSec)
	{
		PlayTask task = new PlayTask();
		task.m_UIContentID = uiContentID;
		task.m_Amount = amount;
		task.m_WaitTimer = 0;
		task.m_WaitTimeSec = waitTimeSec;
		m_TaskList.Add(task);
	}
	
	/// <summary>
	/// Returns the first task whose m_PlayIndex equals playIndex, or null. A slot is only handed
	/// out while its flag is false, and it is freed only by removing its task, so at most one task
	/// holds a given index.
	/// </summary>
	private PlayTask _FindTask(int playIndex)
	{
		PlayTask findTask = null;
		for(int i = 0; i < m_TaskList.Count; ++i)
		{
			if(m_TaskList[i].m_PlayIndex == playIndex)
			{
				findTask = m_TaskList[i];
				break;
			}
		}
		return findTask;
	}
	
	/// <summary>
	/// End handler for slot 0; the other nineteen handlers repeat it with their own index. If no
	/// task holds the slot, it returns and leaves the busy flag as it was. Otherwise the task is
	/// removed and the slot is freed and hidden, ready for reuse.
	/// </summary>
	private void _OnTweenBezierEnd0()
	{
		PlayTask task = _FindTask(0);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[0] = false;
		m_SpriteList[0].gameObject.SetActive(false);
		m_LabelList[0].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd1()
	{
		PlayTask task = _FindTask(1);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[1] = false;
		m_SpriteList[1].gameObject.SetActive(false);
		m_LabelList[1].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd2()
	{
		PlayTask task = _FindTask(2);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[2] = false;
		m_SpriteList[2].gameObject.SetActive(false);
		m_LabelList[2].gameObject.SetActive(false);
	}

	private void _OnTweenBezierEnd3()
	{
		PlayTask task = _FindTask(3);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[3] = false;
		m_SpriteList[3].gameObject.SetActive(false);
		m_LabelList[3].gameObject.SetActive(false);
	}

	private void _OnTweenBezierEnd4()
	{
		PlayTask task = _FindTask(4);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[4] = false;
		m_SpriteList[4].gameObject.SetActive(false);
		m_LabelList[4].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd5()
	{
		PlayTask task = _FindTask(5);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[5] = false;
		m_SpriteList[5].gameObject.SetActive(false);
		m_LabelList[5].gameObject.SetActive(false);
	}

	private void _OnTweenBezierEnd6()
	{
		PlayTask task = _FindTask(6);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[6] = false;
		m_SpriteList[6].gameObject.SetActive(false);
		m_LabelList[6].gameObject.SetActive(false);
	}

	private void _OnTweenBezierEnd7()
	{
		PlayTask task = _FindTask(7);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[7] = false;
		m_SpriteList[7].gameObject.SetActive(false);
		m_LabelList[7].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd8()
	{
		PlayTask task = _FindTask(8);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[8] = false;
		m_SpriteList[8].gameObject.SetActive(false);
		m_LabelList[8].gameObject.SetActive(false);
	}

	private void _OnTweenBezierEnd9()
	{
		PlayTask task = _FindTask(9);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[9] = false;
		m_SpriteList[9].gameObject.SetActive(false);
		m_LabelList[9].gameObject.SetActive(false);
	}

	private void _OnTweenBezierEnd10()
	{
		PlayTask task = _FindTask(10);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[10] = false;
		m_SpriteList[10].gameObject.SetActive(false);
		m_LabelList[10].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd11()
	{
		PlayTask task = _FindTask(11);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[11] = false;
		m_SpriteList[11].gameObject.SetActive(false);
		m_LabelList[11].gameObject.SetActive(false);
	}

	private void _OnTweenBezierEnd12()
	{
		PlayTask task = _FindTask(12);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[12] = false;
		m_SpriteList[12].gameObject.SetActive(false);
		m_LabelList[12].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd13()
	{
		PlayTask task = _FindTask(13);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[13] = false;
		m_SpriteList[13].gameObject.SetActive(false);
		m_LabelList[13].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd14()
	{
		PlayTask task = _FindTask(14);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[14] = false;
		m_SpriteList[14].gameObject.SetActive(false);
		m_LabelList[14].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd15()
	{
		PlayTask task = _FindTask(15);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[15] = false;
		m_SpriteList[15].gameObject.SetActive(false);
		m_LabelList[15].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd16()
	{
		PlayTask task = _FindTask(16);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[16] = false;
		m_SpriteList[16].gameObject.SetActive(false);
		m_LabelList[16].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd17()
	{
		PlayTask task = _FindTask(17);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[17] = false;
		m_SpriteList[17].gameObject.SetActive(false);
		m_LabelList[17].gameObject.SetActive(false);
	}

	private void _OnTweenBezierEnd18()
	{
		PlayTask task = _FindTask(18);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[18] = false;
		m_SpriteList[18].gameObject.SetActive(false);
		m_LabelList[18].gameObject.SetActive(false);
	}
	
	private void _OnTweenBezierEnd19()
	{
		PlayTask task = _FindTask(19);
		if(task == null)
			return;
		m_TaskList.Remove(task);
		m_IsTweenBezierWorkList[19] = false;
		m_SpriteList[19].gameObject.SetActive(false);
		m_LabelList[19].gameObject.SetActive(false);
	}
	// Use this for initialization
	void Start ()
	{
		// With fewer than 20 tweens, Start returns before adding flags, wiring callbacks or
		// filling the icon map. Update then never finds a free slot, so queued tasks stay pending.
		if(m_TweenBezierList.Count < 20)
		{
			Debug.Log("TweenBezier not enough!");
			return;
		}
		
		// The pool size is fixed at 20, so any tweens past index 19 are never used.
		for(int i = 0; i < 20; ++i)
			m_IsTweenBezierWorkList.Add(false);
		
		// Each tween's end callback is bound to the handler with the same index, so finishing a
		// tween releases exactly its own slot.
		m_TweenBezierList[0].m_OnPlayEnd = _OnTweenBezierEnd0;
		m_TweenBezierList[1].m_OnPlayEnd = _OnTweenBezierEnd1;
		m_TweenBezierList[2].m_OnPlayEnd = _OnTweenBezierEnd2;
		m_TweenBezierList[3].m_OnPlayEnd = _OnTweenBezierEnd3;
		m_TweenBezierList[4].m_OnPlayEnd = _OnTweenBezierEnd4;
		m_TweenBezierList[5].m_OnPlayEnd = _OnTweenBezierEnd5;
		m_TweenBezierList[6].m_OnPlayEnd = _OnTweenBezierEnd6;
		m_TweenBezierList[7].m_OnPlayEnd = _OnTweenBezierEnd7;
		m_TweenBezierList[8].m_OnPlayEnd = _OnTweenBezierEnd8;
		m_TweenBezierList[9].m_OnPlayEnd = _OnTweenBezierEnd9;
		m_TweenBezierList[10].m_OnPlayEnd = _OnTweenBezierEnd10;
		m_TweenBezierList[11].m_OnPlayEnd = _OnTweenBezierEnd11;
		m_TweenBezierList[12].m_OnPlayEnd = _OnTweenBezierEnd12;
		m_TweenBezierList[13].m_OnPlayEnd = _OnTweenBezierEnd13;
		m_TweenBezierList[14].m_OnPlayEnd = _OnTweenBezierEnd14;
		m_TweenBezierList[15].m_OnPlayEnd = _OnTweenBezierEnd15;
		m_TweenBezierList[16].m_OnPlayEnd = _OnTweenBezierEnd16;
		m_TweenBezierList[17].m_OnPlayEnd = _OnTweenBezierEnd17;
		m_TweenBezierList[18].m_OnPlayEnd = _OnTweenBezierEnd18;
		m_TweenBezierList[19].m_OnPlayEnd = _OnTweenBezierEnd19;
		
		
		// Dictionary.Add throws ArgumentException if two gift entries share an m_ID.
		foreach (KeyValuePair<int, Game.GiftList> kvp in CommonData.Instance.GiftListTable.Data)
		{
			m_IconNameMap.Add(kvp.Value.m_ID, kvp.Value.m_PicName);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_TaskList.Count != 0)
		{
			// These are the fallback atlases searched when an icon is not in the sprite's current
			// atlas.
			List<string> anchorName = new List<string>();
			anchorName.Add("F4_RankIconAtlas");
			// Runs on every frame while tasks are pending. Each run reloads the atlas and applies
			// any downloaded texture.
			SetGiftItemAtlas();
			// Tasks are handled in the order they were added; tasks that already have a slot are
			// skipped.
			for(int i = 0; i < m_TaskList.Count; ++i)
			{
				if(m_TaskList[i].m_PlayIndex < 0)
				{
					int emptyIndex = -1;
					// Picks the lowest-indexed free slot.
					for(int j = 0; j < m_IsTweenBezierWorkList.Count; ++j)
					{
						if(m_IsTweenBezierWorkList[j] == false)
						{
							emptyIndex = j;
							break;
						}	
					}
					
					// With every slot busy, the loop stops, and neither this task nor any later
					// one advances its timer this frame. Delays therefore count only frames in
					// which a slot was free.
					if(emptyIndex < 0)
						break;
					
					// Example: with m_WaitTimeSec 0.5 at 60 fps (about 0.0167 s per frame), the
					// task starts after roughly 30 frames that had a free slot.
					if(m_TaskList[i].m_WaitTimer >= m_TaskList[i].m_WaitTimeSec)
					{
						m_TaskList[i].m_PlayIndex = emptyIndex;
						m_SpriteList[emptyIndex].gameObject.SetActive(true);
						if(DefultIconAtlas != null)
						{
							m_SpriteList[emptyIndex].atlas = DefultIconAtlas;
						}
						// If the current atlas lacks the icon, the sprite switches to the first
						// fallback atlas that contains it.
						if(IsSpriteInAtlas(m_SpriteList[emptyIndex].atlas, m_IconNameMap[m_TaskList[i].m_UIContentID]) == false){
							string getName = SearchAtlas(m_IconNameMap[m_TaskList[i].m_UIContentID], anchorName);
							m_SpriteList[emptyIndex].atlas = SetAtlasReference(getName);
						}
						m_SpriteList[emptyIndex].spriteName = m_IconNameMap[m_TaskList[i].m_UIContentID];

						// An amount of 0 shows only the icon and leaves the label untouched.
						if(m_TaskList[i].m_Amount != 0)
						{
							// The gift's m_UIC string is parsed as a uiContentTable key to get the
							// item name. For example, name "Gold" with amount 5 gives "GoldX5".
							// The label is moved back to its local origin and its color and
							// position tweens are restarted from the beginning.
							string itemContent = CommonData.Instance.uiContentTable.Data[ int.Parse(CommonData.Instance.GiftListTable.Data[m_TaskList[i].m_UIContentID].m_UIC) ].m_Content;
							m_LabelList[emptyIndex].text = itemContent + "X" + m_TaskList[i].m_Amount;
							m_LabelList[emptyIndex].gameObject.SetActive(true);
							m_LabelList[emptyIndex].transform.localPosition = Vector3.zero;
							TweenColor tminFadeOut = m_LabelList[emptyIndex].gameObject.GetComponent<TweenColor>();
							if(tminFadeOut != null)
							{
								tminFadeOut.enabled = true;
								tminFadeOut.Reset();
								tminFadeOut.Play (true);
							}
							TweenPosition tweenPos = m_LabelList[emptyIndex].gameObject.GetComponent<TweenPosition>();
							if (tweenPos != null)
							{
								tweenPos.enabled = true;
								tweenPos.Reset();
								tweenPos.Play(true);
							}
						}
						
						// Marking the slot busy here keeps later tasks in this loop from taking
						// the same index.
						m_IsTweenBezierWorkList[emptyIndex] = true;
						m_TweenBezierList[emptyIndex].Reset();
						m_TweenBezierList[emptyIndex].Play();
					}
					else
					{
						// Counts only while the task is unassigned and some slot is free.
						m_TaskList[i].m_WaitTimer += Time.deltaTime;
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads the atlas under "Picture/DefultTexture/". The as cast yields null when no asset of
	/// that name loads as a UIAtlas.
	/// </summary>
	public UIAtlas SetAtlasReference(string atlasName){
		UIAtlas newAtlas = Resources.Load("Picture/DefultTexture/" + atlasName, typeof(UIAtlas))as UIAtlas;
		return newAtlas;
	}
	
	/// <summary>
	/// If the download manager holds a texture under the same atlas name, it replaces the atlas
	/// material's main texture.
	/// </summary>
	public void SetGiftItemAtlas(){
		UIAtlas newAtlas = SetAtlasReference("F4_RankIconAtlas");
		
		Texture2D mat = null;
		DownLoadManager.Instance.PngDic.TryGetValue("F4_RankIconAtlas", out mat);
		if(mat != null){
			newAtlas.spriteMaterial.mainTexture = mat;
		}
	}
	
	/// <summary>
	/// Checks the atlases in list order, loading each from Resources, and returns the first name
	/// containing the sprite. Returns string.Empty if none contains it.
	/// </summary>
	public string SearchAtlas(string spriteName ,List<string> AtlasName){
		for(int i = 0 ; i < AtlasName.Count;i ++){
			foreach(UIAtlas.Sprite sprite in SetAtlasReference( AtlasName[i] ).spriteList){
				if(sprite.name == spriteName){
					return AtlasName[i];
				}
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Linear scan comparing sprite names exactly.
	/// </summary>
	public bool IsSpriteInAtlas(UIAtlas atlas, string spriteName){
		foreach(UIAtlas.Sprite sprite in atlas.spriteList){
			if(sprite.name == spriteName){
				return true;
			}
		}
		return false;
	}
	
}
