/*
 * Binds the in-game options controls to SystemSettings.Instance: two switch bars, four volume
 * sliders and three checkboxes. On enable it fills the switch bars with localized texts, pushes
 * every current setting into its control, then snapshots the settings in the old fields. The
 * slider and checkbox callbacks write each change straight to SystemSettings, and ResetOptions
 * restores the snapshot to both the settings and the controls. The two switch bars have no change
 * callbacks here, so they are written back only in OnDisable.
 */
using Game.Model;
namespace EvteLio.SpaceHulk.GUI {

    #region using

    using System;
    using System.Collections.Generic;

    using UnityEngine;

    #endregion

    public class IngameOptionsPanel : MonoBehaviour {
        #region Fields

        [SerializeField]
        private Checkbox objectivesListCheckBox;

        [SerializeField]
        private Checkbox shoulderCameraCheckBox;

        [SerializeField]
        private Checkbox endTurnCheckBox;

        [SerializeField]
        private SwitchBar actionCameraBar;

        [SerializeField]
        private SwitchBar animationSpeedBar;

        [SerializeField]
        private Slider musicSlider;

        [SerializeField]
        private Slider sfxSlider;

        [SerializeField]
        private Slider ambientSlider;

        [SerializeField]
        private Slider voiceoverSlider;

        // old settings
        private int oldAC;
        private int oldQuality;
        private int oldVSync;

        private float oldGamma;
        private float oldMusicVolume;
        private float oldSFXVolume;
        private float oldAmbientVolume;
        private float oldVoiceoverVolume;
        private bool oldPOVCamera;
        private bool oldBattleLog;
        private bool oldObjectivesList;
        private bool oldFullscreen;
        private bool oldEndTurn;
        private int oldAnimationSpeed;

        /// <summary>
        /// Each prefix is joined with an upper-cased enum or quality name to form a localization
        /// key. For example, the animation speed prefix plus NORMAL gives the first speed entry's
        /// key.
        /// </summary>
        private readonly string actionCameraLocalizationPrefix = "MENU_LIST_OPTIONS_GAMEPLAY_ACTIONCAMERA_";
        private readonly string animationSpeedLocalizationPrefix = "MENU_LIST_OPTIONS_GAMEPLAY_ANIMATIONSPEED_";
        private readonly string qualitySettingsLocalizationPrefix = "MENU_LIST_OPTIONS_VIDEO_QUALITY_";

        #endregion

        #region Methods

        private void Awake() {
        }

        /// <summary>
        /// Copies each current SystemSettings value into its control. OnEnable calls it before
        /// SaveOld, so the snapshot matches what the player sees.
        /// </summary>
        private void GetAndAdjustOptions() {
            actionCameraBar.SetCurrentIndex(SystemSettings.Instance.ActionCameraViewProfile);
            musicSlider.Result = SystemSettings.Instance.MusicVolume;
            ambientSlider.Result = SystemSettings.Instance.AmbientVolume;
            voiceoverSlider.Result = SystemSettings.Instance.VoiceoverVolume;
            sfxSlider.Result = SystemSettings.Instance.SfxVolume;
            objectivesListCheckBox.Checked = SystemSettings.Instance.ObjectivesList;
            shoulderCameraCheckBox.Checked = SystemSettings.Instance.POVCamera;
            endTurnCheckBox.Checked = SystemSettings.Instance.EndTurnConfirmation;
            animationSpeedBar.SetCurrentIndex(SystemSettings.Instance.AnimationSpeedIndex);
        }

        /// <summary>
        /// This is the snapshot that ResetOptions restores. oldAC is read from the bar, not from
        /// the settings, so the bar must already hold the stored profile when this runs.
        /// </summary>
        private void SaveOld() {
            oldAC = actionCameraBar.GetCurrentIndex();

            oldGamma = SystemSettings.Instance.Gamma;
            oldMusicVolume = SystemSettings.Instance.MusicVolume;
            oldSFXVolume = SystemSettings.Instance.SfxVolume;
            oldAmbientVolume = SystemSettings.Instance.AmbientVolume;
            oldVoiceoverVolume = SystemSettings.Instance.VoiceoverVolume;
            oldObjectivesList = SystemSettings.Instance.ObjectivesList;
            oldBattleLog = SystemSettings.Instance.BattleLog;
            oldPOVCamera = SystemSettings.Instance.POVCamera;

            oldFullscreen = SystemSettings.Instance.Fullscreen;
            oldAnimationSpeed = SystemSettings.Instance.AnimationSpeedIndex;
            oldEndTurn = SystemSettings.Instance.EndTurnConfirmation;
        }

