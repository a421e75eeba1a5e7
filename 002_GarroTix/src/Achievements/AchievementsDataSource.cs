/*
 * In-memory store mapping names to ints, which trackers read and write. It loads from the save
 * system's "Achievements" text and registers GetCurrentAchievements so the save system can
 * serialize it back as "key;value;" pairs.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace GarroTix.Achievements
{
	public class AchievementsDataSource : ITrackerData
	{
		private Dictionary<string, int> props = new Dictionary<string, int>();

		public AchievementsDataSource ()
		{
			SaveGameSystem.SaveGameSystem.Instance.AchievementsGetter = GetCurrentAchievements;
			Load();
		}

		public int GetInt(string propName, int defaultValue)
		{
			if (!props.ContainsKey(propName))
			{
				// A missing name is stored with the default, so it is included in the next save.
				props[propName] = defaultValue;
				return defaultValue;
			}
			return props[propName];
		}

		public void SetInt(string propName, int val)
		{
			props[propName] = val;
		}

		private void Save()
		{
			SaveGameSystem.SaveGameSystem.Instance.SaveUserData ();
		}

		public void Load()
		{
			string props = SaveGameSystem.SaveGameSystem.Instance.GetInnerText ("Achievements");

			if (props != null) 
			{
				string[] strings = props.Split(';');
				int result;
				// For example, "A;3;B;x;" splits into five items, the last one empty. The loop
				// reads A=3 and B=0, because a failed TryParse leaves 0. A key repeated in the
				// text makes Add throw.
				for (int i = 0; i < strings.Length - 1; i += 2)
				{
					int.TryParse (strings [i + 1], out result);
					this.props.Add(strings[i], result);
				}
			}

		}

		public XmlElement GetCurrentAchievements(XmlDocument doc)
		{
			XmlElement element = doc.CreateElement ("Achievements");
			element.InnerText = string.Empty;

			foreach (KeyValuePair<string,int> pair in props) 
			{
				element.InnerText += (pair.Key + ";");
				element.InnerText += (pair.Value + ";");
			}

			return element;
		}
	}
}
