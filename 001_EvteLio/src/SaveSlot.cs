/*
 * Holds the header of one save slot and converts it to bytes and back. The header is a
 * hyphen-joined text of slot id, mission key, localized mission name, game type, next-mission
 * flag, difficulty and save time, stored as UTF-16 after a four-byte length prefix at the start of
 * the stream. Parsing reads the mission key from the front and the other fields from the end, so
 * the localized name in between may contain hyphens but the mission key may not.
 */
using Game.Model;
using System.Text;
using System;
using System.IO;
using GarroTix.Core;
using EvteLio.SpaceHulk;
using GarroTix.NetworkedCombatSystem.Model;

public class SaveSlot
{
    GameType gameType;
    bool nextMission;
    int slotId = -1;
    string missionKey = string.Empty;
    string missionNameKey = string.Empty;
    DateTime timestamp = DateTime.Now;
    GameDifficulty gameDifficulty = GameDifficulty.None;

    /// <summary>
    /// The date is taken from the end: the number of hyphen pieces in the current culture's date
    /// text decides how many trailing pieces are rejoined, and the three pieces before them are
    /// game type, next-mission flag and difficulty. If the date text has no hyphen, the last piece
    /// is the date and difficulty is the one before it. This works only when saving and loading use
    /// date formats that split the same way.
    /// </summary>
    SaveSlot(string[] split)
    {
        this.slotId = DataHelper.ParseInt(split[0]);

        //retrieve missionKey
        this.missionKey = split[1];
        //retrieve missionNameKey
        MissionData mission = MissionController.Instance.GetMission(missionKey);
        // A key no longer in the catalogue still loads, with a placeholder name key.
        this.missionNameKey = mission != null ? mission.NameKey : "MENU_TEXT_CAMPAIGN_MISSION_MISSING";

        int dateParts = DateTime.Now.ToString().Split('-').Length;
        int dateStart = split.Length - dateParts;
        timestamp = Convert.ToDateTime(string.Join("-", split, dateStart, dateParts));

        gameType = (GameType)Enum.Parse(typeof(GameType), split[dateStart - 3]);
        nextMission = bool.Parse(split[dateStart - 2]);

        gameDifficulty = (GameDifficulty)Enum.Parse(typeof(GameDifficulty), split[dateStart - 1]);
    }

    /// <summary>
    /// In-game save header; NextMission false makes LoadGame restore the serialized model.
    /// </summary>
    public SaveSlot(int slotId, MissionData mission, GameType gameType, GameDifficulty gameDifficulty)
    {
        this.slotId = slotId;
        this.missionKey = mission.MissionKey;
        this.missionNameKey = mission.NameKey;
        this.gameType = gameType;
        this.gameDifficulty = gameDifficulty;

        this.nextMission = false;
    }

    /// <summary>
    /// Mission-start header, always Single; NextMission true makes LoadGame begin the mission
    /// fresh.
    /// </summary>
    public SaveSlot(int slotId, MissionData mission, GameDifficulty gameDifficulty)
    {
        this.slotId = slotId;
        this.missionKey = mission.MissionKey;
        this.missionNameKey = mission.NameKey;
        this.gameType = GameType.Single;
        this.gameDifficulty = gameDifficulty;
        this.nextMission = true;

    }
    public string MissionKey { get { return missionKey; } }
    public GameType GameType { get { return gameType; } }
    public GameDifficulty GameDifficulty { get { return gameDifficulty; } }
    public string LocalizedMissionName { get { return Localizer.GetText(missionNameKey); } }
    public int SlotId { get { return slotId; } }
    public DateTime Timestamp { get { return timestamp; } }
    public bool NextMission { get { return nextMission; } }

    /// <summary>
    /// Empties the stream and writes from offset 0, the position LoadFromFile seeks to. The time
    /// written is the current time, not the timestamp field.
    /// </summary>
    public void SaveToFile(int slotId, MemoryStream TemporalSaveMission)
    {
        TemporalSaveMission.SetLength(0);
        string txt = string.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}", this.slotId, missionKey, this.LocalizedMissionName, gameType.ToString(), nextMission.ToString(), gameDifficulty.ToString(), DateTime.Now);
        byte[] bytes = Encoding.Unicode.GetBytes(txt);

        TemporalSaveMission.Seek(0, SeekOrigin.Begin);
        TemporalSaveMission.SetLength(0);

        // Length in bytes of the UTF-16 text, as a four-byte integer in the platform's byte order.
        TemporalSaveMission.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
        TemporalSaveMission.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Malformed data throws out of the parsing or the SaveSlot constructor; ReadSlotsInfo catches
    /// that and skips the slot.
    /// </summary>
    public static SaveSlot LoadFromFile(MemoryStream TemporalSaveMission)
    {
        string txt;
        byte[] bytes = new byte[4];
        int lenght = -1;

        TemporalSaveMission.Seek(0, SeekOrigin.Begin);
        TemporalSaveMission.Read(bytes, 0, 4);
        lenght = BitConverter.ToInt32(bytes, 0);

        bytes = new byte[lenght];
        TemporalSaveMission.Read(bytes, 0, lenght);
        txt = Encoding.Unicode.GetString(bytes);
        
        string[] split = txt.Split('-');

        SaveSlot saveSlot = new SaveSlot(split);
        return saveSlot;
    }
}
