/*
 * Starts a single-mode game of the scene named in SceneName: Load stores the level name, builds
 * the combat model and then starts play.
 */
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

public class SceneOnClick : MonoBehaviour
{
    public string SceneName;

    public void Load()
    {
        GameStartData.LevelName = SceneName;

        GameStartData.SetSingleMode();

        InitSHModel();

        GameManager.PlayGame();
    }

    private void InitSHModel()
    {
        // Load sets LevelName before calling this, as both Init calls read it. A P2P start uses
        // Normal difficulty and the hotseat slot; any other type uses the chosen difficulty and
        // slot -1.
        Combat.Model = new SHModel();
        // Multiplayer
        if (GameStartData.StartGameType == GameType.P2P)
        {
            SHModel.Instance.Init(GameStartData.LevelName, GameStartData.StartGameType, GameDifficulty.Normal, SelectHotseatSlotScreen.SlotNum);
        }
        else
        {
            SHModel.Instance.Init(GameStartData.LevelName, GameStartData.StartGameType, GameStartData.GameDifficulty, -1);
        }
    }
}
