/*
 * Manages save slots: it reads slot headers from the file save system, writes in-game and
 * mission-start saves, and starts play from a chosen slot. Awake sets the singleton and Start
 * creates ten cache streams and finds the RunFileSaveSystem, so both must run before
 * ReadSlotsInfo. That coroutine loads file slots 1 to 10, keeps each stream at index slot minus
 * one, and parses its header into the slots table, which GetAutoSave, GetSlots and LoadGame later
 * read. Slot 6 serves as the autosave, Single saves take ids 6 to 10, and P2P ids are offset by
 * hotseatSlotIdStart.
 */
using System.Collections.Generic;
using System;
using System.IO;
using PS3;
using EvteLio.SpaceHulk.Serialization;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using GarroTix.SaveGameSystem;

public class SaveGameController : MonoBehaviour
{
    #region Singleton Instance
    static SaveGameController instance;

    /// <summary>
    /// Logs when accessed before Awake has run and returns null in that case.
    /// </summary>
    public static SaveGameController Instance
    {
        get
        {
            if (instance == null)
            {
                UnityEngine.Debug.Log("ERROR");
            }
            return instance;
        }
    }


    void Awake()
    {
        instance = this;
    }


    void Start()
    {
        // One stream per file slot 1 to 10, at index slot minus one.
        temporalSavesMission = new MemoryStream[10];

        for (int i = 0; i < 10; ++i)
        {
            temporalSavesMission[i] = new MemoryStream();
        }
        saveSystem = GetComponent<RunFileSaveSystem>();
    }
    #endregion

    /// <summary>
    /// Offset between a hotseat button number and its slot id; GetP2PSlotId(3) gives 1000003 and
    /// GetP2PButtonId reverses it.
    /// </summary>
    static readonly int hotseatSlotIdStart = 1000000;

    SortedDictionary<int, SaveSlot> slots = new SortedDictionary<int, SaveSlot>();
    /// <summary>
    /// Raised by ReadSlotsInfo from existing saves and incremented by GetNewSlotId.
    /// </summary>
    int maxId = 1;

    MemoryStream[] temporalSavesMission;
    RunFileSaveSystem saveSystem;

    UIPanel loadingPanel;

    /// <summary>
    /// Coroutine that calls startLoad, shows the loading panel if one is found, then starts a load
    /// for each file slot and yields every frame until the save system is idle. Empty slots are
    /// skipped, and a header that fails to parse is logged and skipped, so a corrupt file hides
    /// only its own slot. At the end it hides the panel and calls endLoad.
    /// </summary>
    public System.Collections.IEnumerator ReadSlotsInfo(Action startLoad, Action endLoad)
    {
        int cid = CoroutineAnalyzer.RegisterCoroutineStart("SaveGameController::ReadSlotsInfo()");

        startLoad();

        if (loadingPanel == null)
        {
            GameObject LoadObject = GameObject.Find("LoadingPanelAndScripts");
            if (LoadObject != null)
            {
                loadingPanel = LoadObject.GetComponent<UIPanel>();
            }
        }
        if (loadingPanel != null)
        {
            loadingPanel.enabled = true;
        }

        // The table is rebuilt from scratch on every read.
        slots.Clear();

        for (int i = 1; i < 11; ++i)
        {
            SaveSlot newSlot = null;

            saveSystem.Load(i);
            while (saveSystem.IsBusy)
                yield return 0;

            if (saveSystem.Data == null)
                continue;

            // The loaded stream replaces the cached one. LoadGame later reads the model from index
            // SlotId minus one, so the header's slot id must match the file slot it came from.
            temporalSavesMission[i - 1] = saveSystem.Data;

            try
            {
                newSlot = SaveSlot.LoadFromFile(temporalSavesMission[i - 1]);
            }
            catch (Exception ex)
            {
                Debug.LogError("Error loading slot header from Slot: " + i + " ==> " + ex.Message + ex.StackTrace);
                continue;
            }

            // The header's own slot id is the key, so two files carrying the same id leave only
            // the one read later.
            slots[newSlot.SlotId] = newSlot;
            // New saves go on from the highest Single slot read, so a restart does not reuse one.
            maxId = Math.Max(maxId, newSlot.SlotId - 6);
        }

        if (loadingPanel != null)
        {
            loadingPanel.enabled = false;
        }

        endLoad();
    }

