using UnityEngine;

/// <summary>
/// Plays one music track at a time at the music volume; a volume change is heard at once.
/// </summary>
public class MusicHandler : Singleton<MusicHandler>
{
    private AudioSource source;

    public void PlayMusic(AudioClip clip)
    {
        PlayMusic(clip, false);
    }

    /// <summary>
    /// The track already playing is left to run rather than restarted.
    /// </summary>
    public void PlayMusic(AudioClip clip, bool loop)
    {
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        source.loop = loop;
        if (source.clip == clip && source.isPlaying)
        {
            return;
        }
        source.clip = clip;
        source.volume = SystemSettings.Instance.MusicVolume;
        source.Play();
    }

    private void Update()
    {
        if (source != null)
        {
            source.volume = SystemSettings.Instance.MusicVolume;
        }
    }
}
