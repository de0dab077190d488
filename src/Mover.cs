/*
 * Moves one grid unit along a list of map cells, one cell at a time: it turns toward the next
 * cell, slides onto it and reports each arrival. A cell maps to world space as x = column, y =
 * -row. SetControlled must run first, because it binds the unit, its moveable and the reservation
 * id. After that an outside caller runs UpdateMoving each frame. The shared state field, together
 * with isRotated and rotationStarted, orders the steps: one RotateTo per cell, and movement only
 * after that turn sets isRotated.
 */
using UnityEngine;
using System.Collections.Generic;
public class Mover : MonoBehaviour {

    public float speed = 2f; // Units per second.
    /// <summary>
    /// Chooses the turn style in RotateToEn: true spins at 100 degrees per second, false steps
    /// through a direction list with half-second pauses. It also decides whether UpdateMoving snaps
    /// the vector toward a target.
    /// </summary>
    public bool isAnimatedRotation = false;
    /// <summary>
    /// Cleared when WaitIdleAndGo accepts a request and set again only by SetPath, so further
    /// requests are ignored until a new path is handed in.
    /// </summary>
    public bool isWaitIdleAndGoEnabled = true;
    /// <summary>
    /// While false, UpdateMoving skips the attack branch and never asks IsStopAndFire.
    /// </summary>
    public bool canFire = false;
    public Transform tr_trans;
    public BaseAImono baseAImono;
    public IActionObject target;
    public IActionObject underControll;
    /// <summary>
    /// RotateToEn sets Rotating and then Idle; UpdateMoving sets Moving during a slide and Idle on
    /// arrival; the wait coroutines and IsBadPath read it.
    /// </summary>
    public UnitState state;
    private IMoveable underControllMoveable;
    /// <summary>
    /// Cell the unit last fully occupied; broadcast as the cell being left on each arrival and
    /// cleared on the map in OnDestroy.
    /// </summary>
    private Point lastPosition;
    private Point lastBusyPosition = new Point (-10, -10);
    private List<Point> path = new List<Point>();
    /// <summary>
    /// Target of the last accepted WaitIdleAndGo; IsBadPath reuses it when asking the moveable for
    /// a new route.
    /// </summary>
    private Vector2 savedToPosition;
    private bool isRotateToAvailable = true;
    /// <summary>
    /// Id written into cells this mover reserves; comparing it with map ids tells this mover's own
    /// reservations from those of other units.
    /// </summary>
    private int busyID;
    /// <summary>
    /// Held with isFire for RotateToEn, which takes no parameters because RotateTo starts it by
    /// name.
    /// </summary>
    private Vector3 rotateTo;
    private bool isFire;
    /// <summary>
    /// UpdateMoving slides the unit only while this is true.
    /// </summary>
    public bool isRotated = false;
    /// <summary>
    /// Makes UpdateMoving start RotateTo only once per cell.
    /// </summary>
    public bool rotationStarted = false;

    void Start () {        

    }       

    /// <summary>
    /// SetControlled must precede UpdateMoving, IsBadPath and both wait coroutines, which all
    /// dereference underControll or underControllMoveable. The unit's current cell becomes both
    /// lastPosition and the reserved cell.
    /// </summary>
    public void SetControlled(IActionObject underControll) {

        this.underControll = underControll;

        underControllMoveable = underControll.GetMoveable();
        lastPosition = underControll.GetPosition();
        lastBusyPosition = lastPosition;
        busyID = this.GetHashCode();        
    }   

    /// <summary>
    /// The caller's list object itself is stored, so the Clear and RemoveAt calls made here act on
    /// that same list.
    /// </summary>
    public void SetPath(List<Point> path) {

        this.path = path;
        isWaitIdleAndGoEnabled = true;
    }

    public void SetTarget(IActionObject target) {

        this.target = target;
    }

    public UnitState GetState() {

        return state;
    }

    /// <summary>
    /// Only one request is taken until SetPath re-enables the gate; a second call before that is
    /// dropped silently.
    /// </summary>
    public void WaitIdleAndGo(Vector2 toPosition, IActionObject target = null) {

        if (isWaitIdleAndGoEnabled) {

            isWaitIdleAndGoEnabled = false;
            savedToPosition = toPosition;
            StartCoroutine(WaitIdleAndGoEn(toPosition, target));
        }
    }
    
    /// <summary>
    /// Waits for Idle so a slide or turn in progress finishes. Then it drops the old route, frees
    /// the reserved cell and asks A* for a route from the current transform position.
    /// </summary>
    private System.Collections.IEnumerator WaitIdleAndGoEn(Vector2 toPosition, IActionObject target) {

        while(true) {

            // Yielding 0f resumes on the next frame, so Idle is polled once per frame.
            yield return 0f;

            if( state == UnitState.Idle ) {

                isRotated = false;
                rotationStarted = false;
                break;
            }
        }

        // With the path empty, UpdateMoving does nothing until a new path is set.
        path.Clear();
        FreeBusyPosition();
        lastPosition = underControll.GetPosition();
        this.target = target; 

        baseAImono.AStar(tr_trans.position, toPosition);

    }

