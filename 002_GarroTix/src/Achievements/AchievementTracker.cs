using System.Collections.Generic;
using GarroTix.Core;

namespace GarroTix.Achievements
{
	/// <summary>
	/// Class that is responsible for tracking a specific achievement. This is an
	/// abstract class which is extended for specific achievement tracking behaviour
	/// </summary>
	public abstract class AchievementTracker : IAchievementTracker
	{
		protected int currentValue;

		private int bronzeRequirement;

		private int silverRequirement;

		private int goldRequirement;
		
		private int reachedRequirement;

		private ITrackerData trackerData;
		
		private Achievement achievement;


		//*** ABSTRACT METHODS
		public abstract List<int> GetProcessableMessageTypes ();

		/// <summary>
		/// Processes a message. Returns the AchievementLevel the player has acheived as a result
		/// of processing the message, or AchievementLevel.NotRechedIf the level has not changed.
		/// </summary>
		/// <returns>The message.</returns>
		/// <param name="msg">Message.</param>
		public abstract AchievementLevel ProcessMessage (Message msg);

		///<summary>
		///Gets the current score for this achievement. Return format is tracker specific.
		///This string is displayed to the user, so it should be in a human readable format
		///</summary>
		public abstract string GetCurrentScore ();


		/// <param name="requirements">Requirements.</param>
		/// <param name="trackerData">Tracker data.</param>
		public AchievementTracker (Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData)
		{
			this.trackerData = trackerData;

			// A Reached entry makes this an on/off tracker and the three tiers stay 0. Without it,
			// all three tier keys are required.
			if (requirements.ContainsKey (AchievementLevel.Reached)) 
			{
				reachedRequirement = requirements [AchievementLevel.Reached];
			}
			else 
			{
				bronzeRequirement = requirements[AchievementLevel.Bronze];
				silverRequirement = requirements[AchievementLevel.Silver];
				goldRequirement = requirements[AchievementLevel.Gold];
			}

			// This runs before SetAchievement, so it must not touch the achievement.
			CreateOrLoadTrackerData();
		}

		public Achievement Achievement
		{
			get
			{
				return achievement;
			}
		}

		public int CurrentValue
		{
			get{ return currentValue; }
		}

		public void SetAchievement(Achievement achievement)
		{
			this.achievement = achievement;

			// initialize current level that was determined at the last trackerdata load
			achievement.LevelReached = CalculateCurrentLevel();
		}

		/// <summary>
		/// Gets the next level requirement.
		/// </summary>
		/// <returns>The string to display (locatized) with the achievements dialog</returns>
		public string GetNextLevelRequirement()
		{ 
			switch (CalculateCurrentLevel()) {

			case AchievementLevel.NotReached:

				// A nonzero reachedRequirement marks an on/off tracker, and the tier fields are
				// then 0.
				if (reachedRequirement != 0) {
					return "Reached at " + reachedRequirement.ToString();
				} else {
					return "Bronze at " + bronzeRequirement.ToString ();
				}
			case AchievementLevel.Bronze:
				return "Silver at " + silverRequirement.ToString ();

			case AchievementLevel.Silver:
				return "Gold at " + goldRequirement.ToString ();

			case AchievementLevel.Gold:
				return string.Empty;

			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the next level requirement.
		/// </summary>
		/// <returns>The int score needed to get the next achievement level</returns>
		public int GetNextLevel()
		{ 
			switch (CalculateCurrentLevel()) 
			{
			case AchievementLevel.NotReached:
				
				if (reachedRequirement != 0) {
					return reachedRequirement;
				} 
				else {
					return bronzeRequirement;
				}

			case AchievementLevel.Bronze:
				return silverRequirement;
				
			case AchievementLevel.Silver:
				return goldRequirement;
				
			case AchievementLevel.Gold:
				// A negated requirement signals that no level is left, e.g. gold 100 gives -100.
				return -goldRequirement;

			case AchievementLevel.Reached:
				return -reachedRequirement;

			default:
				return -666;
			}
		}
		
		public float GetPercentageComplete()
		{
			// Returns a fraction, not a percent: 30 of 120 gives 0.25. It exceeds 1 past the
			// target. A zero goldRequirement gives float Infinity, or NaN when currentValue is
			// also 0.
			if (reachedRequirement > 0)
			{
				return (((float)currentValue) / reachedRequirement);
			}
			else 
			{
				return (((float)currentValue) / goldRequirement);
			}
		}
		
		public void SetTrackerData(int val)
		{
			// SetAchievement must have run first, or the next line throws NullReferenceException.
			currentValue = val;
			
			achievement.LevelReached = CalculateCurrentLevel();
		}
		   
		/// <summary>
		/// Tiers are tested from highest to lowest, which assumes ascending thresholds. With bronze
		/// 10, silver 50 and gold 100, a value of 75 gives Silver.
		/// </summary>
		protected AchievementLevel CalculateCurrentLevel()
		{
			if (reachedRequirement > 0)
			{
				// ON/OFF Achievement
				return ( currentValue >= reachedRequirement)? AchievementLevel.Reached: AchievementLevel.NotReached;
			} 
			else 
			{
				// Multi-level
				return  (currentValue >= goldRequirement ) ?  AchievementLevel.Gold :
				       (currentValue >= silverRequirement) ? AchievementLevel.Silver :
				       (currentValue >= bronzeRequirement) ? AchievementLevel.Bronze :
				       (AchievementLevel.NotReached);
			}
		}

		private void CreateOrLoadTrackerData()
		{
			// If a property does not exist, then set the defaultValue to -1 and then
			// reset the Achievement to create the property.
			currentValue = trackerData.GetInt(this.GetType().Name, -1); 


			
			// A stored -1 also triggers the reset.
			if (currentValue == -1) {
				Reset();
			}
		}

		public void PersistTrackerData()
		{
			// This only updates the in-memory store. Writing to disk happens when the save system
			// pulls the data through GetCurrentAchievements.
			trackerData.SetInt(this.GetType().Name, currentValue);
		}
		
		public void Reset () 
		{
			currentValue = 0;
			// The zero is written to the store at once, so no separate Persist call is needed.
			trackerData.SetInt(this.GetType().Name, 0);
		}
	}
}
