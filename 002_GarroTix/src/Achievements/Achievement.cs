using System;
using GarroTix.Core;
using System.Collections;
using GarroTix.NetworkedCombatSystem;

namespace GarroTix.Achievements
{
	/**
	 * Class to represent an achievement. Achievements are added to the
	 * AchievementRepository using the GetAchievement(string code) function 
	 * which will return a live instance from the repository.
	 * */
	public class Achievement : IMessageSubscriber
	{
		private string code;
		
		private string name;

		private string mission;
		
		private string description;

		private IAchievementTracker tracker;

		private AchievementLevel currentLevel;

		private AchievementType type;

		private AchievementGroup group;

		private int sortOrder;

		
		/// <summary>
		/// Starts at NotReached; assigning Tracker then replaces this with the level computed from
		/// stored tracker data.
		/// </summary>
		public Achievement(string code, AchievementGroup group, int sortOrder, string name, string description, 
		                   AchievementType type, string mission)
		{
			this.code = code;
			this.group = group;
			this.sortOrder = sortOrder;
			this.name = name;
			this.description = description;
			this.type = type;
			this.mission = mission;

			currentLevel = AchievementLevel.NotReached;
		}

		public IAchievementTracker Tracker
		{
			// SetAchievement runs before subscribing, so LevelReached is restored before any
			// message can arrive. Each assignment subscribes again, and a tracker set twice makes
			// OnMessage run twice per matching message.
			set
			{
				tracker = value;

				tracker.SetAchievement(this);

				// The Events queue must already exist. Otherwise the broker logs an error and this
				// achievement never receives messages.
				MessageBroker.Instance
				             .AddSubscriber(AchievementQueues.Events, this, tracker.GetProcessableMessageTypes());
			}
			get
			{
				return tracker;
			} 
		}
		
		
		public string Code
		{
			get
			{
				return code;
			}
		}
		
		public string Name
		{
			get
			{
				return name;
			}
		}
 
		public string Mission
		{
			get
			{
				return mission;
			}
		}
		
		public string Description
		{
			get
			{
				return description;
			}
		}

		/// <summary>
		/// Gets the type of the level.
		/// </summary>
		/// <value>The type of the level.</value>
		public AchievementType LevelType
		{
			get
			{
				return type;
			}
		}

		/// <summary>
		/// Gets the group this achievement belongs to.
		/// </summary>
		/// <value>The group.</value>
		public AchievementGroup Group
		{
			get
			{
				return group;
			}
		}

		/// <summary>
		/// Gets the sort order.
		/// </summary>
		/// <value>The sort order.</value>
		public int SortOrder
		{
			get
			{
				return sortOrder;
			}
		}

		/// <summary>
		/// Gets the level of the reached.
		/// </summary>
		/// <value>The level reached.</value>
		public AchievementLevel LevelReached
		{
			get
			{
				return currentLevel;
			}
			set
			{
				currentLevel = value;
			}
		}




		/*** 
		 * Delegate methods called by achievement consumer
		 * */
		 
		public string GetCurrentScore()
		{
			// These delegate calls need Tracker to be set first, or they throw
			// NullReferenceException.
			return tracker.GetCurrentScore();
		}

		public float GetPercentageComplete()
		{
			return tracker.GetPercentageComplete();
		}
		
		public string GetNextLevelRequirement()
		{
			return tracker.GetNextLevelRequirement ();
		}

		public int GetNextLevel()
		{
			return tracker.GetNextLevel ();
		}
		
		public string LevelCode
		{
			get
			{
				return GetLevelCode(currentLevel);
			}
		}

		/// <summary>
		/// Gets the level code.
		/// </summary>
		/// <returns>The level code.</returns>
		/// <param name="level">Level.</param>
		public static string GetLevelCode(AchievementLevel level)
		{
			// Reached and NotReached both give an empty suffix, the same as any unlisted level.
			switch (level) {
			
			case AchievementLevel.Bronze:
				return "_B";
				
			case AchievementLevel.Silver:
				return "_S";
			
			case AchievementLevel.Gold:
				return "_G";

			default:
				return string.Empty;
			}
		}
		
		public void Reset()
		{
			currentLevel = AchievementLevel.NotReached;
			tracker.Reset();
		}

		public void OnMessage(string queueNam, Message msg)
		{
			if (queueNam != AchievementQueues.Events) 
			{
				return;
			}

			// If this is a level related achievement (ie a mission completion), then 
			// only process it if it is the level we are currently on
			if (!string.IsNullOrEmpty (Mission) && (NetworkedCombatSystem.Combat.Model.LevelName != Mission)){
				return;
			}

			// NotReached from the tracker means there is nothing new to report.
			AchievementLevel level = tracker.ProcessMessage(msg);

			if (level != AchievementLevel.NotReached)
			{

				// Inform achievement repository that achievement level reached, so that the 
				// client can have an opportunity to update, eg popup window, etc.
				AchievementRepository.Instance.CallAchievementLevelReached(this, currentLevel, level);

				// Listeners run before this assignment, so during the callback LevelReached still
				// returns the old level.
				currentLevel = level;

				Hashtable data = new Hashtable();
				data["code"] = code;
				
				// The Results message carries only "code" and is dropped while the broker is
				// disabled.
				MessageBroker.Instance.SendMessage(AchievementQueues.Results, 
				                                   new Message(this,AchievementMessages.AchievementReached, data));
			}
		}
		

	}
}
