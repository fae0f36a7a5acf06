/*
 * Schedules, rings and logs per-account idol calls, keeping all of its state in PlayerPrefs keys
 * prefixed with the account ID. Initialize rebuilds one persistent controller object for each
 * saved (round, idol) entry. Update resets the daily counters and reschedules when the server day
 * changes. SetIdolCall walks a shuffled round-robin of catchable idols, asks GetFireTimeInfo for a
 * window in seconds from now, and draws a random fire second; SetIdolCallTime then stores it,
 * spawns the controller and appends the entry to the saved list, with a local notification sent
 * alongside. Missed calls queued in TempMissingCallList are replayed or logged to the call record
 * after a short delay, and every call that gets placed counts against the daily quota.
 */
using UnityEngine;
using System;
using MiniJSON;
using System.Collections.Generic;
using Game;

public class IdolCallManager : CDaemon<IdolCallManager>
{
    public delegate void callFinish();
    public delegate void callFire();
    public callFire OnControllerCallFire;
    public callFinish OnControllerCallFinish;
    /// <summary>
    /// Gates the daily reset in Update. It is set at once when no saved call list exists. Otherwise
    /// it is set by CheckInitEnd or SetMissingCallInRecord.
    /// </summary>
    private bool IsInitEnd = false;
    /// <summary>
    /// Ensures the missed-call replay is scheduled only once. Update sets it as soon as queued
    /// entries appear.
    /// </summary>
    private bool CheckMissingCallEnd = false;
    /// <summary>
    /// When raised while missed calls are queued, Update restarts a 2.5 second timer for
    /// UpdatetMissIdolCall, so repeated raises collapse into one run.
    /// </summary>
    public bool MissCallNeedUpdate = false;

    /// <summary>
    /// Holds the saved (Round, IdolID) pairs. It mirrors the JSON stored under the "IdolCallList"
    /// key.
    /// </summary>
    List<object> IdolCallIDList = new List<object>();
    /// <summary>
    /// Holds the controller objects created by InstanceIdolCallControler, so CancelIdolCallSetting
    /// can destroy them.
    /// </summary>
    List<GameObject> idolCallControlerList = new List<GameObject>();
    public List<MissingCallData> TempMissingCallList = new List<MissingCallData>();

