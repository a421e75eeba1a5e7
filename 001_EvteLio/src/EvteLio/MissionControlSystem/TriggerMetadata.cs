using GarroTix.NetworkedCombatSystem;

namespace EvteLio.MissionControlSystem
{
	/// <summary>
	/// Meta element placed on a tile by a trigger marker; Tile is the tile that holds it.
	/// </summary>
	public class TriggerMetadata : BaseTileMetadata
	{
		public SHTileModel Tile
		{
			get { return Owner as SHTileModel; }
		}
	}
}
