/*
 * Holds an idol ID together with the time a call came in.
 */
using System;

namespace Game
{
    public class MissingCallData
    {
        public int IdolID;
        public DateTime CallComeTime;
    }
}