    /// <summary>
    /// Must run before Update can reset anything: it clears the transient per-session keys,
    /// restores the scheduled controllers, and resumes voice downloads left unfinished.
    /// </summary>
    public void Initialize()
    {
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "IsCalling");
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "FirstIdolCallSettingFromLogin");
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallID");
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallTime");
        // Until the tutorial flag is stored as nonzero, the quiet hours default to 22 through 8.
        // GetFireTimeInfo then places calls between 8 and 22.
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallTutorial", 0) == 0)
        {
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolCallStartTime", 22);
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolCallEndTime", 8);
        }
        //取出 接電話的設定列表
        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "IdolCallList"))
        {
            // Each element is expected to be a dictionary with "Round" and "IdolID", in the format
            // SetIdolCallTime writes.
            IdolCallIDList = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "IdolCallList")) as List<object>;

            foreach (object CallData in IdolCallIDList)
            {
                Dictionary<string, object> CIdolCallData = CallData as Dictionary<string, object>;

                //啟動修改過的時間 
                InstanceIdolCallControler(Convert.ToInt32(CIdolCallData["Round"]), Convert.ToInt32(CIdolCallData["IdolID"]));
            }

            if (IdolCallIDList.Count == 0)
            {
                PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "IdolCallList");
            }
            
            // Gives queued missed calls three seconds to appear before initialization is declared
            // finished.
            Invoke("CheckInitEnd", 3f);
        }
        else {
            IsInitEnd = true;
        }

        //檢查是否有離上次關閉時還沒下載完成的語音
        List<object> DownloadingVoiceList = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", string.Empty)) as List<object>;
        if (DownloadingVoiceList != null)
        {
            foreach (string voice in DownloadingVoiceList)
            {
                // Copies the name into a local so that each callback removes its own entry. The
                // list is rewritten to prefs after every finished download, so only the
                // still-pending names survive a restart.
                string VoiceName = voice;
                StartCoroutine(AssetModel.Instance.GetAsset(VoiceName, delegate(UnityEngine.Object asset)
                {
                    if (asset != null)
                    {
                        DownloadingVoiceList.Remove(VoiceName);
                        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", Json.Serialize(DownloadingVoiceList));
                    }
                }));
            }
        }
    }


    void Update()
    {
        // The daily reset waits until initialization has finished and no call is in progress.
        if (IsInitEnd == true && !PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "IsCalling"))
        {
            //每天重設時間
            if (ServerTime.Now.DayOfYear != PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "LastLoginDay", 0))
            {
                PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "LastLoginDay", ServerTime.Now.DayOfYear);

                //每天次數重設
                GameApp.Instance.SelfData.TodayCalledTimes = 0;
                GameApp.Instance.SelfData.TodayCalledTimesByDiamond = 0;
                GameApp.Instance.SelfData.SetIdolCallTimes();

                // Cancels every pending call and notification, then schedules a fresh set for the
                // new day.
                ResetIdolCall();
            }
        }

        // The first frame that sees queued missed calls schedules the replay two seconds later. It
        // also clears any pending update request.
        if (CheckMissingCallEnd == false && TempMissingCallList.Count != 0)
        {
            Invoke("FireLastMissIdolCall", 2f);
            CheckMissingCallEnd = true;
            MissCallNeedUpdate = false;

        }

        if (CheckMissingCallEnd == true && TempMissingCallList.Count != 0 && MissCallNeedUpdate == true)
        {
            // Cancelling first keeps at most one pending update timer.
            CancelInvoke("UpdatetMissIdolCall");
            Invoke("UpdatetMissIdolCall", 2.5f);
            MissCallNeedUpdate = false;
        }
    }

    /// <summary>
    /// Runs three seconds after Initialize when a saved list was found. If missed calls are queued,
    /// it leaves IsInitEnd false, and SetMissingCallInRecord sets it once they are handled.
    /// </summary>
    void CheckInitEnd()
    {
        if (TempMissingCallList.Count == 0)
        {
            IsInitEnd = true;
        }
    }

    /// <summary>
    /// The order matters: the old list, notifications and controllers are removed before the new
    /// set is added to IdolCallIDList.
    /// </summary>
    public void ResetIdolCall() {
        CancelIdolCallSetting();
        SetIdolCall(false);
    }

    /// <summary>
    /// Schedules at most MaxCallingTimes minus TodayCalledTimes calls. It does nothing when the
    /// quota is used up or no idol can take calls.
    /// </summary>
    public void SetIdolCall(bool IsTutorial) {
        List<object> AvaiablesIdolList = new List<object>();

        int TodayCalledTimes = GameApp.Instance.SelfData.TodayCalledTimes;
        int MaxCallingTimes = GameApp.Instance.SelfData.MaxCallingTimes;
        if (TodayCalledTimes >= MaxCallingTimes)
        {
            return;
        }
        int ArrangeStartTime= 23;
        int ArrangeEndTime = 0;
        //如果是第一次，則取今天當下到23小時
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallIsSetting",0) == 0)
        {
            ArrangeEndTime = ServerTime.Now.Hour;
            ArrangeStartTime = ArrangeEndTime + 23;
            if (ArrangeStartTime >= 24)
            {
                ArrangeStartTime = ArrangeStartTime - 24;
            }
        }
        else
        {
            ArrangeStartTime = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallStartTime");
            ArrangeEndTime = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallEndTime");
        }
        
        int CatchCallCount = 0;
        foreach (Game.IdolCallData CData in GameApp.Instance.SelfData.IdolCallDataList)
        {
            if (CData.CanCatchCall)
            {
                CatchCallCount++;
                AvaiablesIdolList.Add(CData.IdolID);
            }
        }

        // Inserting each item at a random position in 0..Count builds a random permutation. The
        // call order among idols therefore changes each time.
        System.Random random = new System.Random();
        List<object> RandomList = new List<object>();
        foreach (object i in AvaiablesIdolList)
            RandomList.Insert(random.Next(RandomList.Count + 1), i);
        AvaiablesIdolList = RandomList;

        int LoopIdolCallTimes = 0;
        if (CatchCallCount != 0)
        {
            // Ceiling of MaxCallingTimes / CatchCallCount. For example, 5 calls over 3 idols gives
            // 1 + 1 = 2 rounds.
            LoopIdolCallTimes = ((MaxCallingTimes / CatchCallCount) + ((MaxCallingTimes % CatchCallCount) == 0 ? 0 : 1));
        }
        if (CatchCallCount == 0)
        {
            return;
        }

        // j counts candidates and i counts scheduled calls. A skipped idol advances j but not i,
        // so skips do not use up the quota.
        int j = 1;
        int SkippedInRow = 0;
        // With 5 allowed and 2 already made, at most 3 calls are scheduled.
        for (int i = 1; i <= MaxCallingTimes - TodayCalledTimes; )
        {
            // Maps candidate j to idol index (j − 1) mod count and round ceil(j / count). With 3
            // idols, j = 3 gives index 2, round 1, and j = 4 gives index 0, round 2.
            int CurrentIdolIndex = ((j % CatchCallCount) +
                (((j % CatchCallCount) == 0) ? CatchCallCount : 0) - 1);
            int CurrentIdolID = Convert.ToInt32(AvaiablesIdolList[CurrentIdolIndex]);

            int CurrentIdolRound = (j / CatchCallCount) + ((j % CatchCallCount) == 0 ? 0 : 1);
            Dictionary<string, int> FireTimeInfo = GetFireTimeInfo(CurrentIdolID);

            j++;

            // A zero range means this idol has no allowed hour. Once CatchCallCount candidates in
            // a row are skipped, every idol is unusable and the loop stops; without this it would
            // never end.
            if (FireTimeInfo["SecRange"] == 0)
            {
                SkippedInRow++;
                if (SkippedInRow >= CatchCallCount)
                {
                    break;
                }
                continue;
            }
            SkippedInRow = 0;
            int FireTimeSec = GetFireTimeSec(FireTimeInfo);

            //新手教學，第一通電話響起10秒內
            if (IsTutorial == true && i == 1)
            {
                FireTimeSec = 10;
            }

            //如果開啟通知才打開推撥通知
            string bodyText = CommonData.Instance.boysDataTable.Get_Name(CurrentIdolID) + CommonData.Instance.uiContentTable.FindString(6619);//來電
            // Notifications default to on (1). The ID 91000 + round × 100 + idolID, e.g. 91207 for
            // round 2 and idol 7, is rebuilt the same way by CancelIdolCallSetting. The
            // notification fires 5 seconds after the call.
            if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserAutoNotificationPresseFlag", 1) == 1)
            {
                LocalNotificationController.Instance.DirectlySend(91000 +
                    (CurrentIdolRound * 100) + CurrentIdolID, bodyText, FireTimeSec + 5);
            }
            // Passes ArrangeEndTime as StartTime and ArrangeStartTime as EndTime, matching the
            // parameter order of SetIdolCallTime.
            SetIdolCallTime(CurrentIdolRound, CurrentIdolID, FireTimeSec, ArrangeEndTime, ArrangeStartTime);

            // Assigning this enables OnCallFire, which forwards to ControllerCallFire and hooks
            // page finish events.
            OnControllerCallFire = new callFire(ControllerCallFire);
            i++;
        }
    }

    /// <summary>
    /// Records the scheduling time, an end date, and this call's fire second. It then starts the
    /// controller and appends the entry to the saved list, so Initialize can recreate it after a
    /// restart.
    /// </summary>
    public void SetIdolCallTime(int Round , int IdolID, int FireSecond, int StartTime,int EndTime)
    {
        DateTime now = ServerTime.Now.DateTime;
        DateTime EndDateTime = new DateTime(now.Year, now.Month, now.Day, EndTime, 0, 0);
        //一天排完以後則要再加一天
        if (StartTime > EndTime)
        {
            EndDateTime = EndDateTime.AddDays(1);
        }
        else if (StartTime < EndTime)
        {
            // For a non-wrapped window whose end hour has already passed today, the end moves to
            // tomorrow. Equal hours leave it at today.
            if (now.Hour > StartTime && now.Hour >= EndTime)
            {
                EndDateTime = EndDateTime.AddDays(1);
            }
        }
        
        // Dates use the culture's general long format ('G'), taking the first pattern.
        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "IdolCallSetStartDateTime", now.GetDateTimeFormats('G')[0]);
        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "IdolCallEndDateTime", EndDateTime.GetDateTimeFormats('G')[0]);
        // The key is the idol ID followed by the round, e.g. idol 7, round 2 gives suffix "72".
        // CancelIdolCallSetting deletes it with the same concatenation.
        PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolCallFireSecond" + IdolID.ToString() + Round.ToString(), FireSecond);

        //啟動時間 
        InstanceIdolCallControler(Round, IdolID);

        Dictionary<string, int> CIdolCallData = new Dictionary<string, int>();
        CIdolCallData.Add("Round", Round);
        CIdolCallData.Add("IdolID", IdolID);
        IdolCallIDList.Add(CIdolCallData);
        string s = Json.Serialize(IdolCallIDList);
        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "IdolCallList", Json.Serialize(IdolCallIDList));
    }

    public void CancelIdolCallSetting()
    {
        // Reloads the list from prefs when present, so entries saved earlier in the session or
        // before a restart are also cancelled.
        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "IdolCallList"))
        {
            IdolCallIDList = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "IdolCallList")) as List<object>;
        }
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "IdolCallSetStartDateTime");
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "IdolCallEndDateTime");
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "IdolCallList");

        foreach (object CallData in IdolCallIDList)
        {
            Dictionary<string, object> CIdolCallData = CallData as Dictionary<string, object> ;
            // Stored values come back from JSON as objects. ToString and Convert rebuild the same
            // key suffix and notification ID used when scheduling.
            PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "IdolCallFireSecond" + CIdolCallData["IdolID"].ToString() + CIdolCallData["Round"].ToString());

            int notificationID = 91000 + Convert.ToInt32(CIdolCallData["Round"]) * 100 +
                Convert.ToInt32(CIdolCallData["IdolID"]);
            LocalNotificationController.Instance.Cancel(notificationID);
            
        }
        IdolCallIDList.Clear();

        foreach (GameObject go in idolCallControlerList)
        {
            Destroy(go);
        }
    }

    /// <summary>
    /// Creates one GameObject for each call, named for example "IdolCallControler-2_7". It survives
    /// scene loads and is tracked for later destruction.
    /// </summary>
    private void InstanceIdolCallControler(int Round ,int IdolID)
    {
        GameObject CallControler = new GameObject("IdolCallControler-" + Round.ToString() + "_" + IdolID.ToString());
        DontDestroyOnLoad(CallControler);

        IdolCallControler Controler = CallControler.AddComponent<IdolCallControler>();
        idolCallControlerList.Add(CallControler);

        // The controller reports back through OnCallFire with the page it shows.
        Controler.OnCallFire = new IdolCallControler.callFire(OnCallFire);

    }

    /// <summary>
    /// Forwards only once SetIdolCall has set OnControllerCallFire. Only then does the page's
    /// finish callback route to OnCallFinish.
    /// </summary>
    private void OnCallFire(IdolCallPage CIdolCallPage)
    {
        if (OnControllerCallFire != null)
        {
            OnControllerCallFire();
            CIdolCallPage.OnCallFinish = new IdolCallPage.callFinish(OnCallFinish);
        }
        
    }

    private void OnCallFinish() {

        if (OnControllerCallFinish != null)
        {
            OnControllerCallFinish();
            Debug.Log("OnCallFinish(IdolCallManager) delegate SUCCEED");
        }
        else
        {
            Debug.Log("OnCallFinish(IdolCallManager) delegate is NULL!!!!!!!!!!!!!!!!!");
        }

    }

    /// <summary>
    /// Returns "StartSecFromNow" (seconds until the allowed window opens) and "SecRange" (its
    /// length in seconds). StartClock to EndClock marks the quiet period, and calls fall between
    /// EndClock and StartClock. A SecRange of 0 means no call is possible. With the default pause
    /// 22–8 the window is 8–22, a span of 14 hours.
    /// </summary>
    private Dictionary<string,int> GetFireTimeInfo(int idolID = -1)
    {
        Dictionary<string, int> RangeAndStartSec = new Dictionary<string, int>();
        int StartClock = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallStartTime");
        int EndClock = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallEndTime");

        if (idolID != -1)
        {
            int CallMinTime = Get_CallMinTime(idolID);
            int CallMaxTime = Get_CallMaxTime(idolID);
            // With no unlocked voices, Min stays 24 and Max stays 0, so narrowing applies. In the
            // wrapped case, StartClock <= 24 then returns a zero range.
            if (CallMinTime != 0 || CallMaxTime != 24)
            {
                if (EndClock < StartClock)
                {
                    //StartClock - EndCock 的時間內都不可以打電話
                    if (StartClock <= CallMinTime)
                    {
                        RangeAndStartSec["StartSecFromNow"] = 0;
                        RangeAndStartSec["SecRange"] = 0;
                        return RangeAndStartSec;
                    }
                    if (EndClock >= CallMaxTime)
                    {
                        RangeAndStartSec["StartSecFromNow"] = 0;
                        RangeAndStartSec["SecRange"] = 0;
                        return RangeAndStartSec;
                    }

                    // StartClock <= CallMax < CallMin <= EndClock 
                    if (StartClock <= CallMaxTime && EndClock < CallMinTime)
                    {
                        EndClock = CallMinTime;
                    }
                    // EndCock <= CallMax < CallMin <= StartClock 
                    else if (EndClock >= CallMinTime && StartClock > CallMaxTime)
                    {
                        StartClock = CallMaxTime;
                    }
                }
                else if (StartClock < EndClock)
                {
                    //全部排除
                    if (EndClock >= CallMaxTime && StartClock <= CallMinTime)
                    {
                        RangeAndStartSec["StartSecFromNow"] = 0;
                        RangeAndStartSec["SecRange"] = 0;
                        return RangeAndStartSec;
                    }
                    
                    // 取隨機一半
                    if (EndClock < CallMaxTime && StartClock > CallMinTime)
                    {
                        System.Random random = new System.Random();
                        switch (random.Next(2))
                        {
                            case 0:
                                EndClock = CallMinTime;
                                break;
                            case 1:
                                StartClock = CallMaxTime;
                                break;
                            default:
                                EndClock = CallMinTime;
                                break;
                        }
                    }
                    // StartClock < CallMax < CallMin < EndClock 
                    else if (StartClock > CallMinTime)
                    {
                        EndClock = CallMinTime;
                    }
                    // EndCock < CallMax < CallMin < StartClock 
                    else if (EndClock < CallMaxTime)
                    {
                        StartClock = CallMaxTime;
                    }
            }
                
            }
        }

        int RangeSpan = 0;
        // Span in hours from EndClock to StartClock. For example, 22 and 8 give 14, and 1 and 9
        // give 1 + 24 − 9 = 16, wrapping past midnight.
        if (EndClock < StartClock)
        {
            RangeSpan = (StartClock - EndClock);
        }
        else if (EndClock > StartClock)
        {
            RangeSpan = (StartClock + 24) - EndClock;
        }
        else if (StartClock == EndClock)
        {
            //代表全部都不能排。
            RangeAndStartSec["SecRange"] = 0;
            return RangeAndStartSec;
        }

        Debug.Log("TimeSpan : " + RangeSpan.ToString());
        RangeSpan = RangeSpan * 60 * 60;
        DateTime now = ServerTime.Now.DateTime;
        
        int StartSecFromNow = 0;
        // Inside the window's first hour it opens immediately, and the minutes already gone are
        // removed from the span.
        if (now.Hour == EndClock)
        {
            StartSecFromNow = 0;
            RangeSpan = RangeSpan - (now.Minute * 60);
        }
        else if (now.Hour < EndClock)
        {
            StartSecFromNow = EndClock - now.Hour;
            StartSecFromNow = StartSecFromNow * 60 * 60;
            StartSecFromNow = StartSecFromNow - (now.Minute * 60);
        }
        else if (now.Hour > EndClock)
        {
            //1.endclock 比較晚的話 
            if (EndClock < StartClock)
            {
                //2.現在還在 endclock之 後&startclock之前
                if (now.Hour < StartClock)
                {
                    StartSecFromNow = 0;
                    RangeSpan = StartClock - now.Hour;
                    RangeSpan = RangeSpan * 60 * 60;
                    RangeSpan = RangeSpan - (now.Minute * 60);
                    
                }
                    //3.現在還在 endclock 之 前
                    //4.現在還在 startclock 之後
                else if (now.Hour >= StartClock)
                {
                    StartSecFromNow = EndClock + 24 - now.Hour;
                    StartSecFromNow = StartSecFromNow * 60 * 60;
                    StartSecFromNow = StartSecFromNow - (now.Minute * 60);

                }
            }
            //StartClock 比較晚的話
            else if(EndClock > StartClock)
            {
                StartSecFromNow = 0;
                RangeSpan = StartClock + 24 - now.Hour;
                RangeSpan = RangeSpan * 60 * 60;
                RangeSpan = RangeSpan - (now.Minute * 60);
            }
        }

        System.Random random2 = new System.Random();
        int FireTimeSec = StartSecFromNow + random2.Next(1, RangeSpan);
        Debug.Log("FireSec : " + FireTimeSec.ToString());

        RangeAndStartSec["StartSecFromNow"] = StartSecFromNow;
        RangeAndStartSec["SecRange"] = RangeSpan;
        return RangeAndStartSec;
    }

    /// <summary>
    /// Random.Next(1, RangeSpan) returns 1 to RangeSpan − 1. The result therefore falls strictly
    /// inside the window and needs a range of at least 1, which SetIdolCall ensures by skipping
    /// zero ranges.
    /// </summary>
    private int GetFireTimeSec(System.Collections.Generic.Dictionary<string, int> FireTimeInfo)
    {
        int StartSecFromNow = FireTimeInfo["StartSecFromNow"];
        int RangeSpan = FireTimeInfo["SecRange"];

        int FireTimeSec = 0;
        // Seeding from a new Guid's hash gives each call its own seed, not the clock-based
        // default.
        var Rnd = new System.Random(Guid.NewGuid().GetHashCode());

        FireTimeSec = StartSecFromNow + Rnd.Next(1, RangeSpan);
        return FireTimeSec;
    }
    
    /// <summary>
    /// Splits the window into MaxRound equal slices and draws round r inside slice r. With 36000
    /// seconds and 3 rounds, round 1 draws 1–11999, round 2 draws 12001–23999, and round 3 draws
    /// 24001–35999.
    /// </summary>
    private int GetFireTimeSec(int Round, int MaxRound, Dictionary<string, int>FireTimeInfo)
    {
        int StartSecFromNow = FireTimeInfo["StartSecFromNow"];
        int RangeSpan = FireTimeInfo["SecRange"];

        int FireTimeSec = 0;
        var Rnd = new System.Random(Guid.NewGuid().GetHashCode());

        if (Round == 1)
        {
            FireTimeSec = StartSecFromNow + Rnd.Next(1, RangeSpan / MaxRound);
        }
        else if (Round == MaxRound)
        {
            FireTimeSec = StartSecFromNow + Rnd.Next((RangeSpan / MaxRound * (MaxRound - 1)) + 1, RangeSpan);
        }
        else
        {
            FireTimeSec = StartSecFromNow + Rnd.Next((RangeSpan / MaxRound * (Round - 1)) + 1, RangeSpan / MaxRound * Round );
        }
        
        return FireTimeSec ;
    }

    private void ControllerCallFire()
    {
        // Refreshes the stored call counts whenever a scheduled controller rings.
        GameApp.Instance.SelfData.SetIdolCallTimes();
    }



    /// <summary>
    /// Opens the call page with a given voice and charges it to the diamond counter. The free daily
    /// quota is not checked.
    /// </summary>
    public void ForceIdolCall(int IdolID,string CallVoice) {
        GameObject Page = Instantiate(Resources.Load("UI/Prefabs/IdolCallPage")) as GameObject;
        IdolCallPage CIdolCallPage = Page.GetComponent<IdolCallPage>();
        
        //第一次並進來的時候開啟
        CIdolCallPage.Init(IdolID);
        CIdolCallPage.IsForceCall(CallVoice);

        GameApp.Instance.SelfData.TodayCalledTimesByDiamond++;
        GameApp.Instance.SelfData.SetIdolCallTimes();

    }

    /// <summary>
    /// Returns the earliest start hour among the idol's unlocked voices, or 24 if it has none.
    /// </summary>
    private int Get_CallMinTime(int idolID)
    {
        int Min = 24;
        foreach (string voiceName in GameApp.Instance.SelfData.GetIdolCallDataByID(idolID).UnLockVoiceList)
        {
            int callMin = CommonData.Instance.CallTimeTable.Get_StartTime(voiceName);
            if (callMin < Min)
            {
                Min = callMin;
            }
        }
        return Min;
    }

    /// <summary>
    /// Returns the latest end hour among the idol's unlocked voices, or 0 if it has none.
    /// </summary>
    private int Get_CallMaxTime(int idolID)
    {
        int Max = 0;
        foreach (string voiceName in GameApp.Instance.SelfData.GetIdolCallDataByID(idolID).UnLockVoiceList)
        {
            int callMax = CommonData.Instance.CallTimeTable.Get_EndTime(voiceName);
            if (callMax > Max)
            {
                Max = callMax;
            }
        }
        return Max;
    }

    /// <summary>
    /// Free calls first check the daily quota. If it is used up, message 6655 is shown and null is
    /// returned, so callers must handle a missing page.
    /// </summary>
    public IdolCallPage FireIdolCall(int idolID) {

        int TodayCalledTimes = GameApp.Instance.SelfData.TodayCalledTimes;
        int MaxCallingTimes = GameApp.Instance.SelfData.MaxCallingTimes;
        if (TodayCalledTimes >= MaxCallingTimes)
        {
            CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(6655));
            return null;
        }

        GameObject Page = Instantiate(Resources.Load("UI/Prefabs/IdolCallPage")) as GameObject;
        IdolCallPage CIdolCallPage = Page.GetComponent<IdolCallPage>();
        
        //第一次並進來的時候開啟
        CIdolCallPage.Init(idolID);

        GameApp.Instance.SelfData.TodayCalledTimes++;
        GameApp.Instance.SelfData.SetIdolCallTimes();

        return CIdolCallPage;
    }

    /// <summary>
    /// Shuffles the catchable idols and rings the first one. At least one idol must have
    /// CanCatchCall for index 0 to exist.
    /// </summary>
    public void FireIdolCallByDiamond() 
    {

        List<object> AvaiablesIdolList = new List<object>();
        foreach (Game.IdolCallData CData in GameApp.Instance.SelfData.IdolCallDataList)
        {
            if (CData.CanCatchCall)
            {
                AvaiablesIdolList.Add(CData.IdolID);
            }
        }

        System.Random random = new System.Random();
        List<object> RandomList = new List<object>();
        foreach (object i in AvaiablesIdolList)
            RandomList.Insert(random.Next(RandomList.Count + 1), i);
        AvaiablesIdolList = RandomList;

        int ChosenIdol = Convert.ToInt32(AvaiablesIdolList[0]);
        FireIdolCallByDiamond(ChosenIdol);

    }


    /// <summary>
    /// Diamond calls skip the quota check and increment only TodayCalledTimesByDiamond.
    /// </summary>
    public IdolCallPage FireIdolCallByDiamond(int idolID)
    {

        GameObject Page = Instantiate(Resources.Load("UI/Prefabs/IdolCallPage")) as GameObject;
        IdolCallPage CIdolCallPage = Page.GetComponent<IdolCallPage>();

        //第一次並進來的時候開啟
        CIdolCallPage.Init(idolID);

        GameApp.Instance.SelfData.TodayCalledTimesByDiamond++;
        GameApp.Instance.SelfData.SetIdolCallTimes();

        return CIdolCallPage;
    }

    /// <summary>
    /// Each early exit still logs the queued calls through SetMissingCallInRecord. That call also
    /// marks initialization finished, so every path ends it.
    /// </summary>
    private void FireLastMissIdolCall() {

        if (!PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallID"))
        {
            SetMissingCallInRecord();
            return;
        }
        if (!PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallTime"))
        {
            PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallID");
            SetMissingCallInRecord();
            return;
        }


        int TodayCalledTimes = GameApp.Instance.SelfData.TodayCalledTimes;
        int MaxCallingTimes = GameApp.Instance.SelfData.MaxCallingTimes;
        if (TodayCalledTimes >= MaxCallingTimes)
        {
            PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallTime");
            SetMissingCallInRecord();
            return;
        }

        
        //代表在通話中關閉
        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "IsCalling"))
        {
            AddCallLogToCallRecord(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallID"),
                ServerTime.Now.AddSeconds(-60).DateTime, 0);
            GameApp.Instance.SelfData.TodayCalledTimes++;
            GameApp.Instance.SelfData.SetIdolCallTimes();
        }
        else
        {
            FireIdolCall(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallID"));
        }
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallTime");

        // Passes the replayed idol so that its queued entry is not logged or counted a second
        // time.
        SetMissingCallInRecord(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallID"));
    }
   
    /// <summary>
    /// Logs each queued entry whose idol differs from the given ID as a missed call (CatchCall 0),
    /// and counts each one against today's quota. The default of −1 logs every entry whose ID is
    /// not −1.
    /// </summary>
    private void SetMissingCallInRecord(int LastMissIdolCallID = -1)
    {
        foreach (MissingCallData mData in TempMissingCallList)
        {
            if (mData.IdolID != LastMissIdolCallID)
            {
                AddCallLogToCallRecord(mData.IdolID, mData.CallComeTime, 0);
                GameApp.Instance.SelfData.TodayCalledTimes++;
                GameApp.Instance.SelfData.SetIdolCallTimes();
            }
        }

        //刪除掉由ＬＩＳＴ先取出的暫存檔資料
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "LastMissIdolCallID");

        TempMissingCallList.Clear();
        IsInitEnd = true;
    }

    /// <summary>
    /// Runs on the debounced timer from Update and does nothing once the queue has been emptied.
    /// </summary>
    private void UpdatetMissIdolCall()
    {
        if (TempMissingCallList.Count == 0)
        {
            return;
        }

        FireLastMissIdolCall();
    }

    /// <summary>
    /// Each record is a dictionary of JSON-encoded strings. ModifyCallLogToCallRecord later decodes
    /// CallTime from it to find a call.
    /// </summary>
    public void AddCallLogToCallRecord(int idolID ,
        DateTime callTime ,int catchCall)
    {
        List<object> CallRecords = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "CallRecord")) as List<object>;

        //要將List事先宣告讓他不要是NULL否則會出現exception
        if (CallRecords == null)
        {
            CallRecords = new List<object>();
        }

        Dictionary<string, string> CCallRecords = new Dictionary<string, string>();
        CCallRecords["IdolID"] = Json.Serialize(idolID);
        CCallRecords["CallTime"] = Json.Serialize(callTime);
        CCallRecords["CatchCall"] = Json.Serialize(catchCall);
        CallRecords.Add(CCallRecords);

        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "CallRecord", Json.Serialize(CallRecords));

    }

    /// <summary>
    /// Updates only the first record whose decoded CallTime equals TargetTime exactly. The whole
    /// list is rewritten even when nothing matched.
    /// </summary>
    public void ModifyCallLogToCallRecord(DateTime TargetTime, int type)
    {
        List<object> CallRecords = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "CallRecord")) as List<object>;
        if (CallRecords == null)
        {
            return;
        }

        foreach (object CRecord in CallRecords)
        {

            Dictionary<string, object> CCallRecord = CRecord as Dictionary<string, object>;
            DateTime RecordTime = Convert.ToDateTime(Json.Deserialize(CCallRecord["CallTime"].ToString()));
            if (TargetTime == RecordTime)
            {
                CCallRecord["CatchCall"] = Json.Serialize(type);
                break;
            }
        }
        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "CallRecord", Json.Serialize(CallRecords));

    }
    
    /// <summary>
    /// Uses the same quota test as SetIdolCall and FireIdolCall. Diamond calls are not counted
    /// here.
    /// </summary>
    public bool HasCallTimesLeft()
    {
        int TodayCalledTimes = GameApp.Instance.SelfData.TodayCalledTimes;
        int MaxCallingTimes = GameApp.Instance.SelfData.MaxCallingTimes;
        if (TodayCalledTimes >= MaxCallingTimes)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
