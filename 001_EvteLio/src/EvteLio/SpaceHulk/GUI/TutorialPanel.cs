/*
 * A tutorial popup that fades in, waits to be dismissed, fades out and destroys itself. With
 * autoHide it closes after displayDuration. Otherwise it disables game controls, swallows GUI
 * events and waits for a key, mouse or gamepad button. LateUpdate moves the alpha toward
 * targetAlpha, and an alpha below zero calls Kill, which runs the continue handler, re-enables the
 * notification panel and closes the tutorial.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class TutorialPanel : MonoBehaviour
    {
        public delegate void OnContinueDelegate();

        public OnContinueDelegate onContinueHandler;

        [SerializeField]
        private bool autoHide = true;
        [SerializeField]
        private float displayDuration = 5.0f;

        private float killTime = -1.0f;

        private UIPanel NotificationPanel;
        private UIPanel panel;

        private bool keyPressed = false;

        private float targetAlpha = 1.0f;
        private float fadeSpeed = 4.0f;

        private GamepadController pad;

        void Awake()
        {
            transform.localPosition = new Vector3(0, 0, -250);
            // Displays with aspect under 1.5 get the panel enlarged by 1.3.
            if (Camera.main != null && Camera.main.aspect < 1.5)
            {
                transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            }
        }

        void Start()
        {
            panel = GetComponent<UIPanel>();
            panel.alpha = 0.0f;
            NotificationPanel = IngameGUIManager.Instance.gameNotification.GetComponent<UIPanel>();
            NotificationPanel.enabled = false;

            if (!autoHide)
            {
                if (InputManager.Instance != null)
                {
                    InputManager.Instance.DisableControls();
                }
            }
            else
            {
                // killTime keeps its -1 default when autoHide is off; LateUpdate only reads it
                // when autoHide is on.
                killTime = Time.time + displayDuration;
            } 
            pad = GamepadController.Instance;
            transform.FindChild("BackBack").GetComponent<UISprite>().alpha = 0.5f;
            Helpers.NGUIHelper.CreateModalCollider(this.gameObject);
            IngameGUIManager.Instance.Hide(true);
        }

        private void Kill()
        {
            if(onContinueHandler != null)
            {
                onContinueHandler();
            }
            NotificationPanel.enabled = true;
            TutorialManager.Instance.CloseTutorial();
            Destroy(this.gameObject);
        }

        void OnEnable()
        {
             IngameGUIManager.Instance.DisableGameNotification();
        }
        
        void OnDisable() 
        {
            IngameGUIManager.Instance.EnableGameNotification();
        }
        
        void OnGUI()
        {
            // Input is ignored until the panel is almost fully faded in, so it can't be dismissed
            // during the fade.
            if (panel.alpha < 0.99f)
            {
                if (!autoHide)
                {
                    Event.current.Use();
                }

                return;
            }

            // Any key, mouse event or pad button counts as dismissal; LateUpdate acts on
            // keyPressed.
            if (Event.current.isKey || Event.current.isMouse || pad.AnyButtonIsPressed(ControllerDirector.Instance.CurrentController))
            {
                InputManager.Instance.EnableControls();
                keyPressed = true;
                Event.current.Use();
            }

            if (!autoHide)
            {
                Event.current.Use();
            }
        }

        private void LateUpdate()
        {
            // Lerp factor is deltaTime times 4; because the fade-out target is -0.1, alpha
            // eventually drops below zero, which triggers Kill.
            float newAlpha = Mathf.Lerp(panel.alpha, this.targetAlpha, Time.deltaTime * fadeSpeed);
            if (newAlpha < 0)
            {
                panel.alpha = 0f;
                Kill();
                return;
            }
            panel.alpha = newAlpha;

            if (autoHide && Time.time > killTime)
            {
                // Aiming past zero makes the lerp cross below zero instead of only approaching it.
                this.targetAlpha = -0.1f;
                return;
            }

            if (panel.alpha < 0.99f)
            {
                return;
            }

            if (keyPressed)
            {
                // Setting alpha just under 0.99 makes OnGUI stop taking input during the fade-out.
                panel.alpha = 0.98f;
                this.targetAlpha = -0.1f;
                return;
            }
        }
    }
}
