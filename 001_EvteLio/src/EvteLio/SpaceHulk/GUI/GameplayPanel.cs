/*
 * Lets the player view and edit the gameplay settings held in SystemSettings.Instance. Checkboxes
 * and switch bars are filled from the settings each time the panel is enabled, and are written
 * back only when a sender named "ApplyButton" is clicked. The action camera and genestealer skin
 * bars keep their enable-time indices in oldAC and oldGS, and OnDisable puts those indices back,
 * so choices on these two bars that were never applied are dropped. Skins are stored in the
 * settings as lowercase keys but shown as localized text; TranslateKeyToText and
 * TranslateCurrentTextToKey convert between the two. The list of skins offered grows with the skin
 * DLC packs in use.
 */
using System.Collections.Generic;
using UnityEngine;
using GarroTix.Core;
using GarroTix;
using Game.Model.DLC;

namespace EvteLio.SpaceHulk.GUI
{
    public class GameplayPanel : MonoBehaviour
    {
        [SerializeField]
        Checkbox battleLogCheckBox;
        [SerializeField]
        Checkbox objectivesCheckBox;
        [SerializeField]
        Checkbox timerCheckBox;
        [SerializeField]
        Checkbox shoulderCameraCheckBox;
        [SerializeField]
        SwitchBar actionCameraBar;
        [SerializeField]
        SwitchBar genestealerSkinBar;
        [SerializeField]
        GameObject applyButton;
        [SerializeField]
        SwitchBar animationSpeed;
        [SerializeField]
        GameObject shoulderCameraContainer;
        [SerializeField]
        Checkbox endTurnCheckBox;

        /// <summary>
        /// Action camera bar index as of the last enable or apply; OnDisable restores the bar to
        /// it.
        /// </summary>
        private int oldAC;
        /// <summary>
        /// Genestealer skin bar index as of the last enable or apply; OnDisable restores the bar to
        /// it.
        /// </summary>
        private int oldGS;

        Vector3 endTurnStartPosition;

        /// <summary>
        /// Localization keys are one of these prefixes followed by an uppercase name, e.g. the skin
        /// prefix + "KRAKEN".
        /// </summary>
        private readonly string actionCameraLocalizationPrefix = "MENU_LIST_OPTIONS_GAMEPLAY_ACTIONCAMERA_";
        private readonly string genestealerSkinLocalizationPrefix = "MENU_LIST_OPTIONS_GAMEPLAY_GENESTEALERSKIN_";
        private readonly string animationSpeedLocalizationPrefix = "MENU_LIST_OPTIONS_GAMEPLAY_ANIMATIONSPEED_";

        void Awake()
        {
        }

        /// <summary>
        /// Called from OnEnable after every bar has received its options and its current index, so
        /// the snapshot holds the values just loaded from the settings.
        /// </summary>
        void SaveOld()
        {
            oldAC = actionCameraBar.GetCurrentIndex();
            oldGS = genestealerSkinBar.GetCurrentIndex();
        }

