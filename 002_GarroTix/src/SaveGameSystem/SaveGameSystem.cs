/*
 * Keeps every save slot, options, achievements and mission stats in one XML document, stored
 * through CryptoHelper in the TemporalSlots memory stream. It mirrors each slot's metadata in the
 * saveSlots dictionary. Init runs once: it builds an empty document with NUMSLOTS slots if the
 * stream is empty, then parses it, so LoadMemoryStream must supply a stored stream beforehand.
 * Each slot change goes through the private Save. That method decodes the document, rebuilds the
 * changed Slot, and replaces Options, Achievements and MissionsStats from their providers. It then
 * re-encodes the document, re-reads the dictionary and, on a real save, passes the stream to the
 * file system component. The ISaveGameController produces and consumes the game data itself.
 */
using System;
using UnityEngine;
using GarroTix.Core;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.IO;
using GarroTix.Achievements;


namespace GarroTix.SaveGameSystem
{
    public class SaveGameSystem
    {
        /// <summary>
        /// Created eagerly when the class is first used.
        /// </summary>
        private static SaveGameSystem instance = new SaveGameSystem();

        /// <summary>
        /// Slot numbers run from 1 to NUMSLOTS; the same count goes to the controller and into the
        /// totalSlots attribute.
        /// </summary>
        private readonly int NUMSLOTS = 3;

        private ISaveGameController saveGameController;
		
		
		/// <summary>
		/// Set only by LoadMemoryStream; while it is unset, Save never writes to the file system.
		/// </summary>
		private RunFileSaveSystem _fileSystem;
		

        /// <summary>
        /// Stays -1 until SelectForLoad or Load(int). Save() and Load() index saveSlots with it, so
        /// calling them first throws KeyNotFoundException.
        /// </summary>
        private int selectedSlotForLoad = -1;

        /// <summary>
        /// Keyed by the slot number stored in each slot's metadata, and rebuilt on every read of
        /// the document.
        /// </summary>
        private Dictionary<int, MetaDataWrapper> saveSlots;

        private string gameAcronym = "TOBECHANGED";

        public string GameAcronym
        {
            get
            {
                return gameAcronym;
            }
            set
            {
                gameAcronym = value;
            }
        }

        public static SaveGameSystem Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// A null or empty stream at Init is treated as the first run.
        /// </summary>
        public MemoryStream TemporalSlots;

        public bool IsFirstExecutionOfTheGame = false;

        private bool isInitialized = false;

        // FUNCTIONS WHICH SAVES AND GETS OPTIONS AND ACHIEVEMENTS

        public Func<XmlDocument, XmlElement> OptionsGetter;
        /// <summary>
        /// Save invokes both getters directly to build replacement Options and Achievements
        /// elements, so they must be assigned before the first save.
        /// </summary>
        public Func<XmlDocument, XmlElement> AchievementsGetter;

        public void Init(ISaveGameController controller, string gameAcronym)
        {
	
            // Later calls are ignored, even with a different controller or acronym.
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;
            this.gameAcronym = gameAcronym;
            saveGameController = controller;

            saveGameController.Init(this.NUMSLOTS);

            // Only an absent or empty stream gets a fresh document; stored data is otherwise read
            // as is.
            if (this.TemporalSlots == null || this.TemporalSlots.Length == 0)
            {
                IsFirstExecutionOfTheGame = true;
				
                this.TemporalSlots = new MemoryStream();
                CreateEmptySaveFile();
            }

            // Reading runs in both cases, so saveSlots is filled even on a first run.
            this.ReadSaveFile();
        }
        
