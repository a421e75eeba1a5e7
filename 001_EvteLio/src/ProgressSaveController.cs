using System.Collections.Generic;
using System.Xml;
using GarroTix.SaveGameSystem;

/// <summary>
/// The game data of a user save slot: which campaigns and missions are unlocked and the banner
/// settings of the player profile. SaveGameSystem stores the text Save returns inside the slot's
/// GameData element and hands that element back to Load.
/// </summary>
public class ProgressSaveController : ISaveGameController
{
	public void Init(int maxSlotNums)
	{
	}

	/// <summary>
	/// A new slot starts from the default unlocks, so it stores no progress.
	/// </summary>
	public string New()
	{
		return string.Empty;
	}

	public string Save()
	{
		XmlDocument doc = new XmlDocument();
		XmlElement progress = doc.CreateElement("Progress");
		doc.AppendChild(progress);

		AppendText(progress, "Missions", UnlockedKeys(MissionController.Instance.Unlocks));
		AppendText(progress, "Campaigns", UnlockedKeys(MissionController.Instance.CampaignUnlocks));
		AppendText(progress, "PersonalBannerUnlocks", PlayerProfile.Instance.PersonalBannerUnlocks);
		AppendText(progress, "PersonalBannerConfig", PlayerProfile.Instance.PersonalBannerConfig);
		AppendText(progress, "CampaignBannerConfig", PlayerProfile.Instance.CampaignBannerConfig);

		return progress.OuterXml;
	}

	/// <summary>
	/// gameData is the whole GameData element of the slot; an empty slot holds no Progress element and
	/// leaves the defaults in place.
	/// </summary>
	public void Load(string gameData)
	{
		if (string.IsNullOrEmpty(gameData))
			return;

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(gameData);
		XmlNode progress = doc.DocumentElement.SelectSingleNode("Progress");
		if (progress == null)
			return;

		Unlock(MissionController.Instance.Unlocks, progress["Missions"]);
		Unlock(MissionController.Instance.CampaignUnlocks, progress["Campaigns"]);
		PlayerProfile.Instance.PersonalBannerUnlocks = progress["PersonalBannerUnlocks"].InnerText;
		PlayerProfile.Instance.PersonalBannerConfig = progress["PersonalBannerConfig"].InnerText;
		PlayerProfile.Instance.CampaignBannerConfig = progress["CampaignBannerConfig"].InnerText;
	}

	/// <summary>
	/// SaveGameSystem clears the slot itself; no progress is kept here per slot.
	/// </summary>
	public void Delete(int slotNum)
	{
	}

	private static string UnlockedKeys(Dictionary<string, bool> unlocks)
	{
		List<string> keys = new List<string>();
		foreach (KeyValuePair<string, bool> unlock in unlocks)
		{
			if (unlock.Value)
				keys.Add(unlock.Key);
		}
		return string.Join(";", keys.ToArray());
	}

	private static void Unlock(Dictionary<string, bool> unlocks, XmlNode keys)
	{
		foreach (string key in keys.InnerText.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			unlocks[key] = true;
		}
	}

	private static void AppendText(XmlElement parent, string name, string text)
	{
		XmlElement element = parent.OwnerDocument.CreateElement(name);
		element.InnerText = text;
		parent.AppendChild(element);
	}
}
