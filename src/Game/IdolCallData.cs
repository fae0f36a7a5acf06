using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Per-idol unlock state. The New lists hold IDs unlocked since they were last cleared.
	/// </summary>
	public class IdolCallData
	{
		private int m_IdolID = -1;
		private bool m_CanCatchCall;
		private List<string> m_UnLockVoiceList;
		private List<string> m_NewVoiceList;
		private List<string> m_UnLockAudioList;
		private List<string> m_NewAudioList;
		
		public IdolCallData()
		{
			// Overrides the -1 field initializer, so new instances start with IdolID 0.
			m_IdolID = 0;
			m_CanCatchCall = true;
			m_UnLockVoiceList = new List<string>();
			m_NewVoiceList = new List<string>();
			m_UnLockAudioList = new List<string>();
			m_NewAudioList = new List<string>();
		}
		
		/// <summary>
		/// 偶像的ID
		/// </summary>
		public int IdolID 
		{
			get {return m_IdolID;}
			set {m_IdolID = value;}
		}
		
		/// <summary>
		/// 是否可以接此種偶像的來電
		/// </summary>
		public bool CanCatchCall
		{
			get { return m_CanCatchCall; }
			set { m_CanCatchCall = value; }
		}
		
		/// <summary>
		/// 已解鎖的語音清單
		/// </summary>
		public List<string> UnLockVoiceList
		{
			// The setter replaces the list itself. The Add and Is methods then work on whatever
			// list was set last.
			get { return m_UnLockVoiceList; }
			set { m_UnLockVoiceList = value; }
		}
		
		/// <summary>
		/// 加入已解鎖的語音，包含 NewVoiceList
		/// </summary>
		/// <param name='VoiceID'>
		/// Voice ID
		/// </param>
		public void AddUnLockVoice(string VoiceID)
		{
			// 加入解鎖清單
			if(!m_UnLockVoiceList.Contains(VoiceID))
			{
				// An ID is marked new only on its first unlock, so repeat unlocks add nothing to
				// NewVoiceList.
				m_UnLockVoiceList.Add(VoiceID);
				
				// 加入新解鎖清單
				AddNewVoice(VoiceID);
			}
			
			// 補充解鎖該偶像的1通電話
			string PhoneName1Voice = VoiceID.Substring(0, VoiceID.IndexOf('-')) + "-1";
			// VoiceID must contain '-', otherwise IndexOf returns -1 and Substring throws. The
			// phone's "-1" voice is always unlocked too, e.g. "12-3" also adds "12-1".
			if(!m_UnLockVoiceList.Contains(PhoneName1Voice))
			{
				m_UnLockVoiceList.Add(PhoneName1Voice);
				
				// 加入新解鎖清單
				AddNewVoice(PhoneName1Voice);
			}
		}
		
		/// <summary>
		/// 初始化已解鎖的語音用 ； 1.無法成為NEW圖示 2.會自動恢復初始狀態第一個語音
		/// </summary>
		/// <param name='VoiceID'>
		/// 語音代號
		/// </param>
		public void InitialAddUnLockVoice(string VoiceID)
		{
			// 加入解鎖清單
			if(!m_UnLockVoiceList.Contains(VoiceID))
			{
				m_UnLockVoiceList.Add(VoiceID);
			}
			
			// 補充解鎖該偶像的1通電話
			string PhoneName1Voice = VoiceID.Substring(0, VoiceID.IndexOf('-')) + "-1";
			// Here the prefix is everything before the dash, e.g. "12-4" adds "12-1". The New lists
			// are untouched, so nothing shows as new.
			if(!m_UnLockVoiceList.Contains(PhoneName1Voice))
			{
				m_UnLockVoiceList.Add(PhoneName1Voice);
			}
		}
		
		/// <summary>
		/// 初始化已解鎖的歌聲用 ； 無法成為NEW圖示
		/// </summary>
		/// <param name='AudioID'>
		/// 歌聲代號
		/// </param>
		public void InitialAddUnLockAudio(string AudioID)
		{
			// 加入解鎖清單
			if(!m_UnLockAudioList.Contains(AudioID))
			{
				m_UnLockAudioList.Add(AudioID);
			}
		}
		
		/// <summary>
		/// Is the voice unlock.
		/// </summary>
		/// <returns>
		/// The unlock voice.
		/// </returns>
		/// <param name='VoiceID'>
		/// Voice ID
		/// </param>
		public bool IsUnlockVoice(string VoiceID)
		{
			return m_UnLockVoiceList.Contains(VoiceID);
		}
		
		/// <summary>
		/// 剛解鎖的語音清單
		/// </summary>
		public List<string> NewVoiceList
		{
			get { return m_NewVoiceList; }
			set { m_NewVoiceList = value; }
		}
		
		/// <summary>
		/// 加入新解鎖的語音
		/// </summary>
		/// <param name='VoiceID'>
		/// Voice ID
		/// </param>
		public void AddNewVoice(string VoiceID)
		{
			// No duplicate check. Callers inside this class add only IDs that were not yet
			// unlocked.
			m_NewVoiceList.Add(VoiceID);
		}
		
		/// <summary>
		/// 移除全部的新語音狀態
		/// </summary>
		public void ReMoveAllIsNewVoice()
		{
			// Clears only the new marks; unlocked voices stay unlocked.
			m_NewVoiceList.Clear();
		}
		
		/// <summary>
		/// Determines is the voice clip new
		/// </summary>
		/// <param name='VoiceID'>
		/// Voice ID
		/// </param>
		public bool IsNewVoice(string VoiceID)
		{
			return m_NewVoiceList.Contains(VoiceID);
		}
		
		/// <summary>
		/// 判斷來電內容中的語音是否已經解鎖，提醒用戶已有重複來電內容
		/// </summary>
		/// <param name='VoiceID'>
		/// Voice ID
		/// </param>
		public bool IsDuplicateVoice(string VoiceID)
		{
			// This is the same check as IsUnlockVoice. It must be called before AddUnLockVoice,
			// because afterwards it is always true.
			return m_UnLockVoiceList.Contains(VoiceID);
		}
		
		/// <summary>
		/// 剛解鎖的歌聲清單
		/// </summary>
		public List<string> NewAudioList
		{
			get { return m_NewAudioList; }
			set { m_NewAudioList = value; }
		}
		
		/// <summary>
		/// 加入新解鎖的歌聲
		/// </summary>
		/// <param name='AudioID'>
		/// Audio ID
		/// </param>
		public void AddNewAudio(string AudioID)
		{
			m_NewAudioList.Add(AudioID);
		}
		
		/// <summary>
		/// 判斷該歌聲是否已解鎖過
		/// </summary>
		/// <param name='AudioID'>
		/// Audio ID
		/// </param>
		public bool IsUnlockAudio(string AudioID)
		{
			return m_UnLockAudioList.Contains(AudioID);
		}
		
		/// <summary>
		/// 已解鎖的歌聲清單
		/// </summary>
		public List<string> UnLockAudioList
		{
			get { return m_UnLockAudioList; }
			set { m_UnLockAudioList = value; }
		}
		
		/// <summary>
		/// 加入已解鎖的歌聲，包含 NewAudioList
		/// </summary>
		/// <param name='AudioID'>
		/// Audio ID
		/// </param>
		public void AddUnLockAudio(string AudioID)
		{
			// 加入解鎖清單
			if(!m_UnLockAudioList.Contains(AudioID))
			{
				// Unlike voices, no "-1" companion entry is added here.
				m_UnLockAudioList.Add(AudioID);
				
				// 加入新解鎖清單
				AddNewAudio(AudioID);
			}
		}
		
		/// <summary>
		/// 移除所有為新歌聲的狀態
		/// </summary>
		public void ReMoveAllIsNewAudio()
		{
			m_NewAudioList.Clear();
		}
		
		/// <summary>
		/// 判斷該歌聲是否為剛解鎖的
		/// </summary>
		/// <param name='AudioID'>
		/// Audio ID
		/// </param>
		public bool IsNewAudio(string AudioID)
		{
			return m_NewAudioList.Contains(AudioID);
		}
		
		/// <summary>
		/// 判斷來電內容中的歌聲是否已經解鎖，提醒用戶已有重複來電內容
		/// </summary>
		/// <param name='AudioID'>
		/// Audio ID
		/// </param>
		public bool IsDuplicateAudio(string AudioID)
		{
			return m_UnLockAudioList.Contains(AudioID);
		}
		
		/// <summary>
		/// 本次來電內容是否有新解鎖語音or歌聲
		/// </summary>
		/// <returns>
		/// true是有，false是無
		/// </returns>
		public bool HasNewVoiceOrAudio()
		{
			// Stays true until ReMoveAllIsNewVoice and ReMoveAllIsNewAudio have both cleared their
			// lists.
			return m_NewVoiceList.Count > 0 || m_NewAudioList.Count > 0;
		}
	}
}
