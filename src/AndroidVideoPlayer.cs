/*
 * Configures a Java video-player setup object and then opens the player with it.
 */
using UnityEngine;

public class AndroidVideoPlayer
{
	/// <summary>
	/// Every setter forwards to this one Java object, so settings accumulate until Open.
	/// </summary>
	private AndroidJavaObject setup = new AndroidJavaObject("com.QualeZa.UnityPlugin.VideoPlayer.SongListSetup");

    public AndroidVideoPlayer()
    {
    }

    public void SetVideo(string video)
    {
        setup.Call("setVideo", new object[] { video });
    }

    public void SetGameObjectName(string name)
    {
		setup.Call("setGameObjectName", new object[] {name});
    }

    public void SetFunctionName(string name)
    {
		setup.Call("setFunctionName", new object[] {name});
    }

    public void AddVideoList(string video)
    {
        setup.Call("addVideoList", new object[] { video });
    }

    public void SetSingleMode()
    {
        setup.Call("setSingleMode");
    }

    public void SetAllMode()
    {
        setup.Call("setAllMode");
    }

    public void SetRepeatAllMode()
    {
        setup.Call("setRepeatAllMode");
    }

    public void SetRepeatSingleMode()
    {
        setup.Call("setRepeatSingleMode");
    }
    
    public void Open()
    {
        AndroidJavaClass uvp = new AndroidJavaClass("com.QualeZa.UnityPlugin.VideoPlayer.UniVideoPlayer");
        // Passes the configured setup object itself to the Java player's static play method.
        uvp.CallStatic("_UniVideoViewPlay", setup);
    }
}
