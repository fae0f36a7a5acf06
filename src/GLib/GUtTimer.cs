using System.Diagnostics;

namespace GLib
{
    /// <summary>
    /// Starts measuring when it is made; PlayerData makes one at the top of the idol-data save and
    /// load. Not GameTimer, which counts down a given time.
    /// </summary>
    public class GUtTimer
    {
        private Stopwatch m_Watch;

        public GUtTimer()
        {
            m_Watch = Stopwatch.StartNew();
        }
    }
}
