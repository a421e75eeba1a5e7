/*
 * Implements a flamer attack: it chooses which tiles may be targeted, spreads flame from the
 * target through a sector in the attacker's facing direction, and resolves a burn roll for each
 * unit caught. Activate pays ammo and AP and may reveal a blip in an air duct. It then calls
 * GetAffectedTiles, which fills the sectorTiles and checkedTiles fields through GetFlameSector and
 * the recursive GetFlamedTiles before reading them. Each hit unit goes through
 * ProcessFlamerAttack, whose survive-or-die outcome comes from the delegate it is given. BurnUnit
 * is a separate static path for a unit moving through flames.
 */
using Game.Model;
using Game.Model.Achievements;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	[Serializable]
	public class SHFlamerWeapon : SHWeapon, ISerializable
	{
		/// <summary>
		/// Scratch state for one GetAffectedTiles call: the tiles flame may enter, and the ids the
		/// flood fill has already reached.
		/// </summary>
		[NonSerialized]
		private ArrayList sectorTiles = new ArrayList();
		[NonSerialized]
		private Dictionary<int, int> checkedTiles = new Dictionary<int, int>();

		protected SHFlamerWeapon(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public SHFlamerWeapon(WeaponKit kit) : base(kit)
		{
		}

		public override bool Activate(TileModel target, out object result, params object[] specialArguments)
		{
			SHUnit thisUnit = GetUnit();
			SHTileModel sht = target as SHTileModel;

			result = null;
			SpendAmmo();

			if (!freeShot)
			{
				thisUnit.RemoveAP(ApCost);
			}

			// The reveal runs before the affected tiles are gathered and any unit is rolled
			// against.
			if (sht.IsAirDuct && !sht.IsEmpty() && sht.Unit.ClassID == UnitClassID.Blip)
			{
				SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_SHFLAMER_REVEALINGBLIP"));
				Game.Model.Actions.BlipRevealAction revealAction = new Game.Model.Actions.BlipRevealAction((GameUnit)sht.Unit, false);
				revealAction.ExecuteNested();
			}

			ArrayList affected = GetAffectedTiles(sht);

			AttackEvent attackEvent = new AttackEvent(thisUnit, this, sht, false);
			Combat.ActionResolver.RegisterResultEvent(attackEvent);
			SHModel.Instance.GameLogMessage("[ffffff]" + Localizer.GetText("GAME_TEXT_SHFLAMER_ATTACK") + "[-]\n  " + Localizer.GetText("GAME_TEXT_SHFLAMER_PLUSTWO"));

			int unitsCount = 0;

			foreach (SHTileModel tile in affected)
			{
				SHModel.Instance.TrackShot(this, tile);

				// Every affected tile is marked flamed and its adjoining doors jammed, whether or
				// not a unit stands on it.
				tile.Flamed = true;

				List<SHDoor> doors = tile.GetAdjoiningDoors();
				foreach (SHDoor door in doors)
				{
					door.JamFlame();
				}

				if (!tile.IsEmpty())
				{
					// Only conscious or dormant units are rolled against and counted; any other
					// unit on the tile is passed over.
					if (tile.Unit.Conscious || tile.Unit.Dormant)
					{
						unitsCount++;

						SHUnit tUnit = tile.Unit;

						ProcessFlamerAttack(attackEvent, thisUnit, tUnit,
							() => RollDices(attackEvent, thisUnit, tUnit, tUnit.SafeTile, false));
					}
				}
			}

			if (unitsCount == 0)
			{
				SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_SHFLAMER_NOTARGETS"));
			}

			AchievementsHelper.SendAttackMessage(attackEvent);

			return true;
		}

		public delegate bool RollDicesDelegate();

		public static bool BurnUnit(SHUnit unit, out AttackEvent attackEvent)
		{
			// Next(1, 7) yields 1 to 6 and only a 1 survives, a 5-in-6 kill chance. The roll is
			// drawn before the Broodlord check, so a Broodlord still consumes a random number.
			int roll = Combat.Random.Next(1, 7);
			attackEvent = new AttackEvent(unit, null, unit.SafeTile);
			attackEvent.SetMoveBurn();

			SHModel.Instance.GameLogMessage("[ffffff]" + Localizer.GetText("GAME_TEXT_SHFLAMER_MOVEINFLAMES") + "[-]\n  " + Localizer.GetText("GAME_TEXT_SHFLAMER_PLUSTWOUNIT"));

			if (unit.ClassID == UnitClassID.Broodlord)
			{
				SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHFLAMER_INVULNERABLE"), unit.LocalizedName));
				attackEvent.AddTarget(unit);
				return false;
			}

			if (roll > 1)
			{
				SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHFLAMER_ROLLSANDDIES"), unit.LocalizedName, roll));
				KillUnit(attackEvent, unit, unit);
				return true;
			}
			else
			{
				SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHFLAMER_ROLLSANDSURVIVES"), unit.LocalizedName, roll));
				attackEvent.AddTarget(unit);
				return false;
			}
		}

		public override bool CanAttackFreeTiles()
		{
			return true;
		}

		/// <summary>
		/// Candidates are tiles in line of sight within Range, plus the tiles above and below and a
		/// faced air duct tile, each added once. The loop then drops tiles whose shot is not
		/// allowed, whose line of sight is blocked by an object, or that hold a closed, uncrashed
		/// door.
		/// </summary>
		public override ArrayList GetAvailableTiles(SHTileModel attackerTile)
		{
			SHUnit thisUnit = GetUnit();
			ArrayList tiles = SHUnit.GetLoSTiles(thisUnit, attackerTile, (int)Range, null);

			if (attackerTile.UpTile != null && !tiles.Contains(attackerTile.UpTile))
				tiles.Add(attackerTile.UpTile);
			if (attackerTile.DownTile != null && !tiles.Contains(attackerTile.DownTile))
				tiles.Add(attackerTile.DownTile);

			SHTileModel facedTile = thisUnit.GetFacingTile();
			if (facedTile != null && facedTile.IsAirDuct && !tiles.Contains(facedTile))
				tiles.Add(facedTile);

			ArrayList availableTiles = new ArrayList();

			foreach (SHTileModel tile in tiles)
			{
				if (!ShotAllowed(tile))
					continue;
				if (tile.LosBlockedByObject)
					continue;
				SHDoor door = tile.GetLevelObject<SHDoor>();
				if (door != null && !door.Opened && !door.Crashed)
					continue;

				availableTiles.Add(tile);
			}

			return availableTiles;
		}

		public ArrayList GetAffectedTiles(SHTileModel targetTile)
		{
			SHUnit thisUnit = GetUnit();
			UnitDirections direction = thisUnit.Direction;
			// Order matters: the sector is built and the visited ids are cleared before the flood
			// fill, which reads both. The target is added so the fill's start tile belongs to the
			// sector.
			sectorTiles = GetFlameSector(targetTile, direction);
			sectorTiles.Add(targetTile);
			checkedTiles.Clear();
			GetFlamedTiles(targetTile, direction);

			ArrayList tiles = new ArrayList();

			// Tiles are fetched from SHModel by id, in the dictionary's key order.
			foreach (int i in checkedTiles.Keys)
			{
				tiles.Add(SHModel.Instance.GetTile(i));
			}

			return tiles;
		}

		public override int GetPercentHit(SHTileModel tile, bool doorCase = false, bool objectCase = false)
		{
			if (doorCase || objectCase)
				return -1;

			if (!tile.IsEmpty() && tile.Unit.ClassID == UnitClassID.Broodlord)
				return -1;

			// 5/6 of 100 is about 83.3, rounded by ActionHelper.RoundToInt, matching BurnUnit's
			// odds; door, object and Broodlord cases report -1.
			return ActionHelper.RoundToInt(5.0 / 6 * 100);
		}

		public static void ProcessFlamerAttack(AttackEvent attackEvent, SHUnit thisUnit, SHUnit targetUnit, RollDicesDelegate rollDices)
		{
			// The delegate runs first for every target, so its roll happens even when a Broodlord
			// then ignores the result.
			bool death = rollDices();
			if (targetUnit.ClassID == UnitClassID.Broodlord)
			{
				SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHFLAMER_INVULNERABLE"), targetUnit.LocalizedName));
				attackEvent.AddTarget(targetUnit);
			}
			else if (death)
			{
				SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHFLAMER_DIES"), targetUnit.LocalizedName));
				KillUnit(attackEvent, thisUnit, targetUnit);
			}
			else
			{
				// A surviving dormant unit that is not frozen is woken by the attack.
				if (targetUnit.Dormant && !targetUnit.Frozen)
				{
					targetUnit.SetAttackWake();
				}

				SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHFLAMER_SURVIVES"), targetUnit.LocalizedName));
				attackEvent.AddTarget(targetUnit);
			}
		}

		ArrayList GetFlameSector(SHTileModel targetTile, UnitDirections dir)
		{
			// GetDirectionAngle counts from East, GetAngleTo from North: +90 turns one into the other.
			double dirAngle = TileModel.GetDirectionAngle(dir) + 90;
			// Takes tiles from -45 to 45 degrees around the facing, out to 2 tiles from the
			// target. Each tile at box distance 2 also adds its neighbour one step further in the
			// facing direction, so the cone reaches one row deeper.
			ArrayList rawArc = targetTile.GetTilesInSector(SHModel.Instance, -45, 45, 2, dirAngle);
			ArrayList res = new ArrayList();
			foreach (SHTileModel tile in rawArc)
			{
				res.Add(tile);
				if (tile.GetBoxDistance((TileModel)targetTile) == 2)
				{
					SHTileModel t = tile.GetTileInDirection(dir) as SHTileModel;
					if (t != null)
					{
						res.Add(t);
					}
				}
			}

			return res;
		}

		void GetFlamedTiles(SHTileModel fromTile, UnitDirections dir)
		{
			// The tile is marked before its neighbours are visited so the recursion never comes
			// back to it; the stored value is only a placeholder.
			checkedTiles[fromTile.Id] = 1;

			ArrayList neighbours = fromTile.GetNeighbours() as ArrayList;
			foreach (SHTileModel tile in neighbours)
			{
				int id;
				if (checkedTiles.TryGetValue(tile.Id, out id))
				{
					continue;
				}

				if (!sectorTiles.Contains(tile))
					continue;

				// Flame may move within ducts or out of one, but never from a normal tile into a
				// duct.
				if (!fromTile.IsAirDuct && tile.IsAirDuct)
					continue;

				// Spreads only into neighbours that IsAccessible allows when objects and doors are
				// tested.
				if (fromTile.IsAccessible(tile, TileAccessFlags.TestObjects | TileAccessFlags.TestDoors))
				{
					GetFlamedTiles(tile, dir);
				}
			}
		}
	}
}
