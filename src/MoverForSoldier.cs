/*
 * Drives an infantry unit cell by cell along a grid path, turning its sprite toward each step and
 * reserving the next cell in the world map. SetControlled must run first; it binds the unit, its
 * map ID and the faction's clip names. UpdateMoving advances by Time.deltaTime, so it is called
 * once per frame. WaitIdleAndGo waits for Idle and asks the A* component for a route, and SetPath
 * hands a route in. The state field links these: rotation, arrival and bad-path handling set Idle,
 * and movement sets Moving.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MoverForSoldier : MonoBehaviour
{
    public bool canFire;
    public bool isWaitIdleAndGoEnabled = true;
    public bool isTrooper;
    public Transform tr_trans;
    public Transform tr_bullets;
    public tk2dSpriteAnimator[] animations;
    public BaseAImono baseAImono;

    public UnitState state;
    private IActionObject target;
    private IActionObject underControll;
    private IMoveable underControllMoveable;
    private Point lastPosition;
    private Point lastBusyPosition;
    private Vector2 savedToPosition;
    private string fraction;
    private string clipUp;
    private string clipDown;
    private string clipRight;
    /// <summary>
    /// Value this soldier writes into the map cells it reserves. IsBadPath treats a cell that holds
    /// it as the soldier's own.
    /// </summary>
    private int busyID;

    /// <summary>
    /// Cells still to visit. path[0] is the cell being walked to and is removed on arrival.
    /// </summary>
    private List<Point> path = new List<Point>();

    void Start()
    {
        if (animations.Length == 0) {
            Debug.LogError("[MoverForSoldier] animations.Length = 0: " + underControll.GetTag());
        }    
    }

    public void SetControlled(IActionObject underControll)
    {
        this.underControll     = underControll;
        this.underControllMoveable = underControll.GetMoveable();
        this.lastPosition      = underControll.GetPosition();
        this.lastBusyPosition  = lastPosition;
        // The component's hash code serves as the ID written to reserved cells.
        this.busyID            = this.GetHashCode();
        fraction = TagParser.GetFraction(underControll.GetTag());

        // Clip names follow "<faction> <Trooper|Soldier> <Up|Down|Right>". Any faction other than
        // these four only logs and leaves the clips unassigned.
        if (fraction == "Atreides") {
        if (isTrooper) {
            clipUp    = "Atreides Trooper Up";
            clipDown  = "Atreides Trooper Down";
            clipRight = "Atreides Trooper Right";
        }
        else {
            clipUp    = "Atreides Soldier Up";
            clipDown  = "Atreides Soldier Down";
            clipRight = "Atreides Soldier Right";
        }
    }
        else
            if (fraction == "Harkonnen") {
                if (isTrooper) {
                    clipUp    = "Harkonnen Trooper Up";
                    clipDown  = "Harkonnen Trooper Down";
                    clipRight = "Harkonnen Trooper Right";
                }
                else {
                    clipUp    = "Harkonnen Soldier Up";
                    clipDown  = "Harkonnen Soldier Down";
                    clipRight = "Harkonnen Soldier Right";
                }
            }
            else
                if (fraction == "Ordos") {
                    if (isTrooper) {
                        clipUp    = "Ordos Trooper Up";
                        clipDown  = "Ordos Trooper Down";
                        clipRight = "Ordos Trooper Right";
                    }
                    else {
                        clipUp    = "Ordos Soldier Up";
                        clipDown  = "Ordos Soldier Down";
                        clipRight = "Ordos Soldier Right";
                    }
                }
                else
                    if (fraction == "Emperor") {
                        if (isTrooper) {
                            clipUp    = "Emperor Trooper Up";
                            clipDown  = "Emperor Trooper Down";
                            clipRight = "Emperor Trooper Right";
                        }
                        else {
                            clipUp    = "Emperor Soldier Up";
                            clipDown  = "Emperor Soldier Down";
                            clipRight = "Emperor Soldier Right";
                        }
                    }
                    else {
                        Debug.Log("[MoverForSoldier] Unknown fraction: " + fraction);
                    }
    }

    public void SetPath(List<Point> path)
    {
        // Stores the given list itself and reopens the gate in WaitIdleAndGo for the next route
        // request.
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
        // Only one wait-and-route coroutine can be pending; further calls are ignored until
        // SetPath sets the flag back. savedToPosition keeps the destination so IsBadPath can
        // re-route to it.
        if (isWaitIdleAndGoEnabled)
        {
            isWaitIdleAndGoEnabled = false;
            savedToPosition = toPosition;
            StartCoroutine(WaitIdleAndGoEn(toPosition, target));
        }
    }

    IEnumerator WaitIdleAndGoEn(Vector2 toPosition, IActionObject target)
    {
        while (true)
        {
            // Checked once per frame, so the route is only requested when the soldier is not in
            // the middle of a step.
            yield return 0f;
            if (state == UnitState.Idle) break;    
        }
        // The old path is dropped and lastPosition refreshed, so the next "On Unit Moved"
        // broadcast reports the cell actually left.
        path.Clear();
        lastPosition = underControll.GetPosition();
        this.target = target;
        baseAImono.AStar(tr_trans.position, toPosition);
    }

    public void RotateSpriteAndPlay(Vector2 direction, bool isPlay = true)
    {
        string clip = string.Empty;
        Vector3 newScale = Vector3.one;
        // State is Rotating only while this call runs and is set back to Idle at its end, so
        // UpdateMoving sets Moving after calling it.
        state = UnitState.Rotating;

        if (direction == World.Directions2D.UP)
        {
            clip = clipUp;
            newScale = Vector3.one;
        }
        else
        if (direction == World.Directions2D.DOWN)
        {
            clip = clipDown;
            newScale = Vector3.one;
        }
        else
        if (direction == World.Directions2D.LEFT)
        {
            // Left-facing directions reuse the right clip, mirrored by an x scale of -1. Diagonals
            // use the side clip, mirrored for the left ones.
            clip = clipRight;
            newScale = new Vector3(-1f, 1f, 1f);
        }
        else
        if (direction == World.Directions2D.RIGHT)
        {
            clip = clipRight;
            newScale = Vector3.one;
        }
        else
        if (direction == World.Directions2D.UP_RIGHT)
        {
            clip = clipRight;
            newScale = Vector3.one;
        }
        else
        if (direction == World.Directions2D.DOWN_RIGHT)
        {
            clip = clipRight;
            newScale = Vector3.one;
        }
        else
        if (direction == World.Directions2D.DOWN_LEFT)
        {
            clip = clipRight;
            newScale = new Vector3(-1f, 1f, 1f);
        }
        else
        if (direction == World.Directions2D.UP_LEFT)
        {
            clip = clipRight;
            newScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            Debug.LogWarning("Unknown direction: " + direction);
        }

        // tr_bullets keeps its forward axis and has its up axis pointed along the direction. This
        // happens even when isPlay is false.
        tr_bullets.rotation = Quaternion.LookRotation(tr_bullets.forward, direction);

        // With isPlay false, neither the scale nor the clip changes, so the sprite keeps its last
        // facing.
        if (isPlay)
        {
            for (int c=0; c<animations.Length; c++) {
                animations[c].Sprite.scale = newScale;
                animations[c].Play(clip);
            }
        }
        state = UnitState.Idle;
    }

    private void StopAnimation()
    {
        for (int c = 0; c < animations.Length; c++) {
            animations[c].Stop();
        }
    }

    /// <summary>
    /// Only the next cell is checked. It is bad when the AI reports it impassable and the map holds
    /// another ID there. In that case the path is cleared, state goes Idle, and the moveable
    /// re-routes to savedToPosition with BadPathDetected, so each call can have side effects.
    /// </summary>
    private bool IsBadPath()
    {
        bool isBad    = false;
        int  busyByID = World.world.GetObjectIDOnMap(path[0].row, path[0].column);
        if (!baseAImono.IsPassableAt(path[0].row, path[0].column) && busyByID != this.busyID)
        {
            isBad = true;
            if (isBad)
            {
                Debug.Log("Bad Path!!! " + underControll.GetTag());
                path.Clear();
                state = UnitState.Idle;
                underControllMoveable.Go(savedToPosition, PathFindMode.BadPathDetected, false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes -1 to both the reserved cell and the last occupied cell so that other units no longer
    /// see them as taken.
    /// </summary>
    void OnDestroy()
    {
        World.world.SetObjectIDToMap(-1, lastBusyPosition.row, lastBusyPosition.column, null);
        World.world.SetObjectIDToMap(-1, lastPosition.row, lastPosition.column, null);
    }

    public void UpdateMoving()
    {
        if (path.Count > 0)
        {
            // Grid to world: column is x and row is negated y, so row 3, column 5 becomes (5, -3)
            // with z kept.
            Vector3   nextPoint            = new Vector3(path[0].column, -path[0].row, tr_trans.position.z);
            Vector3   rotateToPosition     = (nextPoint - tr_trans.position).normalized;
            // MakeVector2OneOne is applied before RotateSpriteAndPlay compares the direction by
            // equality with the World.Directions2D constants.
            rotateToPosition               = World.Directions2D.MakeVector2OneOne(rotateToPosition);

            if (path.Count > 0 && IsBadPath()) return;
            
                        
            // Stop-and-fire acts only while Idle. It drops the whole path and returns whether or
            // not a target is set, and it turns toward the target without playing a clip.
            if (state == UnitState.Idle && canFire && underControllMoveable.IsStopAndFire())                
            {
                path.Clear();
                if (this.target != null)
                {
                    Vector2 vectorToTarget   = (new Vector2(target.GetPosition().column, -target.GetPosition().row) - (Vector2)tr_trans.position).normalized;
                    vectorToTarget           = World.Directions2D.MakeVector2OneOne(vectorToTarget);                    
                    RotateSpriteAndPlay(vectorToTarget, false);
                    // The target's cell is converted to world coordinates the same way as
                    // nextPoint.
                    underControll.GetFireable().Fire(new Vector2(target.GetPosition().column, -target.GetPosition().row));
                }
                return;
            }
            
            // Reservation happens on the first frame toward each cell. After that, state stays
            // Moving until arrival resets it to Idle.
            if (path.Count > 0 && underControll.GetPosition() != path[0] && !IsBadPath() && state != UnitState.Moving) {
                Debug.Log("Soldier. Set Busy");
                // Remembered so that OnDestroy can release the reserved cell.
                lastBusyPosition = path[0];
                World.world.SetObjectIDToMap(busyID, path[0].row, path[0].column, underControll);
            }

            RotateSpriteAndPlay(rotateToPosition);
            if (tr_trans.position != nextPoint) {
                    // 0.27 world units per second. Adjacent cells are one unit apart, so a
                    // straight step takes about 3.7 seconds.
                    tr_trans.position = Vector3.MoveTowards(tr_trans.position, nextPoint, Time.deltaTime * 0.27f);
                    state = UnitState.Moving;
            }

            // MoveTowards returns the target exactly once the target is within the frame's step,
            // so exact equality detects arrival.
            if (tr_trans.position == nextPoint) {
                if (path.Count > 0) {
                    // The broadcast carries the cell just left, before lastPosition is replaced by
                    // the cell reached.
                    Messenger.Broadcast<IActionObject, Point>("On Unit Moved IAction Object", underControll, lastPosition);
                    lastPosition = path[0];
                    path.RemoveAt(0);
                }
                state = UnitState.Idle;
            }            
        }
        else
        {
            // With no path left, every animator is stopped.
            StopAnimation();
        }
    }
}
