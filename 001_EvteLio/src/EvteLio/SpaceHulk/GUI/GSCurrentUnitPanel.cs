/*
 * Shows the turn panel for the Genestealer side's current unit: its name, action-point pips and a
 * row of action buttons that depends on whether the unit is a blip, a Genestealer or a Broodlord,
 * and whether it is lurking. The current unit is fetched from SHTurnController on every access
 * rather than cached, so each redraw reflects the turn controller's state at that moment.
 * UpdateGUI sets visibility and availability, then lays the visible buttons out in ListPriority
 * order and places the D-pad hints at both ends. Click and hover handlers turn button names into
 * actions on ActionManager or into blinking AP pips through IndicateCost.
 */
using Game.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using EvteLio.SpaceHulk;
using EvteLio.SpaceHulk.CameraSystem;
using EvteLio.SpaceHulk.GamePad;
using EvteLio.SpaceHulk.GUI;
using Game.Model.Actions;
using GarroTix;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class GSCurrentUnitPanel : Panel
    {
        [SerializeField]
        private UILabel nameLabel;

        [SerializeField]
        private UISprite nameLabelBack;

        [SerializeField]
        private ActionButton primaryWeaponButton;
        [SerializeField]
        private ActionButton interactButton;
        [SerializeField]
        private ActionButton revealButton;
        [SerializeField]
        private ActionButton revealBroodlordButton;
        [SerializeField]
        private ActionButton exitLurkButton;

        [SerializeField]
        private UISprite[] actionPointsSprites;

        [SerializeField]
        private ActionButton useLadderButton;

        [SerializeField]
        private LargeButton endUnitTurnButton;

        [SerializeField]
        private BoxCollider modalPreventer;

        [SerializeField]
        private PrevNextButtons prevNextButtons;

        [SerializeField]
        private Transform buttonContainer;

        public GameObject DpadL;
        public GameObject DpadR;
        public Transform WiiUGamepadButtonContainer;

        /// <summary>
        /// All ActionButton children, inactive ones included, sorted ascending by ListPriority;
        /// this order is the left-to-right order of the layout.
        /// </summary>
        private ActionButton[] actionButtons;

        protected override void OnAwake()
        {
            actionButtons = GetComponentsInChildren<ActionButton>(true);
            List<ActionButton> pl = new List<ActionButton>(actionButtons);
            pl.Sort(pc);
            actionButtons = pl.ToArray();
        }

        private static Comparison<ActionButton> pc = (p1, p2) =>
            {
                return p1.ListPriority.CompareTo(p2.ListPriority);
            };

        protected override void OnStart()
        {
            this.uiPanel.enabled = true;
        }

        /// <summary>
        /// Assumes the current unit has at least one weapon, since it reads weapons[0] for the
        /// weapon button's tooltip and AP cost.
        /// </summary>
        public void InitUnitPanel()
        {
            this.UnitName = currentUnit.LocalizedName;

            var weapons = currentUnit.GetWeapons();

            SHWeapon firstWeapon = weapons[0];

            ActionButton b = primaryWeaponButton;
            b.ToolTipText = firstWeapon.Name;
            b.ActionCost = firstWeapon.ApCost;
            b.ToolTipText = firstWeapon.Name;

            RedrawActionPoints();
            POVCamera.Instance.TargetUnit = currentUnit;
        }

        private SHUnit currentUnit
        {
            get
            {
                return SHTurnController.Instance.GetCurrentUnit();
            }
        }

        /// <summary>
        /// Write-only: uppercases the text and widens the backing sprite to the label's rendered
        /// width plus 70.
        /// </summary>
        private string UnitName
        {
            set
            {
                nameLabel.text = value.ToUpper();
                float textWidth = nameLabel.relativeSize.x * nameLabel.transform.localScale.x;
                var scale = nameLabelBack.transform.localScale;
                scale.x = textWidth + 70;
                nameLabelBack.transform.localScale = scale;
            }
        }

        /// <summary>
        /// Shows the first PersonalAP pips and hides the rest, and stops any blinking left from a
        /// cost preview. Example: PersonalAP 2 with 4 pips shows pips 1 and 2.
        /// </summary>
        private void RedrawActionPoints()
        {
            for (int i = 0; i < actionPointsSprites.Length; ++i)
            {
                actionPointsSprites[i].GetComponent<BlinkSprite>().enabled = false;
                if (i + 1 <= currentUnit.PersonalAP)
                    actionPointsSprites[i].enabled = true;
                else
                    actionPointsSprites[i].enabled = false;
            }
        }

        /// <summary>
        /// A free unit that must lurk can never reveal. Otherwise reveal needs AP still equal to
        /// GetMoveAP(), and the second flag is true when the unit is free or its SafeTile is not
        /// flamed.
        /// </summary>
        private bool CanReveal()
        {
            if (currentUnit.IsFree() && currentUnit.MustLurk)
                return false;

            bool itsTurn = currentUnit.AP == currentUnit.GetMoveAP();
            bool flamed = currentUnit.IsFree() || !currentUnit.SafeTile.Flamed;
            return itsTurn && flamed;
        }

        /// <summary>
        /// Selection and view state of every button are reset first, so nothing stays highlighted
        /// from the previous unit.
        /// </summary>
        public void UpdateGUI()
        {
            if (currentUnit == null)
            {
                IngameGUIManager.SetActive(this.gameObject, false);
                return;
            }
            if (currentUnit.IsDead())
            {
                IngameGUIManager.SetActive(this.gameObject, false);
                return;
            }

            revealButton.Selected = false;
            interactButton.Selected = false;
            exitLurkButton.Selected = false;
            primaryWeaponButton.Selected = false;
            revealBroodlordButton.Selected = false;
            useLadderButton.Selected = false;

            revealButton.ViewState = Button.ButtonState.Normal;
            interactButton.ViewState = Button.ButtonState.Normal;
            exitLurkButton.ViewState = Button.ButtonState.Normal;
            primaryWeaponButton.ViewState = Button.ButtonState.Normal;
            revealBroodlordButton.ViewState = Button.ButtonState.Normal;
            useLadderButton.ViewState = Button.ButtonState.Normal;

            // End-turn is clickable only for a unit active this turn while input is accepted; the
            // unit-switch arrows show only while the unit is not active for the turn.
            endUnitTurnButton.Active = ((currentUnit.ActiveForTurn && StateManager.State == GameStates.UserInput));

            IngameGUIManager.SetActive(prevNextButtons.gameObject, !currentUnit.ActiveForTurn);

            IngameGUIManager.SetActive(this.gameObject, true);

            // A unit with no LurkPlace gets the interact button; a lurking one instead gets
            // exit-lurk, which is usable only when its lurk place can be entered from the unit's
            // position.
            if (currentUnit.LurkPlace == null)
            {
                revealButton.ToolTipText = Localizer.GetText("GAME_TEXT_UNITPANEL_GS_REVEALGENESTEALERS");
                revealBroodlordButton.ToolTipText = Localizer.GetText("GAME_TEXT_UNITPANEL_GS_REVEALASBROODLORD");

                interactButton.Visible = true;
                exitLurkButton.Visible = false;
                
                if (ActionManager.Instance.IsAvailable(typeof(ActivateObjectActionView)))
                    interactButton.Inactive = false;
                else
                    interactButton.Inactive = true;

            }
            else
            {
                revealButton.ToolTipText = Localizer.GetText("GAME_TEXT_UNITPANEL_GS_REVEALGENESTEALERSSTAYLURK");
                revealBroodlordButton.ToolTipText = Localizer.GetText("GAME_TEXT_UNITPANEL_GS_REVEALASBROODLORDSTAYLURK");

                interactButton.Visible = false;
                primaryWeaponButton.Visible = false;
                exitLurkButton.Visible = true;

                exitLurkButton.ButtonActive = currentUnit.LurkPlace.IsAvailableToEnterFrom(currentUnit);
            }

            RedrawActionPoints();

            // Blips can reveal; the Broodlord reveal also needs a Broodlord still unrevealed and a
            // blip with capacity 3.
            if (currentUnit.ClassID == UnitClassID.Blip)
            {
                UnitName = Localizer.GetText("GAME_TEXT_UNITPANEL_GS_BLIP");
                primaryWeaponButton.Visible = false;
                revealButton.Visible = true;
                revealButton.ButtonActive = CanReveal();

                bool broodlord = SHModel.Instance.GenestealerData.HasBroodlord && currentUnit.BlipCapacity == 3 && !SHModel.Instance.GenestealerData.BroodlordRevealed;

                revealBroodlordButton.Visible = broodlord;

                if (broodlord)
                    revealBroodlordButton.ButtonActive = CanReveal();
            }
            else
            {
                if (currentUnit.ClassID == UnitClassID.Genestealer)
                    UnitName = Localizer.GetText("GAME_TEXT_UNITPANEL_GS_GENESTEALER");
                else
                    UnitName = Localizer.GetText("GAME_TEXT_UNITPANEL_GS_BROODLORD");

                revealButton.Visible = false;
                revealBroodlordButton.Visible = false;

                // The weapon button appears only outside a lurk place; for a lurking unit it was
                // already hidden above.
                if (currentUnit.LurkPlace == null)
                {
                    primaryWeaponButton.Visible = true;
                    var weapons = currentUnit.GetWeapons();
                    if (ActionManager.Instance.IsAvailable(typeof(ActivateItemActionView), weapons[0]))
                        primaryWeaponButton.Inactive = false;
                    else
                        primaryWeaponButton.Inactive = true;
                }

            }

            if (ActionManager.Instance.IsAvailable(typeof(UseLadderActionView)))
            {
                useLadderButton.Visible = true;
                useLadderButton.Inactive = false;
                useLadderButton.enabled = true;
            }
            else
                useLadderButton.Visible = false;


            // Despite its name, inputState is true when the game is not taking user input; either
            // flag greys out every visible button during layout.
            bool unitAsync = UnitManager.GetInstance(currentUnit).AsyncEvent != null;
            bool inputState = StateManager.State != GameStates.UserInput;

            //AlignButtonsInPanel:
            float xPos = 0;
            float dpadlPos = 0;

            float dpadrPos = 0;

            bool first = true;
            // DpadL is set to -16 once the first visible button is found, and DpadR follows the
            // right edge after the last one; with no visible buttons both stay at 0. Example with
            // 2 visible buttons: xPos becomes 92 - 10 = 82, the container sits at -41, DpadL at
            // -19 and DpadR at 102.
            foreach (ActionButton b in actionButtons)
                if (b.Visible)
                {
                    if (first)
                    {
                        first = false;
                        dpadlPos = -16;
                    }
                    b.transform.localPosition = new Vector3(xPos, 0, 0);
                    xPos += 46;

                    dpadrPos = xPos;
                    if (unitAsync || inputState)
                        b.Inactive = true;
                }
            xPos -= 10;

            Vector3 vec = buttonContainer.localPosition;
            vec.x = -Mathf.Round(xPos / 2);
            buttonContainer.localPosition = vec;

            DpadL.transform.localPosition = new Vector3(dpadlPos - 3, -18.5f, 0);
            DpadR.transform.localPosition = new Vector3(dpadrPos + 10, -18.5f, 0);
        }

        /// <summary>
        /// Previews a cost by blinking the pips it would consume. Example: PersonalAP 4 and cost 2
        /// leave 2, so pips 3 and 4 blink; a cost of 0 stops all blinking.
        /// </summary>
        public void IndicateCost(int totalCost)
        {
            int currentAp = currentUnit.PersonalAP;
            int remainigAp = currentAp - totalCost;
            for (int i = 0; i < currentAp; ++i)
            {
                BlinkSprite bs = actionPointsSprites[i].GetComponent<BlinkSprite>();
                if (i + 1 <= remainigAp)
                    bs.enabled = false;
                else
                    bs.enabled = true;
            }
        }

        /// <summary>
        /// Ignored outside UserInput; while the unit has a pending async event the panel is
        /// deactivated instead. Buttons are told apart by GameObject name, except the ladder
        /// button, which is matched by reference.
        /// </summary>
        private void ActionButtonClicked(MonoBehaviour sender)
        {
            if (StateManager.State != GameStates.UserInput)
                return;

            if (UnitManager.GetInstance(currentUnit).AsyncEvent != null)
            {
                Active = false;
                return;
            }
            Active = true;

            if(sender.name == "interact")
            {
                ActionManager.Instance.SafeSelectAction(typeof(ActivateObjectActionView));
            } else if(sender.name == "attack")
            {
                SHWeapon wpn = currentUnit.GetWeapons()[0];
                if (ActionManager.Instance.IsAvailable(typeof(ActivateItemActionView), wpn))
                    ActionManager.Instance.SafeSelectAction(typeof(ActivateItemActionView), wpn);
            }
            else if (sender.name == "exitLurk")
            {
                // Leaving a lurk place is a placement of the unit on that place's EntryPoint.
                ActionManager.Instance.PerformAction(new PlaceUnitAction(currentUnit, currentUnit.LurkPlace.EntryPoint, false));
            }
            else if (sender.name == "reveal")
            {
                ActionManager.Instance.PerformAction(new BlipRevealAction(currentUnit, true));
            }
            else if (sender.name == "revealBroodlord")
            {
                // Same reveal action as a normal reveal, with the Broodlord flag set before it is
                // performed.
                var ba = new BlipRevealAction(currentUnit, true);
                ba.Broodlord = true;
                ActionManager.Instance.PerformAction(ba);
            }
            else if (sender == useLadderButton)
            {
                ActionManager.Instance.SafeSelectActionView(typeof(UseLadderActionView));
            }

        }

        /// <summary>
        /// The button named primaryWeapon takes its cost from the unit's first weapon; every other
        /// button uses its own ActionCost.
        /// </summary>
        private void OnRollOverActionButton(ActionButton sender)
        {
            int cost = 0;
            if (sender.name == "primaryWeapon")
            {
                SHWeapon wpn = currentUnit.GetWeapon(0);
                cost = wpn.ApCost;
            }
            else
            {
                cost = sender.ActionCost;
            }

            IndicateCost(cost);
        }

        private void OnRollOutActionButton(ActionButton sender)
        {
            IndicateCost(0);
        }

        /// <summary>
        /// The camera target is computed from whatever unit SHTurnController reports right after
        /// the switch message is sent.
        /// </summary>
        void PreviousUnitClicked(object sender)
        {
            MessageBroker.Instance.SendMessage(InputManagerQueues.Default, this, InputManagerMessages.SwitchUnitBack);
            Vector3 pos = GSUnitsPanel.GetPositionFromUnit(SHTurnController.Instance.GetCurrentUnit(), CameraManager.Instance.OverviewCamera.GetTargetPosition());
            CameraManager.Instance.OverviewCamera.PanTo(pos, false);
        }

        private void NextUnitClicked(object sender)
        {
            MessageBroker.Instance.SendMessage(InputManagerQueues.Default, this, InputManagerMessages.SwitchUnit);
            Vector3 pos = GSUnitsPanel.GetPositionFromUnit(SHTurnController.Instance.GetCurrentUnit(), CameraManager.Instance.OverviewCamera.GetTargetPosition());
            CameraManager.Instance.OverviewCamera.PanTo(pos, false);
        }
        /// <summary>
        /// Only the EndUnitTurn parameter is handled; other forwarded parameters are ignored.
        /// </summary>
        private void OnButtonClicked(ForwardEvent.SenderParameters parameters)
        {
            if (parameters.Parameter == "EndUnitTurn")
            {
                ActionManager.Instance.PerformAction(new EndUnitTurnAction(currentUnit.Id));
            }
        }
    }
}
