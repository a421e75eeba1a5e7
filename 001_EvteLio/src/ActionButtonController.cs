/*
 * Lets the gamepad move a highlight across a row of action buttons and fire the highlighted one.
 * In each frame, a horizontal press moves index to the next button whose GameObject is active and
 * whose ButtonActive flag is set, wrapping at both ends. The hover and tooltip then move from the
 * previous button to the new one. While a button is selected, Cross runs it, and Circle, Triangle,
 * L1, R1 or any left-stick input drop the selection. Selecting a button sets InputManager's
 * BlockSelector, and ReleaseActionButton clears it again.
 */
using UnityEngine;

public class ActionButtonController : MonoBehaviour {

    private GamepadController pad;

    public ActionButton[] ActionButtons;

    /// <summary>
    /// -1 means no button is highlighted. Otherwise it holds a slot from 0 to ActionButtons.Length
    /// - 1.
    /// </summary>
    private int index = -1;

    void Start () {
        pad = GamepadController.Instance;
        index = -1;
    }
	
	
	void Update () {

        // Kept so the search can stop after a full circle and so the hover can be taken off the
        // old button.
        int previousIndex = index;

        // In this direction the press is ignored while Cross is held down.
        if(pad.IsPressed(Controls.Axis.Horizontal, true, 0.3f, ControllerDirector.Instance.CurrentController)
            && !pad.IsDown(Controls.Button.Cross, ControllerDirector.Instance.CurrentController))
        {
            // Stops at the first usable button, or when it comes back to previousIndex. For
            // example, with three buttons, index 1 and only button 1 usable, it tries 2, then 0,
            // then 1 and stops there.
            while(true)
            {
                if(index == -1)
                {
                    InputManager.Instance.BlockSelector = true;
                    index = 0;
                }
                else
                {
                    ++index;
                }

                if(index == ActionButtons.Length)
                {
                    index = 0;
                }

                if((ActionButtons[index].gameObject.activeSelf && ActionButtons[index].ButtonActive) || index == previousIndex)
                {
                    break;
                }

                // When starting from -1, previousIndex becomes 0 so the circle still has an end
                // point.
                if(previousIndex == -1)
                {
                    previousIndex = 0;
                }
            }

            // This covers the case where the first button tried was usable and the loop broke
            // before previousIndex was set. It gives the hover-off call a real slot.
            if(previousIndex == -1)
            {
                previousIndex = 0;
            }

            // Reached only when the search circled back without finding a usable button.
            if(!ActionButtons[index].gameObject.activeSelf ||
                 (ActionButtons[index].gameObject.activeSelf && !ActionButtons[index].ButtonActive))
            {
                ReleaseActionButton();
                return;
            }
            else
            {
                ActionButtons[previousIndex].OnHover(false);
                ActionButtons[index].OnHover(true);

                ActionButtons[previousIndex].OnTooltip(false);
                ActionButtons[index].OnTooltip(true);
            }
        }



        if (pad.IsPressed(Controls.Axis.Horizontal, false, 0.3f, ControllerDirector.Instance.CurrentController))
        {
            while (true)
            {
                // From no selection, both directions start at button 0 rather than stepping away
                // from it.
                if (index == -1)
                {
                    index = 0;
                    InputManager.Instance.BlockSelector = true;
                }
                else
                {
                    --index;
                }

                if(index == -1)
                {
                    index = ActionButtons.Length - 1;
                }

                if((ActionButtons[index].gameObject.activeSelf && ActionButtons[index].ButtonActive) || index == previousIndex)
                {
                    break;
                }

                if (previousIndex == -1)
                {
                    previousIndex = 0;
                }
            }

            if (previousIndex == -1)
            {
                previousIndex = 0;
            }


            if (!ActionButtons[index].gameObject.activeSelf ||
                 (ActionButtons[index].gameObject.activeSelf && !ActionButtons[index].ButtonActive))
            {
                ReleaseActionButton();
                return;
            }
            else
            {
                ActionButtons[previousIndex].OnHover(false);
                ActionButtons[index].OnHover(true);

                ActionButtons[previousIndex].OnTooltip(false);
                ActionButtons[index].OnTooltip(true);
            }
        }



        // Cross and the cancel inputs only take effect once a horizontal press has selected a
        // button.
        if (index != -1)
        {
            if (pad.IsPressed(Controls.Button.Cross, ControllerDirector.Instance.CurrentController))
            {
                ExecuteAction();
            }
            else if (pad.IsPressed(Controls.Button.Circle, ControllerDirector.Instance.CurrentController) ||
                pad.IsPressed(Controls.Button.Triangle, ControllerDirector.Instance.CurrentController) ||
                pad.IsPressed(Controls.Button.L1, ControllerDirector.Instance.CurrentController) ||
                pad.IsPressed(Controls.Button.R1, ControllerDirector.Instance.CurrentController) ||
                pad.LeftStick(ControllerDirector.Instance.CurrentController) != Vector2.zero)
            {
                ReleaseActionButton();
            }
        }
	}

    /// <summary>
    /// Needs a valid index. It resets to -1, so the next horizontal press starts from button 0
    /// again.
    /// </summary>
    void ReleaseActionButton()
    {
        InputManager.Instance.BlockSelector = false;

        ActionButtons[index].OnHover(false);
        ActionButtons[index].OnTooltip(false);

        index = -1;
    }

    void ExecuteAction()
    {
        pad.ClearPad(ControllerDirector.Instance.CurrentController);

        // After the action runs, the selection is released. The highlight does not stay on the
        // button that fired.
        ActionButtons[index].ExecuteOnReleased();

        ReleaseActionButton();
    }
}
