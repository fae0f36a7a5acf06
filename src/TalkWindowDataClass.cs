namespace DataProcessing
{
    /// <summary>
    /// One talk-window record read apart: its type and its value, the sprite name, voice name or
    /// text id that follows the tag.
    /// </summary>
    public class TalkWindowDataClass
    {
        private TalkWindowDataType m_Type;
        private string m_Value = string.Empty;

        public new TalkWindowDataType GetType { get { return m_Type; } set { m_Type = value; } }
        public string GetValue { get { return m_Value; } set { m_Value = value; } }
    }
}
