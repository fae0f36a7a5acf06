/// <summary>
/// Values shared by the settings pages.
/// </summary>
public class DefinedCommon
{
    /// <summary>
    /// A player setting kept in PlayerPrefs as an int.
    /// </summary>
    public enum FlagSwitch
    {
        FlagOff = 0,
        FlagOn = 1,
    }
}
