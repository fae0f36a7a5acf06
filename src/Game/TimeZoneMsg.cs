/*
 * Reads the activity/timeZone reply, made of a zone name and an integer offset. It sends no
 * fields.
 */
using GLib;

namespace Game
{
    public class TimeZoneMsg : WebMsg
    {
        public int m_UTC_Offset;
        public string m_ZoneName = string.Empty;

        public TimeZoneMsg()
            : base("activity/timeZone")
        {
        }

        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
            }
            else
            {
                // Reset so that keys absent from the reply leave known values.
                m_ZoneName = string.Empty;
                m_UTC_Offset = 0;

                serializer.Serialize("zoneName", ref m_ZoneName);
                // The reply key is "utfOffset".
                serializer.Serialize("utfOffset", ref m_UTC_Offset);
            }

            return true;
        }
    }
}
