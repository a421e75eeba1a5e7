/*
 * Stores a unit id and a tile id. When executed, it looks the tile up in the model, hands it to
 * the unit's SetFreeShotTarget and reports success.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Sets (or clears, when picked again) the target of the unit's free shot.
    /// </summary>
    [Serializable]
    public class SelectFreeShotTargetAction : BaseAction
    {
        protected int unitId = -1;
        protected int tileId = -1;

        protected SelectFreeShotTargetAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public SelectFreeShotTargetAction(SHUnit unit, SHTileModel tile)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            tileId = tile.Id;
        }

        public override GameUnit Unit
        {
            get { return GameModel.Instance.GetUnit(unitId); }
        }

        public override void Execute()
        {
            SHUnit unit = Unit as SHUnit;
            // No legality test is made here. ActionOKEvent is registered after the call whatever
            // SetFreeShotTarget did, so this action never reports itself as illegal.
            unit.SetFreeShotTarget(SHModel.Instance.GetTile(tileId));
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }
    }
}
