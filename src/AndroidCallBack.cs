/*
 * Holds five replaceable callback slots for purchase success, purchase failure, query results,
 * single-query results and query failure, each tagged with a PaymentKind. Each property only reads
 * or writes its private field, so assigning with = replaces the previous handler. Nothing here
 * invokes the delegates, and a slot stays null until assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class AndroidCallBack
{
	/// <summary>
	/// Success passes a string-to-string parameter map, while failure passes only the product ID.
	/// </summary>
	public delegate void AndPurchaseSucceed(PaymentKind payment,Dictionary<string, string >mapParam);
	public delegate void AndPurchaseFail(PaymentKind payment,string productID);
    public delegate void AndQueryHanlder(PaymentKind payment,string data);
    public delegate void AndQueryHanlder_Single(PaymentKind payment,string data);
    public delegate void AndQueryFail(PaymentKind payment, string data);

	
	/// <summary>
	/// Backing fields for the properties below, null until a caller assigns a handler.
	/// </summary>
	AndPurchaseSucceed  mPurchaseSucceed;
	AndPurchaseFail 	mPurchaseFail;
    AndQueryHanlder     mQueryCallback;
    AndQueryHanlder_Single  mQueryCallback_Single;
    AndQueryFail        mQueryFail;

    public AndPurchaseSucceed OnAndPurchaseSucceed
    {
        get
        { 
            return mPurchaseSucceed;
        }
        set
        {
            mPurchaseSucceed = value;
        }
    }
    public AndPurchaseFail OnAndPurchaseFail
    {
        get 
        {
            return mPurchaseFail;
        }
        set
        {
            mPurchaseFail = value;
        }
    }
    public AndQueryHanlder AndQueryCallback
    {
        get
        {
            return mQueryCallback;
        }
        set
        {
            mQueryCallback = value;
        }
    }
    public AndQueryHanlder_Single AndQueryCallback_Single
    {
        get
        {
            return mQueryCallback_Single;
        }
        set
        {
            mQueryCallback_Single = value;
        }
    }
    public AndQueryFail AndQueryFailCallback
    {
        get
        {
            return mQueryFail;
        }
        set
        {
            mQueryFail = value;
        }
    }
}
