/*
 * Routes web-service replies to game code. MsgListener keeps one Callback slot for each kind of
 * server reply, and GeneralResultMsg wraps a reply's JSON so handlers can read typed fields from
 * it. The MsgListener constructor fills most slots with a private no-op, so invoking one of those
 * before a handler is attached simply does nothing. Every slot shares the Callback signature
 * taking a WebMsg. A handler that receives a GeneralResultMsg reads its values through GetString,
 * GetInt, GetLong and GetFloat, and each of these forwards its label and fallback value to one
 * reader built in the constructor.
 */
using UnityEngine;
using GLib;

// class for callback func
public class MsgListener
{
    /// <summary>
    /// Each slot is a public field, so assigning with = replaces whatever handler is there.
    /// Combining with += keeps the default no-op in the chain next to the added handler, which
    /// costs nothing because its body is empty.
    /// </summary>
    public Callback OnLogin;
    public Callback OnLogout;
    public Callback OnPlayerEnter;
    public Callback OnCreatePlayerResult;
	//変化分到達
	public Callback OnGetStamina;
	//全回復
	public Callback OnRecoverAllStamina;
	//１つ変化
	public Callback OnRefreshStamina;
    //PASS
    public Callback OnPassDecreaseStamina;
	//スタミナ100回復
	public Callback OnIncreaseStaminaEX;
    // 無料ガチャ
    public Callback OnGetFreeGachaTimeMsg;
    // 未成年ログイン制限（累計ログイン時間）
    public Callback OnAntiAddictionTime;
    // 未成年ログイン制限（累計ログイン時間更新）
    public Callback OnUpdateAddictionTime;
    // カードグループ編集
    public Callback OnFormCardGroup;
    // カード売却
    public Callback OnSellCard;
    // カードレベルアップ
    public Callback OnFeedCard;
    // カードランクアップ
    public Callback OnCardRankup;
    // ガチャ購入
    public Callback OnBuyGacha;
    // カード超える
    public Callback OnSurpassCard;
    // カードロック
    public Callback OnLockCard;
    // 時間関係
    public Callback OnGetTimeZoneInfo;
    // メール操作
    public Callback OnReadMail;
    public Callback OnDeleteMail;
    public Callback OnGetAttachment;
    public Callback OnSendMail;
    // ゲーム進行
    public Callback OnEnterLevel;
    public Callback OnLeaveLevel;
    // 友達操作
    public Callback OnSearchContactInfo;
    public Callback OnInviteFriend;
    public Callback OnReplyInvitation;
    public Callback OnRemoveFriend;
    public Callback OnGetHelperList;
    // アプストアのアプリリスト取得
    public Callback OnGetAppStoreProducts;
    // IAP前と後にアプストのトランザクション化
    public Callback OnIAPVerify;
	// 課金前にfake Feedbackの状態確認
	public Callback OnVerifyFeedback;
	// フィードバック向けの課金処理
	public Callback OnPurchaseProduct;
    // 課金リスト取得
    public Callback OnGetItemListPurchaseMoney;
    // 石ころ課金
    public Callback OnPurchaseMoney;
    // 期間限定プレゼント
    public Callback OnGetPrepaidGift;
    // 現在時刻
    public Callback OnGetTimeNow;
    // 全体全員配布
    public Callback OnGetPromotionGift;
    // プレゼントに含まれるアイテム受取
    public Callback OnRedeemReward;
    // プレゼントコードからプレゼント取得
    public Callback OnGetPromoCode;
    // 期間限定プレゼントから受け取り
    public Callback OnGetPromoReward;
    // 告知ポップアップ情報取得
    public Callback OnGetBulletins;
    //コーヒーをあげる
    public Callback OnEvent_ACupOfCoffee;
    //コーヒーを受け取る
    public Callback OnReceive_ACupOfCoffee;
    //ミニイベントライバル情報取得
    public Callback OnGetCompetitorAbility;
    //ミニイベントライバルアベレージ取得
    public Callback OnGetCompetitorAvg;
    //ミニイベントライバル支援値取得
    public Callback OnGetCompetitorSup;
    //ミニイベントスコア送信
    public Callback OnSendScore;
    //ミニイベント支援値送信
    public Callback OnSendSupportValue;
    //ミニイベントプレゼント送信
    public Callback OnSendGift;
    //ミニイベントプレゼント送信
    public Callback OnSendMultiGift;
    //ミニイベント予想オンライン人数を取得
    public Callback OnGetPredictionOnlineNum;
    //ミニイベント偶像の前回の選択結果を取得
    public Callback OnGetPredictionIdolData;
    //ミニイベント予想を送信
    public Callback OnSelectPredictionItem;
	//ミニイベントルーレットを回す
	public Callback OnDrawRouletteReward;
    //偶像応援情報取得
    public Callback OnGetIdolSupportInfo;
    //ミニイベントログインボーナス受け取る
    public Callback OnGetLoginReward;
	//ミニイベントログインボーナス未取得状態にする
	public Callback OnSetLoginRewardGotUntake;

