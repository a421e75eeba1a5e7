using System.IO;
using GarroTix.Core;
using UnityEngine;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Level XML by mission key: "MessengerOfPurgatory/Mission 1" is the resource "Data/Levels/MessengerOfPurgatory/Mission 1", the
	/// game's copy of LevelStorage.filePath. Saving writes the file under LevelStorage.filePath.
	/// </summary>
	public class LevelDataSource : IDataSource
	{
		private static readonly string ResourcesFolder = "Assets/Resources/";

		private string data = string.Empty;

		/// <summary>
		/// Text of the last level loaded.
		/// </summary>
		public string Data
		{
			get { return data; }
		}

		/// <summary>
		/// Returns the level text, or an empty string when there is no such level.
		/// </summary>
		public string LoadData(string dataSourceName)
		{
			TextAsset level = Resources.Load(LevelStorage.filePath.Substring(ResourcesFolder.Length) + "/" + dataSourceName) as TextAsset;
			data = level != null ? level.text : string.Empty;
			return data;
		}

		public void SaveData(string dataSourceName, string data)
		{
			string file = FileName(dataSourceName);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, data);
			this.data = data;
		}

		/// <summary>
		/// Removes the saved level file.
		/// </summary>
		public void Reset(string dataSourceName)
		{
			string file = FileName(dataSourceName);
			if (File.Exists(file))
			{
				File.Delete(file);
			}
			data = string.Empty;
		}

		private static string FileName(string dataSourceName)
		{
			return LevelStorage.filePath + "/" + dataSourceName + ".xml";
		}
	}
}
