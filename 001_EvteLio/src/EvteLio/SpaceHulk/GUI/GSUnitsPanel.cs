using Game.Model;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using UnityEngine;
using System;

namespace EvteLio.SpaceHulk.GUI {
	/// <summary>
	/// Used to control the units panel for the GS during the GS turn
	/// </summary>
	public class GSUnitsPanel : Panel {
		[SerializeField] UnitButton[] unitButtons = null;
		[SerializeField] GSCurrentUnitPanel currentUnitPanel = null;
		[SerializeField] UILabel headingLabel = null;
		[SerializeField] PrevNextButtons prevNextButtons = null;
		[SerializeField] Transform topFrame = null;
		[SerializeField] UILabel emptyLabel = null;
		[SerializeField] GameObject lurkZoneSelector = null;
		public Transform helpTransform = null;

		/// <summary>
		/// -2 means no unit has been shown yet, so the first UpdateGUI always differs from any real
		/// unit id and pans to it.
		/// </summary>
		int currentUnitId = -2;
		/// <summary>
		/// -2 is distinct from -1 (the active-units view), so the first unit always triggers
		/// UpdateLurkZone whether or not it is lurking.
		/// </summary>
		int currentLurkPlaceTileId = -2;
		char nextLurkzoneLetter = 'A'; // Next lurk zone to show (if lurkzone doesnt have a name)
		/// <summary>
		/// Set by GetNextUnitInLurkZone and reset to -1 in OnEnable, so the first pick after the
		/// panel reappears returns the first unit in the zone.
		/// </summary>
		int lastLurkZone = -1; // Used when resetting the next 

		private void Start() {
			// Set lurk zone names right from the start so that the current units the names 
			// will keep the same in future
			LurkPlace[] lurkPlaces = new LurkPlace[SHModel.Instance.GenestealerData.LurkPlaces.Count];
			SHModel.Instance.GenestealerData.LurkPlaces.Values.CopyTo(lurkPlaces, 0);
			// Walks the zones backwards, so the letters are handed out from the last dictionary
			// entry to the first; once named, a zone keeps its name for the match.
			for (int i = lurkPlaces.Length - 1; i > -1; i--) {
				GetLurkZoneDisplayName(lurkPlaces[i]);
			}
		}

		/// <summary>
		/// Step to the next/previous lurk zone (and select the first unit inside)
		/// </summary>
		public void StepLurkZones(bool forward) {
			int currentLurkZone = -1;
			LurkPlace[] lurkPlaces = new LurkPlace[SHModel.Instance.GenestealerData.LurkPlaces.Count];
			SHModel.Instance.GenestealerData.LurkPlaces.Values.CopyTo(lurkPlaces, 0);
			for (int i = 0; i < lurkPlaces.Length; i++) {
				LurkPlace lurkPlace = lurkPlaces[i];
				if (lurkPlace.Entity.TileId == currentLurkPlaceTileId) {
					currentLurkZone = i;
					break;
				}
			}

			// If no zone or unit matches on any pass, nothing is selected and the current
			// selection stays.
			int nextLurkZone = currentLurkPlaceTileId;
			int index = currentLurkZone;
			ArrayList units = SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction2);
			// Runs Length + 1 passes so every zone plus the active group (-1) is tried once,
			// skipping zones with no living units.
			for (int i = 0; i <= lurkPlaces.Length; i++) {
				// The zone index moves opposite to the button direction, while the unit scan below
				// moves with it.
				if (!forward)
					index++;
				else
					index--;
				// Index -1 stands for the active (non-lurking) units and sits between the last
				// zone and the first, e.g. with 3 zones stepping goes 2, -1, 0, 1.
				if (index == lurkPlaces.Length)
					index = -1;
				else if (index < -1)
					index = lurkPlaces.Length - 1;
				if (index > -1)
					nextLurkZone = lurkPlaces[index].Entity.TileId;
				else
					nextLurkZone = -1;

				int looper;
				int increment;
				// Forward scans units from the front, backward from the end, so the first or last
				// matching unit is picked.
				if (forward) {
					increment = 1;
					looper = 0;
				} else {
					increment = -1;
					looper = units.Count - 1;
				}
				for (; (looper < units.Count && looper > -1); looper += increment) {
					SHUnit unit = GetActualUnit((SHUnit)units[looper]);
					if (unit == null) {
						continue;
					}
					if (unit.LurkPlace != null && unit.LurkPlace.Entity.TileId == nextLurkZone) {
						this.selectUnit(unit.Id);
						return;
					}
					if (unit.LurkPlace == null && nextLurkZone == -1) {
						this.selectUnit(unit.Id);
						return;
					}
				}
			}
		}
		
