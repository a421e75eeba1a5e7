/*
 * Each frame, an L1 press on the current controller triggers the left arrow's release action and
 * an R1 press the right arrow's; both can fire in the same frame.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class SelectDifficulty : MonoBehaviour
{
    public MenuButton
        LeftArrowButton,
        RightArrowButton;

    public GamepadController
      Pad;

    void Update()
    {
        if (Pad.IsPressed(Controls.Button.L1, ControllerDirector.Instance.CurrentController))
            LeftArrowButton.ExecuteonReleased();
        if (Pad.IsPressed(Controls.Button.R1, ControllerDirector.Instance.CurrentController))
            RightArrowButton.ExecuteonReleased();
    }
}
