/*
 * Keeps login details for an account service. Username, password, UID and key are read from and
 * written straight to PlayerPrefs on every access, while the bind state lives only in a static
 * field.
 */
using UnityEngine;

public class iSGame
{
    public enum BindState
    {
        Unknow = 0,
        NoneBind,
        Binded
    }

    /// <summary>
    /// This value is not persisted, so it starts as Unknow on every launch until something assigns
    /// BindType.
    /// </summary>
    static BindState _BindType = BindState.Unknow;
    
    public static string Username
    {
        get { return PlayerPrefs.GetString ("Username_Dorvinex"); }
        set { PlayerPrefs.SetString ("Username_Dorvinex", value); }
    }

    public static string Password
    {
        get { return PlayerPrefs.GetString ("Password_Dorvinex"); }
        set { PlayerPrefs.SetString ("Password_Dorvinex", value); }
    }

    public static string UID
    {
        get { return PlayerPrefs.GetString ("UID_Dorvinex"); }
        set { PlayerPrefs.SetString ("UID_Dorvinex", value); }
    }

    public static string Key
    {
        get { return PlayerPrefs.GetString ("Key_Dorvinex"); }
        set { PlayerPrefs.SetString ("Key_Dorvinex", value); }
    }

    public static string Redirect_Uri
    {
        get { return "http://game-login.example:36111/login/isgame"; }
    }

    public static BindState BindType
    {
        get { return _BindType; }
        set { _BindType = value; }
    }
}
