/// <summary>
/// Collects local notifications while the app runs and schedules them with an
/// AndroidLocalPushNotification only when the app is paused or the component is destroyed. Send
/// stores an entry with an absolute due time in m_SendBuffer; _SendBufferInfo turns each future
/// entry into a delay in seconds and schedules it through _Send, which records its id and content
/// in m_CheckMap. That map is how Cancel and CancelAll reach notifications already scheduled, and
/// it is saved to and loaded from PlayerPrefs per account. DirectlySend schedules at once.
/// </summary>
public class LocalNotificationController : UnityEngine.MonoBehaviour
{
    public delegate void SendNotificationWhenLeave();

    public SendNotificationWhenLeave OnSendNotificationWhenLeave;

    private AndroidLocalPushNotification m_LocalPushNotification = new AndroidLocalPushNotification();
    private System.Collections.Generic.List<LocalNotificationInfo> m_SendBuffer = new System.Collections.Generic.List<LocalNotificationInfo>();
    private System.Collections.Generic.Dictionary<int, string> m_CheckMap = new System.Collections.Generic.Dictionary<int, string>();

    private static LocalNotificationController s_Instance = null;

    /// <summary>
    /// Finds and caches the first controller in the scene; returns null while none exists.
    /// </summary>
    public static LocalNotificationController Instance
    {
        get
        {
            if (null != s_Instance)
                return s_Instance;

            object[] objs = UnityEngine.Object.FindObjectsOfType(typeof(LocalNotificationController));
            if (0 == objs.Length)
                return null;

            s_Instance = (LocalNotificationController)objs[0];
            return s_Instance;
        }
    }

    /// <summary>
    /// An earlier notification with the same id is cancelled with its stored content first;
    /// removing the key also keeps Dictionary.Add below from throwing.
    /// </summary>
    private void _Send(int id, string content, int timeSec)
    {
        // 检查是否有重复ID
        if (m_CheckMap.ContainsKey(id))
        {
            m_LocalPushNotification.Cancel(id, m_CheckMap[id]);
            m_CheckMap.Remove(id);
        }

        m_LocalPushNotification.Send(id, content, timeSec);
        m_CheckMap.Add(id, content);
    }

    private void _SendBufferInfo()
    {
        System.DateTime now = System.DateTime.Now;
        for (int i = 0; i < m_SendBuffer.Count; ++i)
        {
            if (m_SendBuffer[i].m_SendTime > now)
            {
                // Whole seconds left, truncated: an entry due in 90.7 s gets 90. Entries already
                // past are skipped and then dropped by the Clear below.
                int timeSec = (int)((m_SendBuffer[i].m_SendTime.Ticks - now.Ticks) / System.TimeSpan.TicksPerSecond);
                _Send(m_SendBuffer[i].m_ID, m_SendBuffer[i].m_Content, timeSec);
            }
        }

        m_SendBuffer.Clear();
    }

    /// <summary>
    /// Nothing is scheduled here; the entry waits for the next pause or destroy. Any earlier
    /// buffered or scheduled notification with this id is cancelled first, so each id is buffered
    /// at most once.
    /// </summary>
    public void Send(int id, string content, int timeSec)
    {
        // 检查重复ID
        int sameIDindex = -1;
        for (int i = 0; i < m_SendBuffer.Count; ++i)
        {
            if (m_SendBuffer[i].m_ID == id)
            {
                sameIDindex = i;
                break;
            }
        }
        if (sameIDindex >= 0)
        {
            Cancel(id);
        }
        else if (m_CheckMap.ContainsKey(id))
        {
            Cancel(id);
        }

        LocalNotificationInfo info = new LocalNotificationInfo();
        info.m_ID = id;
        info.m_Content = content;
        // The due time is fixed now, so waiting counts against it: timeSec 600 flushed 100 s later
        // becomes a 500 s delay.
        info.m_SendTime = System.DateTime.Now.AddSeconds(timeSec);

        m_SendBuffer.Add(info);
    }

