/*
 * Keeps the player's ID, name and login state in static fields and passes the static Do* calls to
 * a single component. On first access, Instance creates a "GameCenter" GameObject and adds an
 * IGameCenterAndroid component to it, so the calls run that subclass's overrides. The base virtual
 * methods here do nothing. The state fields are protected so that subclasses can fill them in.
 */
using UnityEngine;


public class IGameCenter : MonoBehaviour
{
    protected static string                 m_sPlayerID;
    /// <summary>
    /// This returns an empty string rather than null until a subclass sets the ID; sPlayerName does
    /// the same for the name.
    /// </summary>
    public static  string                   sPlayerID { get { return m_sPlayerID != null ? m_sPlayerID : string.Empty; } }

    protected static string                 m_sPlayerName;
    public static  string                   sPlayerName { get { return m_sPlayerName != null ? m_sPlayerName : string.Empty; } }

    protected static bool                   m_bLoginGameCenter = false;
    public static  bool                     IsLoggedInGameCenter {get { return m_bLoginGameCenter;}}

    private static IGameCenter m_Instance;
    private static GameObject m_ObjAttached;
    public static IGameCenter Instance
    {
        get {
            if (m_Instance == null)
            {
                m_ObjAttached = new GameObject("GameCenter");
                // The object survives scene loads, so the cached component is not destroyed when
                // the scene changes.
                DontDestroyOnLoad(m_ObjAttached);
                m_Instance = m_ObjAttached.AddComponent<IGameCenterAndroid>();
            }
            return m_Instance;
            }
    }

    public static void DoInit()
    {
        // This uses Unity's Object-to-bool conversion, which is false for a missing or destroyed
        // component.
        if (Instance)
        {
            Instance.Init();
        }
    }


    public static void DoInviteFriends(){
        if (Instance){
            Instance.InviteFriends();
        }
    }

    public static void DoAuthenticateLocalPlayerWithFriends(){
        if (Instance){
            Instance.AuthenticateLocalPlayerWithFriends();
        }
    }

    public virtual void Init()
    {

    }

    public virtual void InviteFriends()
    {
    }
    public virtual void AuthenticateLocalPlayerWithFriends()
    {
    }
}
