/*
 * Resolves the Librarian's psychic storm into one AttackEvent. For each enemy struck, a roll
 * against the kill number either kills the unit through SHWeapon.KillUnit or adds it to the event
 * as a survivor. The area form takes its tiles from MurderousHurricaneAction.GetAreaTiles and
 * skips empty tiles, non-enemies and Broodlords. The single form rolls for the unit on the chosen
 * tile. The log messages are written during the rolls, whether or not the storm is finally paid
 * for.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model;
using Game.Model.Achievements;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Librarian power: a psychic storm on one enemy (Target, or Concentrated) or on every enemy in
    /// a box of AreaRange around the tile. A d6 roll of TargetKillDice (one target) or AreaKillDice
    /// (area) or more kills; survivors are left as they are.
    /// </summary>
    [Serializable]
    public class PsychicStormAction : BaseAction
    {
        private PsychicAttackType attack;
        private int unitId = -1;
        private int tileId = -1;

        protected PsychicStormAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public PsychicStormAction(SHUnit unit, SHTileModel tile, PsychicAttackType attack)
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

        public override GameUnit Unit
        {
            get { return GameModel.Instance.GetUnit(unitId); }
        }

        private void RollForTarget(AttackEvent attackEvent, SHUnit target, int killDice)
        {
            // The roll kills when it reaches killDice. On a d6 that means 3, 4, 5 or 6 for one
            // target (TargetKillDice 3), but only 5 or 6 for each unit in the area (AreaKillDice
            // 5).
            int dice = Combat.Random.Next(1, 7);
            if (dice >= killDice)
            {
                SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_PSYCHICSTORM_ROLLSANDKILLED"), target.LocalizedName, dice));
                SHWeapon.KillUnit(attackEvent, attackEvent.Attacker, target, false);
            }
            else
            {
                SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_PSYCHICSTORM_ROLLSANDSURVIVES"), target.LocalizedName, dice));
                // A survivor is still added as a target, so a storm whose roll fails still leaves
                // the event with a target and is paid for.
                attackEvent.AddTarget(target, false);
            }
        }

        private void PerformAreaAttack(AttackEvent attackEvent, SHTileModel targetTile)
        {
            // victimsNumber counts the enemies that were rolled for. invulnerable keeps the name
            // of the last Broodlord met, and it is used only for the log when no other enemy was
            // struck.
            int victimsNumber = 0;
            string invulnerable = string.Empty;

            foreach (SHTileModel tile in MurderousHurricaneAction.GetAreaTiles(targetTile))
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
                // A Broodlord in the area is passed over with no roll and is not counted as a
                // victim.
                if (target.ClassID == UnitClassID.Broodlord)
                {
                    invulnerable = target.LocalizedName;
                    continue;
                }
                ++victimsNumber;
                RollForTarget(attackEvent, target, AreaKillDice);
            }

            // With no victim, the log reports that the Broodlord withstood the storm if one was
            // met, or that there were no targets. This method adds nothing to the event in that
            // case.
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
            SHUnit unit = Unit as SHUnit;
            // These checks come before any roll or log line, so an illegal storm leaves psi, units
            // and the log as they were.
            if (unit.ClassID != UnitClassID.Librarian || unit.PsiPoints < PsiCost || unit.PsiPowerUsed)
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            SHTileModel tile = SHModel.Instance.GetTile(tileId);

            // The event starts with no target unit. SetSpecialHandled marks it as a psychic attack
            // and names the subview that plays it.
            AttackEvent attackEvent = new AttackEvent(unit, null, tile, false);
            attackEvent.SetSpecialHandled(AttackEvent.SpecialAttackType.Psychic, "PsychicStormEventSubview");

            if (attack == PsychicAttackType.Area)
            {
                SHModel.Instance.GameLogMessage("[ffffff]" + LibrarianActions.Instance.GetLogText(3));
                PerformAreaAttack(attackEvent, tile);
            }
            else
            {
                SHModel.Instance.GameLogMessage("[ffffff]" + LibrarianActions.Instance.GetLogText(2));
                // The single form rolls for whatever unit stands on the tile, Broodlords included,
                // and uses the lower TargetKillDice.
                RollForTarget(attackEvent, tile.Unit, TargetKillDice);
            }

            // As with the other psychic attacks, psi is spent and the event sent only when a
            // target is left on the event.
            if (attackEvent.Targets.Count > 0)
            {
                // Psi and the PsiPowerUsed flag are taken only here, after the rolls, so a storm
                // that ends with no target costs nothing.
                unit.PsiPoints -= PsiCost;
                unit.PsiPowerUsed = true;
                Combat.ActionResolver.RegisterResultEvent(attackEvent);
                AchievementsHelper.SendAttackMessage(attackEvent);
            }
        }

        public override bool IsUndoable()
        {
            return true;
        }
    }
}