    //何回も使ったときの共通
    //好感度のねだられチェックで使う
    public Callback OnUnlockIdol;
    //int_chat使用
    public Callback OnGetUnlockIdolList;
    public Callback OnGetChatFavorability;
    public Callback OnSetChatFavorability;
    
    //初心者ギフト取得
    public Callback OnGetNewbieGift;
    
    //ギフト使用
    public Callback OnUseGift;
    public Callback OnUseGiftIdol;

    //チャット保存
    public Callback OnSaveChatIdol;
    public Callback OnSaveChatPlayer;
    public Callback OnLoadChat;
	public Callback OnCheckChat;

    //ギフト共有報酬
    public Callback OnGetShareGift;

    //ランダム報酬
    public Callback OnDrawRandomReward;
	
	//newStorePurchase
	public Callback OnPurchaseStoreProduct;

	//tutorialstep
	public Callback OnUpdatePlayerTutorialStep;

	//ガチャ天井集計(2016.04.18)
	public Callback OnGetGatherMarqueeInfo;

    // コンストラクタ
    public MsgListener()
    {
        // Only slots assigned here start non-null. OnGetBulletins, OnDrawRouletteReward,
        // OnSetLoginRewardGotUntake, OnUseGift, OnUseGiftIdol, OnSaveChatIdol, OnSaveChatPlayer,
        // OnLoadChat, OnCheckChat and OnGetShareGift are left null. Code that invokes any of these
        // must assign a handler or check for null first.
        OnLogin                 = new Callback(_dummy);
        OnLogout                = new Callback(_dummy);
        OnPlayerEnter           = new Callback(_dummy);
        OnCreatePlayerResult    = new Callback(_dummy);
		OnRecoverAllStamina 	= new Callback(_dummy);
		OnGetStamina 			= new Callback(_dummy);
		OnRefreshStamina 		= new Callback(_dummy);
		OnPassDecreaseStamina	= new Callback(_dummy);
		OnIncreaseStaminaEX		= new Callback(_dummy);
        OnFormCardGroup         = new Callback(_dummy);
        OnSellCard              = new Callback(_dummy);
        OnFeedCard              = new Callback(_dummy);
        OnCardRankup            = new Callback(_dummy);
        OnBuyGacha              = new Callback(_dummy);
        OnGetTimeZoneInfo       = new Callback(_dummy);
        OnSurpassCard           = new Callback(_dummy);
        OnLockCard              = new Callback(_dummy);
        OnGetTimeNow = new Callback(_dummy);
        OnReadMail              = new Callback(_dummy);
        OnDeleteMail            = new Callback(_dummy);
        OnGetAttachment         = new Callback(_dummy);
        OnSendMail              = new Callback(_dummy);
        OnEnterLevel            = new Callback(_dummy);
        OnLeaveLevel            = new Callback(_dummy);
        OnSearchContactInfo     = new Callback(_dummy);
        OnInviteFriend          = new Callback(_dummy);
        OnReplyInvitation       = new Callback(_dummy);
        OnRemoveFriend          = new Callback(_dummy);
        OnGetHelperList         = new Callback(_dummy);

        // Store and purchase slots follow the same rule as the others: they stay on the no-op
        // until store code assigns its own handler.
        OnGetAppStoreProducts   = new Callback(_dummy);
        // IAP
        OnIAPVerify             = new Callback(_dummy);
		OnVerifyFeedback		= new Callback(_dummy);
		OnPurchaseProduct		= new Callback(_dummy);

        OnGetItemListPurchaseMoney = new Callback(_dummy);
        OnPurchaseMoney = new Callback(_dummy);
        OnGetPrepaidGift = new Callback(_dummy);
        OnGetPromotionGift = new Callback(_dummy);
        OnRedeemReward = new Callback(_dummy);
        OnGetPromoCode = new Callback(_dummy);
        OnGetPromoReward = new Callback(_dummy);

        OnEvent_ACupOfCoffee = new Callback(_dummy);
        OnReceive_ACupOfCoffee = new Callback(_dummy);
        OnGetCompetitorAbility = new Callback(_dummy);
        OnGetCompetitorAvg = new Callback(_dummy);
        OnGetCompetitorSup = new Callback(_dummy);
        OnSendScore = new Callback(_dummy);
        OnSendSupportValue = new Callback(_dummy);
        
        OnSendGift = new Callback(_dummy);
        OnSendMultiGift = new Callback(_dummy);

        OnGetPredictionOnlineNum = new Callback(_dummy);
        OnGetPredictionIdolData = new Callback(_dummy);
        OnSelectPredictionItem = new Callback(_dummy);
		
        OnUnlockIdol = new Callback(_dummy);
        OnGetUnlockIdolList = new Callback(_dummy);
        
        OnGetChatFavorability = new Callback(_dummy);
        OnSetChatFavorability = new Callback(_dummy);

        OnGetNewbieGift = new Callback(_dummy);

        OnSendGift = new Callback(_dummy);
        OnGetLoginReward = new Callback(_dummy);
        OnDrawRandomReward = new Callback(_dummy);
        OnGetFreeGachaTimeMsg = new Callback(_dummy);
        OnGetIdolSupportInfo = new Callback(_dummy);
		
		OnPurchaseStoreProduct = new Callback(_dummy);
        
		OnGetGatherMarqueeInfo = new Callback(_dummy);

		OnUpdatePlayerTutorialStep = new Callback(_dummy);
        OnAntiAddictionTime = new Callback(_dummy);
        OnUpdateAddictionTime = new Callback(_dummy);
    }

