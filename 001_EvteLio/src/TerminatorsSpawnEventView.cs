/*
 * Shows a spawn event. It refreshes tile state and clears the confirmation selection. For a random
 * spawn, it also shows a displacement notification and pans the overview camera to the first
 * spawned unit. Each unit is then teleported in by its own coroutine, and spawnedCounter holds
 * back the deploy voice over and the finished message until all have landed.
 */
using Game.Model;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using EvteLio.SpaceHulk.GUI;

public class TerminatorsSpawnEventView : EventView {

    private int spawnedCounter;

    public override void HandleEvent(IAction action, IResultEvent e) {
        TerminatorsSpawnEvent terminatorSpawnEvent = e as TerminatorsSpawnEvent;

        EventManager.Instance.StartCoroutine(Process(terminatorSpawnEvent));
	}

    private IEnumerator Process(TerminatorsSpawnEvent evt) {
        GameManager.Instance.UpdateTileStateObjects();
        ViewManager.Instance.DeselectConfirmation();

        if (evt.RandomSpawn) {
            yield return new WaitForSeconds(0.2f);
            IngameGUIManager.Instance.ShowNotification(Localizer.GetText("GAME_TEXT_TERMINATORSSPAWN_RANDOM"), Localizer.GetText("GAME_TEXT_TERMINATORSSPAWN_INACCURACYDISPLACED"), true);
            yield return new WaitForSeconds(0.2f);

            // The pan uses the first spawned unit's tile, so a random spawn needs at least one
            // entry in SpawnUnits.
            GarroTix.NetworkedCombatSystem.SHTileModel tile = evt.SpawnUnits[0].SafeTile;
            Vector3 pos = GameManager.Instance.Grid.GetTile(tile.Id).GetObjectPosition();
            CameraManager.Instance.OverviewCamera.PanTo(pos, false);
        }

        // Set before any coroutine starts, and each SpawnUnit decrements it once. With an empty
        // list the wait loop below is skipped immediately.
        spawnedCounter = evt.SpawnUnits.Count;
        
        foreach (SHUnit unit in evt.SpawnUnits) {
            EventManager.Instance.StartCoroutine(this.SpawnUnit(unit, evt.Instant));
        }
        while (spawnedCounter > 0) {
            yield return 1;
        }

        VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.Deploy);
        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
    }

    private IEnumerator SpawnUnit(SHUnit unit, bool instant) {
        GarroTix.NetworkedCombatSystem.GridTile gridTile = GameManager.Instance.Grid.GetTile(unit.SafeTileId);
        Vector3 pos = gridTile.GetObjectPosition();

        // An instant spawn skips the delay. Otherwise each unit waits a random 0.7 to 2.7 s, which
        // staggers the teleports. The unit is placed on its tile 0.7 s after the teleporter effect
        // starts.
        float time = instant ? 0 : Random.value*2 + 0.7f;
        yield return new WaitForSeconds(time);
        EffectsManager.Instance.ActivateTeleporterFX(pos);
        yield return new WaitForSeconds(0.7f);
        UnitManager um = UnitManager.GetInstance(unit);
        gridTile.PoseObject(um.gameObject);
        um.UpdateUnit();
        spawnedCounter--;
    }
}