        private void CreateEmptySaveFile()
        {	
            XmlDocument saveDocument = new XmlDocument();
			
            XmlNode badXmlIdentifier = saveDocument.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
			
            saveDocument.AppendChild(badXmlIdentifier);

            XmlElement emptySaveSlots = saveDocument.CreateElement("SaveSlots");
            // ReadSaveFileOriginal later compares this attribute with NUMSLOTS.
            emptySaveSlots.SetAttribute("totalSlots", NUMSLOTS.ToString(CultureInfo.InvariantCulture));
			
            saveDocument.AppendChild(emptySaveSlots);

            // With NUMSLOTS at 3, this creates Slot elements for numbers 1, 2 and 3, each holding
            // that number's MetaData and empty GameData.
            for (int i = 1; i <= NUMSLOTS; i++)
            {
                XmlElement emptySaveSlotXml = saveDocument.CreateElement("Slot");
                MetaDataWrapper metaData = new MetaDataWrapper(i);
                emptySaveSlotXml.AppendChild(metaData.ToXml(saveDocument));

                GameDataWrapper emptyGameData = new GameDataWrapper();
                emptySaveSlotXml.AppendChild(emptyGameData.ToXml(saveDocument));

                emptySaveSlots.AppendChild(emptySaveSlotXml);
            }

            // The "Empty" placeholders exist so that Save's ReplaceChild finds an Options node and
            // an Achievements node to replace.
            XmlElement emptyOptions = saveDocument.CreateElement("Options");
            emptyOptions.InnerText = "Empty";
            emptySaveSlots.AppendChild(emptyOptions);

            XmlElement emptyAchievements = saveDocument.CreateElement("Achievements");
            emptyAchievements.InnerText = "Empty";
            emptySaveSlots.AppendChild(emptyAchievements);
			
			// The variable is reused for the MissionsStats element, which Save replaces by name
			// and ReadSaveFileOriginal reads as text.
			emptyAchievements = MissionsStats.Instance.GetCurrentMissionsStats(saveDocument);
			
			emptySaveSlots.AppendChild(emptyAchievements);

            CryptoHelper.Instance.Save(saveDocument, this.TemporalSlots);
        }

        private void ReadSaveFile()
        {
            // Exceptions are logged and swallowed, so saveSlots may end up empty or partly filled
            // after a failed read.
            try
            {
                this.ReadSaveFileOriginal();
            }

            catch (Exception e)
            {
                Debug.LogError("Error loading Slots file ! " + e.Message + " " + e.StackTrace);

                Logging.Log(LogLevel.WARN, "Trying to load backup file");

            }
        }

        private void ReadSaveFileOriginal()
        {	
            // Replaced at the start of each read, so stale slots never survive a re-read.
            saveSlots = new Dictionary<int, MetaDataWrapper>();

            XmlDocument doc = CryptoHelper.Instance.Load(this.TemporalSlots);

            XmlElement saveSlotsRoot = doc.DocumentElement;

            int totalSaveSlots = DataHelper.ParseInt(saveSlotsRoot.Attributes["totalSlots"].InnerText);


            // A mismatch is only logged; slots are still read from whatever Slot elements exist.
            if (NUMSLOTS != totalSaveSlots)
            {
                Debug.LogError("Save slot file contains different num of slots than defined in save game system:" + totalSaveSlots+ "!=" + NUMSLOTS);
            }

            XmlNodeList slotsData = saveSlotsRoot.SelectNodes("Slot");
            foreach (XmlNode node in slotsData)
            {
                // GameData is parsed first because MetaDataWrapper.FromXml takes it as an
                // argument.
                XmlElement gameDataNode = node["GameData"];
                GameDataWrapper gameData = GameDataWrapper.FromXml(gameDataNode);

                XmlElement metaDataNode = node["MetaData"];
                // The Add that follows throws on a duplicate slot number, and ReadSaveFile catches
                // and logs it.
                MetaDataWrapper metaData = MetaDataWrapper.FromXml(metaDataNode, gameData);

                // IMPORTANT THIS IS THE NUMBER OF THE SLOT: not vital
                this.saveSlots.Add(metaData.SlotNumber, metaData);
            }
  

            // GetInnerText decodes the stream again to fetch the MissionsStats text.
            string missionStatsXml = SaveGameSystem.Instance.GetInnerText("MissionsStats");


            MissionsStats.Instance.Load(missionStatsXml);
        }

