/*
 * Collects stat messages during play and folds them into running totals and last-match totals,
 * with XML files for persistence. Track builds a StatsMessage and hands it to GameModel, which
 * holds the session messages per player. ApplyData then aggregates the local player's session
 * messages into agregatedData and into a freshly cleared missionAgregatedData. It also appends
 * them to messageHistory, clears the session and writes the files. Lookups scan an aggregate list
 * with StatsMessage.Matches. LoadData replaces the lists from the files, and the single instance
 * is created on first access.
 */
using System.Collections.Generic;
using System.Xml;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace GarroTix.NetworkedCombatSystem.Stats
{
    public class StatsTracker
    {
        /// <summary>
        /// Created lazily by Instance; the private constructor leaves Instance as the only way to
        /// get one.
        /// </summary>
        private static StatsTracker instance;

        /// <summary>
        /// Every session message of the local player, appended on each ApplyData; written and read
        /// back only when Configuration.SaveStatisticsMessages is set.
        /// </summary>
        private List<StatsMessage> messageHistory = new List<StatsMessage>();
        /// <summary>
        /// Running totals across matches, one entry per distinct matched message, created by
        /// FindOrCreateMatchedMessage.
        /// </summary>
        private List<StatsMessage> agregatedData = new List<StatsMessage>();
		
		/// <summary>
		/// Totals from the latest ApplyData only; CalculateMissionData clears it each time.
		/// </summary>
		private List<StatsMessage> missionAgregatedData = new List<StatsMessage>();

        private StatsTracker()
        {
        }

        public static StatsTracker Instance
        {
            get 
			{
                if (instance == null)
                {
                    instance = new StatsTracker();
                }

                return instance;
            }
        }

        /// <summary>
        /// Nothing is aggregated here; the message waits in GameModel under the given player until
        /// ApplyData.
        /// </summary>
        public void Track(Player pl, string messageName, int val, params string[] keys)
        {
            StatsMessage msg = new StatsMessage(messageName, val, keys);
			
			

            GameModel.Instance.AddStatMessage(pl, msg);
        }

        public int GetStatValue(string messageName, params string[] keys)
        {
            return this.GetStatValue(messageName, this.agregatedData, keys);
        }
		
		public int GetMissionStatValue(string messageName, params string[] keys)
		{
			return this.GetStatValue(messageName, this.missionAgregatedData, keys);
		}
		

        /// <summary>
        /// Returns the value of the first entry whose Matches accepts the name and keys, or 0 when
        /// none does, so a missing stat reads the same as a zero stat.
        /// </summary>
        public int GetStatValue(string messageName, List<StatsMessage> aggregatedList, params string[] keys)
        {
            foreach (StatsMessage msg in aggregatedList)
            {
                if (msg.Matches(messageName, keys))
                {
                    return msg.StatsValue;
                }
            }

            return 0;
        }

        public List<StatsMessage> Select(string name, params string[] keys)
        {
            return this.Select(name, this.agregatedData, keys);
        }
		
		public List<StatsMessage> SelectMissionData(string name, params string[] keys)
		{
			return this.Select(name, this.missionAgregatedData, keys);
		}

        /// <summary>
        /// Unlike GetStatValue, this collects every matching entry in list order into a new list,
        /// which is empty when nothing matches.
        /// </summary>
        public List<StatsMessage> Select(string name, List<StatsMessage> aggregatedList, params string[] keys)
        {
            List<StatsMessage> retList = new List<StatsMessage>();
            foreach (StatsMessage msg in aggregatedList)
            {
                if (msg.Matches(name, keys))
                {
                    retList.Add(msg);
                }
            }
            return retList;
        }

        /// <summary>
        /// Both calculations must run before SaveHistory, because SaveHistory clears GameModel's
        /// stat messages and they would otherwise see an empty session.
        /// </summary>
        public void ApplyData()
        {
            this.CalculateData();
			this.CalculateMissionData();
			
            this.SaveHistory();
            this.SaveAgregatedData();
        }

        /// <summary>
        /// Replaces both lists from their files; history stays as it is when
        /// Configuration.SaveStatisticsMessages is off.
        /// </summary>
        public void LoadData()
        {
            this.LoadAgregatedData();
            this.LoadHistory();
        }

        public void ClearSessionData()
        {
            if (GameModel.Instance != null)
            {
                GameModel.Instance.ClearStatMessages();
            }
        }

        /// <summary>
        /// Folds the whole history into agregatedData on top of the totals it already holds,
        /// without clearing it first.
        /// </summary>
        public void RecalculateData()
        {
            this.CalculateData(this.messageHistory, this.agregatedData);
        }

        private void SaveHistory()
        {
            List<StatsMessage> currentMessages = GameModel.Instance.GetStatMessages(Combat.PlayerManager.GetMyPlayer());
            foreach (StatsMessage msg in currentMessages)
            {
                this.messageHistory.Add(msg);
            }

            // This clearing is why ApplyData calculates before saving history.
            GameModel.Instance.ClearStatMessages();

            if (Configuration.SaveStatisticsMessages)
            {
                this.SaveData(this.GetMessagesFilePath(), this.messageHistory);
            }
        }

        private void SaveAgregatedData()
        {
            this.SaveData(this.GetDataFilePath(), this.agregatedData);
        }

        private void LoadAgregatedData()
        {
            this.LoadData(this.GetDataFilePath(), this.agregatedData);
        }

        private void LoadHistory()
        {
            if (Configuration.SaveStatisticsMessages)
            {
                this.LoadData(this.GetMessagesFilePath(), this.messageHistory);
            }
        }

        private void SaveData(string fileName, List<StatsMessage> data)
        {
            XmlDocument xmlDoc = new XmlDocument();

            // An XML declaration node with empty version and encoding strings is written first.
            XmlNode badXmlIdentifier = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
            xmlDoc.AppendChild(badXmlIdentifier);

            XmlElement rootNode = xmlDoc.CreateElement("Statistics");
            xmlDoc.AppendChild(rootNode);

            foreach (StatsMessage msg in data)
            {
                // Each message writes itself into its own Data element under the Statistics root.
                XmlNode node = xmlDoc.CreateElement("Data");
                msg.ToXml(node);
                rootNode.AppendChild(node);
            }
            xmlDoc.Save(fileName);
        }

        private void LoadData(string fileName, List<StatsMessage> data)
        {
            // Cleared before loading, so a missing or unreadable file leaves the list empty
            // instead of keeping old entries.
            data.Clear();

            XmlDocument xmlDoc = new XmlDocument();
            // A null XmlResolver keeps Load from resolving external entities or DTDs.
            xmlDoc.XmlResolver = null;
            
            try
            {
                xmlDoc.Load(fileName);
            }

            catch
            {
                // Any load failure is swallowed and leaves the list empty.
                return;
            }

            // The "//Data" path finds Data elements at any depth, which covers the layout SaveData
            // writes.
            XmlNodeList nodeList = xmlDoc.SelectNodes("//Data");

            foreach (XmlNode metaDataNode in nodeList)
            {
                StatsMessage message = StatsMessage.FromXml(metaDataNode);
                data.Add(message);
            }


        }

        private string GetDataFilePath()
        {
            Debug.LogError("Not implemented yet");
            return string.Empty;
        }

        private string GetMessagesFilePath()
        {
            Debug.LogError("Not implemented yet");
            return string.Empty;
        }

        private void CalculateData()
        {
            List<StatsMessage> messages = GameModel.Instance.GetStatMessages(Combat.PlayerManager.GetMyPlayer());
            this.CalculateData(messages, this.agregatedData);
        }
        /// <summary>
        /// Each incoming message is folded into the one aggregated entry it matches, so matching
        /// messages share a single entry.
        /// </summary>
        private void CalculateData(List<StatsMessage> dataList, List<StatsMessage> aggregatedList)
        {
            foreach (StatsMessage msg in dataList)
            {
                StatsMessage storedMessage = this.FindOrCreateMatchedMessage(msg, aggregatedList);
                storedMessage.Agregate(msg);
            }
        }

		
		// This function agregate the stats for the last Match, to be used after match
		private void CalculateMissionData()
		{
            // Cleared first so the mission totals cover only the current session's messages.
            this.missionAgregatedData.Clear();
			
            List<StatsMessage> messages = GameModel.Instance.GetStatMessages(Combat.PlayerManager.GetMyPlayer());
            this.CalculateData(messages, this.missionAgregatedData);
        }
		
        /// <summary>
        /// A linear search returns the first matching entry. If none matches, an empty copy from
        /// CreateEmpty is appended, so the list grows by at most one per call and later matches
        /// reuse the new entry.
        /// </summary>
        private StatsMessage FindOrCreateMatchedMessage(StatsMessage message, List<StatsMessage> aggregatedList)
        {
            StatsMessage storedMessage = null;

            foreach (StatsMessage aggMsg in aggregatedList)
            {
                if (aggMsg.Matches(message))
                {
                    storedMessage = aggMsg;
                    break;
                }
            }

            if (storedMessage == null)
            {
                storedMessage = message.CreateEmpty();
                aggregatedList.Add(storedMessage);
            }

            return storedMessage;
        }
    }
}
