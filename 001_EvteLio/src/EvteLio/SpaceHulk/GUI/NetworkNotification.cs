/*
 * Shows a modal message in one of three layouts: a press-any-key prompt, a single cancel button,
 * or a yes/no pair. The static Show, ShowCancel and ShowYesNo forward to the one instance recorded
 * in Awake, so they need Awake to have run first. Each path sets button visibility, and then
 * InitNotification stores the text and callbacks, hides the in-game GUI and activates the object,
 * whose OnEnable disables input controls. Dismissal comes either through OnGUI for key and mouse
 * events or through OnButtonClicked by button name. Both run the stored callback and then
 * deactivate the object.
 */
using Game.Model;
namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// Displays a notification message when connection is lost, and disables controls.
    /// </summary>
    public class NetworkNotification : UnityEngine.MonoBehaviour
    {
        #region Inner types

        /// <summary>
        /// A no-argument callback, used for both the continue action and the cancel action.
        /// </summary>
        public delegate void OnContinueDelegate();

        #endregion

        [UnityEngine.SerializeField]
        private UILabel descriptionLabel = null;

        [UnityEngine.SerializeField]
        private UILabel pressAnyKeyLabel = null;

        [UnityEngine.SerializeField]
        private UnityEngine.Transform cancelButton = null;
        [UnityEngine.SerializeField]
        private UnityEngine.Transform yesButton = null;
        [UnityEngine.SerializeField]
        private UnityEngine.Transform noButton = null;

        /// <summary>
        /// Runs when the prompt is dismissed by any key, or when BackButton or YesButton is
        /// clicked.
        /// </summary>
        private OnContinueDelegate onContinueHandler = null;
        /// <summary>
        /// Runs only for NoButton. Only the yes/no layout sets it, and the other layouts reset it
        /// to null.
        /// </summary>
        private OnContinueDelegate onCancelHandler = null;

        private static NetworkNotification instance;

        /// <summary>
        /// When false, no control is made visible and OnGUI ignores input, so only HideCurrent
        /// closes the message.
        /// </summary>
        private bool userInterruptable = true;

        /// <summary>
        /// The local Y positions of the yes button and the label, captured in Awake, serve as the
        /// baseline that SetYesNoOffset adds to.
        /// </summary>
        private float buttonYStart = 0;
        private float labelYStart = 0;

        private void Awake()
        {
            instance = this;

            // Centres the notification on its parent and starts it hidden.
            transform.localPosition = UnityEngine.Vector3.zero;
            IngameGUIManager.SetActive(gameObject, false);

            if (yesButton)
            {
                // buttonYStart stays 0 when no yes button is assigned.
                buttonYStart = yesButton.localPosition.y;
            }

            labelYStart = descriptionLabel.transform.localPosition.y;
        }

        private void OnEnable()
        {
            if (InputManager.Instance != null)
            {
                InputManager.Instance.DisableControls();
            }
        }

        private void SetButtonVisibility(bool pressAnyKey, bool cancel, bool yes, bool no)
        {
            // Restores the baseline positions first, so the raised yes/no layout does not carry
            // over into a later layout.
            SetYesNoOffset(0);

            pressAnyKeyLabel.enabled = pressAnyKey;
            cancelButton.gameObject.SetActive(cancel);
            yesButton.gameObject.SetActive(yes);
            noButton.gameObject.SetActive(no);
        }

        private void SetYesNoOffset(float deltaY)
        {
            yesButton.localPosition = new UnityEngine.Vector3(yesButton.localPosition.x, buttonYStart + deltaY, yesButton.localPosition.z);
            noButton.localPosition = new UnityEngine.Vector3(noButton.localPosition.x, buttonYStart + deltaY, noButton.localPosition.z);
            descriptionLabel.transform.localPosition = new UnityEngine.Vector3(descriptionLabel.transform.localPosition.x, labelYStart + deltaY, descriptionLabel.transform.localPosition.z);
        }

        #region Public API

        private void ShowNotification(string description, bool userInterruptable, OnContinueDelegate onContinueHandler)
        {
            SetButtonVisibility(userInterruptable, false, false, false);
            InitNotification(description, userInterruptable, onContinueHandler, null);
        }
        private void ShowNotificationCancel(string description, bool userInterruptable, OnContinueDelegate onContinueHandler)
        {
            SetButtonVisibility(false, userInterruptable, false, false);
            InitNotification(description, userInterruptable, onContinueHandler, null);
        }
        private void ShowNotificationYesNo(string description, bool userInterruptable, OnContinueDelegate onContinueHandler, OnContinueDelegate onCancelHandler)
        {
            SetButtonVisibility(false, false, userInterruptable, userInterruptable);
            // Shifts the yes/no buttons and the label by +30 in local Y. For example, a
            // buttonYStart of -50 places both buttons at -20.
            SetYesNoOffset(30);
            InitNotification(description, userInterruptable, onContinueHandler, onCancelHandler);
        }

        private void InitNotification(string description, bool userInterruptable, OnContinueDelegate onContinueHandler, OnContinueDelegate onCancelHandler)
        {
            descriptionLabel.text = description;
            this.userInterruptable = userInterruptable;
            this.onContinueHandler = onContinueHandler;
            this.onCancelHandler = onCancelHandler;

            // On the iPhone player, the touchscreen prompt text replaces the press-any-key text.
            string prompt = Localizer.GetText("MP_TEXT_NOTIFICATION_PRESSANYKEY");
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                prompt = Localizer.GetText("GAME_TEXT_TUTORIAL_TOUCHSCREEN");
            }
            pressAnyKeyLabel.text = prompt;

            // Hide health bars, gauges etc.
            if (IngameGUIManager.Instance != null)
            {
                IngameGUIManager.Instance.Hide(true);
            }

            // Activation comes after all the state is set, so controls are disabled only once the
            // message is ready.
            IngameGUIManager.SetActive(gameObject, true);
        }

        public static void Show(string description, bool userInterruptable, OnContinueDelegate onContinueHandler = null)
        {
            instance.ShowNotification(description, userInterruptable, onContinueHandler);
        }

        public static void ShowCancel(string description, bool userInterruptable, OnContinueDelegate onContinueHandler)
        {
            instance.ShowNotificationCancel(description, userInterruptable, onContinueHandler);
        }

        public static void ShowYesNo(string description, bool userInterruptable, OnContinueDelegate onContinueHandler, OnContinueDelegate onCancelHandler)
        {
            instance.ShowNotificationYesNo(description, userInterruptable, onContinueHandler, onCancelHandler);
        }

        public static void HideCurrent()
        {
            IngameGUIManager.SetActive(instance.gameObject, false);
        }

        public static bool IsShown()
        {
            // activeInHierarchy is also false when a parent object is inactive.
            return instance.gameObject.activeInHierarchy;
        }

        #endregion

        private void OnGUI()
        {
            // Any key or any mouse button pressed will continue.
            if (UnityEngine.Event.current.isKey || UnityEngine.Event.current.isMouse)
            {
                // pressAnyKeyLabel is enabled only by the plain Show layout with userInterruptable
                // true, so the cancel and yes/no layouts ignore keys here.
                if (userInterruptable && pressAnyKeyLabel.enabled)
                {
                    if (onContinueHandler != null)
                    {
                        onContinueHandler();
                    }
                    // The callback runs before deactivation, so it sees the notification still
                    // active.
                    IngameGUIManager.SetActive(gameObject, false);
                }
                UnityEngine.Event.current.Use();
            }
        }

        private void OnButtonClicked(UnityEngine.MonoBehaviour sender)
        {
            // BackButton acts like YesButton. A sender with any other name leaves the message
            // open.
            if (sender.name == "BackButton" || sender.name == "YesButton")
            {
                if (onContinueHandler != null)
                {
                    onContinueHandler();
                }
                IngameGUIManager.SetActive(gameObject, false);
            }
            else if (sender.name == "NoButton")
            {
                if (onCancelHandler != null)
                {
                    onCancelHandler();
                }
                IngameGUIManager.SetActive(gameObject, false);
            }
        }
    }
}
