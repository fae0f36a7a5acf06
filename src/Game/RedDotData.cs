/*
 * Keeps one idol's chat state: a list of talk events, a per-chat log of voice entries, an
 * affection value (heart) with its level, and a queue of voice names that are delivered at random
 * times inside hour windows read from CommonData tables. HeartUP drives progress: it may raise the
 * level, create call data at level 2, open the voice queue, and store newly unlocked photo IDs in
 * PlayerPrefs. Voices flow from ReSetVoiceList into the queue, SetVoicePassTime or NextVoiceTime
 * picks the next delivery time, and TalkEvenVoiceCheck.Check pops a due voice into SaveTalk_Voice,
 * which logs it and reschedules. State is shared through CommonData.Instance tables and
 * GameApp.Instance.SelfData.
 */
using System;
using MiniJSON;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


namespace Game
{

    /// <summary>
    /// Per-idol chat model. Most voice scheduling and event reset methods read GetBestNewTalkEvent
    /// and so expect the event list to be non-empty when they are called.
    /// </summary>
    public class IdolTalkData
    {
        /// <summary>
        /// The -1 initializers are replaced in the constructor, so a new instance starts with id 0,
        /// heart 0 and level 1.
        /// </summary>
        private int m_Id = -1;
        private int m_Heart = -1;
        private int m_HeartLv = -1;
        /// <summary>
        /// Highest level ever reached. Raised by the GetHeartLv setter and by HeartUP, and never
        /// lowered by either of them.
        /// </summary>
        private int m_HeartMaxLvInHistory = -1;
        private string m_Name = string.Empty;
        private string m_Icon = string.Empty;
        /// <summary>
        /// DateTime.MinValue here means no delay is set; OverDelayTime then accepts any voice time.
        /// </summary>
        private DateTime m_DelayEnd;
        /// <summary>
        /// Scheduled time of the next voice delivery. DateTime.MinValue means nothing is scheduled
        /// yet, which SetVoicePassTime and NextVoiceTime treat in different ways.
        /// </summary>
        private DateTime m_VoicePassTime;
        /// <summary>
        /// Chooses which MsgHandler save call SaveChatToServer makes.
        /// </summary>
        public enum SaveType
        {
            Player,
            Idol
        }
        /// <summary>
        /// Chat history. For the official idol the newest event is at index 0; for every other idol
        /// it is the last element (see GetBestNewTalkEvent).
        /// </summary>
        private List<TalkEvent> TalkEventList;
        /// <summary>
        /// Queue of voice names. Index 0 is the next voice to be delivered, and its name also
        /// selects the hour window from CallTimeTable.
        /// </summary>
        private List<string> TalkVoiceList;
        private bool m_OnQuick;

        /// <summary>
        /// Voice log per chat, keyed by chat ID. SaveTalk_Voice adds entries under the newest
        /// event's chat ID.
        /// </summary>
        Dictionary<int, TalkGift> m_TalkGift;

        public IdolTalkData()
        {
            TalkEventList = new List<TalkEvent>();
            m_TalkGift = new Dictionary<int, TalkGift>();
            TalkVoiceList = new List<string>();
            m_Id = 0;
            m_Name = string.Empty;
            m_Icon = string.Empty;
            m_Heart = 0;
            m_HeartLv = 1;
            m_HeartMaxLvInHistory = 1;
        }


        #region 設定與回傳變數
        //設定變數//
        public int GetId { get { return m_Id; } set { m_Id = value; } }
        public int GetHeart { get { return m_Heart; } set { m_Heart = value; } }
        /// <summary>
        /// Setting a level above the stored historic maximum also raises that maximum; setting a
        /// lower level leaves it unchanged.
        /// </summary>
        public int GetHeartLv { get { return m_HeartLv; } set { m_HeartLv = value; if (value > m_HeartMaxLvInHistory) m_HeartMaxLvInHistory = value; } } //當等級成長時把最高歷史紀錄記下
        public int GetHeartMaxLvInHistory { get { return m_HeartMaxLvInHistory; } set { m_HeartMaxLvInHistory = value; } }
        public string GetName { get { return m_Name; } set { m_Name = value; } }
        public string GetIcon { get { return m_Icon; } set { m_Icon = value; } }
        public DateTime GetDelayEnd { get { return m_DelayEnd; } set { m_DelayEnd = value; } }
        public DateTime GetVoicePassTime { get { return m_VoicePassTime; } set { m_VoicePassTime = value; } }

        //使用變數//
        public List<string> GetTalkVoiceList { get { return TalkVoiceList; } set { TalkVoiceList = value; } }
        public List<TalkEvent> GetTalkEventList { get { return TalkEventList; } set { TalkEventList = value; } }
        public bool GetOnQuick { get { return m_OnQuick; } set { m_OnQuick = value; } }
        public Dictionary<int, TalkGift> GetTalkGift { get { return m_TalkGift; } }
        /// <summary>
        /// Adds an empty TalkGift for the key only if none exists, so repeated calls never replace
        /// a log that is already filled.
        /// </summary>
        public void SetTalkGift(int Key)
        {
            if (!m_TalkGift.ContainsKey(Key))
            {
                TalkGift TG = new TalkGift();
                m_TalkGift.Add(Key, TG);
            }
        }

