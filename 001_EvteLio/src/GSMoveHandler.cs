/*
 * Plays back a validated unit move on screen, one command at a time. GSMovement splits the event's
 * path nodes into commands: turns, ladder hops, short side or back steps, and longer moves. A
 * coroutine then runs them in order. Longer moves are driven frame by frame from Update through
 * fields shared with ProcessMovement. ProcessMovement waits until those fields report that the
 * walk, the final facing and any blocking overwatch have finished. Overwatch fire found on path
 * nodes is played during the move: a killing or jam shot is awaited and the rest are fired without
 * waiting. When playing async, the finished message is sent right after the coroutine starts;
 * otherwise it is sent only when playback ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;

/// <summary>
/// Must receive GSMovement or GSTurn before Update has anything to do, because the movement fields
/// below are only filled by ProcessMovement.
/// </summary>
public class GSMoveHandler : MonoBehaviour
{
    private UnitManager unitManager;
    private SHMoveAction moveAction;

    private MoveOKEvent evt;
    private TurnUnitEvent turnEvt;

    protected SHTileModel CurrentTile
    {
        get { return currentTile; }
        private set { currentTile = value; }
    }

    private Transform unitTransform;
    private float ms; // 1 Second to Walk on Unit Walking speed; Sec/Speed is the time to Walk on MovementPoint
    private Grid grid;

    private Vector3 startMovePosition;
    private Vector3[] movePoints;

    private int currentMovePoint;
    private float currentMoveLerpValue;

    private readonly float runSpeed = 5.12f;
    private readonly float walkSpeed = 2.56f;
    private readonly float broodLordSpeed = 1.25f;
    private readonly float blipSpeed = 6f;

    /// <summary>
    /// When true, the event is registered as the unit's async event and the caller is released
    /// immediately instead of at the end of playback.
    /// </summary>
    private bool playAsync;
    /// <summary>
    /// Set while a ProcessOverwatch started from DoMoving is running; it keeps ProcessMovement
    /// waiting even after the unit has reached its last point.
    /// </summary>
    private bool syncOverwatch;

    /// <summary>
    /// Straight-line length of the current segment, from startMovePosition to
    /// movePoints[currentMovePoint]; it divides the per-frame lerp step.
    /// </summary>
    private float moveDistance;

    /// <summary>
    /// Path nodes of the running move without its first node (the start tile), so index k matches
    /// movePoints[k].
    /// </summary>
    private List<GamePathNode> moveNodes;

    /// <summary>
    /// Nodes whose overwatch was already triggered during this move, so each node's events start at
    /// most once even though DoMoving checks every frame.
    /// </summary>
    private List<GamePathNode> checkedOWNodesMove;
    private List<GamePathNode> checkedOWNodesTurn;
    private SHTileModel currentTile;
    /// <summary>
    /// moving is true while DoMoving lerps. finishingMovement is true while FinishMovement turns
    /// the unit after the last point.
    /// </summary>
    private bool moving;
    private bool finishingMovement;
    private bool walking;
    /// <summary>
    /// True when the event already contains an overwatch death; the final position update,
    /// after-turn and idle are then skipped, and jams are not played blocking.
    /// </summary>
    private bool unitDies;
    private bool jamExecuted;
    /// <summary>
    /// Facing recorded with the running move command; FinishMovement turns non-blip units to it.
    /// </summary>
    private UnitDirections directionBefore;
    /// <summary>
    /// Guard that stops overlapping unjam voice-overs while one is inside its one-second hold.
    /// </summary>
    private bool processingUnjam;

    public void Init()
    {
        unitManager = GetComponent<UnitManager>();
        unitTransform = transform;
    }

    /// <summary>
    /// Entry point for a move event. Stores the action and event, resolves the moving unit's
    /// manager and starts the camera toward the last node's tile.
    /// </summary>
    public void GSMovement(SHMoveAction act, MoveOKEvent e, bool async)
    {
        moveAction = act;
        evt = e;
        playAsync = async;

        unitManager = UnitManager.GetInstance(evt.Unit);
        unitTransform = unitManager.transform;
        grid = GameManager.Instance.Grid;
        // Read before any command runs, so the outcome of the whole move is known up front.
        unitDies = e.HasOverwatchDeath();
        jamExecuted = false;

        // activate AsyncEvent if playing async
        if (playAsync)
        {
            unitManager.SetAsyncEvent(evt);
        }

        ActionCameraHelper.StartMoveCamera(unitManager.Unit, unitManager.transform.position, GameManager.Instance.Grid.GetTile(evt.LastNode.Tile.Id).GetObjectPosition());
        // The coroutine runs synchronously up to its first yield, so the commands are already
        // built before the async finished message below is sent.
        StartCoroutine(GSMovementCoroutine());

        if (playAsync)
        {
            MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
        }
    }

    /// <summary>
    /// Builds the whole command list. The index and the scratch list are shared across
    /// GetMoveCommand calls, so each call resumes where the last one stopped. A null result ends
    /// the list, even if nodes remain.
    /// </summary>
    private List<MoveCommand> GetMoveCommands(MoveOKEvent moveEvent)
    {
        List<MoveCommand> cmds = new List<MoveCommand>();

        int i = 0;
        List<GamePathNode> nodes = new List<GamePathNode>();

        while (i < moveEvent.MoveNodes.Count)
        {
            MoveCommand cmd = GetMoveCommand(moveEvent.MoveNodes, nodes, ref i);

            if (cmd == null)
            {
                break;
            }

            cmds.Add(cmd);
        }

        return cmds;
    }

    /// <summary>
    /// Collects nodes from index i until a ladder, a turn, a cancel or the end splits the path. For
    /// nodes A,B,C with no specials, it adds A, B and C, reaches the end and returns one move of
    /// A..C facing C's direction. Where a split happens after nodes were gathered, i is stepped
    /// back so the boundary node becomes the first node of the next command; each move therefore
    /// starts on the tile where the previous one ended.
    /// </summary>
    private MoveCommand GetMoveCommand(ArrayList nodes, List<GamePathNode> moveNodes, ref int i)
    {
        UnitDirections lastDir = UnitDirections.None;

        while (i < nodes.Count)
        {
            GamePathNode node = nodes[i] as GamePathNode;
            moveNodes.Add(node);
            lastDir = node.Direction;

            i++;

            if (i == nodes.Count)
            {
                break;
            }

            GamePathNode nextNode = nodes[i] as GamePathNode;

            // A turn is only taken at the start of a fresh command (one node gathered) or at a
            // cancel point, never in the middle of a run of steps.
            bool moveAlreadyStarted = moveNodes.Count == 1 || nextNode.MovementCancelled;

            bool makeTurn = nextNode.Turn != TurnType.None && !nextNode.UsedForTurn && moveAlreadyStarted;
            // The UsedFor flags are written back onto the event's nodes. This makes the second
            // visit to the boundary node fall through to plain movement instead of repeating the
            // ladder or turn.
            bool ladderMove = node.Tile.IsLadder(nextNode.Tile) && !nextNode.UsedForLadder;

            if (ladderMove)
            {
                // Steps already gathered are emitted first as their own move, and the ladder is
                // handled on the next call.
                if (moveNodes.Count > 1)
                {
                    i--;
                    break;
                }

                // Ladder command from node to nextNode; i now points at nextNode, which starts the
                // next command.
                nextNode.UsedForLadder = true;
                moveNodes.Clear();
                return new MoveCommand(node, nextNode);
            }

            if (makeTurn)
            {
                // Points i back at node either way. On a split, the next call restarts from node
                // and takes the turn; on the turn itself, the call after that restarts from node
                // again as the start of the following move.
                i--;

                if (moveNodes.Count > 1)
                {
                    break;
                }

                nextNode.UsedForTurn = true;
                moveNodes.Clear();
                // The turn starts from the facing stored on the node the unit is standing on.
                return new MoveCommand(nextNode, node.Direction);
            }

            if (nextNode.MovementCancelled)
            {
                // Skips the cancelled node so it never becomes a move target.
                i++;

                if (moveNodes.Count > 1)
                {
                    break;
                }

                // A cancel with nothing gathered yields null, which stops GetMoveCommands from
                // building any further commands.
                return null;
            }
        }

        if (lastDir == UnitDirections.None)
        {
            Debug.LogError("Last direction is none ! Should not happen by design !");
        }

        // A single gathered node is only a position, not a step, so it produces no command.
        if (moveNodes.Count > 1)
        {
            // The constructor copies the list, which is why it can be cleared for the next call
            // right away.
            MoveCommand moveCommand = new MoveCommand(moveNodes, lastDir);
            moveNodes.Clear();
            return moveCommand;
        }
	
        moveNodes.Clear();
        return null;
    }

    /// <summary>
    /// Runs the commands in strict sequence, each awaited before the next. Blips never use side or
    /// back steps; they always take the general movement path.
    /// </summary>
    private IEnumerator GSMovementCoroutine()
    {
        int cid = CoroutineAnalyzer.RegisterCoroutineStart("GSMoveHandler::GSMovementCoroutine()");

        List<MoveCommand> moveCommands = GetMoveCommands(evt);

        foreach (MoveCommand mc in moveCommands)
        {
            if (mc.Ladder)
            {
                yield return StartCoroutine(ProcessLadderMove(unitManager, mc));
            }
            else if (mc.Turn != TurnType.None)
            {
                // process simple turn
                yield return StartCoroutine(GSTurnCoroutine(mc));
            }
            else if (unitManager.Unit.ClassID != UnitClassID.Blip && mc.MoveNodes.Count == 2 && mc.BackMove)
            {
                // process back step
                yield return StartCoroutine(ProcessBackStep(mc));
            }
            else if (unitManager.Unit.ClassID != UnitClassID.Blip && mc.MoveNodes.Count == 2 && (mc.Left || mc.Right) && !mc.Diagonal)
            {
                // process side step
                yield return StartCoroutine(ProcessSideStep(mc));
            }
            else
            {
                // process any distance moves and diagonal and backdiagonal moves
                yield return StartCoroutine(ProcessMovement(mc));
            }
        }

        // A unit that dies during the move keeps no final position and plays no turn or idle here.
        if (!unitDies)
        {
            unitManager.UpdatePosition(evt.LastNode.Tile);

            // make turn after move if any
            if (moveAction.TurnAfter != TurnType.None)
            {
                UnitDirections startDirection = evt.LastNode.Direction;
                // The after-move turn starts from the facing stored on the event's last node.
                yield return StartCoroutine(TurnUnitEventView.TurnCoroutine(unitManager, moveAction.TurnAfter, startDirection));
            }

            // finally, check if idle animation should be executed
            if (unitManager.Animator != null && !unitManager.Animator.SkipIdle)
            {
                unitManager.Animator.AnimateIdle();
                unitManager.Animator.SkipDefaultIdle();
            }
        }

        // if we are playing sync and the unit died in flame, play flame animation
        if (!playAsync && evt.DiedInFlame)
        {
            // Looks up the flamer subview and casts it to ActivateItemEventSubview to play the
            // flame attack that killed the unit.
            var attackEventSubview = EventManager.Instance.GetSubview<HFWeaponEventSubview>() as ActivateItemEventSubview;
            yield return StartCoroutine(attackEventSubview.AnimateAttack(evt.DiedInFlameEvent));
        }

        // unregister async event only if playing async
        if (playAsync)
        {
            unitManager.ResetAsyncEvent();
        }
        else
        {
            MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
        }
    }

    /// <summary>
    /// Standalone turn event, always played async: the caller is released immediately, and
    /// GSTurnCoroutine clears the async event when done.
    /// </summary>
    public void GSTurn(TurnUnitEvent evt)
    {
        this.turnEvt = evt;
        this.unitManager.SetAsyncEvent(this.turnEvt);
        StartCoroutine(GSTurnCoroutine());

        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, turnEvt);
    }

    /// <summary>
    /// Plays one node's overwatch results. The first death event (explosion or a unit killed) is
    /// awaited through the shooter's handler, and the rest run without waiting. Without a death,
    /// the last jam is awaited only if the mover will not die and jamExecuted is false. Otherwise
    /// all events run unawaited. Each exit clears syncOverwatch, releasing ProcessMovement.
    /// </summary>
    IEnumerator ProcessOverwatch(List<AttackEvent> events)
    {
        AttackEvent overwatchDeath = GetOverwatchDeath(events);

        if (overwatchDeath != null)
        {
            OverwatchHandler overwatchHandler = UnitManager.GetInstance(overwatchDeath.Attacker).OverwatchHandler;

            if (overwatchDeath.MainTarget != null && overwatchDeath.MainTarget.Killed)
            {
                yield return StartCoroutine(overwatchHandler.ExecuteKill(overwatchDeath));
            }
            else if (overwatchDeath.Exploded)
            {
                yield return StartCoroutine(overwatchHandler.ExecuteExplosion(overwatchDeath));
            }

            // The awaited death event is excluded so it is not played twice.
            ExecuteAsyncOverwatch(events, overwatchDeath);
            syncOverwatch = false;
            yield break;
        }

        AttackEvent overwatchJam = GetOverwatchJam(events);

        if (overwatchJam != null && !unitDies && !jamExecuted)
        {
            OverwatchHandler overwatchHandler = UnitManager.GetInstance(overwatchJam.Attacker).OverwatchHandler;
            yield return StartCoroutine(overwatchHandler.ExecuteJam(overwatchJam, true));

            ExecuteAsyncOverwatch(events, overwatchJam);
            syncOverwatch = false;
            yield break;
        }

        // execute miss
        ExecuteAsyncOverwatch(events, null);

        syncOverwatch = false;
    }

    /// <summary>
    /// DoMoving calls this every frame while heading to a node with an unjam flag. The guard limits
    /// the voice-over to one per second instead of one per frame.
    /// </summary>
    private IEnumerator ProcessUnjam()
    {
        if (processingUnjam)
        {
            yield break;
        }

        processingUnjam = true;
        VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.BolterUnjam);
        yield return new WaitForSeconds(1f);
        processingUnjam = false;
    }

    /// <summary>
    /// Coroutines are started on this component without waiting, so Interrupt's StopAllCoroutines
    /// also stops them.
    /// </summary>
    private void ExecuteAsyncOverwatch(List<AttackEvent> events, AttackEvent exceptEvent)
    {
        foreach (AttackEvent attackEvent in events)
        {
            if (attackEvent == exceptEvent) // skip overwatch death event
            {
                continue;
            }

            OverwatchHandler handler = UnitManager.GetInstance(attackEvent.Attacker).OverwatchHandler;

            if (attackEvent.Jammed) // jam
            {
                // false marks this jam as the non-blocking variant, unlike the awaited call in
                // ProcessOverwatch.
                StartCoroutine(handler.ExecuteJam(attackEvent, false));
            }
            else // miss
            {
                StartCoroutine(handler.ExecuteMiss(attackEvent));
            }
        }
    }

    private AttackEvent GetOverwatchDeath(List<AttackEvent> events)
    {
        foreach (AttackEvent attackEvent in events)
        {
            // Evaluated as Exploded OR (target set AND is a unit AND killed), since && binds
            // tighter than ||.
            if (attackEvent.Exploded || attackEvent.MainTarget != null && attackEvent.MainTarget.IsUnit() && attackEvent.MainTarget.Killed)
            {
                return attackEvent;
            }
        }

        return null;
    }

    private AttackEvent GetOverwatchJam(List<AttackEvent> events)
    {
        AttackEvent jamEvent = null;
      
        // Keeps overwriting, so the last jammed event in the list wins.
        foreach (AttackEvent attackEvent in events)
        {
            if (attackEvent.Jammed)
            {
                jamEvent = attackEvent;
            }
        }

        return jamEvent;
    }

    /// <summary>
    /// Turn command inside a move. Overwatch and unjam flags are read from the turn node, because
    /// turn commands hold no node list and have no LastNode.
    /// </summary>
    private IEnumerator GSTurnCoroutine(MoveCommand mc)
    {
        yield return StartCoroutine(TurnUnitEventView.TurnCoroutine(unitManager, mc.Turn, mc.DirectionBefore));

        // These turn-triggered events are played here, and DoMoving skips them because the node
        // now has UsedForTurn set.
        if (mc.Node.OverwatchAfterTurn)
        {
            yield return StartCoroutine(ProcessOverwatch(mc.Node.OverwatchEventsAfterTurn));
        }

        if (mc.Node.UnjamAfterTurn)
        {
            yield return StartCoroutine(ProcessUnjam());
        }
    }

    private IEnumerator GSTurnCoroutine()
    {
        yield return StartCoroutine(TurnUnitEventView.TurnCoroutine(unitManager, turnEvt.TurnType, turnEvt.DirectionBefore));

        if (unitManager.Animator != null)
        {
            unitManager.Animator.AnimateIdle();
            unitManager.Animator.SkipDefaultIdle();
        }

        unitManager.ResetAsyncEvent();
    }

    /// <summary>
    /// Two-node sideways step; its overwatch and unjam are handled only after the step animation
    /// ends.
    /// </summary>
    private IEnumerator ProcessSideStep(MoveCommand mc)
    {
        bool right = mc.Right;

        yield return StartCoroutine(unitManager.SideStepCoroutine(right));

        if (mc.LastNode.OverwatchAfterMove)
        {
            yield return StartCoroutine(ProcessOverwatch(mc.LastNode.OverwatchEventsAfterMove));
        }

        if (mc.LastNode.UnjamAfterMove)
        {
            yield return StartCoroutine(ProcessUnjam());
        }
    }

    /// <summary>
    /// Teleports the unit to the destination tile, then holds half a second before resolving that
    /// tile's overwatch and unjam.
    /// </summary>
    private IEnumerator ProcessLadderMove(UnitManager unitManager, MoveCommand moveCommand)
    {
        GridTile tile = GameManager.Instance.Grid.GetTile(moveCommand.ToNode.Tile.Id);
        unitManager.transform.position = tile.GetObjectPosition();
        yield return new WaitForSeconds(0.5f);

        if (moveCommand.LastNode.OverwatchAfterMove)
        {
            yield return StartCoroutine(ProcessOverwatch(moveCommand.LastNode.OverwatchEventsAfterMove));
        }

        if (moveCommand.LastNode.UnjamAfterMove)
        {
            yield return StartCoroutine(ProcessUnjam());
        }
    }

    /// <summary>
    /// Right and Left choose a diagonal back step; neither set means a straight back step.
    /// </summary>
    private IEnumerator ProcessBackStep(MoveCommand mc)
    {
        if (mc.Right)
        {
            yield return StartCoroutine(unitManager.BackSideStepCoroutine(true));
        }
        else if (mc.Left)
        {
            yield return StartCoroutine(unitManager.BackSideStepCoroutine(false));
        }
        else
        {
            yield return StartCoroutine(unitManager.BackStepCoroutine());
        }

        if (mc.LastNode.OverwatchAfterMove)
        {
            yield return StartCoroutine(ProcessOverwatch(mc.LastNode.OverwatchEventsAfterMove));
        }

        if (mc.LastNode.UnjamAfterMove)
        {
            yield return StartCoroutine(ProcessUnjam());
        }
    }

    /// <summary>
    /// Prepares the shared movement state and then only waits; the actual motion happens in
    /// DoMoving each frame. The command must hold at least two nodes, because nodes[0] is the start
    /// tile and movePoints[0] is read below.
    /// </summary>
    private IEnumerator ProcessMovement(MoveCommand mc)
    {
        List<GamePathNode> nodes = mc.MoveNodes;

        startMovePosition = unitTransform.position;
        // One world point per step, e.g. 4 path nodes give 3 points.
        movePoints = new Vector3[nodes.Count - 1];
        moveNodes = new List<GamePathNode>();
	
	    directionBefore = mc.DirectionBefore;

        checkedOWNodesMove = new List<GamePathNode>();
        checkedOWNodesTurn = new List<GamePathNode>();

        for (int i = 1; i < nodes.Count; ++i)
        {
            moveNodes.Add(nodes[i]);
            movePoints[i - 1] = grid.GetTile(nodes[i].Tile.Id).GetObjectPosition();
        }

        currentMovePoint = 0;
        currentMoveLerpValue = 0;

        // Begins turning toward the first target while the speed and animation are set up.
        unitManager.SmoothLookAt(movePoints[0]);

        CalculateCurrentTile();
        CalculateDistance();
        CalculateSpeed();

        moving = true;
        finishingMovement = false;
        // Returns only when the walk, the final facing and any blocking overwatch have all ended.
        while (moving || finishingMovement || syncOverwatch)
        {
            yield return 1;
        }
    }


    /// <summary>
    /// The tile the unit is currently heading to, used for air-duct checks.
    /// </summary>
    private void CalculateCurrentTile()
    {
        SHTileModel tile = SHModel.Instance.GetTile(moveNodes[currentMovePoint].Tile.Id);
        CurrentTile = tile;
    }

    /// <summary>
    /// Sets ms in world units per second. Walking applies to broodlords and to non-blip moves of
    /// one or two steps; longer moves run, and blips move at their own speed. The result is scaled
    /// by the animation speed setting, and genestealers starting in an air duct crawl at run speed
    /// instead.
    /// </summary>
    private void CalculateSpeed()
    {
        int numMoves = moveNodes.Count;

        SHUnit unit = unitManager.Unit;

        // Parsed as broodlord OR (not blip AND at most 2 steps).
        walking = unit.ClassID == UnitClassID.Broodlord || unit.ClassID != UnitClassID.Blip && numMoves <= 2;

        if (unit.ClassID == UnitClassID.Broodlord)
        {
            ms = broodLordSpeed;
        }
        else if (unitManager.Unit.ClassID == UnitClassID.Blip)
        {
            ms = blipSpeed;
        }
        else
        {
            ms = walking ? walkSpeed : runSpeed;
        }

        float animationSpeed = SystemSettings.Instance.GetAnimationSpeed();
        ms *= animationSpeed;

        // Blips get no cross-fade, only the speed set above.
        if (CurrentTile.IsAirDuct && unit.ClassID == UnitClassID.Genestealer)
        {
            ms = runSpeed * animationSpeed;

            walking = false;
            unitManager.Animator.CrossFade(AnimationActions.Crawl_Walk, 0, 0.4f, animationSpeed);
        }
        else if (unit.ClassID != UnitClassID.Blip)
        {
            if (walking)
            {
                unitManager.Animator.CrossFade(AnimationActions.Walk, 0, 0.4f, animationSpeed);
            }
            else
            {
                unitManager.Animator.CrossFade(AnimationActions.Run, 0, 0.2f, animationSpeed);
            }
        }
    }

    /// <summary>
    /// Applied per segment from DoMoving. Only genestealers switch, and both entering and leaving
    /// an air duct use run speed, with crawl or run animation.
    /// </summary>
    private void CheckSwitchAnimation(SHTileModel fromTile, SHTileModel toTile)
    {
        SHUnit unit = unitManager.Unit;

        if (unit.ClassID != UnitClassID.Genestealer)
        {
            return;
        }

        float animationSpeed = SystemSettings.Instance.GetAnimationSpeed();

        if (!fromTile.IsAirDuct && toTile.IsAirDuct) // switch to crawl
        {
            ms = runSpeed * animationSpeed;

            unitManager.Animator.CrossFade(AnimationActions.Crawl_Walk, 0, 0.4f, animationSpeed);
        }
        else if (fromTile.IsAirDuct && !toTile.IsAirDuct) // switch from crawl
        {
            walking = false;
            ms = runSpeed * animationSpeed;

            unitManager.Animator.CrossFade(AnimationActions.Run, 0, 0.4f, animationSpeed);
        }
    }

    /// <summary>
    /// Sums the segment lengths from startMovePosition through every move point in order.
    /// </summary>
    private float GetTotalMoveDistance()
    {
        float totalDistance = 0;
        Vector3 lastPosition = startMovePosition;

        foreach (Vector3 position in movePoints)
        {
            totalDistance += Vector3.Distance(lastPosition, position);
            lastPosition = position;
        }

        return totalDistance;
    }

    /// <summary>
    /// Measures from startMovePosition, which DoMoving moves onto each reached point, so this is
    /// always the length of the current segment only.
    /// </summary>
    private void CalculateDistance()
    {
        moveDistance = Vector3.Distance(startMovePosition, movePoints[currentMovePoint]);
    }

    void Update()
    {
        DoMoving();
    }

    /// <summary>
    /// Advances along movePoints by a 0..1 lerp per segment. Overwatch and unjam are triggered by
    /// the node being headed to, so they fire as soon as the unit starts toward it, and the motion
    /// continues while they play.
    /// </summary>
    private void DoMoving()
    {
        if (!moving || finishingMovement)
        {
            return;
        }

        // A segment is complete: snap the segment start onto the reached point and move on,
        // dropping any lerp overshoot.
        if (currentMoveLerpValue >= 1.0f)
        {
            startMovePosition = movePoints[currentMovePoint];

            currentMovePoint++;

            currentMoveLerpValue = 0;

            // Past the last point, motion hands over to FinishMovement and this frame does no more
            // lerping.
            if (currentMovePoint >= movePoints.Length)
            {
                finishingMovement = true;
                StartCoroutine(FinishMovement());
                return;
            }

            CalculateDistance();

            SHTileModel tile = SHModel.Instance.GetTile(moveNodes[currentMovePoint].Tile.Id);
            // Compares the previous target tile with the new one before CurrentTile is
            // overwritten.
            CheckSwitchAnimation(CurrentTile, tile);

            unitManager.SmoothLookAt(movePoints[currentMovePoint]);

            if (unitManager.Unit.ClassID == UnitClassID.Blip)
            {
                EffectsManager.Instance.PlayRadarBlipSFX();
            }

            CurrentTile = tile;
        }

        GamePathNode nextNode = moveNodes[currentMovePoint];

        // Turn-triggered overwatch is only started here for nodes whose turn was not already
        // played as a separate command.
        if (nextNode.OverwatchAfterTurn && !nextNode.UsedForTurn && !checkedOWNodesTurn.Contains(nextNode))
        {
            checkedOWNodesTurn.Add(nextNode);

            syncOverwatch = true;
            StartCoroutine(ProcessOverwatch(nextNode.OverwatchEventsAfterTurn));
        }

        if (nextNode.UnjamAfterTurn)
        {
            StartCoroutine(ProcessUnjam());
        }	

        if (nextNode.OverwatchAfterMove && !checkedOWNodesMove.Contains(nextNode))
        {
            checkedOWNodesMove.Add(nextNode);

            syncOverwatch = true;
            StartCoroutine(ProcessOverwatch(nextNode.OverwatchEventsAfterMove));
        }

        if (nextNode.UnjamAfterMove)
        {
            StartCoroutine(ProcessUnjam());
        }

        // Frame step as a fraction of the segment. Example: walkSpeed 2.56, animation speed 1 and
        // a 2.56-unit segment give a step of deltaTime, so the segment takes one second.
        currentMoveLerpValue += ms * Time.deltaTime / moveDistance;
    
        // Vector3.Lerp clamps its factor to 0..1, so a frame that overshoots still lands exactly
        // on the target point.
        unitTransform.position = Vector3.Lerp(startMovePosition, movePoints[currentMovePoint], currentMoveLerpValue);
    }

    /// <summary>
    /// Only stops the lerp. ProcessMovement keeps waiting until finishingMovement and syncOverwatch
    /// are also false.
    /// </summary>
    public void InterruptMovement()
    {
        if (moving)
        {
            moving = false;
        }
    }

    public void Interrupt()
    {
        InterruptMovement();
        // Also stops the overwatch and unjam coroutines started on this component, which is why
        // their flags are cleared by hand afterwards.
        StopAllCoroutines();
        syncOverwatch = false;
        processingUnjam = false;
    }

    /// <summary>
    /// Idles the unit and turns it toward a facing, then clears finishingMovement so
    /// ProcessMovement can end.
    /// </summary>
    private IEnumerator FinishMovement()
    {
        moving = false;

        if (unitManager.Animator != null)
        {
            unitManager.Animator.AnimateIdle();
            unitManager.Animator.SkipDefaultIdle();
        }

        Vector3 pos = Vector3.zero;
        // Non-blips face the direction recorded on the move command; blips face the unit model's
        // current direction.
        if (unitManager.Unit.ClassID != UnitClassID.Blip)
        {
            pos = unitManager.GetPosInDirection(directionBefore);
        }
        else
        {
            pos = unitManager.GetPosInDirection(unitManager.Unit.Direction);
        }

        yield return StartCoroutine(unitManager.SmoothLookCoroutine(pos, UnitManager.smoothLookDamping));

        finishingMovement = false;
    }

    /// <summary>
    /// One playback step. Which constructor built it decides its kind: a node run, a turn on one
    /// node, or a ladder hop. Fields unused by that kind keep their defaults.
    /// </summary>
    private class MoveCommand
    {
        private List<GamePathNode> moveNodes;
        private SHTileModel lastTile;
        private SHTileModel firstTile;
        private GamePathNode node;

        private bool ladder;
        private GamePathNode fromNode;
        private GamePathNode toNode;

        private bool diagonal;
        private bool backMove;
        private bool left;
        private bool right;
        private TurnType turn = TurnType.None;

        private UnitDirections directionBefore = UnitDirections.None;

        public MoveCommand(List<GamePathNode> nodes, UnitDirections dir)
        {
            // Copied because GetMoveCommand clears the list it passes in.
            moveNodes = new List<GamePathNode>(nodes);

            lastTile = moveNodes[nodes.Count - 1].Tile;

            firstTile = moveNodes[0].Tile;
            
            directionBefore = dir;

            // Side, diagonal and back relations are only computed for single steps. Longer runs
            // keep all four flags false and so take the general movement path.
            if (moveNodes.Count == 2)
            {
                firstTile.CheckRelation(lastTile, dir, out left, out right, out diagonal, out backMove);
            }
        }

        /// <summary>
        /// Turn command: only Turn, DirectionBefore and Node are set.
        /// </summary>
        public MoveCommand(GamePathNode node, UnitDirections dirBefore)
        {
            turn = node.Turn;
            directionBefore = dirBefore;
            this.node = node;
        }

        /// <summary>
        /// Ladder command: LastNode resolves to toNode, so its overwatch and unjam checks use the
        /// destination.
        /// </summary>
        public MoveCommand(GamePathNode fromNode, GamePathNode toNode)
        {
            ladder = true;
            this.fromNode = fromNode;
            this.toNode = toNode;
        }

        public SHTileModel LastTile
        {
            get { return lastTile; }
        }

        public SHTileModel FirstTile
        {
            get { return firstTile; }
        }

        public GamePathNode Node
        {
            get { return node; }
        }

        public GamePathNode FromNode
        {
            get { return fromNode; }
        }

        public bool Ladder
        {
            get { return ladder; }
        }

        public GamePathNode ToNode
        {
            get { return toNode; }
        }

        public GamePathNode LastNode
        {
            get { return ladder ? ToNode : moveNodes[moveNodes.Count - 1]; }
        }

        public bool BackMove
        {
            get { return backMove; }
        }

        public bool Left
        {
            get { return left; }
        }

        public bool Right
        {
            get { return right; }
        }

        public bool Diagonal
        {
            get { return diagonal; }
        }

        public List<GamePathNode> MoveNodes
        {
            get { return moveNodes; }
        }

        public TurnType Turn
        {
            get { return turn; }
        }

        public UnitDirections DirectionBefore
        {
            get { return directionBefore; }
        }

        public override string ToString()
        {
            if (turn != TurnType.None)
            {
                return "Turn: " + turn + " from dir " + directionBefore;
            }

            return "Nodes count: " + moveNodes.Count;
        }
    }
}
