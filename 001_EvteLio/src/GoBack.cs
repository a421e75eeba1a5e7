/*
 * Handles the back action for menus with a stack of Conection entries. LateUpdate polls the Circle
 * button on controller 0, and GoBackOnPress can also call GoToBackButton directly. When the stack
 * is empty, the object named "BackButton" runs its release action. Otherwise the top entry is
 * popped, its button gets focus, its menu goes back, and the back button may also be pressed. The
 * component disables itself on PSP2.
 */
using EvteLio.SpaceHulk.GUI;
using System;
using System.Collections;
using UnityEngine;

public class GoBack : MonoBehaviour
{

    private GamepadController pad;

    /// <summary>
    /// Created in Start, not when declared. FocusToMeOnBack pushes entries here.
    /// </summary>
    public Stack FocusOnBack;

    void Awake()
    {
        // Disabling the component stops LateUpdate from polling. GoToBackButton can still be
        // called from other components.
        if (Application.platform == RuntimePlatform.PSP2)
            enabled = false;

    }

    // Use this for initialization
    void Start()
    {
        FocusOnBack = new Stack();
        pad = GamepadController.Instance;
    }

    void LateUpdate()
    {
        // Check goBack button
        if (pad.IsPressed(Controls.Button.Circle, 0))
        {
            GoToBackButton();

        }

    }

    public void GoToBackButton()
    {

        // Nothing happens while InputPreventer is enabled. Nothing happens either if no object
        // named "BackButton" exists.
        if (InputPreventer.Enabled) return;
            GameObject goBack = GameObject.Find("BackButton");

        if (goBack != null)
        {
            if (FocusOnBack.Count == 0)
            {
                goBack.GetComponent<MenuButton>().ExecuteonReleased();
                Debug.Log("BackButton.ExecuteonReleased()  NORMAL BACK!");
            }
            else
            {
                Conection popConection = (Conection)FocusOnBack.Pop();
                Debug.Log("Making focus to " + popConection.focus);
                Debug.Log("FocusOnBack.Count = " + FocusOnBack.Count);
                // The popped object must have a MenuButton and a grandparent, because the BackMenu
                // is looked up two parents up.
                popConection.focus.GetComponent<MenuButton>().State = MenuButton.ButtonState.Active;
                UICamera.selectedObject = popConection.focus;
                BackMenu backMe = popConection.focus.transform.parent.gameObject.transform.parent.GetComponent<BackMenu>();
                if (backMe)
                {
                    backMe.GoToBackMenu();
                    Debug.Log("Executed  BackMethod from " + backMe.name);
                }

                // pressBack comes from the FocusToMeOnBack that pushed this entry.
                if (popConection.pressBack)
                {
                    goBack.GetComponent<MenuButton>().ExecuteonReleased();
                    Debug.Log("Executed  BackButton.ExecuteonReleased()  NORMAL BACK! ");
                }

            }
        }
    }

}
