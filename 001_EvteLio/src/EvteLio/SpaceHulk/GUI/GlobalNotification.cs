/*
 * Slides a notification banner down from above, holds it for five seconds and slides it back up.
 * It then hides it and runs an optional callback. A single instance registered in Awake serves
 * every static call. Queue hands the notification data to NotificationManager as a Hashtable, or
 * shows it at once when no manager exists. Show fills the labels and icons and activates the
 * object; OnEnable and LateUpdate then run the slide and the timing.
 */
using Game.Model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class GlobalNotification : MonoBehaviour
    {
        public enum NotificationType
        {
            Unlock,
            MultiplayerMessage,
            Add
        }

        [SerializeField]
        private UISprite backSprite;
        [SerializeField]
        private UILabel headingLabel;
        [SerializeField]
        private UILabel descriptionLabel;
        [SerializeField]
        private UIPanel panel;
        [SerializeField]
        private UISprite iconTexture;
        [SerializeField]
        private UISprite typeIconSprite;
        [SerializeField]
        private UILabel subHeadingLabel;
        /// <summary>
        /// Seconds the banner stays down before retreating.
        /// </summary>
        private float displayDuration = 5.0f;
        private Vector3 targetPosition;
        /// <summary>
        /// Time after which LateUpdate slides the banner back up; HideCurrent sets it to 0 to end
        /// the display early.
        /// </summary>
        private float displayUntil = -1;
        public delegate void OnContinueDelegate();
        private OnContinueDelegate onContinueHandler;
        private static Dictionary<string, int> oz;

        /// <summary>
        /// Static Show and HideCurrent go through this instance, so they need an awakened
        /// GlobalNotification in the scene. The object then hides itself until the first
        /// notification.
        /// </summary>
        private void Awake()
        {
			instance = this;
            IngameGUIManager.SetActive(gameObject, false);
        }

        private void OnEnable()
        {
            // y 100 is the hidden position above and y -100 the shown position; each activation
            // restarts the five-second timer.
            transform.localPosition = new Vector3(0, 100, -200);
            targetPosition = new Vector3(0, -100, -200);
            displayUntil = Time.time + displayDuration;
        }

        private static GlobalNotification instance { get; set; }

        private void ShowNotication(string heading, string subHeading, string description, string iconName, NotificationType iconType, OnContinueDelegate onContinueHandler)
        {
            this.onContinueHandler = onContinueHandler;
            headingLabel.text = heading;
            subHeadingLabel.text = subHeading;
            descriptionLabel.text = description;

            if (iconType == NotificationType.Add)
                this.typeIconSprite.spriteName = "PlusIcon";
            else if (iconType == NotificationType.MultiplayerMessage)
            {
                string s = "MPIcon";

                // French, Italian, Spanish and Russian use their own multiplayer icon; every other
                // language keeps "MPIcon".
                switch (Localizer.Language)
                {
                    case "FR":
                        s = "MPIcon-FR";
                        break; 
                    case "IT":
                        s = "MPIcon-IT";
                        break;
                    case "ES":
                        s = "MPIcon-ES";
                        break;
                    case "RU":
                        s = "MPIcon-RU";
                        break;
                }
                this.typeIconSprite.spriteName = s;
            }
            else if (iconType == NotificationType.Unlock)
                this.typeIconSprite.spriteName = "UnlockedIcon";

            // A null or empty icon name hides the icon sprite instead of leaving the previous one
            // visible.
            if (iconName != string.Empty && iconName != null && this.iconTexture != null)
            {
				this.iconTexture.spriteName = iconName;
                this.iconTexture.enabled = true;
            }
            else if (this.iconTexture != null)
            {
                this.iconTexture.enabled = false;
            }

            IngameGUIManager.SetActive(gameObject, true);
        }

        /// <summary>
        /// The Hashtable keys are string literals, so any reader of the queued entry must use these
        /// exact names.
        /// </summary>
        public static void Queue(string heading, string subHeading, string description, string iconName, NotificationType iconType)
        {
            if (NotificationManager.Instance != null)
            {
                var userInfo = new Hashtable();
                userInfo["heading"] = heading;
                userInfo["subHeading"] = subHeading;
                userInfo["description"] = description;
                userInfo["iconName"] = iconName;
                userInfo["iconType"] = iconType;
                NotificationManager.AddNotification(userInfo);
            }
            else
            {
                //just show it ! : )
                Debug.LogError("NotificationManager.Instance is null ! Check you added the component to the scene !");
                GlobalNotification.Show(heading, subHeading, description, iconName, iconType);
            }
        }

        public static void Show(string heading, string subHeading, string description, string iconName, NotificationType iconType)
        {
            instance.ShowNotication(heading, subHeading, description, iconName, iconType, null);
        }

        public static void Show(string heading, string subHeading, string description, string iconName, NotificationType iconType, OnContinueDelegate onContinueHandler)
        {
            instance.ShowNotication(heading, subHeading, description, iconName, iconType, onContinueHandler);
        }

        public static void HideCurrent()
        {
            // if there is a current notification on screen, tell it to hide now
            instance.displayUntil = 0;
        }

        /// <summary>
        /// From y -100, easing at 5·deltaTime per frame, the banner passes y 57 after about 18
        /// frames at 60 fps, roughly 0.3 s. It is then deactivated before the callback runs, and
        /// the return skips that frame's move.
        /// </summary>
        private void LateUpdate()
        {
            if (Time.time > this.displayUntil)
            {
                // lift up sensation, essentially
                targetPosition = new Vector3(0, 100, -200);
                if (this.transform.localPosition.y > 57)
                {
                    IngameGUIManager.SetActive(gameObject, false);
                        if (onContinueHandler != null)
                            onContinueHandler();
					return;
                }
            }
            this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, targetPosition, Time.deltaTime * 5);
        }
    }
}