    /// <summary>
    /// Target of every default delegate; the empty body means a reply delivered to an unhandled
    /// slot is silently dropped. Each default delegate wraps this instance method of the listener
    /// that built it.
    /// </summary>
    private void _dummy(WebMsg msg)
    {
    }

    /// <summary>
    /// One WebMsg in, nothing out. A handler that needs reply fields has to cast the WebMsg to a
    /// subtype such as GeneralResultMsg, and a handler cannot hand a value back to the caller
    /// through the delegate.
    /// </summary>
    public delegate void Callback(WebMsg msg);
}

/// <summary>
/// Reply message whose fields are looked up by label through a JSON reader. The action URL is
/// passed on to the WebMsg base constructor.
/// </summary>
public class GeneralResultMsg : WebMsg
{
    /// <summary>
    /// Built once in either constructor and used by all four getters, so every read goes against
    /// the same JSON object.
    /// </summary>
    private GLib.GUtJsSerializeRead _reader;
    /// <summary>
    /// Set by the service-result constructor and null when the message is built from a bare
    /// JSONObject, so any code that reads it must allow for null.
    /// </summary>
    private WebService.CWebServiceResult    _rslt; // to save original data

    public GeneralResultMsg( WebService.CWebServiceResult rslt, string actionURL)
        : base(actionURL)
    {
        // Keeps the whole result next to the reader; only its jsonObject is handed on for parsing.
        _rslt = rslt; // to save original data
        // rslt must be non-null here, because its jsonObject is read immediately and a null rslt
        // would throw a NullReferenceException.
        _reader = new GLib.GUtJsSerializeRead(rslt.jsonObject);
    }

    /// <summary>
    /// JSONObjectをJS無しで使うようにした
    /// </summary>
    /// <param name="jsObj"></param>
    /// <param name="actionURL"></param>
    public GeneralResultMsg(JSONObject jsObj, string actionURL) : base(actionURL)
    {
        // No service result exists on this path, so the saved original is null while the reader
        // still works from jsObj.
        _rslt = null;
        _reader = new GLib.GUtJsSerializeRead(jsObj);
    }

    /// <summary>
    /// Passes the label and fallback straight to the reader. GUtJsSerializeRead decides when the
    /// fallback is returned instead of a stored value.
    /// </summary>
    public string GetString(string label, string defaultVal)
    {
        return _reader.ReadString(label, defaultVal);
    }

    /// <summary>
    /// Same forwarding as GetString, typed as int. The reader's ReadInteger decides how a
    /// non-integer or absent value is handled.
    /// </summary>
    public int GetInt(string label, int defaultVal)
    {
        return _reader.ReadInteger(label, defaultVal);
    }

    /// <summary>
    /// Use this instead of GetInt for values that can go past the int range. For example,
    /// 3000000000 is larger than int's maximum of 2147483647 but fits in a long.
    /// </summary>
    public long GetLong(string label, long defaultVal)
    {
        return _reader.ReadLong(label, defaultVal);
    }

    public float GetFloat(string label, float defaultVal)
    {
        // Float reads go through the reader's ReadFloat with the caller's fallback, the same
        // pattern as the other three getters.
        return _reader.ReadFloat(label, defaultVal);
    }
    
}
