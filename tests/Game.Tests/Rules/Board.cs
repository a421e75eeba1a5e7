using System.Collections.Generic;
using System.Linq;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;

namespace Game.Tests.Rules
{
    /// <summary>
    /// Brings a shipped mission to the marines' first game turn the way two players at one screen
    /// do: the marines are deployed on the given tiles and confirmed, the aliens place their
    /// opening blips, and the turn passes back.
    /// MessengerOfPurgatory/Mission 1 is an 8x8 room, tile id = I * 8 + J; West is I - 1 and North is J + 1. The
    /// deploy zone is tiles 58-61 (I = 7) facing West; the door is on tile 27, passage along I.
    /// </summary>
    public static class Board
    {
        public static List<SHUnit> Marines(SHModel model)
        {
            return model.GetUnitsByPlayer(Combat.PlayerManager.Players[0]).Cast<SHUnit>().ToList();
        }

        public static void Perform(IAction action)
        {
            Combat.ActionResolver.PerformAction(action);
        }

        public static SHModel StartMarinesTurn(params int[] deployTiles)
        {
            SHModel model = GameSetup.StartMission("MessengerOfPurgatory/Mission 1", GameType.P2P);
            List<SHUnit> marines = Marines(model);
            for (int i = 0; i < deployTiles.Length; i++)
            {
                Perform(new PlaceUnitAction(marines[i], model.GetTile(deployTiles[i]), false));
            }
            Perform(new PlaceUnitAction(true));
            while (model.IsPhase<PlaceBlipsFromStackPhase>())
            {
                Perform(new PlaceUnitAction(null, (SHTileModel)model.GetAvailableLurkPlacesTiles()[0], false));
            }
            return model;
        }

        /// <summary>
        /// Ends the marines' turn and the aliens' (placing their blips first) until the marines
        /// play again.
        /// </summary>
        public static void PassTurn(SHModel model)
        {
            Perform(new NextTurnAction());
            while (model.IsPhase<PlaceBlipsFromStackPhase>())
            {
                Perform(new PlaceUnitAction(null, (SHTileModel)model.GetAvailableLurkPlacesTiles()[0], false));
            }
            Perform(new NextTurnAction());
        }
    }
}
