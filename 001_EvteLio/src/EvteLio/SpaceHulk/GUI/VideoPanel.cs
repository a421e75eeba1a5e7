/*
 * Edits video settings with a try-then-apply flow. Gamma is written to SystemSettings as the
 * slider moves; the other controls are read only when Apply is clicked. OnEnable fills the quality
 * and resolution lists and snapshots the current settings. OnDisable writes the snapshot back, so
 * anything not applied is reverted when the panel closes. Apply requests the chosen resolution,
 * commits changed quality, vsync, VFX and lighting, and copies each committed value into the
 * snapshot.
 */
using Game.Model;
namespace EvteLio.SpaceHulk.GUI {

    #region using

    using System;
    using System.Collections.Generic;

    using UnityEngine;

    #endregion
    public class VideoPanel : MonoBehaviour {
        #region Fields

        [SerializeField]
        private Slider gammaSlider;

        [SerializeField]
        private Checkbox fullScreenCheckBox;

        [SerializeField]
        private Checkbox vfxCheckBox;

        [SerializeField]
        private Checkbox lightmapsCheckBox;

        [SerializeField]
        private SwitchBar qualityBar;

        [SerializeField]
        private SwitchBar vsyncBar;

        [SerializeField]
        private SwitchBar resolutionBar;

        [SerializeField]
        private GameObject applyButton;

        // Old settings
        private float oldGamma;
        private int oldQuality;
        private int oldVSync;
        private int oldAntiAliasing;
        private bool oldShowVFX;
        private bool oldUseLightmaps;
        private readonly string qualitySettingsLocalizationPrefix = "MENU_LIST_OPTIONS_VIDEO_QUALITY_";
        #endregion

        #region Methods

        private void Awake() {
            // The vsync options are the literal strings 0, 1 and 2. Apply parses the selected text
            // back to an int, so the bar index and the stored value coincide.
            string[] vsyncArray = { "0", "1", "2" };
            this.vsyncBar.SetOptions(vsyncArray, SystemSettings.Instance.VSyncSetting);

            vfxCheckBox.Checked = SystemSettings.Instance.ShowVFX;
            lightmapsCheckBox.Checked = SystemSettings.Instance.UseDynamicLights;
        }

        private void OnEnable() {
            // PC only
            List<String> qualityArray = new List<String>();
            foreach (String q in QualitySettings.names) {

                qualityArray.Add(Localizer.GetText(qualitySettingsLocalizationPrefix + q.ToUpper()));
            }

            // SaveOld runs after this call, so oldQuality is the index of the stored quality
            // setting.
            qualityBar.SetOptions(qualityArray.ToArray(), SystemSettings.Instance.QualitySetting);

            SaveOld();
            UpdateResolutionList();

            // Adjust some of the settings
            this.gammaSlider.Result = 1.0f / (SystemSettings.Instance.Gamma);
            vfxCheckBox.Checked = SystemSettings.Instance.ShowVFX;
            lightmapsCheckBox.Checked = SystemSettings.Instance.UseDynamicLights;
        }

        /// <summary>
        /// Restores the snapshot, so unapplied changes are discarded; Apply refreshes the snapshot
        /// for everything it commits. Quality and vsync are reset only on the bars, because
        /// SystemSettings is not written for them before Apply.
        /// </summary>
        private void OnDisable() {
            SystemSettings.Instance.Gamma = this.oldGamma;
            qualityBar.SetCurrentIndex(this.oldQuality);
            vsyncBar.SetCurrentIndex(this.oldVSync);
            SystemSettings.Instance.ShowVFX = this.oldShowVFX;
            SystemSettings.Instance.UseDynamicLights = this.oldUseLightmaps;
        }

