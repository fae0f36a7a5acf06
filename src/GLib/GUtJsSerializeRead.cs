using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GLib
{
    /// <summary>
    /// Reads a reply: each Serialize takes its field from JasonData. The Read helpers return the
    /// field or the given default. It also holds the protocol's hex text: UTF-8 bytes written as
    /// two hex digits each, e.g. "é" is "c3a9"; the compressed form is zlib data written so.
    /// </summary>
    public class GUtJsSerializeRead : GUtJsSerializer
    {
        /// <summary>
        /// JasonData is set before reading, so one reader can walk the items of a list.
        /// </summary>
        public GUtJsSerializeRead()
            : base(null)
        {
        }

        public GUtJsSerializeRead(JSONObject jasonData)
            : base(jasonData)
        {
        }

        public override bool WriteMode
        {
            get { return false; }
        }

        public int ReadInteger(string name, int defaultValue)
        {
            int value = defaultValue;
            Serialize(name, ref value);
            return value;
        }

        public long ReadLong(string name, long defaultValue)
        {
            long value = defaultValue;
            Serialize(name, ref value);
            return value;
        }

        public string ReadString(string name, string defaultValue)
        {
            string value = defaultValue;
            Serialize(name, ref value);
            return value;
        }

        public float ReadFloat(string name, float defaultValue)
        {
            JSONObject field = JasonData.GetField(name);
            if (field == null)
            {
                return defaultValue;
            }

            float value;
            if (field.type == JSONObject.Type.NUMBER)
            {
                return (float)field.n;
            }
            if (field.type == JSONObject.Type.STRING && float.TryParse(field.str, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// "abc" gives "616263".
        /// </summary>
        public static string UTF8HexEncode(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            StringBuilder hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                hex.Append(b.ToString("x2", CultureInfo.InvariantCulture));
            }
            return hex.ToString();
        }

        public static string HexUTF8Decode(string hex, bool compressed)
        {
            return HexUTF8Decode(hex, compressed, 0);
        }

        /// <summary>
        /// The text of hex digits (either case), e.g. "616263" gives "abc". When compressed, the
        /// bytes are zlib data that inflate to the UTF-8 text, length bytes long.
        /// </summary>
        public static string HexUTF8Decode(string hex, bool compressed, int length)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; ++i)
            {
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            if (compressed)
            {
                using (ZLibStream inflater = new ZLibStream(new MemoryStream(bytes), CompressionMode.Decompress))
                using (MemoryStream text = new MemoryStream(length))
                {
                    inflater.CopyTo(text);
                    bytes = text.ToArray();
                }
            }
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
