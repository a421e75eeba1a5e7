/*
 * Resolves a librarian's chaining psychic attack that starts at the unit on the chosen tile and
 * jumps between nearby units. Execute validates class, psi points and the once-per-turn flag, then
 * rolls a chain length. For each link it rolls a die against a rising threshold, killing or
 * marking the target on one shared AttackEvent. FindNextTarget picks each following target from
 * units not yet hit, and the chain stops when it returns null or the rolled length is reached. Psi
 * cost and the used flag are applied after the loop, and the AttackEvent is registered as the
 * result.
 */
using Game.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using Game.Model.Achievements;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    [Serializable]
    public class LivingLightningAction : BaseAction
    {
        private int unitId = -1;
        private int tileId = -1;

        protected LivingLightningAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public LivingLightningAction(SHUnit unit, SHTileModel tile)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            tileId = tile.Id;
        }
      
        public static readonly int PsiCost = 3;

        public static readonly int TargetsNumberMin = 2;
        public static readonly int TargetsNumberMax = 4;

        public static readonly int FirstTargetKillDice = 2;

        /// <summary>
        /// Returns the nearest alive Faction2 unit to the current target that is not free, not the
        /// target itself, not a Broodlord and not already hit, with line of sight from the target's
        /// tile. Returns null when none qualify. The distance test uses &gt;=, so on equal distance
        /// the first unit in list order wins, and the LoS check runs only for units that would be
        /// closer.
        /// </summary>
        private SHUnit FindNextTarget(SHUnit target, List<SHUnit> hitTargets)
        {
            ArrayList allies = SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction2);
            SHUnit nextTarget = null;
            int distance = int.MaxValue;
            SHTileModel source = target.SafeTile;
            // The cache is new for each search and is passed by ref to every LoS check within that
            // search.
            Dictionary<int, bool> visibilityCache = new Dictionary<int, bool>();
            foreach (SHUnit u in allies)
            {
                if (u.IsFree())
                {
                    continue;
                }
                if (u == target)
                {
                    continue;
                }
                if (u.ClassID == UnitClassID.Broodlord)
                {
                    continue;
                }
                if (hitTargets.Contains(u))
                {
                    continue;
                }
                SHTileModel sourceTile = u.SafeTile;
                int d = sourceTile.Distance(source);
                if (d >= distance)
                {
                    continue;
                }
                if (!ActionHelper.Instance.SHLoSCheck(source, sourceTile, null, ref visibilityCache))
                {
                    continue;
                }
                distance = d;
                nextTarget = u;
            }
            return nextTarget;
        }

        public override void Execute()
        {
            SHUnit unit = SHModel.Instance.GetUnit(unitId);
            if (unit.ClassID != UnitClassID.Librarian)
            {
                Debug.LogError("Only librarian can use psi-powers !");
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }
            if (unit.PsiPoints < PsiCost)
            {
                Debug.LogError("Not enough psi points !");
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            if (unit.PsiPowerUsed)
            {
                Debug.LogError("Psi power was already used in this turn !");
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            SHTileModel tile = SHModel.Instance.GetTile(tileId);
            
            AttackEvent attackEvent = new AttackEvent(unit, null, tile, false);
            attackEvent.SetSpecialHandled(AttackEvent.SpecialAttackType.Psychic, "LivingLightningEventSubview");

            SHModel.Instance.GameLogMessage("[ffffff]" + LibrarianActions.Instance.GetLogText(1));

            SHUnit target = tile.Unit;

            // If Next excludes its upper bound, the +1 makes the chain length 2 to 4 inclusive.
            int num = Combat.Random.Next(TargetsNumberMin, TargetsNumberMax+1);

            SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_LIVINGLIGHTNING_ROLLEDD3P1"), num));
            int index = 0;
            // The kill threshold starts at 2 and rises by one per link. With dice of 1 to 6, the
            // first target dies on 2+, the second on 3+, the third on 4+ and a fourth on 5+.
            int threshold = FirstTargetKillDice;
            List<SHUnit> hitTargets = new List<SHUnit>();
            while (target != null && index < num)
            {
                int dice = Combat.Random.Next(1, 7);
                if (dice >= threshold)
                {
                    SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_LIVINGLIGHTNING_KILLED"), target.LocalizedName, dice, threshold));
                    SHWeapon.KillUnit(attackEvent, attackEvent.Attacker, target, false);
                }
                else
                {
                    SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_LIVINGLIGHTNING_SURVIVED"), target.LocalizedName, dice, threshold));
                    attackEvent.AddTarget(target, false);
                }
                ++index;
                ++threshold;

                // Killed and surviving targets alike go on the hit list, so FindNextTarget never
                // picks the same unit twice.
                hitTargets.Add(target);
                target = FindNextTarget(target, hitTargets);
            }

          
                       
            // Psi is spent even when the tile held no unit and the loop never ran.
            unit.PsiPoints -= PsiCost;
            unit.PsiPowerUsed = true;

            Combat.ActionResolver.RegisterResultEvent(attackEvent);
        }

        public override bool IsUndoable()
        {
            return true;
        }
    }
}