        /// <summary>
        /// Same as above but with a caller-supplied value. On a duplicate key the existing entry
        /// stays and Value is dropped.
        /// </summary>
        public void SetTalkGift(int Key, TalkGift Value)
        {
            if (!m_TalkGift.ContainsKey(Key))
            {
                m_TalkGift.Add(Key, Value);
            }
        }

        /// <summary>
        /// Opens the voice queue once: only when heart is at least 1, the level is at least half of
        /// favorcTable's level-1 amount (integer division, so an amount of 10 needs level 5), and
        /// the queue is empty. Scheduling is then run on the instance that SelfData returns for
        /// this idol's ID.
        /// </summary>
        private void CheckOpenVoice(int Heart, int HeartLv)
        {
            // The queue-empty test keeps later heart gains from refilling and rescheduling a queue
            // that already holds voices.
            if (Heart >= (1) && HeartLv >= CommonData.Instance.favorcTable.Get_Amount(1) / 2 && TalkVoiceList.Count <= 0)
            {
                ReSetVoiceList();
                GameApp.Instance.SelfData.SelectIdol(GetId).SetVoicePassTime();
            }
        }

        //追加代碼//
        public void SetVoicePassTime()
        {
            // Nothing to schedule without a queued voice, and CallTimeTable needs TalkVoiceList[0]
            // below.
            if (TalkVoiceList.Count <= 0)
            {
                return;
            }

            //活動活話不顯示發送時間
            if (GetBestNewTalkEvent().GetEventType == 2 || GetBestNewTalkEvent().GetEventType == 3)
            {
                return;
            }

            // S[0] and S[1] are parsed as whole hours: the start and end of the window in which
            // the next voice may arrive.
            string[] S = CommonData.Instance.CallTimeTable.Get_TimeArray(TalkVoiceList[0]);

            // A new time is picked when none exists yet or when the stored time is at least 12
            // hours old. Otherwise the current schedule is kept, unless exactly one voice remains.
            if (GetVoicePassTime == DateTime.MinValue || ServerTime.Now.DateTime >= GetVoicePassTime.AddHours(12))
            {
                // Random minute offset inside the window. Unity's int Random.Range excludes its
                // maximum, so for S = {"9","12"} this gives 0..179 minutes.
                double AddMIn = UnityEngine.Random.Range(0, (int.Parse(S[1]) - int.Parse(S[0])) * 60);
                // A time-only string parses to today's date at that hour, so the example becomes
                // today 09:00 plus the offset, at most 11:59.
                GetVoicePassTime = DateTime.Parse(S[0] + ":00").AddMinutes(AddMIn);
                // The random pick can be in the past or too close to the delay end, so it is
                // nudged forward until Check accepts it.
                ReSetVoiceTime();
                int i = (int)(GLib.GUtTime.DateTimeToTimeStamp(GetVoicePassTime) - GLib.GUtTime.TimeStamp);
                Debug.Log("ID:" + (11150 + GetId) + "Content: " + (11150 + GetId).ToString() + "Time: " + (i));
                Debug.Log("!!!!!!GetVoicePassTime 1: " + GetVoicePassTime);
            }
            else if (TalkVoiceList.Count == 1)
            {
                NextVoiceTime();
                Debug.Log("!!!!!!GetVoicePassTime 2: " + GetVoicePassTime);
            }
        }

        /// <summary>
        /// Accepts the current GetVoicePassTime only if it is in the future, falls inside the SS
        /// hour window on its own date, and is outside the ±10 minute band around GetDelayEnd. The
        /// window is rebuilt from the pass time's date on each call, so a time nudged past midnight
        /// is checked against the next day's window.
        /// </summary>
        public bool Check(string[] SS)
        {
            // Uses the short date pattern "d" and then parses it back, so the string round-trip
            // relies on the same current culture for both ToString and Parse.
            DateTime Before = DateTime.Parse(GetVoicePassTime.ToString("d") + " " + SS[0] + ":00");
            string After;
            // Hour 24 cannot be parsed as a time of day, so an end of "24" is treated as 23:59 on
            // the same date.
            if (SS[1].CompareTo("24") == 0)
            {
                SS[1] = "23";
                After = GetVoicePassTime.ToString("d") + " " + SS[1] + ":59";
            }
            else
            {
                After = GetVoicePassTime.ToString("d") + " " + SS[1] + ":00";
            }
            DateTime End = DateTime.Parse(After);


            bool NoicePassVlalid = GetVoicePassTime > ServerTime.Now.DateTime ;//檢查

            // Both ends are inclusive: with a 9 to 12 window, 09:00 and 12:00 both pass.
            bool Check1 = TimeBetween(Before, GetVoicePassTime, End);//檢查:是否在設定的範圍內
            bool Check2 = OverDelayTime(GetVoicePassTime);

            return NoicePassVlalid && Check1 && Check2;
        }

        /// <summary>
        /// Pushes GetVoicePassTime forward in random 30 to 90 minute steps until Check passes. It
        /// does nothing when the queue is empty.
        /// </summary>
        public void ReSetVoiceTime()
        {
            if (TalkVoiceList.Count > 0)
            {
                string[] SS = CommonData.Instance.CallTimeTable.Get_TimeArray(TalkVoiceList[0]);

                // Each failed step moves the time later. Example: window 9 to 12, time 08:50
                // fails, plus 45 minutes gives 09:35, which passes if it is still in the future
                // and clear of the delay band.
                while (!Check(SS))
                {
                    GetVoicePassTime = GetVoicePassTime.AddSeconds(UnityEngine.Random.Range(30 * 60, 90 * 60));//30~90分鐘變動
                }
            }
        }

