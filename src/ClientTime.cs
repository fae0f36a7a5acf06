using System;
using UnityEngine;

/// <summary>
/// ClientTime class which gives the local time of the client.
/// </summary>
public static class ClientTime
{
    public static TimeSpan UtcOffset
    {
        get
        {
            return DateTimeOffset.Now.Offset;
        }
    }

    public static DateTimeOffset Now
    {
        get
        {
            // Local wall-clock time, carrying the device's current offset from UTC.
            return new DateTimeOffset(DateTimeOffset.Now.Ticks, DateTimeOffset.Now.Offset);
        }
    }
}
