/*
 * Plays a video full screen on the handheld, raising the base class start and finish events around
 * it and keeping a flag for IsPlaying.
 */
using UnityEngine;
using System.Collections;

public class AndroidVideoPlayer : VideoPlayer
{
    private bool playing = false;

    public override void Initialize(RenderTexture targetTexture = null) {
    }

    public override void Play(string videoName, bool playOnLoop)
    {
        playing = true;
        OnVideoStartedEvent();
        StartCoroutine( PlayVideoCoroutine(videoName));
    }

    private IEnumerator PlayVideoCoroutine(string videoPath)
    {
        Handheld.PlayFullScreenMovie(videoPath, Color.black, FullScreenMovieControlMode.CancelOnInput);

        // Stop and the finished event come two end-of-frame waits after the movie call returns.
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        Stop();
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
}
