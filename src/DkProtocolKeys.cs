/// <summary>
/// Keys of the JSON the Baidu (Duoku) SDK hands to BDMediator.
/// </summary>
public static class DkProtocolKeys
{
    public const string FUNCTION_STATE_CODE = "function_state_code";
    public const string FUNCTION_MESSAGE = "function_message";
    public const string FUNCTION_ORDER_ID = "function_order_id";
    public const string USER_NAME = "user_name";
    public const string USER_ID = "user_id";
    public const string USER_SESSIONID = "user_sessionid";
}
