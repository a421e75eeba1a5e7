/*
 * Holds the Android achievement ID strings, both as an array indexed by number and as named
 * constants. Each of the 31 constants equals exactly one array entry from 1 to 31, none shared, so
 * code can look an ID up by index or refer to it by name.
 */
using System;

public class TrophiesAndroid
{
	/// <summary>
	/// Index 0 holds an empty entry so each ID's index matches its number: AchievementIDs[1] ends
	/// in 01 and AchievementIDs[31] ends in 31, 32 entries in all.
	/// </summary>
	public static string[] AchievementIDs = new string[]{
		String.Empty,
		"YOUR_ACHIEVEMENT_ID_01",
		"YOUR_ACHIEVEMENT_ID_02",
		"YOUR_ACHIEVEMENT_ID_03",
		"YOUR_ACHIEVEMENT_ID_04",
		"YOUR_ACHIEVEMENT_ID_05",
		"YOUR_ACHIEVEMENT_ID_06",
		"YOUR_ACHIEVEMENT_ID_07",
		"YOUR_ACHIEVEMENT_ID_08",
		"YOUR_ACHIEVEMENT_ID_09",
		"YOUR_ACHIEVEMENT_ID_10",
		"YOUR_ACHIEVEMENT_ID_11",
		"YOUR_ACHIEVEMENT_ID_12",
		"YOUR_ACHIEVEMENT_ID_13",
		"YOUR_ACHIEVEMENT_ID_14",
		"YOUR_ACHIEVEMENT_ID_15",
		"YOUR_ACHIEVEMENT_ID_16",
		"YOUR_ACHIEVEMENT_ID_17",
		"YOUR_ACHIEVEMENT_ID_18",
		"YOUR_ACHIEVEMENT_ID_19",
		"YOUR_ACHIEVEMENT_ID_20",
		"YOUR_ACHIEVEMENT_ID_21",
		"YOUR_ACHIEVEMENT_ID_22",
		"YOUR_ACHIEVEMENT_ID_23",
		"YOUR_ACHIEVEMENT_ID_24",
		"YOUR_ACHIEVEMENT_ID_25",
		"YOUR_ACHIEVEMENT_ID_26",
		"YOUR_ACHIEVEMENT_ID_27",
		"YOUR_ACHIEVEMENT_ID_28",
		"YOUR_ACHIEVEMENT_ID_29",
		"YOUR_ACHIEVEMENT_ID_30",
		"YOUR_ACHIEVEMENT_ID_31"
	};

	/// <summary>
	/// The constants are listed out of numeric order; changing one ID means changing the matching
	/// array entry as well, because the two are kept separately.
	/// </summary>
	public const string achievement_sword_of_retribution = "YOUR_ACHIEVEMENT_ID_03";
	public const string achievement_stand_together_or_fall_alone = "YOUR_ACHIEVEMENT_ID_23";
	/// <summary>
	/// Same value as AchievementIDs[31], the last entry.
	/// </summary>
	public const string achievement_savior_of_mankind = "YOUR_ACHIEVEMENT_ID_31";
	public const string achievement_victory_is_nothing_more_than_survival = "YOUR_ACHIEVEMENT_ID_15";
	public const string achievement_silver_medal_for_the_emperor_and_saguinius = "YOUR_ACHIEVEMENT_ID_29";
	public const string achievement_power_of_the_warp = "YOUR_ACHIEVEMENT_ID_05";
	public const string achievement_pyroclast = "YOUR_ACHIEVEMENT_ID_02";
	public const string achievement_forged_in_battle = "YOUR_ACHIEVEMENT_ID_27";
	public const string achievement_the_emperor_protects = "YOUR_ACHIEVEMENT_ID_04";
	public const string achievement_sever_the_head_and_the_beast_will_die = "YOUR_ACHIEVEMENT_ID_25";
	public const string achievement_there_is_only_war = "YOUR_ACHIEVEMENT_ID_08";
	/// <summary>
	/// The bronze, silver and gold constants use consecutive IDs 28, 29 and 30.
	/// </summary>
	public const string achievement_bronze_medal_for_the_emperor_and_saguinius = "YOUR_ACHIEVEMENT_ID_28";
	public const string achievement_the_purging_flame = "YOUR_ACHIEVEMENT_ID_18";
	public const string achievement_slayer_of_monsters = "YOUR_ACHIEVEMENT_ID_06";
	public const string achievement_exemplar_of_the_codex_astartes = "YOUR_ACHIEVEMENT_ID_12";
	public const string achievement_honour_is_my_shield = "YOUR_ACHIEVEMENT_ID_22";
	public const string achievement_relic_bearer = "YOUR_ACHIEVEMENT_ID_21";
	public const string achievement_red_thirst = "YOUR_ACHIEVEMENT_ID_14";
	public const string achievement_grant_us_the_strength_to_prevail = "YOUR_ACHIEVEMENT_ID_09";
	public const string achievement_exterminator = "YOUR_ACHIEVEMENT_ID_16";
	public const string achievement_our_duty_is_done = "YOUR_ACHIEVEMENT_ID_19";
	public const string achievement_watch_the_claws = "YOUR_ACHIEVEMENT_ID_17";
	public const string achievement_gold_medal_for_the_emperor_and_saguinius = "YOUR_ACHIEVEMENT_ID_30";
	public const string achievement_light_in_the_darkness = "YOUR_ACHIEVEMENT_ID_26";
	/// <summary>
	/// Same value as AchievementIDs[1], the first non-empty entry.
	/// </summary>
	public const string achievement_storm_of_iron = "YOUR_ACHIEVEMENT_ID_01";
	public const string achievement_honor_your_wargear = "YOUR_ACHIEVEMENT_ID_13";
	public const string achievement_unbowed_and_unbroken = "YOUR_ACHIEVEMENT_ID_20";
	public const string achievement_breacher = "YOUR_ACHIEVEMENT_ID_11";
	public const string achievement_the_emperors_finest = "YOUR_ACHIEVEMENT_ID_10";
	public const string achievement_angel_of_death = "YOUR_ACHIEVEMENT_ID_07";
	/// <summary>
	/// Being const, these values are compiled into callers, whereas the array is a public static
	/// field that can be reassigned at run time.
	/// </summary>
	public const string achievement_stand_against_the_tide = "YOUR_ACHIEVEMENT_ID_24";
}
