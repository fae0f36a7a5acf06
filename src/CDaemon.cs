/*
 * Gives each MonoBehaviour type T one lazily created component on a shared persistent GameObject
 * named #Daemon, which is found or created on first access to Instance. The static field is
 * separate for each T, and OnApplicationQuit clears it.
 */
using UnityEngine;

public abstract class CDaemon<T> : MonoBehaviour
    where T : MonoBehaviour
{
    static private T m_Instance;
    static public T Create()
    {
        return Instance;
    }
    static public T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = GameObject.Find("#Daemon");
                if (go == null)
                {
                    go = new GameObject("#Daemon");
                }
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<T>();
            }
            return m_Instance;
        }
    }

    protected CDaemon()
    {
    }

    public virtual void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
