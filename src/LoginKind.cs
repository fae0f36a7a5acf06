/// <summary>
/// How the player signs in. Its integer value is the first item sent to login/login, and its name
/// is kept in PlayerPrefs ("OnNetLoginKind").
/// </summary>
public enum LoginKind
{
    Undefined = 0,
    Normal,     // account and password
    Guest,      // a generated guest account
    Weibo,
    Baidu,
    QH360,
    UC,
    Unity,
}
