/*
 * Plays a video in a separate Android activity through Java interop and learns of the end by
 * polling a static flag on that activity's Java class. Play passes the video name to that class
 * and starts the activity from the current Unity activity. The polling in Update then calls Stop,
 * which raises the finish event.
 */
using UnityEngine;

public class YoutubeVideoPlayerForAndroid : VideoPlayer
{
    private bool playing = false;
    /// <summary>
    /// Set on the first Play; until then Update does not poll.
    /// </summary>
    AndroidJavaClass youtubePlayer;

    public override void Initialize(RenderTexture targetTexture = null) {
    }

    public override void Play(string videoName, bool playOnLoop)
    {
        playing = true;
        OnVideoStartedEvent();


        Debug.Log("AndroidJavaClass unity_player = new AndroidJavaClass(\"com.unity3d.player.UnityPlayer\");");
        AndroidJavaClass unity_player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        Debug.Log("AndroidJavaObject current_activity = unity_player.GetStatic<AndroidJavaObject>(\"currentActivity\");");
        AndroidJavaObject current_activity = unity_player.GetStatic<AndroidJavaObject>("currentActivity");

        Debug.Log("youtubePlayer = new AndroidJavaClass(\"com.plugin.Video.FullscreenActivity\");");
        youtubePlayer = new AndroidJavaClass("com.plugin.Video.FullscreenActivity");

        Debug.Log("youtubePlayer.SetStatic<string>(\"VIDEO_ID\", videoName);");
        youtubePlayer.SetStatic<string>("VIDEO_ID", videoName);

        Debug.Log("youtubePlayer.SetStatic<bool>(\"VideoFinish\", false);");
        // Resetting the flag before launch stops a true value left from an earlier video from
        // ending this one at once.
        youtubePlayer.SetStatic<bool>("VideoFinish", false);

        Debug.Log("AndroidJavaObject intent = new AndroidJavaObject(\"android.content.Intent\",current_activity, youtubePlayer);");
        // The intent targets the Java class directly, with the current activity as its context.
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", new object[] { current_activity, youtubePlayer });

        Debug.Log("current_activity.Call(\"startActivity\", intent);");
        current_activity.Call("startActivity", new object[] { intent });
    }

    public override void Stop()
    {
        playing = false;
        OnVideoFinishedEvent();
    }

    public override bool IsPlaying()
    {
        return playing;
    }

    /// <summary>
    /// Polls the Java flag each frame while playing; Stop fires its event once when the flag
    /// becomes true.
    /// </summary>
    private void Update()
    {
        if (playing && youtubePlayer != null && youtubePlayer.GetStatic<bool>("VideoFinish"))
        {
            Stop();
        }
    }
}