        /// <summary>
        /// The action camera profile is written only when the bar reports a change, and the flag is
        /// then cleared so the next opening starts unflagged. The animation speed index is written
        /// back every time the panel is disabled, changed or not.
        /// </summary>
        private void OnDisable() {
            if (actionCameraBar.HasChanged) {
                SystemSettings.Instance.ActionCameraViewProfile = actionCameraBar.GetCurrentIndex();
                actionCameraBar.ResetHasChanged();
            }
            SystemSettings.Instance.AnimationSpeedIndex = animationSpeedBar.GetCurrentIndex();
        }

        private void OnEnable() {
            List<string> actionCameraStrings = new List<string>();
            // Entries follow Enum.GetValues order, which is ascending numeric value. The selected
            // bar index is stored as the profile setting directly.
            foreach (ActionCameraHandler.ViewProfile viewProfile in Enum.GetValues(typeof(ActionCameraHandler.ViewProfile))) {

                actionCameraStrings.Add(Localizer.GetText(actionCameraLocalizationPrefix + viewProfile.ToString().ToUpper()));
            }
            actionCameraBar.SetOptions(actionCameraStrings.ToArray(), SystemSettings.Instance.ActionCameraViewProfile);

            List<String> qualityArray = new List<String>();
            foreach (String q in QualitySettings.names) {

                qualityArray.Add(Localizer.GetText(qualitySettingsLocalizationPrefix + q.ToUpper()));
            }

            // There are exactly three speed entries, so the bar indices are 0 for NORMAL, 1 for
            // FAST and 2 for VERYFAST.
            List<String> animationSpeedArray = new List<String>();
            animationSpeedArray.Add(Localizer.GetText(animationSpeedLocalizationPrefix + "NORMAL"));
            animationSpeedArray.Add(Localizer.GetText(animationSpeedLocalizationPrefix + "FAST"));
            animationSpeedArray.Add(Localizer.GetText(animationSpeedLocalizationPrefix + "VERYFAST"));
            animationSpeedBar.SetOptions(animationSpeedArray.ToArray(), SystemSettings.Instance.AnimationSpeedIndex);

            // The order matters: controls are filled first and SaveOld runs second. A later
            // ResetOptions therefore returns to the values present when the panel opened.
            GetAndAdjustOptions();
            SaveOld();
        }

        #region Callbacks

        /// <summary>
        /// The slider and checkbox callbacks apply a change immediately. The change is live before
        /// the panel closes and is undone only by ResetOptions.
        /// </summary>
        private void MusicVolumeChanged() {
            SystemSettings.Instance.MusicVolume = musicSlider.Result;
        }

        private void SFXVolumeChanged() {
            SystemSettings.Instance.SfxVolume = sfxSlider.Result;
        }

        private void AmbientVolumeChanged() {
            SystemSettings.Instance.AmbientVolume = ambientSlider.Result;
        }

        private void VoiceoverVolumeChanged() {
            SystemSettings.Instance.VoiceoverVolume = voiceoverSlider.Result;
        }

        private void ObjectivesListChanged() {
            SystemSettings.Instance.ObjectivesList = objectivesListCheckBox.Checked;
        }

        private void ShoulderCameraChanged() {
            SystemSettings.Instance.POVCamera = shoulderCameraCheckBox.Checked;
        }

        private void EndTurnChanged() {
            SystemSettings.Instance.EndTurnConfirmation = endTurnCheckBox.Checked;
        }

        #endregion

        /// <summary>
        /// Each snapshot value is written to SystemSettings and then to its matching control, so
        /// the control shows the restored value.
        /// </summary>
        private void ResetOptions() {
            //set all options to old
            SystemSettings.Instance.ActionCameraViewProfile = oldAC;
            actionCameraBar.SetCurrentIndex(oldAC);
            SystemSettings.Instance.MusicVolume = oldMusicVolume;
            musicSlider.Result = oldMusicVolume;
            SystemSettings.Instance.SfxVolume = oldSFXVolume;
            sfxSlider.Result = oldSFXVolume;
            SystemSettings.Instance.AmbientVolume = oldAmbientVolume;
            ambientSlider.Result = oldAmbientVolume;
            SystemSettings.Instance.VoiceoverVolume = oldVoiceoverVolume;
            voiceoverSlider.Result = oldVoiceoverVolume;
            SystemSettings.Instance.ObjectivesList = oldObjectivesList;
            objectivesListCheckBox.Checked = oldObjectivesList;
            SystemSettings.Instance.POVCamera = oldPOVCamera;
            shoulderCameraCheckBox.Checked = oldPOVCamera;
            SystemSettings.Instance.EndTurnConfirmation = oldEndTurn;
            endTurnCheckBox.Checked = oldEndTurn;
            SystemSettings.Instance.AnimationSpeedIndex = oldAnimationSpeed;
            animationSpeedBar.SetCurrentIndex(oldAnimationSpeed);
        }

        #endregion
    }
}
