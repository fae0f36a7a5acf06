/*
 * Provides a lazily created ValuePotion component on a new "ValuePotionManager" GameObject, plus
 * callbacks that log interstitial and purchase events. OpenInterstitial stores the given handler
 * and calls it at once. OnRequestPurchaseHandler records the product, campaign and content IDs and
 * then calls the same stored handler, so the last handler passed to OpenInterstitial is the one
 * that runs. The Track* methods, Start and OnApplicationQuit have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class ValuePotion : MonoBehaviour
{

    public static ValuePotion m_pInstance = null;
    public static ValuePotion Instance
    {
        get {
            if (m_pInstance == null)
            {
                Init();
            }
            return m_pInstance;
        }
    }

    /// <summary>
    /// Each call creates a new GameObject and replaces m_pInstance. The object is not marked
    /// DontDestroyOnLoad, so a scene load destroys it. Instance then sees the destroyed component
    /// as null and calls Init again.
    /// </summary>
    public static void Init()
    {
        GameObject obj = new GameObject("ValuePotionManager");

        m_pInstance = obj.AddComponent<ValuePotion>();
    }

    public delegate void FnPurchaseHandler();
    public FnPurchaseHandler PurchaseHandler;

    public void OpenInterstitial(VPInterstitial interstitial, FnPurchaseHandler handler)
    {
        // This overwrites any earlier handler. The same field is later used by
        // OnRequestPurchaseHandler.
        PurchaseHandler = handler;

        if (PurchaseHandler != null)
            PurchaseHandler();
    }

    public enum VPInterstitial
    {
        Gold_Shop, Consume_Gold
    }
    static    string[] m_sInterstitials = new string[]
        {"Gold_Shop", "Consume_Gold"};

    /// <summary>
    /// These hold the IDs from the most recent purchase request, and each new request overwrites
    /// them.
    /// </summary>
    string m_productId     = null;
    string m_campaignId    = null;
    string m_contentId     = null;


    public void TrackPurchaseEventCustom(string eventName, double revenueAmount, string currency)
    {
    }

    public void TrackPurchaseEvent(string eventName, double revenueAmount, string currency)
    {
    }

    public void TrackEvent(string eventName, double revenueAmount)
    {
    }

	void Start()
    {
	}
	
    void OnApplicationQuit()
    {
    }

    // Analytics delegate
    // Non crucial to the functionality of the SDK, only used for logging user interactions.
    public void OnCacheInterstitialHandler(string location)
    {
        Debug.Log("OnCacheInterstitial, " + location);
    }

    public void OnFailToCacheInterstitialHandler(string location, string errorMessage)
    {
        Debug.Log("OnFailToCacheInterstitial, " + location + ", " + errorMessage);
    }

    public void OnOpenInterstitialHandler(string location)
    {
        Debug.Log("OnOpenInterstitial, " + location);
    }

    public void OnFailToOpenInterstitialHandler(string location, string errorMessage)
    {
        Debug.Log("OnFailToOpenInterstitial, " + location + ", " + errorMessage);
    }

    public void OnCloseInterstitialHandler(string location)
    {
        Debug.Log("OnCloseInterstitial, " + location);
    }

    public void OnRequestOpenUrlHandler(string location, string url)
    {
        Debug.Log("OnRequestOpenUrl, " + location + ", " + url);
    }

    public void OnRequestPurchaseHandler(string location, string name, string productId, int quantity, string campaignId, string contentId)
    {
        Debug.Log("OnRequestPurchase, " + location + ", " + name + ", " + productId + ", " + quantity + ", " + campaignId + ", " + contentId);

        m_productId  = productId;
        m_campaignId = campaignId;
        m_contentId  = contentId;

        // This runs the handler that OpenInterstitial stored last, which may already have run once
        // there.
        if (PurchaseHandler != null)
            PurchaseHandler();
    }

    public void OnRequestRewardsHandler(string location, Dictionary<string, object>[] rewards)
    {
        //Rewards are dictionaries keyed with "name" and "quantity".
        Debug.Log("OnRequestReward, " + location);
        // rewards must be non-null, and each entry must hold "name" and "quantity" keys, or the
        // dictionary indexer throws KeyNotFoundException.
        for (int i = 0; i < rewards.Length; ++i)
            Debug.Log("" + i + ": " + rewards[i]["name"] + ", " + rewards[i]["quantity"]);
    }
}
