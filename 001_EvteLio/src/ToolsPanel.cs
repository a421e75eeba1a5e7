/*
 * The in-game toolbar. It routes button clicks by name to camera, undo, options, battle log and
 * end-turn actions, and ignores clicks outside the user-input state. UpdateGUI refreshes button
 * visibility and state. LateUpdate runs the turn timer and performs NextTurnAction when it reaches
 * zero; ContinueTimer and SuspendTimer switch timerRunning, and EndTurn clears it. Gamepad
 * navigation goes through a helper that Awake builds over six tool buttons.
 */
using Game.Model;
using EvteLio.SpaceHulk.GUI;
using EvteLio.SpaceHulk.GamePad;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using UnityEngine;

public class ToolsPanel : Panel, IGamePadPanel
{
	public Button optionsButton;
	
	public Button strategicViewButton;
	
	public Button undoButton;

	public Button helpButton;

	public AudioClip timerTicker;
	
	public LargeButton endTurnButton;
	
	[SerializeField]
	private Button rotateLeft;
	
	[SerializeField]
	private Button rotateRight;
	
	[SerializeField]
	private IngameMenu optionsPanel;
	
	[SerializeField]
	private UILabel timerLabel;
	
	[SerializeField]
	private UISprite pauseSprite;

	[SerializeField]
    	private Button revealNumbersButton;

	[SerializeField]
    	private Transform buttonContainer;
	
	public GoBack Back;

    private IngameGUIManager ingameGUI;
   	/// <summary>
   	/// Timer value at the last tick sound; the huge start value means the first frame under 11
   	/// always ticks.
   	/// </summary>
   	private float lastTimerTick = 100000000000f;
    private GamePadPanelButtonsHelper gamePadPanel;
    /// <summary>
    /// Array order, filled in Awake, is the order handed to the gamepad helper.
    /// </summary>
    private Button[] toolButtons = new Button[6];

    private bool timerRunning;
    
   	private void onButtonClicked(MonoBehaviour sender)
	{
        if (StateManager.State != GameStates.UserInput)
        {
            return;
        }

        if (sender.name == "EndTurnButton")
        {
            // Cause the previously performed click might have switched the camera
            // out of the strategic view, and it needs a tiny frame of a break
            if (Button.skipNextEvent)
            {
                return;
            }

            // With confirmation enabled, EndTurn is passed as the notification's continue
            // callback.
            if (SystemSettings.Instance.EndTurnConfirmation)
            {
                IngameGUIManager.Instance.ShowNotificationContinueCancel(Localizer.GetText("GAME_BUTTON_ENDTURN"), EndTurn, null);
            }
            else
            {
                EndTurn();
            }
        }
        else if (sender.name == "OptionsButton")
		{
            // Clears Back.FocusOnBack, when set, before opening the options panel.
            if (Back.FocusOnBack != null)
            {
                Back.FocusOnBack.Clear();
            }
			optionsPanel.gameObject.SetActive(true);
		}
        else if (sender.name == "StrategicViewButton")
        {
            IngameGUIManager.Instance.ToggleShowHotKeys(false);

            // Toggles between the strategic and overview cameras.
            if (CameraManager.Instance.GetActiveCameraType() == CameraType.STRATEGIC)
            {
                CameraManager.Instance.SetActiveCamera(CameraType.OVERVIEW);
            }
            else
            {
                CameraManager.Instance.SetActiveCamera(CameraType.STRATEGIC);
            }

        }
        else if (sender.name == "TurnLeft")
        {
            CameraManager.Instance.RotateCamera(true);
        }
        else if (sender.name == "TurnRight")
        {
            CameraManager.Instance.RotateCamera(false);
        }
        else if (sender.name == "UndoButton")
        {
            // Undo runs only when an undo state exists.
            if (GameController.Instance.UndoState != null)
            {
                GameController.Instance.UndoAction();
            }
        } else if (sender.name == "ToogleBattleLog")
        {
            if (BattleLogPanel.Instance != null)
            {
                BattleLogPanel.Instance.gameObject.SetActive(!BattleLogPanel.Instance.gameObject.activeSelf);
                // MustActivate mirrors the battle log's new visibility.
                BattleLogPanel.Instance.MustActivate = BattleLogPanel.Instance.gameObject.activeSelf;
            }
        }
    }

