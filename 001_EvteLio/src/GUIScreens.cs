/*
 * Identifies GUI screens and popups by explicit integer ids. The ids have gaps and are not in
 * declaration order.
 */
using UnityEngine;

/// <summary>
/// Defines available GUI screens.
/// </summary>
/// 
public enum GUIScreens
{
    None = 0,
    MainMenu = 1,
    GameHUD = 2,
    CreditsMenu = 3,
    OptionsMenu = 4,
    /// <summary>
    /// Ids 5 and 6 are unused; the numbering skips from 4 to 7.
    /// </summary>
    ExitMenu = 7,
    ExpiredMenu = 8,
    PiratedMenu = 9,
    StolenMenu = 10,
    InstructionsMenu = 11,
    AchievementsMenu = 12,
    DeveloperMenu = 13,
    HighscoreMenu = 14,
    EditorMenu = 16,
    ContainerEditorMenu = 18,
    DeathMenu = 19,
    QuestionMenu = 20,
    DemoOverMenu = 21,
    GameLoadMenu = 22,
    TitleMenu = 23,
    EndScreen = 25,
	SquadSelectMenu = 29,
	SaveSlotMenu = 30,
	CustomizeSquadMenu = 31,
	Pass2PlayMenu = 32,
	MultiplayerMenu = 39,
	ShopMenu = 43,
	/// <summary>
	/// From here the ids are out of numeric order, e.g. ArmorEditPopup is 35 while ShopMenu above
	/// it is 43.
	/// </summary>
	ArmorEditPopup = 35,
	GrenadeEditPopup = 36,
	SkillsEditPopup = 37,
	/// <summary>
	/// DeleteUnitConfirmPopup has 54, the second-highest id; TestMissionDescription has 55, the
	/// highest.
	/// </summary>
	DeleteUnitConfirmPopup = 54,
	ConnectionPopup = 41,
	MapUnlockPopup = 42,
	MPConfirmPopup = 46,
	EnterFriendPopup = 48,
	CreateAccountPopup = 49,
	LoginPopup = 50,
	LanguageSelectionMenu = 51,
  DeleteSlotConfirmPopup = 52,
  InformationPopup = 53,
  TutorialPopup = 44,
  HelpMenu = 45,
  MPInvitationPopup = 47,
  TestMissionDescription = 55
}
