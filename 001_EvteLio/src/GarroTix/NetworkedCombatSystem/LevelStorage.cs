/*
 * Loads one level's XML through a static data source and turns it into model data. LoadData parses
 * the text and builds a SceneLoader from the level/Scene node. After that, UpdateModel fills the
 * model's grid, tiles and meta objects, and GetSquads and GetUnits query the same document. The
 * single instance keeps the last loaded document and level name, so every query reads the most
 * recent LoadData. The DataSource must be set before LoadData or GetSquadCount; the campaign
 * listing reads the file system directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;

namespace GarroTix.NetworkedCombatSystem
{
	public class LevelStorage
	{
		public static readonly string filePath = "Assets/Resources/Data/Levels";
		public static readonly string DataSourceName = "Level";
		private static LevelStorage instance = null;
		private static IDataSource dataSource;
		private XmlDocument doc = null;
		private string levelName = string.Empty;
		
		private LevelStorage()
		{
		}
		
		public static LevelStorage Instance
		{
			get
			{
				if (instance == null) instance = new LevelStorage();
				return instance;
			}
		}
		
		public string LevelName
		{
			get { return levelName; }
		}
		
		public SceneLoader ViewLoader { get; set; }
		
		public static IDataSource DataSource
		{
			get { return LevelStorage.dataSource; }
			set { LevelStorage.dataSource = value; }
		}
		
		/// <summary>
		/// Keys are the last folder name under filePath and values are the level names inside that
		/// folder. For example, .../Levels/Main/Level_07.xml adds "07" under "Main":
		/// DataSourceName.Length + 1 characters are cut from the front and ".xml" is removed.
		/// </summary>
		public Dictionary<string,List<string>> GetExistingCampaignLevels()
		{
			Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
			string[] directories = Directory.GetDirectories(filePath + "/");
			foreach (string directory in directories)
			{
				List<string> files = new List<string>();
				var temp = Directory.GetFiles(directory + "/", DataSourceName + "_*.xml");
				string[] storageDirectories = directory.Split('/');
				foreach (string file in temp)
				{
					string[] splittedFileName = file.Split('/');
					string fileName = splittedFileName[splittedFileName.Length-1].Substring(DataSourceName.Length + 1);
					fileName = fileName.Replace(".xml", string.Empty);
					files.Add(fileName);
				}
				result.Add(storageDirectories[storageDirectories.Length - 1], files);
			}
			return result;
		}
		
		public void CreateSceneModelData(SHModel model)
		{
			SceneLoader.InitSceneModelData(model, doc);
		}

		public XmlNodeList GetSquads(UnitChapter chapter)
		{
			// When no squad is tagged with this chapter, all squads are returned. GetUnits and
			// GetSquadCount use the same fallback.
			XmlNodeList list = doc.SelectNodes("level/Settings/Squads/Squad[@chapter='"+chapter.ToString() + "']");
			if(list.Count == 0) {
				list = doc.SelectNodes("level/Settings/Squads/Squad");
			}
			return list;
		}

		public XmlNodeList GetUnits(UnitChapter chapter)
		{
			XmlNodeList doc2 = doc.SelectNodes("level/Settings/Squads/Squad[@chapter='" + chapter.ToString() + "']/Unit");
			if(doc2.Count == 0) {
				doc2 = doc.SelectNodes("level/Settings/Squads/Squad/Unit");
			}
			return doc2;
		}
		
		public bool LoadData(string levelName)
		{
			// The old name and document are dropped before loading, so a failed load leaves an
			// empty document and an empty LevelName rather than the previous level.
			this.levelName = string.Empty;
			doc = new XmlDocument();
			// A null resolver stops the parser from fetching external DTDs or entities that the
			// XML refers to.
			doc.XmlResolver = null;
			string fileContent = dataSource.LoadData(levelName);
			if (fileContent != string.Empty) 
			{
				doc.LoadXml(fileContent);
				this.levelName = levelName;
				ViewLoader = new SceneLoader(doc.SelectSingleNode("level/Scene"));
				return true;
			}
			
			return false;
		}
		
		public void UpdateModel(SHModel model)
		{
			// Requires a successful LoadData first. The model's grid is replaced, not merged.
			XmlNode tilesNode = doc.SelectSingleNode("//tiles");
			model.LevelName = levelName;
			LoadGrid(model, tilesNode);
			LoadModelMeta(model);
		}

		private void LoadModelMeta(SHModel model)
		{
			XmlNode metaObjects = doc.SelectSingleNode("//objects");
			if(metaObjects[MetaObjectsContainer.MetaObjectsNodeName] != null) {
				model.Meta.MetaObjectsFromXml(metaObjects[MetaObjectsContainer.MetaObjectsNodeName]);
			}
			
		}

		private void LoadGrid(SHModel model, XmlNode tilesNode)
		{
			Debugger.Log (DebugCategory.GameCore, "LoadGrid");
			// m gives the width and n the height. A new GridModel replaces any earlier one, so
			// tiles from a previous level do not carry over.
			int LEVEL_WIDTH = DataHelper.ParseInt(tilesNode.Attributes["m"].Value);
			int LEVEL_HEIGHT = DataHelper.ParseInt(tilesNode.Attributes["n"].Value);
			model.Grid = new GridModel();
			model.Grid.Init(LEVEL_WIDTH, LEVEL_HEIGHT, typeof(SHTileModel));

			XmlNodeList nodes = tilesNode.ChildNodes;
			foreach (XmlNode node in nodes)
			{
				int index = DataHelper.ParseInt(node.Attributes["id"].Value);
				SHTileModel tile = model.GetTile(index);
				// Attribute b is stored inverted: b="true" marks a tile as not part of the game
				// area. airDuct and floorIndex are optional and default to false and 0.
				tile.IsGame = !System.Convert.ToBoolean(node.Attributes["b"].Value);
				tile.IsAirDuct = node.GetAttribute<bool>("airDuct", false);
				tile.Floor = node.GetAttribute<int>("floorIndex", 0);
				// Each tile node must carry all four wall attributes, w0 to w3.
				for (int i = 0; i < 4; i++)
				{
					string wi = "w" + i.ToString();
					tile.Walls[i].FromSerializedString(node.Attributes[wi].Value);
				}
				if(node[MetaObjectsContainer.MetaObjectsNodeName] != null) {
					tile.Meta.MetaObjectsFromXml(node[MetaObjectsContainer.MetaObjectsNodeName]);
				}
			}
		}

		/// <summary>
		/// Parses its own copy of the level, independent of the loaded document. When the content
		/// is empty or has no squads it logs an error and returns 1, so the result is never below
		/// 1.
		/// </summary>
		public static int GetSquadCount(string levelName, UnitChapter chapter)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			string fileContent = dataSource.LoadData(levelName);
			if (!string.IsNullOrEmpty(fileContent)) {
				doc.LoadXml(fileContent);
				XmlNodeList list = doc.SelectNodes(
					"level/Settings/Squads/Squad[@chapter='" + chapter.ToString() + "']");
				if(list.Count == 0) {
					list = doc.SelectNodes("level/Settings/Squads/Squad");
				}
				if(list.Count > 0) {
					return list.Count;
				}
			}
			Debug.LogError("GetSquadCount => Could not get Squad Count for levelName: " + levelName);
			return 1;
		}

	}
}
