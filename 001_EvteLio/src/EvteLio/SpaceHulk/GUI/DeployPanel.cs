/*
 * Drives the deployment bar shown while units are placed on the board: one button per unit of the
 * selected squad, a squad name header, optional previous/next squad arrows and a confirm button.
 * UpdateView lazily runs Init on its first call after OnEnable, which reads the PlaceUnitsPhase
 * and then re-enters UpdateView to draw. A cursor (unitIndex) and a per-squad chosen unit
 * (selectedUnits) are shared by the gamepad stepping in Update, button clicks and the view
 * refresh. UpdateViewFaction2 and UpdateReveal reuse the same buttons for blip placement and
 * reveal, and every confirm path ends in ConfirmDeployment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvteLio.SpaceHulk.CameraSystem;
using Game.Model.Actions;
using GarroTix;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using UnityEngine;
using EvteLio.SpaceHulk.GamePad;

namespace EvteLio.SpaceHulk.GUI
{
    public class DeployPanel : Panel, IGamePadPanel
    {
        /// <summary>
        /// Slots are indexed in step with selectedSquad.Units; UpdateView shows the first
        /// Units.Count slots and hides indices up to 5.
        /// </summary>
        [SerializeField]
        private Button[] unitButtons;

        /// <summary>
        /// Parallel to unitButtons; an enabled indicator marks a slot that is already placed or
        /// cannot be placed now.
        /// </summary>
        [SerializeField]
        private UISprite[] unitIndicators;

        /// <summary>
        /// Parallel to unitButtons; may be left empty, in which case carry markers are skipped
        /// entirely.
        /// </summary>
        [SerializeField]
        private UISprite[] carryIndicators;

        public UILabel squadNameLabel;
        public UISlicedSprite squadNameLabelBack;
        [SerializeField]
        private LargeButton confirmBtn;
        [SerializeField]
        private Transform buttonContainer;

        [SerializeField]
        private PrevNextButtons prevNextButtons;

        /// <summary>
        /// Null until Init runs; Update does nothing while it is null.
        /// </summary>
        private Squad selectedSquad;

        /// <summary>
        /// Keyed by squad Id, so each squad keeps its own chosen unit while the player switches
        /// squads; a stored null means no eligible unit was found.
        /// </summary>
        private Dictionary<int, SHUnit> selectedUnits = new Dictionary<int, SHUnit>();

        /// <summary>
        /// Cursor into selectedSquad.Units used by the forward and backward searches; -1 means no
        /// position yet, and it is reset whenever the squad changes.
        /// </summary>
        private int unitIndex = -1;

        /// <summary>
        /// Cleared on every enable so the next UpdateView re-reads the current PlaceUnitsPhase
        /// instead of drawing stale data.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Copied from the phase; when set, squad switching is blocked and the arrows stay hidden.
        /// </summary>
        private bool thisSquadOnly = false;

        private GamepadController pad;
        /// <summary>
        /// Set when half-team mode confirms by itself; while set, manual confirm clicks are ignored
        /// so the deployment is not sent twice.
        /// </summary>
        private bool autoConfirm = false;
        private GamePadPanelButtonsHelper gamePadPanel;

        public DeployPanel()
            : base()
        {

        }

        void OnEnable()
        {
            initialized = false;
        }

        /// <summary>
        /// Called only from UpdateView's first pass; it calls UpdateView back, and that second call
        /// draws because initialized is already true.
        /// </summary>
        private void Init()
        {
            GetComponent<UIPanel>().enabled = true;

            PlaceUnitsPhase puf = SHModel.Instance.GetPhase<PlaceUnitsPhase>();
            this.thisSquadOnly = puf.ThisSquadOnly;
            SetSelectedSquad(puf.Squad.Id);
            UpdateView();
        }

        /// <summary>
        /// The header backing is stretched to the label's rendered width plus 50, and the arrows
        /// are sized 35 narrower than that backing.
        /// </summary>
        void SetSelectedSquad(int id)
        {
            selectedSquad = SHModel.Instance.ActiveSquads[id];
            unitIndex = -1;
            squadNameLabel.text = selectedSquad.LocalizedName.ToUpper();
            var scale = squadNameLabelBack.transform.localScale;
            scale.x = squadNameLabel.relativeSize.x * squadNameLabel.transform.localScale.x + 50;
            squadNameLabelBack.transform.localScale = scale;

            if(SHModel.Instance.ActiveSquads.Count > 1 && !thisSquadOnly)
            {
                prevNextButtons.Visible = true;
                prevNextButtons.SetWidth(scale.x -35);
            }else{
                prevNextButtons.Visible = false;
            }
        }

        /// <summary>
        /// Overwrites the choice for the current squad only; a null unit is stored as is.
        /// </summary>
        void SelectUnitToPlace(SHUnit unit)
        {
            selectedUnits[selectedSquad.Id] = unit;
        }

        void SelectNextUnitToPlace()
        {
            SHUnit nextUnitToPlace = GetNextUnitToPlace();
            SelectUnitToPlace(nextUnitToPlace);
        }

        void SelectBackUnitToPlace()
        {
            SHUnit backUnit = GetBackUnitToPlace();
            SelectUnitToPlace(backUnit);
        }

        /// <summary>
        /// Forward search with wraparound; a unit is eligible only when IsFree() and it has no
        /// TileToDeploy yet. The second loop runs up to unitIndex inclusive, so the current unit is
        /// picked again when it is the only one left. Example with 5 units and unitIndex 2: indices
        /// 3 and 4 are checked, then 0, 1 and 2. Moves the cursor to the match, or leaves it and
        /// returns null.
        /// </summary>
        SHUnit GetNextUnitToPlace()
        {
            for(int i = unitIndex + 1; i < selectedSquad.Units.Count; ++i)
            {
                if(selectedSquad.Units[i].IsFree() && selectedSquad.Units[i].TileToDeploy == null)
                {
                    unitIndex = i;
                    return selectedSquad.Units[i];
                }
            }

            for(int i = 0;i < unitIndex + 1;++i)
            {
                if(selectedSquad.Units[i].IsFree() && selectedSquad.Units[i].TileToDeploy == null)
                {
                    unitIndex = i;
                    return selectedSquad.Units[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Searches backward with wraparound from the unit before unitIndex. The loop stops after
        /// checking unitIndex itself. When unitIndex is -1, the search starts at the last index
        /// and stops after checking every unit once.
        /// </summary>
        SHUnit GetBackUnitToPlace()
        {
            int start = unitIndex < 0 ? selectedSquad.Units.Count - 1 : unitIndex;
            int i = start - 1;
            while (true)
            {
                if(i == -1)
                   i = selectedSquad.Units.Count - 1;

                if(selectedSquad.Units[i].IsFree() && selectedSquad.Units[i].TileToDeploy == null)
                {
                    unitIndex = i;
                    return selectedSquad.Units[i];
                }

                if (i == start)
                    break;

                --i;
            }

            return null;
        }

        public SHUnit GetSelectedUnit()
        {
            SHUnit unit;
            if (selectedUnits.TryGetValue(selectedSquad.Id, out unit))
                return unit;
            else
                return null;
        }

        private void Start()
        {
            pad = GamepadController.Instance;
        }

        /// <summary>
        /// Polls the gamepad each frame; stepping is disabled during the blip stack phase, where
        /// the same buttons show blips instead of units.
        /// </summary>
        private void Update()
        {
            if (SHModel.Instance.IsPhase<PlaceBlipsFromStackPhase>())
            {
                return;
            }
            if (selectedSquad == null) return;

            // The boolean argument picks the axis direction: the first check steps the cursor
            // forward, the second steps it back; 0.30 is the axis threshold passed to the pad.
            if (pad.IsPressed(Controls.Axis.Horizontal, true, 0.30f, ControllerDirector.Instance.CurrentController))
            {
                SelectNextUnitToPlace();
                UpdateView();
            }

            if (pad.IsPressed(Controls.Axis.Horizontal, false, 0.30f, ControllerDirector.Instance.CurrentController))
            {
                SelectBackUnitToPlace();
                UpdateView();
            }
        }

        /// <summary>
        /// Outside the UserInput state the panel is hidden and nothing else is refreshed. Otherwise
        /// a missing or already placed choice is replaced by the next eligible unit before the
        /// buttons are drawn, so the highlighted unit is always one still waiting for a tile when
        /// any exists.
        /// </summary>
        public void UpdateView()
        {
            if (initialized == false)
            {
                initialized = true;
                Init();
                return;
            }
            if (SquadPanel.Instance != null && SquadPanel.Instance.State != SquadPanel.SquadPanelState.Hidden)
            {
                SquadPanel.Instance.State = SquadPanel.SquadPanelState.Hidden;
            }
            if (StateManager.State != GameStates.UserInput)
            {
                IngameGUIManager.SetActive(this.gameObject, false);
                return;
            }
            IngameGUIManager.SetActive(this.gameObject, true);
            SHUnit selectedUnit = GetSelectedUnit();
            if (selectedUnit == null || selectedUnit.TileToDeploy != null)
            {
                SelectNextUnitToPlace();
                selectedUnit = GetSelectedUnit();
            }

            // Each slot takes one of three looks: inactive with indicator (not free, or already
            // given a tile), selected (the chosen unit), or plain active.
            for (int i = 0; i < selectedSquad.Units.Count; i++)
            {
                SHUnit unit = selectedSquad.Units[i];
                unitButtons[i].Visible = true;
                unitButtons[i].ToolTipText = unit.LocalizedName;

                if (!unit.IsFree() || unit.TileToDeploy != null)   // must be placed, but not this round
                {
                    unitButtons[i].ViewState = Button.ButtonState.Normal;
                    unitButtons[i].Selected = false;
                    unitButtons[i].Inactive = true;
                    unitIndicators[i].enabled = true;
                }
                else if (unit == selectedUnit)
                {
                    unitButtons[i].ViewState = Button.ButtonState.Normal;
                    unitButtons[i].Inactive = false;
                    unitButtons[i].Selected = true;
                    unitButtons[i].Icon = unit.GetPlayerUnit().Icon;
                    unitIndicators[i].enabled = false;
                }
                else
                {
                    unitButtons[i].ViewState = Button.ButtonState.Normal;
                    unitButtons[i].Inactive = false;
                    unitButtons[i].Selected = false;
                    unitIndicators[i].enabled = false;
                    unitButtons[i].Icon = unit.GetPlayerUnit().Icon;
                }

                if (carryIndicators.Length > 0)
                    carryIndicators[i].enabled = unit.HasObject();
            }

            for (int i = selectedSquad.Units.Count; i < 5; i++)
            {
                unitButtons[i].Visible = false;
                unitIndicators[i].enabled = false;
            }

            // Confirm unlocks only once the model reports all marines placed; in half-team mode
            // that moment also starts an automatic confirmation.
            if (!SHModel.Instance.CheckAllMarinesPlaced())
                confirmBtn.Active = false;
            else
            {
                confirmBtn.Active = true;

                if (selectedSquad.HalfTeamDeployMode)
                {
                    autoConfirm = true;
                    StartCoroutine(ConfirmDeploymentCoroutine());
                }
            }

            //AlignButtonsInPanel:
            float xPos = 0;
            // Visible buttons are laid out left to right 46 units apart and the container is
            // shifted left by half the row. Example with 3 visible buttons: positions 0, 46, 92;
            // xPos ends at 138 - 10 = 128, so the container sits at x = -64.
            foreach (Button b in unitButtons)
                if (b.Visible)
                {
                    b.transform.localPosition = new Vector3(xPos, 0, 0);
                    xPos += 46;
                }
            xPos -= 10;

            Vector3 vec = buttonContainer.localPosition;
            vec.x = -Mathf.Round(xPos / 2);
            buttonContainer.localPosition = vec;
        }

        /// <summary>
        /// Blip placement view. Start of the game and later rounds take their blip totals from
        /// different fields, and currentBlip counts blips already placed. Example: total 3 with
        /// phase.BlipsCount 2 gives currentBlip 1, so slot 0 is shown placed, slot 1 is selected
        /// with the icon built from the top of BlipStack, slot 2 shows an inactive genestealer
        /// icon, and the rest are hidden.
        /// </summary>
        public void UpdateViewFaction2()
        {
            var phase = SHModel.Instance.GetPhase<PlaceBlipsFromStackPhase>();

            int blipsCount = 0;

            if (phase.Start)
                blipsCount = SHModel.Instance.GenestealerData.BlipsStart;
            else
                blipsCount = SHModel.Instance.GenestealerData.BlipsGame;

            for (int i = 0; i < unitButtons.Length; i++)
            {
                int currentBlip = blipsCount - phase.BlipsCount;

                if (i == currentBlip)
                {
                    unitButtons[i].Visible = true;
                    unitButtons[i].Selected = true;
                    unitButtons[i].Icon = "Blip" + SHModel.Instance.GenestealerData.BlipStack[0] + "member";
                    unitIndicators[i].enabled = false;
                    unitButtons[i].Inactive = false;
                }
                else if (i < currentBlip)
                {
                    unitButtons[i].Selected = false;
                    unitButtons[i].Visible = true;
                    unitIndicators[i].enabled = true;
                    unitButtons[i].Inactive = true;
                }
                else if (i < blipsCount)
                {
                    unitButtons[i].Selected = false;
                    unitButtons[i].Visible = true;
                    unitButtons[i].Icon = "GenestealerIcon";
                    unitIndicators[i].enabled = false;
                    unitButtons[i].Inactive = true;
                }
                else
                {
                    unitButtons[i].Visible = false;
                }
            }

            //AlignButtonsInPanel:
            float xPos = 0;
            foreach (Button b in unitButtons)
                if (b.Visible)
                {
                    b.transform.localPosition = new Vector3(xPos, 0, 0);
                    xPos += 46;
                }
            xPos -= 10;

            Vector3 vec = buttonContainer.localPosition;
            vec.x = -Mathf.Round(xPos / 2);
            buttonContainer.localPosition = vec;
        }

        /// <summary>
        /// Reveal view: one inactive genestealer icon per unit from
        /// PlaceUnitActionView.GetUnitsToPlace, with the indicator on those that are not free;
        /// confirm is allowed when the reported count is zero or no free tiles are returned.
        /// </summary>
        public void UpdateReveal()
        {
            ArrayList unitsToPlace = PlaceUnitActionView.GetUnitsToPlace();
            for (int i = 0; i < unitButtons.Length; i++)
            {
                SHUnit unit = null;
                if (i < unitsToPlace.Count)
                    unit = (SHUnit)unitsToPlace[i];

                if (unit != null)
                {
                    unitButtons[i].Icon = "GenestealerIcon";
                    unitButtons[i].Visible = true;

                    if (!unit.IsFree())   // must be placed, but not this round
                    {
                        unitIndicators[i].enabled = true;
                        unitButtons[i].Selected = false;
                        unitButtons[i].Inactive = true;
                    }
                    else
                    {
                        unitIndicators[i].enabled = false;
                        unitButtons[i].Selected = false;
                        unitButtons[i].Inactive = true;
                    }
                }
                else
                    unitButtons[i].Visible = false;
            }

            //AlignButtonsInPanel:
            float xPos = 0;
            foreach (Button b in unitButtons)
                if (b.Visible)
                {
                    b.transform.localPosition = new Vector3(xPos, 0, 0);
                    xPos += 46;
                }
            xPos -= 10;

            Vector3 vec = buttonContainer.localPosition;
            vec.x = -Mathf.Round(xPos / 2);
            buttonContainer.localPosition = vec;

            int count;
            List<SHTileModel> tiles;
            PlaceUnitActionView.GetFreeTilesToReveal(out count, out tiles);

            confirmBtn.Active = (count == 0 || tiles.Count == 0);
        }

        /// <summary>
        /// Hides all unit buttons and clears autoConfirm so the player must confirm manually.
        /// </summary>
        public void UpdateEnterLurkZone()
        {
            for (int i = 0; i < unitButtons.Length; i++)
                unitButtons[i].Visible = false;
            autoConfirm = false;
            confirmBtn.Active = true;
        }

        /// <summary>
        /// Resets the cursor through SetSelectedSquad, redraws, then pans the camera to the new
        /// squad.
        /// </summary>
        public void SquadChanged(int newSquadId)
        {
            SetSelectedSquad(newSquadId);
            UpdateView();

            PlaceUnitActionView.PanToSquad(selectedSquad);
        }

        /// <summary>
        /// The unit index comes from the second space-separated word of the button's name, which is
        /// 1-based: a name whose second word is 3 selects Units[2]. The cursor is moved before the
        /// free check, so even a rejected click changes where the next/back search starts.
        /// </summary>
        private void OnUnitClicked(Button sender)
        {
            var units = selectedSquad.Units;
            this.unitIndex = DataHelper.ParseInt(sender.name.Split(' ')[1]) - 1;    // find unit index from name of the unit button
            SHUnit selectedUnit = units[unitIndex];                                 // and find its instance
            if (!selectedUnit.IsFree())         // just in case, because should be disabled
                return;
            SelectUnitToPlace(selectedUnit);
            UpdateView();
        }

        private void ConfirmButtonClicked(LargeButton sender)
        {
            if (autoConfirm)
                return;
            ConfirmDeployment();
        }


        private void RevealButtonClicked(LargeButton sender)
        {
            ConfirmDeployment();
        }

        /// <summary>
        /// Waits one frame at a time until the game is back in UserInput, so the automatic confirm
        /// is not sent in the middle of another state.
        /// </summary>
        private IEnumerator ConfirmDeploymentCoroutine()
        {
            int cid = CoroutineAnalyzer.RegisterCoroutineStart("DeployPanel::ConfirmDeploymentCoroutine()");
            while (StateManager.State != GameStates.UserInput)
                yield return 1;
            ConfirmDeployment();
        }

        /// <summary>
        /// Hides the in-game GUI before performing the action.
        /// </summary>
        private void ConfirmDeployment()
        {
            IngameGUIManager.Instance.Hide(true);
            ActionManager.Instance.PerformAction(new PlaceUnitAction(true));
        }

        /// <summary>
        /// Only requests the change through SelectDeploySquadAction; selectedSquad is not touched
        /// here. Ids wrap around, so going back from 0 gives the last squad.
        /// </summary>
        void PreviousSquadClicked(object sender)
        {
            if (thisSquadOnly) return;
            if (SHModel.Instance.ActiveSquads.Count == 1) return;
            int next=selectedSquad.Id - 1;
            if (next < 0)
                next = SHModel.Instance.ActiveSquads.Count - 1;

            ActionManager.Instance.PerformAction(new SelectDeploySquadAction(next));
        }

        /// <summary>
        /// Mirror of the previous-squad handler: stepping past the last Id wraps to 0.
        /// </summary>
        public void NextSquadClicked(object sender)
        {
            if (thisSquadOnly) return;
            if (SHModel.Instance.ActiveSquads.Count == 1) return;
            int next = selectedSquad.Id+1;
            if (next >= SHModel.Instance.ActiveSquads.Count)
                next = 0;

            ActionManager.Instance.PerformAction(new SelectDeploySquadAction(next));
        }

        /// <summary>
        /// The helper is built in Awake from the serialized buttons, before any of the gamepad
        /// methods below delegate to it.
        /// </summary>
        private void Awake()
        {
            gamePadPanel = new GamePadPanelButtonsHelper(unitButtons, confirmBtn.gameObject);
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

        public bool UpButton()
        {
            return gamePadPanel.UpButton();
        }

        public bool DownButton()
        {
            return gamePadPanel.DownButton();
        }

        public bool ActivatePressedButton()
        {
            return gamePadPanel.ActivatePressedButton();
        }
        #endregion

        #region IGamePadPanel implementation

        /// <summary>
        /// Reports every GUI message as not handled.
        /// </summary>
        public bool OnHandle(GUIMessages message)
        {
            return false;
        }

        #endregion

    }
}
