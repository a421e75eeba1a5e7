using System.Collections.Generic;
using System.Linq;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Play = GarroTix.NetworkedCombatSystem.Combat;

namespace Game.Tests.Battle
{
    /// <summary>
    /// The combat tests' level "SwordOfHalcyon/Mission 3": a 16x8 room, tile id = x * 8 + y, x growing East and
    /// y North. A wall runs between y 5 and 6 for x 4-7; a closed door stands on 27 (3,3). Tiles
    /// 0-23 (x 0-2) deploy facing East, y 0-1 of x 3-15 facing North.
    /// </summary>
    public static class Board
    {
        public const string Level = "SwordOfHalcyon/Mission 3";

        /// <summary>Starts the level as a two-player game (both sides played by hand) and deploys the named marines.</summary>
        public static SHModel Start(UnitChapter chapter, params (string uid, int tile)[] marines)
        {
            GameSetup.InitGlobal();
            SystemSettings.Instance.Chapter = chapter;
            SHModel model = GameSetup.StartMission(Level, GameType.P2P);
            SystemSettings.Instance.Chapter = UnitChapter.BloodAngels;
            foreach ((string uid, int tile) in marines)
            {
                Do(new PlaceUnitAction(model.GetUnitByUniqueId(uid), model.GetTile(tile), false));
            }
            Do(new PlaceUnitAction(true));
            return model;
        }

        public static SHModel Start(params (string uid, int tile)[] marines)
        {
            return Start(UnitChapter.BloodAngels, marines);
        }

        public static List<IResultEvent> Do(IAction action)
        {
            Play.ActionResolver.PerformAction(action);
            return new List<IResultEvent>(Play.ActionResolver.ResultEvents);
        }

        /// <summary>Puts an alien on a tile with the game's cheat action.</summary>
        public static SHUnit Alien(int tile, UnitDirections direction, UnitSHID shid = UnitSHID.Genestealer)
        {
            Do(new CheatPlaceUnitAction(shid, direction, 0, SHModel.Instance.GetTile(tile)));
            return SHModel.Instance.GetTile(tile).Unit;
        }

        public static SHUnit Unit(string uid)
        {
            return SHModel.Instance.GetUnitByUniqueId(uid);
        }

        public static void EndTurn()
        {
            Do(new NextTurnAction());
        }

        public static T Event<T>(IEnumerable<IResultEvent> events) where T : class, IResultEvent
        {
            return events.OfType<T>().FirstOrDefault();
        }
    }
}