    public SaveSlot GetAutoSave()
    {
        UnityEngine.Debug.LogWarning("Is neccesary real load here ??");
        SaveSlot autoSaveSlot;
        // The autosave is looked up under slot id 6.
        if (slots.TryGetValue(6, out autoSaveSlot))
            return autoSaveSlot;
        return null;
    }

    /// <summary>
    /// Writes a mission-start header (Single, NextMission true) into savedata; it does not hand the
    /// stream to the save system.
    /// </summary>
    public void SaveMission( int slotId, MissionData mission, GameDifficulty gameDifficulty, MemoryStream savedata )
    {
    	SaveSlot ss = new SaveSlot( slotId, mission, gameDifficulty );
    	ss.SaveToFile( slotId, savedata );
        UnityEngine.Debug.Log("Should already stored in Temporary  TRUE");
    }

    /// <summary>
    /// A slotId of -1 asks for a new id. The id is checked against the current game type before
    /// anything is written, and an invalid one only logs an error and returns.
    /// </summary>
    public void SaveGame( int slotId )
    {
        MemoryStream savedata = new MemoryStream();

        string campaignName = string.Empty;
        string missionName = string.Empty;

        if (slotId == -1)
        {
            // A request of -1 takes the next counter id. In Single mode it is shifted by 6, so
            // with maxId 1 (no Single save read) the result is 2 + 6 = 8.
            slotId = GetNewSlotId();
            if (GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.CurrentGameType == GameType.Single)
            {
                slotId += 6;
            }
        }

        // P2P rejects 0 and anything above 5.
        if (GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.CurrentGameType == GameType.P2P)
        {
            if (slotId == 0 || slotId > 5)
            {
                UnityEngine.Debug.LogError("Wrong slot id for hotseat mode: " + slotId);
                return;
            }
        }

        // Single mode needs an id from 6 to 10, the file slots that are read back.
        if (GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.CurrentGameType == GameType.Single && (slotId < 6 || slotId > 10))
        {
            UnityEngine.Debug.LogError("Wrong slot id for Single mode: " + slotId);
            return;
        }

        // Ids at or above hotseatSlotIdStart are refused outside P2P mode.
        if (slotId >= SaveGameController.hotseatSlotIdStart
            && GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.CurrentGameType != GameType.P2P)
        {
            Debug.LogError("All the slot ids over " + hotseatSlotIdStart + " are reserved for HotSeat !");
            return;
        }

        if (slotId == 7)
        {
            Debug.LogError("TRY SAVE IN SLOT 7 !!! ");
        }

        // Outside a running game the stream and both names stay empty, yet the stream is still
        // passed to the save system.
        if (GarroTix.NetworkedCombatSystem.Combat.State == CombatState.Game)
        {
            MissionData mission = MissionController.Instance.GetMission(GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.LevelName);

            missionName = mission.LocalizedName;
            campaignName = mission.Campaign.LocalizedCampaignName;

            SaveSlot ss = new SaveSlot(
                slotId,
                mission,
                GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.CurrentGameType,
                GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.CurrentGameDifficulty
            );

            // The header is written first from the start of the stream, and the serialized model
            // follows it in the same stream.
            ss.SaveToFile(slotId, savedata);
            SHSerializer.SaveModelToFile(savedata);
        }

        saveSystem.Save(slotId, savedata, campaignName, missionName);
    }

    /// <summary>
    /// Pre-increment: with maxId 3 the next id is 4.
    /// </summary>
    private int GetNewSlotId()
    {
        return ++maxId;
    }

