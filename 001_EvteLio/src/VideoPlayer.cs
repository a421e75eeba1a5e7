/*
 * Defines what every video player offers: subclasses implement playback and call the protected
 * raisers, which fire the start and finish events only when a handler is attached.
 */
using System;
using UnityEngine;

public abstract class VideoPlayer : MonoBehaviour
{
    /// <summary>
    /// Callers can only read this through RenderTarget; only subclasses can assign it.
    /// </summary>
    protected RenderTexture m_renderTarget;

    public RenderTexture RenderTarget
    {
        get{return m_renderTarget;}
    }

    public delegate void VideoPlayerEvent();

    public event VideoPlayerEvent OnVideoStarted;
    public event VideoPlayerEvent OnVideoFinished;

    public abstract void Initialize(RenderTexture targetTexture = null);

    public abstract void Play(string videoName, bool playOnLoop);

    public abstract void Stop();

    public abstract bool IsPlaying();

    protected void OnVideoStartedEvent()
    {
        if(OnVideoStarted != null)
            OnVideoStarted();
    }

    protected void OnVideoFinishedEvent()
    {
        if(OnVideoFinished != null)
            OnVideoFinished();
    }

    public class VideoPlayerBusy : Exception
    {
        /// <summary>
        /// The message names the requested video.
        /// </summary>
        public VideoPlayerBusy (string videoName) : base ("Can't play video " + videoName + ". Stop the current video before playing another.")
        {}
    }
}
