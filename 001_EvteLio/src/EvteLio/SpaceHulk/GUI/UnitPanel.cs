/*
 * Drives the in-game HUD strip for the selected unit: a name banner, action-point pips, an ammo or
 * psi readout, and a row of action buttons. OnAwake collects every child ActionButton in
 * ListPriority order, and that order sets both the left-to-right layout and the gamepad navigation
 * order. UpdateUnit is the main refresh. It hides the panel for dead, out-of-play, off-map or
 * object units and rebuilds the weapon buttons when the unit id changes. It then sets each
 * button's visibility and inactive state from ActionManager availability and AP cost, and finally
 * lays out the visible buttons. Clicks go through ActionButtonClicked to ActionManager or
 * LibrarianActions and then refresh the panel; rollovers preview costs that IndicateCost turns
 * into blinking pips.
 */
using Game.Model;
using System;
using System.Collections.Generic;
using EvteLio.MissionControlSystem;
using EvteLio.SpaceHulk.CameraSystem;
using EvteLio.SpaceHulk.GamePad;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// Implements IGamePadPanel by passing Left, Right and Activate to a helper built over the
    /// sorted button array.
    /// </summary>
    public class UnitPanel : Panel, IGamePadPanel
    {
        #region UI Elements

        [SerializeField] private UILabel nameLabel; //< Current unit name.
        [SerializeField] private UISprite nameLabelBack; //< Current unit name background.

        [SerializeField] private ActionButton primaryWeaponButton; //< Weapon primary button.
        [SerializeField] private ActionButton secondaryWeaponButton; //< Weapon secondary button.
        [SerializeField] private ActionButton interactButton; //< Action button.
        [SerializeField] private ActionButton overwatchButton; //< Action button.
        [SerializeField] private ActionButton guardButton; //< Action button.
        [SerializeField] private ActionButton unjamButton; //< Action button.
        [SerializeField] private ActionButton reloadButton; //< Action button.
        [SerializeField] private ActionButton freeShotButton; //< Action button.
        /// <summary>
        /// Shown only while the unit carries an object; clicking it selects PassObjectActionView.
        /// </summary>
        [SerializeField] private ActionButton _objectButton; //< Action button.
        [SerializeField] private ActionButton activateObjectButton; //< Action button.
        [SerializeField] private ActionButton reviveButton; //< Action button.
        [SerializeField] private ActionButton actionZoneButton; //< Action button.

        [SerializeField] private UILabel psiPointsLabel; //< Text box displaying the Librarian's PSI Points.
        [SerializeField] private ActionButton librarianPrescience; //< Librarian-specific action button.
        [SerializeField] private ActionButton librarianForceBarrier; //< Librarian-specific action button.
        [SerializeField] private ActionButton librarianPsiStormTarget; //< Librarian-specific action button.
        [SerializeField] private ActionButton librarianPsiStormArea; //< Librarian-specific action button.


        /// <summary>
        /// Pip i is lit when i + 1 is at most the unit's available points, so the array length caps
        /// how many points can be shown. Every pip needs a BlinkSprite component, which
        /// RedrawActionPoints clears and IndicateCost switches on.
        /// </summary>
        [SerializeField] private UISprite[] actionPointsSprites; //< Points indicator.
        /// <summary>
        /// Shown in place of the ammo count when the ranged weapon's Ammo is 0.
        /// </summary>
        [SerializeField] private UISprite unlimitedAmmoSprite;
        [SerializeField] private BoxCollider modalPreventer;
        [SerializeField] private PrevNextButtons prevNextButtons;

        /// <summary>
        /// Normally shows loaded over total ammo, such as 7/20; for a Librarian UpdateUnit reuses
        /// it to show psi points.
        /// </summary>
        [SerializeField] private UILabel AmmoCount;
        [SerializeField] private UISprite ammoIcon;

        /// <summary>
        /// Shifted left by half the laid-out row width so the visible buttons stay centred.
        /// </summary>
        [SerializeField] private Transform buttonContainer;
        /// <summary>
        /// Shown or hidden together with this panel by OnEnable and OnDisable.
        /// </summary>
        [SerializeField] private UIPanel povPanel;

        [SerializeField] private SquadPanel squadPanel;
        [SerializeField] private ActionButton useLadderButton;

        /// <summary>
        /// Moved to the left and right ends of the visible button row at the end of every
        /// UpdateUnit.
        /// </summary>
        public GameObject DpadL;
        public GameObject DpadR;
        public Transform WiiUGamepadButtonContainer;

        #endregion UI Elements

        #region Variables

        /// <summary>
        /// Written by InitUnitPanel, UpdateUnit and IndicateCost; RedrawActionPoints and
        /// SetSelection read it, so they need one of those to have run first.
        /// </summary>
        private SHUnit currentUnit; //< The selected unit.

        /// <summary>
        /// Every ActionButton under the panel, including inactive ones, sorted by ascending
        /// ListPriority; iteration order is the on-screen order.
        /// </summary>
        private ActionButton[] actionButtons; //< The performable actions.

        /// <summary>
        /// Computed once in OnAwake; zones added to the model later are not picked up, so the
        /// action zone button then stays hidden.
        /// </summary>
        private bool hasActionZones;

        private GamePadPanelButtonsHelper gamePadPanel;
        #endregion Variables

        #region Properties

        /// <summary>
        /// The unit name.
        /// </summary>
        public string UnitName
        {
            set
            {
                // The label's rendered width (relative size times scale) sizes both the arrows and
                // the background. For example, a width of 100 gives arrows 115 wide and a
                // background 170 wide.
                this.nameLabel.text = value.ToUpper();
                float nameLength = this.nameLabel.relativeSize.x * this.nameLabel.transform.localScale.x;
                // The previous/next arrows appear only when the selected squad has more than one
                // unit to cycle through.
                if (SquadPanel.Instance.NumberOfUnitsInSelectedSquad() > 1)
                {
                    this.prevNextButtons.Visible = true;
                    this.prevNextButtons.SetWidth(nameLength + 15);
                }
                else
                {
                    this.prevNextButtons.Visible = false;
                }

                Vector3 nameBackScale = this.nameLabelBack.transform.localScale;
                nameBackScale.x = nameLength + 70;
                this.nameLabelBack.transform.localScale = nameBackScale;
            }
        }

        #endregion Properties

        #region Event callbacks

        protected override void OnAwake()
        {
            // Passing true also collects buttons on inactive objects, so buttons hidden now can
            // still be laid out when they become visible.
            this.actionButtons = GetComponentsInChildren<ActionButton>(true);

            List<ActionButton> list = new List<ActionButton>(this.actionButtons);
            // List.Sort is not stable, so buttons with equal ListPriority may come out in any
            // relative order.
            list.Sort(delegate (ActionButton p1, ActionButton p2)
            {
                return p1.ListPriority.CompareTo(p2.ListPriority);
            }
            );

            this.actionButtons = list.ToArray();

            this.gamePadPanel = new GamePadPanelButtonsHelper(actionButtons, null);

            hasActionZones = false;
            // Reads the model's zones at wake time; if they are not loaded yet, hasActionZones
            // stays false.
            foreach (ZoneEntity ze in SHModel.Instance.Zones)
            {
                if (ze is ActionZoneEntity)
                {
                    hasActionZones = true;
                    break;
                }
            }
        }

        protected override void OnStart()
        {
            this.uiPanel.enabled = true;
        }

        /// <summary>
        /// Initializes all buttons so that they function in compliance with the player's units.
        /// </summary>
        /// <param name="unit">The player's currently-selected unit.</param>
        private void InitUnitPanel(SHUnit unit)
        {
            // currentUnit is assigned first because RedrawActionPoints, called below, reads it.
            this.currentUnit = unit;
            this.UnitName = unit.LocalizedName;

            // The unit needs at least one weapon, or indexing weapons[0] throws. A third or later
            // weapon never gets a button.
            List<SHWeapon> weapons = unit.GetWeapons();
            SHWeapon weapon = weapons[0];
            ActionButton button = this.primaryWeaponButton;

            button.ToolTipText = Localizer.GetText(weapon.GetWeaponKit().NameKey);
            button.ActionCost = weapon.ApCost;

            // The secondary button is shown only for units with two or more weapons; its tooltip
            // and cost come from weapons[1].
            if (weapons.Count > 1)
            {
                this.secondaryWeaponButton.Visible = true;
                weapon = weapons[1];
                button = this.secondaryWeaponButton;

                button.ToolTipText = Localizer.GetText(weapon.GetWeaponKit().NameKey);
                button.ActionCost = weapon.ApCost;
            }
            else
            {
                this.secondaryWeaponButton.Visible = false;
            }

            this.RedrawActionPoints();

            // Overwatch visibility is set only here, so it changes only when a different unit is
            // selected; UpdateUnit sets only its Inactive state.
            this.overwatchButton.Visible = unit.GetOverwatchWeapon() != null;

            if (POVCamera.Instance != null)
                POVCamera.Instance.TargetUnit = unit;

            // Adjust camera view to selected unit
            if (new Vector3(3000, 3000, 3000) != unit.View.transform.position)
                CameraManager.Instance.OverviewCamera.PanTo(unit.View.transform.position, false);

            // Keeps the squad panel's selected squad in step with the unit shown here.
            this.squadPanel.SetSelectedSquad(this.currentUnit);
        }

        /// <summary>
        /// Switches the currently active head-down display on.
        /// </summary>
        private void OnEnable()
        {
            // The POV panel follows the POVCamera system setting each time this panel is enabled.
            if (this.povPanel != null)
                this.povPanel.gameObject.SetActive(SystemSettings.Instance.POVCamera);
        }

        /// <summary>
        /// Switches the currently active head-down display off.
        /// </summary>
        private void OnDisable()
        {
            if (this.povPanel != null)
                this.povPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Redraws the current player's remaining action points.
        /// </summary>
        private void RedrawActionPoints()
        {
            // Uses PersonalAP, while UpdateUnit's cost checks use unit.AP. A unit flagged SkipTurn
            // shows no pips.
            int aps = currentUnit.PersonalAP;

            if (currentUnit.SkipTurn)
                aps = 0;

            // Every blink is cleared, so any cost preview from IndicateCost stops. For example,
            // with 4 sprites and 2 points, pips 0 and 1 are lit and pips 2 and 3 are hidden.
            for (int i = 0; i < this.actionPointsSprites.Length; i++)
            {
                this.actionPointsSprites[i].GetComponent<BlinkSprite>().enabled = false;
                if (i + 1 <= aps)
                    this.actionPointsSprites[i].enabled = true;
                else
                    this.actionPointsSprites[i].enabled = false;
            }
        }

        /// <summary>
        /// Only a ranged weapon with more than one clip counts; a unit without a ranged weapon, or
        /// with a one-clip weapon, gets false and the reload button is hidden.
        /// </summary>
        private bool HasReloadableWeapon(SHUnit unit)
        {
            SHWeapon weapon = unit.GetRangeWeapon();
            if (weapon == null)
                return false;
            return weapon.Clips > 1;
        }


        /// <summary>
        /// Updates the values of the player's unit-related UI elements such as buttons.
        /// </summary>
        /// <param name="unit">The currently selected unit.</param>
        public void UpdateUnit(SHUnit unit)
        {
            // Returns while the panel object is inactive, so a panel hidden by the branch below is
            // not shown again by later calls to this method.
            if (!this.gameObject.activeSelf) return;

            if (unit == null) return;
            // Units that cannot act hide the whole panel instead of showing disabled buttons.
            if (unit == null || unit.IsDead() || unit.IsOutOfPlay() || unit.ExitedMap || unit.ObjectUnit)
            {
                IngameGUIManager.SetActive(this.gameObject, false);
                return;
            }
            IngameGUIManager.SetActive(this.gameObject, true);

            // Rebuilds names, tooltips and weapon costs only when the unit id changes, not on
            // every refresh.
            if (this.currentUnit == null || unit.Id != this.currentUnit.Id)
                this.InitUnitPanel(unit);

            // Handles a new instance that has the same id: the reference is updated without a full
            // rebuild.
            if (unit != this.currentUnit)
                this.currentUnit = unit;

            // Each button whose cost is compared against this value is marked inactive when the
            // cost is higher; for example, a cost of 2 with 1 AP left greys the button out.
            int AP = unit.AP;

            // Revive and interact share one slot: when revive is available, interact is hidden;
            // otherwise ProcessInteractButton hides revive.
            if (ActionManager.Instance.IsAvailable(typeof(UnitReviveActionView)))
            {
                this.reviveButton.Visible = true;
                this.reviveButton.Selected = false;
                this.reviveButton.Inactive = GetButtonCost(this.reviveButton) > AP;
                this.interactButton.Visible = false;
            }
            else
                ProcessInteractButton();

            // The action zone button needs both action zones in the map and one on the unit's
            // tile. It greys out when CustomActionView is unavailable, and its AP cost is shown
            // but not compared with AP here.
            ActionZoneEntity actionZone = unit.SafeTile.GetZone<ActionZoneEntity>();
            if (this.hasActionZones && actionZone != null)
            {
                this.actionZoneButton.Visible = true;
                this.actionZoneButton.ToolTipText = actionZone.LocalizedActionDesctiption;
                this.actionZoneButton.ActionCost = actionZone.APRequired;

                if (ActionManager.Instance.IsAvailable(typeof(CustomActionView)))
                {
                    this.actionZoneButton.Inactive = false;
                }
                else
                {
                    this.actionZoneButton.Inactive = true;
                }
            }
            else this.actionZoneButton.Visible = false;

            // The ladder button stays hidden unless UseLadderActionView is available, and it is
            // greyed out when its cost exceeds AP.
            if (ActionManager.Instance.IsAvailable(typeof(UseLadderActionView)))
            {
                this.useLadderButton.Visible = true;
                this.useLadderButton.Inactive = GetButtonCost(this.useLadderButton) > AP;
                this.useLadderButton.enabled = true;
            }
            else this.useLadderButton.Visible = false;

            // Overwatch is greyed out when its action view is unavailable or too costly, but it
            // stays visible.
            if (ActionManager.Instance.IsAvailable(typeof(OverwatchActionView)))
            {
                this.overwatchButton.Inactive = GetButtonCost(this.overwatchButton) > AP;
                this.overwatchButton.Selected = false;
            }
            else
                this.overwatchButton.Inactive = true;

            if (ActionManager.Instance.IsAvailable(typeof(GuardActionView)))
            {
                this.guardButton.Inactive = GetButtonCost(this.guardButton) > AP;
                this.guardButton.Selected = false;
            }
            else
                this.guardButton.Inactive = true;

            // Unjam takes the primary weapon button's place in the row while a jam can be cleared;
            // unjam itself is never greyed out here.
            if (ActionManager.Instance.IsAvailable(typeof(UnjamActionView)))
            {
                this.unjamButton.Visible = true;
                this.unjamButton.Inactive = false;
                this.unjamButton.Selected = false;
                this.primaryWeaponButton.Visible = false;
            }
            else
            {
                this.unjamButton.Visible = false;
                this.primaryWeaponButton.Visible = true;
                this.primaryWeaponButton.Selected = false;
            }

            // The free shot button is hidden unless a free-shot target action is available.
            if (ActionManager.Instance.IsAvailable(typeof(SelectFreeShotTargetActionView)))
            {
                this.freeShotButton.Visible = true;
                this.freeShotButton.Inactive = GetButtonCost(this.freeShotButton) > AP;
                this.freeShotButton.Selected = false;
            }
            else
                this.freeShotButton.Visible = false;

            // Reload is shown for any multi-clip ranged weapon. It is active only when
            // ReloadActionView is available, RemainClips is above 0, and the cost fits in AP.
            if (HasReloadableWeapon(unit))
            {
                this.reloadButton.Visible = true;
                if (ActionManager.Instance.IsAvailable(typeof(ReloadActionView)))
                {
                    SHWeapon weapon = unit.GetRangeWeapon();
                    if (weapon.RemainClips > 0)
                        this.reloadButton.Inactive = GetButtonCost(this.reloadButton) > AP;
                    else this.reloadButton.Inactive = true;
                }
                else
                    this.reloadButton.Inactive = true;
                this.reloadButton.Selected = false;
            }
            else
                this.reloadButton.Visible = false;

            // The object button is visible while the unit holds an object and greyed out unless
            // passing is available and affordable.
            if (unit.HasObject())
            {
                this._objectButton.Visible = true;
                if (ActionManager.Instance.IsAvailable(typeof(PassObjectActionView)))
                {
                    this._objectButton.Inactive = GetButtonCost(this._objectButton) > AP;
                }
                else
                    this._objectButton.Inactive = true;

                this._objectButton.Selected = false;
            }
            else
                this._objectButton.Visible = false;

            // Pips are redrawn on every update because AP may have changed since InitUnitPanel.
            RedrawActionPoints();

            // Get currently loaded weapon
            SHWeapon rangeWeapon = unit.GetRangeWeapon();
            // The is test is false for null, so a unit with no ranged weapon hides all three ammo
            // elements.
            if (rangeWeapon is SHWeapon)
            {
                // special case for unlimited ammo - symbol
                if (rangeWeapon.Ammo == 0)
                {
                    this.unlimitedAmmoSprite.enabled = true;
                    this.AmmoCount.enabled = false;
                }
                else
                {
                    // found some value - unlimited ammo toogled off
                    this.unlimitedAmmoSprite.enabled = false;
                    this.AmmoCount.enabled = true;
                    this.AmmoCount.text = rangeWeapon.LoadedAmmo + "/" + rangeWeapon.Ammo;
                }

                this.ammoIcon.enabled = true;
                // The icon sprite name is the weapon kit's Icon with "Ammo" appended, so each kit
                // needs a matching sprite in the atlas.
                this.ammoIcon.spriteName = rangeWeapon.GetWeaponKit().Icon + "Ammo";
            }
            else
            {
                this.unlimitedAmmoSprite.enabled = false;
                this.AmmoCount.enabled = false;
                this.ammoIcon.enabled = false;
            }

            // - Selecting the weapon
            List<SHWeapon> weapons = this.currentUnit.GetWeapons();

            // Each weapon button's availability is checked against that specific weapon, so one
            // weapon can be usable while the other is not.
            if (ActionManager.Instance.IsAvailable(typeof(ActivateItemActionView), weapons[0]))
                this.primaryWeaponButton.Inactive = false;
            else
                this.primaryWeaponButton.Inactive = true;
            this.primaryWeaponButton.Selected = false;

            if (weapons.Count > 1)
            {
                if (ActionManager.Instance.IsAvailable(typeof(ActivateItemActionView), weapons[1]))
                    this.secondaryWeaponButton.Inactive = false;
                else
                    this.secondaryWeaponButton.Inactive = true;

            }
            // Selected is cleared even when the secondary button is hidden.
            this.secondaryWeaponButton.Selected = false;

            // The activate-kit button appears only when the unit has an activable kit that
            // ActionManager allows; the kit's cost and name fill its button.
            SHKit kit = this.currentUnit.GetActivableKit();
            if (kit != null && ActionManager.Instance.IsAvailable(typeof(ActivateItemActionView), kit))
            {
                this.activateObjectButton.Visible = true;
                this.activateObjectButton.Inactive = GetButtonCost(this.activateObjectButton) > AP;
                this.activateObjectButton.Selected = false;
                // The localized format string gets the kit's localized name as its single
                // argument.
                this.activateObjectButton.ToolTipText = string.Format(Localizer.GetText("GAME_TEXT_UNITPANEL_ACTIVATEKIT"), Localizer.GetText(kit.GetWeaponKit().NameKey));
                this.activateObjectButton.ActionCost = kit.ApCost;
            }
            else
                this.activateObjectButton.Visible = false;

            // This branch runs after the ammo section, so for a Librarian the psi points overwrite
            // the ammo text and the ammo icon is hidden.
            if (unit.ClassID == UnitClassID.Librarian)
            {
                this.librarianPrescience.Visible = true;
                this.librarianPrescience.Selected = false;

                this.librarianPrescience.Icon = LibrarianActions.Instance.GetIcon((int) LibrarianActions.LibrarianPsiAction.Prescience);
                this.librarianPrescience.ToolTipText = LibrarianActions.Instance.GetToolTip((int) LibrarianActions.LibrarianPsiAction.Prescience);

                this.librarianForceBarrier.Visible = true;
                this.librarianForceBarrier.Selected = false;
                this.librarianForceBarrier.Icon = LibrarianActions.Instance.GetIcon((int)LibrarianActions.LibrarianPsiAction.ForceBarrier);
                this.librarianForceBarrier.ToolTipText = LibrarianActions.Instance.GetToolTip((int)LibrarianActions.LibrarianPsiAction.ForceBarrier);
                this.librarianForceBarrier.AdditionalHintText = LibrarianActions.Instance.GetHintText((int)LibrarianActions.LibrarianPsiAction.ForceBarrier);

                // PsiStormTarget is shown for BloodAngels and hidden for SpaceWolves; for any
                // other chapter its Visible value is left as it was.
                if (SHModel.Instance.Chapter == UnitChapter.BloodAngels)
                {
                    this.librarianPsiStormTarget.Visible = true;
                    this.librarianPsiStormTarget.Selected = false;
                    this.librarianPsiStormTarget.Icon = LibrarianActions.Instance.GetIcon((int)LibrarianActions.LibrarianPsiAction.PsiStormTarget);
                    this.librarianPsiStormTarget.ToolTipText = LibrarianActions.Instance.GetToolTip((int)LibrarianActions.LibrarianPsiAction.PsiStormTarget);
                    this.librarianPsiStormTarget.AdditionalHintText = LibrarianActions.Instance.GetHintText((int)LibrarianActions.LibrarianPsiAction.PsiStormTarget);
                }

                if (SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
                {
                    // Psystorm on target isn't allowed by Space Wolves
                    this.librarianPsiStormTarget.Visible = false;
                }

                this.librarianPsiStormArea.Visible = true;
                this.librarianPsiStormArea.Selected = false;
                this.librarianPsiStormArea.Icon = LibrarianActions.Instance.GetIcon((int)LibrarianActions.LibrarianPsiAction.PsiStormArea);
                this.librarianPsiStormArea.ToolTipText = LibrarianActions.Instance.GetToolTip((int)LibrarianActions.LibrarianPsiAction.PsiStormArea);
                this.librarianPsiStormArea.AdditionalHintText = LibrarianActions.Instance.GetHintText((int)LibrarianActions.LibrarianPsiAction.PsiStormArea);

                this.psiPointsLabel.enabled = true;

                this.AmmoCount.text = "" + unit.PsiPoints;
                this.AmmoCount.enabled = true;
                this.unlimitedAmmoSprite.enabled = false;

                this.ammoIcon.enabled = false;

                // These use ButtonActive from LibrarianActions instead of the AP-based Inactive
                // checks used for the other buttons.
                this.librarianPrescience.ButtonActive = LibrarianActions.Instance.IsAvailable(LibrarianActions.LibrarianPsiAction.Prescience);
                this.librarianForceBarrier.ButtonActive = LibrarianActions.Instance.IsAvailable(LibrarianActions.LibrarianPsiAction.ForceBarrier);
                // PsiStormTarget's ButtonActive is refreshed only for BloodAngels, matching the
                // chapter in which it is shown.
                if (SHModel.Instance.Chapter == UnitChapter.BloodAngels)
                {
                    this.librarianPsiStormTarget.ButtonActive = LibrarianActions.Instance.IsAvailable(LibrarianActions.LibrarianPsiAction.PsiStormTarget);
                }
                this.librarianPsiStormArea.ButtonActive = LibrarianActions.Instance.IsAvailable(LibrarianActions.LibrarianPsiAction.PsiStormArea);
            }
            else
            {
                // For any other class, all four psi buttons and the psi points label are hidden.
                this.librarianPrescience.Visible = false;
                this.librarianForceBarrier.Visible = false;
                this.librarianPsiStormTarget.Visible = false;
                this.librarianPsiStormArea.Visible = false;

                this.psiPointsLabel.enabled = false;
            }

            // Disable for map moving. For LAN bulding too.
            bool asyncEventExists = UnitManager.GetInstance(unit).AsyncEvent != null;
            // A unit with a pending async event, or any game state other than UserInput, greys out
            // every visible button in the layout loop below.
            bool notUserInputState = StateManager.State != GameStates.UserInput;

            float additionalZ = 0;

            float leftDpad = 0;
            float rightDpad = 0;

            // Visible buttons are placed 46 apart starting at 0, and hidden ones leave no gap.
            // With three visible buttons they sit at 0, 46 and 92 and x ends at 138.
            bool first = true;
            float x = 0;
            foreach (ActionButton ab in this.actionButtons)
            {
                if (ab.Visible)
                {
                    if (first)
                    {
                        first = false;
                        // additionalZ stays 0, so the left marker is based on -16 whenever at
                        // least one button is visible.
                        leftDpad = additionalZ - 16;
                    }
       
                    ab.transform.localPosition = new Vector3(x, 0, 0);
                    x += 46;

                    rightDpad = x;


                    if (asyncEventExists || notUserInputState)
                    {
                        ab.Inactive = true;
                    }
                }
            }
            // Continuing the three-button case, x becomes 128, the container moves to -64, DpadL
            // goes to -19 and DpadR to 148. With no visible buttons the container moves to 5.
            x = x - 10;
            Vector3 vpp = this.buttonContainer.localPosition;
            vpp.x = -Mathf.Round(x/2);
            this.buttonContainer.localPosition = vpp;

            DpadL.transform.localPosition = new Vector3(leftDpad - 3, -18.5f, 0);
            DpadR.transform.localPosition = new Vector3(rightDpad + 10, -18.5f, 0);
        }

        /// <summary>
        /// The open-door tooltip and icon are defaults. InteractActionView takes precedence, and
        /// its cost, icon and tooltip come from the interactive object's logic.
        /// </summary>
        private void ProcessInteractButton()
        {
            this.reviveButton.Visible = false;

            this.interactButton.Visible = true;
            this.interactButton.Selected = false;

            this.interactButton.ToolTipText = Localizer.GetText("GAME_TEXT_UNITPANEL_OPENDOOR");
            this.interactButton.Icon = "OpenDoorButton";

            if (ActionManager.Instance.IsAvailable(typeof(InteractActionView)))
            {
                var action = ActionManager.Instance.FindActionView(typeof(InteractActionView)) as InteractActionView;
                this.interactButton.ButtonActive = true;
                this.interactButton.ActionCost = action.InteractiveObject.InteractiveLogic.GetCost();

                var icon = action.InteractiveObject.InteractiveLogic.GetIcon();
                // An empty icon or tooltip from the interactive logic falls back to a generic use
                // icon and the activate-object text.
                if (string.IsNullOrEmpty(icon))
                    this.interactButton.Icon = "UseButton";
                else
                    this.interactButton.Icon = icon;

                var tooltip = action.InteractiveObject.InteractiveLogic.GetLocalizedToolTip();
                if (string.IsNullOrEmpty(tooltip))
                {
                    this.interactButton.ToolTipText = Localizer.GetText("GAME_TEXT_UNITPANEL_ACTIVATE_OBJECT");
                }
                else
                {
                    this.interactButton.ToolTipText = tooltip;
                }
            }
            else if(ActionManager.Instance.IsAvailable(typeof(ActivateObjectActionView)))
            {
                // With only ActivateObjectActionView available, the button switches to close-door
                // text and icon when the found door is already open, and it uses the fixed
                // level-object AP cost.
                var action = ActionManager.Instance.FindActionView(typeof (ActivateObjectActionView)) as ActivateObjectActionView;
                SHDoor door = action.GetDoor();
                if (door != null && door.Opened)
                {
                    this.interactButton.ToolTipText = Localizer.GetText("GAME_TEXT_UNITPANEL_CLOSEDOOR");
                    this.interactButton.Icon = "CloseDoorButton";
                }
                this.interactButton.ButtonActive = true;
                this.interactButton.ActionCost = LevelObjectAction.APCost;
            }
            else
                this.interactButton.ButtonActive = false;
        }

        /// <summary>
        /// Marks the weapon button whose weapon is the same reference as the selected item. A null
        /// item clears both buttons, and a non-null item matching neither weapon leaves both
        /// Selected flags unchanged.
        /// </summary>
        private void SetSelection(SHUnitItem selectedUnitItem)
        {
            SHWeapon selectionWeapon = selectedUnitItem as SHWeapon;
            List<SHWeapon> weapons = this.currentUnit.GetWeapons();

            if (selectionWeapon == null)
            {
                this.primaryWeaponButton.Selected = false;
                this.secondaryWeaponButton.Selected = false;
            }
            else if (selectionWeapon == weapons[0])
            {
                this.primaryWeaponButton.Selected = true;
                this.secondaryWeaponButton.Selected = false;
            }
            else if (weapons.Count > 1 && selectionWeapon == weapons[1])
            {
                this.primaryWeaponButton.Selected = false;
                this.secondaryWeaponButton.Selected = true;
            }

            // Availability is refreshed here because selecting or deselecting an action can change
            // which weapons are usable.
            this.primaryWeaponButton.Inactive = !ActionManager.Instance.IsAvailable(typeof(ActivateItemActionView), weapons[0]);

            if (weapons.Count > 1)
                this.secondaryWeaponButton.Inactive = !ActionManager.Instance.IsAvailable(typeof(ActivateItemActionView), weapons[1]);
        }


        /// <summary>
        /// Only Selected and Deselected results change the panel; any other result is ignored.
        /// </summary>
        public void ActionSelectionChanged(SelectActionResult actionSelectionResult)
        {
            if (actionSelectionResult == SelectActionResult.Deselected)
            {
                SetSelection(null);
            }
            else if (actionSelectionResult == SelectActionResult.Selected)
            {
                // Only ActivateItemActionView carries a selected item, so any other current action
                // view clears the weapon highlight.
                ActivateItemActionView weaponAction = ActionManager.Instance.CurrentActionView as ActivateItemActionView;
                if (weaponAction != null)
                {
                    SetSelection(weaponAction.SelectedUnitItem);
                }
                else
                    SetSelection(null); 
            }
        }

        public void IndicateCost(int totalCost)
        {
            // Fetches the unit from the turn controller instead of trusting the stored one, and
            // overwrites currentUnit.
            this.currentUnit = SHTurnController.Instance.GetCurrentUnit();

            int aps = currentUnit.PersonalAP;

            if (currentUnit.SkipTurn)
                aps = 0;

            int preCalcAPs = aps - totalCost;
            // Blinks the pips the cost would use. With 4 points and a cost of 3, preCalcAPs is 1,
            // so pip 0 stays steady and pips 1 to 3 blink. The sprite array needs at least as many
            // entries as the unit has points.
            for (int i = 0; i < aps; i++)
            {
                BlinkSprite blink = this.actionPointsSprites[i].GetComponent<BlinkSprite>();
                if (i + 1 <= preCalcAPs)
                    blink.enabled = false;
                else
                    blink.enabled = true;

            }

            // Show cost in Command tab
            if (preCalcAPs < 0)
            {
                this.squadPanel.IndicateCommandPointCost(Mathf.Abs(preCalcAPs));
            }
            else
                this.squadPanel.IndicateCommandPointCost(0);
        }

        #endregion Panel action callbacks

        #region Actions
        /// <summary>
        /// Only sends a switch request on the default input queue; this panel changes nothing
        /// itself.
        /// </summary>
        public void PreviousUnitClicked(object sender)
        {
            MessageBroker.Instance.SendMessage(InputManagerQueues.Default, this, InputManagerMessages.SwitchUnitBack);
        }

        /// <summary>
        /// Same as PreviousUnitClicked, but asks for the next unit.
        /// </summary>
        public void NextUnitClicked(object sender)
        {
            MessageBroker.Instance.SendMessage(InputManagerQueues.Default, this, InputManagerMessages.SwitchUnit);
        }

        /// <summary>
        /// Activates whichever action the player picked.
        /// </summary>
        /// <param name="sender">The Unity object sent.</param>
        private void ActionButtonClicked(object sender)
        {
            // Clicks are ignored outside the UserInput state. A pending async event on the current
            // unit marks the panel inactive and drops the click.
            if (StateManager.State != GameStates.UserInput)
                return;
            SHUnit unit = Combat.TurnController.GetCurrentUnit() as SHUnit;
            if (UnitManager.GetInstance(unit).AsyncEvent != null)
            {
                this.Active = false;
                return;
            }
            this.Active = true;

            // The sender must be a Button, or the cast throws. Routing depends on the GameObject
            // names below, so renaming a button object in the scene stops its clicks from doing
            // anything.
            Button button = (Button)sender;
            if (button.name == "overwatch")
            {
                ActionManager.Instance.SafeSelectAction(typeof(OverwatchActionView));
            }
            else if (button.name == "guard")
            {
                ActionManager.Instance.SafeSelectAction(typeof(GuardActionView));
            }
            else if (button.name == "interact")
            {
                // Interact mirrors ProcessInteractButton: InteractActionView wins when available,
                // otherwise the door action is selected.
                if(ActionManager.Instance.IsAvailable(typeof(InteractActionView))) {
                    ActionManager.Instance.SafeSelectAction(typeof(InteractActionView));
                }
                else
                {
                    ActionManager.Instance.SafeSelectAction(typeof(ActivateObjectActionView));
                }
            }
            else if (button.name == "primaryWeapon")
            {
                // Weapon clicks pass the weapon itself, so ActionManager activates that specific
                // item.
                SHWeapon weapon = unit.GetWeapons()[0];
                ActionManager.Instance.SafeSelectAction(typeof(ActivateItemActionView), weapon);
            }
            else if (button.name == "secondaryWeapon")
            {
                SHWeapon weapon = unit.GetWeapons()[1];
                ActionManager.Instance.SafeSelectAction(typeof(ActivateItemActionView), weapon);
            }
            else if (button.name == "unjam")
            {
                ActionManager.Instance.SafeSelectAction(typeof(UnjamActionView));
            }
            else if (button.name == "reload")
            {
                ActionManager.Instance.SafeSelectActionView(typeof(ReloadActionView));
            }
            else if (button.name == "freeShot")
            {
                ActionManager.Instance.SafeSelectActionView(typeof(SelectFreeShotTargetActionView));
            }
            else if (button.name == "object")
            {
                ActionManager.Instance.SafeSelectActionView(typeof(PassObjectActionView));
            }
            else if (button.name == "activateObject")
            {
                ActionManager.Instance.SafeSelectActionView(typeof(ActivateItemActionView), unit.GetActivableKit());
            }
            else if (button.name == "actionZone")
            {
                // A click on the action zone button is dropped when CustomActionView is
                // unavailable.
                if (ActionManager.Instance.IsAvailable(typeof(CustomActionView)))
                {
                    ActionManager.Instance.SafeSelectAction(typeof(CustomActionView));
                }
            }
            else if (button.name == "revive")
            {
                ActionManager.Instance.SafeSelectActionView(typeof(UnitReviveActionView));
            }
            else if (button.name == "librarianPrescience")
            {
                LibrarianActions.Instance.PerformAction(LibrarianActions.LibrarianPsiAction.Prescience);
            }
            else if (button.name == "librarianForceBarrier")
            {
                LibrarianActions.Instance.PerformAction(LibrarianActions.LibrarianPsiAction.ForceBarrier);
            }
            else if (button.name == "librarianPsiStormTarget")
            {
                LibrarianActions.Instance.PerformAction(LibrarianActions.LibrarianPsiAction.PsiStormTarget);
            }
            else if (button.name == "librarianPsiStormArea")
            {
                LibrarianActions.Instance.PerformAction(LibrarianActions.LibrarianPsiAction.PsiStormArea);
            }
            else if (button == this.useLadderButton)
            {
                ActionManager.Instance.SafeSelectActionView(typeof(UseLadderActionView));
            }

            // Update unit panel (to apply new unit limitations - reduced AP count and so on)
            this.UpdateUnit(this.currentUnit);
        }

        /// <summary>
        /// Passes the hovered button's cost to IngameGUIManager for a preview;
        /// OnRollOutActionButton clears it by sending 0.
        /// </summary>
        private void OnRollOverActionButton(ActionButton sender)
        {
            IngameGUIManager.Instance.IndicateCost(GetButtonCost(sender));
        }

        /// <summary>
        /// Weapon and activate-kit costs are read live from the turn controller's current unit, not
        /// from the button's stored ActionCost; every other button uses ActionCost.
        /// </summary>
        private int GetButtonCost(ActionButton button)
        {
            int cost = 0;

            SHUnit unit = Combat.TurnController.GetCurrentUnit() as SHUnit;

            if (button.name == "activateObject")
            {
                SHKit kit = unit.GetActivableKit();
                cost = kit.ApCost;
            }
            else if (button.name == "primaryWeapon")
            {
                SHWeapon weapon = unit.GetWeapon(0);
                cost = weapon.ApCost;
            }
            else if (button.name == "secondaryWeapon")
            {
                SHWeapon weapon = unit.GetWeapon(1);
                cost = weapon.ApCost;
            }
            else
                cost = button.ActionCost;

            return cost;

        }

        private void OnRollOutActionButton(ActionButton sender)
        {
            IngameGUIManager.Instance.IndicateCost(0);
        }
        #endregion Actions


        #region IGamePadPanel implementation

        /// <summary>
        /// The three gamepad methods pass straight to the helper built in OnAwake, so they follow
        /// the ListPriority order of the buttons.
        /// </summary>
        public bool LeftButton()
        {
            return this.gamePadPanel.LeftButton();
        }

        public bool RightButton()
        {
            return this.gamePadPanel.RightButton();
        }

        public bool ActivatePressedButton()
        {
            return this.gamePadPanel.ActivatePressedButton();
        }

        #endregion IGamePadPanel implementation

        #region IMessageHandler implementation

        /// <summary>
        /// Logs and reports every message as unhandled.
        /// </summary>
        public bool OnHandle(GUIMessages message)
        {
            Debugger.LW("UnitPanel OnHandle");
            return false;
        }

        #endregion IMessageHandler implementation
    }
}