        /// <summary>
        /// onlyUpdateMetaData keeps the stored GameData node, isCreate is passed to GameData.ToXml,
        /// and realSave also writes the stream out through the file system component.
        /// </summary>
        private void Save(int changedSlotNum, bool onlyUpdateMetaData, bool isCreate, bool realSave)
        {
            XmlDocument doc = CryptoHelper.Instance.Load(this.TemporalSlots);

            XmlElement saveSlotsRoot = doc.DocumentElement;

            XmlNodeList slotsData = saveSlotsRoot.SelectNodes("Slot");

            foreach (XmlNode node in slotsData)
            {
                XmlElement metaDataNode = node["MetaData"];
                // Slots are matched by comparing their Num text with the invariant-culture number,
                // so slot 2 matches "2".
                if (metaDataNode["Num"].InnerText == changedSlotNum.ToString(CultureInfo.InvariantCulture))
                {
                    XmlElement metaSlot = doc.CreateElement("Slot");
					
                    // Metadata comes from the in-memory dictionary, so changes made to a
                    // MetaDataWrapper before this call are what get written.
                    metaSlot.AppendChild(saveSlots[changedSlotNum].ToXml(doc));

                    // Only update the date and complete % of the save game
                    if (onlyUpdateMetaData)
                    {
                        // AppendChild moves the existing GameData element out of the old Slot into
                        // the new one, just before the old Slot is replaced.
                        metaSlot.AppendChild(node["GameData"]);
                    }

                    else
                    {
                        metaSlot.AppendChild(saveSlots[changedSlotNum].GameData.ToXml(doc, this.saveGameController, isCreate));
                    }

                    saveSlotsRoot.ReplaceChild(metaSlot, node);
                }
            }


            // Options, Achievements and MissionsStats are rebuilt on every save, whichever slot
            // changed.
            XmlNode node_options = saveSlotsRoot.SelectSingleNode("Options");
            XmlElement options = OptionsGetter(doc);
            saveSlotsRoot.ReplaceChild(options, node_options);


            XmlNode node_achievements = saveSlotsRoot.SelectSingleNode("Achievements");

            XmlElement achievements = AchievementsGetter(doc);
            saveSlotsRoot.ReplaceChild(achievements, node_achievements);
			
			
			
			
			// Mission stats save

			XmlNode node_missionsStats = saveSlotsRoot.SelectSingleNode("MissionsStats");

			XmlElement missionsStats = MissionsStats.Instance.GetCurrentMissionsStats(doc);

					

			saveSlotsRoot.ReplaceChild(missionsStats, node_missionsStats);
			
			

            // An encoding failure is only logged, and the method goes on to re-read the stream.
            try
            {
                CryptoHelper.Instance.Save(doc, this.TemporalSlots);
            }

            catch (Exception e)
            {
                Debug.LogError("Exception saving the Slots file!: " + e.Message + " " + e.StackTrace);
            }
			
			// After a normal Save the Load it again to refresh the SaveSlots Dictionary
			#region NEW2015
			this.ReadSaveFile();
			#endregion
			
            // This uses Unity's object truth test, which is false when the component is null or
            // destroyed.
            if (realSave && _fileSystem)
            {
                // The whole stream is passed to slot 0 with two empty strings.
                _fileSystem.Save(0, this.TemporalSlots, string.Empty, string.Empty);
				
            } 
			

            
        }

        /// <summary>
        /// Throws KeyNotFoundException for a slot number not in the dictionary.
        /// </summary>
        public MetaDataWrapper GetSlot(int slotNum)
        {
            return this.saveSlots[slotNum];
        }

        /// <summary>
        /// Saves with isCreate set and no file write.
        /// </summary>
        public void CreateNew(int slotNum)
        {
            this.saveSlots[slotNum].GameDataUpdated();

            this.Save(slotNum, false, true, false);
        }

        /// <summary>
        /// Saves as a real save, so the cleared slot also reaches the file system.
        /// </summary>
        public void Delete(int slotNum)
        {
            MetaDataWrapper metaData = this.saveSlots[slotNum];
            metaData.Reset();

            this.Save(slotNum, false, false, true);
        }

        public void SelectForLoad(int slotNum)
        {
            this.selectedSlotForLoad = slotNum;
        }

