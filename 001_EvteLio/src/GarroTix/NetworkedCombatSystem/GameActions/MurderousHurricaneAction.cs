/*
 * Resolves a librarian's psychic attack in one of two modes chosen at construction: a
 * single-target strike on the unit at the chosen tile, or an area strike on every enemy around it.
 * Both modes roll one die per victim and kill on a high enough roll. Otherwise they freeze the
 * survivor unless it is a Blip, recording kills and survivors on one shared AttackEvent. Execute
 * validates class, psi points and the once-per-turn flag first. It spends psi, sets the flag and
 * registers the event only if that event ended with targets.
 */
using Game.Model;
using System;
using System.Collections;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using Game.Model.Achievements;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    [Serializable]
    public class MurderousHurricaneAction : BaseAction
    {
        private PsychicAttackType attack;
        private int unitId = -1;
        private int tileId = -1;

        protected MurderousHurricaneAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public MurderousHurricaneAction(SHUnit unit, SHTileModel tile, PsychicAttackType attack)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            tileId = tile.Id;
            this.attack = attack;
        }

        public static readonly int PsiCost = 3;      
        public static readonly int AttackRange = 6;        
        public static readonly int AreaRange = 2;        
               
        public static readonly int TargetKillDice = 3;

        public static readonly int AreaKillDice = 5;
        
        /// <summary>
        /// Kills the unit on the tile when the die is at least TargetKillDice (3); if the die gives
        /// 1 to 6 that is 4 chances in 6. A roll of 2 instead freezes the target and adds it to the
        /// event.
        /// </summary>
        private void PerformTargetAttack(AttackEvent attackEvent, SHTileModel tile)
        {
            SHModel.Instance.GameLogMessage("[ffffff]" + LibrarianActions.Instance.GetLogText(2));
            
            SHUnit target = tile.Unit;

            int dice = Combat.Random.Next(1, 7);
            if (dice >= TargetKillDice)
            {
                SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_PSYCHICSTORM_ROLLSANDKILLED"), target.LocalizedName, dice));
                SHWeapon.KillUnit(attackEvent, attackEvent.Attacker, target, false);
            }
            else
            {
                SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_PSYCHICSTORM_ROLLSANDSURVIVES"), target.LocalizedName, dice));
                if (target.ClassID != UnitClassID.Blip)  // hack - blips are not affected by special attacks
                {
                    target.SetFrozen();
                }
                attackEvent.AddTarget(target, false);
            }
        }

        /// <summary>
        /// Scans the game tiles from GetAreaTiles, skipping empty tiles and units that are not
        /// enemies of the attacker. A Broodlord is skipped too, and its name is kept for logging.
        /// Each other enemy counts as a victim and is killed on AreaKillDice (5) or more, so a roll
        /// of 4 leaves it frozen and added as a target.
        /// </summary>
        private void PerformAreaAttack(AttackEvent attackEvent, SHTileModel targetTile)
        {
            SHModel.Instance.GameLogMessage("[ffffff]" + LibrarianActions.Instance.GetLogText(3));

            int victimsNumber = 0;
            string invulnerable = string.Empty;
            ArrayList areaTiles = GetAreaTiles(targetTile);

            foreach (SHTileModel tile in areaTiles)
            {
                if (tile.IsEmpty())
                {
                    continue;
                }
                SHUnit target = tile.Unit;
                if (!target.IsEnemy(attackEvent.Attacker))
                {
                    continue;
                }
                if (target.ClassID == UnitClassID.Broodlord)
                {
                    invulnerable = target.LocalizedName;
                    continue;
                }
                ++victimsNumber;

                int dice = Combat.Random.Next(1, 7);
                if (dice >= AreaKillDice)
                {
                    SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_PSYCHICSTORM_ROLLSANDKILLED"), target.LocalizedName, dice));
                    SHWeapon.KillUnit(attackEvent, attackEvent.Attacker, target, false);
                }
                else
                {
                    SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_PSYCHICSTORM_ROLLSANDSURVIVES"), target.LocalizedName, dice));
                    if (target.ClassID != UnitClassID.Blip)  // hack - blips are not affected by special attacks
                    {
                        target.SetFrozen();
                    }
                    attackEvent.AddTarget(target, false);
                }
            }

            // With no victims, the log names the last Broodlord seen if there was one, else
            // reports that there were no targets; e.g. an area holding only a Broodlord logs the
            // invulnerable message.
            if (victimsNumber == 0)
            {
                if (!string.IsNullOrEmpty(invulnerable))
                {
                    SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHFLAMER_INVULNERABLE"), invulnerable));
                }
                else
                {
                    SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_PSYCHICSTORM_NOTARGETS"));
                }
            }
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
            attackEvent.SetSpecialHandled(AttackEvent.SpecialAttackType.Psychic, "MurderousHurricaneEventSubview");

            // Any attack value other than Target takes the area path.
            if (attack == PsychicAttackType.Target)
            {
                PerformTargetAttack(attackEvent, tile);
            }
            else
            {
                PerformAreaAttack(attackEvent, tile);
            }
            
            // When no target was added to the event, nothing is registered and no psi is spent, so
            // PsiPowerUsed stays false.
            if (attackEvent.Targets.Count > 0)
            {
                unit.PsiPoints -= PsiCost;
                unit.PsiPowerUsed = true;
                Combat.ActionResolver.RegisterResultEvent(attackEvent);
                Game.Model.Achievements.AchievementsHelper.SendAttackMessage(attackEvent);
            }
        }

        /// <summary>
        /// Needs no action instance. It keeps only the tiles with IsGame set from the box range of
        /// AreaRange (2) around the target tile, in the order GetTilesInBoxRange returns them.
        /// </summary>
        public static ArrayList GetAreaTiles(SHTileModel targetTile)
        {
            ArrayList res = new ArrayList();
            ArrayList allTiles = SHModel.Instance.GetTilesInBoxRange(targetTile, AreaRange);
            foreach (SHTileModel tile in allTiles)
            {
                if (!tile.IsGame)
                {
                    continue;
                }
                res.Add(tile);
            }
            return res;
        }

        public override bool IsUndoable()
        {
            return true;
        }
    }
}