    /// <summary>
    /// Uses the same wait-for-Idle loop and cleanup as WaitIdleAndGoEn, then replays RotateTo with
    /// the stored rotateTo and isFire.
    /// </summary>
    private System.Collections.IEnumerator WaitIdleAndRotateEn() {
        while(true) {
            yield return 0f;

            if( state == UnitState.Idle ) {

                isRotated = false;
                rotationStarted = false;
                break;
            }
        }
        
        path.Clear();
        FreeBusyPosition();
        lastPosition = underControll.GetPosition();

       RotateTo(rotateTo, isFire);
    }



    /// <summary>
    /// Stores the arguments in fields for RotateToEn, then restarts that coroutine.
    /// </summary>
    public void RotateTo (Vector3 rotateTo, bool isFire = false) {

        isRotateToAvailable = false;
        this.rotateTo = rotateTo;
        this.isFire = isFire;
        

        // A call made while not Idle is only logged; the turn still starts.
        if( state != UnitState.Idle) {

            Debug.LogWarning("[Mover] state != UnitState.Idle: " + state);
        }

        // Stopping by name first makes a new call replace a turn in progress instead of running
        // two at once.
        StopCoroutine("RotateToEn");
        StartCoroutine("RotateToEn");
    }

    /// <summary>
    /// Both facings pass through MakeVector2OneOne before comparing. An equal facing without fire
    /// still takes 0.5 s before Idle, and an equal facing with fire fires at once.
    /// </summary>
    private System.Collections.IEnumerator RotateToEn() {

        Vector2 rotateToOne = World.Directions2D.MakeVector2OneOne(rotateTo);
        Vector2 rotateFromOne = World.Directions2D.MakeVector2OneOne(tr_trans.up);
        
        state = UnitState.Rotating;

        if(rotateFromOne == rotateToOne && !isFire) {
            yield return new WaitForSeconds(0.5f);
            isRotated = true;
            state = UnitState.Idle;
            isRotateToAvailable = true;
            yield break;
        } 

        //****   FIRE ONLY    ****// Используется например для стрельбы стационарных башен после поворота. из RotateTo(...)
        if(rotateFromOne == rotateToOne && isFire) {

            // isRotated stays false, so UpdateMoving does not slide the unit after this shot.
            isRotated = false;
            state = UnitState.Idle;
            if (target != null) {

                underControll.GetFireable().Fire(target.GetPositionVector2());
            }
            isRotateToAvailable = true;
            yield break;
        }        

        bool isClockWise = false; // Если clockwire = true - вращаемся по часовой.
        // Fills isClockWise as well; the direction list is used only by the stepwise branch.
        List<Vector2> directions = new List<Vector2>(World.Directions2D.GetDirectionsFromTo(tr_trans.up, rotateTo, out isClockWise));

        if (isAnimatedRotation) {

            // Vector3.Angle lies between 0 and 180 degrees and is rounded, so 89.6 gives 90. At 60
            // fps each frame adds about 1.67 degrees, so a 90-degree turn ends after about 54
            // frames.
            float maxAngle = Mathf.Round(Vector3.Angle(tr_trans.up, rotateTo));
            float sign = (isClockWise) ? -1f : 1f;
            float currentAngle = 0f;
            float savedAngle = 0f;

            while(true) {

                currentAngle = sign * Time.deltaTime * 100;
                savedAngle += currentAngle;
                // The clamp caps only the upper end; a clockwise turn sums negative values, and
                // the Abs test below ends it.
                savedAngle = Mathf.Clamp(savedAngle, float.MinValue, maxAngle);

                tr_trans.Rotate(tr_trans.forward, currentAngle);

                yield return 0f;
                if ( Mathf.Abs(savedAngle) >= Mathf.Abs(maxAngle)) {

                    // Snaps to the exact facing so the last frame's overshoot is removed.
                    tr_trans.rotation = Quaternion.LookRotation(tr_trans.forward, rotateTo);
                    break;
                }
            } 
        } else {

            // Each direction is held for 0.5 s, so three directions take 1.5 s.
            for(int index = 0; index < directions.Count; index ++) {

                tr_trans.rotation = Quaternion.LookRotation(tr_trans.forward, directions[index]);
                yield return new WaitForSeconds( 0.5f);
            }
        }
        isRotated = true;
        state = UnitState.Idle;
        
        // Firing resets isRotated, which blocks the slide, and fires only when a target is set.
        if (isFire) {

            isRotated = false;
            if ( target != null) { 
                underControll.GetFireable().Fire(target.GetPositionVector2());

            }
        }

        isRotateToAvailable = true;
    }

