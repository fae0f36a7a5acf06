using System;

namespace Game
{
    /// <summary>
    /// A store sale, running from startTime (included) to endTime (excluded), server time.
    /// </summary>
    public class StoreEvent
    {
        public DateTimeOffset startTime;
        public DateTimeOffset endTime;
    }
}
