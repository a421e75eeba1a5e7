/*
 * Changes which squad the deployment phase places. Execute finds the current PlaceUnitsPhase and
 * looks the squad up among the model's active squads by id. On success it sets the squad on the
 * phase and registers a SquadChangedEvent.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Switches the squad being deployed.
    /// </summary>
    [Serializable]
    public class SelectDeploySquadAction : BaseAction
    {
        protected int squadId;

        protected SelectDeploySquadAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public SelectDeploySquadAction(int squadId)
            : base(Combat.TurnController.GetCurrentPlayer().Id)
        {
            this.squadId = squadId;
        }

        public override void Execute()
        {
            PlaceUnitsPhase phase = SHModel.Instance.GetPhase<PlaceUnitsPhase>();
            Squad squad;
            // Outside deployment (GetPhase gives null) or with an id not among ActiveSquads, the
            // action is illegal and the phase keeps its squad.
            if (phase == null || !SHModel.Instance.ActiveSquads.TryGetValue(squadId, out squad))
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            phase.Squad = squad;
            Combat.ActionResolver.RegisterResultEvent(new SquadChangedEvent(squadId));
        }
    }
}
