/*
 * Moves a tank cell by cell. The chassis must finish turning before the hull moves, and the tower
 * then turns to the same heading. Turning is a coroutine that steps through intermediate headings
 * every 0.5 s; the flags isChasisRotationStarted, isChasisRotated and isTowerRotationStarted tie
 * it to UpdateMoving, which runs per frame. SetControlled must run first. WaitIdleAndGo requests
 * an A* route once Idle, and SetPath delivers one. The next cell is reserved in the world map with
 * busyID and released by FreeBusyPosition or OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoverForTank : MonoBehaviour
{
    public bool canFire;
    public Transform tr_trans;
    public Transform tr_chasis;
    public Transform tr_tower;
    public BaseAImono  baseAImono;
    public UnitState state;
    public bool isChasisRotated   = false;
    public bool isChasisRotationStarted = false;
    public bool isTowerRotationStarted  = false;
    public bool isWaitIdleAndGoEnabled = true;

    private IActionObject target;
    private IActionObject underControll;
    private IMoveable underControllMoveable;
    private Point lastPosition;
    private Point lastBusyPosition;
    private Vector2 savedToPosition;
    private int busyID;
    /// <summary>
    /// The arguments for RotateTransformEn are kept in fields because it is started by name and
    /// takes no parameters. Each RotateTransform call overwrites them.
    /// </summary>
    private Vector2 toPosition;
    private Vector3 rotateTo;
    private Transform tr_rotate;
    private bool isFire;
    
    private List<Point> path = new List<Point>();

    void Start()
    {
    }

    public void SetControlled(IActionObject underControll)
    {
        this.underControll = underControll;
        this.underControllMoveable = underControll.GetMoveable();
        this.lastPosition = underControll.GetPosition();
        this.lastBusyPosition = lastPosition;
        this.busyID = this.GetHashCode();
    }

    public void SetPath(List<Point> path)
    {
        this.path = path;
        isWaitIdleAndGoEnabled = true;
    }

    public void SetTarget(IActionObject target)
    {
        this.target = target;
    }

    public UnitState GetState()
    {
        return state;
    }

    public void WaitIdleAndGo(Vector2 toPosition, IActionObject target = null)
    {
        if (isWaitIdleAndGoEnabled)
        {            
            isWaitIdleAndGoEnabled = false;
            this.toPosition = toPosition;
            this.target     = target;
            savedToPosition = toPosition;
            // Started by name so that StopCoroutine can cancel an earlier request that is still
            // waiting before the new one begins.
            StopCoroutine("WaitIdleAndGoEn");
            StartCoroutine("WaitIdleAndGoEn");
        }
    }

    IEnumerator WaitIdleAndGoEn()
    {       
        while (true)
        {
            yield return 0f;
            if (state == UnitState.Idle) 
            {
                // Resetting the rotation flags makes the next route begin with a fresh chassis
                // turn.
                isChasisRotated           = false;
                isChasisRotationStarted   = false;
                isTowerRotationStarted    = false;
                break;
            }
        }
        path.Clear();
        // The reserved cell is released because the old path is dropped.
        FreeBusyPosition();
        lastPosition = underControll.GetPosition();
        this.target = target;
        baseAImono.AStar(tr_trans.position, toPosition);
    }

    /// <summary>
    /// The chassis and tower share one named coroutine, so starting a rotation cancels any rotation
    /// in progress on either. This is why UpdateMoving starts the tower turn only after
    /// isChasisRotated is set.
    /// </summary>
    private void RotateTransform(Vector3 rotateTo, Transform tr_rotate, bool isFire = false)
    {
        this.rotateTo       = rotateTo;
        this.tr_rotate      = tr_rotate;
        this.isFire         = isFire;

        StopCoroutine("RotateTransformEn");
        StartCoroutine("RotateTransformEn");
    }

    public void RotateTower(Vector3 rotateTo, bool isFire)
    {
        // This only warns; the tower rotation starts in any state.
        if (state != UnitState.Idle)
        {
            Debug.LogWarning("[MoverForTank] state != UnitState.Idle: " + state);
        }

        RotateTransform(rotateTo, tr_tower, isFire);
    }

    IEnumerator RotateTransformEn()
    {        
        Vector2 rotateToOne   = World.Directions2D.MakeVector2OneOne(rotateTo);
        Vector2 rotateFromOne = World.Directions2D.MakeVector2OneOne(tr_rotate.up);

        // When already facing that way without firing, it still waits one step's time before
        // reporting the chassis turned, so movement begins half a second later.
        if (rotateFromOne == rotateToOne && !isFire)
        {
            yield return new WaitForSeconds(0.5f);
            if (tr_rotate == tr_chasis) isChasisRotated = true;
            yield break;
        }

        if (rotateFromOne == rotateToOne && isFire)
        {
            // Firing leaves isChasisRotated false unless the chassis itself was turned, so the
            // next move has to turn the chassis first.
            isChasisRotated = false;
			if (tr_rotate == tr_chasis) isChasisRotated = true;
			if (target != null)
			{
                underControll.GetFireable().Fire(new Vector2(target.GetPosition().column, -target.GetPosition().row));
			}
            yield break;
        }

        bool isClockWise = false;
        // GetDirectionsFromTo supplies the headings to pass through. Each one is applied and held
        // for 0.5 s.
        List<Vector2> directions = new List<Vector2>(World.Directions2D.GetDirectionsFromTo(rotateFromOne, rotateToOne, out isClockWise));

        for (int c = 0; c < directions.Count; c++)
        {             
            // Keeps the forward axis and points the transform's up axis along the heading.
            tr_rotate.rotation = Quaternion.LookRotation(tr_rotate.forward, directions[c]);
            yield return new WaitForSeconds(0.5f);            
        }

        if (tr_rotate == tr_chasis) isChasisRotated = true;

        if (isFire)
        {
            isChasisRotated = false;
            if (target != null)
            {
                underControll.GetFireable().Fire(new Vector2(target.GetPosition().column, -target.GetPosition().row));
            }
        }
    }

    /// <summary>
    /// The check runs only when state is not Moving, so a cell blocked mid-step does not interrupt
    /// the step. A bad cell is one the AI reports impassable and the map holds under another ID.
    /// For a bad cell the path is cleared and the moveable re-routes to savedToPosition, while
    /// state is left as it is.
    /// </summary>
    private bool IsBadPath()
    {
        bool isBad    = false;    
        int  busyByID = World.world.GetObjectIDOnMap(path[0].row, path[0].column);
        if (state != UnitState.Moving) {
            if (!baseAImono.IsPassableAt(path[0].row, path[0].column) && busyByID != this.busyID) {
                isBad = true;
                if (isBad)
                {
                    path.Clear();
                    underControllMoveable.Go(savedToPosition, PathFindMode.BadPathDetected, false);
                    return true;
                }
            }
        }
        return false;
    }

    void OnDestroy()
    {
        World.world.SetObjectIDToMap(-1, lastBusyPosition.row, lastBusyPosition.column, null);
        World.world.SetObjectIDToMap(-1, lastPosition.row, lastPosition.column, null);
    }

    /// <summary>
    /// The cell is cleared only if it still holds this tank's ID, so a cell since claimed by
    /// another unit is not erased.
    /// </summary>
    private void FreeBusyPosition()
    {
        if (World.world.GetObjectIDOnMap(lastBusyPosition.row, lastBusyPosition.column) == busyID)
        {
            World.world.SetObjectIDToMap(-1, lastBusyPosition.row, lastBusyPosition.column, null);
        }
    }

    public void UpdateMoving()
    {
        if (path.Count > 0)
        {
            Vector3 nextPoint = new Vector3(path[0].column, -path[0].row, tr_trans.position.z);
            // Not snapped here, because RotateTransformEn snaps both directions itself.
            Vector3 rotateToPosition = (nextPoint - tr_trans.position).normalized;

            if (path.Count > 0 && IsBadPath()) return;

            // Stop-and-fire drops the path, frees the reserved cell, stops any turn, and turns the
            // tower toward the target with firing enabled.
            if (state == UnitState.Idle && canFire && underControllMoveable.IsStopAndFire())                
            {
                path.Clear();
                isChasisRotated = false;
                FreeBusyPosition();
                if (this.target != null)
                {
                    Vector2 vectorToTarget = (new Vector2(target.GetPosition().column, -target.GetPosition().row) - (Vector2)tr_trans.position).normalized;
                    vectorToTarget = World.Directions2D.MakeVector2OneOne(vectorToTarget);
                    StopCoroutine("RotateTransformEn");
                    RotateTransform(vectorToTarget, tr_tower, true);
                }
                return;
            }

            // Reserves the next cell on the frames before hull movement starts for this step.
            if (path.Count > 0 && underControll.GetPosition() != path[0] && !IsBadPath() && state != UnitState.Moving) {
                lastBusyPosition = path[0];
                World.world.SetObjectIDToMap(busyID, path[0].row, path[0].column, underControll);
            }

           
            // The chassis turn starts once per cell; the flag is reset on arrival.
            if (!isChasisRotationStarted)
            {
                isChasisRotationStarted = true;
                RotateTransform(rotateToPosition, tr_chasis);
            }

            if (isChasisRotated)
            {
                // 2 world units per second, which is about half a second per straight cell once
                // the chassis has turned.
                tr_trans.position = Vector3.MoveTowards(tr_trans.position, nextPoint, Time.deltaTime * 2f); 
                state = UnitState.Moving;

                if (!isTowerRotationStarted)
                {               
                    isTowerRotationStarted = true;
                    RotateTransform(rotateToPosition, tr_tower);
                }
            }
            

            if (tr_trans.position == nextPoint) {
                // "==" allows a few millionths short of the cell; GetPosition truncates, so the
                // unit is put on the cell itself.
                tr_trans.position = nextPoint;
                if (path.Count > 0) {
                    Messenger.Broadcast<IActionObject, Point>("On Unit Moved IAction Object", underControll, lastPosition);
                    lastPosition = path[0];
                    path.RemoveAt(0);
                }
                
               isChasisRotated           = false;
               isChasisRotationStarted   = false;
               isTowerRotationStarted    = false;
               state                     = UnitState.Idle; 
               // Stops any turn still stepping so it cannot overlap the next cell's chassis
               // rotation.
               StopCoroutine("RotateTransformEn");
            }
        }

    }
}
