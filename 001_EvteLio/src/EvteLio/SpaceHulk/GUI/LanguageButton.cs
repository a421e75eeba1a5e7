/*
 * A menu button for one language that adds an active marker sprite and can invert its label
 * colors. With InvertFontColors on, the resting label of a non-active language uses
 * ColorButtonLabelHover (black), and hovering uses ColorButtonLabelNormal, the reverse of the base
 * colors.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class LanguageButton : MenuButton
    {

        [SerializeField]
        bool isActiveLanguage = false;

        [SerializeField]
        UISprite activeSprite;

        bool invertFontColors = false;

        /// <summary>
        /// The active language always keeps the Normal color; the others use the Hover color only
        /// when inverted.
        /// </summary>
        private void UpdateLabelColor()
        {
            if (isActiveLanguage == true)
            {
                this.label.color = MainMenuController.ColorButtonLabelNormal;
            }
            else
            {
                this.label.color = InvertFontColors ? MainMenuController.ColorButtonLabelHover : MainMenuController.ColorButtonLabelNormal;
            }
        }

        public bool InvertFontColors
        {
            get { return invertFontColors; }
            set
            {
                invertFontColors = value;
                UpdateLabelColor();
            }
        }

        public bool IsActiveLanguage
        {
            get { return isActiveLanguage; }
            set
            {
                isActiveLanguage = value;
                // The marker sprite is optional.
                if (activeSprite != null)
                {
                    activeSprite.enabled = isActiveLanguage;
                }
                UpdateLabelColor();
            }
        }

        /// <summary>
        /// The inverted mapping is as follows. Hover gives Normal (190,255,223) and Pressed gives
        /// the pressed color. Any other state gives Normal for the active language and the black
        /// Hover color otherwise.
        /// </summary>
        protected override Color GetInteractiveColor(Button.ButtonState interactiveState)
        {
            if (!InvertFontColors) return base.GetInteractiveColor(interactiveState);
            if (interactiveState == Button.ButtonState.Hover)
                return MainMenuController.ColorButtonLabelNormal;
            if (interactiveState == Button.ButtonState.Pressed)
                return MainMenuController.ColorButtonLabelPressed;
            if (IsActiveLanguage) return MainMenuController.ColorButtonLabelNormal;
            return MainMenuController.ColorButtonLabelHover;
        }

        /// <summary>
        /// Re-applies the serialized flag through the setter, so the sprite and the label color
        /// match it at startup.
        /// </summary>
        private void Start()
        {
            IsActiveLanguage = isActiveLanguage;
        }
    }
}