		/// <summary>
		/// Get the next unit (or null if no units) in a lurk zone
		/// </summary>
		/// <returns>The unit.</returns>
		/// <param name="lurkZoneId">Lurk zone.</param>
		private SHUnit GetNextUnitInLurkZone(int lurkZoneId) {
			// Set once the current unit is seen, so the next unit in the same zone is returned,
			// giving round-robin cycling within a zone.
			bool listEmpty = false;
			ArrayList units = SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction2);
			SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
			SHUnit firstUnit = null;
			foreach (SHUnit unit in units) {
				SHUnit actualUnit = GetActualUnit(unit);
				if (actualUnit == null) {
					continue;
				}

				if (actualUnit.LurkPlace != null && actualUnit.LurkPlace.Entity.TileId == lurkZoneId) {
					// A different zone than last time returns its first unit at once; repeating
					// the same zone advances past the current unit.
					if (lurkZoneId != lastLurkZone || listEmpty) {
						lastLurkZone = lurkZoneId;
						return actualUnit;
					} else {
						// Assumes there is a current unit while a zone is repeated.
						if (currentUnit.Id == actualUnit.Id) {
							listEmpty = true;
						}
						if (firstUnit == null) {
							firstUnit = actualUnit;
						}
					}
				} else if (actualUnit.LurkPlace == null && lurkZoneId == -1) {
					return actualUnit;
				}
			}

