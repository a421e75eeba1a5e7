using System;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// How many items of each banner category the player has won. The counts are kept in
    /// PlayerProfile.PersonalBannerUnlocks as '_'-separated numbers in the order of
    /// BannerConfiguratorScreen.SelectedCategory, so they are saved with the profile.
    /// </summary>
    public class PersonalBannerUnlocks
    {
        /// <summary>
        /// What a new profile starts with: pole 1 (pole 0 comes with the preorder pack) and the
        /// first item of each category; borders are not yet unlocked.
        /// </summary>
        private static readonly int[] startCounts = { 0, 2, 1, 1, 1, 1, 0, 1, 1, 1, 1 };

        /// <summary>
        /// How many items each category holds in all.
        /// </summary>
        private static readonly int[] maxCounts = { 0, 4, 6, 6, 6, 6, 1, 6, 6, 6, 8 };

        private static PersonalBannerUnlocks instance;

        public static PersonalBannerUnlocks Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PersonalBannerUnlocks();
                }
                return instance;
            }
        }

        public bool IsUnlocked(BannerConfiguratorScreen.SelectedCategory category)
        {
            return UnlockItemCount(category) > 0;
        }

        public bool HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory category)
        {
            return UnlockItemCount(category) < maxCounts[(int)category];
        }

        public void Unlock(BannerConfiguratorScreen.SelectedCategory category)
        {
            int[] counts = ReadCounts();
            counts[(int)category] = Math.Min(counts[(int)category] + 1, maxCounts[(int)category]);
            PlayerProfile.Instance.PersonalBannerUnlocks = string.Join("_", Array.ConvertAll(counts, c => c.ToString()));
        }

        public int UnlockItemCount(BannerConfiguratorScreen.SelectedCategory category)
        {
            return ReadCounts()[(int)category];
        }

        private int[] ReadCounts()
        {
            int[] counts = (int[])startCounts.Clone();
            string stored = PlayerProfile.Instance.PersonalBannerUnlocks;
            if (!string.IsNullOrEmpty(stored))
            {
                string[] parts = stored.Split('_');
                for (int i = 0; i < parts.Length && i < counts.Length; i++)
                {
                    counts[i] = int.Parse(parts[i]);
                }
            }
            return counts;
        }
    }
}
