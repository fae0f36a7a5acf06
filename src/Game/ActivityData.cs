/*
 * Holds cached activity state: bulletins, store and prepaid events, activities keyed by id, two
 * feed texts and a ratio value. Query helpers filter these against ServerTime.Now. The collections
 * are swapped whole through their setters, and each helper reads whichever list is current at the
 * time of the call. The expiry stamp starts at DateTimeOffset.MinValue, so Expired is true until
 * UpdateExpiredTime runs, and it then stays false until the next server-day boundary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public sealed class ActivityData //活动列表
    {
        private string m_OnlieGiftPeriod = string.Empty;
        public string OnlieGiftPeriod { get { return m_OnlieGiftPeriod; } set { m_OnlieGiftPeriod = value; } }

        /// <summary>
        /// Starts true, so a freshly built instance reports its bulletins as needing a refresh;
        /// only the setter changes it.
        /// </summary>
        private bool m_BulletinsDirty = true;

        private List<StoreEvent> m_StoreEvents;
        public List<StoreEvent> StoreEvents{get{return m_StoreEvents;} set{m_StoreEvents = value;}}

        public bool BulletinsDirty { get { return m_BulletinsDirty; } set { m_BulletinsDirty = value; } }

        private List<Bulletin> m_Bulletins;
        public List<Bulletin> Bulletins { get { return m_Bulletins; } set { m_Bulletins = value; } }
        /// <summary>
        /// Returns a new list on every call. With avaliable set, entries whose IsAvaliable is false
        /// are dropped as well as entries of other kinds.
        /// </summary>
        public List<Bulletin> GetKindOfBulletins(Bulletin.Kind kind, bool avaliable)
        {
            if (avaliable)
                return m_Bulletins.Where(x => x.m_Kind == kind && x.IsAvaliable).ToList();
            else
                return m_Bulletins.Where(x => x.m_Kind == kind).ToList();
        }

        private List<PrepaidEvent> m_PrepaidEvents;
        public List<PrepaidEvent> PrepaidEvents { get { return m_PrepaidEvents; } set { m_PrepaidEvents = value; } }

        private DateTimeOffset m_ExpiredTime;

        private Dictionary<int, Activity> m_Activities;
        public Dictionary<int, Activity> Activities { get { return m_Activities; } set { m_Activities = value; } }
        /// <summary>
        /// Unlike GetFirstTypeOfActivity, this ignores IsAvailable and returns every activity of
        /// the type.
        /// </summary>
        public List<Activity> GetTypeOfActivities(ActivityType type)
        {
            return Activities.Values.Where(x => x.Type == type).ToList();
        }

        /// <summary>
        /// Takes the first available match in the dictionary's enumeration order, so with several
        /// matches the choice follows that order, not key order; null when none matches.
        /// </summary>
        public Activity GetFirstTypeOfActivity(ActivityType type)
        {
            return Activities.Values.FirstOrDefault(x => x.Type == type && x.IsAvailable);
        }

        public Activity GetFirstTypeOfActivity(List<ActivityType> types)
        {
            return Activities.Values.FirstOrDefault(x => types.Contains(x.Type) && x.IsAvailable);
        }

        private string m_FBFeedContent = string.Empty;
        public string FBFeedContent { get { return m_FBFeedContent; } set { m_FBFeedContent = value; } }

        private string m_WeiboFeedContent = string.Empty;
        public string WeiboFeedContent { get { return m_WeiboFeedContent; } set { m_WeiboFeedContent = value; } }

        public int IAPRatio { get; set; }

        public ActivityData()
        {
            m_ExpiredTime = DateTimeOffset.MinValue;
            m_Activities = new Dictionary<int, Activity>();
            m_Bulletins = new List<Bulletin>(0);
            m_StoreEvents = new List<StoreEvent>(0);
        }

        public bool Expired { get { return m_ExpiredTime <= ServerTime.Now; } }

        public void UpdateExpiredTime()
        {
            // Moves the expiry to the start of the day after the current server date, so data
            // refreshed at any hour of a day goes stale at the next midnight.
            m_ExpiredTime = ServerTime.Now.Date + TimeSpan.FromDays(1);
        }

        /// <summary>
        /// Scans in list order and returns the first event whose half-open window, start &lt;= now
        /// &lt; end, contains the server time. An event ending exactly now no longer counts, and
        /// null means none is running.
        /// </summary>
        public StoreEvent GetAvailableStoreEvent()
        {
            var now = ServerTime.Now;
            StoreEvent availStoreEvent = null;
            foreach(var storeEvent in m_StoreEvents)
            {
                if(now >= storeEvent.startTime && now < storeEvent.endTime)
                {
                    availStoreEvent = storeEvent;
                    break;
                }
            }
            return availStoreEvent;
        }

        /// <summary>
        /// Uses the same window rule over PrepaidEvents. The constructor leaves that list unset, so
        /// it must be assigned before this is called.
        /// </summary>
        public PrepaidEvent GetAvailablePrepaidEvent()
        {
            var now = ServerTime.Now;
            PrepaidEvent prepaidEvent = null;
            foreach (var prepaid in m_PrepaidEvents)
            {
                if (now >= prepaid.startTime && now < prepaid.endTime)
                {
                    prepaidEvent = prepaid;
                    break;
                }
            }
            return prepaidEvent;
        }
    }
}
