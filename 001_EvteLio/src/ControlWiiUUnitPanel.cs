/*
 * Toggles the action panel. The flag starts false, so the first call plays ShowPanel, the next
 * plays HidePanel, and so on.
 */
using UnityEngine;

public class ControlWiiUUnitPanel : MonoBehaviour 
{
	
	public Animation PanelActions;
	private bool showingActionPanel = false;

    public void ToogleActionPanel()
    {
        showingActionPanel = !showingActionPanel;
        if (showingActionPanel) PanelActions.Play("ShowPanel");
        else PanelActions.Play("HidePanel");

    }
}
