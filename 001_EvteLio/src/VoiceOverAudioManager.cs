/*
 * Plays one randomly chosen clip from the array set in the inspector for an event type, through a
 * single AudioSource added on first use. GetClips maps each enum value to its array; the volume is
 * read from SystemSettings on every call, so a changed setting applies to the next line spoken. An
 * unset or empty array plays nothing.
 */
using UnityEngine;

/// <summary>
/// Speaks a line picked at random from the clips set for each kind of event, at the voice-over
/// volume.
/// </summary>
public class VoiceOverAudioManager : Singleton<VoiceOverAudioManager>
{
    public enum VoiceOverType
    {
        GenestealerKilled,
        DoorDestroyed,
        BolterJam,
        BolterUnjam,
        Move,
        Deploy
    }

    public AudioClip[] genestealerKilled;
    public AudioClip[] doorDestroyed;
    public AudioClip[] bolterJam;
    public AudioClip[] bolterUnjam;
    public AudioClip[] move;
    public AudioClip[] deploy;

    private AudioSource source;

    public void PlayRandomVoiceOver(VoiceOverType type)
    {
        AudioClip[] clips = GetClips(type);
        if (clips == null || clips.Length == 0)
        {
            return;
        }
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        // Random.Range with int arguments excludes the maximum, so with 3 clips the index is 0, 1
        // or 2.
        source.clip = clips[Random.Range(0, clips.Length)];
        source.volume = SystemSettings.Instance.VoiceoverVolume;
        source.Play();
    }

    private AudioClip[] GetClips(VoiceOverType type)
    {
        switch (type)
        {
            case VoiceOverType.GenestealerKilled:
                return genestealerKilled;
            case VoiceOverType.DoorDestroyed:
                return doorDestroyed;
            case VoiceOverType.BolterJam:
                return bolterJam;
            case VoiceOverType.BolterUnjam:
                return bolterUnjam;
            case VoiceOverType.Move:
                return move;
            // Deploy ends up here, as does any value outside the declared enum members.
            default:
                return deploy;
        }
    }
}
