/*
 * Wraps one ActivityInfo and turns its schedule into status checks and time bounds measured
 * against ServerTime.Now. An activity is one of two kinds. A cycle activity repeats on chosen
 * weekdays between a start and an end hour. Any other activity runs once between two fixed
 * moments. Every property re-reads the clock on each call, so a caller that reads several of them
 * may see values from slightly different instants.
 */
using System;

namespace Game
{
    public class Activity
    {
        private ActivityInfo m_Info;

        public Activity(ActivityInfo info)
        {
            m_Info = info;
        }

        public ActivityInfo Info { get { return m_Info; } }

        public enum StatusKind
        {
            WaitForRelease,
            Available,
            Closed
        }

        /// <summary>
        /// Indexed by DayOfWeek, so slot 0 is Sunday.
        /// </summary>
        private bool[] CycleDay { get { return m_Info.m_CycleDay; } }

        /// <summary>
        /// For a whole-day cycle, the end starts at tomorrow 00:00 and moves one day later for each
        /// following day that is also a cycle day, stopping at the first day that is not. With
        /// cycle days Monday to Wednesday and now a Monday, the value goes Tuesday, then Wednesday,
        /// then Thursday 00:00. The check on Thursday fails and ends the loop. At most six days are
        /// checked. A timed cycle simply ends today at m_EndHour.
        /// </summary>
        public DateTimeOffset EndTime
        {
            get
            {
                if (IsCycleDay)
                {
                    var now = ServerTime.Now;
                    if (IsWholeDay)
                    {
                        var date = now.Date + TimeSpan.FromDays(1);
                        DateTimeOffset value = new DateTimeOffset(date);
                        for (int index = 1; index < CycleDay.Length; ++index)
                        {
                            now = now.AddDays(1);
                            if (CycleDay[(int)now.DayOfWeek])
                            {
                                value = value.AddDays(1);
                            }
                            else
                            {
                                break;
                            }
                        }

                        return value;
                    }
                    else
                    {
                        var date = now.Date + Info.m_EndHour;
                        return date;
                    }
                }
                else
                {
                    return Info.m_EndTime;
                }
            }
        }

        /// <summary>
        /// Starts at today plus the start hour, or at tomorrow 00:00 for a whole-day cycle. It then
        /// moves forward over the same run of consecutive cycle days as EndTime. With start hour
        /// 10, cycle days Monday and Tuesday and now a Monday, the result is Tuesday 10:00.
        /// </summary>
        public DateTimeOffset NextStartTime
        {
            get
            {
                if (IsCycleDay)
                {
                    var now = ServerTime.Now;
                    TimeSpan span = IsWholeDay ? TimeSpan.FromDays(1) : Info.m_StartHour;
                    DateTime date = now.Date + span;
                    DateTimeOffset value = new DateTimeOffset(date);
                    for (int index = 1; index < CycleDay.Length; ++index)
                    {
                        now = now.AddDays(1);
                        if (CycleDay[(int)now.DayOfWeek])
                        {
                            value = value.AddDays(1);
                        }
                        else
                        {
                            break;
                        }
                    }

                    return value;
                }
                else
                {
                    return Info.m_StartTime;
                }
            }
        }

        /// <summary>
        /// Cycle activities compare only the whole current hour. At 9:59 with a start hour of 10,
        /// the status is WaitForRelease. With an end hour of 24, an enabled day never reaches
        /// Closed. One-off activities include the start instant and exclude the end instant.
        /// </summary>
        public StatusKind CheckStatus
        {
            get
            {
                var now = ServerTime.Now;
                if (IsCycleDay)
                {
                    if (m_Info.m_CycleDay[(int)now.DayOfWeek])
                    {
                        if (now.Hour < m_Info.m_StartHour.TotalHours)
                        {
                            return StatusKind.WaitForRelease;
                        }

                        if (now.Hour >= m_Info.m_EndHour.TotalHours)
                        {
                            return StatusKind.Closed;
                        }

                        return StatusKind.Available;
                    }
                    else
                    {
                        return StatusKind.Closed;
                    }
                }
                else
                {
                    if (m_Info.m_StartTime > now)
                    {
                        return StatusKind.WaitForRelease;
                    }

                    if (now >= m_Info.m_EndTime)
                    {
                        return StatusKind.Closed;
                    }

                    return StatusKind.Available;
                }
            }
        }

        /// <summary>
        /// For a one-off activity, compares the year, month and day of m_StartTime, read in its own
        /// offset, with those of now.
        /// </summary>
        public bool IsStartToday
        {
            get
            {
                var now = ServerTime.Now;
                return IsCycleDay ? m_Info.m_CycleDay[(int)now.DayOfWeek] :
                    m_Info.m_StartTime.Year == now.Year && m_Info.m_StartTime.Month == now.Month && m_Info.m_StartTime.Day == now.Day;
            }
        }

        /// <summary>
        /// Uses the same bounds as the Available result of CheckStatus.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                var now = ServerTime.Now;
                if (IsCycleDay)
                {
                    return m_Info.m_CycleDay[(int)now.DayOfWeek] &&
                        now.Hour >= m_Info.m_StartHour.TotalHours && now.Hour < m_Info.m_EndHour.TotalHours;
                }
                else
                {
                    return now >= m_Info.m_StartTime && now < m_Info.m_EndTime;
                }
            }
        }

        public bool IsCycleDay { get { return m_Info.IsCycleDay; } }
        public bool IsEveryDay { get { return m_Info.IsEveryDay; } }
        public bool IsWholeDay { get { return m_Info.IsWholeDay; } }

        public ActivityType Type { get { return m_Info.m_Type; } }
    };
}
