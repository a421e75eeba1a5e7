/*
 * Loads the campaign and mission catalogue once from an XML resource and keeps the unlock state
 * for both, keyed by campaign key and mission key. The lazily created MissionController singleton
 * parses each campaign element into a CampaignData with a sequential id and adds its mission
 * elements. It then seeds the unlock tables from each item's default flag, so LoadCampaigns must
 * run before InitDefaultUnlocks, which reads the filled catalogue. MissionData objects reach back
 * through MissionController.Instance for their campaign and unlock state. Lookups by key scan
 * campaigns in id order, and unlock or banner changes are written through the save game system.
 */
using Game.Model;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using GarroTix.Core;

public class MissionController
{
    /// <summary>
    /// Read-only and not set in this class, so it keeps false; editor and debug builds therefore
    /// treat every found campaign as unlocked in IsCampaignUnlocked.
    /// </summary>
    readonly bool enableLocksInDebugMode;
    
    /// <summary>
    /// Key of the most recent mission found by GetMission; every successful lookup overwrites it,
    /// including those made through IsUnlocked and GetNextMission.
    /// </summary>
    public string lastMission;
    static MissionController instance;
    /// <summary>
    /// Created on first access; the constructor loads all data, so the first call pays for the XML
    /// parsing.
    /// </summary>
    public static MissionController Instance { get { return instance ?? (instance = new MissionController()); } }

    /// <summary>
    /// Keyed by the position of the campaign element in the XML, starting at 0, so iteration
    /// follows file order.
    /// </summary>
    readonly SortedDictionary<int, CampaignData> campaigns = new SortedDictionary<int, CampaignData>();
    public SortedDictionary<int, CampaignData> Campaigns { get { return campaigns; } }

    /// <summary>
    /// Maps a mission key to its unlocked flag. It is filled for every loaded mission at
    /// construction, which lets IsUnlocked and GetLastUnlockedMission index it without a
    /// missing-key check. A key shared by two missions keeps the default of the one seeded last.
    /// </summary>
    readonly Dictionary<string, bool> unlocks = new Dictionary<string, bool>();
    public Dictionary<string, bool> Unlocks { get { return unlocks; } }

    readonly Dictionary<string, bool> campaignUnlocks = new Dictionary<string, bool>();
    public Dictionary<string, bool> CampaignUnlocks { get { return campaignUnlocks; } }

    private MissionController()
    {
        unlocks.Clear();
        LoadCampaigns();
        InitDefaultUnlocks();
            
    }

    private CampaignData AddCampaign(int id, XmlNode node)
    {
        CampaignData campaign = CampaignData.CreateFromXml(id, node);
        campaigns[id] = campaign;

        return campaign;
    }

    private void LoadCampaigns()
    {
        // A missing resource logs an error and leaves the catalogue empty, so every later lookup
        // returns null or false.
        var ta = (TextAsset)Resources.Load("Data/Levels/Campaigns");
        if (ta == null)
        {
            Debug.LogError("Campaigns XML not found: Data/Levels/Campaigns.xml");
            return;
        }

        var xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(ta.text);

        // Ids come from this counter, not from the XML, so reordering campaign elements changes
        // their ids.
        int campaignId = 0;
        var campaignNode = xmlDocument.DocumentElement.SelectNodes("./campaign");
        foreach (XmlNode node in campaignNode)
        {
            var campaign = AddCampaign(campaignId++, node);

            // A campaign without a missions element is kept with no missions.
            XmlNode missionsNode = node.SelectSingleNode("./missions");
            if (missionsNode == null)
                continue;

            XmlNodeList missionNode = missionsNode.SelectNodes("./mission");
            foreach (XmlNode node_ in missionNode)
            {
                campaign.AddMission(node_);
            }
        }
    }

    private void InitDefaultUnlocks()
    {
        foreach (var campaign in campaigns.Values)
        {
            campaignUnlocks[campaign.CampaignKey] = campaign.DefaultUnlocked;

            foreach (var mission in campaign.Missions.Values)
            {
                unlocks[mission.MissionKey] = mission.DefaultUnlocked;
            }
        }
    }

