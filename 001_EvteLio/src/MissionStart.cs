/*
 * Each frame, pressing Start on the current controller runs ContinueButton's release action, the
 * same as clicking Continue.
 */
using UnityEngine;

using EvteLio.SpaceHulk.GUI;

public class MissionStart : MonoBehaviour
{
     public  MenuButton ContinueButton;
     public  GamepadController Pad;


     private void Update()
     {
         if (Pad.IsPressed(Controls.Button.Start, ControllerDirector.Instance.CurrentController))
         {
             ContinueButton.ExecuteonReleased();
         }
        
     }
}
