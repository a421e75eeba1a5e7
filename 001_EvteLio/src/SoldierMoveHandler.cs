/*
 * Plays back a unit's confirmed move or turn. The event's path nodes are split into commands
 * (ladder teleports, turns, and runs of straight or diagonal steps), and each step plays a clip
 * and then shifts the unit by a fixed per-clip offset. TerminatorMovement and TerminatorTurn store
 * the action and event in fields that the coroutines read, so Init must run first to fetch the
 * UnitManager and build the offset table. In async mode the unit, and any object picked up along
 * the path, is marked with the event and the event is reported finished straight away; in sync
 * mode that report comes when the coroutine ends. Free shots attached to nodes go to AutoFire as
 * their steps are reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Model.Actions;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

// manages move movement for terminators
public class SoldierMoveHandler : MonoBehaviour
{
    /// <summary>
    /// Fetched in Init; every other method reads it, so nothing here works before Init.
    /// </summary>
    private UnitManager   unitManager;
    /// <summary>
    /// Action and event of the latest call; each call overwrites them and the coroutines cast them
    /// back to their concrete types.
    /// </summary>
    private IAction       action;
    private IResultEvent  evt;
    /// <summary>
    /// Set per move call; decides whether the entry point or the end of the coroutine sends
    /// EventProcessingFinished, and whether the async marks are cleared.
    /// </summary>
    private bool          playAsync;
    /// <summary>
    /// First object picked up anywhere on the path, or null; marked async at the start and cleared
    /// at the end of an async move.
    /// </summary>
    private SHUnit        pickedObject;
    private Transform     unitTransform;
    /// <summary>
    /// Set when the movement coroutine starts and read again at its end, so spinning stops only if
    /// it was started.
    /// </summary>
    private bool          useAssCannon;
    /// <summary>
    /// Local-space displacement applied after each clip; every clip name that MoveCommand can
    /// produce needs a key here, because the lookup uses the indexer.
    /// </summary>
    private Dictionary<string, Vector3> animationOffsets;

    /// <summary>
    /// Does nothing; setup happens in Init.
    /// </summary>
    public SoldierMoveHandler()
    {
    }

	/// <summary>
	/// Caches the UnitManager from the same GameObject and this transform, then builds the offset
	/// table.
	/// </summary>
	public void Init()
	{
        unitManager   = GetComponent<UnitManager>();
        unitTransform = transform;
        InitOffsets();
	}

    private void InitOffsets()
    {
        animationOffsets = new Dictionary<string, Vector3>();
        // Offsets are in the unit's local frame, with +z as forward; a full tile step is 2 units,
        // so Walk1Tile moves one tile forward.
        animationOffsets["Walk1Tile"]                  = new Vector3(+0.0f, 0.0f, +2.0f);
        animationOffsets["Walk2TileStop"]              = new Vector3(+0.0f, 0.0f, +4.0f);
        animationOffsets["WalkStartMovement"]          = new Vector3(+0.0f, 0.0f, +2.0f);
        animationOffsets["WalkCycleMovement"]          = new Vector3(+0.0f, 0.0f, +2.0f);
        animationOffsets["WalkFinishMovement"]         = new Vector3(+0.0f, 0.0f, +2.0f);
        animationOffsets["1TileDiagonalMovement"]      = new Vector3(-2.0f, 0.0f, +2.0f);
        animationOffsets["1TileDiagonalRightMovement"] = new Vector3(+2.0f, 0.0f, +2.0f);
        // Start and finish halves of a diagonal move 1 unit each way. For a three-node diagonal
        // run, Start (-1,1) + Cycle (-2,2) + Finish (-1,1) gives (-4,4), which is two diagonal
        // tiles.
        animationOffsets["WalkDiagonalLeftStart"]      = new Vector3(-1.0f, 0.0f, +1.0f);
        animationOffsets["WalkCycleDiagonalLeft"]      = new Vector3(-2.0f, 0.0f, +2.0f);
        animationOffsets["WalkDiagonalLeftFinish"]     = new Vector3(-1.0f, 0.0f, +1.0f);
        animationOffsets["WalkDiagonalRightStart"]     = new Vector3(+1.0f, 0.0f, +1.0f);
        animationOffsets["WalkCycleDiagonalRight"]     = new Vector3(+2.0f, 0.0f, +2.0f);
        animationOffsets["WalkDiagonalRightFinish"]    = new Vector3(+1.0f, 0.0f, +1.0f);
        animationOffsets["ReverseWalk1Tile"]           = new Vector3(+0.0f, 0.0f, -2.0f);
        animationOffsets["ReverseWalk1TileLeft"]       = new Vector3(-2.0f, 0.0f, -2.0f);
        animationOffsets["ReverseWalk1TileRight"]      = new Vector3(+2.0f, 0.0f, -2.0f);
        // Zero offset for a step whose distance an earlier clip already covered, such as the
        // second tile after Walk2TileStop.
        animationOffsets["none"]                       = new Vector3(+0.0f, 0.0f, +0.0f);
    }

    /// <summary>
    /// Entry point for a move event; the coroutine it starts does the animation and the final
    /// cleanup.
    /// </summary>
    public void TerminatorMovement(SHMoveAction action, MoveOKEvent evt, bool async)
    {
        this.action = action;
        this.evt    = evt;
        playAsync   = async;

        // Found before the async marks below, so the carried object's view is flagged with the
        // same event.
        pickedObject = GetPickedObject();

        // A move voice line is played only when the event carries no free-shot attack events.
        if (evt.HasAttackFreeShotEvents() == false)
        VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.Move);

        if (playAsync) {
            unitManager.SetAsyncEvent(this.evt);

            if (pickedObject != null) {
                UnitManager pickedObjectManager = UnitManager.GetInstance(pickedObject);
                pickedObjectManager.SetAsyncEvent(this.evt);
            }
        }

        // StartCoroutine runs the coroutine at once up to its first yield, so the action and event
        // casts happen before this call returns.
        StartCoroutine(TerminatorMovementCoroutine());

        if (playAsync) {
            // Async moves release the combat view at once while the animation keeps running; sync
            // moves send this from the end of the coroutine.
            MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
        }
    }

    // turn
    public void TerminatorTurn(TurnUnitAction action, TurnUnitEvent evt)
    {
        // Turns always go the async way: the unit is marked here and TerminatorTurnCoroutine
        // clears the mark when the turn finishes.
        this.action = action;
        this.evt    = evt;

        // the combat view does not know the actions, so it was not flagging
        // the remote players. This will set the combat view to be in '[REMOTE ACTION]'
        // mode.
        // -
        // The next line says: "Ok! You have an event that must be played Asynchronously".
        unitManager.SetAsyncEvent(this.evt);

        // The finished message below goes out before the turn animation ends.
        StartCoroutine(TerminatorTurnCoroutine(evt));

        // free the core from playing state
        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
    }

    /// <summary>
    /// Casts the stored event to MoveOKEvent and returns the first node that has a picked object;
    /// any later picked objects are not returned.
    /// </summary>
    private SHUnit GetPickedObject()
    {
        // Null (no node) if called before TerminatorMovement stores a move event.
        MoveOKEvent e = evt as MoveOKEvent;

        foreach (GamePathNode node in e.MoveNodes) {
            if (node.PickedObject != null) {
                return node.PickedObject;
            }
        }
        return null;
    }

    /// <summary>
    /// True only when the unit's range weapon id equals the AssaultCannon name and at least one
    /// path node has a free shot after a move or after a turn.
    /// </summary>
    private bool IsAssCannonUsed(MoveOKEvent moveEvent)
    {
        SHUnit unit = unitManager.Unit;
        SHWeapon shWeapon = unit.GetRangeWeapon();
        if (shWeapon == null || shWeapon.Id != WeaponKitID.AssaultCannon.ToString()) {
            return false;
        }
        foreach (GamePathNode node in moveEvent.MoveNodes) {
            if (node.FreeShotAfterMove != null || node.FreeShotAfterTurn != null) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the assault cannon FX for the range weapon and starts its spin coroutine on this
    /// component, so Interrupt stops it too.
    /// </summary>
    private void StartSpinning()
    {
        SHUnit unit = unitManager.Unit;
        SHWeapon shWeapon = unit.GetRangeWeapon();
        ACWeaponFX weaponFX = unitManager.WeaponManager.GetWeaponFX<ACWeaponFX>(shWeapon);

        //start spinning the cannon, and any other animate objects
        StartCoroutine(weaponFX.StartSpinning(false));
    }

    /// <summary>
    /// Matches StartSpinning and is called only when useAssCannon was set at the start of the move.
    /// </summary>
    private void StopSpinning()
    {
        SHUnit unit = unitManager.Unit;
        SHWeapon shWeapon = unit.GetRangeWeapon();
        ACWeaponFX weaponFX = unitManager.WeaponManager.GetWeaponFX<ACWeaponFX>(shWeapon);

        weaponFX.StopSpinning(false);
    }

    /// <summary>
    /// Plays every command in path order, then does the optional final turn, resets to idle, and
    /// signals completion for the current mode.
    /// </summary>
    private IEnumerator TerminatorMovementCoroutine()
    {
        SHMoveAction moveAction = action as SHMoveAction;
        MoveOKEvent  moveEvent  = evt as MoveOKEvent;

        // see if we need to start the assault cannon spinning
        useAssCannon = IsAssCannonUsed(moveEvent);
        // The cannon keeps spinning for the whole move, not just around the shots.
        if (useAssCannon) {
            StartSpinning();
        }

        // we get a bunch of nodes that are sent to the event
        // each of those node may produce a turn, a ladder move
        // or a walk pattern.
        // The game_path acts like:
        // [ladder_up, ..., walk, ladder_down]
        List<MoveCommand> moveCommands = GetMoveCommands(moveEvent);

        // The counter-turn transform's local position is saved before each clip and restored after
        // it, so clip motion is not kept; the unit itself moves by the table offset instead.
        Transform counterTurn   = unitManager.CounterTurn;
        Animation unitAnim      = unitManager.Animator.Anim;
        Animation detailAnim    = unitManager.Animator.DetailAnimation;

        // Commands run one after another: each ladder, turn and clip is yielded before the next
        // starts.
        foreach (MoveCommand mc in moveCommands) {
            if (mc.Ladder) {
                yield return StartCoroutine(LadderCoroutine(unitManager, mc));
            } else if (mc.Turn != TurnType.None) {
                // The target is cleared before turning, and the free shot tied to the turn node is
                // processed only after the turn ends.
                unitManager.AutoFire.ClearTarget();
                yield return StartCoroutine(TurnUnitEventView.TurnCoroutine(unitManager, mc.Turn, mc.DirectionBefore));
                unitManager.AutoFire.Process(mc.TurnNode.FreeShotAfterTurn);
            } else {
                // from now: it's a move sequence ... lots of real moves.
                // We should use the mc.moveAnimations and mc.animationNodes for lists.
                // mc.moveAnimations and mc.animationNodes have the same
                // count and they are the association list of where to go...
                for (int i = 0; i < mc.MoveAnimations.Count; ++i) {
                    string animationName = mc.MoveAnimations[i];
                    GamePathNode animationNode = mc.AnimationNodes[i];
                    // Both lists in a walk command have the same count, so index i pairs a clip
                    // with the node it reaches.
                    Vector3 offset = animationOffsets[animationName];

                    // The pickup runs alongside the walk, not yielded, and hides the object 0.5 s
                    // after this step starts.
                    if (animationNode != null && animationNode.PickedObject != null) {
                        StartCoroutine(PickupObject(animationNode.PickedObject, 0.5f));
                    }

                    // A null node marks the start half of a diagonal run; its free shot is handled
                    // with the cycle half that follows.
                    if (animationNode != null) {
                        unitManager.AutoFire.Process(animationNode.FreeShotAfterMove);
                    }

                    if (animationName != "none") {
                        Vector3 ctPosition = counterTurn.localPosition;
                        if (unitAnim[animationName] != null) {
                        	float speed = SystemSettings.Instance.GetAnimationSpeed();
                            AnimationTool.Play(unitAnim, detailAnim, animationName, speed);
                            float timer = 0.0f;
                            // Caps the wait in case the clip never reports it has stopped: for
                            // example, a 2 s clip at speed 2 gives 1.5 × 2 / 2 = 1.5 s.
                            float safeLength = 1.5f * unitAnim[animationName].length / speed;
                            while (unitAnim.IsPlaying(animationName) && timer < safeLength) {
                                yield return new WaitForEndOfFrame();
                                timer += Time.deltaTime;
                            }

                            // Past the cap, the clip is logged and both animations are stopped, so
                            // the step can go on.
                            if (timer > safeLength) {
                                Debugger.LW("Animation timer exceeded safe length of " + safeLength +
                                        " for terminator: " + unitManager.Unit.Dump() +
                                        "; animation: " + animationName +
                                        "; current time: " + unitAnim[animationName].time);
                                unitAnim.Stop();
                                if (detailAnim != null) {
                                    detailAnim.Stop();
                                }
                            }

                        } else {
                            // A missing clip is only logged; the offset below is still applied, so
                            // the unit still reaches the right tile.
                            Debug.LogError("Animation is missing on the unit: " + unitManager.Unit.Dump() + " => " + animationName);
                        }

                        // Turns the local offset into world space and flattens it. With the unit
                        // facing world +x, Walk1Tile (0,0,2) becomes (2,0,0).
                        Vector3 dif = unitTransform.TransformDirection(offset);
                        dif.y = 0.0f;
                        // Restored before the move so that whatever the clip did to the
                        // counter-turn is undone.
                        counterTurn.localPosition = ctPosition;
                        unitTransform.position += dif;
                    }
                }

                // The logical position changes once per run, to the run's last tile, after all its
                // clips have played.
                unitManager.UpdatePosition(mc.LastTile);
            }
        }

        // The requested turn after the move is played only if the event reports a complete move;
        // it starts from the direction of the last node.
        if (moveAction.TurnAfter != TurnType.None && moveEvent.Complete) {
            UnitDirections startDirection = moveEvent.LastNode.Direction;
            unitManager.AutoFire.ClearTarget();
            yield return StartCoroutine(TurnUnitEventView.TurnCoroutine(unitManager, moveAction.TurnAfter, startDirection));
        }

        // Idle is forced after all movement, including after a ladder or turn that ends the path.
        unitManager.Animator.AnimateIdle();
        unitManager.Animator.SkipDefaultIdle();

        if (useAssCannon) {
            StopSpinning();
        }

        // The burning death is animated only in sync mode, before the finished message goes out.
        if (!playAsync && moveEvent.DiedInFlame) {
            ActivateItemEventSubview subview = EventManager.Instance.GetSubview<HFWeaponEventSubview>();
            yield return StartCoroutine(subview.AnimateAttack(moveEvent.DiedInFlameEvent));
        }

        // Async mode clears the marks set in TerminatorMovement for the unit and the carried
        // object; sync mode reports completion here instead.
        if (playAsync) {
            unitManager.ResetAsyncEvent();

            if (pickedObject != null) {
                UnitManager pickedObjectManager = UnitManager.GetInstance(pickedObject);
                pickedObjectManager.ResetAsyncEvent();
            }
        } else {
            MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
        }
    }

    /// <summary>
    /// Stops every coroutine started on this component, including pickups and the cannon spin, so
    /// none of the end steps of a running move happen.
    /// </summary>
    public void Interrupt()
    {
        StopAllCoroutines();
    }

    // Animate ladder climbing (teleport).
    private IEnumerator LadderCoroutine(UnitManager unitManager, MoveCommand moveCommand)
    {
        // The free shot is processed first, then the unit is put at once on the destination tile's
        // object position, followed by a fixed 0.5 s pause.
        unitManager.AutoFire.Process(moveCommand.ToNode.FreeShotAfterMove);
        GridTile tile = GameManager.Instance.Grid.GetTile(moveCommand.ToNode.Tile.Id);
        unitManager.transform.position = tile.GetObjectPosition();

        yield return new WaitForSeconds(0.5f);
    }

    private IEnumerator PickupObject(SHUnit objectUnit, float delay)
    {
        // Hides the picked object by moving its view to ViewManager.FarPosition once the delay has
        // passed.
        yield return new WaitForSeconds(delay);
        UnitManager um = UnitManager.GetInstance(objectUnit);
        um.transform.position = ViewManager.FarPosition;
    }

    /// <summary>
    /// Pairs with TerminatorTurn: it clears the async mark only after the turn and the idle reset.
    /// </summary>
    private IEnumerator TerminatorTurnCoroutine(TurnUnitEvent evt)
    {
        yield return StartCoroutine(TurnUnitEventView.TurnCoroutine(unitManager, evt.TurnType, evt.DirectionBefore));
        unitManager.Animator.AnimateIdle();
        unitManager.Animator.SkipDefaultIdle();

        // ok, we're freeeeeeeeeee.
        unitManager.ResetAsyncEvent();
    }

    // Moves animation in one short list.
    private List<MoveCommand> GetMoveCommands(MoveOKEvent moveEvent)
    {
        // The node buffer is shared across calls and index moves forward by ref; a null command
        // stops the scan, so no nodes after that point are turned into commands.
        List<MoveCommand> result = new List<MoveCommand>();

        int index = 0;
        List<GamePathNode> moveNodes = new List<GamePathNode>();
        while (index < moveEvent.MoveNodes.Count) {
            MoveCommand moveCommand = GetMoveCommand(moveEvent.MoveNodes, moveNodes, ref index);
            if (moveCommand == null) {
                break;
            }
            result.Add(moveCommand);
        }

        return result;
    }

    /// <summary>
    /// Reads nodes from i into moveNodes until a ladder, a turn, a cancelled step or a change
    /// between straight and corner ends the run. It returns a walk, turn or ladder command, or null
    /// for a run of one node.
    /// </summary>
    private MoveCommand GetMoveCommand(ArrayList nodes, List<GamePathNode> moveNodes, ref int i)
    {
        int moveType = -1;
        UnitDirections direction = UnitDirections.None;

        while (i < nodes.Count) {
            GamePathNode current = nodes[i] as GamePathNode;
            SHTileModel prevTile = current.Tile;
            moveNodes.Add(current);
            direction = current.Direction;

            // goto next node
            ++i;

            // The last path node always ends the current run.
            if (i == nodes.Count) {
                // that's the last node
                break;
            }

            GamePathNode next = nodes[i] as GamePathNode;
            // The Used flags are written onto the event's own nodes, so a turn or ladder already
            // made into a command is not picked up again when its node is read a second time.
            bool isTurn = next.Turn != TurnType.None && next.UsedForTurn == false;
            bool isLadder = prevTile.IsLadder(next.Tile) && !next.UsedForLadder;

            // A ladder ends any open run first and rewinds i. On the next call the run holds one
            // node, and the ladder command is returned with i left on the destination, so the next
            // run starts from there.
            if (isLadder) {
                if (moveNodes.Count > 1) {
                    --i; // ladder node will be treated on next round
                    break;
                }

                // no more movement is completed ... form now we'll take into account
                // the ladder, so the next round of 'GetMoveCommand' will return
                // that ladder node.
                next.UsedForLadder = true;
                moveNodes.Clear();

                return new MoveCommand(current, next);
            }

            // Example with path A,B,C and a turn at C: the first call returns walk A→B with i back
            // on B; the second returns the turn and marks C; the third starts at B again, and C
            // now counts as a plain step.
            if (isTurn) {
                --i; // turn node will be treated on next round
                if (moveNodes.Count > 1) {
                    break;
                }

                next.UsedForTurn = true;
                moveNodes.Clear();

                return new MoveCommand(next, next.Turn, current.Direction);
            }

            // The cancelled node is skipped by moving i past it, and it never joins a run. If it
            // comes right after a single node, null is returned and GetMoveCommands stops.
            if (next.MovementCancelled) {
                i++; // treat the cancelled movement cost...
                if (moveNodes.Count > 1) {
                    // .... but don't change the animation queue. It will be
                    // treated in the next
                    // round
                    break;
                }

                // ... if the cancelled cost is the single cost ... just ignore...
                return null;
            }

            // moveType is -1 until the first step, then 0 for straight and 1 for corner; a switch
            // rewinds i, so the node where the switch happens also starts the next run.
            bool isCorner = prevTile.IsCorner(next.Tile);

            if (moveType > -1) {
                // if we changed the type of cost: from straight to corner - or
                // from corner to straight, stop - the
                // next node will be treated on the next round.
                if ((moveType == 0 && isCorner) || (moveType == 1 && isCorner == false)) {
                    --i;
                    break;
                }
            }

            moveType = isCorner ? 1 : 0;
        }

        // direction holds the last node read, which is the facing used to choose clips for the
        // whole run.
        if (direction == UnitDirections.None) {
            Debug.LogError("Last direction is none ! Should not happen by design !");
        }

        // A step needs two nodes; a single leftover node gives null after the buffer is cleared.
        if (moveNodes.Count > 1) {
            MoveCommand moveCommand = new MoveCommand(moveNodes, direction);
            moveNodes.Clear();
            return moveCommand;
        }

        moveNodes.Clear();
        return null;
    }

    /// <summary>
    /// One of three kinds: a ladder when Ladder is true, a turn when Turn is not None, and
    /// otherwise a walk whose clip and node lists are filled.
    /// </summary>
    private class MoveCommand
    {
        // animation - related data
        private List<string>    moveAnimations;
        /// <summary>
        /// Runs parallel to moveAnimations; null entries go with the start half of a diagonal run.
        /// </summary>
        private List<GamePathNode> animationNodes;
        private SHTileModel     lastTile;

        // turn-related data...
        private GamePathNode    turnNode;
        /// <summary>
        /// Defaults to None, so walk and ladder commands don't enter the turn branch of the
        /// movement coroutine.
        /// </summary>
        private TurnType        turn = TurnType.None;
        private UnitDirections  directionBefore = UnitDirections.None;

        // ladder ...
        private bool ladder;
        private GamePathNode    fromNode;
        private GamePathNode    toNode;

        // An animation command should be:
        // <param name='nodes'>path toward an animation sequence.</param>
        // <param name='dir'>direction : N E W S NE NW SE SW</param>
        public MoveCommand(List<GamePathNode> nodes, UnitDirections dir)
        {
            // Each pair of neighbouring nodes gives one or two clips, chosen by direction relative
            // to dir and by the step's place in the run. A straight four-node run yields
            // WalkStartMovement, WalkCycleMovement and WalkFinishMovement, a 6-unit move.
            moveAnimations = new List<string>();
            animationNodes = new List<GamePathNode>();
            lastTile = nodes[nodes.Count - 1].Tile;

            for (int i = 1; i < nodes.Count; ++i) {
                GamePathNode  next     = nodes[i];
                SHTileModel   nextTile = next.Tile;
                SHTileModel   currTile = nodes[i - 1].Tile;
                bool            isLeft;
                bool            isRight;
                bool            isFront;
                bool            isBack;

                // check the relation
                currTile.CheckRelation(nextTile, dir, out isLeft, out isRight, out isFront, out isBack);

                // A backward step always gets a single reverse clip, whatever its place in the
                // run.
                if (isBack) {
                    if (isLeft) {
                        moveAnimations.Add("ReverseWalk1TileLeft");
                        animationNodes.Add(next);
                    } else if (isRight) {
                        moveAnimations.Add("ReverseWalk1TileRight");
                        animationNodes.Add(next);
                    } else {
                        moveAnimations.Add("ReverseWalk1Tile");
                        animationNodes.Add(next);
                    }
                    continue;
                }

                // The first step either makes up the whole walk, when there are two nodes, or
                // opens a longer one.
                if (i == 1) {
                    if (nodes.Count == 2) {
                        // one tile walk
                        if (isLeft && isFront) {
                            moveAnimations.Add("1TileDiagonalMovement");
                            animationNodes.Add(next);
                        } else if (isRight && isFront) {
                            moveAnimations.Add("1TileDiagonalRightMovement");
                            animationNodes.Add(next);
                        } else {
                            moveAnimations.Add("Walk1Tile");
                            animationNodes.Add(next);
                        }
                        continue;
                    }

                    // it's more that 1 tile, so it's a start and middle pattern
                    if (isLeft && isFront) {
                        moveAnimations.Add("WalkDiagonalLeftStart");
                        // The start half has no node, so the pickup and free shot for this tile
                        // fire with the cycle half, when the tile is reached.
                        animationNodes.Add(null);
                        moveAnimations.Add("WalkCycleDiagonalLeft");
                        animationNodes.Add(next);
                        continue;
                    }

                    if (isRight && isFront) {
                        moveAnimations.Add("WalkDiagonalRightStart");
                        animationNodes.Add(null);
                        moveAnimations.Add("WalkCycleDiagonalRight");
                        animationNodes.Add(next);
                        continue;
                    }

                    // In a straight three-node run, Walk2TileStop covers both tiles at 4 units,
                    // and the last step then gets "none".
                    if (nodes.Count == 3) {
                        // it's a 2 tile walk
                        moveAnimations.Add("Walk2TileStop");
                    } else {
                        moveAnimations.Add("WalkStartMovement");
                    }
                    animationNodes.Add(next);
                    continue;
                }

                // The last step of a run of four or more nodes closes the walk, or ends it on a
                // diagonal finish half.
                if (i == nodes.Count - 1) {
                    // now is where we end the movement. We should check for diagonal...
                    if (isLeft && isFront) {
                        moveAnimations.Add("WalkDiagonalLeftFinish");
                        animationNodes.Add(next);
                    } else if (isRight && isFront) {
                        moveAnimations.Add("WalkDiagonalRightFinish");
                        animationNodes.Add(next);
                    } else {
                        if (nodes.Count == 3) {
                            moveAnimations.Add("none"); // not enough to be animated ...
                        } else {
                            moveAnimations.Add("WalkFinishMovement");
                        }
                        animationNodes.Add(next);
                    }
                    continue;
                }

                // so this is a middle cycle move...
                if (isLeft && isFront) {
                    moveAnimations.Add("WalkCycleDiagonalLeft");
                    animationNodes.Add(next);
                } else if (isRight && isFront) {
                    moveAnimations.Add("WalkCycleDiagonalRight");
                    animationNodes.Add(next);
                } else {
                    moveAnimations.Add("WalkCycleMovement");
                    animationNodes.Add(next);
                }
            }
        }

        // an turn movement:
        // <param name='turnNode'>the node</param>
        // <param name='turn'>TurnType a right, left turn</param>
        // <param name='dirBefore'>the starting direction before the turn</param>
        public MoveCommand(GamePathNode turnNode, TurnType turn, UnitDirections dirBefore)
        {
            // The clip and node lists stay null for turn commands; the coroutine reaches only
            // TurnNode, Turn and DirectionBefore for them.
            this.turn = turn;
            this.directionBefore = dirBefore;
            this.turnNode = turnNode;
        }

        // a ladder-insertion
        public MoveCommand(GamePathNode fromNode, GamePathNode toNode)
        {
            // Only ToNode is read during playback, for its tile and its free shot after the move.
            ladder = true;
            this.fromNode = fromNode;
            this.toNode = toNode;
        }

        /// <summary>
        /// Returns the command's own list, not a copy.
        /// </summary>
        public List<GamePathNode> AnimationNodes
        {
            get {
                return this.animationNodes;
            }
        }

        public SHTileModel LastTile
        {
            get {
                return lastTile;
            }
        }

        public GamePathNode TurnNode
        {
            get {
                return turnNode;
            }
        }

        public GamePathNode FromNode
        {
            get {
                return fromNode;
            }
        }

        public bool Ladder
        {
            get {
                return ladder;
            }
        }

        // TO node
        public GamePathNode ToNode
        {
            get {
                return toNode;
            }
        }

        public List<string> MoveAnimations
        {
            get {
                return moveAnimations;
            }
        }

        public TurnType Turn
        {
            get {
                return turn;
            }
        }

        public UnitDirections DirectionBefore
        {
            get {
                return directionBefore;
            }
        }

        /// <summary>
        /// Text for logging: turns show their type and starting direction, and other commands show
        /// their clip count and names joined by colons.
        /// </summary>
        public override string ToString()
        {
            if (turn != TurnType.None) {
                return "Turn: " + turn + " from dir " + directionBefore;
            }

            return "Animations: " + moveAnimations.Count + " ==> " + string.Join(":", moveAnimations.ToArray());
        }
    }
}
