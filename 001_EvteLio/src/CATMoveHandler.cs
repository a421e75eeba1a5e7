/*
 * Walks a unit along the path in a MoveOKEvent. CatMovement picks the unit and starts
 * ProcessMovement, which turns the path nodes into world waypoints and then only waits. Meanwhile
 * Update moves the unit from point to point at a fixed speed through DoMoving. After the last
 * point FinishMovement sets the idle animation and turns the unit back to the direction it had at
 * the start. The coroutine then reports EventProcessingFinished through the MessageBroker.
 */
using System.Collections;
using System.Collections.Generic;

using GarroTix.Core;

using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

public class CATMoveHandler : MonoBehaviour {

    UnitManager unitManager;
    Transform unitTransform;

    MoveOKEvent evt;

    float ms;
    readonly float catSpeed = 1.5f;

    Grid grid;

    Vector3 startMovePosition;

    Vector3[] movePoints;
    int currentMovePoint;
    float currentMoveLerpValue;
    List<GamePathNode> moveNodes;

    bool moving;
    bool finishingMovement;
    UnitDirections direction;
    float moveDistance;

    public void Init() {
        this.unitManager = GetComponent<UnitManager>();
        this.unitTransform = this.transform;
    }

    /// <summary>
    /// Replaces the manager set in Init with the manager of the unit the event names, so the
    /// handler moves that unit. The camera gets the path's last tile as its destination.
    /// </summary>
    public void CatMovement(MoveOKEvent e) {
        evt = e;

        this.unitManager = UnitManager.GetInstance(evt.Unit);
        this.unitTransform = unitManager.transform;

        grid = GameManager.Instance.Grid;

        ActionCameraHelper.StartMoveCamera(unitManager.Unit, unitManager.transform.position, GameManager.Instance.Grid.GetTile(evt.LastNode.Tile.Id).GetObjectPosition());

        StartCoroutine(ProcessMovement());
    }

    IEnumerator ProcessMovement() {
        System.Collections.ArrayList nodes = evt.MoveNodes;
        this.startMovePosition = this.unitTransform.position;
        this.movePoints = new Vector3[nodes.Count - 1];
        this.moveNodes = new List<GamePathNode>();
        direction = unitManager.Unit.Direction;

        // Node 0 is skipped as the unit's current tile, so movePoints holds Count - 1 points. At
        // least two nodes are needed, since movePoints[0] is read right after this loop.
        for (int i = 1; i < nodes.Count; i++) {
            GamePathNode node = nodes[i] as GamePathNode;

            this.moveNodes.Add(node);
            this.movePoints[i - 1] = grid.GetTile(node.Tile.Id).GetObjectPosition();
        }

        this.currentMovePoint = 0;
        this.currentMoveLerpValue = 0;
        this.unitManager.SmoothLookAt(movePoints[currentMovePoint]);
        this.CalculateDistance();
        this.CalculateSpeed();
        this.moving = true;
        this.finishingMovement = false;

        // Waits through both the walk and the final turn, so EventProcessingFinished is sent only
        // once the unit faces its starting direction again.
        while (moving || finishingMovement)
        {
            yield return 1;
        }

        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
    }

    /// <summary>
    /// Computed once per move, so a change of animation speed applies from the next move.
    /// </summary>
    void CalculateSpeed() {
        this.ms = this.catSpeed * SystemSettings.Instance.GetAnimationSpeed();
    }

    float GetTotalMoveDistance() {
        float res = 0f;
        Vector3 lastPos = this.startMovePosition;
        foreach (Vector3 pos in this.movePoints) {
            res += Vector3.Distance(lastPos, pos);
            lastPos = pos;
        }
        return res;
    }

    void CalculateDistance() {
        this.moveDistance = Vector3.Distance(startMovePosition, movePoints[currentMovePoint]);
    }

    void Update() {
        this.DoMoving();
    }

    void DoMoving() {
        if (!moving || finishingMovement) return;


        // A finished segment is only advanced on the following frame: its end becomes the new
        // start, and the distance is recomputed for the next point.
        if (this.currentMoveLerpValue >= 1.0f) {
            this.startMovePosition = this.movePoints[this.currentMovePoint];
            this.currentMovePoint++;
            this.currentMoveLerpValue = 0;
            if (this.currentMovePoint >= this.movePoints.Length) {
                this.finishingMovement = true;
                this.unitManager.StopSmoothLook();
                StartCoroutine(this.FinishMovement());
                return;
            }
            this.CalculateDistance();
            this.unitManager.SmoothLookAt(this.movePoints[this.currentMovePoint]);
        }

        // Dividing by the segment length keeps world speed at ms units per second. With ms 3 and a
        // 1.5-unit segment, a 0.02 s frame adds 0.04, so the segment takes 0.5 s; Vector3.Lerp
        // clamps any overshoot past 1.
        this.currentMoveLerpValue += this.ms * Time.deltaTime / this.moveDistance;
        this.unitTransform.position = Vector3.Lerp(startMovePosition, movePoints[currentMovePoint], this.currentMoveLerpValue);
    }

    IEnumerator FinishMovement() {
        this.moving = false;
        if (this.unitManager.Animator != null) {
            this.unitManager.Animator.AnimateIdle();
            this.unitManager.Animator.SkipDefaultIdle();
        }

        Vector3 pos = this.unitManager.GetPosInDirection(direction);

        yield return StartCoroutine(this.unitManager.SmoothLookCoroutine(pos, UnitManager.smoothLookDamping));
        this.finishingMovement = false;
    }

}