        /// <summary>
        /// Outside the editor, the list comes from ResolutionManager and the current resolution is
        /// preselected, defaulting to index 0 when none matches. In the editor, only the first
        /// entry of Screen.resolutions is offered.
        /// </summary>
        private void UpdateResolutionList() {
            if (!Application.isEditor) {
                List<Resolution> resolutions = ResolutionManager.Instance.GetPossibleResolutins();
                List<string> screens = new List<string>();
                int screenIndex = 0;
                for (int i = 0; i < resolutions.Count; i++) {
                    Resolution res = resolutions[i];
                    if (ResolutionManager.Instance.IsCurrent(res)) {
                        screenIndex = i;
                    }
                    // Entries use the form width x height, which Apply splits on 'x' to recover
                    // the numbers.
                    screens.Add((res.width) + "x" + (res.height));
                }
                resolutionBar.SetOptions(screens.ToArray(), screenIndex);
            } else {
                Resolution[] resolutions = Screen.resolutions;
                resolutionBar.SetOptions(new string[] { resolutions[0].width.ToString() + "x" + resolutions[0].height.ToString() }, 0);
            }
            fullScreenCheckBox.Checked = ResolutionManager.Instance.IsFullScreen();
        }

        private void SaveOld() {
            this.oldGamma = SystemSettings.Instance.Gamma;
            this.oldQuality = this.qualityBar.GetCurrentIndex();
            this.oldVSync = this.vsyncBar.GetCurrentIndex();
            this.oldShowVFX = SystemSettings.Instance.ShowVFX;
            this.oldUseLightmaps = SystemSettings.Instance.UseDynamicLights;
        }

        #region Callbacks

        /// <summary>
        /// Passed to ResolutionManager as the completion callback. It hides the notice shown by
        /// Apply and rebuilds the list only when the resolution actually changed.
        /// </summary>
        private void ResolutionCallback(bool changed) {
            NetworkNotification.HideCurrent();
            if (changed) {
                this.UpdateResolutionList();
            }
        }

        #endregion
        #endregion

        private void OnButtonClicked(MonoBehaviour sender) {
            if (sender.name == "ApplyButton") {
                // Example: 1920x1080 splits into 1920 and 1080.
                String[] splitRes = resolutionBar.GetText().Split(new char[] { 'x' });
                int w = Convert.ToInt32(splitRes[0]);
                int h = Convert.ToInt32(splitRes[1]);

                NetworkNotification.Show(Localizer.GetText("MENU_TEXT_OPTIONS_VIDEO_CHANGINGRESOLUTION"), false, null);
                // The resolution request is sent on every Apply, even when the resolution is
                // unchanged. The other settings below are committed at once, without waiting for
                // the callback.
                ResolutionManager.Instance.UpdateResolution(w, h, fullScreenCheckBox.Checked, ResolutionCallback);

                if (this.qualityBar.HasChanged) {
                    SystemSettings.Instance.QualitySetting = this.qualityBar.GetCurrentIndex();
                    this.oldQuality = this.qualityBar.GetCurrentIndex();
                    this.qualityBar.ResetHasChanged();
                }

                if (this.vsyncBar.HasChanged) {
                    SystemSettings.Instance.VSyncSetting = Convert.ToInt32(this.vsyncBar.GetText());
                    this.oldVSync = this.vsyncBar.GetCurrentIndex();
                    this.vsyncBar.ResetHasChanged();
                }

                // GammaChanged has already written gamma, so Apply only moves the value into the
                // snapshot, and OnDisable keeps it.
                if (this.oldGamma != SystemSettings.Instance.Gamma) {
                    this.oldGamma = SystemSettings.Instance.Gamma;
                }

                if (SystemSettings.Instance.ShowVFX != this.vfxCheckBox.Checked) {
                    SystemSettings.Instance.ShowVFX = this.vfxCheckBox.Checked;
                    this.oldShowVFX = this.vfxCheckBox.Checked;
                }

                if (SystemSettings.Instance.UseDynamicLights != this.lightmapsCheckBox.Checked) {
                    SystemSettings.Instance.UseDynamicLights = this.lightmapsCheckBox.Checked;
                    this.oldUseLightmaps = this.lightmapsCheckBox.Checked;
                }
            }
        }

        #region Callbacks

        /// <summary>
        /// The result argument is ignored; the value is read from the slider and inverted.
        /// </summary>
        private void GammaChanged(object result) {
            SystemSettings.Instance.Gamma = 1.0f / (this.gammaSlider.Result);
        }
        #endregion
    }
}
