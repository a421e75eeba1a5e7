/// <summary>
/// A lazily created singleton that holds three banner strings: the unlocks, empty by default, and
/// the personal and campaign banner configurations, which have fixed default strings. The
/// constructor is private, so Instance is the only way to get the object. It creates the object on
/// first read and returns that same object after that. Setters store values unchanged without
/// checking their format.
/// </summary>
public class PlayerProfile {
    string personalBannerUnlocks = string.Empty;
    string personalBannerConfig = "1_0-0-0_0-0_0-0-0_0-0_0-0_0-0-0_0-0-0_0-0-0";
    string campaignBannerConfig = "0_0_0_0_0_0_0";

    private PlayerProfile()
    {
    }

    static PlayerProfile instance = null;

    public static PlayerProfile Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new PlayerProfile();
            }
            return instance;
        }
    }

    public string PersonalBannerConfig
    {
        get
        {
            return personalBannerConfig;
        }
        set
        {
            personalBannerConfig = value;
        }
    }

    public string CampaignBannerConfig
    {
        get
        {
            return campaignBannerConfig;
        }
        set
        {
            campaignBannerConfig = value;
        }
    }

    public string PersonalBannerUnlocks
    {
        get
        {
            return personalBannerUnlocks;
        }
        set
        {
            personalBannerUnlocks = value;
        }
    }
}