    /// <summary>
    /// Disposes every cached stream. A disposed stream is replaced only when ReadSlotsInfo loads
    /// data for that slot again.
    /// </summary>
    public void DisposeTemporalSavesMission()
    {
        foreach (MemoryStream mems in temporalSavesMission)
        {
            mems.Dispose();
        }
    }
    /// <summary>
    /// Must be called from the menu, before any model exists. A slot saved during play restores the
    /// serialized model from its cached stream, while a NextMission slot creates a fresh model and
    /// starts its mission in Single mode at the saved difficulty. A missing slot or a failed
    /// restore logs an error and returns without starting play.
    /// </summary>
    public void LoadGame(int slotId)
    {
        if (SHModel.Instance != null)
        {
            Debug.LogError("Cannot laod game when the model is already initialized ! Need to load game from the menu scene.");
            return;
        }

        SaveSlot targetSlot;

        if (!slots.TryGetValue(slotId, out targetSlot))
        {
            Debug.LogError("Cannot find a slot with id: " + slotId);
            return;
        }

        if (!targetSlot.NextMission)
        {
            try
            {
                    SHSerializer.LoadModelFromFile(temporalSavesMission[targetSlot.SlotId - 1]);
            }
            catch
            {
                Debug.LogError("Error loading ingame state ! Maybe the data is corrupted");
                return;
            }

            // Disposal happens only after a successful restore, so a failed load leaves the caches
            // usable.
            DisposeTemporalSavesMission();
            AISharedData.Instance.UpdateData();
            GameManager.PlayGame();
        }
        else
        {
            Combat.Model = new GarroTix.NetworkedCombatSystem.Model.SHModel();
            SHModel.Instance.Init(targetSlot.MissionKey, GameType.Single, targetSlot.GameDifficulty, -1);
            GameManager.PlayGame();
        }
    }

    public SaveSlot GetSlot(int id)
    {
        SaveSlot res;

        if (slots.TryGetValue(id, out res))
            return res;

        Debug.LogError("Cannot find a slot with id: " + id);
        return null;
    }

    /// <summary>
    /// Returns the slots of one game type; Single results are sorted newest first, and the rest
    /// stay in ascending slot id order from the sorted table.
    /// </summary>
    public List<SaveSlot> GetSlots(GameType gameType)
    {
        var list = new List<SaveSlot>();

        foreach (int slotId in slots.Keys)
        {
            SaveSlot slot = slots[slotId];
            if (slot.GameType == gameType)
                list.Add(slot);
        }

        if (gameType == GameType.Single)
            list.Sort(new SlotsDateComparer());

        return list;
    }

    /// <summary>
    /// Saves the current game into autosave slot 6, then writes user data.
    /// </summary>
    public void AutoSave()
    {
        SaveGame(6);
        GarroTix.SaveGameSystem.SaveGameSystem.Instance.SaveUserData();
    }

    /// <summary>
    /// Writes only a mission-start header to slot 6, so continuing later starts that mission fresh
    /// instead of restoring a game in progress.
    /// </summary>
    public void AutoSaveMission(MissionData mission)
    {
        MemoryStream memory = new MemoryStream();
        SaveMission(6, mission, GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.CurrentGameDifficulty, memory);
        saveSystem.Save(6, memory, mission.Campaign.LocalizedCampaignName, mission.LocalizedName);
    }

    /// <summary>
    /// Needs ReadSlotsInfo to have filled the table; without a slot 6 it does nothing.
    /// </summary>
    public void ContinueGame()
    {
        SaveSlot autosave = GetAutoSave();

        if (autosave == null)
            return;

        LoadGame(autosave.SlotId);
    }

    public bool CanContinue()
    {
        SaveSlot autosave = GetAutoSave();
        return autosave != null;
    }

    public void DeleteSlot(int slotId)
    {
        UnityEngine.Debug.LogError("Not implemented yet");
        string shortName = string.Empty;
        UnityEngine.Debug.LogWarning("Is neccesary real load here ??");
    }

    public static int GetP2PSlotId( int slotNum)
    {
        return slotNum + hotseatSlotIdStart;
    }

    public static int GetP2PButtonId( int slotId)
    {
        return slotId - hotseatSlotIdStart;
    }

    /// <summary>
    /// Orders by Timestamp descending, so the newest save comes first.
    /// </summary>
    class SlotsDateComparer : IComparer<SaveSlot>
    {
        public int Compare(SaveSlot x, SaveSlot y)
        {
            if (x.Timestamp > y.Timestamp)
                return -1;
            if (x.Timestamp < y.Timestamp)
                return 1;
            return 0;
        }
    }
}
