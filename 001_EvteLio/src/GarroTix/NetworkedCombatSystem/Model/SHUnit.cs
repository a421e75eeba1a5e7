/*
 * Models one combat unit of either faction, layered on GameUnit. It holds the unit's turn state:
 * conscious, dormant, frozen, overwatch and guard modes, free turns, free shots, psi points,
 * sample extraction and carried items. Static unit data comes from a PlayerUnit looked up in
 * UnitsLoader by SHID and cached on first use. Spending AP splits by faction: Faction1 takes
 * personal AP first and then the shared CP held by SHModel, while Faction2 units drop out of the
 * turn once AP reaches zero unless they hold a free turn. Results go out as Combat.ActionResolver
 * events, game log messages and the static UnitEvent events.
 */
using Game.Model;
using Game.AI;
using Game.Model.Achievements;
using PS3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Stats;

namespace GarroTix.NetworkedCombatSystem.Model
{
    /// <summary>
    /// The NonSerialized fields are rebuilt on demand: playerUnit through GetPlayerUnit, and
    /// blockMovement through the blockMovementSet flag that the BlockMovement getter checks.
    /// </summary>
    [Serializable]
    public class SHUnit : GameUnit, ISerializable, IComparable
    {
        private LurkPlace lurkPlace;
        private bool mustLurk;
        private bool exitedMap;
        private double attackAngle;
        private bool selectedOnTurn;
        private bool unconscious;
        private bool dormant;
        private bool attackWake;
        private bool skipTurn;
        private bool revived;
        private int placeTurn;
        private int psiPoints;
        private bool psiPowerUsed;
        private bool overwatchMode;
        private bool guardMode;
        private bool hasFreeTurn;
        /// <summary>
        /// At most one of these two targets is set at a time, because GetFreeShotTarget returns
        /// either a unit or a door, never both.
        /// </summary>
        private SHUnit freeShotTargetUnit;
        private SHDoor freeShotTargetDoor;
        private AIUnitData aiData;
        private bool activeForTurn;
        private bool frozen;
        /// <summary>
        /// Auto-unjam counter: 0 is off, SetAutoUnjam sets it to 1, and TryAutoUnjam moves it from
        /// 1 to 2 and acts only when it reads 2.
        /// </summary>
        private int autoUnjam;
        [NonSerialized]
        private PlayerUnit playerUnit;
        [NonSerialized]
        private bool blockMovementSet;
        [NonSerialized]
        private bool blockMovement;
        /// <summary>
        /// Field initializers run for both constructors, including the deserialization one, so
        /// these defaults apply before any saved values are read.
        /// </summary>
        private int blipCapacity = 1;
        private string startWithObject = string.Empty;
        private bool pickable = true;
        /// <summary>
        /// -1 means no deployment tile; TileToDeploy converts between this id and an SHModel tile.
        /// </summary>
        private int tileToDeployId = -1;
        /// <summary>
        /// CompareTo orders units by this value.
        /// </summary>
        private string uniqueId = string.Empty;

        /// <summary>
        /// Only forwards to GameUnit. playerUnit stays null here until GetPlayerUnit fetches it
        /// again by SHID.
        /// </summary>
        protected SHUnit(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The base constructor receives the class id of the PlayerUnit registered under shid, as a
        /// string.
        /// </summary>
        public SHUnit(UnitSHID shid, int id)
            : base(UnitsLoader.Instance.PlayerUnits[shid].ClassID.ToString())
        {
            // SHID must be set before GetPlayerUnit, because that lookup is keyed on it.
            SHID = shid;
            Id = id;
            playerUnit = GetPlayerUnit();
            ClassID = playerUnit.ClassID;
            psiPoints = GetPlayerUnit().GetBaseStatValue(UnitStatsBase.PsiPoints);
            // Runs last, because it reads the Interact stat from the PlayerUnit cached just above.
            InitInteractiveLogic();
        }

        /// <summary>
        /// The events are static, so each subscriber hears about every unit, and the unit is passed
        /// as the argument.
        /// </summary>
        public delegate void UnitEvent(SHUnit unit);
        public static event UnitEvent OnUnitKilled;
        public static event UnitEvent OnUnitBecomesAlive;
        public static event UnitEvent OnBlipRevealed;

        // Why each event has Invoke method ? See http://unitygems.com/tips/getting-rid-of-eventhandler-warnings-in-unity-scripts/
        public static void OnUnitKilledEvent(SHUnit unit)
        {
            // With no subscriber the event field is null, so raising it is skipped rather than
            // throwing.
            if (OnUnitKilled != null)
            {
                OnUnitKilled(unit);
            }
        }

        public static void OnUnitBecomesAliveEvent(SHUnit unit)
        {
            if (OnUnitBecomesAlive != null)
            {
                OnUnitBecomesAlive(unit);
            }
        }

        public static void OnBlipRevealedEvent(SHUnit unit)
        {
            if (OnBlipRevealed != null)
            {
                OnBlipRevealed(unit);
            }
        }

        public UnitSHID SHID { get; private set; }
        public UnitClassID ClassID { get; private set; }
        public int BlipId { get; set; }
        public Squad Squad { get; private set; }
        public SHServoSkull ServoSkullLogic { get; set; }
        public InteractiveObject InteractiveLogic { get; private set; }
        public SHUnit Killer { get; set; }
        /// <summary>
        /// Stores only the tile id and resolves it through SHModel on every read. Assigning null
        /// stores the -1 sentinel.
        /// </summary>
        public SHTileModel TileToDeploy
        {
            get
            {
                if (tileToDeployId == -1)
                {
                    return null;
                }
                else
                {
                    return SHModel.Instance.GetTile(tileToDeployId);
                }
            }
            set
            {
                if (value == null)
                {
                    tileToDeployId = -1;
                }
                else
                {
                    tileToDeployId = value.Id;
                }
            }
        }
        public string UniqueId
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }
        public int BlipCapacity
        {
            get { return blipCapacity; }
            set { blipCapacity = value; }
        }
        public LurkPlace LurkPlace
        {
            get { return lurkPlace; }
            set { lurkPlace = value; }
        }
        public bool MustLurk
        {
            get { return mustLurk; }
            set { mustLurk = value; }
        }
        public bool ExitedMap
        {
            get { return exitedMap; }
        }

