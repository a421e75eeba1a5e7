/*
 * Describes moving a unit to a tile by storing their ids and resolving both through Combat.Model
 * on each access; the sender is the unit's owner. Execute itself always registers an
 * ActionIllegalEvent, so running this action moves nothing.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    [Serializable]
    public class MoveAction : BaseAction
    {

        protected int unitId = -1;
        protected int tileId = -1;

        /// <summary>
        /// stopTileLabel and targetUnitId are marked NonSerialized, unlike the two ids above.
        /// </summary>
        [NonSerialized]
        protected string stopTileLabel = string.Empty;

        [NonSerialized]
        protected int targetUnitId = -1;

        protected MoveAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public MoveAction(GameUnit unit, TileModel tile, string stopTileLabel)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            tileId = tile.Id;
            StopTileLabel = stopTileLabel;
        }

        public override GameUnit Unit
        {
            get { return Combat.Model.GetUnit(unitId); }
        }

        public TileModel Tile
        {
            get { return Combat.Model.Grid.GetTile(tileId); }
        }

        public int TileId
        {
            get { return tileId; }
        }

        

        public GameUnit TargetUnit
        {
            get
            {
                // -1 means no target has been set.
                if (targetUnitId == -1)
                {
                    return null;
                }

                return GameModel.Instance.GetUnit(targetUnitId);
            }
            // Only the id is kept, so assigning null throws NullReferenceException here.
            set { targetUnitId = value.Id; }
        }

        public string StopTileLabel
        {
            get { return stopTileLabel; }
            set { stopTileLabel = value; }
        }

        /// <summary>
        /// Shorthand for a move with an empty stop label.
        /// </summary>
        public MoveAction(GameUnit unit, TileModel tile)
            : this(unit, tile, string.Empty)
        {
        }

        public override void Execute()
        {
            Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
        }
    }
}
