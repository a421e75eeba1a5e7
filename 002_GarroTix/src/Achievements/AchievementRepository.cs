/*
 * Singleton that turns an XML resource into Achievement objects keyed by code. Init must run
 * first: it creates the Events and Results broker queues and the dictionary, then creates the data
 * source, which restores saved tracker values before any tracker is built. Each XML node becomes
 * an Achievement whose tracker class is created by reflection from the calling assembly. Trackers
 * raise level changes through CallAchievementLevelReached to the public event. Until Init runs,
 * the dictionary is null, so GetAchievement, Reset, Dump and AddAchievement throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System;
using GarroTix.Core;

namespace GarroTix.Achievements
{
	public class AchievementRepository
	{
		/// <summary>
		/// Created eagerly when the class is first touched, so Instance never returns null.
		/// </summary>
		private static AchievementRepository repository = new AchievementRepository();

		// We are _not_ thread-safe
		private Dictionary<string, Achievement> achievements;

		private ITrackerData dataSrc;

		/// <summary>
		/// Raised with the old and new level before Achievement.OnMessage stores the new level, so
		/// handlers can compare the two.
		/// </summary>
		public event AchievementLevelReachedDelegate AchievementLevelReached;

		public void CallAchievementLevelReached(Achievement achievement, AchievementLevel currentLevel, AchievementLevel newLevel)
		{
			// An event with no handlers is null, so it is checked before being invoked.
			if (AchievementLevelReached != null)
			{
				AchievementLevelReached (achievement, currentLevel, newLevel);
			}
		}

		public Dictionary<string,Achievement> Achievements
		{
			get
			{
				return achievements;
			}
		}

		public void Init(Assembly callingAssembly)
		{
			// On a repeat call the existing queues and dictionary are kept. Codes already loaded
			// then fail at the Add below, where the error is caught and logged.
			if (achievements == null) 
			{
				Core.MessageBroker.Instance
						.CreateQueue(AchievementQueues.Events);
				Core.MessageBroker.Instance
					.CreateQueue(AchievementQueues.Results);

				achievements = new Dictionary<string, Achievement> ();
			}

			// Created before loading because each tracker constructor reads its saved value from
			// this source straight away.
			dataSrc = new AchievementsDataSource ();

			LoadAchievementsFromXML (callingAssembly);
		}

		private void LoadAchievementsFromXML(Assembly callingAssembly)
		{
			// Resolves to "GarroTix/Achievements". If the resource is missing, the error is logged
			// and no achievements are loaded.
			XmlDocument doc = Core.Storage.LoadXmlResource (Configuration.RESOURCE_BASE_PATH + Configuration.ACHIEVEMENT_RESOURCE_RELATIVE_PATH);

			if (doc == null) {
				Debug.LogError("Achievement Repository: Cannot load achievement xml");
				return;
			}

			XmlNodeList nodes = doc.DocumentElement.SelectNodes("//Achievement");

			foreach (XmlNode node in nodes) {

				// Every child element except Mission must exist. A missing one gives null and
				// throws here, outside the try, which stops the whole load. An empty Mission means
				// the achievement is not tied to a level.
				string code = node["Code"].InnerText;
				string name = node["Name"].InnerText;
				string mission = (node["Mission"] == null) ? string.Empty : node["Mission"].InnerText;
				string description = node["Description"].InnerText;
				string group = node["Group"].InnerText;
				string sortorder = node["SortOrder"].InnerText;
				string tracker = node["Tracker"].InnerText;
				string type = node["Type"].InnerText;

				// The parse ignores case. An unknown name throws outside the try.
				AchievementType achievementType = (AchievementType) Enum.Parse (typeof(AchievementType), type, true);


				// Initialize achievement requirements

				Dictionary<AchievementLevel, int> requirements = new Dictionary<AchievementLevel, int> ();

				// An OnOff achievement gets one Reached threshold and a MultiLevel achievement
				// gets three. Any other type leaves the dictionary empty, so AchievementTracker's
				// constructor fails looking up Bronze and the error is caught below.
				if (achievementType == AchievementType.OnOff) {
					string reached = node ["Requirements"].SelectSingleNode("Reached").InnerText;

					requirements.Add(AchievementLevel.Reached, Core.DataHelper.ParseInt(reached));
				}
				else if (achievementType == AchievementType.MultiLevel) {

					string bronze = node ["Requirements"].SelectSingleNode("Bronze").InnerText;
					string silver = node ["Requirements"].SelectSingleNode("Silver").InnerText;
					string gold = node ["Requirements"].SelectSingleNode("Gold").InnerText;



					requirements.Add (AchievementLevel.Bronze, Core.DataHelper.ParseInt(bronze));
					requirements.Add (AchievementLevel.Silver, Core.DataHelper.ParseInt (silver));
					requirements.Add (AchievementLevel.Gold, Core.DataHelper.ParseInt (gold));
				}
				

				// Create C# objects
				AchievementGroup achievementGroup = (AchievementGroup) Enum.Parse(typeof(AchievementGroup), group, true);
				Achievement achievement = new Achievement(code, achievementGroup, Core.DataHelper.ParseInt(sortorder), 
				                                          name, description, achievementType, mission);


				// The order must match a tracker constructor of the form
				// (Dictionary<AchievementLevel,int>, ITrackerData).
				object[] params_list = new object[]{requirements, dataSrc};

				try 
				{
					// An unknown type name gives null and CreateInstance throws. A type that is
					// not an IAchievementTracker becomes null through "as", and the Tracker setter
					// then throws. Both cases are logged below.
					IAchievementTracker achievementTracker = 
						Activator.CreateInstance(callingAssembly.GetType(tracker), params_list) as IAchievementTracker;
				
					// The setter links the tracker back to the achievement, sets the level from
					// the restored value and subscribes to the Events queue.
					achievement.Tracker = achievementTracker;
				
					// A duplicate code throws here and is logged. The first definition stays in
					// the dictionary.
					achievements.Add(code, achievement);
				}
				catch (Exception e) {
					Debug.LogError("Error loading tracker: " + tracker + " (" + code + ":" + name + ") ==> " + e.Message + " " + e.StackTrace);
				}
			}
		}

		/**
		 * Instance Accessor.
		 * */
		public static AchievementRepository Instance
		{
			get
			{
				return repository;
			}
		}

		/**
		 * Retrieve the Achievement instance for the specified code.
		 * */
		public Achievement GetAchievement(string code)
		{
			// Throws KeyNotFoundException for an unknown code.
			return achievements[code];
		}
		
		/** 
		 * Prints the current state of all achievements. Used for debugging
		 * purposes only. 
		 * */
		public void Dump()
		{
			foreach (Achievement a in achievements.Values) 
			{
				Logging.Log(a.Name + " : " + a.LevelReached);
			}
		}
		
		/**
		 * Resets all achievements by setting them to point to the NotReached 
		 * level, and resetting all trackers.
		 * */
		public void Reset()
		{
			foreach (Achievement achievement in achievements.Values)
			{
				achievement.Reset();
			}
		}

		public void AddAchievement(Achievement achievement)
		{
			// Adds the achievement without attaching a tracker. A duplicate code throws.
			achievements.Add(achievement.Code, achievement);
		}



	}

}
