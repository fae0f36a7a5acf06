/// <summary>
/// State codes the Baidu (Duoku) SDK reports under DkProtocolKeys.FUNCTION_STATE_CODE. None is 0,
/// which is what a reply without the key reads as.
/// </summary>
public static class DkErrorCode
{
    public const int DK_LOGIN_SUCCESS = 1;      // the player has signed in
    public const int DK_LOGIN_CANCELED = 2;     // the player closed the sign-in
    public const int DK_NEEDLOGIN = 3;          // the session is gone; sign in again
    public const int DK_CHANGE_USER = 4;        // the player switched account
    public const int DK_ORDER_NEED_CHECK = 5;   // an order was paid and must be verified
    public const int DK_ORDER_NOT_CHECK = 6;    // an order failed
}
