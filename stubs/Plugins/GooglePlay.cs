// Stand-in for the Google Play billing plug-in's key holder (GooglePlay): the app's licence key
// from the Play console, which GooglePlayIAB is given before it starts.
public static class GooglePlay
{
    /// <summary>
    /// The Base64 RSA public key of the app's Play console entry. There is none here.
    /// </summary>
    public static string PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
}
