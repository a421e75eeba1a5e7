/*
 * Action that ends the turn: its sender is the player current at construction, and Execute calls
 * TurnController.EndTurn before registering an ActionOKEvent, so the event comes after the turn
 * change.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    [Serializable]
    public class NextTurnAction : BaseAction
    {
        protected NextTurnAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public NextTurnAction() : base(Combat.TurnController.GetCurrentPlayer().Id)
        {
        }

        public override void Execute()
        {
            Combat.TurnController.EndTurn();
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }
    }
}
