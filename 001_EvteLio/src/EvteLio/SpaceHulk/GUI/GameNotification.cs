/*
 * Shows a centred in-game message box in one of three modes: a timed message that fades out by
 * itself, a message that waits for any key, mouse or gamepad press, or a Continue/Cancel prompt.
 * Each Show call sets the mode, labels, layout and callbacks, then activates the object. OnEnable
 * then resets the fade-in and blocks game input, and OnDisable restores input and refreshes the
 * in-game GUI. Update drives the fade in and out from the shared autofade and fadeoutTime fields.
 * OnGUI and OnButtonClicked are the only ways a waiting box is closed.
 */
using EvteLio.Helpers;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class GameNotification : MonoBehaviour
    {
        public delegate void OnContinueDelegate();
        [SerializeField]
        private UISprite backSprite;
        [SerializeField]
        private UILabel headingLabel;
        [SerializeField]
        private UILabel descriptionLabel;
        [SerializeField]
        private UILabel pressAnyKeyLabel;
        [SerializeField]
        private UIPanel panel;
        [SerializeField]
        private Transform continueButton; 
        [SerializeField]
        private Transform cancelButton;
		
        /// <summary>
        /// Height the back sprite eases toward after OnEnable stretches it to 500, giving a
        /// collapse-in effect.
        /// </summary>
        private Vector3 targetBackSize;
        /// <summary>
        /// Time after which Update starts fading out; only meaningful while autofade is true.
        /// </summary>
        private float fadeoutTime;
        /// <summary>
        /// False keeps the box open until input arrives; Update keeps pushing fadeoutTime ahead
        /// while this is false.
        /// </summary>
        private bool autofade = true;
        private float displayDuration = 3.5f;
        private OnContinueDelegate onContinueHandler;
        private OnContinueDelegate onCancelHandler;
        private GamepadController pad;

        /// <summary>
        /// The pad is fetched here, so OnGUI relies on Start having run before the first GUI event.
        /// </summary>
        private void Start()
        {
            this.pad = GamepadController.Instance;
        }


        private void OnEnable()
        {
            // Start fully transparent and tall so Update can animate toward full alpha and
            // targetBackSize.
            panel.alpha = 0f;
            Vector3 v = backSprite.transform.localScale;
            v.y = 500;
            backSprite.transform.localScale = v;
            // Timed messages stay 3.5 seconds from activation before fading.
            this.fadeoutTime = Time.time + this.displayDuration;

			if (InputManager.Instance != null)
			{
				InputManager.Instance.DisableControls();
			}
        }

        private void OnDisable()
        {
			if (InputManager.Instance != null)
			{
				InputManager.Instance.EnableControls();
			}

            if (IngameGUIManager.Instance != null)
            {
                IngameGUIManager.Instance.UpdateGUI();
            }
        }

        private void SetButtonVisibility(bool pressAnyKey, bool desc, bool cont, bool cancel)
        {
            pressAnyKeyLabel.enabled = pressAnyKey;
            descriptionLabel.enabled = desc;
            continueButton.gameObject.SetActive(cont);
            cancelButton.gameObject.SetActive(cancel);
        }

        /// <summary>
        /// With autofade the "press any key" label is hidden and the box closes on its own; without
        /// it the label is shown and OnGUI waits for input. The two branches choose a shorter back
        /// (78) or a taller one (100) and move the labels to match.
        /// </summary>
        public void Show(string heading, string description, bool autofade, OnContinueDelegate onContinueHandler)
        {
            this.SetButtonVisibility(!autofade, true, false, false);
            if (IngameGUIManager.Instance != null)
            {
                IngameGUIManager.Instance.Hide(true);
            }
            IngameGUIManager.SetActive(gameObject, true);
            this.onContinueHandler = onContinueHandler;
            // Clears any cancel callback left by an earlier ShowContinueCancel.
            this.onCancelHandler = null;
            if (autofade)
            {
                Vector3 v = backSprite.transform.localScale;
                v.y = 78;
                targetBackSize = v;

                headingLabel.transform.localPosition = new Vector3(0, 20, 0);
                descriptionLabel.transform.localPosition = new Vector3(0, -3, 0);
            }
            else
            {
                Vector3 v = backSprite.transform.localScale;
                v.y = 100;
                targetBackSize = v;

                headingLabel.transform.localPosition = new Vector3(0, 34, 0);
                descriptionLabel.transform.localPosition = new Vector3(0, 10, 0);
            }

            headingLabel.text = heading;
            descriptionLabel.text = description;
            this.autofade = autofade;
        }

        public void Show(string heading, string description, bool autofade)
        {
            this.Show(heading, description, autofade, null);
        }

        /// <summary>
        /// No "press any key" label is shown, so OnGUI never closes this prompt; only
        /// OnButtonClicked does. The modal collider stops clicks from reaching the GUI behind it.
        /// </summary>
        public void ShowContinueCancel(string heading, OnContinueDelegate onContinueHandler, OnContinueDelegate onCancelHandler)
        {
			if (InputManager.Instance != null)
			{
				InputManager.Instance.DisableControls();
			}

            NGUIHelper.CreateModalCollider(gameObject);

            this.SetButtonVisibility(false, false, true, true);
            if (IngameGUIManager.Instance != null)
            {
                IngameGUIManager.Instance.Hide(true);
            }
            IngameGUIManager.SetActive(gameObject, true);
            this.onContinueHandler = onContinueHandler;
            this.onCancelHandler = onCancelHandler;
            Vector3 v = backSprite.transform.localScale;
            v.y = 100;
            targetBackSize = v;

            headingLabel.transform.localPosition = new Vector3(0, 34, 0);
            headingLabel.text = heading;
            autofade = false;
        }

        private void Update()
        {
            // Pushing the deadline 200 s past now on every frame means a waiting box never reaches
            // the fade-out branch.
            if (!autofade)
                fadeoutTime = (Time.time + 200f);
            if (Time.time < fadeoutTime)
            {
                panel.alpha = Mathf.Lerp(panel.alpha, 1, Time.deltaTime * 7);
                backSprite.transform.localScale = Vector3.Lerp(backSprite.transform.localScale, targetBackSize, Time.deltaTime * 8);
            }
            else
            {
                // At 60 fps alpha keeps about 88% of its value each frame, so it falls from 1
                // below 0.01 in roughly 37 frames, about 0.6 s. The continue callback runs only
                // then.
                panel.alpha = Mathf.Lerp(panel.alpha, 0, Time.deltaTime * 7);
                if (panel.alpha < 0.01)
                {
                    if (onContinueHandler != null)
                        onContinueHandler();
                    IngameGUIManager.SetActive(gameObject, false);
                }
            }
        }

        private void OnGUI()
        {
            if (Event.current.isKey 
				|| Event.current.isMouse
				|| this.pad.AnyButtonIsPressed(ControllerDirector.Instance.CurrentController))
            {
                // Input only dismisses a box that shows the label and has nearly finished fading
                // in. Zeroing the deadline makes the next Update start the fade-out.
                if (pressAnyKeyLabel.enabled && panel.alpha > 0.95f)
                {
                    autofade = true;
                    fadeoutTime = 0;
                }

                // The event is consumed even when it does not dismiss, so it does not reach other
                // GUI handlers.
                Event.current.Use();
            }
        }

        /// <summary>
        /// Buttons are told apart only by their GameObject names, "YesButton" and "NoButton".
        /// </summary>
        private void OnButtonClicked(MonoBehaviour sender)
        {
            if (sender.name == "YesButton")
            {
                if (onContinueHandler != null)
                    onContinueHandler();
                // Hide the textbox right away, don't bother with fading it out
                IngameGUIManager.SetActive(gameObject, false);
            }
            else if (sender.name == "NoButton")
            {
                if (onCancelHandler != null)
                    onCancelHandler();
                // Hide the textbox right away, don't bother with fading it out
                IngameGUIManager.SetActive(gameObject, false);
            }
        }
    }
}
