/*
 * Plays nothing: Play raises the start event and immediately the finish event through Stop, and
 * IsPlaying always reports false.
 */
using UnityEngine;

public class DummyVideoPlayer : VideoPlayer
{
    public override void Initialize(RenderTexture targetTexture = null) {
    }

    public override void Play(string videoName, bool playOnLoop)
    {
        OnVideoStartedEvent();
        Stop();
    }

    public override void Stop()
    {
        OnVideoFinishedEvent();
    }

    public override bool IsPlaying()
    {
        return false;
    }
}
