using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using EvteLio.SpaceHulk.GUI;
using Player;
using UnityEngine;

namespace Game.Tests.InMission
{
    /// <summary>
    /// Starts a mission as the briefing's Continue does: the model from a shipped level, then the
    /// loading scene and the game scene through GameManager.PlayGame, until the player may act.
    /// </summary>
    public static class Mission
    {
        public static SHModel Play(string level, GameType gameType = GameType.Single)
        {
            SHModel model = GameSetup.StartMission(level, gameType);
            GameManager.PlayGame();
            Host.RunUntil(() => StateManager.State == GameStates.UserInput && LevelLoadingController.Instance == null && IngameGUIManager.Instance != null && IngameGUIManager.Instance.IsVisible, 600);
            return model;
        }

        /// <summary>
        /// Places every unit of each squad from the deploy panel on a free deploy tile (a click on
        /// the tile, a second to confirm), then confirms the squad.
        /// </summary>
        public static void Deploy()
        {
            while (SHModel.Instance.IsPhase<PlaceUnitsPhase>())
            {
                Squad squad = SHModel.Instance.GetPhase<PlaceUnitsPhase>().Squad;
                for (int i = 0; i < squad.Units.Count; i++)
                {
                    Click("Unit " + (i + 1));
                    GridTile tile = TilesInState("selectionExtra", "selectedDeploy")
                        .Find(t => SHModel.Instance.GetTile(t.GetId()).IsEmpty() && !squad.Units.Exists(u => u.TileToDeploy != null && u.TileToDeploy.Id == t.GetId()));
                    Click("tile_" + tile.GetId());
                    Click("tile_" + tile.GetId());
                }
                Click("ConfirmButton");
            }
            // The aliens then place their blips.
            Host.RunUntil(() => StateManager.State == GameStates.UserInput, 1500);
        }

        /// <summary>
        /// The board tiles that show the state in the group (the deploy or move highlight).
        /// </summary>
        public static System.Collections.Generic.List<GridTile> TilesInState(string group, string state)
        {
            System.Collections.Generic.List<GridTile> tiles = new System.Collections.Generic.List<GridTile>();
            for (int id = 0; GameManager.Instance.Grid.GetTile(id) != null; id++)
                if (GameManager.Instance.Grid.GetTile(id).GetState(group) == state)
                    tiles.Add(GameManager.Instance.Grid.GetTile(id));
            return tiles;
        }

        /// <summary>
        /// Puts an alien on a tile through the game's cheat console: the command, then the tile
        /// clicked and confirmed.
        /// </summary>
        public static SHUnit Alien(int tile, string facing)
        {
            Xunit.Assert.True(SHModel.Instance.ExecuteCommand("genestealer " + facing));
            Click("tile_" + tile);
            Click("tile_" + tile);
            return SHModel.Instance.GetTile(tile).Unit;
        }

        /// <summary>
        /// How many of the named sprites of a HUD panel are lit (action or command point pips).
        /// </summary>
        public static int Lit(Component panel, string sprite)
        {
            int lit = 0;
            for (int i = 0; panel.transform.Find(sprite + i) != null; i++)
                if (panel.transform.Find(sprite + i).GetComponent<UISprite>().enabled)
                    lit++;
            return lit;
        }

        /// <summary>
        /// End Turn and its Yes: the aliens' turn is played until the marines may act again (false if
        /// they may not within 3000 frames).
        /// </summary>
        public static bool EndTurn()
        {
            Click("EndTurnButton");
            Click("YesButton");
            return Host.RunUntil(() => StateManager.State == GameStates.UserInput && SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction1, 3000);
        }

        public static void Click(string name)
        {
            Xunit.Assert.True(Host.Click(name), "nothing to click named " + name);
            Settle();
        }

        /// <summary>
        /// Runs frames until the events of the last action have played, an action shot is over and
        /// input is back.
        /// </summary>
        public static void Settle()
        {
            Host.RunUntil(() => (EventManager.Instance == null || !EventManager.Instance.IsProcessing) && StateManager.State != GameStates.Processing
                && (CameraManager.Instance == null || CameraManager.Instance.GetActiveCameraType() != CameraType.ACTION), 600);
        }
    }
}
