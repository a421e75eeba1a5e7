/*
 * Sound effects play from pooled sources on this object or from short-lived holder objects, and
 * every source is tracked so StopAll can stop it. Looping or plain sounds reuse an idle source on
 * this object or add a new one. Sounds placed in the world or attached to a transform each get a
 * new holder that is destroyed once the clip's length has passed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects at the effects volume, from this object or at a place in the world.
/// </summary>
public class AudioHandler : Singleton<AudioHandler>
{
    private List<AudioSource> sources = new List<AudioSource>();

    public void PlayAudio(AudioClip clip)
    {
        PlayAudio(clip, false);
    }

    public void PlayAudio(AudioClip clip, bool loop)
    {
        AudioSource source = null;
        foreach (AudioSource s in sources)
        {
            // The list also holds sources on holder objects, so only idle sources on this object
            // are reused.
            if (s != null && s.gameObject == gameObject && !s.isPlaying)
            {
                source = s;
                break;
            }
        }
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            sources.Add(source);
        }
        Play(source, clip, loop);
    }

    public void PlayAudio(AudioClip clip, Vector3 position)
    {
        GameObject holder = new GameObject("Audio " + clip.name);
        holder.transform.position = position;
        PlayOnce(holder, clip);
    }

    /// <summary>
    /// The sound follows the given transform while it plays.
    /// </summary>
    public void PlayAudio(AudioClip clip, Transform parent)
    {
        GameObject holder = new GameObject("Audio " + clip.name);
        holder.transform.parent = parent;
        holder.transform.localPosition = Vector3.zero;
        PlayOnce(holder, clip);
    }

    public void StopAll()
    {
        foreach (AudioSource source in sources)
        {
            if (source != null)
            {
                source.Stop();
            }
        }
    }

    private void PlayOnce(GameObject holder, AudioClip clip)
    {
        AudioSource source = holder.AddComponent<AudioSource>();
        sources.Add(source);
        Play(source, clip, false);
        // Once the holder is destroyed, its source compares equal to null and the next Play call
        // drops it from the list.
        Destroy(holder, clip.length);
    }

    private void Play(AudioSource source, AudioClip clip, bool loop)
    {
        sources.RemoveAll(s => s == null);
        source.clip = clip;
        source.loop = loop;
        // The volume is read when the sound starts, so a later settings change does not reach
        // sounds that are already playing.
        source.volume = SystemSettings.Instance.SfxVolume;
        source.Play();
    }
}