        /// <summary>
        /// Maps a stored lowercase skin key to its localized display text by uppercasing it onto
        /// the skin prefix, e.g. "hydrus" gives the text for the prefix + "HYDRUS". Only the ten
        /// listed keys and the empty string are accepted; any other key logs a warning and returns
        /// an empty string.
        /// </summary>
        private string TranslateKeyToText(string key)
        {
            switch (key)
            {
                case "spacehulk":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                case "kraken":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                case "behemoth":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                case "leviathan":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                case "typhon":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                case "thamuz":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                case "alastor":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                case "cerastes":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                case "hydrus":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                case "valafar":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + key.ToUpper());
                // An empty stored skin id is shown as the base "SPACEHULK" skin.
                case "":
                    return Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "SPACEHULK");
                default:
                    Debugger.LW("Invalid skin text : " + key);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reverse of TranslateKeyToText: compares the bar's current text with each localized skin
        /// name in turn and returns the first key that matches. If two names localized to the same
        /// text, the earlier key would win. With no match it logs a warning and returns an empty
        /// string.
        /// </summary>
        private string TranslateCurrentTextToKey()
        {
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "SPACEHULK"))
            {
                return "spacehulk";
            }
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "KRAKEN"))
            {
                return "kraken";
            }
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "BEHEMOTH"))
            {
                return "behemoth";
            }
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "LEVIATHAN"))
            {
                return "leviathan";
            }
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "TYPHON"))
            {
                return "typhon";
            }
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "THAMUZ"))
            {
                return "thamuz";
            }
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "ALASTOR"))
            {
                return "alastor";
            }
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "CERASTES"))
            {
                return "cerastes";
            }
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "HYDRUS"))
            {
                return "hydrus";
            }
            if (genestealerSkinBar.GetText() == Game.Model.Localizer.GetText(genestealerSkinLocalizationPrefix + "VALAFAR"))
            {
                return "valafar";
            }
            Debugger.LW("Invalid skin text : " + genestealerSkinBar.GetText());
            return string.Empty;
        }

        /// <summary>
        /// Undoes unapplied changes on the two bars. OnButtonClicked moves the snapshot forward on
        /// apply, so applied choices stay in place.
        /// </summary>
        void OnDisable()
        {
            actionCameraBar.SetCurrentIndex(oldAC);
            genestealerSkinBar.SetCurrentIndex(oldGS);
        }

        /// <summary>
        /// Rebuilds every option list on each enable, then loads the current settings into the
        /// controls and takes the snapshot.
        /// </summary>
        void OnEnable()
        {
            List<string> options = new List<string>();
            // One option per ViewProfile value, in the order Enum.GetValues returns them (by
            // underlying value). The stored ActionCameraViewProfile is used as an index into this
            // list, so the two must line up.
            foreach (ActionCameraHandler.ViewProfile item in System.Enum.GetValues(typeof(ActionCameraHandler.ViewProfile)))
            {
                options.Add(Game.Model.Localizer.GetText(actionCameraLocalizationPrefix + item.ToString().ToUpper()));
            }
            actionCameraBar.SetOptions(options.ToArray(), SystemSettings.Instance.ActionCameraViewProfile);
            //Fill genestealer skins
            List<string> genestealerSkins = new List<string>();
            // The base skin is always added first, so index 0 is always "spacehulk".
            genestealerSkins.Add(TranslateKeyToText("spacehulk"));
            if (DLCSystem.Instance.IsUsed(SkinsPack.ID))
            {
                genestealerSkins.Add(TranslateKeyToText("kraken"));
                genestealerSkins.Add(TranslateKeyToText("typhon"));
                genestealerSkins.Add(TranslateKeyToText("thamuz"));
            }
            if (DLCSystem.Instance.IsUsed(SkinsBehemothPack.ID))
            {
                genestealerSkins.Add(TranslateKeyToText("behemoth"));
                genestealerSkins.Add(TranslateKeyToText("hydrus"));
                genestealerSkins.Add(TranslateKeyToText("valafar"));
            }
            // More than one entry means at least one skin pack is in use, and the bar is
            // positioned by the stored skin's text. With only the base skin, the bar is forced to
            // index 0 and the setting is overwritten with "spacehulk" through the reverse lookup,
            // so a stored pack skin is reset when neither pack is in use.
            if (genestealerSkins.Count > 1)
            {
                genestealerSkinBar.SetOptions(genestealerSkins.ToArray(), TranslateKeyToText(SystemSettings.Instance.GenestealerSkinId));
            }
            else
            {
                genestealerSkinBar.SetOptions(genestealerSkins.ToArray(), 0);
                SystemSettings.Instance.GenestealerSkinId = TranslateCurrentTextToKey();
            }

            // Fixed order: index 0 normal, 1 fast, 2 very fast; AnimationSpeedIndex indexes this
            // list.
            List<string> animationSpeedOptions = new List<string>();
            animationSpeedOptions.Add(Game.Model.Localizer.GetText(animationSpeedLocalizationPrefix + "NORMAL"));
            animationSpeedOptions.Add(Game.Model.Localizer.GetText(animationSpeedLocalizationPrefix + "FAST"));
            animationSpeedOptions.Add(Game.Model.Localizer.GetText(animationSpeedLocalizationPrefix + "VERYFAST"));

            animationSpeed.SetOptions(animationSpeedOptions.ToArray(), SystemSettings.Instance.AnimationSpeedIndex);

            SaveOld();
            battleLogCheckBox.Checked = SystemSettings.Instance.BattleLog;
            shoulderCameraCheckBox.Checked = SystemSettings.Instance.POVCamera;
            timerCheckBox.Checked = SystemSettings.Instance.UseTerminatorTurnTime;
            objectivesCheckBox.Checked = SystemSettings.Instance.ObjectivesList;
            animationSpeed.SetCurrentIndex(SystemSettings.Instance.AnimationSpeedIndex);
            endTurnCheckBox.Checked = SystemSettings.Instance.EndTurnConfirmation;
        }


        /// <summary>
        /// Senders are told apart by GameObject name, and only "ApplyButton" does anything. Each
        /// checkbox is written only when it differs from the stored value; each bar is written only
        /// when its HasChanged flag is set; animation speed is always written.
        /// </summary>
        void OnButtonClicked(MonoBehaviour sender)
        {
            if (sender.name == "ApplyButton")
            {
                if (SystemSettings.Instance.BattleLog != battleLogCheckBox.Checked)
                {
                    SystemSettings.Instance.BattleLog = battleLogCheckBox.Checked;
                }
                if (SystemSettings.Instance.ObjectivesList != objectivesCheckBox.Checked)
                {
                    SystemSettings.Instance.ObjectivesList = objectivesCheckBox.Checked;
                }
                if (SystemSettings.Instance.POVCamera != shoulderCameraCheckBox.Checked)
                {
                    SystemSettings.Instance.POVCamera = shoulderCameraCheckBox.Checked;
                }
                if (SystemSettings.Instance.UseTerminatorTurnTime != timerCheckBox.Checked)
                {
                    SystemSettings.Instance.UseTerminatorTurnTime = timerCheckBox.Checked;
                }
                if (SystemSettings.Instance.EndTurnConfirmation != endTurnCheckBox.Checked)
                {
                    SystemSettings.Instance.EndTurnConfirmation = endTurnCheckBox.Checked;
                }
                if (actionCameraBar.HasChanged)
                {
                    // Moving the snapshot forward and clearing the flag keeps OnDisable from
                    // reverting the applied index and keeps the next apply from rewriting it.
                    SystemSettings.Instance.ActionCameraViewProfile = actionCameraBar.GetCurrentIndex();
                    oldAC = actionCameraBar.GetCurrentIndex();
                    actionCameraBar.ResetHasChanged();
                }
                if (genestealerSkinBar.HasChanged)
                {
                    // The skin is stored as a key taken from the displayed text, not as an index,
                    // because list positions shift with which skin packs are in use.
                    SystemSettings.Instance.GenestealerSkinId = TranslateCurrentTextToKey();
                    oldGS = genestealerSkinBar.GetCurrentIndex();
                    genestealerSkinBar.ResetHasChanged();
                }
                SystemSettings.Instance.AnimationSpeedIndex = animationSpeed.GetCurrentIndex();
            }
        }
    }
}
