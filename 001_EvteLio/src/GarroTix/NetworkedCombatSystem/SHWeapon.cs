/*
 * Models a unit's weapon for turn-based combat. It caches the weapon's stats from its kit on first
 * use, tracks loaded rounds, spare clips, the jam and free-shot flags, and resolves attacks on
 * tiles, units and doors. Activate is the entry point: it spends ammo and AP, then takes a ranged
 * path (RollDices with one seeded generator per die) or a close path (RollCloseAttackDices, then
 * optional parry, guard and psi-point adjustments recomputed by RunKnownCloseAttackDices), and
 * records the outcome on an AttackEvent. The sustained-fire target and the exploded flag carry
 * over between attacks, and an exploded flag triggers the area explosion at the end of Activate.
 * GetAvailableTiles, GetOverwatchTiles and GetPercentHit serve target selection before an attack.
 */
using Game.Model;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using Game.Model.Achievements;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// The stat caches marked NonSerialized are rebuilt on demand by EnsureStats, so only the ammo,
	/// jam, reload and sustained-fire state is runtime state of the weapon itself.
	/// </summary>
	[System.Serializable]
	public class SHWeapon : SHUnitItem, ISerializable
	{
		/// <summary>
		/// Counts reloads since ammo was last fully initialized. CanMalfunction needs it above
		/// zero. Reload(false) increments it, Reload(true) clears it, and the RemainClips setter
		/// derives it from the clips already used.
		/// </summary>
		protected int reloadCounter = 0;
		/// <summary>
		/// Set by RollDices when a malfunction happens, and read by ProcessMalfunctionExplosion. It
		/// can also be set during an earlier roll and acted on at the end of the same Activate
		/// call.
		/// </summary>
		protected bool exploded = false;
		/// <summary>
		/// Set by RollDices on a qualifying overwatch roll. While it is true, CanShoot and
		/// CanDoOverwatchAttack refuse. The Jammed setter is the only other place that changes it.
		/// </summary>
		protected bool jammed = false;
		/// <summary>
		/// While true, ApCost reads as zero and the AP checks in CanShoot and GetAvailableTiles are
		/// bypassed. Activate clears it after the shot it pays for.
		/// </summary>
		protected bool freeShot = false;

        /// <summary>
        /// Rounds left in the current clip. It only matters when the Ammo stat is non-zero, because
        /// a zero Ammo stat means unlimited fire.
        /// </summary>
        protected int loadedAmmo = 0;
		/// <summary>
		/// Spare clips, not counting the one loaded. InitAmmo sets it to Clips - 1.
		/// </summary>
		protected int remainClips = 0;
		
		/// <summary>
		/// The unit or door that was last attacked while sustained fire was enabled.
		/// CheckSustainKill compares against it by reference, so the bonus threshold applies only
		/// to repeated shots at the same object.
		/// </summary>
		protected object sustainedFireObject = null;

  
        protected SHWeapon(SerializationInfo info, StreamingContext context) : base(info, context) {}

		public SHWeapon (WeaponKit kit) : base(kit)
		{

		}
        /// <summary>
        /// Guards EnsureStats. Once it is true the cached values are returned as they are, and
        /// nothing in this class sets it back to false.
        /// </summary>
        [System.NonSerialized] protected bool statsLoaded;
        [System.NonSerialized] protected int _apCost;
        [System.NonSerialized] protected int _dice;
        [System.NonSerialized] protected int _attackBonus;	
		[System.NonSerialized] protected int _kill;
        [System.NonSerialized] protected int _sustainKill;
		/// <summary>
		/// Starts at int.MaxValue before the stats are read, but EnsureStats overwrites it the
		/// first time any stat property is touched.
		/// </summary>
		[System.NonSerialized] protected int _range = int.MaxValue;
		[System.NonSerialized] protected int _area;

		[System.NonSerialized] protected int _ammo;
		[System.NonSerialized] protected int _clips;
		[System.NonSerialized] protected int _reloadCost;
		[System.NonSerialized] protected bool _moveCombine = false;
		[System.NonSerialized] protected bool _overwatch = false;
		[System.NonSerialized] protected bool _jam = false;		
		[System.NonSerialized] protected WeaponKitStatsBase.DestroyDoorsMode _destroyDoors;
        [System.NonSerialized] protected bool _parry = false;
        [System.NonSerialized] protected bool _mightyBlow = false;
		[System.NonSerialized] protected bool _malfunction;
        [System.NonSerialized] protected bool _psiPoints = false;

		/// <summary>
		/// Largest box distance from the shooter at which GetOverwatchTiles keeps a tile. It
		/// applies on top of the weapon's own Range.
		/// </summary>
		public static readonly int OverwatchRange = 12;
		/// <summary>
		/// Search radius passed to the path search that collects the tiles caught in a malfunction
		/// explosion.
		/// </summary>
		public static readonly int MalfunctionRange = 2;
		/// <summary>
		/// Minimum d6 result that kills a unit or destroys a door in a malfunction explosion. With
		/// a value of 4, the results 4, 5 and 6 succeed, which is half the faces.
		/// </summary>
		public static readonly int MalfunctionKill = 4;

		/// <summary>
		/// During a free shot this returns 0 before the cached cost is consulted. Every AP
		/// comparison and RemoveAP call that goes through this property therefore treats the shot
		/// as costless.
		/// </summary>
		public override int ApCost {
			get { EnsureStats(); if (freeShot) return 0; return _apCost; }
		}

		public int Range {
			get { EnsureStats(); return _range; }
		}

		public int Dice {
			get { EnsureStats(); return _dice; }
		}

		public int AttackBonus {
			get { EnsureStats(); return _attackBonus; }
		}

		public int Kill {
			get { EnsureStats(); return _kill; }
		}

        public int SustainKill
        {
            get { EnsureStats(); return _sustainKill; }
        }

		public int Area {
			get { EnsureStats(); return _area; }
		}

		public int Ammo {
			get { EnsureStats(); return _ammo; }
		}

		public int Clips {
			get { EnsureStats(); return _clips; }
		}

		public int ReloadCost {
			get { EnsureStats(); return _reloadCost; }
		}

		public bool MoveCombine {
			get { EnsureStats(); return _moveCombine; }
		}

		public bool Overwatch {
			get { EnsureStats(); return _overwatch; }
		}

		public bool Jam {
			get { EnsureStats(); return _jam; }
		}

		public WeaponKitStatsBase.DestroyDoorsMode DestroyDoors {
			get { EnsureStats(); return _destroyDoors; }
		}

		public bool Parry {
			get { EnsureStats(); return _parry; }
		}

		public bool MightyBlow {
			get { EnsureStats(); return _mightyBlow; }
		}

		public bool Malfunction {
			get { EnsureStats(); return _malfunction; }
		}

        public bool PsiPoints
        {
            get { EnsureStats(); return _psiPoints; }
        }

        /// <summary>
        /// Reads every stat once from the kit and unboxes it. Numeric stats must be stored as boxed
        /// int and flags as boxed bool, or the first property access throws InvalidCastException.
        /// DestroyDoors is unboxed as int and then converted to the enum.
        /// </summary>
        protected void EnsureStats()
        {
            if (statsLoaded)
                return;

            _apCost = (int)GetModifiedValue(WeaponKitStatsBase.APCost);
            _range = (int)GetModifiedValue(WeaponKitStatsBase.Range);
            _dice = (int)GetModifiedValue(WeaponKitStatsBase.Dice);
            _attackBonus = (int)GetModifiedValue(WeaponKitStatsBase.AttackBonus);
            _kill = (int)GetModifiedValue(WeaponKitStatsBase.Kill);
            _sustainKill = (int)GetModifiedValue(WeaponKitStatsBase.SustainKill);
            _area = (int)GetModifiedValue(WeaponKitStatsBase.Area);
            _ammo = (int)GetModifiedValue(WeaponKitStatsBase.Ammo);
            _clips = (int)GetModifiedValue(WeaponKitStatsBase.Clips);
            _reloadCost = (int)GetModifiedValue(WeaponKitStatsBase.ReloadCost);
            _moveCombine = (bool)GetModifiedValue(WeaponKitStatsBase.MoveCombine);
            _overwatch = (bool)GetModifiedValue(WeaponKitStatsBase.Overwatch);
            _jam = (bool)GetModifiedValue(WeaponKitStatsBase.Jam);
            _destroyDoors = (WeaponKitStatsBase.DestroyDoorsMode)(int)GetModifiedValue(WeaponKitStatsBase.DestroyDoors);
            _parry = (bool)GetModifiedValue(WeaponKitStatsBase.Parry);
            _mightyBlow = (bool)GetModifiedValue(WeaponKitStatsBase.MightyBlow);
            _malfunction = (bool)GetModifiedValue(WeaponKitStatsBase.Malfunction);
            _psiPoints = (bool)GetModifiedValue(WeaponKitStatsBase.PsiPoints);

            statsLoaded = true;
        }

		/// <summary>
		/// One System.Random per die. The list length, not the current Dice value, decides how many
		/// dice RollDices and RollCloseAttackDices throw.
		/// </summary>
		[System.NonSerialized] private List<System.Random> dices;
        /// <summary>
        /// Builds the generators lazily on first use, so Dice is read only once. A later change in
        /// Dice does not change the number of generators.
        /// </summary>
        protected List<System.Random> dicesList
        {
            get {
                if (dices == null)
                    CreateDices();

                return dices;
            }
        }

		/// <summary>
		/// Without a System using directive, Random here resolves to UnityEngine.Random. Each die
		/// gets its own generator seeded from Unity's global random state, so the dice sequences do
		/// not depend on one another's call order.
		/// </summary>
		private void CreateDices()
		{
			if (dices == null)
				dices = new List<System.Random>();
			else
				dices.Clear();

			int dice = Dice;
			for (int i = 0; i < dice; i++){
				int seed = Random.Range(0, int.MaxValue);
				dices.Add(new System.Random(seed));
			}
		}
		
		/// <summary>
		/// A plain accessor with no clamping. Callers can set values above Ammo or below zero.
		/// </summary>
		public int LoadedAmmo
		{
			get {
				return loadedAmmo;	
			}
			set {
				loadedAmmo = value;
			}
		}
		
		/// <summary>
		/// Setting the spare clips also re-derives reloadCounter as the number of clips already
		/// used beyond the first. For example, with Clips = 3, setting 0 gives r = 2 and
		/// reloadCounter = 2, while setting 2 or more gives 0. This keeps CanMalfunction consistent
		/// with restored ammo state.
		/// </summary>
		public int RemainClips
		{
			get {
				return remainClips;
			}
			set {
				remainClips = value;
				
				int r = Clips - 1;
				if (remainClips < r)
					reloadCounter = r - remainClips;
				else
					reloadCounter = 0;
			}
		}

		public bool Jammed {
			get { return jammed; }
			set { jammed = value; }
		}
		
		public bool FreeShot {
			get { return freeShot; }
		}
		
		/// <summary>
		/// Returns the kit's base value for the stat as it stands. No modifiers are applied at this
		/// point, so the "modified" value equals the base value.
		/// </summary>
		private object GetModifiedValue(string statName)
		{
			WeaponKit kit = GetWeaponKit();
			object baseModifiedValue = kit.GetBaseValue(statName);
			
			return baseModifiedValue;
		}
		
		/// <summary>
		/// Resetting the weapon only refills ammo here. Jam, free-shot and sustained-fire state are
		/// left as they are.
		/// </summary>
		public override void InitValues()
		{
			InitAmmo();
		}

		/// <summary>
		/// Uses the kit's ShortName when it is set. Otherwise it keeps the first character of Id
		/// plus the first later uppercase letter, stops at two characters, and appends Id[1] when
		/// no uppercase letter was found. For example, "abcDef" gives "aD" and then "AD", and "abc"
		/// gives "a", then "ab", then "AB". With no ShortName and no uppercase letter, the fallback
		/// requires Id to have at least two characters.
		/// </summary>
		public string GetShortName()
		{
			string res = GetWeaponKit().ShortName;
			if (!string.IsNullOrEmpty(res))
				return res;
			
			string word = string.Empty;
			for (int i = 0; i < Id.Length; i++){
				if (i == 0)
					word += Id[i];
				else {
					if (char.IsUpper(Id[i]))
						word += Id[i];
				}
				
				if (word.Length == 2)
					break;
			}
			
			if (word.Length == 1)
				word += Id[1];

			return word.ToUpper();
		}
		
		public void DumpStats()
		{			
		}

        public void SetFreeShot()
        {
            freeShot = true;
        }

        public void ResetFreeShot()
        {
            freeShot = false;
        }

		/// <summary>
		/// The base weapon cannot target unoccupied tiles. Derived weapons override this.
		/// </summary>
		public virtual bool CanAttackFreeTiles()
		{
			return false;
		}
		
		/// <summary>
		/// Refuses for weapons with unlimited ammo (Ammo stat 0), for a weapon that is already
		/// full, and when no spare clip is left.
		/// </summary>
		public bool CanReload()
		{
			if (Ammo == 0)
				return false;
			
			if (loadedAmmo == Ammo)
				return false;
			
			if (remainClips == 0)
				return false;
			
			return true;			
		}
		
		/// <summary>
		/// A full free reload clears the reload history and refills through InitAmmo without
		/// spending a clip. A normal reload consumes one spare clip and counts as one reload for
		/// CanMalfunction. For example, with Ammo 10 and Clips 3, the weapon starts at 10 loaded
		/// and 2 spare, and after one reload it has 10 loaded, 1 spare and reloadCounter 1.
		/// </summary>
		public void Reload(bool fullFree)
		{
			if (fullFree) {
				reloadCounter = 0;
				InitAmmo();
				return;
			}
			
			if (!CanReload())
				return;

            loadedAmmo = Ammo;
            remainClips--;
            reloadCounter++;
		}

		/// <summary>
		/// Checks jam, then AP, then ammo. ApCost already reads 0 during a free shot, and the
		/// FreeShot test makes the AP skip explicit.
		/// </summary>
		public virtual bool CanShoot()
		{
			if (Jammed)
				return false;
			
			if (GetUnit().AP < ApCost && !FreeShot)
				return false;
			
			if (!IsLoaded())
				return false;
			
			return true;
		}

		/// <summary>
		/// Returns -1 for "no percentage": melee weapons (Range 1 or less) and object targets. It
		/// returns 100 for a door when the weapon always destroys doors, and for an empty tile.
		/// Otherwise it scales a probability from the two helpers below to a whole percent.
		/// </summary>
		public virtual int GetPercentHit(SHTileModel tile, bool doorCase = false, bool objectCase = false)
		{
			if (Range <= 1)
				return -1;

			if (objectCase)
				return -1;

			if (doorCase) {
				if (DestroyDoors == WeaponKitStatsBase.DestroyDoorsMode.Always)
					return 100;
				SHDoor door = tile.GetLevelObject<SHDoor>();
				return ActionHelper.RoundToInt(100 * GetRangeFireProbability(door));
			}
			
			if (tile.IsEmpty())
				return 100;

            if (tile.Unit.ClassID == UnitClassID.Broodlord)
            {
                return ActionHelper.RoundToInt(100 * GetBroodLordFireProbability(tile.Unit));
            }
            else
            {
                return ActionHelper.RoundToInt(100 * GetRangeFireProbability(tile.Unit));
            }
		}

        /// <summary>
        /// A Broodlord needs at least two successful dice, which matches the kill &gt; 1 rule in
        /// RollDices. With fewer than two dice the chance is therefore 0.
        /// </summary>
        private double GetBroodLordFireProbability(SHUnit targetUnit)
        {
            if (Dice < 2)
            {
                return 0.0d;
            }
            
            // The kill threshold k turns into a per-die success chance of (7 - k) / 6. Despite the
            // names, failProb holds that success chance and sucProb the per-die miss chance, so
            // fullFail is the chance that every die misses. The result subtracts that chance and
            // the single-success term from 1.
            double hitProb = Kill;
            // Sustained fire
            if (CheckSustainKill(targetUnit))
            {
                hitProb = SustainKill;
            }
            double failProb = (7.0d - hitProb) / 6.0d;
            double sucProb = 1 - failProb;
            double fullFail = System.Math.Pow(sucProb, Dice);             // if all attempts failed
            double exactlyOneFire = ActionHelper.Instance.Bernulli(1, Dice, failProb);      // if exactly one sucess

            return 1 - fullFail - exactlyOneFire;
        }

        /// <summary>
        /// The chance that at least one die reaches the threshold. For example, with Kill 5 and 2
        /// dice, the per-die hit chance is 2/6, so all dice miss with (4/6)^2 = 4/9. The result is
        /// 5/9, about 0.556, which GetPercentHit turns into roughly 56.
        /// </summary>
        private double GetRangeFireProbability(object targetObject)
        {
            double hitProb = Kill;
            // Sustained fire
            if (CheckSustainKill(targetObject))
            {
                hitProb = SustainKill;
            }
            double failProb = (7.0d - hitProb) / 6.0d;
            double sucProb = 1 - failProb;
            return 1 - System.Math.Pow(sucProb, Dice);
        }

		/// <summary>
		/// Both operands are typed object, so == compares references. A different instance that
		/// represents the same unit or door does not count as the sustained target.
		/// </summary>
		protected bool CheckSustainKill(object checkObject)
        {
            return SustainKill > 0 && SHModel.Instance.SustainedFireEnabled && sustainedFireObject != null && checkObject == sustainedFireObject;
        }

		/// <summary>
		/// specialArguments[0] is the overwatch flag and [1] the autoFire flag, each unboxed as
		/// bool, so a non-bool argument throws. The result out value is the list of AttackEvent,
		/// and the method always returns true.
		/// </summary>
		public override bool Activate(TileModel target, out object result, params object[] specialArguments)
		{
			bool overwatch = false;
			if (specialArguments.Length > 0)
				overwatch = (bool)specialArguments[0];

			bool autoFire = false;
			if (specialArguments.Length > 1)
				autoFire = (bool)specialArguments[1];

			List<AttackEvent> attackEvents = new List<AttackEvent>();
			result = attackEvents;

			SHUnit unit = GetUnit();
			SHTileModel tile = target as SHTileModel;
			SHModel.Instance.TrackShot(this, tile);
			// Ammo and the shot tracking happen before resolution, so a shot that finds no target
			// still costs a round. AP is not deducted for overwatch shots or free shots.
			SpendAmmo();
			if (!overwatch && !freeShot)
				unit.RemoveAP(ApCost);

			// A free shot clears the sustained-fire target before rolling. That shot never gets
			// the sustained threshold, although the update further down can set a new target
			// afterwards.
			if (freeShot) {
				ResetSustainedFire();
				ResetFreeShot();
			}

			AttackEvent evt = new AttackEvent(unit, this, tile, overwatch);
			attackEvents.Add(evt);

			// An occupied tile targets its unit, and an unoccupied tile targets its door if one
			// exists. With no unit and no closed, intact door there is nothing to roll against,
			// and only a pending malfunction explosion is processed.
			SHUnit targetUnit = null;
			SHDoor targetDoor = null;
			if (!target.IsEmpty())
				targetUnit = target.Unit as SHUnit;
			else {
				targetDoor = tile.GetDoor();
			}

			if (targetUnit == null && (targetDoor == null || targetDoor.Opened || targetDoor.Crashed)) {
				ProcessMalfunctionExplosion(evt);
				return true;
			}

			// Overwatch always takes the ranged path, even for a weapon with Range 1. Close combat
			// is reserved for voluntary attacks with melee-range weapons.
			if (Range > 1 || overwatch)
				DoRangedAttack(evt, unit, targetUnit, targetDoor, tile, overwatch, autoFire);
			else
				DoCloseAttack(evt, unit, targetUnit, targetDoor);

			// Any Faction2 attack on a Faction1 unit interrupts its extraction, whether the attack
			// hit or missed.
			if (unit.Faction == UnitFaction.Faction2
			    && targetUnit != null
			    && targetUnit.Faction == UnitFaction.Faction1)
				targetUnit.StopExtraction();

			// Keeps the sustained-fire target on a unit that survived or a door that is still
			// standing, and clears it once that target is dead or crashed. The next shot at the
			// same object then uses SustainKill.
			if (SustainKill != 0 && SHModel.Instance.SustainedFireEnabled)
            {
                if (targetUnit != null)
                {
                    if (!targetUnit.IsDead())
                    {
                        sustainedFireObject = targetUnit;
                    }
                    else
                    {
                        ResetSustainedFire();
                    }
                }
                else if (targetDoor != null)
                {
                    if (!targetDoor.Crashed)
                    {
                        sustainedFireObject = targetDoor;
                    }
                    else
                    {
                        ResetSustainedFire();
                    }
                }
            }

            // Runs after normal resolution, so the attack's own targets are recorded on the event
            // before the explosion adds the bearer and the bystanders.
            ProcessMalfunctionExplosion(evt);
			AchievementsHelper.SendAttackMessage(evt);

			return true;
		}

        /// <summary>
        /// Collects the tiles the path search reaches within MalfunctionRange of the bearer and
        /// drops the centre tile, because the bearer is killed separately.
        /// </summary>
        private List<SHTileModel> GetMalfunctionTiles(SHTileModel tile)
		{
			List<SHTileModel> result = new List<SHTileModel>();
			Dictionary<int, GamePathNode> tiles;
			PathHelper.Instance.SearchForTiles(tile, null, MalfunctionRange, UnitDirections.None, false, null, out tiles);
			foreach (GamePathNode node in tiles.Values) {
				if (node.Tile.Id == tile.Id)
					continue;

				result.Add(node.Tile);
			}
			
			return result;
		}

		/// <summary>
		/// Does nothing unless a roll has set exploded. The bearer dies unconditionally, and then
		/// every tile in range is handled: an occupied tile rolls for its unit, and an unoccupied
		/// tile rolls for a closed, intact door. These rolls use Combat.Random, not the weapon's
		/// per-die generators.
		/// </summary>
		private void ProcessMalfunctionExplosion(AttackEvent attackEvent)
		{
			if (!exploded)
				return;
			
			SHModel.Instance.GameLogMessage("[ffffff]" + Localizer.GetText("GAME_TEXT_SHWEAPON_MALFUNCTION_AC") + "[-]\n  " + 
			                                string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_MALFUNCTION_KILLSBEARER"), MalfunctionKill, MalfunctionRange));
			
			attackEvent.SetMalfunction();
			SHUnit unit = GetUnit();
			SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_MALFUNCTION_KILLED"), unit.LocalizedName));
			KillUnit(attackEvent, unit, unit, false, true, false);
			
			// The tile is read after the bearer's KillUnit call, so the search is centred on
			// wherever SafeTile reports the bearer.
			SHTileModel tile = unit.SafeTile;
			List<SHTileModel> malfunctionTiles = GetMalfunctionTiles(tile);
			foreach (SHTileModel t in malfunctionTiles){
				SHDoor malfunctionDoor = t.GetLevelObject<SHDoor>();

				// A unit on the tile takes priority, and the continue means any door on the same
				// tile is not rolled for.
				if (!t.IsEmpty()){
					int dice = Combat.Random.Next(1, 7);
					SHUnit u = t.Unit;
					if (dice >= MalfunctionKill) {
						SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_MALFUNCTION_ROLLSDEATH"), u.LocalizedName, dice));
						KillUnit(attackEvent, unit, u, false, true, false);
					}
					else {
						SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_MALFUNCTION_ROLLSSURVIVES"), u.LocalizedName, dice));
					}
					
					continue;
				}
				
				if (malfunctionDoor == null)
					continue;
				if (malfunctionDoor.Opened)
					continue;
				if (malfunctionDoor.Crashed)
					continue;

				// A door gets the same d6-against-MalfunctionKill roll as a unit, so with a
				// threshold of 4 it is destroyed half the time.
				int daice = Combat.Random.Next(1, 7);
				if (daice >= MalfunctionKill) {
					SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_MALFUNCTION_DOORDESTROYED"), daice));
					DestroyDoor(attackEvent, unit, malfunctionDoor, true);
				} else {
					SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_MALFUNCTION_DOORUNHARMED"), daice));
				}
			}
		}
				
		/// <summary>
		/// A malfunction is possible only on weapons with the Malfunction stat and only after at
		/// least one reload. A freshly initialized weapon cannot explode.
		/// </summary>
		public bool CanMalfunction()
		{
			if (!Malfunction)
				return false;
			
			if (reloadCounter <= 0)
				return false;
				
			return true;
		}
		
		/// <summary>
		/// A weapon with an Ammo stat of 0 is always treated as loaded.
		/// </summary>
		public  bool IsLoaded()
		{
			if (Ammo == 0)
				return true;

			return loadedAmmo > 0;
		}
		
		/// <summary>
		/// Leaves the counts untouched for unlimited weapons or weapons without clips. Otherwise it
		/// loads one full clip and keeps the rest as spares, so Clips 3 gives 2 spares.
		/// </summary>
		private void InitAmmo()
		{
			if (Ammo == 0)
				return;
			if (Clips == 0)
				return;

			loadedAmmo = Ammo;
			remainClips = Clips - 1;
		}
		
		/// <summary>
		/// Never drops below zero, and does nothing for unlimited weapons.
		/// </summary>
		protected void SpendAmmo()
		{
			if (Ammo == 0)
				return;
			
			if (LoadedAmmo <= 0)
				return;

			loadedAmmo--;			
		}
		
		/// <summary>
		/// Shorthand for an ordinary kill: no defender-win or malfunction bookkeeping.
		/// </summary>
		public static void KillUnit(AttackEvent evt, SHUnit thisUnit, SHUnit targetUnit, bool autoFire = false)
		{
			KillUnit(evt, thisUnit, targetUnit, false, false, autoFire);
		}
		/// <summary>
		/// Deals the target's full Life as damage, so ProcessDeath is expected to confirm death.
		/// The AttackAngle points from the victim's tile to the killer's tile.
		/// </summary>
		public static void KillUnit(AttackEvent evt, SHUnit thisUnit, SHUnit targetUnit, bool defenderWins, bool malfunction, bool autoFire)
        {
            targetUnit.Hit(targetUnit.Life, thisUnit);
            targetUnit.AttackAngle = targetUnit.SafeTile.GetAngleTo(thisUnit.SafeTile);
            if (targetUnit.ProcessDeath())
            {
                // A Blip adds its whole BlipCapacity to KilledGSCount but only one to the squad's
                // kills. An ordinary Faction2 unit adds one to each. A Faction1 kill counts toward
                // KilledSMCount unless the target is an ObjectUnit.
                if (targetUnit.ClassID == UnitClassID.Blip)
                {
                    SHModel.Instance.KilledGSCount += targetUnit.BlipCapacity;
                    if (thisUnit.Squad != null)
                        thisUnit.Squad.Kills += 1;
                }
                else
                {
                    if (targetUnit.Faction == UnitFaction.Faction2)
                    {
                        if (autoFire)
                            targetUnit.Killer = thisUnit;
                        SHModel.Instance.KilledGSCount += 1;
                        if (thisUnit.Squad != null)
                            thisUnit.Squad.Kills += 1;
                    }
                    else if (targetUnit.Faction == UnitFaction.Faction1 && !targetUnit.ObjectUnit)
                        SHModel.Instance.KilledSMCount += 1;
                }

                // The event category depends on how the death came about. Explosion victims are
                // marked as exploded. When defenderWins is true, the close-combat caller has
                // swapped the roles, so thisUnit is the defender who struck back and is recorded
                // as the defended target.
                if (malfunction)
                    evt.AddExplodedTarget(targetUnit, null);
                else
                if (!defenderWins)
                    evt.AddTarget(targetUnit, true);
                else
                    evt.AddDefendedTarget(thisUnit);
            }
            else
            {
                // When ProcessDeath reports no death, the event is not updated and the asset
                // unload below is skipped.
                Debug.LogError("Killing unit, but ProcessDeath returned false. Check the code!");
                return;
            }

            // Each confirmed kill asks Unity to unload unused assets, which can be expensive when
            // many units die in one attack.
            Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// door.Destroy is the single point of change for the door. The malfunction flag only
		/// decides whether the door is recorded as an exploded target or as an ordinary hit on the
		/// event.
		/// </summary>
		void DestroyDoor(AttackEvent attackEvent, SHUnit thisUnit, SHDoor door, bool malfunction)
		{
			// The line-of-sight refresh and the reveal check run only after a successful destroy.
			// A failed destroy leaves the line-of-sight state untouched.
			if (door.Destroy(thisUnit, this)) {
				if (!malfunction)
					attackEvent.AddTarget(door, true);
				else
					attackEvent.AddExplodedTarget(null, door);

				// Set flag to check LoS state update later.
				Singleton<PS3.AISharedData>.Instance.FlagAsOutdatedLoS(thisUnit);
				// Check for force reveal enemies after s new LoS calculation.
				SHModel.Instance.CheckInvoluntaryRevealing();
			} else {
				Debug.LogError("Door destroying failed ! Check the code.");
			}
		}
		
		void DoRangedAttack(AttackEvent attackEvent, SHUnit thisUnit, SHUnit targetUnit, SHDoor targetDoor, 
			SHTileModel targetTile, bool overwatch, bool autoFire)
		{
			// The four log variants depend on two questions: whether the target is a Broodlord
			// (two kills needed) and whether the sustained threshold applies. Sustained fire on a
			// Broodlord takes the first branch.
			SHModel.Instance.GameLogMessage("[ffffff]" + Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK") + "[-]");
			// Small speicial case for Broodlord!
            if (targetUnit != null && targetUnit.ClassID == UnitClassID.Broodlord && (CheckSustainKill(targetUnit) || CheckSustainKill(targetDoor)))
            {
                SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK_SUSTAINEDKILL_BROODLORD"), SustainKill, SustainKill));
            }
            else if (CheckSustainKill(targetUnit) || CheckSustainKill(targetDoor))
            {
                SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK_SUSTAINEDKILL"), SustainKill));
            } 
            else if (targetUnit != null && targetUnit.ClassID == UnitClassID.Broodlord)
            {
                SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK_KILL_BROODLORD"), Kill, Kill));
            }
            else
            {
                SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK_KILL"), Kill));
            }

			// A door against an always-destroy weapon falls without a roll. A sealed door falls
			// only to weapons whose mode is Sealed, and against any other weapon it is a miss
			// without rolling, which also skips the jam and malfunction checks. Every other case
			// rolls the dice.
			bool destroyed = false;
			if (targetDoor != null && DestroyDoors == WeaponKitStatsBase.DestroyDoorsMode.Always)
				destroyed = true;
			else if (targetDoor != null && targetDoor.Sealed && DestroyDoors != WeaponKitStatsBase.DestroyDoorsMode.Sealed)
				destroyed = false;
			else
				destroyed = RollDices(attackEvent, thisUnit, targetUnit == null? (object)targetDoor:targetUnit, targetTile, overwatch); 

			// A killed unit ends the method at once. For a door, the crashed and opened checks
			// stop a door that is already down from being destroyed again.
			if (destroyed) {
				if (targetUnit != null) {
					SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK_TARGETKILLED"), targetUnit.LocalizedName));
					KillUnit(attackEvent, thisUnit, targetUnit, autoFire);
					return;
				}
				
				if (targetDoor == null || targetDoor.Crashed)
					return;

				if (targetDoor.Opened)
					return;

				SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK_DOORDESTROYED"));
				DestroyDoor(attackEvent, thisUnit, targetDoor, false);
			} else {
				SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK_MISS"));
				if (targetUnit != null) {
					if (targetUnit.Dormant && !targetUnit.Frozen)
						targetUnit.SetAttackWake();

					attackEvent.AddTarget(targetUnit, false);
				} else if (targetDoor != null)
					attackEvent.AddTarget(targetDoor, false);
			}
		}

		public object SustainedFireObject
        {
            get { return sustainedFireObject; }
		}

        public void ResetSustainedFire()
        {
			sustainedFireObject = null;
		}
		
		/// <summary>
		/// Close combat first logs the kind of assault, then decides the winners, then applies any
		/// reroll or psi adjustments, and finally hands the outcome to ProcessCloseAtack.
		/// </summary>
		void DoCloseAttack(AttackEvent attackEvent, SHUnit thisUnit, SHUnit targetUnit, SHDoor targetDoor)
		{
			if (targetUnit != null)
				SHModel.Instance.GameLogMessage("[ffffff]" + Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_ASSAULT") + "[-]\n  " + 
					Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_ASSAULT_DESC"));
			else
				if (DestroyDoors == WeaponKitStatsBase.DestroyDoorsMode.Always)
					SHModel.Instance.GameLogMessage("[ffffff]" + Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_ASSAULT_DOOR") + "[-]\n  " + 
						Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_ASSAULT_DOOR_ALWAYS"));
				else
					SHModel.Instance.GameLogMessage("[ffffff]" + Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_ASSAULT_DOOR") + "[-]\n  " + 
						Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_ASSAULT_DOOR_SIXTODESTROY"));

			// A Faction2 assault cancels the target's overwatch before the dice are rolled.
			if (thisUnit.Faction == UnitFaction.Faction2 && targetUnit != null && targetUnit.OverwatchMode)
				targetUnit.ResetOverwatch();

            bool attackerWins;
            bool draw;
            SHWeapon defenderWeapon;
            List<int> attackerResult;
            List<int> defenderResult;

            // An always-destroy weapon against a door wins outright with empty dice lists, so none
            // of the adjustments below run.
            if (targetDoor != null && DestroyDoors == WeaponKitStatsBase.DestroyDoorsMode.Always)
            {
                attackerWins = true;
                draw = false;
                defenderWeapon = null;
                attackerResult = new List<int>();
                defenderResult = new List<int>();
            }
            else
            {
                // The second out value lands in draw, which therefore means the defender's total
                // was strictly higher. Equal totals leave both draw and attackerWins false, unless
                // the air-duct rule hands the win to the attacker.
                RollCloseAttackDices(thisUnit, targetUnit == null ? (object)targetDoor : targetUnit,
                    out attackerWins, out draw, out defenderWeapon, out attackerResult, out defenderResult);
                // Parry is applied first, then guard, then psi points. Each step replaces one
                // side's dice list and recomputes the winner flags, so later steps see the
                // adjusted outcome.
                if (ShouldParry(thisUnit, targetUnit, attackerWins, draw, defenderWeapon))
                {
                    SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_PARRY"));
                    // A Faction1 attacker's parry rerolls the defender's highest die. Otherwise
                    // the Faction1 defender's parry rerolls the attacker's highest die. In both
                    // cases the Faction2 side loses its best die.
                    if (thisUnit.Faction == UnitFaction.Faction1)
                        defenderResult = RerollDefenderHighestCloseResult(thisUnit, targetUnit, attackerResult, defenderResult, out attackerWins, out draw);
                    else
                        attackerResult = RerollAttackerHighestCloseResult(thisUnit, targetUnit, attackerResult, defenderResult, out attackerWins, out draw);
                }
                if (ShouldGuard(thisUnit, targetUnit, attackerWins, draw, defenderWeapon))
                {
                    SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_GUARD"));
                    defenderResult = RerollDefenderCloseResult(thisUnit, targetUnit, attackerResult, defenderResult, out attackerWins, out draw);
                }
                // The side that is losing may spend psi points: the defender when the attacker
                // won, and the attacker when the defender won. The out flag tells
                // AddPsiPointsToCloseResult which side pays.
                bool defenderPsiPoints;
                if (ShouldUsePsiPoints(thisUnit, targetUnit, attackerWins, draw, defenderWeapon, out defenderPsiPoints))
                    AddPsiPointsToCloseResult(thisUnit, targetUnit, attackerResult, defenderResult, defenderPsiPoints, out attackerWins, out draw);
            }
            ProcessCloseAtack (attackEvent, thisUnit, targetUnit, targetDoor, defenderWeapon, attackerWins, draw);
        }

        /// <summary>
        /// Parry needs a live, non-Blip, non-dormant unit with a close weapon and a decisive
        /// result. Equal totals never trigger it.
        /// </summary>
        bool ShouldParry(SHUnit thisUnit, SHUnit targetUnit, bool attackerWins, bool draw, SHWeapon defenderWeapon)
        {
            if (targetUnit == null)
                return false;

            if (targetUnit.ClassID == UnitClassID.Blip)
                return false;

            if (targetUnit.Dormant)
                return false;

            if (defenderWeapon == null)
                return false;

            if (!attackerWins && !draw)
                return false;

            // A Faction1 attacker may parry only when it is losing and is facing the target, and
            // only if its own weapon has Parry.
            if (thisUnit.Faction == UnitFaction.Faction1 && targetUnit.Faction == UnitFaction.Faction2)
            {
                if (attackerWins)
                    return false;

                if (!IsFrontAssault(thisUnit, targetUnit))
                    return false;

                return Parry;
            }
            else if (thisUnit.Faction == UnitFaction.Faction2 && targetUnit.Faction == UnitFaction.Faction1)
            {
                if (draw)
                    return false;

                if (!IsFrontAssault(targetUnit, thisUnit))
                    return false;
            }
			else
				return false;

			return defenderWeapon.Parry;
        }
                
        /// <summary>
        /// Uses the same eligibility checks as ShouldParry for the target, then picks the side that
        /// is behind. That side must face its opponent, hold a psi-capable weapon and have at least
        /// one point.
        /// </summary>
        bool ShouldUsePsiPoints(SHUnit thisUnit, SHUnit targetUnit, bool attackerWins, bool draw, SHWeapon defenderWeapon, out bool defenderPsiPoints)
        {
            defenderPsiPoints = false;
            if (targetUnit == null)
                return false;

            if (targetUnit.ClassID == UnitClassID.Blip)
                return false;

            if (targetUnit.Dormant)
                return false;

            if (defenderWeapon == null)
                return false;
            
            // Here draw holds the defender-wins flag, so the second branch is the attacker
            // spending its points after losing.
            if (attackerWins && defenderWeapon.PsiPoints && targetUnit.PsiPoints > 0 
				&& IsFrontAssault(targetUnit, thisUnit))
			{
                defenderPsiPoints = true;
                return true;
            } 
			else if (draw && PsiPoints && thisUnit.PsiPoints > 0
				&& IsFrontAssault(thisUnit, targetUnit))
			{
                defenderPsiPoints = false;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Guard lets a Faction1 defender in GuardMode reroll one die, but only after the attacker
        /// has won.
        /// </summary>
        bool ShouldGuard(SHUnit thisUnit, SHUnit targetUnit, bool attackerWins, bool draw, SHWeapon defenderWeapon)
        {
            if (targetUnit == null)
                return false;

            if (targetUnit.ClassID == UnitClassID.Blip)
                return false;

            if (targetUnit.Dormant)
                return false;

            if (targetUnit.Faction != UnitFaction.Faction1)
                return false;

            if (defenderWeapon == null)
                return false;

            if (!attackerWins)
                return false;

            return targetUnit.GuardMode;
		}
		
		/// <summary>
		/// facingAttacker and onLadder are computed before any outcome branch because both the
		/// defender-win path and the tie path depend on them.
		/// </summary>
		void ProcessCloseAtack(AttackEvent attackEvent, SHUnit thisUnit, SHUnit targetUnit, SHDoor targetDoor, 
			SHWeapon defenderWeapon, bool attackerWins, bool draw)
		{
			bool facingAttacker = false;
			bool onLadder = false;
			
			if (targetUnit != null) {
				SHTileModel facingTile = targetUnit.GetFacingTile();
				facingAttacker = facingTile != null && facingTile.Id == thisUnit.SafeTileId;
				onLadder = targetUnit.SafeTile.IsLadder(thisUnit.SafeTile);
			}

			// On an attacker win, a unit dies and a door is destroyed. The log message depends on
			// AttackMarinesAllowed, which selects wall text instead of door text.
			if (attackerWins) {
				if (targetUnit != null) {
					SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_TARGETDIES"), targetUnit.LocalizedName));
                    KillUnit(attackEvent, thisUnit, targetUnit, false);					
				} else {
					string destroyMessage = Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_DOORDESTROYED");
					if (!targetDoor.AttackMarinesAllowed)
						destroyMessage = Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_WALLDESTROYED");
					SHModel.Instance.GameLogMessage("  " + destroyMessage);
					DestroyDoor(attackEvent, thisUnit, targetDoor, false);
				}
				
				return;
			}
				
			// The draw flag means the defender won here. The defender kills the attacker only when
			// it is facing the attacker or the fight is on a ladder. Otherwise it merely survives
			// and turns toward the attacker.
			if (targetUnit != null && draw) {
				if (onLadder)
					SHModel.Instance.GameLogMessage("  " + Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_LADDERCOMBAT"));
				
				if (onLadder || facingAttacker) {
					SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_TARGETDIES"), thisUnit.LocalizedName));
					KillUnit(attackEvent, targetUnit, thisUnit, true, false, false);
				} else {
					AttackTarget t = attackEvent.AddDefendedTarget(targetUnit);
					TurnToAttacker(t, thisUnit, targetUnit);
				}
				
				return;
			}
			
			// Equal totals, or a failed roll against a dormant unit, leave the target alive. An
			// awake target turns to face the attacker unless it already faces it or is on a
			// ladder, and a dormant target is woken unless it is frozen.
			if (targetUnit != null) {
				AttackTarget t = attackEvent.AddTarget(targetUnit, false);
				if (!targetUnit.Dormant) {
					SHModel.Instance.GameLogMessage("  " + Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_DRAW"));
					if (!onLadder && !facingAttacker)
						TurnToAttacker(t, thisUnit, targetUnit);
				}
				else {
					if (!targetUnit.Frozen)
						targetUnit.SetAttackWake();

					SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK_MISS"));
				}

				return;
			}
			
			// The remaining case is a door that withstood the blow.
			string survive = Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_DOORWITHSTANDS");
			if (!targetDoor.AttackMarinesAllowed)
				survive = Localizer.GetText("GAME_TEXT_SHWEAPON_CLOSEATTACK_WALLWITHSTANDS");
			
			SHModel.Instance.GameLogMessage("  " + survive);
			
			attackEvent.AddTarget(targetDoor, false);
		}
		
        /// <summary>
        /// Records the starting direction and the turn type on the AttackTarget alongside
        /// performing the turn, so the event carries the turn that was made.
        /// </summary>
        void TurnToAttacker(AttackTarget target, SHUnit thisUnit, SHUnit targetUnit)
		{
			UnitDirections startDirection = targetUnit.Direction;
			TurnType turnType = TurnUnitAction.GetTurnType(startDirection, targetUnit.SafeTile.GetDirection(thisUnit.SafeTile));
			TurnUnitAction.PerformTurn(targetUnit, turnType, false, false, true);
			target.TurnType = turnType;
			target.StartDirection = startDirection;
			SHModel.Instance.GameLogMessage("  " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_TURNTOATTACKER_SURVIVESANDTURNS"), targetUnit.LocalizedName));
		}
		
		/// <summary>
		/// A unit whose IsFree check passes gets no attackable tiles.
		/// </summary>
		public override ArrayList GetAvailableTiles()
		{
			SHUnit unit = GetUnit();
			if (unit.IsFree())
				return new ArrayList();
			
			return GetAvailableTiles(unit.SafeTile);
		}
		
        /// <summary>
        /// Without enough AP for a paid shot, the result is empty. Ranged weapons consider every
        /// line-of-sight tile within Range. Melee weapons consider only the tile straight ahead,
        /// and only if it is not an air duct and is reachable.
        /// </summary>
        public virtual ArrayList GetAvailableTiles(SHTileModel attackerTile)
		{
			ArrayList res = new ArrayList();
			SHUnit unit = GetUnit();
			if (unit.AP < ApCost && !freeShot)
				return res;
			
            ArrayList visibleTiles = null;
            if (Range > 1)
            {
                visibleTiles = SHUnit.GetLoSTiles(unit, attackerTile, Range, null);
            }
            else
            {
                visibleTiles = new ArrayList();
                SHTileModel tile = attackerTile.GetTileInDirection(unit.Direction);
                if (tile != null && !tile.IsAirDuct && attackerTile.IsAccessible(tile, TileAccessFlags.None))
                    visibleTiles.Add(tile);
            }
			
            // The tiles above and below the attacker are always candidates, for either weapon
            // type, without duplicates.
            if (attackerTile.UpTile != null && !visibleTiles.Contains (attackerTile.UpTile))
                visibleTiles.Add (attackerTile.UpTile);

            if (attackerTile.DownTile != null && !visibleTiles.Contains (attackerTile.DownTile))
                visibleTiles.Add (attackerTile.DownTile);
			
			// The loop variable is typed SHTileModel, so the tile overload of ShotAllowed is
			// called here.
			foreach (SHTileModel visibleTile in visibleTiles) {				
				if (!ShotAllowed(visibleTile))
					continue;
				
				if (!visibleTile.IsEmpty()) {
					SHUnit attackUnit = visibleTile.Unit;
					if (!attackUnit.IsEnemy(unit))
						continue;

					// The && binds tighter than ||, so a unit is skipped when it is dead,
					// unconscious but not dormant, or inactive.
					if (attackUnit.IsDead() || (attackUnit.Unconscious && !attackUnit.Dormant || !attackUnit.Active))
						continue;
				} else {

                    // A melee weapon may target an empty tile whose ObjectUnit has a
                    // ServoSkullLogic field above zero, provided the unit can pay the
                    // AttackObjectAction AP cost.
                    if (Range == 1)
                    {
                        // ObjectUnit case
                        if (visibleTile.ObjectUnit != null && visibleTile.ObjectUnit.ServoSkullLogic != null && visibleTile.ObjectUnit.ServoSkullLogic.Field > 0
                            && unit.AP >= AttackObjectAction.GetAP(unit))
                        {
                            res.Add(visibleTile);
                            continue;
                        }
                    }

                    // When the tile does not allow empty-tile shots for this weapon, it stays
                    // selectable only through a door that accepts an attack from this unit and
                    // weapon.
                    if (!visibleTile.IsEmptyTileShotsAllowed(this))
                    {
                        SHDoor door = visibleTile.GetDoor();
                        if (door == null)
                            continue;

                        if (!door.CanBeAttacked(unit, this))
                            continue;
                    }
				}
				
				res.Add(visibleTile);
			}
			
			return res;
        }
		
		/// <summary>
		/// Takes line-of-sight tiles within the weapon's Range and then drops any farther than
		/// OverwatchRange by box distance. The effective reach is the smaller of the two limits.
		/// </summary>
		public List<SHTileModel> GetOverwatchTiles()
		{
			SHUnit unit = GetUnit();
			ArrayList visibleTiles = SHUnit.GetLoSTiles(unit, unit.SafeTile, Range, null);
			List<SHTileModel> res = new List<SHTileModel>();
			SHTileModel unitTile = unit.SafeTile;
			foreach (SHTileModel visibleTile in visibleTiles) {
				if (visibleTile.GetBoxDistance(unitTile) > OverwatchRange)
					continue;
				
				res.Add(visibleTile);
			}
			
			return res;
		}
		
		/// <summary>
		/// Only units and doors are expected as targets. The weapon must have Overwatch, be
		/// unjammed and loaded, pass the shot restrictions, and have the target's tile inside the
		/// overwatch tiles.
		/// </summary>
		public bool CanDoOverwatchAttack(object target)
		{
			SHUnit targetUnit = target as SHUnit;
			SHDoor targetDoor = target as SHDoor;
			
			if (!Overwatch)
				return false;
			if (Jammed)
				return false;
			if (!IsLoaded())
				return false;
			
			if (!ShotAllowed(target))
				return false;
			
			// A target that is neither SHUnit nor SHDoor reaches targetDoor.Tile with a null door.
			SHTileModel targetTile = null;
			if (targetUnit != null)
				targetTile = targetUnit.SafeTile;
			else
				targetTile = targetDoor.Tile;
			
			List<SHTileModel> overwatchTiles = GetOverwatchTiles();
			if (!overwatchTiles.Contains(targetTile))
				return false;
			
			return true;
		}
		
		/// <summary>
		/// Chosen when the argument is statically typed object. It checks the shots-in restriction
		/// on the tile of the unit or door, then the shots-out restriction on the shooter's tile.
		/// </summary>
		public bool ShotAllowed(object target)
		{
			SHUnit targetUnit = target as SHUnit;
			SHDoor targetDoor = target as SHDoor;
			SHUnit thisUnit = GetUnit();
			
			if (targetUnit != null && targetUnit.SafeTile.IsRestrictedForShotsIn(this))
				return false;
			if (targetDoor != null && targetDoor.Tile.IsRestrictedForShotsIn(this))
				return false;
			if (thisUnit.SafeTile.IsRestrictedForShotsOut(this))
				return false;
			
			return true;
		}
		
		/// <summary>
		/// The tile-typed overload, used when the caller holds an SHTileModel, applies the same in
		/// and out restrictions directly to that tile.
		/// </summary>
		public bool ShotAllowed(SHTileModel targetTile)
		{
			SHUnit thisUnit = GetUnit();
			
			if (targetTile.IsRestrictedForShotsIn(this))
				return false;
			if (targetTile.IsRestrictedForShotsIn(this))
				return false;
			if (thisUnit.SafeTile.IsRestrictedForShotsOut(this))
				return false;
			
			return true;
		}

        /// <summary>
        /// Throws one d6 per generator in dicesList and counts the successes. It then decides the
        /// hit, logs the dice, and sets the jam or the exploded flag from whether every die showed
        /// the same face.
        /// </summary>
        protected bool RollDices(AttackEvent attackEvent, SHUnit thisUnit, object targetObject, SHTileModel targetTile, bool overwatch)
        {
            List<int> result = new List<int>();
            bool destroyed = false;
            bool allEqual = true;
            int kill = 0;

            // Level 1 of intro, each time shoot, HIT
            bool alwaysHit = (SHModel.Instance.CurrentGameType == GameType.Single && SHModel.Instance.LevelName == "SinOfDamnation/Intro 1");
            // A die counts as a kill when it reaches Kill. A die below Kill still counts if
            // sustained fire applies to this object and the die reaches SustainKill. For example,
            // with Kill 5 and SustainKill 4, a 4 counts only on the sustained target.
            for (int i = 0; i < dicesList.Count; i++)
            {
                int rnd = dicesList[i].Next(1, 7);

                // Cheats!
                if (SHModel.Instance.Cheats.AlwaysHit || alwaysHit)
                    rnd = 6;

                // Regular kill
                if (rnd >= Kill)
                    kill++;

                // Sustained fire
                else
                    if (CheckSustainKill(targetObject) && rnd >= SustainKill)
                        kill++;

                // allEqual starts true and only a differing die clears it, so a single-die weapon
                // always ends with allEqual true.
                if (i > 0)
                {
                    if (rnd != result[i - 1])
                        allEqual = false;
                }

                result.Add(rnd);
            }

            // Special case for Broodlord!
            if (targetObject is SHUnit && (targetObject as SHUnit).ClassID == UnitClassID.Broodlord)
            {
                // A Broodlord target needs two or more successes, and every other target needs
                // one.
                destroyed = kill > 1;
            }
            else
            {
                destroyed = kill > 0;
            }

            SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_ROLLDICE_RESULT"), thisUnit.LocalizedName, GetDiceString(result, 0, false, 0)));

            // Single player on easy, NO JAM
            bool noJam = (SHModel.Instance.CurrentGameType == GameType.Single && SHModel.Instance.CurrentGameDifficulty == GameDifficulty.Easy);

            // The jam branch is checked first. When it fires it takes precedence over a
            // malfunction on the same roll. For example, an overwatch roll of 4, 4 with Kill 5
            // misses and jams a weapon with the Jam stat.
            if (overwatch && allEqual && Jam && !SHModel.Instance.Cheats.NoJam && !noJam)
            {
                // If all equal and this is XBolt special jam
                jammed = true;
                SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_ROLLDICE_XBOLTERJAMS"), thisUnit.LocalizedName));
                attackEvent.SetJam();

                // The automatic unjam is requested only while CP is above zero.
                if (SHModel.Instance.CP > 0)
					thisUnit.SetAutoUnjam();
            }
			else 
                if (allEqual && CanMalfunction() && !SHModel.Instance.Cheats.AlwaysHit && !noJam && !alwaysHit)
			{
				// A malfunction needs equal dice on a weapon that has been reloaded. Forced sixes
				// from the always-hit cheat or the scripted level would otherwise always be equal,
				// which is why those cases are excluded here.
				exploded = true;
				SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_ROLLDICE_XASSAULTCANNONMALFUNCTION"), thisUnit.LocalizedName));
			}
			else {
				// The malfunction cheat forces an explosion on any weapon with the Malfunction
				// stat, regardless of the dice.
				if (SHModel.Instance.Cheats.Malfunction && Malfunction)
					exploded = true;
			}

            return destroyed;
        }
		
		/// <summary>
		/// Formats the dice as a comma-separated list and appends the bonus to each die, or only to
		/// the highest die when onlyMaxBonus is set. For example, [3, 5] with bonus 1 gives "3+1,
		/// 5+1", or "3, 5+1" with onlyMaxBonus. A positive mighty-blow total is appended after a
		/// semicolon, and an empty list gives "".
		/// </summary>
		public static string GetDiceString(List<int> result, int bonus, bool onlyMaxBonus, int mightyBlowResult)
		{
			string r = string.Empty;
			int i = 0;
            int maxIndex = GetMaxIndex(result);
			foreach (int rnd in result) {
				r += rnd.ToString();
				if (bonus != 0) {
					if (!onlyMaxBonus || i == maxIndex) {
						r += "+" + bonus.ToString();
					}
				}

				if (i != result.Count - 1)
					r += ", ";

				i++;
			}
			
			if (mightyBlowResult > 0)
				r += "; " + string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_DICESTRING_MIGHTYBLOWDESC"), mightyBlowResult.ToString());
			
			return r;
		}
		
		/// <summary>
		/// Returns the first index of the largest value, or -1 for an empty list.
		/// </summary>
		private static int GetMaxIndex(List<int> res)
		{
			int max = int.MinValue;
			int index = -1;
			for (int i = 0; i < res.Count; i++){
				if (res[i] > max){
					max = res[i];
					index = i;
				}
			}
			
			return index;
		}
		
        /// <summary>
        /// Tests whether the first unit is facing the tile of the second. The argument order
        /// matters: (attacker, defender) checks the attacker's facing, and (defender, attacker)
        /// checks the defender's facing.
        /// </summary>
        public static bool IsFrontAssault(SHUnit unit, object targetObject)
		{
			SHUnit targetUnit = targetObject as SHUnit;
			// It is an attack to a door, so it is definately a front attack.
			if (targetUnit == null)
				return true;
			
			SHTileModel facingTile = unit.GetFacingTile();
            return facingTile != null && facingTile.Id == targetUnit.SafeTileId;
		}
		
        /// <summary>
        /// Both sides roll their own per-die generators. Bonuses apply only when a side faces its
        /// opponent, and the winner is decided by comparing each side's highest die plus bonus. The
        /// second out parameter reports a strict defender win, not a tie.
        /// </summary>
        void RollCloseAttackDices(SHUnit thisUnit, object targetObject, out bool attackerWins, out bool defenderWins, out SHWeapon defenderWeapon, out List<int> attackerResult, out List<int> defenderResult)
        {
            // Level 1 of intro, each strike is PERFECT WIN
            bool closeWin = (SHModel.Instance.CurrentGameType == GameType.Single && SHModel.Instance.LevelName == "SinOfDamnation/Intro 1");

			attackerResult = new List<int>();
			defenderResult = new List<int>();
			int attackerBonus = 0;
			int defenderBonus = 0;
			attackerWins = false;
			defenderWins = false;			
			defenderWeapon = null;
			
			// Only a unit target has a defending weapon. A door target leaves defenderWeapon null
			// and defenderResult empty.
			SHUnit targetUnit = targetObject as SHUnit;
			if (targetUnit != null)
				defenderWeapon = targetUnit.GetCloseWeapon();
			
			if (IsFrontAssault(thisUnit, targetObject))
				attackerBonus = AttackBonus + thisUnit.GetCloseAttackBonus();
			
			// maxAttackerResult starts at 0. If penalties remove every die it stays 0, which loses
			// to any defender roll and never reaches the six needed against an undefended target.
			int maxAttackerResult = 0;
			int minAttackerResult = int.MaxValue;
			
            // A shield and the easy single game remove dice
            int penalty = 0;

            // A shielded target facing the attacker removes one attacker die, and a Faction2
            // attacker in an easy single-player game loses one more.
            if (targetUnit != null && targetUnit.HasShield() && IsFrontAssault(targetUnit, thisUnit))
            {
                penalty = 1;
            }
            // With cheats or the scripted level, every die shows 6, except that Faction2 dice show
            // 1, so the non-Faction2 side always wins.
            if (thisUnit.Faction == UnitFaction.Faction2)
            {
                if (SHModel.Instance.CurrentGameType == GameType.Single &&
                    SHModel.Instance.CurrentGameDifficulty == GameDifficulty.Easy)
                {
                    penalty++;
                }
            }
            // Make hit
			for (int dice = 0; dice < dicesList.Count - penalty; dice++){
				int rnd = dicesList[dice].Next(1, 7);

                // Cheats and the first part of intro decide the roll
                if (SHModel.Instance.Cheats.CloseWin || SHModel.Instance.Cheats.AlwaysHit || closeWin)
                {
                    rnd = 6;

                    if (thisUnit.Faction == UnitFaction.Faction2)
                    {
                        rnd = 1;
                    }
                }

                // Add result of dice
				attackerResult.Add(rnd);

                // First add bounus to dice
				rnd += attackerBonus;

				if (rnd > maxAttackerResult)
					maxAttackerResult = rnd;
				if (rnd < minAttackerResult)
					minAttackerResult = rnd;
			}

			// Mighty blow adds the lowest die, including bonus, to the highest. For example, dice
			// 3 and 5 with bonus 1 become 4 and 6, giving 6 + 4 = 10. It needs at least two
			// generators and a front assault.
			int mightyBlowResult = 0;
			if (MightyBlow && dicesList.Count > 1 && IsFrontAssault(thisUnit, targetUnit)) {
				maxAttackerResult += minAttackerResult;
				mightyBlowResult = maxAttackerResult;
			}

			int maxDefenderResult = 0;
			int minDefenderResult = int.MaxValue;
			int defenderMightyBlowResult = 0;

			if (defenderWeapon != null) {
				if (IsFrontAssault(targetUnit, thisUnit))
					defenderBonus = defenderWeapon.AttackBonus + targetUnit.GetCloseAttackBonus();

                // The penalty is reset and recomputed for the defender: the attacker's shield when
                // the attacker faces the defender, plus the easy-mode penalty when the defender is
                // Faction2.
                penalty = 0;
                
				if (thisUnit != null && thisUnit.HasShield() && IsFrontAssault(thisUnit, targetUnit)) {
					penalty = 1;
				}
                if (targetUnit.Faction == UnitFaction.Faction2)
                {
                    if (SHModel.Instance.CurrentGameType == GameType.Single &&
                        SHModel.Instance.CurrentGameDifficulty == GameDifficulty.Easy)
                    {
                        penalty++;
                    }
                }

                // Make hit
                for (int dice = 0; dice < defenderWeapon.dicesList.Count - penalty; dice++)
                {
                    int rnd = defenderWeapon.dicesList[dice].Next(1, 7);

                    // Cheats and the first part of intro decide the roll
                    if (SHModel.Instance.Cheats.CloseWin || SHModel.Instance.Cheats.AlwaysHit || closeWin)
                    {
                        rnd = 6;

                        if (targetUnit.Faction == UnitFaction.Faction2)
                        {
                            rnd = 1;
                        }
                    }

                    // Add result of dice
					defenderResult.Add(rnd);

                    // First add bounus to dice
					rnd += defenderBonus;

					if (rnd > maxDefenderResult)
						maxDefenderResult = rnd;
					if (rnd < minDefenderResult)
						minDefenderResult = rnd;
				}
				
				if (defenderWeapon.MightyBlow && defenderWeapon.dicesList.Count > 1 && IsFrontAssault(targetUnit, thisUnit)) {
					maxDefenderResult += minDefenderResult;
					defenderMightyBlowResult = maxDefenderResult;
				}
			}
			
			// A defence roll counts only against a live, non-Blip, awake unit. On a tie, an
			// attacker standing in an air duct wins, and any other tie leaves both flags false.
			if (targetUnit != null && targetUnit.ClassID != UnitClassID.Blip && !targetUnit.Dormant) {
				if (maxAttackerResult > maxDefenderResult) {
					attackerWins = true;
				} else if (maxAttackerResult < maxDefenderResult) {
					defenderWins = true;
				} else if (maxAttackerResult == maxDefenderResult && thisUnit.SafeTile.IsAirDuct) {
					SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_ROLLCLOSEATTACKDICES_ATTACKFROMAIRDUCTDRAWWINS"), thisUnit.LocalizedName));
					attackerWins = true;
				}
			} else {
				// No defence roll, the attacker needs a six
				defenderWins = false;
				// Doors, Blips and dormant units do not roll back, so the attacker wins only if
				// its best die plus bonus reaches 6.
				attackerWins = maxAttackerResult >= 6;
			}

            // A ClawsMarine's bonus is shown only on its highest die in the log.
            SHModel.Instance.GameLogMessage(
                string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_ROLLCLOSEATTACKDICES_ROLLSHISDICERESULT"),
                    thisUnit.LocalizedName,
                    GetDiceString(
                        attackerResult,
                        attackerBonus,
                        thisUnit.ClassID == UnitClassID.ClawsMarine,
                        mightyBlowResult)));

			if (targetUnit != null && targetUnit.ClassID != UnitClassID.Blip && !targetUnit.Dormant) {
				SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_ROLLCLOSEATTACKDICES_ROLLSHISDICERESULT"), targetUnit.LocalizedName, 
					GetDiceString(defenderResult, defenderBonus, targetUnit.ClassID == UnitClassID.ClawsMarine, defenderMightyBlowResult)));
            }
		}

        /// <summary>
        /// Recomputes the winner flags from dice values that were already rolled, after one side's
        /// list has been changed, and logs only the side that changed. The bonus and mighty-blow
        /// rules match RollCloseAttackDices, but no penalty is applied because the lists already
        /// reflect it.
        /// </summary>
        void RunKnownCloseAttackDices(SHUnit thisUnit, SHUnit targetUnit, List<int> attackerResult, List<int> defenderResult, bool attackerRerolls, RerollReason rerollReason, out bool attackerWins, out bool defenderWins)
		{
			int attackerBonus = 0;
			if (IsFrontAssault(thisUnit, targetUnit))
				attackerBonus = AttackBonus + thisUnit.GetCloseAttackBonus();
			int defenderBonus = 0;

			attackerWins = false;
			defenderWins = false;

			// For a target that is not defending, defenderWeapon is null and maxDefenderResult
			// stays 0.
			SHWeapon defenderWeapon = targetUnit.GetCloseWeapon();

            // Calc attackers stat
			int maxAttackerResult = 0;
			int minAttackerResult = int.MaxValue;
			for (int dice = 0; dice < attackerResult.Count; dice++){
				int rnd = attackerResult[dice];

				rnd += attackerBonus;

				if (rnd > maxAttackerResult)
					maxAttackerResult = rnd;
				if (rnd < minAttackerResult)
					minAttackerResult = rnd;
			}

			int mightyBlowResult = 0;
			if (MightyBlow && attackerResult.Count > 1 && IsFrontAssault(thisUnit, targetUnit)) {
				maxAttackerResult += minAttackerResult;
				mightyBlowResult = maxAttackerResult;
			}

            // Calc defenders stat
			int maxDefenderResult = 0;
			int minDefenderResult = int.MaxValue;
			int defenderMightyBlowResult = 0;
			
			if (defenderWeapon != null) {
				if (IsFrontAssault(targetUnit, thisUnit))
					defenderBonus = defenderWeapon.AttackBonus + targetUnit.GetCloseAttackBonus();
				
				for (int dice = 0; dice < defenderResult.Count; dice++){
					int rnd = defenderResult[dice];
					
					rnd += defenderBonus;
					
					if (rnd > maxDefenderResult)
						maxDefenderResult = rnd;
					if (rnd < minDefenderResult)
						minDefenderResult = rnd;
				}
				
				if (defenderWeapon.MightyBlow && defenderWeapon.dicesList.Count > 1 && IsFrontAssault(targetUnit, thisUnit)) {
					maxDefenderResult += minDefenderResult;
					defenderMightyBlowResult = maxDefenderResult;
				}
			}
			
			// The ClawsMarine flag, the unit name, the dice, the bonus and the mighty-blow total
			// in the log all follow the side that rerolled.
			bool clawsMarine = attackerRerolls ? 
				(thisUnit.ClassID == UnitClassID.ClawsMarine) : 
				(targetUnit.ClassID == UnitClassID.ClawsMarine);
			string unitNameReroll = (attackerRerolls ? thisUnit : targetUnit).LocalizedName;
            string rerollResource = string.Empty;
            if (rerollReason == RerollReason.PsiPoints)
            {
                rerollResource = "GAME_TEXT_SHWEAPON_KNOWNCLOSEATTACKDICES_PSIPOINTS";
            }
            else
            {
                rerollResource = "GAME_TEXT_SHWEAPON_KNOWNCLOSEATTACKDICES_REROLLS";
            }
			string res = string.Format(Localizer.GetText(rerollResource),
				unitNameReroll, GetDiceString(attackerRerolls ? attackerResult : defenderResult, 
				attackerRerolls ? attackerBonus : defenderBonus,
				clawsMarine, 
				attackerRerolls ? mightyBlowResult : defenderMightyBlowResult));
			SHModel.Instance.GameLogMessage(res);
			// Unlike the first roll, there is no undefended-target rule here, because callers
			// reach this method only with a defending unit.
			if (maxAttackerResult > maxDefenderResult) {
				attackerWins = true;
			} else if (maxAttackerResult < maxDefenderResult) {
				defenderWins = true;
			} else if (maxAttackerResult == maxDefenderResult && thisUnit.SafeTile.IsAirDuct) {
				SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_ROLLCLOSEATTACKDICES_ATTACKFROMAIRDUCTDRAWWINS"), thisUnit.LocalizedName));
				attackerWins = true;
			}
		}
		
        /// <summary>
        /// Works on a copy, so the caller must use the returned list. It rerolls the first highest
        /// raw die with Combat.Random and then re-decides the winner from attacker's view.
        /// </summary>
        List<int> RerollAttackerHighestCloseResult(SHUnit thisUnit, SHUnit targetUnit, List<int> attackerResult, List<int> defenderResult, out bool attackerWins, out bool defenderWins)
        {
			List<int> result = new List<int>(attackerResult);
			int index = -1;
			int max = 0;
			for (int i = 0; i < result.Count; i++){
				if (result[i] > max){
					max = result[i];
					index = i;
				}
			}
			
			result[index] = Combat.Random.Next(1, 7);
            RunKnownCloseAttackDices(thisUnit, targetUnit, result, defenderResult, true, RerollReason.General, out attackerWins, out defenderWins);
			
			return result;
		}
		
        /// <summary>
        /// Also selects the first highest raw die, this time on the defender's copy, and rerolls
        /// it.
        /// </summary>
        List<int> RerollDefenderHighestCloseResult(SHUnit thisUnit, SHUnit targetUnit, List<int> attackerResult, List<int> defenderResult, out bool attackerWins, out bool defenderWins)
        {
			List<int> result = new List<int>(defenderResult);
			int index = -1;
			int min = int.MinValue;
			for (int i = 0; i < result.Count; i++){
				if (result[i] > min){
					min = result[i];
					index = i;
				}
			}
			
			result[index] = Combat.Random.Next(1, 7);
            RunKnownCloseAttackDices(thisUnit, targetUnit, attackerResult, result, false, RerollReason.General, out attackerWins, out defenderWins);
			
			return result;
		}
		
        /// <summary>
        /// Rerolls the first lowest die of the defender's copy, which is the die most likely to
        /// improve the defender's total.
        /// </summary>
        List<int> RerollDefenderCloseResult(SHUnit thisUnit, SHUnit targetUnit, List<int> attackerResult, List<int> defenderResult, out bool attackerWins, out bool defenderWins)
		{
			List<int> result = new List<int>(defenderResult);
			int index = -1;
			int min = int.MaxValue;
			for (int i = 0; i < result.Count; i++){
				if (result[i] < min){
					min = result[i];
					index = i;
				}
			}
			
			result[index] = Combat.Random.Next(1, 7);
            RunKnownCloseAttackDices(thisUnit, targetUnit, attackerResult, result, false, RerollReason.General, out attackerWins, out defenderWins);
			
			return result;
		}
		
        /// <summary>
        /// Both sides' best totals come from GetMaximumResult, and the spender adds up to
        /// difference + 1 points to its best die. For example, attacker 7 and defender 5 give a
        /// difference of 3. A defender with 2 points adds 2 and reaches a tie, while one with 3 or
        /// more adds 3 and wins.
        /// </summary>
        List<int> AddPsiPointsToCloseResult(SHUnit thisUnit, SHUnit targetUnit, List<int> attackerResult, List<int> defenderResult, bool defenderUsesPsiPoints, out bool attackerWins, out bool defenderWins)
		{
			List<int> result;
			int attackerIndex = -1;
			int defenderIndex = -1;
			// GetMaximumResult always adds the bonus, while RunKnownCloseAttackDices adds it only
			// on a front assault, so the difference is based on bonus-included totals.
			int attackerResultNumber = GetMaximumResult(thisUnit, this, targetUnit, attackerResult, out attackerIndex);
			int defenderResultNumber = GetMaximumResult(targetUnit, targetUnit.GetCloseWeapon(), thisUnit, defenderResult, out defenderIndex);
			int difference = System.Math.Abs(attackerResultNumber - defenderResultNumber) + 1;
			int psiPoints = 0;
			// The points are deducted from the spending unit before the winner is recomputed, and
			// the log names that unit.
			if (!defenderUsesPsiPoints) {
				psiPoints = System.Math.Min (difference, thisUnit.PsiPoints);
				result = new List<int>(attackerResult);
				result[attackerIndex] = attackerResult[attackerIndex] + psiPoints;
				PsiPointsText(difference, psiPoints, thisUnit);
				thisUnit.PsiPoints -= psiPoints;
				RunKnownCloseAttackDices(thisUnit, targetUnit, result, defenderResult, true, RerollReason.PsiPoints, out attackerWins, out defenderWins);
			} else {
				psiPoints = System.Math.Min (difference, targetUnit.PsiPoints);
				result = new List<int>(defenderResult);
				result[defenderIndex] = defenderResult[defenderIndex] + psiPoints;
				PsiPointsText(difference, psiPoints, targetUnit);
				targetUnit.PsiPoints -= psiPoints;
				RunKnownCloseAttackDices(thisUnit, targetUnit, attackerResult, result, false, RerollReason.PsiPoints, out attackerWins, out defenderWins);
			}
			return result;
		}

		/// <summary>
		/// The first message is used when the full difference was paid, and the second when the
		/// unit ran short and spent only what it had left. Both go straight into GameLog.
		/// </summary>
		private void PsiPointsText(int dif, int usedPsiPoints, SHUnit unit){
			if (usedPsiPoints == dif) {
				SHModel.Instance.GameLog.Add(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_PSIPOINTS_ADDS"), unit.LocalizedName, usedPsiPoints));
			} else {
				SHModel.Instance.GameLog.Add(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_PSIPOINTS_ADDSLAST"), unit.LocalizedName, usedPsiPoints));
			}
		}

		/// <summary>
		/// Chooses the log text in RunKnownCloseAttackDices: a plain reroll or a psi-point
		/// addition.
		/// </summary>
		private enum RerollReason {
			General,
			PsiPoints
		}

		/// <summary>
		/// Returns the highest die plus bonus, with mighty blow added, and the index of that die,
		/// taking the first on ties. The index points at the highest die even when mighty blow
		/// raised the total.
		/// </summary>
		protected static int GetMaximumResult(SHUnit unit, SHWeapon weapon, SHUnit targetUnit, 
			List<int> diceResult, out int maxAttackerIndex)
		{
			int maxAttackerResult = 0;
			int minAttackerResult = int.MaxValue;
			maxAttackerIndex = -1;
			int attackerBonus = weapon.AttackBonus + unit.GetCloseAttackBonus();
			for (int dice = 0; dice < diceResult.Count; dice++){
				int rnd = diceResult[dice];
				
				rnd += attackerBonus;
				
				if (rnd > maxAttackerResult){
					maxAttackerResult = rnd;
					maxAttackerIndex = dice;
				}
				
				if (rnd < minAttackerResult)
					minAttackerResult = rnd;
			}
			
			// Mighty blow adds the lowest die, bonus included, on a front assault with at least
			// two dice.
			if (weapon.MightyBlow && diceResult.Count > 1 && IsFrontAssault(unit, targetUnit)) {
				maxAttackerResult += minAttackerResult;
			}

			return maxAttackerResult;
		}
		
		/// <summary>
		/// Spare clips are counted as full. For example, 2 spares with Ammo 10 plus 4 loaded gives
		/// 24. For unlimited weapons, Ammo is 0 and the result is just loadedAmmo.
		/// </summary>
		public int GetTotalAmmoLeft()
		{
			int res = remainClips * Ammo + loadedAmmo;
			return res;
		}
	}
}
