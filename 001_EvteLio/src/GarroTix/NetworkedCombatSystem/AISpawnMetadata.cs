using System.Xml;
using EvteLio.MissionControlSystem;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Meta of a Genestealer entry point as the editor writes it (GSSpawnpoint.ToMetaXml). Its
	/// entry entity joins the mission's Level entity, where the lurk place finds it by path.
	/// </summary>
	public class AISpawnMetadata : BaseTileMetadata
	{
		public GSEntryEntity SpawnEntity { get; private set; }

		public override void FromXml(XmlElement element)
		{
			base.FromXml(element);
			SpawnEntity = new GSEntryEntity(element.GetAttribute("ID"));
			SpawnEntity.FromXml(element);
			MissionControlManager.Instance.Level.AddChild(SpawnEntity);
		}
	}
}
