/*
 * Runs the main menu screen. Button clicks are routed by sender name to the campaign, hotseat,
 * librarium, options, shop, chapter and quit flows; most of these hide the other screens and call
 * GUIScreenManager.CreateNewState before showing the next screen. A static Instance points at the
 * live menu from OnEnable until OnDestroy. Showing the menu handles DLC purchases, starts the menu
 * music and decides whether the chapter button shows its image. When the transition in finishes,
 * notification reading starts.
 */
using Game.Model;
using UnityEngine;


namespace EvteLio.SpaceHulk.GUI
{
	public class MainMenuScreen : GUIScreen
	{		
		[SerializeField]
		private CampaignScreen campaignScreen;
		[SerializeField]
		private GUIScreen multiplayerScreen;
		[SerializeField]
		private GUIScreen lobbyScreen;
		[SerializeField]
		private GUIScreen hotseatScreen;
		[SerializeField]
		private GUIScreen librariumScreen;
		[SerializeField]
		private GUIScreen optionsScreen;
		[SerializeField]
		private ChapterScreen chapterScreen;
		public MenuButton hotseatButton;
		[SerializeField]
		private MenuButton chapterButton;
		public SimplyNotification QuitGameNotification;
		public GameObject CampaignButton;
		public SetUpControllers SetUpMultipleControllers;
		public static MainMenuScreen Instance { get; private set; }

		protected override void OnAwake()
		{
		}

		private void Start()
		{
			// Global game setup runs first, then the hotseat and chapter screens are hidden so the
			// menu opens without them.
			GameController.InitGlobal();
			Cursor.visible = true;
			hotseatScreen.Hide();
			chapterScreen.Hide();
		}
		private void OnEnable()
		{
			Instance = this;
		}

		private void startLoadHotSeat()
		{
			transform.FindChild("LeftPanel").gameObject.SetActive(false);
		}

		private void endLoadHotSeat()
		{
			transform.FindChild("LeftPanel").gameObject.SetActive(true);
			this.hotseatScreen.Show();
			this.hotseatScreen.SendMessage("SetMode", GameType.P2P);
		}

		public override void Show()
		{
			base.Show();

			bool doScreenOutro = true;
			if (this.hotseatScreen.State == ScreenStates.In || this.hotseatScreen.State == ScreenStates.TransitioningIn)
			{
				doScreenOutro = false;
			}

            Game.Model.DLC.DLCSystem.Instance.HandleOuterDLCPurchase();

			MusicHandler.Instance.PlayMusic(MainMenuController.Instance.MainMenuMusic, true);

			// On the first Show, the icon is moved into ButtonImage and Icon is cleared. Later
			// calls find ButtonImage already set and skip this, so the swap happens once.
			if (chapterButton.ButtonImage == null)
			{
				chapterButton.ButtonImage = chapterButton.Icon;
				chapterButton.Icon = null;
			}
			// The button image shows only while the Space Wolves chapter is locked.
			chapterButton.ShowButtonImage = !ChapterScreen.SpaceWolvesChapterUnlocked();
		}

		public void GoToChapterMenu(bool onlyDialog)
		{
			hotseatScreen.Hide();
			GUIScreenManager.Instance.CreateNewState();

			chapterScreen.ShowSingleDialog(onlyDialog);
		}
		
		private void OnButtonClicked(MonoBehaviour sender)
		{
			if (sender.name == "CampaignButton")
			{
				GameStartData.SetSingleMode();
				chapterScreen.Hide();
				hotseatScreen.Hide();
				GUIScreenManager.Instance.CreateNewState();
				Hide();
				campaignScreen.MPModeType = CampaignScreen.MPMode.None;
				campaignScreen.Show();
				campaignScreen.GoToSelectMission();
			}
			else if (sender.name == "HotseatButton")
			{					
				// The hotseat flow continues in HotseatButtonSelected, which runs as the
				// controller check's callback.
				this.SetUpMultipleControllers.CheckControllers(new SetUpControllers.OnEndCheck(this.HotseatButtonSelected));
			}
			else if (sender.name == "LibrariumButton")
			{				
				hotseatScreen.Hide();
				chapterScreen.Hide();
				GUIScreenManager.Instance.CreateNewState();
				Hide();
				librariumScreen.Show();
			}
			else if (sender.name == "OptionsButton")
			{				
				hotseatScreen.Hide();
				chapterScreen.Hide();
				GUIScreenManager.Instance.CreateNewState();
				Hide();
				optionsScreen.Show();
			}
			else if (sender.name == "ShopButton")
			{
				hotseatScreen.Hide();
				chapterScreen.Hide();
                Game.Model.DLC.DLCSystem.Instance.CallDLCOverlay();
            }
			else if (sender.name == "ChapterButton")
			{
                if (ChapterScreen.SpaceWolvesChapterUnlocked())
                {
                    GoToChapterMenu(false);
                }
                else
				{
					// While the chapter is locked, the button opens the store overlay for the
					// campaign's DLC. A DlcId of 0 logs an error and opens nothing.
					CampaignData campaign = MissionController.Instance.GetCampaign("FangsOfFenris");
					if (campaign.DlcId == 0)
					{
						Debug.LogError("Steam DLC id is not specified for campaign: " + campaign.CampaignId);
						return;
					}
					Game.Model.DLC.DLCSystem.Instance.CallDLCOverlay(campaign.DlcId);
				}
			}
			else if (sender.name == "QuitGameButton")
			{
				QuitGameNotification.ShowContinueCancel(Localizer.GetText("MENU_TEXT_GAMEQUIT"), delegate()
				{
					Application.Quit();
				},
				delegate()
				{
					// Cancelling moves the UI selection to the campaign button.
					UICamera.selectedObject = this.CampaignButton;
				}
				);
			}
		}

		protected override void OnTransitionInFinishHandler()
		{
			base.OnTransitionInFinishHandler();
			NotificationManager.Instance.StartReading();
		}

		protected void OnDestroy()
		{
			// Clearing Instance stops callers from reaching a destroyed menu through it.
			Instance = null;
		}

		private void HotseatButtonSelected()
		{
			chapterScreen.Hide();
			GameStartData.SetHotseatMode();
			GUIScreenManager.Instance.CreateNewState();
			
			campaignScreen.MPModeType = CampaignScreen.MPMode.Hotseat;
			
			// Slot info is read in a coroutine. The start callback hides LeftPanel; the end
			// callback shows it again, then shows the hotseat screen and sends it SetMode with
			// GameType.P2P.
			StartCoroutine(SaveGameController.Instance.ReadSlotsInfo(() => startLoadHotSeat() , () => endLoadHotSeat()));
		}
	}
}