        /// <summary>
        /// Schedules the following voice about 12 hours after the current pass time plus a random
        /// offset inside the window, then nudges the result the same way as ReSetVoiceTime.
        /// </summary>
        public void NextVoiceTime()
        {
            if (TalkVoiceList.Count > 0)
            {
                // Without a first schedule there is nothing to advance from; SetVoicePassTime sets
                // the first time instead.
                if(GetVoicePassTime == DateTime.MinValue)
                {
                    return;
                }

                // Starting from the old time keeps deliveries roughly twice a day. The random
                // minutes then spread the result within the window width.
                GetVoicePassTime = GetVoicePassTime.AddHours(12);
                string[] S = CommonData.Instance.CallTimeTable.Get_TimeArray(TalkVoiceList[0]);
                double AddMIn = UnityEngine.Random.Range(0, (int.Parse(S[1]) - int.Parse(S[0])) * 60);
                GetVoicePassTime = GetVoicePassTime.AddMinutes(AddMIn);

                while (!Check(S))
                {
                    GetVoicePassTime = GetVoicePassTime.AddSeconds(UnityEngine.Random.Range(30 * 60, 90 * 60));//30~90分鐘變動
                }
            }
        }

        /// <summary>
        /// Returns false when the time falls within 10 minutes of DelayEnd. The comparisons are
        /// strict, so with DelayEnd 15:00 every time from 14:50 to 15:10 inclusive is rejected.
        /// </summary>
        public bool OverDelayTime(DateTime VoicePassTime)
        {
            if (GetDelayEnd == DateTime.MinValue)
            {
                return true;
            }
            return VoicePassTime < GetDelayEnd.AddMinutes(-10) || GetDelayEnd.AddMinutes(+10) < VoicePassTime;
        }

        /// <summary>
        /// Inclusive range test used by Check.
        /// </summary>
        public bool TimeBetween(DateTime Start, DateTime Now, DateTime End)
        {
            return Start <= Now && Now <= End;
        }

        /// <summary>
        /// Logs a delivered voice against the newest event's chat, then schedules the next voice
        /// and persists idol and gift data through SelfData.
        /// </summary>
        public void SaveTalk_Voice(string VoiceName, int idolid)
        {
            int ChatID = GetBestNewTalkEvent().GetChatId;
            // An event that already has a player answer gets the voice logged after the answer;
            // otherwise it is logged before it.
            bool isPlayerAnsEvent = GetBestNewTalkEvent().GetPlayerAns == string.Empty ? false : true;
            // SetTalkGift already skips existing keys. This guard only makes sure the indexer
            // below finds an entry.
            if (!GetTalkGift.ContainsKey(ChatID))
            {
                SetTalkGift(ChatID);
            }
            if (!isPlayerAnsEvent)
            {
                // Each logged voice adds one CreatTime entry, so CreatTime grows together with the
                // sum of the Before and After lists for entries added here.
                GetTalkGift[ChatID].AddCreatTime(GetVoicePassTime.ToString());
                // Entries are stored as "IV," followed by the voice name. Readers of the log tell
                // entry kinds apart by this prefix.
                GetTalkGift[ChatID].AddBeforePlayerAns("IV," + VoiceName);
            }
            else
            {
                GetTalkGift[ChatID].AddCreatTime(GetVoicePassTime.ToString());
                GetTalkGift[ChatID].AddAfterPlayerAns("IV," + VoiceName);
            }
            // Must run after the log entry, because the stored creation time is the pass time of
            // the voice that was just delivered.
            NextVoiceTime();

            // Both saves run after rescheduling, so the persisted idol data already holds the next
            // pass time.
            GameApp.Instance.SelfData._setIdolData(idolid);
            GameApp.Instance.SelfData._setIdolTalkGiftData(idolid);
        }
        //追加代碼//



        public string OutputTalkVoiceBuffer()
        {
            // Pops the head of the queue. When that empties the queue, it is refilled at once, so
            // the list keeps holding voices after a delivery.
            if (TalkVoiceList.Count > 0)
            {
                string Temp = TalkVoiceList[0];
                TalkVoiceList.RemoveAt(0);
                if (TalkVoiceList.Count <= 0)
                {
                    ReSetVoiceList();
                }
                return Temp;
            }
            else
            {
                // An empty queue is refilled from CallTable and the pop is retried. This only ends
                // if the table returns at least one voice for this ID.
                ReSetVoiceList();
                return OutputTalkVoiceBuffer();
            }
        }

        /// <summary>
        /// Replaces the whole queue with CallTable's audio list for this idol's ID; nothing already
        /// queued is kept.
        /// </summary>
        public void ReSetVoiceList()
        {
            TalkVoiceList = CommonData.Instance.CallTable.Get_AudioList(GetId);
        }
        #endregion

