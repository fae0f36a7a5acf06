namespace Game
{
    /// <summary>
    /// Log lines of the game's own data code, written to the engine log.
    /// </summary>
    public static class DebugLog
    {
        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
