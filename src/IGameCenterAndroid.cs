/// <summary>
/// The game center on Android. Android has no Game Center, so Init, InviteFriends and
/// AuthenticateLocalPlayerWithFriends keep the base behaviour and do nothing.
/// </summary>
public class IGameCenterAndroid : IGameCenter
{
}
