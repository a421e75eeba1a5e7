/*
 * Mirrors the shared SystemSettings into the option controls each time the panel is enabled and
 * writes each control back as it changes. Mouse events are captured for the panel while it is
 * enabled and released on disable.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI {
	public class OptionsPanel : MonoBehaviour {
		[SerializeField] Slider gammaSlider = null;
		[SerializeField] Slider musicVoloumeSlider = null;
		[SerializeField] Slider sfxVolumeSlider = null;
		[SerializeField] Checkbox screenEdgeScrollCheckbox = null;

		public void ShowQuitToMenu() {
		}

		private void OnEnable() {
			// The slider holds the reciprocal of the stored gamma, and GammaChanged inverts it
			// back: a slider value of 0.5 stores a gamma of 2.
			this.gammaSlider.Result = 1f / SystemSettings.Instance.Gamma;
			this.musicVoloumeSlider.Result = SystemSettings.Instance.MusicVolume;
			this.sfxVolumeSlider.Result = SystemSettings.Instance.SfxVolume;
			this.screenEdgeScrollCheckbox.Checked = SystemSettings.Instance.ScreenEdgeScroll;

			CaptureMouseEvents.EnableFor(this.gameObject);
		}

		private void OnDisable() {
			CaptureMouseEvents.Disable();
		}


		/// <summary>
		/// An OK or Quit game button was pushed
		/// </summary>
		/// <param name="sender"></param>
		void OnButtonClicked(MonoBehaviour sender) {
			// Buttons are told apart by GameObject name; a click from any other sender does
			// nothing.
			if (sender.name == "OKButton") {
				this.gameObject.SetActive(false);
			} else if (sender.name == "QuitButton") {
				GameManager.Exit(false);
			}
		}

		private void GammaChanged(object result) {
			SystemSettings.Instance.Gamma = 1f / this.gammaSlider.Result;
		}

		private void MusicVolumeChanged(object result) {
			SystemSettings.Instance.MusicVolume = this.musicVoloumeSlider.Result;
		}

		private void SfxVolumeChanged(object result) {
			SystemSettings.Instance.SfxVolume = this.sfxVolumeSlider.Result;
		}

		private void ScreenEgdeScrollChanged(MonoBehaviour sender) {
			SystemSettings.Instance.ScreenEdgeScroll = this.screenEdgeScrollCheckbox.Checked;
		}
	}
}
