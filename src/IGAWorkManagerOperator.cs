/*
 * Forwards analytics calls from game code to an Android Java class through one wrapper object. The
 * constructor creates an AndroidJavaObject for the class named in ObjName. Each public method then
 * calls the static Java method of the same name with its arguments. Instance builds the wrapper on
 * first access, but the constructor is public, so other wrappers can also be created.
 */
using UnityEngine;


public class IGAWorkManagerOperator
{
    // Android 폰에서만 작동하게 된다. 
    private const string ObjName = "com.igaworks.adbrixtracersdk.interfaces.ADBrixManager";


    /// <summary>
    /// This is set once in the constructor, and every method checks it for null before calling into
    /// Java.
    /// </summary>
    private AndroidJavaObject m_pJavaObj = null;
    private static IGAWorkManagerOperator m_pInstance = null;
    public static IGAWorkManagerOperator Instance
    {
        get { if (m_pInstance == null) m_pInstance = new IGAWorkManagerOperator(); return m_pInstance; }
    }


    public IGAWorkManagerOperator()
    {
        m_pJavaObj = new AndroidJavaObject(ObjName);
    }

    public void firstTimeExperience(string name)
    {
        if (m_pJavaObj != null)
        {
            m_pJavaObj.CallStatic("firstTimeExperience", name);
        }
    }

    public void retention(string name)
    {
        if (m_pJavaObj != null)
        {
            m_pJavaObj.CallStatic("retention", name);
        }
    }

    public void buy(string name)
    {
        if (m_pJavaObj != null)
        {
            m_pJavaObj.CallStatic("buy", name);
        }
    }

    public void setAge(int age)
    {
        if (m_pJavaObj != null)
        {
            m_pJavaObj.CallStatic("setAge", age);
        }
    }

    public void setGender(Gender gender)
    {
        if (m_pJavaObj != null)
        {
            // Gender is sent as its numeric value, so FEMALE sends 1 and MALE sends 2.
            m_pJavaObj.CallStatic("setGender",(int)gender);
        }
    }

    public void setUserId(string id)
    {
        if (m_pJavaObj != null)
        {
            m_pJavaObj.CallStatic("setUserId", id);
        }
    }

    public void setDemographic(string key, string value)
    {
        if (m_pJavaObj != null)
        {
            m_pJavaObj.CallStatic("setDemographic",key,value);
        }
    }


    public enum Gender
    {
        FEMALE=1,
        MALE=2
    }
}
