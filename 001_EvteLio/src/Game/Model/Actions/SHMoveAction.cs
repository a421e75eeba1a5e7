/*
 * Performs a move as a change to the model and records what happened at each step on the path
 * nodes, for the result event to carry. Execute first repeats the path search from the unit's
 * current tile, using its AP, facing and free-turn state. It rejects the start tile, any tile the
 * search did not reach and any tile that is not empty. It then walks the node chain that GetPath
 * builds. A death cuts the path short, so MoveOKEvent holds only the steps taken, and the final
 * turn runs only after a complete path.
 */
using PS3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.Model.Actions
{
    /// <summary>
    /// Moves a unit along the cheapest path to a tile, step by step: on each step the unit turns
    /// if the path does, pays the AP, picks up objects, may burn in flames, draws overwatch fire and
    /// takes its free shot. The move stops early when the unit dies. TurnAfter is a last turn made
    /// on the target tile.
    /// </summary>
    [Serializable]
    public class SHMoveAction : MoveAction
    {
        protected TurnType turnAfter;

        protected SHMoveAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// TurnType.None means no final turn; the AI's move task passes it.
        /// </summary>
        public SHMoveAction(SHUnit unit, SHTileModel tile, TurnType turnAfter)
            : base(unit, tile)
        {
            this.turnAfter = turnAfter;
        }

        public TurnType TurnAfter
        {
            get { return turnAfter; }
        }

        public override void Execute()
        {
            SHUnit unit = Unit as SHUnit;
            SHTileModel target = Tile as SHTileModel;

            Dictionary<int, SHTileModel> losTiles = null;
            // For a blip, the tiles the marines see are handed to the search; every other unit
            // passes null.
            if (unit.ClassID == UnitClassID.Blip)
            {
                losTiles = ActionHelper.Instance.GetMarinesLosTiles(unit);
            }

            Dictionary<int, GamePathNode> nodes;
            PathHelper.Instance.SearchForTiles(unit.SafeTile, unit, unit.AP, unit.Direction, unit.HasFreeTurn, losTiles, out nodes);

            // This check runs before any AP or tile change, so a rejected move leaves the model as
            // it was.
            if (target == unit.SafeTile || !nodes.ContainsKey(target.Id) || !target.IsEmpty())
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            // GetPath puts the start node at index 0, so the loop pairs each node with the one
            // before it.
            ArrayList path = GetPath(nodes[target.Id]);
            bool complete = true;
            bool diedInFlame = false;
            AttackEvent diedInFlameEvent = null;

            for (int i = 1; i < path.Count; i++)
            {
                GamePathNode prev = path[i - 1] as GamePathNode;
                GamePathNode node = path[i] as GamePathNode;

                if (node.Turn != TurnType.None)
                {
                    // The turn happens while the unit still stands on prev's tile, so overwatch
                    // here can kill it before it steps.
                    unit.Direction = SHTileModel.Turn(node.Turn, unit.Direction);
                    Singleton<AISharedData>.Instance.FlagAsOutdatedLoSAll();
                    List<AttackEvent> turnEvents;
                    unit.CheckOverwatchAttacksOnMe(false, out turnEvents);
                    node.OverwatchEventsAfterTurn = turnEvents;
                    node.OverwatchAfterTurn = turnEvents.Count > 0;
                    if (unit.IsDead())
                    {
                        node.MovementCancelled = true;
                        complete = false;
                        // This keeps node as the last entry: with 5 nodes and i = 2, it removes
                        // indices 3 and 4.
                        path.RemoveRange(i + 1, path.Count - i - 1);
                        break;
                    }
                }

                // Node AP is what the path has cost up to the node, the turn before the step included.
                unit.RemoveAP(node.AP - prev.AP);
                // The unit leaves the old tile before it is posed on the new one.
                prev.Tile.RemoveUnit(unit);
                node.Tile.PoseUnit(unit);
                unit.Direction = node.Direction;
                // What every unit sees changes with the mover's tile and facing.
                Singleton<AISharedData>.Instance.FlagAsOutdatedLoSAll();

                SHUnit objectUnit = node.Tile.ObjectUnit;
                // The pickup comes before the flame and overwatch checks, so PickedObject is
                // recorded even if the unit then dies on this tile.
                if (objectUnit != null && objectUnit.Pickable)
                {
                    unit.PickObject(node.Tile);
                    node.PickedObject = objectUnit;
                }

                bool burnt;
                if (unit.CheckMovingToFlamingTile(out burnt, out diedInFlameEvent) && burnt)
                {
                    diedInFlame = true;
                    complete = false;
                    path.RemoveRange(i + 1, path.Count - i - 1);
                    break;
                }
                // The event is cleared after a step the unit survives, so only a burning step
                // passes an event to MoveOKEvent.
                diedInFlameEvent = null;

                List<AttackEvent> moveEvents;
                unit.CheckOverwatchAttacksOnMe(false, out moveEvents);
                node.OverwatchEventsAfterMove = moveEvents;
                node.OverwatchAfterMove = moveEvents.Count > 0;
                if (unit.IsDead())
                {
                    // A death on the last node still counts as complete: with 4 nodes, i = 3 gives
                    // true and i = 2 gives false.
                    complete = i == path.Count - 1;
                    path.RemoveRange(i + 1, path.Count - i - 1);
                    break;
                }

                node.UnjamAfterMove = unit.TryAutoUnjam(true);

                if (unit.HasFreeShot())
                {
                    node.FreeShotAfterMove = ActivateItemAction.ProcessFreeShot(unit, false);
                }
            }

            // The last entry is the target tile only when the walk was complete.
            if (complete && turnAfter != TurnType.None)
            {
                GamePathNode last = path[path.Count - 1] as GamePathNode;
                TurnUnitAction.PerformTurn(unit, turnAfter, true, false, true);
                List<AttackEvent> turnEvents;
                unit.CheckOverwatchAttacksOnMe(false, out turnEvents);
                last.OverwatchEventsAfterTurn = turnEvents;
                last.OverwatchAfterTurn = turnEvents.Count > 0;
                // Overwatch after the final turn may have killed the unit, so the free shot is
                // checked again.
                if (!unit.IsDead() && unit.HasFreeShot())
                {
                    last.FreeShotAfterTurn = ActivateItemAction.ProcessFreeShot(unit, false);
                }
            }

            Combat.ActionResolver.RegisterResultEvent(new MoveOKEvent(unit, path, complete, diedInFlame, diedInFlameEvent));
        }

        /// <summary>
        /// The path from the start to the target, following the nodes back to the start of the
        /// search.
        /// </summary>
        private static ArrayList GetPath(GamePathNode target)
        {
            ArrayList path = new ArrayList();
            for (GamePathNode node = target; node != null; node = node.Previous)
            {
                // Inserting at the front reverses the walk back through Previous, which ends at
                // the node with no Previous.
                path.Insert(0, node);
            }
            return path;
        }
    }
}