    private void OnButtonPressed(ForwardEvent.SenderParameters parameters)
    {
        // Pressing clears GUIFromWorldspaceHidden and releasing sets it again.
        IngameGUIManager.Instance.GUIFromWorldspaceHidden = false;
    }

    private void OnButtonReleased(ForwardEvent.SenderParameters parameters)
    {
        IngameGUIManager.Instance.GUIFromWorldspaceHidden = true;
    }

    
    private void EndTurn()
    {
        // Leaves strategic view before ending the turn, and stops the timer so LateUpdate does not
        // also end it.
        if (CameraManager.Instance.GetActiveCameraType() == CameraType.STRATEGIC)
        {
            CameraManager.Instance.SetActiveCamera(CameraType.OVERVIEW);
        }
        timerRunning = false;
        ActionManager.Instance.PerformAction(new GarroTix.NetworkedCombatSystem.GameActions.NextTurnAction());
    }
    public void UpdateGUI()
    {
        // The end-turn button shows only in the overview camera during the game phase.
        if (CameraManager.Instance.GetActiveCameraType() == CameraType.OVERVIEW)
        {
            IngameGUIManager.SetActive(endTurnButton.gameObject, SHModel.Instance.IsPhase<GamePhase>());
        }
        else
        {
            IngameGUIManager.SetActive(endTurnButton.gameObject, false);
        }
        
        // Selection highlights are cleared on every refresh.
        this.undoButton.Selected = false;
        this.optionsButton.Selected = false;
        this.strategicViewButton.Selected = false;
        this.rotateLeft.Selected = false;
        this.rotateRight.Selected = false;
        this.helpButton.Selected = false;
        // French uses Semicolon for the strategic view hotkey, every other language M.
        if (SystemSettings.Instance.PreferredLanguage != "FR")
        {
            this.strategicViewButton.HotkeyCombo.Key = KeyCode.M;
        }
        else
        {
            this.strategicViewButton.HotkeyCombo.Key = KeyCode.Semicolon;
        }
        
        // Both branches set the same positions; only the reveal-numbers button differs, shown in
        // P2P games when Faction2 is the current player.
        if (SHModel.Instance.CurrentGameType == GameType.P2P && SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction2)
        {
            IngameGUIManager.SetActive(revealNumbersButton.gameObject, true);
            endTurnButton.gameObject.transform.localPosition = new Vector3(-324.4f, 161.5f, 0f);
            buttonContainer.localPosition = new Vector3(-271.8f, 116.0f, 0f);
        } 
        else
        {
            IngameGUIManager.SetActive(revealNumbersButton.gameObject, false);
            buttonContainer.localPosition = new Vector3(-271.8f, 116.0f, 0f);
            endTurnButton.gameObject.transform.localPosition = new Vector3(-324.4f, 161.5f, 0f);
        }

        endTurnButton.Active = StateManager.State == GameStates.UserInput;

        // In consolidation combat the undo button is hidden, and the undo state and help button
        // updates below are skipped.
        if (Combat.CombatType == CombatTypes.Consolidation)
        {
            undoButton.Visible = false;

            return;
        }

        // Undo is hidden during unit placement.
        if (!SHModel.Instance.IsPhase<PlaceUnitsPhase>())
        {
            undoButton.Visible = true;
        }
        else
        {
            undoButton.Visible = false;
        }
        
        //  Update undo button status
        if (GameController.Instance.UndoState != null)
        {
            undoButton.Inactive = false;
        }
        else 
        {
            undoButton.Inactive = true;
        }

        // Help is inactive when there are no help texts.
        helpButton.Inactive = !IngameGUIManager.Instance.HasHelpTexts();
    }

    public void SetStrategicState(bool enable)
    {
        rotateLeft.Inactive = !enable;
        rotateRight.Inactive = !enable;
    }

