using UnityEngine;
using Game.Model.DLC;

namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// The shop page. Packs are bought through the store's own overlay; the back button returns
    /// to the screen the shop was opened from.
    /// </summary>
    public class ShopScreen : GUIScreen
    {
        private void OnButtonClicked(MonoBehaviour sender)
        {
            if (sender.name == "BackButton")
            {
                GUIScreenManager.Instance.GotoPreviousState();
            }
            else
            {
                DLCSystem.Instance.CallDLCOverlay();
            }
        }
    }
}
