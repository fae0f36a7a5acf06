/*
 * Schedules and cancels local notifications through one static LocalPushNotification
 * implementation picked on first use: an AndroidLocalPushNotification on Android, otherwise
 * DummyPushNotification, which only logs. Notifications are gathered per NotificationType,
 * filtered against the account's night-time hours and sent with a delay in seconds. The
 * per-account IsPushNotifyEnable setting gates pushing, and changing it reschedules or cancels the
 * current set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class LocalNotificationManager
{
    static LocalPushNotification m_Implement;

    static bool _isPushNotifyEnable = true;
    static bool _isSpcTimeNotifyEnable;

    public static int StaminaNotifyKey;
    static LocalPushNotification Implement
    {
        get
        {
            if (null == m_Implement)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    m_Implement = new AndroidLocalPushNotification();
                }
                else
                {
                    m_Implement = new DummyPushNotification();
                }
            }
            return m_Implement;
        }
    }
    /// <summary>
    /// 开启、关闭特定时段通知
    /// </summary>
    public static bool isSpcTimeNotifyEnable
    {
        get
        {
            // A missing key reads as false; the stored value is 1 for on and 0 for off.
            return PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "SpcTimeNotifyState") ? PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "SpcTimeNotifyState") == 1 : false;
        }
        set
        {
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "SpcTimeNotifyState", value == true ? 1 : 0);
        }
    }

    /// <summary>
    /// 开启、关闭Notify
    /// </summary>
    public static bool IsPushNotifyEnable
    {
        get
        {
            // Unlike isSpcTimeNotifyEnable, a missing key reads as true, so notifications are on
            // by default.
            return PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "NotificationState") ? PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "NotificationState") == 1 : true;
        }
        set
        {
            // The value is saved before the list is rebuilt, because PushNotificationByType reads
            // it back and returns early when it is false.
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "NotificationState", value == true ? 1 : 0);

            if (value == true)
            {
                SetCurrentNotificationList();
            }
            else
            {
                CancelCurrentNotificationList();
            }
        }
    }

    /// <summary>
    /// 通过类型开启LocalNotify
    /// </summary>
    public static void PushNotificationByType(NotificationType type)
    {
        if (!IsPushNotifyEnable)
            return;

        List<NotificationInfo> notifyList = new List<NotificationInfo>();
        if (type == NotificationType.Statmina)
        {
            NotificationInfo staminaNotify = GetStaminaNotify();
            if (null != staminaNotify)
                notifyList.Add(staminaNotify);
        }
        else if (type == NotificationType.ActBattle)
        {
            notifyList = GetActivityNotify();
        }

        DateTime now = DateTime.Now;

        // 不在指定时间段的消息移除
        for (int i = 0; i < notifyList.Count; i++)
        {
            DateTime time = now.AddSeconds(notifyList[i].time);

            // Keeps only notifications whose due hour lies from NightNotificationEndTime through
            // NightNotificationStartTime inclusive; with start 22 and end 8, due times of 23:10 or
            // 07:59 are removed while 22:59 and 08:00 stay. The index steps back after RemoveAt so
            // the element shifted into slot i is checked too.
            if (time.Hour > GameApp.Instance.SelfData.NightNotificationStartTime || time.Hour < GameApp.Instance.SelfData.NightNotificationEndTime)
            {
                notifyList.RemoveAt(i);
                i--;
            }
        }

        foreach (var notifyInfo in notifyList)
        {
            // time is a delay in seconds from now, cast to int for the platform call.
            Implement.Send(notifyInfo.key, notifyInfo.content, (int)notifyInfo.time);
        }
    }

    /// <summary>
    /// 指定类型取消Notify
    /// </summary>
    public static void CancelNotificationByType(NotificationType type)
    {
        // Cancels by key and content without checking IsPushNotifyEnable, so it still works after
        // notifications are switched off.
        List<NotificationInfo> notifyList = new List<NotificationInfo>();
        if (type == NotificationType.Statmina)
        {
            NotificationInfo staminaNotify = GetStaminaNotify();
            if (null != staminaNotify)
                notifyList.Add(staminaNotify);
        }
        else if (type == NotificationType.ActBattle)
        {
            notifyList = GetActivityNotify();
        }

        foreach (var notifyInfo in notifyList)
        {
            Implement.Cancel(notifyInfo.key, notifyInfo.content);
        }
    }

    /// <summary>
    /// 通过key取消Notice
    /// </summary>
    public static void CancelNotificationByKey(int key, string content)
    {
        Implement.Cancel(key, content);
    }

    /// <summary>
    /// 取消所有Notify
    /// </summary>
    public static void CancelAllnotification()
    {
        Implement.CancelAll();
    }

    /// <summary>
    /// 取消当前所有Notify
    /// </summary>
    static void CancelCurrentNotificationList()
    {
        CancelNotificationByType(NotificationType.Statmina);
        CancelNotificationByType(NotificationType.ActBattle);
    }

    /// <summary>
    /// 开启当前所有Notify
    /// </summary>
    static void SetCurrentNotificationList()
    {
        // Everything is cancelled first so the pushes below do not stack on earlier ones.
        CancelAllnotification();

        PushNotificationByType(NotificationType.Statmina);
		PushNotificationByType(NotificationType.ActBattle);
    }

    static NotificationInfo GetStaminaNotify()
    {
        NotificationInfo notifyInfo = null;

        try
        {
        }
        catch (UnityException e)
        {
            Debug.LogException(e);
        }

        return notifyInfo;
    }

    private static List<NotificationInfo> GetActivityNotify()
    {
        List<NotificationInfo> notifyInfoList = new List<NotificationInfo>();
        try
        {
        }
        catch (UnityException e)
        {
            Debug.LogException(e);
        }

        return notifyInfoList;
    }

    public enum NotificationType
    {
        Statmina,
        ActBattle
    }

    private class NotificationInfo
    {
        public int key;
        public string content;
        /// <summary>
        /// Seconds from now until the notification is due; PushNotificationByType adds it to
        /// DateTime.Now to find the hour it falls in.
        /// </summary>
        public long time;
    }

    /// <summary>
    /// Cancel takes the text as well as the key, so callers must keep the content they sent with.
    /// </summary>
    public interface LocalPushNotification
    {
        void Send(int key, string text, int second);
        void Cancel(int key, string text);
        void CancelAll();
    }

    public class DummyPushNotification : LocalPushNotification
    {
        public void Send(int key, string text, int second)
        {
            UnityEngine.Debug.Log(string.Format("PushNotification.Send - key : {0}, text : {1}, second : {2}", key, text, second));
        }

        public void Cancel(int key, string text)
        {
            UnityEngine.Debug.Log(string.Format("PushNotification.Cancel - key : {0}", key));
        }

        public void CancelAll()
        {
            UnityEngine.Debug.Log("PushNotification.CancelAll");
        }
    }
}