    public void ContinueTimer()
    {
        // The tick marker resets only when the model's timer equals the full terminator turn time
        // from the settings.
        if (SHModel.Instance.TurnTimer == SystemSettings.Instance.TerminatorTurnTime)
        {
            lastTimerTick = 100000000000f;
        }

        timerRunning = true;
    }

    public void SuspendTimer()
    {
        timerRunning = false;
    }

    void OnDisable()
    {
        if (IngameGUIManager.Instance != null)
        {
            IngameGUIManager.Instance.ToggleShowHotKeys(false);
        }
    }

    void LateUpdate()
    {
        // The timer counts and shows only when enabled and Faction1 is the current player;
        // otherwise the label and the pause sprite are hidden.
        if (SHModel.Instance.TimerEnabled && SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction1)
        {
            timerLabel.enabled = true;
            if (timerRunning)
            {
                SHModel.Instance.TurnTimer -= Time.deltaTime;
                pauseSprite.enabled = false;
                // Ticks at most once per second below 11; after a tick at 12.0, the next comes
                // when the timer falls below 11, and then below 10.
                if (SHModel.Instance.TurnTimer < 11 && lastTimerTick - SHModel.Instance.TurnTimer > 1f)
                {
                    lastTimerTick = SHModel.Instance.TurnTimer;
                    AudioHandler.Instance.PlayAudio(timerTicker);
                }
            }
            else
            {
                pauseSprite.enabled = true;
            }

            if (SHModel.Instance.TurnTimer <= 0)
            {
                // Expiry is acted on only in user-input state; otherwise the label keeps its old
                // text and the check repeats next frame.
                if (StateManager.State != GameStates.UserInput)
                {
                    return;
                }
                Debugger.Log(Debugger.Channel.Gameplay, "Times up");
                timerLabel.text = Localizer.GetText("GAME_TEXT_TOOLSPANEL_TIMER") + "\n" + EvteLio.Helpers.StringUtil.TimeToString(0f);
                // Stops the countdown; TurnTimer itself is not reset here.
                timerRunning = false;
                if (CameraManager.Instance.GetActiveCameraType() == CameraType.STRATEGIC)
                {
                    CameraManager.Instance.SetActiveCamera(CameraType.OVERVIEW);
                }
                ActionManager.Instance.PerformAction(new GarroTix.NetworkedCombatSystem.GameActions.NextTurnAction());
            }
            else
            {
                timerLabel.text = Localizer.GetText("GAME_TEXT_TOOLSPANEL_TIMER") + "\n" + EvteLio.Helpers.StringUtil.TimeToString(SHModel.Instance.TurnTimer);
            }
        }
        else
        {
            pauseSprite.enabled = false;
            timerLabel.enabled = false;
        }
    }

    void Awake()
    {
        toolButtons[0] = strategicViewButton;
        toolButtons[1] = rotateLeft;
        toolButtons[2] = rotateRight;
        toolButtons[3] = undoButton;
        toolButtons[4] = optionsButton;
        toolButtons[5] = helpButton;
        gamePadPanel = new GamePadPanelButtonsHelper(toolButtons, null);
    }

    void OnHelpButtonDown(MonoBehaviour sender)
    {
        IngameGUIManager.Instance.ToggleShowHotKeys(true);
    }

    void OnHelpButtonUp(MonoBehaviour sender)
    {
        IngameGUIManager.Instance.ToggleShowHotKeys(false);
    }

    #region IGamePadPanel implementation

    public bool LeftButton()
    {
        return gamePadPanel.LeftButton();
    }

    public bool RightButton()
    {
        return gamePadPanel.RightButton();
    }

    public bool ActivatePressedButton()
    {
        return gamePadPanel.ActivatePressedButton();
    }

    #endregion

    /// <summary>
    /// Handles no message and always returns false.
    /// </summary>
    public bool OnHandle(GUIMessages message)
    {
        Debugger.LW("ToolsPanel OnHandle");
        return false;
    }
}
