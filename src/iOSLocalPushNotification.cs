/*
 * iOS counterpart of the local push notification interface. Its methods only write start and end
 * messages to the log; no notification is scheduled or cancelled.
 */
using UnityEngine;

public class IOSLocalPushNotification : LocalNotificationManager.LocalPushNotification
{
    public void Send( int key, string text, int second )
    {
		Debug.Log("Notification Send Start");
		Debug.Log( string.Format("Notification Fire Timer : {0}", second ));

		Debug.Log("Notification Send End");
	}

	public void Cancel( int key, string text )
	{
		Debug.Log("Notification Cancel Start");
		Debug.Log("Notification Cancel End");
	}

    public void CancelAll()
    {
		Debug.Log("Notification Cancel All Start");
		Debug.Log("Notification Cancel All End");
	}	
}
