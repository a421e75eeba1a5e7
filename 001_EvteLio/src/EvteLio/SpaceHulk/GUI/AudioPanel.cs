/*
 * Edits four volume settings live while keeping a snapshot to fall back on. OnEnable records the
 * current SystemSettings volumes and shows them on the sliders. Each slider's change handler
 * writes its value straight into SystemSettings, and the Apply button copies the live values into
 * the snapshot. OnDisable restores the snapshot, so any change that was not applied is reverted
 * when the panel closes.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class AudioPanel : MonoBehaviour
	{		
		[SerializeField]
		private Slider musicSlider;
		[SerializeField]
		private Slider sfxSlider;
		[SerializeField]
		private Slider ambientSlider;
		[SerializeField]
		private Slider voiceoverSlider;			
		[SerializeField]
		private GameObject applyButton;
		private float oldMusicVolume;
		private float oldSFXVolume;
		private float oldAmbientVolume;
		private float oldVoiceoverVolume;

		private void ResetSliders()
		{
			// Each setting is restored first and then read back into its slider, so the slider
			// shows whatever value SystemSettings holds after the write.
			SystemSettings.Instance.MusicVolume = oldMusicVolume;
			musicSlider.Result = SystemSettings.Instance.MusicVolume;
			SystemSettings.Instance.SfxVolume = oldSFXVolume;
			sfxSlider.Result = SystemSettings.Instance.SfxVolume;
			SystemSettings.Instance.AmbientVolume = oldAmbientVolume;
			ambientSlider.Result = SystemSettings.Instance.AmbientVolume;
			SystemSettings.Instance.VoiceoverVolume = oldVoiceoverVolume;
			voiceoverSlider.Result = SystemSettings.Instance.VoiceoverVolume;
		}

		private void SetSlidersNSaveOld()
		{
			oldMusicVolume = SystemSettings.Instance.MusicVolume;
			oldSFXVolume = SystemSettings.Instance.SfxVolume;
			oldAmbientVolume = SystemSettings.Instance.AmbientVolume;
			oldVoiceoverVolume = SystemSettings.Instance.VoiceoverVolume;
			musicSlider.Result = SystemSettings.Instance.MusicVolume;
			sfxSlider.Result = SystemSettings.Instance.SfxVolume;
			ambientSlider.Result = SystemSettings.Instance.AmbientVolume;
			voiceoverSlider.Result = SystemSettings.Instance.VoiceoverVolume;
		}

		private void OnEnable()
		{
			this.SetSlidersNSaveOld();
		}
		
		private void OnDisable()
		{
			this.ResetSliders();
		}

		private void OnButtonClicked(MonoBehaviour sender)
		{
			// The sender is matched by GameObject name. If the button object is renamed, this
			// branch no longer runs.
			if (sender.name == "ApplyButton")
			{
				// After these updates the snapshot equals the live settings, so the restore in
				// OnDisable keeps the applied values.
				if (oldMusicVolume != SystemSettings.Instance.MusicVolume)
				{
					oldMusicVolume = SystemSettings.Instance.MusicVolume;
				}
				if (oldSFXVolume != SystemSettings.Instance.SfxVolume)
				{
					oldSFXVolume = SystemSettings.Instance.SfxVolume;
				}
				if (oldAmbientVolume != SystemSettings.Instance.AmbientVolume)
				{
					oldAmbientVolume = SystemSettings.Instance.AmbientVolume;
				}
				if (oldVoiceoverVolume != SystemSettings.Instance.VoiceoverVolume)
				{
					oldVoiceoverVolume = SystemSettings.Instance.VoiceoverVolume;
				}
			}
		}

		private void MusicVolumeChanged()
		{
			// The write happens immediately, so the new volume takes effect before Apply; only
			// Apply keeps it after OnDisable.
			SystemSettings.Instance.MusicVolume = musicSlider.Result;
		}

		private void SFXVolumeChanged()
		{
			SystemSettings.Instance.SfxVolume = sfxSlider.Result;
		}

		private void AmbientVolumeChanged()
		{
			SystemSettings.Instance.AmbientVolume = ambientSlider.Result;
		}

		private void VoiceoverVolumeChanged()
		{
			SystemSettings.Instance.VoiceoverVolume = voiceoverSlider.Result;
		}
	}
}
