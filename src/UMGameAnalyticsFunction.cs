using UnityEngine;
using System.Collections.Generic;

public class UMGameAnalyticsFunction {
    /// <summary>
    /// Cast by number to Umeng.GA.Gender in SetUserInfo: Unknown=0, Male=1, Female=2. Reordering
    /// changes what is reported.
    /// </summary>
    public enum Gender
    { Unknown, Male, Female }
    /// <summary>
    /// Pay casts these to Umeng.GA.PaySource by number, so each number must match the SDK's channel
    /// code. For example, Paypal reaches the SDK as 8. Names may change, numbers may not.
    /// </summary>
    public enum PaySource
    {
        AppStore = 1, 
        支付宝 = 2,
        网银 = 3,
        财付通 = 4,
        移动 = 5,
        联通 = 6,
        电信 = 7,
        Paypal = 8,
        Source9 = 9,
        Source10 = 10,
        Source11 = 11,
        Source12 = 12,
        Source13 = 13,
        Source14 = 14,
        Source15 = 15,
        Source16 = 16,
        Source17 = 17,
        Source18 = 18,
        Source19 = 19,
        Source20 = 20
    }
    /// <summary>
    /// Bonus casts these to Umeng.GA.BonusSource by number, so the numbers must stay as they are.
    /// </summary>
    public enum BonusSource
    {
        玩家赠送 = 1,
        Source2 = 2,
        Source3 = 3,
        Source4 = 4,
        Source5 = 5,
        Source6 = 6,
        Source7 = 7,
        Source8 = 8,
        Source9 = 9,
        Source10 = 10
    }



    /// <summary>
    /// 初始化UMGameAnalyticsLibForAndroid的SDK提供给游戏使用的接口 
    /// </summary>
    /// <param name="channelName">channelName(渠道ID)</param>
    public static void StartWithAppKeyAndChannelId(string channelName) {
        // The app key is fixed here. Callers supply only the channel ID.
        Umeng.Analytics.StartWithAppKeyAndChannelId("UMENG_APP_KEY",channelName);
        Debug.Log("StartWithAppKeyAndChannelId");
    }

    /// <summary>
    /// 统计充值的现金数量以及由此获得的虚拟货币数量
    /// 
    /// </summary>
    /// <param name="cash">cash为用户花费的现金</param>
    /// <param name="source">为支付渠道</param>
    /// <param name="coin">虚拟货币数量</param>
    public static void Pay(double cash, PaySource source, double coin)
    {
        Umeng.GA.PaySource ss = (Umeng.GA.PaySource)((int)source);
        Umeng.GA.Pay(cash, ss, coin);
        Debug.Log("Pay cash:" + cash + " ,PaySource:" + source + " ,coin:" + coin);
    }

    /// <summary>
    /// 玩家充值购买道具
    /// </summary>
    /// <param name="cash"></param>
    /// <param name="source">支付渠道</param>
    /// <param name="item">道具名称</param>
    /// <param name="amount">道具个数</param>
    /// <param name="price">道具单价</param>
    public static void Pay(double cash, PaySource source, string item, int amount, double price)
    {
        // Unlike the coin overload, this one writes no debug log.
        Umeng.GA.PaySource ss = (Umeng.GA.PaySource)((int)source);
        Umeng.GA.Pay(cash, ss, item, amount, price);
    }
    /// <summary>
    /// //记录玩游戏中玩家虚拟货币购买道具
    /// </summary>
    /// <param name="item">道具名称</param>
    /// <param name="amount">道具个数</param>
    /// <param name="price">道具单价</param>
    public static void Buy(string item, int amount, double price)
    {
        Umeng.GA.Buy(item, amount, price);
        Debug.Log("Buy item:" + item + " ,price:" + price);
    }
    /// <summary>
    /// //记录玩家消耗道具事件
    /// </summary>
    /// <param name="item">道具名称</param>
    /// <param name="amount">道具个数</param>
    /// <param name="price">道具单价</param>
    public static void Use(string item, int amount, double price)
    {
        Umeng.GA.Use(item, amount, price);
    }
    /// <summary>
    /// ///玩家开始等级（关卡）
    /// </summary>
    /// <param name="level">玩家操作的level(关卡)</param>
    public static void StartLevel(string level)
    {
        Umeng.GA.StartLevel(level);
        Debug.Log("StartLevel:" + level);
    }
    /// <summary>
    /// 玩家完成等级（关卡）
    /// </summary>
    /// <param name="level">玩家操作的level(关卡)</param>
    public static void FinishLevel(string level)
    {
        Umeng.GA.FinishLevel(level);
        Debug.Log("FinishLevel:" + level);
    }
    /// <summary>
    /// 玩家失败等级（关卡）
    /// </summary>
    /// <param name="level">玩家操作的level(关卡)</param>
    public static void FailLevel(string level)
    {
        Umeng.GA.FailLevel(level);
        Debug.Log("FailLevel:" + level);
    }
    /// <summary>
    /// //记录玩家当前等级（关卡）
    /// </summary>
    /// <param name="level">玩家定义的level</param>
    public static void SetUserLevel(string level)
    {
        Umeng.GA.SetUserLevel(level);
    }
    /// <summary>
    /// 为用户设置唯一ID，性别，年龄
    /// </summary>
    /// <param name="userId">玩家userId</param>
    /// <param name="gender">性别</param>
    /// <param name="age">年龄</param>
    ///  <param name="platform">平台名：如 Facebook，fackbook，123456</param>
    public static void SetUserInfo(string userId, Gender gender, int age, string platform)
    {
        // A Gender value outside 0..2 is still cast and passed through unchecked.
        Umeng.GA.Gender gg = (Umeng.GA.Gender)((int)gender);
        Umeng.GA.SetUserInfo(userId, gg, age, platform);
    }
    /// <summary>
    /// //统计玩家获得的免费虚拟币
    /// </summary>
    /// <param name="coin">玩家获得虚拟币数量</param>
    /// <param name="source">赠送渠道来源</param>
    public static void Bonus(double coin, BonusSource source)
    {
        Umeng.GA.BonusSource bs = (Umeng.GA.BonusSource)((int)source);
        Umeng.GA.Bonus(coin, bs);
    }

    /// <summary>
    /// 统计玩家获得的免费道具数量
    /// </summary>
    /// <param name="item">玩家获得道具名称</param>
    /// <param name="amount">玩家获得道具数量</param>
    /// <param name="price">玩家获得道具单价</param>
    /// <param name="source">赠送渠道来源</param>
    public static void Bonus(string item, int amount, double price, BonusSource source)
    {
        Umeng.GA.BonusSource bs = (Umeng.GA.BonusSource)((int)source);
        Umeng.GA.Bonus(item, amount, price, bs);
    }
    /// <summary>
    /// //记录自定义事件，数量为1
    /// </summary>
    /// <param name="eventId">事件ID</param>
    public static void Event(string eventId)
    {
        // Event and EventLog(string) send the same call, and each counts one occurrence of the
        // event.
        Umeng.Analytics.Event(eventId);
    }

    /// <summary>
    /// //记录自定义事件，数量为1
    /// </summary>
    /// <param name="eventId">事件ID</param>
    public static void EventLog(string eventId)
    {
        Umeng.Analytics.Event(eventId);
    }


    /// <summary>
    /// The attribute dictionary goes to Umeng unchanged together with the event ID.
    /// </summary>
    public static void EventLog(string eventId, Dictionary<string, string> attributs)
    {
        Umeng.Analytics.Event(eventId, attributs);
    }
}
