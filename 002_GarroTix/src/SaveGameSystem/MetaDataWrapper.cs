/*
 * Holds the metadata for one save slot (number, empty flag, creation and last access times) and
 * links to that slot's GameDataWrapper. ToXml writes only the metadata. FromXml reads it back and
 * attaches game data that was loaded separately.
 */
using System;
using System.Xml;
using GarroTix.Core;

namespace GarroTix.SaveGameSystem
{
	public class MetaDataWrapper
	{
		/// <summary>
		/// Used only by FromXml, which fills every field.
		/// </summary>
		private MetaDataWrapper()
		{
		}

		public MetaDataWrapper(int slotNumber)
		{
			this.slotNumber = slotNumber;
			this.gameData = new GameDataWrapper();
			isEmpty = true;
		}

		/// <summary>
		/// The game data is not written here; it is saved through GameDataWrapper.
		/// </summary>
		public XmlElement ToXml(XmlDocument doc)
		{
			XmlElement metaDataElem = doc.CreateElement("MetaData");

			XmlElement num = doc.CreateElement("Num");
			num.InnerText = slotNumber.ToString(
				System.Globalization.CultureInfo.InvariantCulture);
			metaDataElem.AppendChild(num);

			XmlElement isEmptyElem = doc.CreateElement("IsEmpty");
			isEmptyElem.InnerText = isEmpty.ToString(
				System.Globalization.CultureInfo.InvariantCulture);
			metaDataElem.AppendChild(isEmptyElem);

			XmlElement createdDateElem = doc.CreateElement("CreatedDate");
			createdDateElem.InnerText = createdDate.ToString(
				System.Globalization.CultureInfo.InvariantCulture);
			metaDataElem.AppendChild(createdDateElem);

			XmlElement lastAccessedDateElem = doc.CreateElement("LastAccessedDate");
			lastAccessedDateElem.InnerText = lastAccessedDate.ToString(
				System.Globalization.CultureInfo.InvariantCulture);
			metaDataElem.AppendChild(lastAccessedDateElem);

			return metaDataElem;
		}

		public static MetaDataWrapper FromXml(XmlElement xml, GameDataWrapper gameData)
		{
			MetaDataWrapper metaData = new MetaDataWrapper();

			// Each child element must be present, because a missing one makes the indexer return
			// null and InnerText throw. bool.Parse accepts the "True"/"False" text that ToXml
			// writes.
			metaData.slotNumber = DataHelper.ParseInt(xml["Num"].InnerText);
			metaData.isEmpty = bool.Parse(xml["IsEmpty"].InnerText);
			metaData.createdDate = DataHelper.ParseDate(xml["CreatedDate"].InnerText);
			metaData.lastAccessedDate = DataHelper.ParseDate(xml["LastAccessedDate"].InnerText);
			metaData.gameData = gameData;

			return metaData;
		}

		/// <summary>
		/// Gets slot number
		/// </summary>
		public int SlotNumber
		{
			get { return slotNumber; }
		}

		/// <summary>
		/// Determines if this structure is empty (TRUE) or not (FALSE)
		/// </summary>
		public bool IsEmpty
		{
			get { return isEmpty; }
		}

		public GameDataWrapper GameData
		{
			get { return gameData; }
			set { gameData = value; }
		}

		public void GameDataUpdated()
		{
			// The first update after creation or Reset sets both dates to the same moment; later
			// updates move only the last access time.
			if (IsEmpty)
			{
				isEmpty = false;
				createdDate = lastAccessedDate = DateTime.Now;
			}
			else
			{
				lastAccessedDate = DateTime.Now;
			}
		}

		public void Reset()
		{
			// Only the flag changes; the dates and game data stay until the next GameDataUpdated.
			isEmpty = true;
		}

		public DateTime LastAccess
		{
			get { return lastAccessedDate; }
		}

		private int slotNumber;
		private DateTime createdDate;
		private DateTime lastAccessedDate;
		private bool isEmpty;
		private GameDataWrapper gameData;
	}
}
