using System.Collections.Generic;
using GarroTix.Core;

namespace Game.Model.DLC
{
    /// <summary>
    /// The downloadable packs and which of them the player may use. Ownership is the store's
    /// answer; no store is reachable from this build, so every pack answers not bought.
    /// </summary>
    public class DLCSystem
    {
        private static DLCSystem instance;

        public static DLCSystem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DLCSystem();
                }
                return instance;
            }
        }

        private readonly Dictionary<ulong, IDLCItem> packs = new Dictionary<ulong, IDLCItem>
        {
            { PreorderPack.ID, new PreorderPack() },
            { SkinsPack.ID, new SkinsPack() },
            { SkinsBehemothPack.ID, new SkinsBehemothPack() }
        };
        private readonly HashSet<ulong> used = new HashSet<ulong>();

        /// <summary>
        /// Whether the pack with this store id has been applied.
        /// </summary>
        public bool IsUsed(ulong id)
        {
            return used.Contains(id);
        }

        /// <summary>
        /// Called by a pack's Apply.
        /// </summary>
        public void MarkUsed(ulong id)
        {
            used.Add(id);
        }

        public void CallDLCOverlay()
        {
            CallDLCOverlay(0);
        }

        /// <summary>
        /// Opens the store's page for the given id (0: the store front).
        /// </summary>
        public void CallDLCOverlay(ulong id)
        {
            UnityEngine.Debug.Log("Store overlay not available, id " + id);
        }

        /// <summary>
        /// Applies the packs bought outside the game since the last check and tells the menus that
        /// new content is installed.
        /// </summary>
        public void HandleOuterDLCPurchase()
        {
            foreach (KeyValuePair<ulong, IDLCItem> pack in packs)
            {
                if (!IsUsed(pack.Key) && IsBought(pack.Key))
                {
                    pack.Value.Apply();
                    MessageBroker.Instance.SendMessage(CombatViewQueues.PurchaseQueue, this, PurchaseMessages.DLCInstalled);
                }
            }
        }

        /// <summary>
        /// The store's answer for the pack. The store is not reachable here, so it is always no.
        /// </summary>
        private bool IsBought(ulong id)
        {
            return false;
        }
    }
}
