using System;
using System.Collections.Generic;
using GarroTix.Core;

namespace GarroTix.Achievements
{

    /// <summary>
    /// Each tracker serves one Achievement and lists the message types it wants. ProcessMessage
    /// returns the level reached after a message. Progress kept in save slots comes in through
    /// SetTrackerData and goes out through PersistTrackerData. Reset returns the tracker to its
    /// initial state.
    /// </summary>
    public interface IAchievementTracker
    {
	    
        /// <summary>
        /// This function processes a message forwatded by the AchievementFactory. 
        /// 
        /// Depending upon the context the implementation will take appropriate actions. 
        /// e.g. Storing count, incrementing level etc
        /// 
        /// It returns the achievement level after processing a message
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        AchievementLevel ProcessMessage(Message msg);
	    

	    /// <summary>
        /// Get the Achievement object that this tracker is linked to. This is used to update the limits
        /// and get the higher levels
        /// </summary>
        Achievement Achievement { get; }

        /// <summary>
        /// Get the list of message types that this tacker is interested in.
        /// </summary>
        /// <returns></returns>
        List<int> GetProcessableMessageTypes();

        /// <summary>
        /// Get the current score
        /// </summary>
        /// <returns></returns>
        string GetCurrentScore();

        /// <summary>
        /// Gets the next level requirement.
        /// </summary>
        /// <returns></returns>
        string GetNextLevelRequirement();
        
        /// <summary>
        /// Gets the next achievement level
        /// </summary>
        /// <returns></returns>
        int GetNextLevel();

        /// <summary>
        /// Gets the percentage how much complete is the Achievement
        /// </summary>
        /// <returns></returns>
        float GetPercentageComplete();

        /// <summary>
        /// Get the current value. It depends on what the tracker type is about
        /// 
        /// there are 3 options:
        /// 
        /// 1) No limit tacker: e.g. KilledEnemyTracker
        /// 2) Single limit: e.g. CyberDemonKillTracker (Limit:1)
        /// 3) Bronze/Silver/Gold: e.g. StoryPointReachedTracker (Bronze:1, Silver:2, Rest:3)
        /// </summary>
        int CurrentValue { get; }

        /// <summary>
        /// Reset the tracker to initial state
        /// </summary>
        void Reset();

        /// <summary>
        /// Set the achievement object loaded from database
        /// </summary>
        /// <param name="achievement"></param>
        void SetAchievement(Achievement achievement);

        /// <summary>
        /// This value is set from outside in cases where the tacker have been persisted  in save slots
        /// </summary>
        /// <param name="val"></param>
        void SetTrackerData(int val);

        /// <summary>
        /// Persist the value for which the save slot value has to be updated
        /// </summary>
        void PersistTrackerData();
    }
}
