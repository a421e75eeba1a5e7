/*
 * Cheat action that creates a unit of the given type, places it on a tile and sets its direction,
 * owned by the current turn's player. Blips are created with a capacity, while every other type is
 * added for the Faction2 player.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;

namespace Game.Model.Actions
{
	/// <summary>
	/// Implements cheat - place some unit to the specific location
	/// </summary>
	[Serializable()]
	public class CheatPlaceUnitAction : BaseAction, IAction
	{
		public CheatPlaceUnitAction(UnitSHID shid, UnitDirections dir, int capacity, SHTileModel tile)
			: base(Combat.TurnController.GetCurrentPlayer().Id)
		{
			this.tileId = tile.Id;
			this.SHID = shid;
			this.Direction = dir;
			this.Capacity = capacity;
		}

		protected CheatPlaceUnitAction(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public UnitSHID SHID { get; private set; }
		public UnitDirections Direction { get; private set; }
		public int Capacity { get; private set; }
		public SHTileModel Tile { get { return SHModel.Instance.GetTile(this.tileId); } }


		private int tileId = -1;

		public override void Execute()
		{
			SHUnit unit = null;

			if (SHID == UnitSHID.Blip)
			{
				// A zero Capacity is replaced by Combat.Random.Next(1, 4), and the drawn value is
				// stored back in Capacity.
				if (Capacity == 0)
					Capacity = Combat.Random.Next(1, 4);

				unit = SHModel.Instance.AddBlipUnit(Capacity);
			}
			else
			{
				Player player = Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2);
				unit = SHModel.Instance.AddGameUnit(player, SHID, null);
			}

			SHTileModel tile = Tile;
			tile.PoseUnit(unit);

			// UnitDirections.None means no direction was chosen, so a random one is assigned.
			if (Direction == UnitDirections.None)
			{
				unit.Direction = GameUnit.RandomDirection;
			}
			else
			{
				unit.Direction = Direction;
			}
			
            // An OK event is registered once the unit is placed.
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }
	}
}