        #region 對話事件操作
        /// <summary>
        /// Appends without checking for duplicate chat IDs.
        /// </summary>
        public void AddTalkEvent(TalkEvent TE)
        {
            TalkEventList.Add(TE);
        }
        /// <summary>
        /// Builds an event with only time, chat ID and type set; all other fields keep TalkEvent's
        /// -1, empty or false defaults.
        /// </summary>
        public void AddTalkEvent(DateTime Creatime, int ChatId, int eventType)
        {
            TalkEvent TE = new TalkEvent();
            TE.GetCreatTime = Creatime;
            TE.GetChatId = ChatId;
            TE.GetEventType = eventType;
            TalkEventList.Add(TE);
        }
        public void RemoveAtTalkEvent(int index)
        {
            TalkEventList.RemoveAt(index);
        }
        public void RemoveRangeTalkEvent(int index, int count)
        {
            TalkEventList.RemoveRange(index, count);
        }
        /// <summary>
        /// Returns the newest event, which is the first element for the official idol and the last
        /// for every other idol, or null when the list is empty.
        /// </summary>
        public TalkEvent GetBestNewTalkEvent()
        {
            if (TalkEventList.Count > 0)
            {
                if (GetId == GameApp.Instance.SelfData.OfficialId)
                {
                    return TalkEventList[0];
                }
                else
                {
                    return TalkEventList[TalkEventList.Count - 1];
                }
            }
            return null;
        }
        /// <summary>
        /// Renumbers every event's GetIndexId to its list position first, then returns the position
        /// of the first event with the chat ID, or -1 if none matches.
        /// </summary>
        public int FindTalkEventIndexWithChatId(int ChatId)
        {
            ReSetTalkEventIndexId();
            for (int i = 0; i < TalkEventList.Count; i++)
            {
                if (TalkEventList[i].GetChatId == ChatId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Linear search returning the first matching event or null. Unlike the index version it
        /// does not renumber.
        /// </summary>
        public TalkEvent FindTalkEventWithChatId(int ChatId)
        {
            foreach (TalkEvent TE in TalkEventList)
            {
                if (TE.GetChatId == ChatId)
                {
                    return TE;
                }
            }
            return null;
        }
        /// <summary>
        /// part
        /// </summary>
        /// <param name="ChatId"></param>
        public void BackToEventHead(int ChatId)
        {
            ReSetTalkEventIndexId();
            if (GetBestNewTalkEvent().GetChatId == ChatId)
            {
                // For the official idol the newest event is at index 0, so this loop removes from
                // the front of the list; for others it removes from the end.
                while (GetBestNewTalkEvent().GetEventType != 0)
                {
                    TalkEventList.Remove(GetBestNewTalkEvent());
                }
                GetBestNewTalkEvent().GetCreatTime = ServerTime.Now.DateTime;
                // IndexId and NextChatId go back to their -1 "unset" defaults and PlayerAns to
                // empty, which ReadAllMsg and SaveTalk_Voice read as "no answer yet".
                GetBestNewTalkEvent().GetIndexId = -1;
                GetBestNewTalkEvent().GetNextChatId = -1;
                GetBestNewTalkEvent().GetPlayerAns = string.Empty;
                GetBestNewTalkEvent().GetReaded = false;
            }
            else
            {
                Debug.Log("BackToEventHead Error");
            }
        }
        /// <summary>
        /// 全部
        /// </summary>
        public void BackToEventHead()
        {
            ReSetTalkEventIndexId();
            while (GetBestNewTalkEvent().GetEventType != 0)
            {
                TalkEventList.Remove(GetBestNewTalkEvent());
            }
            GetBestNewTalkEvent().GetCreatTime = ServerTime.Now.DateTime;
            GetBestNewTalkEvent().GetIndexId = -1;
            GetBestNewTalkEvent().GetNextChatId = -1;
            GetBestNewTalkEvent().GetPlayerAns = string.Empty;
            GetBestNewTalkEvent().GetReaded = false;
        }
        /// <summary>
        /// Restarts the story: keeps only the chat ID and type of the first event, clears all
        /// events and all voice logs, and adds one fresh event stamped with the current server
        /// time. It needs at least one event.
        /// </summary>
        public void ReStory()
        {
            TalkEvent TE = new TalkEvent();
            TE.GetCreatTime = ServerTime.Now.DateTime;
            TE.GetChatId = TalkEventList[0].GetChatId;
            TE.GetEventType = TalkEventList[0].GetEventType;
            TalkEventList.Clear();
            GetTalkGift.Clear();
            AddTalkEvent(TE);
        }
        /// <summary>
        /// Sets each event's GetIndexId to its current position. Removals leave stale indices until
        /// this is called again.
        /// </summary>
        public void ReSetTalkEventIndexId()
        {
            for (int i = 0; i < TalkEventList.Count; i++)
            {
                TalkEventList[i].GetIndexId = i;
            }
        }

        /// <summary>
        /// Marks as handled only the events the player has answered; unanswered events keep their
        /// read flag.
        /// </summary>
        public void ReadAllMsg()
        {
            for (int i = 0; i < TalkEventList.Count; i++)
            {
                if (TalkEventList[i].GetPlayerAns != string.Empty)
                {
                    TalkEventList[i].GetReaded = true;
                }
            }
        }

        /// <summary>
        /// Sets the player-seen flag on every event, whatever its answer state.
        /// </summary>
        public void PlayerReadMsg()
        {
            for (int i = 0; i < TalkEventList.Count; i++)
            {
                TalkEventList[i].GetPlayerRead = true;
            }
        }

        /// <summary>
        /// Adds affection and raises the level at most once per call: if the new heart reaches
        /// favorcTable's amount for the current level (and the level is below 10), that amount is
        /// subtracted and the level goes up by one. Example: level 2, heart 80, amount 100, add 30
        /// gives 110, so heart becomes 10 at level 3.
        /// </summary>
        public void HeartUP(int AddCount)
        {
            // Values from before the gain, kept for the photo comparison at the end.
            int PrevHeart = m_Heart;
            int PrevHeartLv = m_HeartLv;
            int OldHeart = m_HeartLv * CommonData.Instance.favorcTable.Get_Amount(m_HeartLv) + m_Heart;//算出舊有好感數值
            OldHeart += AddCount;
            m_Heart += AddCount;
            // A gain large enough to cover two thresholds still raises only one level; the rest
            // stays in m_Heart above the next threshold.
            if (m_HeartLv < 10 && (this.m_Heart >= CommonData.Instance.favorcTable.Get_Amount(m_HeartLv)))
            {
                this.m_Heart -= CommonData.Instance.favorcTable.Get_Amount(m_HeartLv);
                m_HeartLv++;
                // Called after the increment, so it sees the new level; reaching exactly level 2
                // creates the call data.
                CheckNewIdolCall();
                if (m_HeartMaxLvInHistory < m_HeartLv)
                {
                    m_HeartMaxLvInHistory = m_HeartLv;
                }
            }

            // Copies the result onto the newest event, so the list must not be empty here.
            GetBestNewTalkEvent().GetHeart = m_Heart;
            GetBestNewTalkEvent().GetHeartLv = m_HeartLv;

            // The voice check sees the values after any level-up; the photo check gets the values from before the gain.
            CheckOpenVoice(m_Heart, m_HeartLv);
            CheckNewPhoto(PrevHeart, PrevHeartLv);
        }

        /// <summary>
        /// True if any event has the chat ID; a linear scan with no renumbering.
        /// </summary>
        public bool CheckChatId(int ChatId)
        {
            for (int i = 0; i < TalkEventList.Count; i++)
            {
                if (TalkEventList[i].GetChatId == ChatId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts the events of type 2.
        /// </summary>
        public int GetAVGCount()
        {
            int count = 0;
            foreach (TalkEvent TE in TalkEventList)
            {
                if (TE.GetEventType == 2)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Maps the type 2 event count of 1 to 5 onto the fixed values 1033 to 1037, and returns -1
        /// for any other count, including 0.
        /// </summary>
        public int SelectAVGIconText()
        {
            int Temp = GetAVGCount();
            if (Temp == 1)
            {
                return 1033;
            }
            else if (Temp == 2)
            {
                return 1034;
            }
            else if (Temp == 3)
            {
                return 1035;
            }
            else if (Temp == 4)
            {
                return 1036;
            }
            else if (Temp == 5)
            {
                return 1037;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Same mapping for a count passed in by the caller.
        /// </summary>
        public int SelectAVGIconText(int i)
        {
            if (i == 1)
            {
                return 1033;
            }
            else if (i == 2)
            {
                return 1034;
            }
            else if (i == 3)
            {
                return 1035;
            }
            else if (i == 4)
            {
                return 1036;
            }
            else if (i == 5)
            {
                return 1037;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Finds photos unlocked by the latest gain: photos already reached with the old values are
        /// collected, photos reached now that are neither in that set nor already stored are
        /// appended to the per-account "NewPhotoIDList" in PlayerPrefs, and this idol's ID is added
        /// once to "NewPhotoIdolIDList" when any were added.
        /// </summary>
        private void CheckNewPhoto(int OldHeartNumber, int HeartLv)
        {
            bool newOpen = false;
            bool saveNewPhoto = true;
            // A missing or unparsable key yields null from the JSON parse and is treated as an
            // empty list.
            List<object> NewPhotoIDList = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "NewPhotoIDList", string.Empty)) as List<object>;
            if (NewPhotoIDList == null)
                NewPhotoIDList = new List<object>();

            List<string> OldPhotoIDList = new List<string>();
            OldPhotoIDList = Set_OldPhotoIDList(OldHeartNumber, HeartLv);
            newOpen = Set_NewPhoto(NewPhotoIDList, OldPhotoIDList);

            // The list is written back on every call, even when nothing was added.
            PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "NewPhotoIDList", Json.Serialize(NewPhotoIDList ));

            if (newOpen)
            {
                List<object> NewPhotoIdolIDList = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "NewPhotoIdolIDList", string.Empty)) as List<object>;
                if (NewPhotoIdolIDList == null)
                    NewPhotoIdolIDList = new List<object>();

                saveNewPhoto = true;
                foreach (object obj in NewPhotoIdolIDList)
                {
                    // Convert.ToInt32 is used because parsed JSON numbers come back as objects,
                    // not int, so a direct cast would fail.
                    if (Convert.ToInt32(obj) == m_Id)
                    {
                        saveNewPhoto = false;
                        break;
                    }
                }

                if (saveNewPhoto)
                {
                    NewPhotoIdolIDList.Add(m_Id);
                    PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "NewPhotoIdolIDList", Json.Serialize(NewPhotoIdolIDList));
                }
            }
        }

        /// <summary>
        /// Collects the pay type 1 photos across the six picture lists that the given old heart
        /// value and level already unlock.
        /// </summary>
        private List<string> Set_OldPhotoIDList(int OldHeartNumber, int HeartLv)
        {
            List<string> OldPhotoIDList = new List<string>();

            #region pic1
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic01List(m_Id).Count; i++)
            {
                if (CommonData.Instance.boysDataTable.Get_Pic01List(m_Id) == null)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic01List(m_Id)[i]) != 1)
                    continue;

                string pic = CommonData.Instance.boysDataTable.Get_Pic01List(m_Id)[i];

                // A photo's amount packs two values: hundreds give the level needed and the last
                // two digits a heart factor. Amount 305 means level 3 and factor 5.
                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;

                // Here the old heart must reach the factor times favorcTable's amount for that
                // level. With an amount of 200 at level 3 and factor 5, that is 1000.
                if (OldHeartNumber >= (Heart * CommonData.Instance.favorcTable.Get_Amount(pHeartLv)) && HeartLv >= pHeartLv)
                {
                    OldPhotoIDList.Add(pic);
                }
            }
            #endregion

            #region pic2
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic02List(m_Id).Count; i++)
            {
                if (CommonData.Instance.boysDataTable.Get_Pic02List(m_Id) == null)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic02List(m_Id)[i]) != 1)
                    continue;

                string pic = CommonData.Instance.boysDataTable.Get_Pic02List(m_Id)[i];

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;


                if (OldHeartNumber >= (Heart * CommonData.Instance.favorcTable.Get_Amount(pHeartLv)) && HeartLv >= pHeartLv)
                {
                    OldPhotoIDList.Add(pic);
                }
            }
            #endregion

            #region pic3
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic03List(m_Id).Count; i++)
            {
                if (CommonData.Instance.boysDataTable.Get_Pic03List(m_Id) == null)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic03List(m_Id)[i]) != 1)
                    continue;

