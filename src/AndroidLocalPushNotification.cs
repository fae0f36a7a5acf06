/*
 * Implements the local push notification interface for Android by driving a Java sender class
 * through Unity's Java bridge. Each call builds a fresh Java object, configures it and issues one
 * command, with log lines before and after.
 */
using UnityEngine;

public class AndroidLocalPushNotification : LocalNotificationManager.LocalPushNotification
{
    private static string mClassName = "com.QualeZa.UnityPlugin.LocalPushNotification.Sender";

    public void Send(int key, string text, int second)
    {
        Debug.Log("Notification Send Start");
        Debug.Log( string.Format("Notification Fire Timer : {0}", second ));

        try
        {
            // A new Java object is made per call, so no sender state carries over between Send and
            // Cancel. Text and timer are therefore set on this same instance just before Send.
            var jsender = new AndroidJavaObject( mClassName );
            jsender.Call("SetText", text);
            jsender.Call("SetTimer", second );
            jsender.Call("Send", key);
        }
        catch (UnityException e)
        {
            Debug.LogException(e);
        }

        Debug.Log("Notification Send End");
    }

    public void Cancel(int key, string text)
    {
        Debug.Log("Notification Cancel Start");
        try
        {
            var jsender = new AndroidJavaObject(mClassName);

            jsender.Call("SetText", text);
            jsender.Call("Cancel", key);
        }
        catch (UnityException e)
        {
            Debug.LogException(e);
        }

        Debug.Log("Notification Cancel End");
    }

    public void CancelAll()
    {
        Debug.Log("Notification Cancel Start");

        // On Android, CancelAll does nothing but log; only Cancel with a key reaches the Java
        // side.
        Debug.Log("Android can not cancel All");

        Debug.Log("Notification Cancel End");
    }
}
