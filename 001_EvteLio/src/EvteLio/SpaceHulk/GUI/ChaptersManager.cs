using UnityEngine;
using GarroTix.NetworkedCombatSystem.Model;

namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// Keeps the menu in step with the chosen chapter.
    /// </summary>
    public class ChaptersManager
    {
        private static ChaptersManager instance;

        public static ChaptersManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ChaptersManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// A saved chapter whose campaign is locked falls back to UnitChapter.BloodAngels; the campaign
        /// banners in the scene are then redrawn in the chapter's colours.
        /// </summary>
        public void UpdateChapter()
        {
            if (SystemSettings.Instance.Chapter == UnitChapter.SpaceWolves && !ChapterScreen.SpaceWolvesChapterUnlocked())
            {
                SystemSettings.Instance.Chapter = UnitChapter.BloodAngels;
            }

            foreach (CampaignBannerConfiguratorNew banner in Object.FindObjectsOfType<CampaignBannerConfiguratorNew>())
            {
                banner.SetChapter(SystemSettings.Instance.Chapter);
            }
        }
    }
}