        /// <summary>
        /// Looks only at this unit's faction, the model's Chapter and its ClassID; no target is
        /// examined. Example: a Faction1 Terminator while Chapter is SpaceWolves returns 2, and a
        /// Faction2 unit returns 0.
        /// </summary>
        public int GetCloseAttackBonus()
        {
            // +1 for close attacks against Genestealers if Space Wolf
            // +1 for Termies and Librarians

            int bonus = 0;

            if (Faction == UnitFaction.Faction1 && SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
            {
                bonus++;
            }

            if (ClassID == UnitClassID.Terminator || ClassID == UnitClassID.Librarian)
            {
                bonus++;
            }

            return bonus;
        }

        public bool SelectedOnTurn
        {
            get { return selectedOnTurn; }
            set { selectedOnTurn = value; }
        }

        /// <summary>
        /// Sets the back-reference and then registers with the squad, so both sides stay in step
        /// when membership goes through here.
        /// </summary>
        public void PutToSquad(Squad squad)
        {
            this.Squad = squad;
            squad.AddUnit(this);
        }

        public string StartWithObject
        {
            get { return startWithObject; }
            set { startWithObject = value; }
        }

        public SHTileModel SafeTile
        {
            get { return base.SafeTile as SHTileModel; }
        }

        public bool HasShield()
        {
            // A null or empty ShieldId both count as having no shield.
            string shieldId = GetPlayerUnit().ShieldId;
            return shieldId != null && shieldId != string.Empty;
        }

        public double AttackAngle
        {
            get { return attackAngle; }
            set { attackAngle = value; }
        }

        public bool ActiveForTurn
        {
            get { return activeForTurn; }
        }

        public AIUnitData AIData
        {
            get { return aiData; }
            set { aiData = value; }
        }

        public bool Unconscious
        {
            get { return unconscious; }
            set { unconscious = value; }
        }

        /// <summary>
        /// Inverse view of Unconscious; both read and write the same field.
        /// </summary>
        public bool Conscious
        {
            get { return !Unconscious; }
            set { Unconscious = !value; }
        }

        public bool Dormant
        {
            get { return dormant; }
            set { dormant = value; }
        }

        public bool AttackWake
        {
            get { return attackWake; }
        }

        public bool Frozen
        {
            get { return frozen; }
        }

        public int PlaceTurn
        {
            get { return placeTurn; }
            set { placeTurn = value; }
        }

        public bool Revived
        {
            get { return revived; }
        }

        public bool SkipTurn
        {
            get { return skipTurn; }
            set { skipTurn = value; }
        }

        #region Action Points
        
        /// <summary>
        /// Comes from the MoveAP stat, clamped at zero by GetMoveAP, not from the ap field.
        /// </summary>
        public override int MaxAP
        {
            // Returns maxAP for current turn.
            get { return GetMoveAP(); } 
        }

        public override int MaxHealth
        {
            get { return 100; }
        }

        public override int Initiative
        {
            get { return 0; }
        }

        /// <summary>
        /// Checks run in order: SkipTurn and Unconscious both force 0 before any pooling. Only
        /// Faction1 non-object units add the shared CP, clamped at zero. Example: ap 2 and CP 3
        /// give 5; the same unit with SkipTurn set gives 0.
        /// </summary>
        public override int AP
        {
            get
            {
                if (SkipTurn)
                {
                    return 0;
                }

                if (this.Unconscious)
                {
                    return 0;
                }

                if (Faction == UnitFaction.Faction1 && !ObjectUnit)
                {
                    return PersonalAP + Math.Max(0, SHModel.Instance.CP);
                }
                else
                {
                    return PersonalAP;
                }
            }
        }

        public bool HasNothingToDo()
        {
            // True only when AP, psi points, the free turn and any usable free-shot weapon are all
            // spent.
            return AP <= 0 && psiPoints <= 0 && !HasFreeTurn && !HasFreeShot();
        }

        public int PersonalAP
        {
            // Raw ap clamped at zero, so the CP pooling in AP never adds a negative personal
            // value.
            get { return Math.Max(0, ap); }
        }

        protected void MarineRemoveAP(int val)
        {
            // Dead units, non-positive amounts and object units skip the CP logic and fall back to
            // GameUnit.RemoveAP.
            if (IsDead() || val <= 0 || ObjectUnit)
            {
                base.RemoveAP(val);
            }
            else
            {
                // Personal AP is used up first and CP covers the rest. Example: PersonalAP 2, val
                // 4 and CP 3 give ap 0 and CP 1. If CP were 1, the error is logged and neither
                // personal AP nor CP changes.
                if (PersonalAP < val)
                {
                    //
                    // Move beyond unit's AP (uses marine personal AP & CP)
                    //
                    int restToRemove = val - PersonalAP;
                    if (SHModel.Instance.CP < restToRemove)
                    {
                        Debugger.LogError("Cannot remove more than CP left !");
                        return;
                    }

                    ap = 0;
                    SHModel.Instance.UseCP(restToRemove);
                }
                else
                {
                    ap -= val;
                    if (ap < 0)
                    {
                        ap = 0;
                    }
                }
            }
        }
        
        /// <summary>
        /// For Faction2, AP is only PersonalAP, because CP pooling applies to Faction1. Example: ap
        /// 1 and val 1 with a free turn set ap to 0 and keep the unit active. Without the free
        /// turn, ap becomes 0 and activeForTurn is cleared.
        /// </summary>
        protected void GSRemoveAP(int val)
        {
            if (IsDead() || val <= 0)
            {
                base.RemoveAP(val);
            }
            else
            {
                // Exactly spending AP gives a free turn
                if (AP <= val && hasFreeTurn)
                {
                    // Also taken when AP reads 0 through SkipTurn or Unconscious, as long as a
                    // free turn is held.
                    ap = 0;
                }
                else
                {
                    ap -= val;
                    if (ap < 0)
                    {
                        ap = 0;
                    }
                }

                // If no more AP, and this is not a Free Turn then the unit is deactivated
                if (!hasFreeTurn && ap == 0)
                {
                    activeForTurn = false;
                }
            }
        }

        #endregion
        #region Psi

        public int PsiPoints
        {
            get { return psiPoints; }
            set { psiPoints = value; }
        }

        public bool PsiPowerUsed
        {
            get { return psiPowerUsed; }
            set { psiPowerUsed = value; }
        }

        #endregion
        #region Stats

        protected int GetModifiedStatValue(string statName)
        {
            // Delegates to the PlayerUnit, so any stat modifiers live there and not on this unit.
            PlayerUnit playerUnit = GetPlayerUnit();
            int statValue = playerUnit.GetModifiedStatValue(statName);
            return statValue;
        }
        
        #endregion

        /// <summary>
        /// Both paths clear Unconscious and raise OnUnitBecomesAlive. Only a revive by the player
        /// sets revived and SkipTurn, and SkipTurn makes AP read 0 until it is cleared.
        /// </summary>
        public void Revive(bool byPlayer)
        {
            Unconscious = false;
            if (byPlayer)
            {
                revived = true;
                SkipTurn = true;
                if (Faction == UnitFaction.Faction1)
                {
                    AchievementsHelper.SendMarineAwokenMessage(this);
                }
            }

            // Raises the event directly, with the same null check as OnUnitBecomesAliveEvent.
            if (OnUnitBecomesAlive != null)
            {
                OnUnitBecomesAlive(this);
            }
        }

        public void Hibernate()
        {
            Unconscious = true;
        }

        public void SetDormant()
        {
            // Repeat calls do nothing, so an attackWake already set is kept.
            if (dormant)
            {
                return;
            }

            dormant = true;
            attackWake = false;
            // Dormancy goes through Hibernate, so a dormant unit also reads as unconscious and
            // gets 0 AP.
            this.Hibernate();
        }

        public void SetWake()
        {
            // Only dormant units can be woken; calling this on an awake unit does not revive it.
            if (!dormant)
            {
                return;
            }

            dormant = false;
            attackWake = false;

            // Unit could get awoken, the next turn could be a return for the Blip turn
            this.Revive(false);
        }

        /// <summary>
        /// Only sets a flag on a dormant unit; it does not wake it. SetWake and SetDormant both
        /// clear the flag again.
        /// </summary>
        public void SetAttackWake()
        {
            if (!dormant)
            {
                return;
            }

            attackWake = true;
        }

        public void SetFrozen()
        {
            // Writes the fields directly, so unlike SetDormant it does not touch attackWake, and
            // it works even if the unit is already dormant.
            unconscious = true;
            frozen = true;
            dormant = true;
        }

        public void SetUnfrozen()
        {
            // Clears all three flags without raising OnUnitBecomesAlive, unlike SetWake.
            unconscious = false;
            frozen = false;
            dormant = false;
        }

        public int GetMoveAP()
        {
            // A negative modified MoveAP reads as 0.
            return Math.Max(0, GetModifiedStatValue(UnitStatsBase.MoveAP));
        }

        /// <summary>
        /// Object when player takes control of another Unit
        /// </summary>
        public override bool ObjectUnit
        {
            get
            {
                // Read from the stats on every access, while BlockMovement caches its stat value.
                PlayerUnit playerUnit = GetPlayerUnit();
                return playerUnit.Stats.GetBoolValue(UnitStatsBase.ObjectUnit);
            }
        }

        public bool BlockMovement
        {
            get
            {
                // The first read caches the stat. Because both fields are NonSerialized, a loaded
                // unit reads the stat again.
                if (!blockMovementSet)
                {
                    PlayerUnit playerUnit = GetPlayerUnit();
                    blockMovement = playerUnit.Stats.GetBoolValue(UnitStatsBase.BlockMovement);
                    blockMovementSet = true;
                }

                return blockMovement;
            }
        }

        public bool Pickable
        {
            get { return pickable; }
            set { pickable = value; }
        }

        public string GetObjectId()
        {
            PlayerUnit playerUnit = GetPlayerUnit();
            // The ObjectId stat is cast to string; PickObject uses it to find the weapon kit
            // definition.
            return (string)playerUnit.Stats.GetValue(UnitStatsBase.ObjectId);
        }

        public void DumpStats()
        {
            Debugger.LogError("Stats DUMP is not implemented");
        }

        public string GetStatsText()
        {
            return "NO IMPLEMENTED";
        }

        public bool OverwatchMode
        {
            get { return overwatchMode; }
        }

        public bool GuardMode
        {
            get { return guardMode; }
        }

        /// <summary>
        /// Does nothing while either mode is active, so switching from overwatch to guard needs
        /// ResetOverwatch first. guard true sets only guardMode and false sets only overwatchMode.
        /// </summary>
        public void SetOverwatch(bool guard)
        {
            if (overwatchMode || guardMode)
            {
                return;
            }

            overwatchMode = !guard;
            guardMode = guard;
            // The event carries the new modes and then false for both previous modes.
            Combat.ActionResolver.RegisterResultEvent(new OverwatchModeSwitchedEvent(this, overwatchMode, guardMode, false, false));
        }

        /// <summary>
        /// Does nothing when neither mode is active, so no empty switch event is registered.
        /// </summary>
        public void ResetOverwatch()
        {
            if (!overwatchMode && !guardMode)
            {
                return;
            }

            // Registered before the fields are cleared, so the event can carry the modes being
            // left.
            Combat.ActionResolver.RegisterResultEvent(new OverwatchModeSwitchedEvent(this, false, false, overwatchMode, guardMode));

            overwatchMode = false;
            guardMode = false;
        }

        /// <summary>
        /// Returns true if at least one enemy overwatch attack was processed against this unit.
        /// With sendEvents false, the attack events are gathered into overwatchEvents for the
        /// caller instead.
        /// </summary>
        public bool CheckOverwatchAttacksOnMe(bool sendEvents, out List<AttackEvent> overwatchEvents)
        {
            overwatchEvents = new List<AttackEvent>();

            // Overwatch reacts only while a non-Faction1 player is acting, only against
            // non-Faction1 units and never against a Blip.
            if (Combat.TurnController.GetCurrentPlayer().Faction == UnitFaction.Faction1)
            {
                return false;
            }

            if (faction == UnitFaction.Faction1)
            {
                return false;
            }

            if (ClassID == UnitClassID.Blip)
            {
                return false;
            }

            bool attackCameIn = false;

            // Loops over a copy, so changes that resolving attacks makes to SHModel.Instance.Units
            // do not affect the loop.
            List<GameUnit> allUnits = new List<GameUnit>(SHModel.Instance.Units);
            foreach (SHUnit unit in allUnits)
            {
                // Once this unit dies, no further overwatchers fire at it.
                if (IsDead())
                {
                    break;
                }

                if (unit.ObjectUnit)
                {
                    continue;
                }

                if (!unit.IsEnemy(this))
                {
                    continue;
                }

                if (unit.IsDead())
                {
                    continue;
                }

                if (unit.IsFree())
                {
                    continue;
                }

                if (!unit.OverwatchMode)
                {
                    continue;
                }

                // Guard mode does not fire here; only plain overwatch does.
                if (unit.GuardMode)
                {
                    continue;
                }

                SHWeapon weapon = unit.GetOverwatchWeapon();
                if (!weapon.CanDoOverwatchAttack(this))
                {
                    continue;
                }

                // Resolved immediately, one overwatcher at a time, in the order units appear in
                // the model.
                List<AttackEvent> attackEvents = Game.Model.Actions.ActivateItemAction.ProcessOverwatchAttack(unit, this, sendEvents);
                if (!sendEvents)
                {
                    overwatchEvents.AddRange(attackEvents);
                }

                attackCameIn = true;
            }

            return attackCameIn;
        }

        public void ActivateForTurn()
        {
            // GSRemoveAP clears this flag when a Faction2 unit runs out of AP without a free turn.
            activeForTurn = true;
        }

        public void DeactivateForTurn()
        {
            // Unlike ResetActiveForTurn, this also zeroes AP and drops any free turn.
            activeForTurn = false;
            SetAP(0);
            ResetFreeTurn();
        }

        public void ResetActiveForTurn()
        {
            activeForTurn = false;
        }

        /// <summary>
        /// Toggles the target: picking the current live target again clears the selection. A tile
        /// with no valid target logs an error and leaves the old target in place.
        /// </summary>
        public void SetFreeShotTarget(SHTileModel tile)
        {
            SHUnit unit;
            SHDoor door;
            GetFreeShotTarget(tile, this, out unit, out door);
            if (unit == null && door == null)
            {
                Debugger.LogError("Cannot set any shot target from tile: " + tile.Dump());
                return;
            }

            SHUnit currentUnit;
            SHDoor currentDoor;
            GetCurrentFreeShotTarget(out currentUnit, out currentDoor);

            if (currentUnit != null && currentUnit == unit)
            {
                ResetFreeShotTarget();
                return;
            }

            if (currentDoor != null && currentDoor == door)
            {
                ResetFreeShotTarget();
                return;
            }

            freeShotTargetUnit = unit;
            freeShotTargetDoor = door;
        }

        /// <summary>
        /// A unit takes priority over a door. Only Faction2 units qualify, and a Blip only while
        /// Dormant. A door counts only on an empty tile and only if it can be attacked with
        /// forUnit's range weapon. An occupied tile with an invalid unit yields neither.
        /// </summary>
        public static void GetFreeShotTarget(SHTileModel tile, SHUnit forUnit, out SHUnit unit, out SHDoor door)
        {
            unit = null;
            door = null;

            if (!tile.IsEmpty())
            {
                if (tile.Unit.Faction == UnitFaction.Faction2)
                {
                    if (tile.Unit.ClassID != UnitClassID.Blip || tile.Unit.Dormant)
                    {
                        // GS blip cannot be attacked except if dormant OR extracted in a Blip Container 
                        unit = tile.Unit as SHUnit;
                        return;
                    }
                }
            }

            if (tile.IsEmpty())
            {
                SHDoor levelObject = tile.GetLevelObject<SHDoor>();
                if (levelObject != null && levelObject.CanBeAttacked(forUnit, forUnit.GetRangeWeapon()))
                {
                    door = levelObject;
                }
            }
        }

        public void GetCurrentFreeShotTarget(out SHUnit currentUnit, out SHDoor currentDoor)
        {
            // A target unit that has since died reads as no target.
            if (freeShotTargetUnit != null && !freeShotTargetUnit.IsDead())
            {
                currentUnit = freeShotTargetUnit;
            }
            else
            {
                currentUnit = null;
            }

            // A door is reported only when there is no live unit target and the door is neither
            // Crashed nor Opened.
            if (currentUnit == null)
            {
                if (freeShotTargetDoor != null && !freeShotTargetDoor.Crashed)
                {
                    if (!freeShotTargetDoor.Opened)
                    {
                        currentDoor = freeShotTargetDoor;
                        return;
                    }
                }
            }

            currentDoor = null;
        }

        private void ResetFreeShotTarget()
        {
            freeShotTargetUnit = null;
            freeShotTargetDoor = null;
        }

        public void SetAutoUnjam()
        {
            autoUnjam = 1;
        }

        public void ResetAutoUnjam()
        {
            autoUnjam = 0;
        }

        /// <summary>
        /// Acts only during a Faction2 player's turn. Trace: SetAutoUnjam gives 1; the first call
        /// moves it to 2 and returns false; the next call, with CP 2, unjams the overwatch weapon,
        /// leaves CP at 1 and returns true. With CP 0 on that call, it resets and returns false.
        /// </summary>
        public bool TryAutoUnjam(bool duringMovement)
        {
            bool result = false;
            Player currentPlayer = SHTurnController.Instance.GetCurrentPlayer();
            if (currentPlayer.Faction != UnitFaction.Faction2)
            {
                return false;
            }
            if (autoUnjam == 1)
            {
                autoUnjam++;
                return false;
            }

            if (autoUnjam == 2 && SHModel.Instance.CP > 0)
            {
                SHWeapon weapon = GetOverwatchWeapon();
                weapon.Jammed = false;
                AchievementsHelper.SendUnjamMessage(weapon);
                SHModel.Instance.UseCP(1);
                SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_ROLLDICE_XUNJAMS"), LocalizedName));
                // During movement no UnjamEvent is registered; only the weapon state, CP and log
                // change.
                if (!duringMovement)
                {
                    Combat.ActionResolver.RegisterResultEvent(new UnjamEvent(this, weapon));
                }
                result = true;
            }

            // Every call that gets this far resets the counter, whether or not it unjammed, so one
            // SetAutoUnjam allows at most one attempt.
            ResetAutoUnjam();
            return result;
        }

        public override void OnTurnStarted()
        {

        }

        public PlayerUnit GetPlayerUnit()
        {
            // Lazy lookup by SHID; this also restores the NonSerialized cache after a load.
            if (playerUnit == null)
            {
                playerUnit = UnitsLoader.Instance.PlayerUnits[SHID];
            }
            return playerUnit;
        }

        // Returns one of SHUnitItems (device) which has Fire Sustain
        // Returns 'true' if unit has Fire Sustain Power Fist which could kill
        public object GetSustainedFireObject()
        {
            // Returns the SustainedFireObject of the first weapon, in container order, with
            // SustainKill above zero, or null when there is none.
            List<SHUnitItem> items = GetItems<SHUnitItem>();
            foreach(SHUnitItem item in items)
            {
                SHWeapon weapon = item as SHWeapon;
                if (weapon != null && weapon.SustainKill > 0)
                {
                    return weapon.SustainedFireObject;
                }
            }
            return null;
        }

        // Returns tile unit is facing...
        public SHTileModel GetFacingTile()
        {
            // Uses the current SafeTile and Direction, so the answer changes as soon as the unit
            // turns or moves.
            return SafeTile.GetTileInDirection(Direction);
        }

        // Returns 3 tiles unit is facing...
        public ArrayList Get3FacingTiles()
        {
            return SafeTile.Get3FacingTiles(Direction);
        }

        public bool HasItem(SHUnitItem item)
        {
            // Matches by item id in the container, not by reference.
            return Container.GetObject(item.Id) != null;
        }

        public bool IsOutOfPlay()
        {
            // Non-Faction2 units are never out of play by this rule.
            if(Faction != UnitFaction.Faction2)
            {
                return false;
            }

            if (IsFree() && LurkPlace == null)
            {
                // Means it is a dead Blip which hasn't been revived, or a dormant Blip
                return true;
            }

            // Only Genestealer and Broodlord units check their blip; any other free Faction2 unit
            // with a lurk place stays in play.
            if(ClassID != UnitClassID.Genestealer && ClassID != UnitClassID.Broodlord)
            {
                // Normal Blips must be killed to be out of play
                return false;
            }
            
            // BlipId is looked up as a unit id in SHModel.
            SHUnit belongingBlip = SHModel.Instance.GetUnit(BlipId);
            if (belongingBlip == null)
            {
                // Not normal
                return false;
            }

            // For GS which belongs a blip, then it is out of play while this blip is alive, or if the blip is dead & this GS still free
            if(!belongingBlip.IsDead() || (belongingBlip.IsDead()&& IsFree() && LurkPlace == null))
            {
                return true;
            }

            return false;
        }

        public override int Heal(int hp, GameUnit healer)
        {
            // Only a heal that restored more than zero HP is reported to StatMessages, with the
            // healer, the healed unit and the HP amount.
            int hpResult = base.Heal(hp, healer);
            if (hpResult > 0)
            {
                Hashtable healInfo = new Hashtable();
                healInfo["healer"] = healer;
                healInfo["haled"] = this;
                healInfo["hp"] = hpResult;
                MessageBroker.Instance.SendMessage(SystemQueues.StatMessages, this, StatMessages.UnitHealed, healInfo);
            }

            return hpResult;
        }

        /// <summary>
        /// Starts from the AI shared line-of-sight list for unit, adds the tile's up and down
        /// neighbours if missing, and keeps each tile that passes SHLoSCheck from tile, skipping
        /// tile itself. The range argument is not used in this body.
        /// </summary>
        public static ArrayList GetLoSTiles(SHUnit unit, SHTileModel tile, int range, SHUnit ignoreUnit)
        {
            ArrayList loSTiles = new ArrayList();
            List<SHTileModel> allTiles = Singleton<AISharedData>.Instance.GetLineOfSight(unit);

            if (tile.UpTile != null && !allTiles.Contains(tile.UpTile))
            {
                allTiles.Add(tile.UpTile);
            }
            if (tile.DownTile != null && !allTiles.Contains(tile.DownTile))
            {
                allTiles.Add(tile.DownTile);
            }

            // One dictionary is passed by ref to every SHLoSCheck call, so the checks can share
            // work done in earlier calls.
            Dictionary<int, bool> checkedTiles = new Dictionary<int, bool>();

            foreach (SHTileModel hitTile in allTiles)
            {
                if (hitTile.Id == tile.Id)
                {
                    continue;
                }

                if (!ActionHelper.Instance.SHLoSCheck(tile, hitTile, ignoreUnit, ref checkedTiles))
                {
                    continue;
                }
                loSTiles.Add(hitTile);
            }

            return loSTiles;
        }

        public bool HasEnemyInLoS()
        {
            ArrayList loSTiles = GetLoSTiles();
            foreach (SHTileModel hitTile in loSTiles)
            {
                // Any enemy on any line-of-sight tile is enough; the weapon and range are not
                // checked.
                if (!hitTile.IsEmpty() && hitTile.Unit.IsEnemy(this))
                {
                    return true;
                }
            }
            return false;
        }

        public ArrayList GetLoSTiles()
        {
            return GetLoSTiles(null);
        }

        public ArrayList GetLoSTiles(SHUnit ignoreUnit)
        {
            // Uses the unit's own SafeTile and int.MaxValue as the range.
            return GetLoSTiles(this, SafeTile, int.MaxValue, ignoreUnit);
        }

        public SHWeapon GetWeapon(int handId)
        {
            // Null if the hand holds nothing or holds a non-weapon item.
            return GetItemInHand(handId) as SHWeapon;
        }

        public List<SHWeapon> GetWeapons()
        {
            return GetItems<SHWeapon>();
        }

        public SHWeapon GetOverwatchWeapon()
        {
            // The first weapon in container order with Overwatch set, or null.
            List<SHWeapon> weapons = GetItems<SHWeapon>();
            foreach(SHWeapon weapon in weapons)
            {
                if(weapon.Overwatch)
                {
                    return weapon;
                }
            }
            return null;
        }

        public SHWeapon GetCloseWeapon()
        {
            List<SHWeapon> weapons = GetItems<SHWeapon>();
            foreach (SHWeapon weapon in weapons)
            {
                // Range exactly 1 is treated as close combat, while GetRangeWeapon takes anything
                // above 1.
                if (weapon.Range == 1)
                {
                    return weapon;
                }
            }
            return null;
        }

        public SHWeapon GetRangeWeapon()
        {
            List<SHWeapon> weapons = GetItems<SHWeapon>();
            foreach (SHWeapon weapon in weapons)
            {
                if (weapon.Range > 1)
                {
                    return weapon;
                }
            }
            return null;
        }

        public T GetItem<T>() where T: SHUnitItem
        {
            // The first item of type T in container order, or null.
            foreach (SHUnitItem item in container.Objects)
            {
                T shItem = item as T;
                if (shItem != null)
                {
                    return shItem;
                }
            }
            return null;
        }

        public SHKit GetKit()
        {
            // Returns the first SHKit, so HasObject and GetObjectIcon both look at that same kit.
            return GetItem<SHKit>();
        }

        public SHUnitItem GetItem(string id)
        {
            return Container.GetObject(id) as SHUnitItem;
        }

        public List<T> GetItems<T>() where T: SHUnitItem
        {
            List<T> result = new List<T>();
            foreach(SHUnitItem item in container.Objects)
            {
                T shItem = item as T;
                if (shItem != null)
                {
                    result.Add(shItem);
                }
            }
            return result;
        }

        public SHUnitItem GetItemInHand(int handId)
        {
            PlayerUnit playerUnit = GetPlayerUnit();
            // The hand's kit id comes from PlayerUnit; null or empty means an empty hand.
            string itemId = playerUnit.GetWeaponKitId(handId);
            if (itemId == null || itemId == string.Empty)
            {
                return null;
            }

            return GetItem(itemId);
        }

        public void PickObject(SHTileModel fromTile)
        {
            // Nothing happens without an object unit on the tile or when it is not Pickable.
            if (fromTile.ObjectUnit == null)
            {
                return;
            }

            if(!fromTile.ObjectUnit.Pickable)
            {
                return;
            }

            SHUnit objectUnit = fromTile.ObjectUnit;
            string objectId = objectUnit.GetObjectId();

            // A new item is built from the weapon kit definition matching the object's id. The
            // tile's object unit is then removed and the item added, so the object is never both
            // on the tile and carried.
            SHUnitItem itemPicked = WeaponKitsLoader.Instance.GetWeaponKit(objectId).CreateItem();
            fromTile.RemoveObjectUnit(objectUnit);
            Container.Add(itemPicked);

            AchievementsHelper.SendPickObjectMessage(this, itemPicked);
        }

        public SHUnit DropObject(SHKit objectItem, SHTileModel toTile)
        {
            // Reverse of PickObject: a free object unit with the matching id is taken from the
            // model, placed on the tile with a random direction, and the kit leaves the container.
            string objectId = objectItem.GetObjectId();
            SHUnit objectUnit = SHModel.Instance.GetFreeObjectUnit(objectId);
            if(objectUnit == null)
            {
                // With no free object unit, the kit stays in the container and null is returned.
                Debugger.LogError("Free object unit is not found: " + objectId);
                return null;
            }

            toTile.PoseObjectUnit(objectUnit);
            objectUnit.Direction = RandomDirection;

            Container.Remove(objectItem);
            return objectUnit;
        }

        public bool HasCat()
        {
            List<SHKit> kits = GetItems<SHKit>();
            foreach (SHKit kit in kits)
            {
                // Matches the kit Id against the CAT enum name as text.
                if (kit.Id == WeaponKitID.CAT.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasObject()
        {
            return GetKit() != null;
        }

        /// <summary>
        /// Returns Activable kit - for now it is Hadex charges
        /// </summary>
        /// <returns></returns>
        public SHKit GetActivableKit()
        {
            List<SHKit> kits = GetItems<SHKit>();
            foreach (SHKit kit in kits)
            {
                // Returns the first kit whose CanActivate is true, in container order.
                if (kit.CanActivate())
                {
                    return kit;
                }
            }
            return null;
        }

        public string GetObjectIcon()
        {
            SHKit kit = GetKit();
            if(kit == null)
            {
                // No kit gives an empty icon name rather than null.
                return string.Empty;
            }
            else
            {
                return kit.GetWeaponKit().Icon;
            }
        }

        public SHKit GetUnitObjectItem()
        {
            List<SHKit> kits = GetItems<SHKit>();
            foreach (SHKit kit in kits)
            {
                if (kit.IsUnitObjectItem())
                {
                    return kit;
                }
            }
            return null;
        }

        private void CheckDropObject()
        {
            // This method leads to the fact that UnitObjectItem must never be in 2 places (player & tile).
            // This class holds Unit and OnDestroy (not involuntarily died Unit) decide will item be dropped.
            // TileModel.OnDestroy

            SHKit kit = GetUnitObjectItem();
            if (kit != null && kit.CanDrop())
            {
                DropObject(kit, SafeTile);
            }
        }

        public bool CanDoFreeShot()
        {
            // Checks only that some MoveCombine weapon exists, not whether it is loaded or jammed.
            return faction == UnitFaction.Faction1 && HasMoveCombineWeapon();
        }

        public SHWeapon GetFreeShotWeapon()
        {
            List<SHWeapon> weapons = GetItems<SHWeapon>();
            foreach (SHWeapon weapon in weapons)
            {
                // A jammed weapon never counts as a free-shot weapon, so HasFreeShot and
                // HasNothingToDo ignore it.
                if (weapon.FreeShot && !weapon.Jammed)
                {
                    return weapon;
                }
            }
            return null;
        }

        public void SetFreeShot()
        {
            List<SHWeapon> weapons = GetItems<SHWeapon>();
            foreach (SHWeapon weapon in weapons)
            {
                // Only loaded MoveCombine weapons are armed, while ResetFreeShot clears every
                // MoveCombine weapon loaded or not.
                if (weapon.MoveCombine && weapon.IsLoaded())
                {
                    weapon.SetFreeShot();
                }
            }
        }

        public void ResetFreeShot()
        {
            List<SHWeapon> weapons = GetItems<SHWeapon>();
            foreach (SHWeapon weapon in weapons)
            {
                if (weapon.MoveCombine)
                {
                    weapon.ResetFreeShot();
                }
            }
        }

        public bool HasFreeShot()
        {
            SHWeapon weapon = GetFreeShotWeapon();
            return weapon != null;
        }

        private bool HasMoveCombineWeapon()
        {
            List<SHWeapon> weapons = GetItems<SHWeapon>();
            foreach (SHWeapon weapon in weapons)
            {
                if (weapon.MoveCombine)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasFreeTurn
        {
            get { return hasFreeTurn; }
        }

        public void ResetFreeTurn()
        {
            hasFreeTurn = false;
        }

        public bool CanDoFreeTurn()
        {
            // Only non-Blip Faction2 units may hold a free turn.
            return (faction == UnitFaction.Faction2 && ClassID != UnitClassID.Blip);
        }

        public void SetFreeTurn()
        {
            // A unit that cannot hold a free turn has the flag forced off.
            if (!CanDoFreeTurn())
            {
                hasFreeTurn = false;
                return;
            }

            hasFreeTurn = true;
        }

        /// <summary>
        /// Faction1 pays 2 AP for Turn180 and 1 for other turns, which may draw on CP. Non-Blip
        /// Faction2 pays 1 AP for Turn180 and loses its free turn. For other turns it uses a held
        /// free turn, or pays 1 AP only when not beforeMove. Blips pay nothing.
        /// </summary>
        public void RemoveAPForTurn(TurnType turnType, bool beforeMove)
        {
            if (Faction == UnitFaction.Faction1)
            {
                if (turnType == TurnType.Turn180)
                {
                    RemoveAP(2);
                }
                else
                {
                    RemoveAP(1);
                }
            }
            else if(ClassID != UnitClassID.Blip)
            {
                // GS
                if (turnType == TurnType.Turn180)
                {
                    RemoveAP(1);
                    hasFreeTurn = false;
                }
                else
                {
                    if (hasFreeTurn)
                    {
                        // No AP is removed here; UseFreeTurn queues the removal with the turn
                        // controller.
                        UseFreeTurn();
                    }
                    else
                    {
                        if (!beforeMove)
                        {
                            RemoveAP(1);
                            hasFreeTurn = false;
                        }
                    }
                }
            }
        }

        public override void RemoveAP(int val)
        {
            // Every non-Faction1 unit, Blips included, goes through GSRemoveAP.
            if (Faction == UnitFaction.Faction1)
            {
                MarineRemoveAP(val);
            }
            else
            {
                GSRemoveAP(val);
            }
        }

        private void UseFreeTurn()
        {
            hasFreeTurn = false;
            // The flag is cleared before queuing, so a second turn cannot reuse the same free
            // turn.
            Combat.TurnController.UnitRemoveAPQueued(this);
        }

        /// <summary>
        /// The Interact stat names a class in the GarroTix.NetworkedCombatSystem namespace. A
        /// missing type or one that is not an InteractiveObject is only logged, and
        /// InteractiveLogic stays null.
        /// </summary>
        private void InitInteractiveLogic()
        {
            // The class name comes from the unit's Interact stat; an empty value leaves
            // InteractiveLogic null without logging.
            PlayerUnit playerUnit = GetPlayerUnit();
            string interactiveClassName = (string)playerUnit.Stats.GetValue(UnitStatsBase.Interact);
            if(interactiveClassName != string.Empty)
            {
                try
                {
                    //<Value>InteractiveUnitObject</Value>
                    string typeName = "GarroTix.NetworkedCombatSystem." + interactiveClassName;
                    // Type.GetType returns null for an unknown name, and Activator.CreateInstance
                    // then throws, which the catch below logs.
                    Type type = Type.GetType(typeName);
                    InteractiveLogic = Activator.CreateInstance(type) as InteractiveObject;
                    if (InteractiveLogic == null)
                    {
                        throw new Exception("Cannot cast to InteractiveObject or object is null !");
                    }
                }
                catch(Exception e)
                {
                    Debugger.LogError("Exception creating interactive logic for Unit: " + SHID + " " + e.Message + " " + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Extraction state: extractingSample while in progress, turnsLeftToExtract as the
        /// countdown, and extractedSample once it succeeds.
        /// </summary>
        private bool extractedSample;
        private bool extractingSample;
        private int turnsLeftToExtract;

        /// <summary>
        /// Extraction is finished
        /// </summary>
        public bool ExtractedSample
        {
            get { return extractedSample; }
            set { extractedSample = value; }
        }

        /// <summary>
        /// Player is currently extracting sample
        /// </summary>
        public bool ExtractingSample
        {
            get { return extractingSample; }
            set { extractingSample = value; }
        }

        /// <summary>
        /// Turns left for extraction to finish ongoing exctraction
        /// </summary>
        public int TurnsLeftToExtract
        {
            get { return turnsLeftToExtract; }
            set { turnsLeftToExtract = value; }
        }

        #region Extraction guys

        public bool CanExtractSample()
        {
            // Only Faction1, non-object units that are neither Terminator nor Librarian may
            // extract.
            if (Faction != UnitFaction.Faction1)
            {
                return false;
            }

            if (ObjectUnit)
            {
                return false;
            }

            if (ClassID == UnitClassID.Terminator || ClassID == UnitClassID.Librarian)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Start extraction if not already extracting
        /// </summary>
        public void StartExtraction()
        {
            // A repeated start does not reset the countdown or register a second event.
            if (extractingSample)
            {
                return;
            }

            extractingSample = true;
            // With 1 here, the first DecreaseExtractionCounter call brings it to 0 and the second
            // call completes the extraction.
            turnsLeftToExtract = 1;
            Combat.ActionResolver.RegisterResultEvent(new ExtractionSwitchEvent(this, true));
            SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHUNIT_EXTRACTING_STARTSAMPLE"), LocalizedName));
        }

        /// <summary>
        /// Stop extraction if currently extracting
        /// </summary>
        public void StopExtraction()
        {
            // Stopping leaves turnsLeftToExtract unchanged; a later StartExtraction sets it back
            // to 1.
            if (!extractingSample)
            {
                return;
            }

            extractingSample = false;
            Combat.ActionResolver.RegisterResultEvent(new ExtractionSwitchEvent(this, false));
            SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHUNIT_EXTRACTING_STOPSAMPLE"), LocalizedName));
        }

        /// <summary>
        /// Give 1 turn of safety zone to collect sample.
        /// Sample extraction is successful if this extracting unit end next Player1's turn still alive.
        /// </summary>
        public void DecreaseExtractionCounter()
        {
            // Does not check extractingSample. Trace: after StartExtraction, the first call takes
            // 1 to 0 and the next call sets extractedSample, clears extractingSample and registers
            // ExtractionSuccessEvent.
            if (turnsLeftToExtract > 0)
            {
                turnsLeftToExtract--;
            }
            else
            {
                // End this extraction with success after turnsLeftToExtract==0 & at the end of the Player1's turn
                extractedSample = true;
                extractingSample = false;
                Combat.ActionResolver.RegisterResultEvent(new ExtractionSuccessEvent(this));
                SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHUNIT_EXTRACTING_DECREASESAMPLE"), LocalizedName));
            }
        }

        /// <summary>
        /// Exit the map, used by Extraction logic.
        /// </summary>
        public void Exit()
        {
            // Set before the kill, so ProcessDeath sees ExitedMap and does not drop the carried
            // object onto the tile.
            exitedMap = true;
            base.KillUnit();

            if (!ObjectUnit)
            {
                // For non-object units ProcessDeath raises OnUnitKilled, so it is not raised again
                // below.
                ProcessDeath(false);
                SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHUNIT_EXTRACTING_EXITMISSION"), LocalizedName));
                if (Faction == UnitFaction.Faction1)
                {
                    AchievementsHelper.SendMarineExitMessage(this);
                }
            }
            else
            {
                // Object units skip ProcessDeath. Their tile id is kept in oldTileId before they
                // are removed from the tile.
                oldTileId = SafeTileId;
                SafeTile.RemoveObjectUnit(this);
            }

            // Object units raise OnUnitKilled here, since they skipped ProcessDeath.
            if (ObjectUnit && OnUnitKilled != null)
            {
                OnUnitKilled(this);
            }
        }
        #endregion

        public override bool ProcessDeath(bool finishTurn)
        {
            // Every cached line of sight is marked outdated before the base death runs, since this
            // unit no longer stands where it was.
            Singleton<AISharedData>.Instance.FlagAsOutdatedLoSAll();

            bool result = base.ProcessDeath(finishTurn);

            // In network co-op, when a Faction1 non-object unit dies during a local Faction1
            // player's turn and this unit's squad has no living units left, the turn ends at once.
            if (SHModel.Instance.CurrentGameType == GameType.NetworkCOOP && Faction == UnitFaction.Faction1 && !ObjectUnit)
            {
                Player currentPlayer = SHTurnController.Instance.GetCurrentPlayer();
                if (currentPlayer.Faction == UnitFaction.Faction1 && currentPlayer.BelongsToMe())
                {
                    Squad squad = this.Squad;
                    if (squad.GetAliveUnits().Count == 0)
                    {
                        Combat.TurnController.EndTurn();
                    }
                }
            }
            
            // Raised whatever the base result is, and before any carried object is dropped.
            if (OnUnitKilled != null)
            {
                OnUnitKilled(this);
            }

            // The drop and the involuntary-reveal check run only when the base death reports true.
            if (result)
            {
                // Object unit (usually simulated by Blips) doesn't belong to any container
                if (!ExitedMap)
                {
                    CheckDropObject();
                }

                SHModel.Instance.CheckInvoluntaryRevealing();
            }
            
            // In single-player games, a Faction1 death during Faction2's turn resets the AI
            // distance cache when an SHPlan instance exists.
            if (SHModel.Instance.CurrentGameType == GameType.Single && Faction == UnitFaction.Faction1
                && SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction2 && Game.AI.SHPlan.Instance != null)
            {
                Game.AI.SHPlan.Instance.ResetDistanceCache();
            }
            
            return result;
        }

        public bool CheckMovingToFlamingTile(out bool died, out AttackEvent diedInFlameEvent)
        {
            // Returns whether the current tile is Flamed. died and diedInFlameEvent get values
            // from BurnUnit only in that case, and keep false and null otherwise.
            diedInFlameEvent = null;
            died = false;
            SHTileModel tile = SafeTile;
            if (!tile.Flamed)
            {
                return false;
            }

            died = SHFlamerWeapon.BurnUnit(this, out diedInFlameEvent);

            return true;
        }

        public string GetPlacementText()
        {
            // Only free units, those not yet on the map, get placement text; a placed unit gets an
            // empty string.
            if (!IsFree())
            {
                return string.Empty;
            }

            if (MustLurk)
            {
                return Localizer.GetText("GAME_TEXT_SHUNIT_PLACEMENT_MUSTLURK");
            }

            return Localizer.GetText("GAME_TEXT_SHUNIT_PLACEMENT_LURKING");
        }

        public override void OnAPReset(bool nextTurn)
        {
            base.OnAPReset(nextTurn);
        }

        public static string GetFactionName(UnitFaction faction)
        {
            // Any faction other than Faction1 and Faction2 gets the random-faction text.
            if (faction == UnitFaction.Faction1)
            {
                return Localizer.GetText("GAME_TEXT_SHUNIT_FACTION_TERMINATORS");
            }
            else if (faction == UnitFaction.Faction2)
            {
                return Localizer.GetText("GAME_TEXT_SHUNIT_FACTION_GENESTEALERS");
            }
            else
            {
                return Localizer.GetText("GAME_TEXT_SHUNIT_FACTION_RANDOM");
            }
        }

        public string LocalizedName
        {
            // Name is used as the localization key.
            get { return Localizer.GetText(Name); }
        }

        public UnitManager View
        {
            // Looked up on every access, not stored on the unit.
            get { return UnitManager.GetInstance(this); }
        }

        public override string ToString()
        {
            return string.Format("{0} @ {1}", LocalizedName, SafeTile);

        }

        #region IComparable members

        public int CompareTo(object obj)
        {
            // Any unit sorts after null.
            if (obj == null)
            {
                return 1;
            }

            SHUnit another = obj as SHUnit;
            if (another == null)
            {
                throw new ArgumentException("Object is not SHUnit");
            }

            // Orders by UniqueId with string comparison, so two units with the same UniqueId
            // compare as equal.
            return UniqueId.CompareTo(another.UniqueId);
        }

        #endregion
    }
}
