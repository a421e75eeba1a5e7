using EvteLio.MissionControlSystem;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.Tests.Scripting
{
    /// <summary>
    /// Starts a mission and reads or writes the mission control entities by path.
    /// </summary>
    public static class ScriptedMission
    {
        public static SHModel Start(string level = "MessengerOfPurgatory/Mission 3", GameType gameType = GameType.P2P)
        {
            return GameSetup.StartMission(level, gameType);
        }

        /// <summary>
        /// Places the first squad on tiles 56, 57 and the second on 61, 62, 63, then confirms the deploy.
        /// </summary>
        public static void DeployAll(SHModel model)
        {
            int[] tiles = { 56, 57, 61, 62, 63 };
            int i = 0;
            foreach (SHUnit unit in model.GetAliveGameUnits(UnitFaction.Faction1))
            {
                Combat.ActionResolver.PerformAction(new PlaceUnitAction(unit, model.GetTile(tiles[i++]), false));
            }
            Combat.ActionResolver.PerformAction(new PlaceUnitAction(true));
        }

        public static IEntityValue Entity(string path)
        {
            return (IEntityValue)MissionControlManager.Instance.GetEntity(path);
        }

        public static float Value(string path)
        {
            return Entity(path).Value;
        }
    }
}
