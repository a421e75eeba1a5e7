using UnityEngine;
using Game.Model.DLC;

namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// The shop page of a single locked item, shown beside the campaign list; buying goes through
    /// the store's overlay.
    /// </summary>
    public class ShopItemScreen : GUIScreen
    {
        private void OnButtonClicked(MonoBehaviour sender)
        {
            if (sender.name == "BackButton")
            {
                Hide();
            }
            else
            {
                DLCSystem.Instance.CallDLCOverlay();
            }
        }
    }
}
