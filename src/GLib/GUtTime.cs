using System;

namespace GLib
{
    /// <summary>
    /// Time stamps are whole seconds since 1970-01-01 UTC. A DateTime without a kind (such as
    /// ServerTime.Now.DateTime or a parsed string) is taken as local time of the device.
    /// </summary>
    public static class GUtTime
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The client clock now.
        /// </summary>
        public static long TimeStamp
        {
            get { return DateTimeToTimeStamp(DateTime.Now); }
        }

        public static long DateTimeToTimeStamp(DateTime time)
        {
            return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        /// <summary>
        /// The inverse of DateTimeToTimeStamp: the stamp as local time of the device.
        /// </summary>
        public static DateTime TimeStampToLocalTime(long timeStamp)
        {
            return Epoch.AddSeconds(timeStamp).ToLocalTime();
        }

        /// <summary>
        /// Reads the text that DateTime.ToString or DateTimeOffset.ToString wrote in the current
        /// culture. A text with an offset (DateTimeOffset) gives that moment in local time.
        /// </summary>
        public static DateTime StringToDateTime(string text)
        {
            return DateTime.Parse(text);
        }
    }
}
