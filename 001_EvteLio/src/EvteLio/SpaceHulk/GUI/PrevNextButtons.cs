/*
 * Wraps a previous/next button pair that forwards clicks to two serialized events. It places the
 * buttons on either side of a given width and lets gamepad input raise the next event while the
 * place-units phase lasts. Clicks reach the private OnButtonClicked, which picks an event by the
 * button's name. Update polls the pad singleton fetched in Start, so Start must run before the
 * first Update.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class PrevNextButtons : MonoBehaviour
    {
        [SerializeField]
        private Button previousButton;
        [SerializeField]
        private Button nextButton;
        private GamepadController pad;
        public Button PreviousButton
        {
            get
            {
                return this.previousButton;
            }
        }

        public Button NextButton
        {
            get
            {
                return this.nextButton;
            }
        }

        [SerializeField]
        private ForwardEvent onPreviousClick;
        [SerializeField]
        private ForwardEvent onNextClick;

        public bool Visible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Halving the width puts the buttons either side of the centre; for width 200, previous
        /// goes to x -102 and next to x 100, both at y 9.
        /// </summary>
        public void SetWidth(float width)
        {
            width /= 2;
            previousButton.transform.localPosition = new Vector3(-width - 2, 9, 0);
            nextButton.transform.localPosition = new Vector3(width, 9, 0);
        }

        private void Start()
        {
            pad = GamepadController.Instance;
        }

        /// <summary>
        /// Once the phase is no longer place-units the component disables itself, but the rest of
        /// this frame's body still runs.
        /// </summary>
        private void Update()
        {
            if (!GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.IsPhase<GarroTix.NetworkedCombatSystem.Model.Phases.PlaceUnitsPhase>())
            {
                enabled = false;
            }

            // The next event fires only while R1 and L1 are both reported pressed on the current
            // controller.
            if (pad.IsPressed(Controls.Button.R1, ControllerDirector.Instance.CurrentController))
                if (pad.IsPressed(Controls.Button.L1, ControllerDirector.Instance.CurrentController))
                {
                    onNextClick.Execute(this);
                }
        }

        /// <summary>
        /// Any button not named "Prev" counts as the next button.
        /// </summary>
        private void OnButtonClicked(Button button)
        {
            if (button.name == "Prev")
            {
                onPreviousClick.Execute(this);
            }
            else
            {
                onNextClick.Execute(this);
            }
        }

        public void OnButtonClicked(object sender)
        {
        }
    }
}
