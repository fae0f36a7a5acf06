using UnityEngine;

namespace GLib
{
    public static class GUtDebug
    {
        /// <summary>
        /// Writes the message to the Unity log at the given level.
        /// </summary>
        public static void Print(string message, DebugLevel level)
        {
            switch (level)
            {
                case DebugLevel.Error:
                    Debug.LogError(message);
                    break;
                case DebugLevel.Warning:
                    Debug.LogWarning(message);
                    break;
                default:
                    Debug.Log(message);
                    break;
            }
        }
    }
}
