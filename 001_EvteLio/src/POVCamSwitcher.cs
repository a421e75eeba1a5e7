using EvteLio.SpaceHulk.CameraSystem;
using EvteLio.SpaceHulk.GUI;

/// <summary>
/// Enables/disables POV camera system when this script gets enabled/disabled. This script is placed on the POV camera button window in the Top-Middle panel.
/// </summary>
public class POVCamSwitcher : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// The cast lets the camera be enabled through the concrete component; while this button window
    /// is shown, the POV camera is on.
    /// </summary>
    void OnEnable()
    {
        if (POVCamera.Instance != null)
        {
            ((POVCamera)POVCamera.Instance).enabled = true;
        }
    }

    void OnDisable()
    {
        if (POVCamera.Instance != null)
        {
            ((POVCamera)POVCamera.Instance).enabled = false;
        }
    }

    void OnHelpClicked(UnityEngine.MonoBehaviour sender)
    {
        // The sender argument is not used; any help click shows the hotkeys.
        IngameGUIManager.Instance.ToggleShowHotKeys(true);
    }
}