                string pic = CommonData.Instance.boysDataTable.Get_Pic03List(m_Id)[i];

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;

                if (OldHeartNumber >= (Heart * CommonData.Instance.favorcTable.Get_Amount(pHeartLv)) && HeartLv >= pHeartLv)
                {
                    OldPhotoIDList.Add(pic);
                }
            }
            #endregion

            #region pic4
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic04List(m_Id).Count; i++)
            {
                if (CommonData.Instance.boysDataTable.Get_Pic04List(m_Id) == null)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic04List(m_Id)[i]) != 1)
                    continue;

                string pic = CommonData.Instance.boysDataTable.Get_Pic04List(m_Id)[i];

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;


                if (OldHeartNumber >= (Heart * CommonData.Instance.favorcTable.Get_Amount(pHeartLv)) && HeartLv >= pHeartLv)
                {
                    OldPhotoIDList.Add(pic);
                }
            }
            #endregion

            #region pic5
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic05List(m_Id).Count; i++)
            {
                if (CommonData.Instance.boysDataTable.Get_Pic05List(m_Id) == null)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic05List(m_Id)[i]) != 1)
                    continue;

                string pic = CommonData.Instance.boysDataTable.Get_Pic05List(m_Id)[i];

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;

                if (OldHeartNumber >= (Heart * CommonData.Instance.favorcTable.Get_Amount(pHeartLv)) && HeartLv >= pHeartLv)
                {
                    OldPhotoIDList.Add(pic);
                }
            }
            #endregion

            #region pic6
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic06List(m_Id).Count; i++)
            {
                if (CommonData.Instance.boysDataTable.Get_Pic06List(m_Id) == null)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic06List(m_Id)[i]) != 1)
                    continue;

                string pic = CommonData.Instance.boysDataTable.Get_Pic06List(m_Id)[i];

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;

                if (OldHeartNumber >= (Heart * CommonData.Instance.favorcTable.Get_Amount(pHeartLv)) && HeartLv >= pHeartLv)
                {
                    OldPhotoIDList.Add(pic);
                }
            }
            #endregion

            return OldPhotoIDList; 
        }

        /// <summary>
        /// Checks the six picture lists against the current heart and level, appends newly reached
        /// photos to NewPhotoIDList in place, and returns true if it added at least one.
        /// </summary>
        private bool Set_NewPhoto(List<object> NewPhotoIDList, List<string> OldPhotoIDList)
        {
            bool checkNew = true;
            bool newOpen = false;

            #region pic1
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic01List(m_Id).Count; i++)
            {
                checkNew = true;

                string pic = CommonData.Instance.boysDataTable.Get_Pic01List(m_Id)[i];

                // Empty entries in a picture list are skipped.
                if (pic == string.Empty)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(pic) != 1)
                    continue;

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                // Heart is a float here, so the threshold below is computed in floating point,
                // like the 100f divisions in the other five blocks.
                float Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;
                
                // The factor is a percentage of the level's amount: amount 200 at level 3 with
                // factor 5 needs a current heart of at least 10.
                if (m_HeartLv >= pHeartLv && m_Heart >= CommonData.Instance.favorcTable.Get_Amount(pHeartLv) * Heart / 100)
                {
                    // Stored entries are compared as strings, because the list comes from JSON as
                    // objects.
                    foreach (object P in NewPhotoIDList)
                    {
                        if (P.ToString() == pic)
                        {
                            checkNew = false;
                            break;
                        }
                    }

                    // A photo counts as new only if it is not stored yet and was not already
                    // unlocked before this gain.
                    if (checkNew && !OldPhotoIDList.Contains(pic))
                    {
                        NewPhotoIDList.Add(pic);
                        newOpen = true;
                    }
                }
            }
            #endregion

            #region pic2
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic02List(m_Id).Count; i++)
            {
                checkNew = true;

                string pic = CommonData.Instance.boysDataTable.Get_Pic02List(m_Id)[i];

                if (pic == string.Empty)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(pic) != 1)
                    continue;

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;

                if (m_HeartLv >= pHeartLv && m_Heart >= CommonData.Instance.favorcTable.Get_Amount(pHeartLv) * Heart / 100f)
                {
                    foreach (object P in NewPhotoIDList)
                    {
                        if (P.ToString() == pic)
                        {
                            checkNew = false;
                            break;
                        }
                    }

                    if (checkNew && !OldPhotoIDList.Contains(pic))
                    {
                        NewPhotoIDList.Add(pic);
                        newOpen = true;
                    }
                }
            }
            #endregion

            #region pic3
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic03List(m_Id).Count; i++)
            {
                checkNew = true;

                string pic = CommonData.Instance.boysDataTable.Get_Pic03List(m_Id)[i];

                if (pic == string.Empty)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(pic) != 1)
                    continue;

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;

                if (m_HeartLv >= pHeartLv && m_Heart >= CommonData.Instance.favorcTable.Get_Amount(pHeartLv) * Heart / 100f)
                {
                    foreach (object P in NewPhotoIDList)
                    {
                        if (P.ToString() == pic)
                        {
                            checkNew = false;
                            break;
                        }
                    }

                    if (checkNew && !OldPhotoIDList.Contains(pic))
                    {
                        NewPhotoIDList.Add(pic);
                        newOpen = true;
                    }
                }
            }
            #endregion

            #region pic4
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic04List(m_Id).Count; i++)
            {
                checkNew = true;

                string pic = CommonData.Instance.boysDataTable.Get_Pic04List(m_Id)[i];

                if (pic == string.Empty)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(pic) != 1)
                    continue;

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;


                if (m_HeartLv >= pHeartLv && m_Heart >= CommonData.Instance.favorcTable.Get_Amount(pHeartLv) * Heart / 100f)
                {
                    foreach (object P in NewPhotoIDList)
                    {
                        if (P.ToString() == pic)
                        {
                            checkNew = false;
                            break;
                        }
                    }

                    if (checkNew && !OldPhotoIDList.Contains(pic))
                    {
                        NewPhotoIDList.Add(pic);
                        newOpen = true;
                    }
                }
            }
            #endregion

            #region pic5
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic05List(m_Id).Count; i++)
            {
                checkNew = true;

                string pic = CommonData.Instance.boysDataTable.Get_Pic05List(m_Id)[i];

                if (pic == string.Empty)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(pic) != 1)
                    continue;

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;

                if (m_HeartLv >= pHeartLv && m_Heart >= CommonData.Instance.favorcTable.Get_Amount(pHeartLv) * Heart / 100f)
                {
                    foreach (object P in NewPhotoIDList)
                    {
                        if (P.ToString() == pic)
                        {
                            checkNew = false;
                            break;
                        }
                    }

                    if (checkNew && !OldPhotoIDList.Contains(pic))
                    {
                        NewPhotoIDList.Add(pic);
                        newOpen = true;
                    }
                }
            }
            #endregion

            #region pic6
            for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic06List(m_Id).Count; i++)
            {
                checkNew = true;

                string pic = CommonData.Instance.boysDataTable.Get_Pic06List(m_Id)[i];

                if (pic == string.Empty)
                    continue;

                if (CommonData.Instance.boysShowTable.Get_PayType(pic) != 1)
                    continue;

                int pHeartLv = CommonData.Instance.boysShowTable.Get_Amount(pic) / 100;
                int Heart = CommonData.Instance.boysShowTable.Get_Amount(pic) % 100;

                if (m_HeartLv >= pHeartLv && m_Heart >= CommonData.Instance.favorcTable.Get_Amount(pHeartLv) * Heart / 100f)
                {
                    foreach (object P in NewPhotoIDList)
                    {
                        if (P.ToString() == pic)
                        {
                            checkNew = false;
                            break;
                        }
                    }

                    if (checkNew && !OldPhotoIDList.Contains(pic))
                    {
                        NewPhotoIDList.Add(pic);
                        newOpen = true;
                    }
                }
            }
            #endregion

            return newOpen; 
        }

        /// <summary>
        /// Runs only when the level is exactly 2 and no call data exists for this idol. It creates
        /// call data that can be caught, unlocks voice "ID-1" (ID 7 gives "7-1") and saves it.
        /// </summary>
        private void CheckNewIdolCall()
        {
            if (m_HeartLv == 2)
            {
                if (GameApp.Instance.SelfData.GetIdolCallDataByID(m_Id) == null)
                {
                    IdolCallData ICD = new IdolCallData();
                    ICD.IdolID = m_Id;
                    ICD.CanCatchCall = true;
                    ICD.AddUnLockVoice(m_Id + "-1");
                    GameApp.Instance.SelfData.AddIdolCallData(ICD);
                    GameApp.Instance.SelfData._setIdolCallData();
                }
            }
        }

        /// <summary>
        /// Does nothing while SelfData.SaveChatToServer is off. The data sent is the instance
        /// SelfData returns for this ID, not necessarily this object.
        /// </summary>
        public void SaveChatToServer(SaveType PlayerOrIdol)
        {
            if (GameApp.Instance.SelfData.SaveChatToServer)
            {
                if (PlayerOrIdol == SaveType.Idol)
                    GameApp.Instance.MsgHandler.SaveChatIdol(GameApp.Instance.SelfData.SelectIdol(GetId));
                else
                    GameApp.Instance.MsgHandler.SaveChatPlayer(GameApp.Instance.SelfData.SelectIdol(GetId));
            }
        }
        #endregion
    }

    /// <summary>
    /// One message step in a chat. The -1 defaults mean unset; BackToEventHead resets IndexId and
    /// NextChatId back to -1.
    /// </summary>
    public class TalkEvent
    {
        /// <summary>
        /// Position in the owner's event list, valid only right after ReSetTalkEventIndexId.
        /// </summary>
        private int m_IndexId = -1;
        private int m_Heart = -1;
        private int m_HeartLv = -1;
        /// <summary>
        /// Empty means the player has not answered. SaveTalk_Voice, ReadAllMsg and BackToEventHead
        /// depend on this.
        /// </summary>
        private string m_PlayerAns = string.Empty;
        private int m_ChatId = -1;
        private int m_NextChatId = -1;
        /// <summary>
        /// 0 marks a chat head that BackToEventHead rewinds to. 2 and 3 suppress voice scheduling,
        /// and 2 is what GetAVGCount counts.
        /// </summary>
        private int m_EventType = -1;
        private DateTime m_CreatTime;
        private DateTime m_PlayerAnsTime;
        private bool m_Readed;//是否已讀已處理
        private bool m_PlayerReaded;//玩家看過拉

        public TalkEvent()
        {

        }

        #region 設定回傳變數

        public int GetIndexId { get { return m_IndexId; } set { m_IndexId = value; } }
        public int GetHeart { get { return m_Heart; } set { m_Heart = value; } }
        public int GetHeartLv { get { return m_HeartLv; } set { m_HeartLv = value; } }
        public string GetPlayerAns { get { return m_PlayerAns; } set { m_PlayerAns = value; } }
        public int GetChatId { get { return m_ChatId; } set { m_ChatId = value; } }
        public int GetNextChatId { get { return m_NextChatId; } set { m_NextChatId = value; } }
        public int GetEventType { get { return m_EventType; } set { m_EventType = value; } }
        public DateTime GetCreatTime { get { return m_CreatTime; } set { m_CreatTime = value; } }
        public bool GetReaded { get { return m_Readed; } set { m_Readed = value; } }
        public bool GetPlayerRead { get { return m_PlayerReaded; } set { m_PlayerReaded = value; } }
        public DateTime GetPlayerAnsTime { get { return m_PlayerAnsTime; } set { m_PlayerAnsTime = value; } }

        #endregion
    }

    /// <summary>
    /// Voice and icon log for one chat: entries logged before and after the player's answer, plus
    /// creation time strings.
    /// </summary>
    public class TalkGift
    {
        private List<string> BeforePlayerAns;
        private List<string> AfterPlayerAns;
        private List<string> CreatTime;
        public TalkGift()
        {
            BeforePlayerAns = new List<string>();
            AfterPlayerAns = new List<string>();
            CreatTime = new List<string>();
        }

        #region 設定與回傳變數
        public List<string> GetBeforPlayerAns { get { return BeforePlayerAns; } }
        public List<string> GetAfterPlayerAns { get { return AfterPlayerAns; } }
        public List<string> GetCreatTime { get { return CreatTime; } }

        public void AddBeforePlayerAns(string IconName)
        {
            BeforePlayerAns.Add(IconName);
        }

        /// <summary>
        /// Appends to the existing list rather than replacing it. Each element must be a string, or
        /// the cast throws InvalidCastException.
        /// </summary>
        public void SetBeforePlayerAns(List<object> IconName)
        {
            for (int i = 0; i < IconName.Count; i++)
            {
                BeforePlayerAns.Add((string)IconName[i]);
            }
        }

        public void AddAfterPlayerAns(string IconName)
        {
            AfterPlayerAns.Add(IconName);
        }

        /// <summary>
        /// Appends like SetBeforePlayerAns, with the same string requirement.
        /// </summary>
        public void SetAfterPlayerAns(List<object> IconName)
        {
            for (int i = 0; i < IconName.Count; i++)
            {
                AfterPlayerAns.Add((string)IconName[i]);
            }
        }

        public void AddCreatTime(string m_CreatTime)
        {
            CreatTime.Add(m_CreatTime);
        }

        /// <summary>
        /// Appends creation times, with the same string requirement.
        /// </summary>
        public void SetCreatTime(List<object> m_CreatTime)
        {
            for (int i = 0; i < m_CreatTime.Count; i++)
            {
                CreatTime.Add((string)m_CreatTime[i]);
            }
        }
        #endregion
    }

    /// <summary>
    /// Delivers a due voice for one idol when polled.
    /// </summary>
    public class TalkEvenVoiceCheck
    {
        public TalkEvenVoiceCheck()
        {
        }

        /// <summary>
        /// Ignores a null idol or an empty queue. Once server time is past the scheduled time, it
        /// pops the next voice and hands it to SaveTalk_Voice, which logs it and schedules the
        /// following one.
        /// </summary>
        public void Check(IdolTalkData IDT)
        {
            if (IDT != null && IDT.GetTalkVoiceList.Count > 0)
            {
                if (ServerTime.Now.DateTime > IDT.GetVoicePassTime)
                {
                    // OutputTalkVoiceBuffer runs before SaveTalk_Voice, so NextVoiceTime there
                    // sees the queue after the pop and refill.
                    IDT.SaveTalk_Voice(IDT.OutputTalkVoiceBuffer(), IDT.GetId);
                }
                Debug.Log("!!!!!!GetVoicePassTime 3: " + IDT.GetVoicePassTime);
            }
        }
    }
}
