/*
 * Holds one server time sample and the realtimeSinceStartup at which it was taken; Now adds the
 * real seconds elapsed since then. Every public read throws InvalidOperationException until
 * Initialize has run. Example: initialized with 10:00:00 at realtime 50, a read at realtime 80.5
 * gives 10:00:30.5.
 */
using System;

/// <summary>
/// ServerTime class which keeps time synced from the server.
/// </summary>
public static class ServerTime
{
    static DateTimeOffset _ServerTime;
    static float _ClientTimeStamp = 0.0f;
    static bool _Initialized = false;

    readonly static DateTimeOffset Epoch = new DateTimeOffset(1970, 01, 01, 0, 0, 0, TimeSpan.Zero);

    public static void Initialize(DateTimeOffset time, TimeSpan offset)
    {
        _ServerTime = time;
        _ClientTimeStamp = UnityEngine.Time.realtimeSinceStartup;
        _Initialized = true;
    }

    public static TimeSpan UtcOffset
    {
        get
        {
            Validate();
            return _ServerTime.Offset;
        }
    }

    static void Validate() { if (!_Initialized) throw new InvalidOperationException("Please set utc offset!!"); }
    static float Timepass { get { return UnityEngine.Time.realtimeSinceStartup - _ClientTimeStamp; } }

    /// <summary>
    /// Gets the server time.
    /// </summary>
    public static DateTimeOffset Now { get { Validate(); return _ServerTime.AddSeconds(Timepass); } }

    /// <summary>
    /// Treats timestamp as seconds since 1970 UTC and expresses that instant in the offset of the
    /// stored server sample.
    /// </summary>
    public static DateTimeOffset ConvertUnixTime(long timestamp) { Validate(); return Epoch.AddSeconds(timestamp).ToOffset(UtcOffset); }

}