    /// <summary>
    /// Reads path[0] without a count check, so callers must ensure the path is not empty.
    /// </summary>
    private bool IsBadPath() {

        bool isBad = false;

        int objectId = World.world.GetObjectIDOnMap(path[0].row, path[0].column);

        // The passability test applies only in Idle or Rotating; while Moving, a blocked next cell
        // is not reported.
        if (state == UnitState.Idle || state == UnitState.Rotating) {

            // A cell holding this mover's own busyID counts as free, because the mover reserved it
            // itself.
            if (!baseAImono.IsPassableAt(path[0].row, path[0].column) && objectId != busyID) {

                isBad = true;
            }
        }

        if (isBad) {

            path.Clear();
            rotationStarted = false;
            // Asks for a new route to savedToPosition; the true return tells UpdateMoving to stop
            // this frame.
            underControllMoveable.Go(savedToPosition, PathFindMode.BadPathDetected, false);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes -1 into both the reserved cell and the last occupied cell, so the map does not keep
    /// this unit after destruction.
    /// </summary>
    void OnDestroy () {

        World.world.SetObjectIDToMap(-1, lastBusyPosition.row, lastBusyPosition.column, null);

        // Устанавливаем не приватное значение пути
        World.world.SetObjectIDToMap(-1, lastPosition.row, lastPosition.column, null);
    }

    /// <summary>
    /// Frees the tile reserved for the next step when the path is dropped, unless another unit holds it.
    /// </summary>
    private void FreeBusyPosition() {

        // The id check keeps a cell that another unit has since reserved from being cleared.
        if (World.world.GetObjectIDOnMap(lastBusyPosition.row, lastBusyPosition.column) == busyID) {

            World.world.SetObjectIDToMap(-1, lastBusyPosition.row, lastBusyPosition.column, null);
        }
    }

    /// <summary>
    /// Runs once per frame in a fixed order: bad-path check, attack, reserving the next cell,
    /// turning, sliding, and arrival.
    /// </summary>
    public void UpdateMoving() {

        if (path.Count > 0) {

            // A cell at row 3, column 5 becomes (5, -3, z).
            Vector3 nextPoint = new Vector3( path[0].column, -path[0].row, tr_trans.position.z);
            // Worked out before IsBadPath can clear the path, so path[0] is still valid here.
            Vector3 rotateToPosition = (nextPoint - tr_trans.position).normalized;


            if (path.Count > 0 && IsBadPath()) {

                return;
            }       

            //****   ATTACK *****//
            if (state == UnitState.Idle && canFire) {

                if( underControllMoveable.IsStopAndFire()) {

                    path.Clear();
                    rotationStarted = false;
                    FreeBusyPosition();

                    if (target != null) {
                        // The target cell is mapped the same way, with row negated, before taking
                        // the direction from the unit.
                        Vector2 vectorToTarget = (new Vector2(target.GetPosition().column,  - target.GetPosition().row) - (Vector2)tr_trans.position).normalized;

                        // Stepwise turning gets the vector snapped by MakeVector2OneOne; animated
                        // turning keeps the raw normalized vector.
                        if (!isAnimatedRotation) vectorToTarget = World.Directions2D.MakeVector2OneOne(vectorToTarget);

                        RotateTo(vectorToTarget, true);
                    }

                    return;
                }  
            }        

            // Reserves path[0] unless the unit already stands on it or is mid-slide. Because of
            // short-circuiting, IsBadPath runs again only when the unit is off that cell.
            if (path.Count > 0 && underControll.GetPosition() != path[0] && !IsBadPath() && state != UnitState.Moving) {
               
                lastBusyPosition = path[0];
                World.world.SetObjectIDToMap(busyID, path[0].row, path[0].column, underControll);
            }

            //****   ROTATE   ****//
            if (!rotationStarted)    {

                // Set before the call so the next frame does not start a second turn toward the
                // same cell.
                rotationStarted = true;

                RotateTo(rotateToPosition);
            }  

            if (isRotated) {

                // MoveTowards limits each step to deltaTime * speed: at speed 2 and 0.02 s frames
                // that is 0.04 units, so one cell takes 25 frames.
                tr_trans.position = Vector3.MoveTowards(tr_trans.position, nextPoint, Time.deltaTime * speed);            
                state = UnitState.Moving;
            }

            //****   STOP   ****//
            if(tr_trans.position == nextPoint) {
                // "==" allows a few millionths short of the cell; GetPosition truncates, so the
                // unit is put on the cell itself.
                tr_trans.position = nextPoint;

                // The broadcast carries the cell just left. Only after it does lastPosition
                // advance to the reached cell, which is then popped from the path.
                if (path.Count > 0) {

                    // Вызываем изменение координат
                    Messenger.Broadcast<IActionObject, Point>("On Unit Moved IAction Object", underControll, lastPosition);
                    lastPosition = path[0];
                    path.RemoveAt(0);
                }

                // Resetting the flags makes the next UpdateMoving start a fresh turn toward the
                // following cell.
                isRotated = false;
                rotationStarted = false;
                state = UnitState.Idle;
            }
        }
    }       
}
