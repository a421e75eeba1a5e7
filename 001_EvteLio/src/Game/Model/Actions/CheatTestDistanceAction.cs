/*
 * Cheat action that stores a tile id and, when executed, makes that tile the model's
 * CurrentTestTile. It then reports success; the tile is resolved from its id only at execution
 * time.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;
using Game.Model.Actions;

namespace Game.Model.Actions
{
	/// <summary>
	/// Implements testing distance from nearest units
	/// </summary>
	[Serializable()]
	public class CheatTestDistanceAction : BaseAction, IAction
	{
		public CheatTestDistanceAction(SHTileModel tile)
			: base(Combat.TurnController.GetCurrentPlayer().Id)
		{
			this.tileId = tile.Id;
		}

		protected CheatTestDistanceAction(SerializationInfo info, StreamingContext context) : base(info, context) { }
		
		public SHTileModel Tile { get { return SHModel.Instance.GetTile(this.tileId); } }


		private int tileId = -1;

		public override void Execute()
		{
			SHModel.Instance.CurrentTestTile = this.Tile;

			Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }
	}
}
