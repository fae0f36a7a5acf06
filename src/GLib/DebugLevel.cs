/*
 * Severity levels that GUtDebug.Print maps to Unity's log, warning and error calls.
 */
namespace GLib
{
    public enum DebugLevel
    {
        /// <summary>
        /// Print writes any level other than Warning or Error through Debug.Log.
        /// </summary>
        Log,
        Warning,
        Error,
    }
}
