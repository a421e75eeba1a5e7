/*
 * Forwards a press on this widget to the GoBack component as a back action. It acts on press-down
 * only.
 */
using EvteLio.SpaceHulk.GUI;
using UnityEngine;

public class GoBackOnPress : MonoBehaviour 
{
    public GoBack PsCircle;

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            PsCircle.GoToBackButton();
        }
    }
}
