namespace WebService
{
    /// <summary>
    /// The answer to one request: the reply text, the transport error (empty when none) and the
    /// userData given with the request. The reply is read as JSON on first use.
    /// </summary>
    public class CWebServiceResult
    {
        private string m_Text;
        private string m_Error;
        private object[] m_UserData;
        private JSONObject m_JsonObject;
        private CJsonValue m_JsonValue;

        public CWebServiceResult(string text, string error, object[] userData)
        {
            m_Text = text;
            m_Error = error;
            m_UserData = userData;
        }

        public object[] userData
        {
            get { return m_UserData; }
        }

        public bool IsError
        {
            get { return !string.IsNullOrEmpty(m_Error); }
        }

        public string Error
        {
            get { return m_Error; }
        }

        public JSONObject jsonObject
        {
            get
            {
                if (m_JsonObject == null)
                {
                    m_JsonObject = new JSONObject(m_Text);
                }
                return m_JsonObject;
            }
        }

        public CJsonValue jsonValue
        {
            get
            {
                if (m_JsonValue == null)
                {
                    m_JsonValue = new CJsonValue(m_Text);
                }
                return m_JsonValue;
            }
        }

        public override string ToString()
        {
            return IsError ? "[Error] " + m_Error + " [Result] " + m_Text : m_Text;
        }
    }
}
