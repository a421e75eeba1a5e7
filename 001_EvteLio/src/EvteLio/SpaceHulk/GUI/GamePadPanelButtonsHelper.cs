/*
 * Lets a gamepad move a hover highlight across a row of buttons with left/right and step down to
 * one extra "down" button. It also fires whichever button is highlighted. The helper remembers the
 * highlighted row button and whether the down button is selected. Hovering is shown by calling the
 * buttons' OnHover and OnTooltip, or by sending an NGUI OnHover notification for the down button.
 * Only buttons that are both Visible and ButtonActive count when moving.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class GamePadPanelButtonsHelper
    {
        private Button[] buttons;
        private GameObject downButton;
        /// <summary>
        /// Stays set while the down button is selected, so UpButton can return to it.
        /// </summary>
        private Button selectedButton;
        private bool selectedDownButton;

        public GamePadPanelButtonsHelper(Button[] buttons, GameObject downButton = null)
        {
            this.buttons = buttons;
            this.downButton = downButton;
        }

        /// <summary>
        /// Moves the highlight to the previous button; with nothing selected it starts at the last
        /// one. Movement does not wrap directly: stepping past the start leaves nothing selected
        /// and returns false, and the next press starts again from the last button. If the row has
        /// no usable button and the down button is not already hovered, the press is passed to
        /// DownButton.
        /// </summary>
        public bool LeftButton()
        {
            if (selectedButton == null)
            {
                this.selectedButton = FindLastButton(this.buttons);
            }
            else if (selectedButton != null)
            {
                SelectButton(this.selectedButton, false);
                this.selectedButton = FindPrevButton(this.buttons, selectedButton);
            }

            if (this.selectedButton == null && !ButtonDownHover(this.downButton) && !AnyButtonVisible(this.buttons))
            {
                return this.DownButton();
            }

            // Leaving the down button's hover before highlighting a row button keeps only one
            // highlight visible.
            SelectButton(this.downButton, false);
            if (this.selectedButton != null)
            {
                return SelectButton(this.selectedButton);
            }

            return false;
        }

        /// <summary>
        /// Mirror of LeftButton. With A, B and C usable: presses select A, B, C, then nothing
        /// (FindNextButton finds no button after C, returns false), then A again.
        /// </summary>
        public bool RightButton()
        {
            if (this.selectedButton == null)
            {
                this.selectedButton = FindFirstButton(this.buttons);
            }
            else if (this.selectedButton != null)
            {
                SelectButton(this.selectedButton, false);
                this.selectedButton = FindNextButton(this.buttons, this.selectedButton);
            }

            if (this.selectedButton == null && !ButtonDownHover(this.downButton) && !AnyButtonVisible(this.buttons))
            {
                return this.DownButton();
            }

            SelectButton(this.downButton, false);
            if (this.selectedButton != null)
            {
                return SelectButton(this.selectedButton);
            }

            return false;
        }

        /// <summary>
        /// Returns false without changing anything if the down button is already hovered or not
        /// usable. With no down button, SelectButton returns false, so the flag stays false.
        /// Otherwise the row highlight is removed and the down button is hovered, and
        /// selectedButton is kept for UpButton.
        /// </summary>
        public bool DownButton()
        {
            if (downButton != null)
            {
                if (ButtonDownHover(this.downButton))
                {
                    return false;
                }
                else if (!ButtonDownActive(this.downButton))
                {
                    return false;
                }

            }

            this.selectedDownButton = false;
            if (SelectButton(this.downButton, true))
            {
                SelectButton(this.selectedButton, false);
                SelectButton(this.downButton, true);
                this.selectedDownButton = true;
            }

            return this.selectedDownButton;
        }

        /// <summary>
        /// Leaves the down button and re-highlights the remembered row button; returns false when
        /// the row has no usable button or nothing was selected.
        /// </summary>
        public bool UpButton()
        {
            if (!AnyButtonVisible(buttons))
                return false;
            this.selectedDownButton = false;
            SelectButton(this.downButton, false);

            return SelectButton(this.selectedButton);
        }

        /// <summary>
        /// Triggers the down button by an "OnClick" message, or the row button through its
        /// onReleased event. The result is always false.
        /// </summary>
        public bool ActivatePressedButton()
        {
            if (this.selectedDownButton && this.downButton != null)
            {
                this.downButton.SendMessage("OnClick");
            }
            else if (selectedButton != null && selectedButton.ButtonActive)
            {
                selectedButton.onReleased.Execute(selectedButton);
            }

            return false;
        }

        /// <summary>
        /// Returns whether a button was there to highlight.
        /// </summary>
        private static bool SelectButton(Button button)
        {
            if (button == null)
                return false;

            SelectButton(button, true);
            return true;
        }

        private static void SelectButton(Button button, bool selected)
        {
            if (button == null)
                return;

            button.OnHover(selected);
            button.OnTooltip(selected);
        }

        private static bool SelectButton(GameObject button, bool selected)
        {
            if (button == null)
                return false;

            UICamera.Notify(button, "OnHover", selected);
            return true;
        }

        /// <summary>
        /// Elements are read without a null check, so the array and its entries must be non-null;
        /// the same holds for the Find methods.
        /// </summary>
        private static bool AnyButtonVisible(Button[] buttons)
        {
            foreach (Button button in buttons)
            {
                if (button.Visible && button.ButtonActive)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A LargeButton component takes precedence: if present, its Active and State alone decide,
        /// and any Button component is not checked.
        /// </summary>
        private static bool ButtonDownHover(GameObject downButton)
        {
            if (downButton == null)
                return false;

            LargeButton largeButton = downButton.GetComponent<LargeButton>();
            if (largeButton != null)
            {
                if (largeButton.Active && largeButton.State == Button.ButtonState.Hover)
                {
                    return true;
                }

                return false;
            }
            Button button = downButton.GetComponent<Button>();
            if (button != null)
            {
                if (button.Visible && button.ButtonActive && button.ViewState == Button.ButtonState.Hover)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        private static bool ButtonDownActive(GameObject downButton)
        {
            if (downButton == null)
                return false;

            LargeButton largeButton = downButton.GetComponent<LargeButton>();
            if (largeButton != null)
            {
                if (largeButton.Active)
                {
                    return true;
                }

                return false;
            }
            Button button = downButton.GetComponent<Button>();
            if (button != null)
            {
                if (button.Visible && button.ButtonActive)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        private static Button FindFirstButton(Button[] buttons)
        {
            foreach (Button button in buttons)
            {
                if (button.Visible && button.ButtonActive)
                {
                    return button;
                }
            }
            return null;
        }

        private static Button FindLastButton(Button[] buttons)
        {
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                Button button = buttons[i];
                if (button.Visible && button.ButtonActive)
                {
                    return button;
                }
            }
            return null;
        }

        /// <summary>
        /// If currentButton is no longer usable it is never found, so the result is null.
        /// </summary>
        private static Button FindNextButton(Button[] buttons, Button currentButton)
        {
            bool found = false;
            foreach (Button button in buttons)
            {
                if (button.Visible && button.ButtonActive)
                {
                    if (button == currentButton)
                    {
                        found = true;
                    }
                    else if (found && button != currentButton)
                    {
                        return button;
                    }
                }
            }
            return null;
        }

        private static Button FindPrevButton(Button[] buttons, Button currentButton)
        {
            bool found = false;
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                Button button = buttons[i];
                if (button.Visible && button.ButtonActive)
                {
                    if (button == currentButton)
                    {
                        found = true;
                    }
                    else if (found && button != currentButton)
                    {
                        return button;
                    }
                }
            }
            return null;
        }
    }
}
