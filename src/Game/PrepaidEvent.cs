using System;

namespace Game
{
    /// <summary>
    /// A top-up bonus, running from startTime (included) to endTime (excluded), server time.
    /// </summary>
    public class PrepaidEvent
    {
        public DateTimeOffset startTime;
        public DateTimeOffset endTime;
    }
}
