/*
 * Holds one campaign's definition read from XML, its localized text, its unlock state and the
 * missions added to it. CreateFromXml builds the object from a node's attributes. AddMission then
 * parses each mission node and files it under a per-campaign id that counts up from 0. IsUnlocked
 * combines the XML default flag with the mission controller's unlock table.
 */
using Game.Model;
using System.Collections.Generic;
using System.Xml;
using EvteLio.MissionControlSystem;
using GarroTix.Core;

public class CampaignData
{
    private int campaignId = -1;
    private string campaignKey = string.Empty;
    private string campaignNameKey = string.Empty;
    private string campaignDescriptionKey = string.Empty;
    private string campaignTextureKey = string.Empty;
    private bool campaignMultiplayer;
    private bool defaultUnlocked;
    private bool defaultUnlockedMobile;
    private bool sceneAssetBundle;
    private int lastMissionId;
    private ulong dlcId;
    private string appStoreId = string.Empty;
    /// <summary>
    /// Missions are keyed by their id, and SortedDictionary keeps iteration in ascending id order,
    /// which matches the order AddMission was called in.
    /// </summary>
    private SortedDictionary<int, MissionData> missions = new SortedDictionary<int, MissionData>();
    
    public CampaignData(int id, string key, string nameKey, string descriptionKey, string textureKey, bool defaultUnlocked, bool defaultUnlockedMobile, bool multiplayer, ulong dlcId, string appStoreId, bool sceneAssetBundle)
    {
        this.campaignId = id;
        this.campaignKey = key;
        this.campaignNameKey = nameKey;
        this.campaignDescriptionKey = descriptionKey;
        this.campaignTextureKey = textureKey;
        this.defaultUnlocked = defaultUnlocked;
        this.defaultUnlockedMobile = defaultUnlockedMobile;
        this.campaignMultiplayer = multiplayer;
        this.dlcId = dlcId;
        this.appStoreId = appStoreId;
        this.sceneAssetBundle = sceneAssetBundle;
    }
    
    /// <summary>
    /// The key, nameKey, descriptionKey and textureKey attributes are read without a default.
    /// Absent flags become false, an absent dlcID becomes 0 and an absent appStoreID becomes an
    /// empty string.
    /// </summary>
    public static CampaignData CreateFromXml(int id, XmlNode node)
    {
        CampaignData campaignData = new CampaignData(
            id,
            XmlHelper.GetAttribute<string>(node, "key"),
            XmlHelper.GetAttribute<string>(node, "nameKey"),
            XmlHelper.GetAttribute<string>(node, "descriptionKey"),
            XmlHelper.GetAttribute<string>(node, "textureKey"),
            XmlHelper.GetAttribute<bool>(node, "defaultUnlocked", false),
            XmlHelper.GetAttribute<bool>(node, "defaultUnlockedMobile", false),
            XmlHelper.GetAttribute<bool>(node, "multiplayer", false),
            XmlHelper.GetAttribute<ulong>(node, "dlcID", 0ul),
            XmlHelper.GetAttribute<string>(node, "appStoreID", string.Empty),
            XmlHelper.GetAttribute<bool>(node, "sceneAssetBundle", false)
            );
        return campaignData;
    }
    
    public int CampaignId
    {
        get { return this.campaignId; }
    }
 
    public string CampaignKey
    {
        get { return this.campaignKey; }
    }

    /// <summary>
    /// The name and description are looked up through Localizer on every read rather than stored
    /// once.
    /// </summary>
    public string LocalizedCampaignName
    {
        get { return Localizer.GetText(this.campaignNameKey); }
    }

    public string LocalizedCampaignDescription
    {
        get { return Localizer.GetText(this.campaignDescriptionKey); }
    }

    public string TextureKey
    {
        get { return this.campaignTextureKey; }
    }

    public bool Multiplayer
    {
        get { return this.campaignMultiplayer; }
    }
    
    public bool DefaultUnlocked
    {
        get { return this.defaultUnlocked; }
    }

    public bool SceneAssetBundle
    {
        get { return false; }
    }
    
    /// <summary>
    /// The default flag short-circuits the lookup, so default-unlocked campaigns never touch
    /// MissionController.Instance.CampaignUnlocks.
    /// </summary>
    public bool IsUnlocked()
    {
        if (this.DefaultUnlocked)
        {
            return true;
        }
        return MissionController.Instance.CampaignUnlocks[CampaignKey];
    }

    public ulong DlcId
    {
        get { return this.dlcId; }
    }

    public string AppStoreId
    {
        get { return this.appStoreId; }
    }

    public SortedDictionary<int, MissionData> Missions
    {
        get { return this.missions; }
    }
    
    /// <summary>
    /// The post-increment hands out the current counter and then advances it. Three calls give
    /// missions 0, 1 and 2 in that order, and those ids are then used as dictionary keys.
    /// </summary>
    public void AddMission(XmlNode missionNode)
    {
        MissionData mission = MissionData.CreateFromXml(this.lastMissionId++, this.campaignId, missionNode);
        this.missions[mission.MissionId] = mission;
    }
}
