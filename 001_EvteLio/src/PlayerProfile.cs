public class PlayerProfile {
    string personalBannerUnlocks = string.Empty;
    string personalBannerConfig = string.Empty;
    string campaignBannerConfig = string.Empty;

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
