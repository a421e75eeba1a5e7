using System.Xml;
using GarroTix.Core;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Meta of a door tile as the editor writes it (DoorComp.ToMetaXml); ID names the door's
	/// mission entity and becomes the door's ClientID.
	/// </summary>
	public class LODoorMetadata : LevelObjectSpawnMetadata
	{
		private bool open;
		private bool jammed;
		private bool destroyed;
		private bool sealedDoor;
		private bool attackBySM;
		private bool attackByTyranid;

		public string ID { get; set; }

		public override void FromXml(XmlElement element)
		{
			base.FromXml(element);
			ID = XmlHelper.GetAttribute(element, "ID", string.Empty);
			open = XmlHelper.GetAttribute(element, "open", false);
			jammed = XmlHelper.GetAttribute(element, "jammed", false);
			destroyed = XmlHelper.GetAttribute(element, "destroyed", false);
			sealedDoor = XmlHelper.GetAttribute(element, "sealed", false);
			attackBySM = XmlHelper.GetAttribute(element, "attackBySM", true);
			attackByTyranid = XmlHelper.GetAttribute(element, "attackByTyranid", true);
		}

		public override LevelObject CreateLevelObject()
		{
			SHDoor door = new SHDoor(open, false, sealedDoor, jammed, attackBySM, attackByTyranid);
			door.ClientID = ID;
			if (destroyed)
			{
				door.Destroy(null, null);
			}
			return door;
		}
	}
}
