/*
 * Options menu screen that shows one sub-panel at a time, chosen by buttons in the left panel.
 * currentPanel and currentSelectedButton track the open panel and the highlighted button;
 * switching deactivates the previous panel and sets the previous button back to Active.
 * ShowLanguagePanel opens the screen with only the language panel, centred and unrotated, and
 * hides the left panel and back button. OnEnable restores the full layout from the values captured
 * in OnAwake. The back button returns to the previous screen and saves user data.
 */
namespace EvteLio.SpaceHulk.GUI {

    #region using

    using GarroTix.SaveGameSystem;

    using UnityEngine;

    #endregion

    public class OptionsMenuScreen : GUIScreen {
        #region Fields

        [SerializeField]
        private GameObject audioPanel;

        [SerializeField]
        private GameObject videoPanel;

        [SerializeField]
        private GameObject gameplayPanel;

        [SerializeField]
        private GameObject inputPanel;

        [SerializeField]
        private GameObject languagePanel;

        [SerializeField]
        private GameObject creditsPanel;

        [SerializeField]
        private GameObject backButton;

        [SerializeField]
        private MenuButton audioButton;

        [SerializeField]
        private MenuButton videoButton;

        [SerializeField]
        private MenuButton gameplayButton;

        [SerializeField]
        private MenuButton inputButton;

        [SerializeField]
        private MenuButton languageButton;

        [SerializeField]
        private MenuButton creditsButton;

        [SerializeField]
        private UIGrid buttonsGrid;

        [SerializeField]
        private UIPanel leftPanel;

        [SerializeField]
        private UIPanel rightPanel;

        private GameObject currentPanel;
        private MenuButton currentSelectedButton;
        private Vector3 rightPanelLocalPosition;
        private Quaternion rightPanelLocalRotation;

        #endregion

        #region Methods

        /// <summary>
        /// Captures the right panel's layout once, so OnEnable can undo the centring done by
        /// ShowLanguagePanel.
        /// </summary>
        protected override void OnAwake() {
            rightPanelLocalPosition = rightPanel.transform.localPosition;
            rightPanelLocalRotation = rightPanel.transform.localRotation;
        }

        /// <summary>
        /// An exception, such as a panel left unassigned, is logged and stops the remaining panels
        /// from being hidden.
        /// </summary>
        private void HideAll() {
            try {
                audioPanel.SetActive(false);
                videoPanel.SetActive(false);
                gameplayPanel.SetActive(false);

                inputPanel.SetActive(false);
                languagePanel.SetActive(false);
                creditsPanel.SetActive(false);
            } catch (System.Exception e) {
                Debug.LogError("Exception in OptionsMenuScreen:HideAll: " + e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// The first call has no previous button to reset. newButton must not be null.
        /// </summary>
        private void SwitchSelectedButton(MenuButton newButton) {
            if (currentSelectedButton != null) {
                currentSelectedButton.State = MenuButton.ButtonState.Active;
            }

            currentSelectedButton = newButton;
            currentSelectedButton.State = MenuButton.ButtonState.Selected;
        }

        /// <summary>
        /// HideAll does not clear currentPanel, so after a re-enable it may name a panel that is
        /// already inactive. Deactivating that panel again changes nothing.
        /// </summary>
        private void SwitchSelectedPanel(GameObject newPanel) {
            if (currentPanel != null) {
                currentPanel.SetActive(false);
            }

            currentPanel = newPanel;
            currentPanel.SetActive(true);
        }

        /// <summary>
        /// The layout changes come after Show, so they override whatever OnEnable restores if Show
        /// enables this object. The main menu callback is armed only when the language panel object
        /// has a LanguagePanel component; the panel opens either way.
        /// </summary>
        public void ShowLanguagePanel() {
            Cursor.visible = true;
            this.Show();

            HideAll();
            leftPanel.gameObject.SetActive(false);
            backButton.SetActive(false);

            LanguagePanel panel = languagePanel.GetComponent<LanguagePanel>();
            rightPanel.transform.localPosition = new Vector3(0.0f, rightPanel.transform.localPosition.y, rightPanel.transform.localPosition.z);
            rightPanel.transform.localRotation = Quaternion.identity;
            if (panel) {
              panel.MainMenuCallback = true;
            }
            SwitchSelectedButton(languageButton);
            SwitchSelectedPanel(languagePanel);
        }

        private void OnEnable() {
            HideAll();
            leftPanel.gameObject.SetActive(true);
            backButton.SetActive(true);
            rightPanel.transform.localPosition = rightPanelLocalPosition;
            rightPanel.transform.localRotation = rightPanelLocalRotation;
            // Sets the language button, which ShowLanguagePanel leaves Selected, back to Active.
            languageButton.State = MenuButton.ButtonState.Active;
        }

        #region Callbacks

        private void OnButtonClicked(MonoBehaviour sender) {
            // The back button is matched by its game object; the other buttons are matched by
            // component reference.
            if (sender.gameObject == backButton) {

                GUIScreenManager.Instance.GotoPreviousState();
                SaveGameSystem.Instance.SaveUserData();
                
            } else if (sender == audioButton) {
                SwitchSelectedButton(audioButton);
                SwitchSelectedPanel(audioPanel);
            } else if (sender == videoButton) {
                SwitchSelectedButton(videoButton);
                SwitchSelectedPanel(videoPanel);
            } else if (sender == gameplayButton) {
                SwitchSelectedButton(gameplayButton);
                SwitchSelectedPanel(gameplayPanel);
			} else if (sender == inputButton) {
				SwitchSelectedButton(inputButton);
				SwitchSelectedPanel(inputPanel);
			} else if (sender == languageButton) {
				SwitchSelectedButton(languageButton);
				SwitchSelectedPanel(languagePanel);
			} else if (sender == creditsButton) {
				SwitchSelectedButton(creditsButton);
				SwitchSelectedPanel(creditsPanel);
			}
        }

        #endregion

        private void OnDisable() {
            HideAll();
        }

        /// <summary>
        /// Restores full scale once the transition in has finished.
        /// </summary>
        protected override void OnTransitionInFinishHandler() {
            transform.localScale = Vector3.one;
        }

        #endregion
    }
}
