using System.Globalization;

namespace GLib
{
    /// <summary>
    /// Moves a message's fields to and from a JSON object (JasonData) by name. One
    /// Serialize(name, ref value) per field serves both ways: a writer adds the value under the
    /// name, a reader sets the value from that field. So a message writes its request and reads
    /// its reply in one method and picks the fields of each side by WriteMode.
    /// </summary>
    public abstract class GUtJsSerializer
    {
        private JSONObject m_JasonData;

        protected GUtJsSerializer(JSONObject jasonData)
        {
            m_JasonData = jasonData;
        }

        public JSONObject JasonData
        {
            get { return m_JasonData; }
            set { m_JasonData = value; }
        }

        /// <summary>
        /// True when writing a request, false when reading a reply.
        /// </summary>
        public abstract bool WriteMode { get; }

        // Writing always returns true. Reading returns whether the field was there and could be
        // read as the value's type; otherwise the value keeps what it held. Numbers and bools
        // also read from their text, e.g. "12" as 12, and a number or bool reads as string
        // through its JSON text.

        public bool Serialize(string name, ref int value)
        {
            if (WriteMode)
            {
                m_JasonData.AddField(name, value);
                return true;
            }

            long read;
            if (!_ReadInteger(m_JasonData.GetField(name), out read))
            {
                return false;
            }
            value = (int)read;
            return true;
        }

        public bool Serialize(string name, ref long value)
        {
            if (WriteMode)
            {
                m_JasonData.AddField(name, value);
                return true;
            }

            long read;
            if (!_ReadInteger(m_JasonData.GetField(name), out read))
            {
                return false;
            }
            value = read;
            return true;
        }

        public bool Serialize(string name, ref bool value)
        {
            if (WriteMode)
            {
                m_JasonData.AddField(name, value);
                return true;
            }

            JSONObject field = m_JasonData.GetField(name);
            if (field == null)
            {
                return false;
            }
            switch (field.type)
            {
                case JSONObject.Type.BOOL:
                    value = field.b;
                    return true;
                case JSONObject.Type.NUMBER:
                    value = field.n != 0;
                    return true;
                case JSONObject.Type.STRING:
                    bool read;
                    if (!bool.TryParse(field.str, out read))
                    {
                        return false;
                    }
                    value = read;
                    return true;
            }
            return false;
        }

        public bool Serialize(string name, ref string value)
        {
            if (WriteMode)
            {
                m_JasonData.AddField(name, value);
                return true;
            }

            JSONObject field = m_JasonData.GetField(name);
            if (field == null)
            {
                return false;
            }
            switch (field.type)
            {
                case JSONObject.Type.STRING:
                    value = field.str;
                    return true;
                case JSONObject.Type.NUMBER:
                case JSONObject.Type.BOOL:
                    value = field.print();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reading hands over the field's own object, whatever its kind, except a JSON null.
        /// </summary>
        public bool Serialize(string name, ref JSONObject value)
        {
            if (WriteMode)
            {
                m_JasonData.AddField(name, value);
                return true;
            }

            JSONObject field = m_JasonData.GetField(name);
            if (field == null || field.type == JSONObject.Type.NULL)
            {
                return false;
            }
            value = field;
            return true;
        }

        private static bool _ReadInteger(JSONObject field, out long value)
        {
            value = 0;
            if (field == null)
            {
                return false;
            }
            switch (field.type)
            {
                case JSONObject.Type.NUMBER:
                    value = field.i;
                    return true;
                case JSONObject.Type.BOOL:
                    value = field.b ? 1 : 0;
                    return true;
                case JSONObject.Type.STRING:
                    return long.TryParse(field.str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }
            return false;
        }
    }
}