        /// <summary>
        /// The controller receives the slot's stored game data, and then only the slot's metadata
        /// is rewritten.
        /// </summary>
        public void Load()
        {
            MetaDataWrapper metaData = this.saveSlots[this.selectedSlotForLoad];

            // CALL TO LOAD
            this.saveGameController.Load(metaData.GameData.Data);

            // Only update the date and complete % of the save game
            this.Save(this.selectedSlotForLoad, true, false, false);
        }

        public void Load(int slotNum)
        {
            this.selectedSlotForLoad = slotNum;
            this.Load();
        }

        /// <summary>
        /// Saves the selected slot in memory only; file writes happen only through Delete and
        /// SaveUserData.
        /// </summary>
        public void Save()
        {
            this.saveSlots[this.selectedSlotForLoad].GameDataUpdated();

            this.Save(this.selectedSlotForLoad, false, false, false);
        }

        /// <summary>
        /// Only a null stream returns early. The other checks log and continue, and a missing
        /// Options element is returned as null.
        /// </summary>
        public XmlElement GetOptions()
        {
            if (this.TemporalSlots == null)
            {
                UnityEngine.Debug.LogError("Error triying to read Options from TemporalSlots without load it!!");
                return null;
            }


            XmlDocument saveTemporalText = CryptoHelper.Instance.Load(this.TemporalSlots);

            if (saveTemporalText == null)
            {
                UnityEngine.Debug.LogError("Error triying to read Options : doc is NULL!!");
            }

            XmlElement saveSlotsRoot = saveTemporalText.DocumentElement;
            if (saveSlotsRoot == null)
            {
                UnityEngine.Debug.LogError("Error triying to read Options : root is NULL!!");
            }

            XmlElement nodeOptions = saveSlotsRoot["Options"];

            if (nodeOptions == null)
            {
                UnityEngine.Debug.LogError("Error the node Options does not exist or is corrupted!!");
            }

            return nodeOptions;
        }
        /// <summary>
        /// Reads a direct child of the root by name; as in GetOptions, only a null stream returns
        /// early.
        /// </summary>
        public string GetInnerText(string nodeName)
        {
            if (this.TemporalSlots == null)
            {
                UnityEngine.Debug.LogError("Error triying to read " + nodeName +  " from TemporalSlots without load it!!");
                return null;
            }


            XmlDocument saveTemporalText = CryptoHelper.Instance.Load(this.TemporalSlots);

            if (saveTemporalText == null)
            {
                UnityEngine.Debug.LogError("Error triying to read " + nodeName + ": doc is NULL!!");
            }

            XmlElement saveSlotsRoot = saveTemporalText.DocumentElement;
            if (saveSlotsRoot == null)
            {
                UnityEngine.Debug.LogError("Error triying to read " + nodeName + " : root is NULL!!");
            }

            XmlElement nodeOptions = saveSlotsRoot[nodeName];

            if (nodeOptions == null)
            {
                UnityEngine.Debug.LogError("Error the node " + nodeName + " does not exist or is corrupted!!");
            }

            return nodeOptions.InnerText;
        }
		
		/// <summary>
		/// Looks for a scene object named "SaveSystem" and takes the Data stream of its
		/// RunFileSaveSystem component. For stored data to be read, this must run before Init. If
		/// the object is missing, the call logs an error and leaves the stream unchanged.
		/// </summary>
		public void LoadMemoryStream()
		{	
			GameObject saveSystemObject;
			
			saveSystemObject = GameObject.Find("SaveSystem");
			
			if (saveSystemObject){		
				_fileSystem = (RunFileSaveSystem )saveSystemObject.GetComponent<RunFileSaveSystem>();

				this.TemporalSlots = _fileSystem.Data;
		
			}
			
			else
			{
				UnityEngine.Debug.LogError("Not find SaveSystem Object");
				
			}
		
			
			
		}
		
		/// <summary>
		/// Real save of the selected slot, including the write through the file system component.
		/// </summary>
		public void SaveUserData() //For call from callback
		{
			Save(selectedSlotForLoad, false, false, true);
		}
		

    }
    
}
