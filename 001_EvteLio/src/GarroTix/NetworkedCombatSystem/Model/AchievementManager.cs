using System.Reflection;
using GarroTix.Achievements;

namespace GarroTix.NetworkedCombatSystem.Model
{
    /// <summary>
    /// The game's side of the achievements: loads them, with their trackers from the game's
    /// assembly, and is the sender of the achievement event messages.
    /// </summary>
    public class AchievementManager
    {
        private static readonly AchievementManager instance = new AchievementManager();
        private bool initialized;

        public static AchievementManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Loads the achievements once; later calls (each return to the main menu) do nothing.
        /// </summary>
        public void Init()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            AchievementRepository.Instance.Init(Assembly.GetExecutingAssembly());
        }
    }
}