    public void DirectlySend(int id, string content, int timeSec)
    {
        // 检查是否有重复ID
        if (m_CheckMap.ContainsKey(id))
        {
            m_LocalPushNotification.Cancel(id, m_CheckMap[id]);
            m_CheckMap.Remove(id);
        }

        m_LocalPushNotification.Send(id, content, timeSec);
        m_CheckMap.Add(id, content);
    }

    /// <summary>
    /// Removes the scheduled notification and the first buffered entry with this id.
    /// </summary>
    public void Cancel(int id)
    {
        if (m_CheckMap.ContainsKey(id))
        {
            m_LocalPushNotification.Cancel(id, m_CheckMap[id]);
            m_CheckMap.Remove(id);
        }

        int tmpSameIDBuffindex = -1;
        for (int i = 0; i < m_SendBuffer.Count; ++i)
        {
            if (m_SendBuffer[i].m_ID == id)
            {
                tmpSameIDBuffindex = i;
                break;
            }
        }

        if (tmpSameIDBuffindex >= 0)
            m_SendBuffer.RemoveAt(tmpSameIDBuffindex);
    }

    public void CancelAll()
    {
        m_SendBuffer.Clear();

        foreach (System.Collections.Generic.KeyValuePair<int, string> kv in m_CheckMap)
        {
            m_LocalPushNotification.Cancel(kv.Key, kv.Value);
        }
        m_CheckMap.Clear();
    }

    private void _LoadCheckMap()
    {
        // Each account has its own key; the text is the JSON array of Key/Value objects written by
        // _SaveCheckMap.
        string tmpJsonText = UnityEngine.PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "LocalNotifiction", string.Empty);
        if (tmpJsonText.Length != 0)
        {
            LitJson.JsonReader tmpJsonReader = new LitJson.JsonReader(tmpJsonText);
            LitJson.JsonData tmpJsonData = new LitJson.JsonData();
            tmpJsonData = LitJson.JsonMapper.ToObject(tmpJsonReader);
            for (int i = 0; i < tmpJsonData.Count; i++)
            {
                int tmpkey = (int)tmpJsonData[i]["Key"];
                string tmpvalue = (string)tmpJsonData[i]["Value"];
                m_CheckMap.Add(tmpkey, tmpvalue);
            }
        }
    }

    private void _SaveCheckMap()
    {
        JSONObject m_JsonText = new JSONObject();
        // An empty map leaves PlayerPrefs untouched.
        if (m_CheckMap.Count > 0)
        {
            foreach (System.Collections.Generic.KeyValuePair<int, string> kv in m_CheckMap)
            {
                JSONObject tmpJsonText = new JSONObject();
                tmpJsonText.AddField("Key", kv.Key);
                tmpJsonText.AddField("Value", kv.Value);
                m_JsonText.Add(tmpJsonText);
            }
            UnityEngine.PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "LocalNotifiction", m_JsonText.ToString());
        }
    }

    private void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(this);

        LocalNotificationController tmp = LocalNotificationController.Instance;
    }

	// Use this for initialization
	void Start ()
    {
        _LoadCheckMap();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnDestroy()
    {
        // The callback runs before the flush, so notifications it queues through Send are
        // scheduled in the same pass.
        if (null != OnSendNotificationWhenLeave)
            OnSendNotificationWhenLeave();

        // A missing flag counts as 1; when it is 0 the buffer is neither scheduled nor cleared.
        if (UnityEngine.PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "UserAutoNotificationPresseFlag", 1) != 0)
        {
            _SendBufferInfo();
        }

        _SaveCheckMap();
    }

    // 应用被逼到后台
    void OnApplicationPause(bool pauseStatus)
    {
        // Same callback and flush as OnDestroy for either pauseStatus, without saving m_CheckMap.
        if (null != OnSendNotificationWhenLeave)
            OnSendNotificationWhenLeave();

        if (UnityEngine.PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "UserAutoNotificationPresseFlag", 1) != 0)
        {
            _SendBufferInfo();
        }
    }

    class LocalNotificationInfo
    {
        public int m_ID;
        public string m_Content = string.Empty;
        public System.DateTime m_SendTime = System.DateTime.Now;
    }
}
