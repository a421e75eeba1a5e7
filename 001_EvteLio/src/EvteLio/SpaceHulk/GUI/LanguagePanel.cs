/*
 * Keeps ten language buttons in step with SystemSettings.Instance.PreferredLanguage; on enable,
 * the button for the stored locale is marked active. A click on a button whose object name starts
 * with the prefix takes the two characters after the prefix as the locale. That click highlights
 * the button, stores the locale and invalidates localized texts. If MainMenuCallback was set, the
 * first such click also notifies MainMenuController and clears the flag.
 */
using Game.Model;
namespace EvteLio.SpaceHulk.GUI {

    #region using

    using System;

    using UnityEngine;

    #endregion

    public class LanguagePanel : MonoBehaviour {
        public const String buttonPrefix = "LanguageButton";

        [SerializeField]
        private LanguageButton LangUS;

        [SerializeField]
        private LanguageButton LangIT;

        [SerializeField]
        private LanguageButton LangDE;

        [SerializeField]
        private LanguageButton LangFR;

        [SerializeField]
        private LanguageButton LangES;

        [SerializeField]
        private LanguageButton LangRU;

        [SerializeField]
        private LanguageButton LangUA;

        [SerializeField]
        private LanguageButton LangKO;

        [SerializeField]
        private LanguageButton LangJP;

        [SerializeField]
        private LanguageButton LangCH;

        private bool mainMenuCallback = false;

        #region Methods

        private void OnEnable() {
            SetActiveLanguageButton(SystemSettings.Instance.PreferredLanguage);
        }

        /// <summary>
        /// Each button compares the locale against its own code, so an unknown locale leaves all
        /// ten buttons inactive.
        /// </summary>
        private void SetActiveLanguageButton(string locale) {
            LangUS.IsActiveLanguage = (locale == "US");
            LangIT.IsActiveLanguage = (locale == "IT");
            LangDE.IsActiveLanguage = (locale == "DE");
            LangFR.IsActiveLanguage = (locale == "FR");
            LangES.IsActiveLanguage = (locale == "ES");
            LangRU.IsActiveLanguage = (locale == "RU");
            LangUA.IsActiveLanguage = (locale == "UA");
            LangKO.IsActiveLanguage = (locale == "KO");
            LangJP.IsActiveLanguage = (locale == "JP");
            LangCH.IsActiveLanguage = (locale == "CH");
        }

        /// <summary>
        /// Example: a button named LanguageButtonDE yields DE. The name needs at least two
        /// characters after the prefix, or Substring throws.
        /// </summary>
        private string GetLocaleFromButton(LanguageButton langButton) {
            return langButton.name.Substring(langButton.name.IndexOf(buttonPrefix) + buttonPrefix.Length, 2);
        }

        public bool MainMenuCallback {
          get { return mainMenuCallback; }
          set { mainMenuCallback = value; }
        }

        #region Callbacks

        private void OnButtonClicked(MonoBehaviour sender) {
            if (sender.name.StartsWith(buttonPrefix)) {
                string locale = GetLocaleFromButton(sender.GetComponent<LanguageButton>());
                SetActiveLanguageButton(locale);
                SystemSettings.Instance.PreferredLanguage = locale;
                Localizer.InvalidateTexts();

                // The flag is cleared before the notification is sent. The main menu is therefore
                // told at most once per ShowLanguagePanel call.
                if (mainMenuCallback) {
                    mainMenuCallback = false;
                    MainMenuController.Instance.OnLanguageSelectEvent();
                }
            }
            if (sender.name == "ApplyButton") {
            }
        }

        #endregion

        #endregion
    }
}