    /// <summary>
    /// Linear scan across all campaigns that returns the first mission whose key matches, or null,
    /// and records a hit in lastMission.
    /// </summary>
    public MissionData GetMission(string missionKey)
    {
        foreach (CampaignData campaign in campaigns.Values)
        {
            foreach (MissionData mission in campaign.Missions.Values)
            {
                if (mission.MissionKey == missionKey)
                {
                    lastMission = mission.MissionKey;
                    return mission;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the mission whose id is one above the given one in the same campaign, or null at the
    /// campaign's end. missionKey must name a loaded mission, because GetMission returns null for
    /// any other key.
    /// </summary>
    public MissionData GetNextMission(string missionKey)
    {
        MissionData mission = GetMission(missionKey);

        CampaignData campaign = mission.Campaign;
        if (campaign.Missions.ContainsKey(mission.MissionId + 1))
        {
            return campaign.Missions[mission.MissionId + 1];
        }
        return null;
    }

    /// <summary>
    /// Walks ids from Count-1 down to 0 and returns the highest unlocked one, so it relies on the
    /// campaign's missions having ids 0 to Count-1. With five missions of which 0, 1 and 2 are
    /// unlocked, i goes 4, 3, 2 and mission 2 is returned; the result is null if none is unlocked.
    /// </summary>
    public MissionData GetLastUnlockedMission(CampaignData campaign)
    {
        for (int i = campaign.Missions.Count-1; i >= 0; --i )
        {
            var mission = campaign.Missions[i];
            if (unlocks[mission.MissionKey])
            {
                return mission;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Saves straight away, so each unlock costs a full save.
    /// </summary>
    public void UnlockMission(MissionData mission)
    {
        unlocks[mission.MissionKey] = true;
        GarroTix.SaveGameSystem.SaveGameSystem.Instance.Save();
    }

    /// <summary>
    /// The save flag lets a caller unlock several campaigns and write once at the end.
    /// </summary>
    public void UnlockCampaign(string campaignKey, bool save)
    {
        campaignUnlocks[campaignKey] = true;
        if (save)
        {
            GarroTix.SaveGameSystem.SaveGameSystem.Instance.Save();
        }
    }

    /// <summary>
    /// Advances the banner configuration stored in the player profile as an underscore-separated
    /// string: field 0 is kept, and the seventh field holds the progress state. Returns true only
    /// when the mission's state is higher than the stored one and the new value was saved.
    /// </summary>
    public bool UnlockCampaignBanner(MissionData mission)
    {
        var splittend = PlayerProfile.Instance.CampaignBannerConfig.Split('_');
        int uniqueAvatarConfig = 0;
        // A non-numeric first field leaves 0, so the rebuilt string then starts with 0.
        int.TryParse(splittend[0], out uniqueAvatarConfig);

        int currentState = 0;
        // A string with fewer than seven fields counts as state 0, so any known mission will
        // overwrite it.
        if (splittend.Length >= 7)
        {
            int.TryParse(splittend[6], out currentState);
        }

        string newOption = string.Empty;
        int state = 0;
        // Each known mission maps to a fixed five-number suffix and a state number that rises by
        // one per mission, from 1 to 15.
        switch (mission.MissionKey)
        {
            
            case "SinOfDamnation/Intro 1":
                newOption = uniqueAvatarConfig + "_1_0_0_0_0";  
                state = 1;
                break;
            case "SinOfDamnation/Intro 2":          
                newOption = uniqueAvatarConfig + "_1_0_1_0_0";   
                state = 2;
                break;
            case "SinOfDamnation/Intro 3":
                newOption = uniqueAvatarConfig + "_1_1_1_0_0";  
                state = 3;
                break;
            case "SinOfDamnation/Mission 1": 
                newOption = uniqueAvatarConfig + "_1_1_1_1_0"; 
                state = 4;
                break;
            case "SinOfDamnation/Mission 2":
                newOption = uniqueAvatarConfig + "_1_1_1_2_0";
                state = 5;
                break;
            case "SinOfDamnation/Mission 3":
                newOption = uniqueAvatarConfig + "_2_1_1_2_0";   
                state = 6;
                break;
            case "SinOfDamnation/Mission 4" :
                newOption = uniqueAvatarConfig + "_2_1_1_2_1";
                state = 7;
                break;
            case "SinOfDamnation/Mission 5":
                newOption = uniqueAvatarConfig + "_2_1_2_2_1";
                state = 8;
                break;
            case "SinOfDamnation/Mission 6":
                newOption = uniqueAvatarConfig + "_2_1_2_3_1";   
                state = 9;
                break;
            case "SinOfDamnation/Mission 7":           
                newOption = uniqueAvatarConfig + "_3_1_2_3_1";
                state = 10;
                break;
            case "SinOfDamnation/Mission 8":
                newOption = uniqueAvatarConfig + "_3_1_3_3_1";
                state = 11;
                break;
            case "SinOfDamnation/Mission 9":
                newOption = uniqueAvatarConfig + "_3_2_3_4_1";
                state = 12;
                break;
            case "SinOfDamnation/Mission 10":
                newOption = uniqueAvatarConfig + "_4_3_3_4_1";
                state = 13;
                break;
            case "SinOfDamnation/Mission 11":
                newOption = uniqueAvatarConfig + "_4_4_4_4_1";
                state = 14;
                break;
            case "SinOfDamnation/Mission 12":
                newOption = uniqueAvatarConfig + "_5_5_5_5_2";
                state = 15;
                break;
            // Keys outside this list log a warning and leave the config untouched.
            default:
                Debugger.LW( 
                    "Campaign banner - unknown mission " + mission.MissionKey);
                return false;
        }

        // Only a higher state is written, so replaying an earlier mission never rolls progress
        // back. Example: stored '7_1_1_1_0_0_3' after Intro 3; Mission 1 gives state 4, so the
        // config becomes '7_1_1_1_1_0_4'; replaying Intro 2 (state 2) afterwards changes nothing.
        if (state > currentState)
        {
            PlayerProfile.Instance.CampaignBannerConfig = newOption + "_" + state;

            GarroTix.SaveGameSystem.SaveGameSystem.Instance.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Collects missions flagged Multiplayer from the campaigns that pass
    /// IsMultiplayerCampaignUnlockedDownloaded, in campaign id order.
    /// </summary>
    public List<MissionData> GetMultiplayerMissions()
    {
        var mps = new List<MissionData>();

        foreach (var c in campaigns.Values)
        {
            if (!IsMultiplayerCampaignUnlockedDownloaded(c))
                continue;

            foreach (var m in c.Missions.Values)
            {
                if (m.Multiplayer)
                {
                    mps.Add(m);
                }
            }
        }
        return mps;
    }

    public bool IsMultiplayerCampaignUnlockedDownloaded(string campaignKey)
    {
        var camp = GetCampaign(campaignKey);
        if (camp == null)
            return false;

        return IsMultiplayerCampaignUnlockedDownloaded(camp);
    }

    /// <summary>
    /// All three checks must pass: the campaign's Multiplayer flag, its unlock state and its
    /// download state.
    /// </summary>
    public bool IsMultiplayerCampaignUnlockedDownloaded(CampaignData campaign)
    {
        if (!campaign.Multiplayer)
            return false;

        if (!IsCampaignUnlocked(campaign.CampaignKey))
            return false;

        if (!IsCampaignDownloaded(campaign.CampaignKey))
            return false;

        return true;
    }

    /// <summary>
    /// A squadCount of 0 or 1 keeps every multiplayer mission; above 1, only missions whose
    /// CoopSquads equals it exactly. With squadCount 3, a mission with CoopSquads 2 is skipped.
    /// </summary>
    public List<string> GetMultiplayerMissionKeys(int squadCount)
    {
        var mps = GetMultiplayerMissions();
        var keys = new List<string>();

        foreach (MissionData mission in mps)
        {
            if (squadCount > 1)
            {
                if (mission.CoopSquads != squadCount)
                    continue;
            }

            keys.Add(mission.MissionKey);
        }

        return keys;
    }

    /// <summary>
    /// True only when the campaign with key HarbingerOfTorment exists and passes the multiplayer
    /// checks.
    /// </summary>
    public bool HasMultiplayerSquads3()
    {
        return IsMultiplayerCampaignUnlockedDownloaded("HarbingerOfTorment");
    }

    /// <summary>
    /// Unknown keys give false; a found key also updates lastMission through GetMission.
    /// </summary>
    public bool IsUnlocked(string missionKey)
    {
        MissionData mission = GetMission(missionKey);
        if (mission == null)
            return false;
        return mission.IsUnlocked();
    }

    /// <summary>
    /// An unknown campaign is false even in editor or debug builds, since the lookup comes before
    /// the debug shortcut.
    /// </summary>
    public bool IsCampaignUnlocked(string campaignKey)
    {
        var gpCtrl = GamepadController.Instance; // to force GamepadController Awake() procedure to be called

        CampaignData campaign = GetCampaign(campaignKey);
        if (campaign == null)
            return false;

        if (Application.isEditor || UnityEngine.Debug.isDebugBuild)
            if (!enableLocksInDebugMode)
                return true;

        return campaign.IsUnlocked();
    }

    public bool IsCampaignSceneAssetBundle( string campaignKey )
    {
        CampaignData campaign = GetCampaign( campaignKey );
        if( campaign == null )
            return false;
        return campaign.SceneAssetBundle;
    }

    /// <summary>
    /// Answers true for any key, so the download step of the multiplayer checks never filters out a
    /// campaign.
    /// </summary>
    public bool IsCampaignDownloaded(string campaignKey)
    {
        return true;
    }

    /// <summary>
    /// Returns the first campaign in id order with a matching key, or null.
    /// </summary>
    public CampaignData GetCampaign(string campaignKey)
    {
        foreach (var campaign in campaigns.Values)
        {
            if (campaign.CampaignKey == campaignKey)
            {
                return campaign;
            }
        }
        return null;
    }
}

/// <summary>
/// Description of one mission as read from XML, with links back to its campaign and unlock state
/// through the controller singleton.
/// </summary>
public class MissionData
{
    bool defaultUnlocked;
    bool multiplayer;
    int coopSquads;
    /// <summary>
    /// Position within its campaign, used by GetNextMission to find the following mission and by
    /// TextureKey.
    /// </summary>
    int missionId = -1;
    int campaignId = -1;
    string missionKey = string.Empty;
    string nameKey = string.Empty;
    string descriptionKey = string.Empty;

    public MissionData(int id, int campaignId, string key, string nameKey, string descriptionKey, bool defaultUnlocked, bool multiplayer, int coopSquads)
    {
        missionId = id;
        this.campaignId = campaignId;
        missionKey = key;
        this.nameKey = nameKey;
        this.descriptionKey = descriptionKey;
        this.defaultUnlocked = defaultUnlocked;
        this.multiplayer = multiplayer;
        this.coopSquads = coopSquads;
    }

    /// <summary>
    /// Attribute values are read with the GetAttribute extension and passed straight to the
    /// constructor.
    /// </summary>
    public static MissionData CreateFromXml(int id, int campaignId, XmlNode node)
    {
            
        var mission = new MissionData(
            id,
            campaignId,
            node.GetAttribute<string>("key"),
            node.GetAttribute<string>("nameKey"),
            node.GetAttribute<string>("descriptionKey"),
            node.GetAttribute<bool>("defaultUnlocked"),
            node.GetAttribute<bool>("multiplayer"),
            node.GetAttribute<int>("coopSquads"));

        return mission;
    }

    public int CampaignId { get { return campaignId; } }
    public int MissionId { get { return missionId; } }
    public string MissionKey { get { return missionKey; } }
    public string LocalizedName { get { return Localizer.GetText(nameKey); } }
    public string LocalizedDescription { get { return Localizer.GetText(descriptionKey); } }
    public string NameKey { get { return nameKey; } }
    public bool Multiplayer { get { return multiplayer; } }
    public int CoopSquads { get { return coopSquads; } }

    public bool DefaultUnlocked { get { return defaultUnlocked; } } // this mission is accesible when campaign is unlock

    /// <summary>
    /// Campaign texture key followed by the one-based mission number: mission id 0 appends 1, and
    /// id 4 appends 5.
    /// </summary>
    public string TextureKey { get { return Campaign.TextureKey + (missionId + 1); } } 
    /// <summary>
    /// Resolved on each access through the controller's campaign table; a campaignId not in that
    /// table makes the indexer throw KeyNotFoundException.
    /// </summary>
    public CampaignData Campaign { get { return MissionController.Instance.Campaigns[campaignId]; } }
    /// <summary>
    /// Reads the controller's unlock table on each call, so it reflects UnlockMission at once; a
    /// key missing from the table throws.
    /// </summary>
    public bool IsUnlocked() { return MissionController.Instance.Unlocks[MissionKey]; }
}