			// Reached when the current unit is the last in the zone or not in it: wraps to the
			// zone's first unit, or null when the zone is empty.
			return firstUnit;
		}
		
		/// <summary>
		/// Select the unit if it is still alive and an action manager async event have not called upon it
		/// </summary>
		/// <param name="unitId">Unit identifier.</param>
		private void selectUnit(int unitId) {
			SHUnit unit = GetActualUnit(SHModel.Instance.GetUnit(unitId));
			if (unit == null) {
				return;
			}

			// A unit with a pending async event is never selected.
			if (UnitManager.GetInstance(unit).AsyncEvent != null) {
				return;
			}

			// Selection is allowed only while one of the three input states is active.
			if ((StateManager.State != GameStates.AIInput) && (StateManager.State != GameStates.UserInput) &&
			   (StateManager.State != GameStates.GameInput)) {
				return;
			}

			ActionManager.Instance.PerformAction(new SelectUnitAction(unit));

			this.UpdateGUI();
		}

		/// <summary>
		/// Get the display name of a lur zone
		/// </summary>
		/// <returns>The lurk zone name.</returns>
		/// <param name="lurkPlace">Lurk place.</param>
		private string GetLurkZoneDisplayName(LurkPlace lurkPlace) {
			if (String.IsNullOrEmpty(lurkPlace.Entity.DisplayName)) { // Lurkplaces should have different display names (or none at all)
				// Each unnamed zone gets the next letter, e.g. "<entry text> A", then "B";
				// nextLurkzoneLetter is never reset.
				lurkPlace.Entity.DisplayName = Localizer.GetText("GAME_TEXT_UNITPANEL_GS_ENTRY") + " " + this.nextLurkzoneLetter;
				this.nextLurkzoneLetter++;
			}

			return lurkPlace.Entity.DisplayName;
		}

		/// <summary>
		/// Update the state of the unit panel depending on if the user chose to look at the active units
		/// or units in a specified lurk zone (without switching very turn)
		/// </summary>
		private void UpdateLurkZone() {
			Debugger.Log(LogLevel.DEBUG, "UpdateLurkZone - UpdateLurkZone");
			if (currentLurkPlaceTileId == -1) {
				headingLabel.text = Localizer.GetText("GAME_TEXT_UNITPANEL_GS_ACTIVE");
				IngameGUIManager.SetActive(lurkZoneSelector, false);
			} else {
				Debugger.Log(LogLevel.DEBUG, "UpdateLurkZone - start");
				IngameGUIManager.SetActive(this.lurkZoneSelector, true);
				LurkPlace[] lurkPlaces = new LurkPlace[SHModel.Instance.GenestealerData.LurkPlaces.Count];
				SHModel.Instance.GenestealerData.LurkPlaces.Values.CopyTo(lurkPlaces, 0);
				foreach (LurkPlace lurkPlace in lurkPlaces) {
					if (lurkPlace.Entity.TileId == currentLurkPlaceTileId) {
						// The selector marker is moved onto the chosen zone; if no zone matches,
						// the heading is left unchanged.
						this.lurkZoneSelector.transform.localPosition = LurkZoneObject.GetLurkzonePosition(lurkPlace);
						headingLabel.text = GetLurkZoneDisplayName(lurkPlace);

						return;
					}
				}
			}
		}

		/// <summary>
		/// Pan the camera to the location of the unit
		/// </summary>
		/// <param name="unit">Unit.</param>
		private void PanToUnit(SHUnit unit) {
			if (unit.LurkPlace == null) {
				// Lurking units have no board tile of their own, so the camera pans to their
				// zone's tile instead.
				CameraManager.Instance.OverviewCamera.PanTo(GameManager.Instance.Grid.GetTile(unit.SafeTile.Id).GetObjectPosition(), false);
			} else {
				CameraManager.Instance.OverviewCamera.PanTo(GameManager.Instance.Grid.GetTile(unit.LurkPlace.Entity.TileId).GetObjectPosition(), false);
			}
		}

		/// <summary>
		/// Updates the GUI for the panel
		/// </summary>
		public void UpdateGUI() {
			SHUnit unit = GetActualUnit(SHTurnController.Instance.GetCurrentUnit());

			if (unit == null) {
				// With no valid current unit both this panel and the current-unit panel are
				// hidden.
				IngameGUIManager.SetActive(this.gameObject, false);
				IngameGUIManager.SetActive(this.currentUnitPanel.gameObject, false);
				return;
			}

			if (this.currentUnitId != unit.Id) {
				this.currentUnitId = unit.Id;
				PanToUnit(unit);
			}

			if (unit.LurkPlace == null) {
				if (this.currentLurkPlaceTileId != -1) {
					this.currentLurkPlaceTileId = -1;
					UpdateLurkZone();
				}
			} else if (unit.LurkPlace.Entity.TileId != this.currentLurkPlaceTileId) {
				this.currentLurkPlaceTileId = unit.LurkPlace.Entity.TileId;
				UpdateLurkZone();
			}

			// The panel shows only while the current unit is not yet active for the turn.
			IngameGUIManager.SetActive(this.gameObject, !unit.ActiveForTurn);

			ArrayList units = SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction2);
			int numUnitsShown = 0;
			foreach (SHUnit gsUnit in units) {
				SHUnit actualUnit = GetActualUnit(gsUnit);
				if (actualUnit == null) {
					continue;
				}

				if (this.currentLurkPlaceTileId == -1) {
					// Is an active unit
					if (actualUnit.LurkPlace != null) {
						continue;
					}
				} else {
					// Lurk zone mode
					if (actualUnit.LurkPlace == null) {
						continue;
					}
					if (actualUnit.LurkPlace.Entity.TileId != this.currentLurkPlaceTileId) {
						continue;
					}
				}

				// Units beyond the number of buttons are not shown.
				if (numUnitsShown >= unitButtons.Length) {
					break;
				}

				UnitButton unitButton = unitButtons[numUnitsShown];
				if (SHModel.Instance.CurrentGameType != GameType.P2P) {
					// Outside P2P games the hide sprite name is cleared on every button.
					unitButton.HideSpriteName = "";
				}
				if (actualUnit.ClassID == UnitClassID.Blip) {
					if (!actualUnit.MustLurk) {
						unitButton.Icon = "Blip" + actualUnit.BlipCapacity + "member";
					} else {
						unitButton.Icon = "Blip" + actualUnit.BlipCapacity + "member_lurk";
					}
				} else if (actualUnit.ClassID == UnitClassID.Genestealer) {
					unitButton.Icon = "GenestealerIcon";
				} else if (actualUnit.ClassID == UnitClassID.Broodlord) {
					unitButton.Icon = "BroodlordIcon";
				} else {
					// Other unit classes get no button and do not count toward numUnitsShown.
					continue;
				}

				unitButton.Visible = true;
				unitButton.SetActionPoints(actualUnit.AP);
				unitButton.extraTurn.enabled = actualUnit.HasFreeTurn;
				unitButton.asyncIndicator.enabled = UnitManager.GetInstance(actualUnit).AsyncEvent != null;

				if (actualUnit == unit) {
					unitButton.Selected = true;
					IngameGUIManager.SetActive(this.currentUnitPanel.gameObject, true);
					this.currentUnitPanel.UpdateGUI();
				} else {
					unitButton.Selected = false;
				}

				// The unit id is passed as a string and parsed back in OnUnitClicked.
				unitButton.onReleased.Parameter = "" + actualUnit.Id;
				unitButton.Inactive = StateManager.State != GameStates.UserInput;			


				numUnitsShown++;
			}

			// Resize the background plate based on how many units are shown
			float unitHeight = -unitButtons[5].transform.localPosition.y;
			// One row is already in the base layout, so the offset grows only from the third row
			// on: 12 units gives 3 rows, minus 1, which is 2 row heights; 1 to 10 units all give
			// 1.
			int numRows = Mathf.CeilToInt((float)numUnitsShown / 5.0f);
			numRows--;
			numRows = Mathf.Max(numRows, 1);
			float yOffset = numRows * unitHeight;
			unitButtons[0].transform.parent.localPosition = new Vector3(47, 65 + yOffset, 0);
			headingLabel.transform.localPosition = new Vector3(151, 118 + yOffset, 0);
			helpTransform.localPosition = new Vector3(151, 138 + yOffset, 0);
			topFrame.localPosition = new Vector3(151, 88 + yOffset, 0);
			prevNextButtons.transform.localPosition = new Vector3(151, 111 + yOffset, 0);
			emptyLabel.enabled = numUnitsShown == 0;
			IngameGUIManager.SetActive(prevNextButtons.gameObject, StateManager.State == GameStates.UserInput);

			for (int i = numUnitsShown; i < unitButtons.Length; i++) {
				unitButtons[i].Visible = false;
			}
			
		}

		/// <summary>
		/// Set the lurk place which the genestealers are currently at
		/// </summary>
		/// <param name="tileId">Tile identifier.</param>
		public void SetCurrentLurkplace(int tileId) {
			SHUnit unit = this.GetNextUnitInLurkZone(tileId);
			if (unit != null)
				this.selectUnit(unit.Id);
		}

		/// <summary>
		/// Utility function to get the position of the unit - if the unit is null (or borked) the supplied
		/// value is returned
		/// </summary>
		/// <returns>The position from unit.</returns>
		/// <param name="unit">Unit.</param>
		/// <param name="valueIfNull">Value if null.</param>
		public static Vector3 GetPositionFromUnit(SHUnit unit, Vector3 valueIfNull) {
			SHUnit actualUnit = GetActualUnit(unit);
			if (actualUnit == null) {
				return valueIfNull;
			}

			if (actualUnit.LurkPlace != null) {
				// Uses unit rather than actualUnit, which is the same object once GetActualUnit
				// returned it.
				return GameManager.Instance.Grid.GetTile(unit.LurkPlace.Entity.TileId).GetObjectPosition();
			} else {
				return actualUnit.View.transform.position;
			}
		}

		/// <summary>
		/// Returns the actual (alive) unit or null if unit doesn't exist
		/// </summary>
		/// <returns>The unit.</returns>
		/// <param name="unit">Unit.</param>
		public static SHUnit GetActualUnit(SHUnit unit) {
			// A free unit counts as alive only while it sits in a lurk zone; && binds tighter than
			// ||.
			if (unit == null || unit.IsFree() && unit.LurkPlace == null) {
				return null;
			}

			if (unit.IsOutOfPlay()) {
				return null;
			}

			return unit;
		}


		/// <summary>
		/// Occurs when on of the units in the plate is clicked
		/// </summary>
		private void OnUnitClicked(ForwardEvent.SenderParameters parameters) {
			this.selectUnit(DataHelper.ParseInt(parameters.Parameter));
		}

		private void PreviousGroupClicked(MonoBehaviour sender) {
			this.StepLurkZones(false);
		}

		private void NextGroupClicked(MonoBehaviour sender) {
			this.StepLurkZones(true);
		}

		new void OnDisable() {
			if (this.lurkZoneSelector != null)
				IngameGUIManager.SetActive(this.lurkZoneSelector, false);
		}

		new void OnEnable() {
			if (this.currentLurkPlaceTileId > -1)
				IngameGUIManager.SetActive(this.lurkZoneSelector, true);
			// Makes the next zone pick start from the zone's first unit.
			this.lastLurkZone = -1;
		}
	}
}
