/*
 * Draws the selected squad of the current player: command point pips, the squad name with
 * prev/next arrows, up to five unit buttons, a reroll button and a unit panel for the turn
 * controller's current unit. ShowSquad is the central redraw; it first resolves the selected squad
 * through SetSelectedSquad, then forces the State to Active. The State setter toggles this panel,
 * the unit panel, the tools panel and the modal preventer collider together. The static Instance
 * is set in OnAwake and cleared in OnDestroy.
 */
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI {
	public class SquadPanel : Panel {
		public enum SquadPanelState {
			Hidden,
			Inactive,
			Active
		}

		public static SquadPanel Instance { get; private set; }

		/// <summary>
		/// Stays -1 until the first ShowSquad; NumberOfUnitsInSelectedSquad uses that value to
		/// trigger a first draw.
		/// </summary>
		int numberOfUnitsInSelectedSquad = -1;

		private SquadPanelState _state = SquadPanelState.Active;
		
		#region Private fields

		private UIPanel panel;
		private GamePadPanelButtonsHelper gamePadPanel;


		private int selectedSquadId;
		private Squad selectedSquad;

		#endregion

		public UISprite[] commandPointsSprites;
		public UISprite[] commandPointsFrames;
		public UILabel squadNameLabel;
		public UISprite squadNameLabelBack;
		public UnitButton[] unitButtons;
		public Button rerolButton;
		public GameObject BottomRight;

		[SerializeField] private PrevNextButtons prevNextButtons = null;
		[SerializeField] private BoxCollider modalPreventer = null;
		[SerializeField] private Transform buttonContainer = null;
		[SerializeField] private UnitPanel unitPanel = null;

		public UnitButton UnitButtonPOV;

		protected override void OnAwake() {
			Instance = this;
			// Gamepad navigation is built over the unit buttons plus the reroll button, so
			// rerolButton must be assigned before OnAwake runs.
			gamePadPanel = new GamePadPanelButtonsHelper(unitButtons, rerolButton.gameObject);
		}

		protected void OnDestroy() {
			Instance = null;
		}

		protected override void OnStart() {
			this.panel = this.GetComponent<UIPanel>();
			this.panel.enabled = true;
		}

		private void OnEnable() {
			if (this.BottomRight != null)
				this.BottomRight.SetActive(true);
		}
		

		/// <summary>
		/// Property to get the selected unit in the current squad
		/// </summary>
		/// <value>The selected unit.</value>
		private SHUnit selectedUnit {
			get {
				// The selection is not stored here; ShowSquad compares each squad unit to this by
				// reference.
				SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
				return unit;
			}
		}

		/// <summary>
		/// Redraw the Squad Panel.
		/// </summary>
		public void Redraw() {
			ShowSquad();
		}

		private void OnDisable() {
			if (this.BottomRight != null)
				this.BottomRight.SetActive(false);
		}

		/// <summary>
		/// Fill in the buttons and labels
		/// </summary>
		void ShowSquad() {
			// If no active squad exists, this logs and returns without touching selectedSquad, so
			// the code below keeps drawing whichever squad was last selected.
			this.SetSelectedSquad();
			this.unitPanel.gameObject.SetActive(true);
			squadNameLabelBack.enabled = true;
			this.State = SquadPanelState.Active;

			this.RedrawCommandPoints();

			List<SHUnit> units = selectedSquad.Units;

			// Counts every unit that is not dead, whether selected, conscious or unconscious.
			numberOfUnitsInSelectedSquad = 0;
			for (int i = 0; i < units.Count; i++) {
				SHUnit unit = units[i];

				unitButtons[i].Visible = true;
				unitButtons[i].Inactive = false;
				unitButtons[i].ToolTipText = unit.LocalizedName;
				// Dead units get the exit icon if they left the map, otherwise the dead icon, and
				// are greyed out with no action points.
				if (unit.IsDead()) {
					unitButtons[i].Selected = false;
					unitButtons[i].ShowActionpoints = false;
					if (unit.ExitedMap) {
						unitButtons[i].Icon = "ExitedIcon";
					} else {
						unitButtons[i].Icon = "DeadButton";
					}

					unitButtons[i].Inactive = true;
				} else if (unit == this.selectedUnit) {
					unitButtons[i].Inactive = false;
					unitButtons[i].Icon = unit.GetPlayerUnit().Icon;
					unitButtons[i].Selected = true;
					// A unit that skips its turn shows 0 AP instead of its personal AP.
					if (!unit.SkipTurn) {
						unitButtons[i].SetActionPoints(unit.PersonalAP);
					} else {
						unitButtons[i].SetActionPoints(0);
					}

					numberOfUnitsInSelectedSquad++;
				} else {
					numberOfUnitsInSelectedSquad++;
					unitButtons[i].Selected = false;
					unitButtons[i].Icon = unit.GetPlayerUnit().Icon;
					if (unit.Conscious) {
						unitButtons[i].ShowActionpoints = true;
						if (!unit.SkipTurn) {
							unitButtons[i].SetActionPoints(unit.PersonalAP);
						} else {
							unitButtons[i].SetActionPoints(0);
						}
					} else
						unitButtons[i].ShowActionpoints = false;
				}
				// A failure while setting one unit's indicators is logged and the loop moves on to
				// the next unit.
				try {
					if (!unit.IsDead()) {
						unitButtons[i].asyncIndicator.enabled = UnitManager.GetInstance(unit).AsyncEvent != null;
						unitButtons[i].carryObjectIndicator.enabled = unit.HasObject();
					} else {
						unitButtons[i].asyncIndicator.enabled = false;
						unitButtons[i].carryObjectIndicator.enabled = false;
					}
				} catch (System.Exception ex) {
					Debug.LogError("Exception updating squad panel: " + ex.Message + " " + ex.StackTrace);
				}
			}

			// Clear unused buttons
			for (int i = units.Count; i < 5; i++) {
				unitButtons[i].Visible = false;
			}

			float nextX = 0f;
			// Use input down to determine if inputs are allowed to chnage position
			bool inputOngoing = StateManager.State != GameStates.UserInput;
			// Visible buttons are packed left to right 46 apart, then the container is centred:
			// for 3 buttons nextX ends at 138, minus 10 is 128, giving x = -64 + 174 = 110.
			foreach (Button b in unitButtons) {
				if (b.Visible) {
					b.transform.localPosition = new Vector3(nextX, 0f, 0f);
					nextX += 46f;
					if (inputOngoing) {
						b.Inactive = true;
					}
				}
			}
			nextX -= 10f; // padding
			var localPosition = this.buttonContainer.localPosition;
			localPosition.x = -Mathf.Round(nextX / 2) + 174;
			this.buttonContainer.localPosition = localPosition;

			// cp reroll button
			if (SHModel.Instance.RetryCP) {
				this.rerolButton.Visible = true;
				this.rerolButton.Inactive = StateManager.State != GameStates.UserInput;
			} else {
				this.rerolButton.Visible = false;
			}

			this.unitPanel.UpdateUnit(this.selectedUnit);
		}

		/// <summary>
		/// Show the Squad Panel with only the command points being visible
		/// </summary>
		public void ShowCPOnly() {
			// Hides everything but the command points without changing State, so the panel's
			// visibility is left as it was.
			this.unitPanel.gameObject.SetActive(false);
			this.prevNextButtons.Visible = false;
			
			foreach (Button b in unitButtons) {
				b.Visible = false;
			}
			this.rerolButton.Visible = false;
			this.squadNameLabel.text = string.Empty;
			squadNameLabelBack.enabled = false;
			this.RedrawCommandPoints();
		}

		#region Internal stuff

		/// <summary>
		/// Set the selected squad variable.
		/// </summary>
		void SetSelectedSquad() {
			// Falls back to the first active squad whenever the stored id is no longer a key in
			// ActiveSquads.
			if (!SHModel.Instance.ActiveSquads.ContainsKey(this.selectedSquadId)) {
				Squad firstSquad = SHModel.Instance.FirstActiveSquad;
				if (firstSquad != null) {
					this.selectedSquadId = firstSquad.Id;
				} else {
					Debug.LogError("SquadPanel:SetSelectedSquad => Could not find any active squads for player: "
						+ SHModel.Instance.TurnControllerInstance.GetCurrentPlayer().Name);
					return;
				}
			}

			this.selectedSquad = SHModel.Instance.ActiveSquads[this.selectedSquadId];
			this.squadNameLabel.text = this.selectedSquad.LocalizedName.ToUpper();

			// Prev/next arrows show only with more than one squad and are spread to the scaled
			// width of the name label plus 15.
			if (SHModel.Instance.ActiveSquads.Count > 1) {
				this.prevNextButtons.Visible = true;
				this.prevNextButtons.SetWidth(
				   (this.squadNameLabel.relativeSize.x * this.squadNameLabel.transform.localScale.x) + 15f);
			} else {
				this.prevNextButtons.Visible = false;
			}
		}

		/// <summary>
		/// Get the number of units in the selected squad that are not dead
		/// </summary>
		public int NumberOfUnitsInSelectedSquad() {
			if (numberOfUnitsInSelectedSquad < 0) {
				this.ShowSquad();
			}

			return numberOfUnitsInSelectedSquad;
		}

		/// <summary>
		/// Sets the selected squad. Used when selecting an unit in 3d and the entire squad changes.
		/// </summary>
		/// <param name="unit">Unit.</param>
		public void SetSelectedSquad(SHUnit unit) {
			// Selects the first active squad holding the unit and redraws; if none holds it,
			// nothing changes.
			foreach (Squad squad in SHModel.Instance.ActiveSquads.Values) {
				if (squad.Units.Contains(unit)) {
					this.selectedSquadId = squad.Id;
					this.ShowSquad();
					break;
				}
			}
		}

		/// <summary>
		/// Treats squad ids as indices 0..Count-1 and wraps: with 3 squads, stepping back from id 0
		/// gives 2.
		/// </summary>
		private void PreviousSquadClicked(object sender) {
			int index = selectedSquad.Id - 1;
			if (index < 0) {
				index = SHModel.Instance.ActiveSquads.Count - 1;
			}

			this.selectedSquadId = index;
			this.SetSelectedSquad();
			this.ShowSquad();
		}

		private void NextSquadClicked(object sender) {
			// With 3 squads, stepping on from id 2 wraps to 0; ShowSquad then resolves the id
			// through SetSelectedSquad.
			int index = selectedSquad.Id + 1;
			if (index >= SHModel.Instance.ActiveSquads.Count) {
				index = 0;
			}

			this.selectedSquadId = index;
			this.ShowSquad();
		}
		
		
		/// <summary>
		/// Indicates the command point cost in the CP.
		/// </summary>
		/// <param name="cpCost">Cp cost.</param>
		public void IndicateCommandPointCost(int cpCost) {
			// Pips for points that would be spent blink: with 4 CP and a cost of 2, cpLeft is 2,
			// pips 0–3 are shown and pips 2 and 3 blink. Only six pips are handled.
			int numCp = SHModel.Instance.CP;
			int cpLeft = numCp - cpCost;
			for (int i = 0; i < 6; i++) {
				UISprite sprite = this.commandPointsSprites[i];
				if (i < numCp) {
					sprite.enabled = true;
					BlinkSprite bSprite = sprite.GetComponent<BlinkSprite>();
					bSprite.enabled = i >= cpLeft;
				} else {
					sprite.enabled = false;
				}
			}
		}

		/// <summary>
		/// Redraws the command points.
		/// </summary>
		public void RedrawCommandPoints() {
			// Clears any blinking left by IndicateCommandPointCost, shows frames up to the maximum
			// CP and filled pips up to the current CP.
			int numCp = SHModel.Instance.CP;
			int maxCp = SHModel.Instance.GetMaxCP();

			for (int i = 0; i < 6; i++) {
				this.commandPointsFrames[i].enabled = i < maxCp;
				this.commandPointsSprites[i].GetComponent<BlinkSprite>().enabled = false;
				this.commandPointsSprites[i].enabled = i < numCp;
			}
		}

		/// <summary>
		/// Besides toggling the unit panel, moves the modal preventer collider's centre to z = 10
		/// when active and to z = -100 when inactive.
		/// </summary>
		private void setActive(bool value) {
			this.unitPanel.Active = value;
			Vector3 v = this.modalPreventer.center;
			if (value) {
				v.z = 10f;
			} else {
				v.z = -100f;
			}
			this.modalPreventer.center = v;
		}

		/// <summary>
		/// From Hidden only a change to Active is taken; any other value is ignored and the state
		/// stays Hidden. From Inactive or Active, every assigned value is recorded. Setting Active
		/// while already Active only reactivates the GameObject if it was off.
		/// </summary>
		public SquadPanelState State {
			get {
				return _state;
			}
			set {
				if (_state == SquadPanelState.Hidden) {
					if (value == SquadPanelState.Active) {
						NGUITools.SetActive(IngameGUIManager.Instance.toolsPanel.gameObject, true);
						this.setActive(true);
						this.gameObject.SetActive(true);
						this.unitPanel.gameObject.SetActive(true);
						_state = value;
					}
				} else if (_state == SquadPanelState.Inactive) {
					if (value == SquadPanelState.Active) {
						this.setActive(true);
						this.gameObject.SetActive(true);
						this.unitPanel.gameObject.SetActive(true);
						NGUITools.SetActive(IngameGUIManager.Instance.toolsPanel.gameObject, true);						
					} else if (value == SquadPanelState.Hidden) {
						this.setActive(true);
						this.gameObject.SetActive(false);
						this.unitPanel.gameObject.SetActive(false);
						NGUITools.SetActive(IngameGUIManager.Instance.toolsPanel.gameObject, false);						
					}
					_state = value;					
				} else if (_state == SquadPanelState.Active) {
					if (value == SquadPanelState.Inactive) {
						this.setActive(false);
						NGUITools.SetActive(IngameGUIManager.Instance.toolsPanel.gameObject, false);						
					} else if (value == SquadPanelState.Hidden) {
						this.gameObject.SetActive(false);
						this.unitPanel.gameObject.SetActive(false);
						NGUITools.SetActive(IngameGUIManager.Instance.toolsPanel.gameObject, false);						
					} else if (!this.gameObject.activeSelf) {
						this.gameObject.SetActive(true);
					}
					_state = value;
				}

				// Runs after every assignment: without the overview camera everything is hidden,
				// yet _state keeps the newly assigned value.
				if (!CameraManager.Instance.OverviewCamera.IsActive) {
					// Hide everything if the overview camera is not active!
					this.setActive(false);
					this.gameObject.SetActive(false);
					this.unitPanel.gameObject.SetActive(false);
					NGUITools.SetActive(IngameGUIManager.Instance.toolsPanel.gameObject, false);
				}
			}
		}

		#endregion

		#region Events 

		/// <summary>
		/// If a unit button is clicked on, if the unit has not been activated then
		/// also always pan to that unit.
		/// </summary>
		/// <param name="sender">Sender.</param>
		private void OnUnitClicked(Button sender) {
			bool changedCamera = false;
			List<SHUnit> units = selectedSquad.Units;

			// The unit buttons are 1 - 5 sot parse that part off the name and convert it to index
			int unitIndex = DataHelper.ParseInt(sender.name.Split(' ')[1]) - 1;

			SHUnit unit = units[unitIndex];

			// ...and select it.
			if (UnitManager.GetInstance(unit).AsyncEvent == null) {
				ActionManager.Instance.PerformAction(new SelectUnitAction(unit));
			}

			// ....place the camera over it
			if (CameraManager.Instance.GetActiveCameraType() == CameraType.STRATEGIC) {
				CameraManager.Instance.SetActiveCamera(CameraType.OVERVIEW);
				changedCamera = true;
			}

			CameraManager.Instance.OverviewCamera.PanTo(GameManager.Instance.Grid.GetTile(unit.SafeTile.Id).GetObjectPosition(),
				changedCamera);
		}

		private void RerolButtonClicked(Button sender)
		{
			ActionManager.Instance.PerformAction(new RetryCPAction());
		}

		#endregion

		#region GamePad Public Methods

		/// <summary>
		/// The gamepad methods forward to the helper built in OnAwake and return its result.
		/// </summary>
		public bool LeftButton() {
			return gamePadPanel.LeftButton();
		}

		public bool RightButton() {
			return gamePadPanel.RightButton();
		}

		public bool UpButton() {
			return gamePadPanel.UpButton();
		}
		public bool DownButton() {
			return gamePadPanel.DownButton();
		}

		public bool ActivatePressedButton() {
			return gamePadPanel.ActivatePressedButton();
		}

		#endregion

	}
}
