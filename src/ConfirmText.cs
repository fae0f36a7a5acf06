/// <summary>
/// Ids of the login page's dialog texts, rows of the UI_content table.
/// </summary>
public enum ConfirmText
{
    UPDATE_TITLE = 8001,        // title: a new version is out
    UPDATE_INFO = 8002,         // update the game to go on playing
    ACCOUNT_BANNED = 8003,      // this account has been suspended
    BD_LOGIN_FAIL = 8004,       // the Baidu login failed
    QH360_LOGIN_FAIL = 8005,    // the 360 login failed
    UC_LOGIN_FAIL = 8006,       // the UC login failed
}
