/*
 * Holds editor-assigned references to the menu screens and exposes the most recently awakened
 * instance through a static property, so other code can reach the screens without searching the
 * scene.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class ScreenReferences : MonoBehaviour
    {
    #region Unity editor assignable fields
    
        public MainMenuScreen MainMenuScreen;
        public CampaignScreen CampaignScreen;
        public MPCampaignScreen MPCampaignScreen;
        public BriefingScreen BriefingScreen;
        public ShopScreen ShopScreen;
        public ShopItemScreen ShopItemScreen;
        public LibrariumScreen Librarium;

    #endregion

    #region Mono

        private void Awake()
        {
            Instance = this;
        }

    #endregion

    #region Public

        public static ScreenReferences Instance
        {
            get;
            private set;
        }

    #endregion

	#region Event handlers

        /// <summary>
        /// Clears Instance on destroy, even if another instance set it later, so callers get null
        /// rather than a destroyed object.
        /// </summary>
        protected void OnDestroy()
        {
            Instance = null;
        }

    #endregion
    }
}
