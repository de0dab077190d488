/*
 * Turns a stationary turret through eight directional sprite frames to face a target, then fires.
 * Two pairs of lookup tables map directions to sprite names and back, one for "Turret" and one for
 * "R-Turret". SetControlled picks a pair and reads the current facing from the displayed sprite.
 * WaitIdleAndGo waits until Idle and calls RotateTo with firing. RotateToEn steps one direction
 * per 0.5 s, carrying the muzzle transform along, and fires at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoverForTurret : MonoBehaviour
{
    public Transform tr_trans;
    public Transform tr_startFire;
    public Transform tr_rocketFire;
    public tk2dSprite sprite;
    public float speed = 2f;
    public IActionObject target;
    public IActionObject underControll;
    public UnitState state;

    public bool isWaitIdleAndGoEnabled = true;

    private Vector2 lastDirection;
    private bool isRocketTurret;
    private Dictionary<Vector2, string> turretRotations = new Dictionary<Vector2, string>()
    {
		{ World.Directions2D.UP,         "Turel fire up"},
        { World.Directions2D.DOWN,       "Turel fire down"},
        { World.Directions2D.RIGHT,      "Turel fire right"},
        { World.Directions2D.LEFT,       "Turel fire left"},
        { World.Directions2D.UP_RIGHT,   "Turel fire up right"},
        { World.Directions2D.DOWN_RIGHT, "Turel fire down right"},
        { World.Directions2D.DOWN_LEFT,  "Turel fire down left"},
        { World.Directions2D.UP_LEFT,    "Turel fire up left"},
    };

    private Dictionary<Vector2, string> rTurretRotations = new Dictionary<Vector2, string>()
    {		
        { World.Directions2D.UP,         "Turel rocket fire up"},
        { World.Directions2D.DOWN,       "Turel rocket fire down"},
        { World.Directions2D.RIGHT,      "Turel rocket fire right"},
        { World.Directions2D.LEFT,       "Turel rocket fire left"},
        { World.Directions2D.UP_RIGHT,   "Turel rocket fire up right"},
        { World.Directions2D.DOWN_RIGHT, "Turel rocket fire down right"},
        { World.Directions2D.DOWN_LEFT,  "Turel rocket fire down left"},
        { World.Directions2D.UP_LEFT,    "Turel rocket fire up left"},
    };

    private Dictionary<string, Vector2> spriteToRotationsTurret = new Dictionary<string, Vector2>()
    {        
        { "Turel fire up", World.Directions2D.UP},
        { "Turel fire down", World.Directions2D.DOWN},
        { "Turel fire right", World.Directions2D.RIGHT},
        { "Turel fire left", World.Directions2D.LEFT},
        { "Turel fire up right", World.Directions2D.UP_RIGHT},
        { "Turel fire down right", World.Directions2D.DOWN_RIGHT},
        { "Turel fire down left", World.Directions2D.DOWN_LEFT},
        { "Turel fire up left", World.Directions2D.UP_LEFT},
    };

    private Dictionary<string, Vector2> spriteToRotationsRTurret = new Dictionary<string, Vector2>()
    {
        { "Turel rocket fire up", World.Directions2D.UP},
        { "Turel rocket fire down", World.Directions2D.DOWN},
        { "Turel rocket fire right", World.Directions2D.RIGHT},
        { "Turel rocket fire left", World.Directions2D.LEFT},
        { "Turel rocket fire up right", World.Directions2D.UP_RIGHT},
        { "Turel rocket fire down right", World.Directions2D.DOWN_RIGHT},
        { "Turel rocket fire down left", World.Directions2D.DOWN_LEFT},
        { "Turel rocket fire up left", World.Directions2D.UP_LEFT},
    };

    /// <summary>
    /// The pair chosen in SetControlled. RotateToEn uses the first table to pick each frame and the
    /// second to read the new facing back.
    /// </summary>
    private Dictionary<Vector2, string> neddedTurretRotations;
    private Dictionary<string, Vector2> neddedSpriteToRotations;

    void Start()
    {
    }

    public void SetControlled(IActionObject underControll)
    {
        this.underControll = underControll;
        if (TagParser.GetObjectName(underControll.GetTag()) == "Turret")
        {
            neddedTurretRotations         = turretRotations;
            neddedSpriteToRotations       = spriteToRotationsTurret;
        }
        else
        if (TagParser.GetObjectName(underControll.GetTag()) == "R-Turret")
        {
            neddedTurretRotations         = rTurretRotations;
            neddedSpriteToRotations       = spriteToRotationsRTurret;
            // Only rocket turrets also turn tr_rocketFire during a rotation.
            isRocketTurret                = true;
        }
        else
        {
            Debug.LogWarning("[MoverForTurret] Unknown controlled object: " + underControll.GetTag());
        }

        // The displayed sprite must be one of the eight frames of the chosen table for this lookup
        // to find a direction.
        lastDirection = neddedSpriteToRotations[sprite.CurrentSprite.name];
    }

    public void SetTarget(IActionObject target)
    {
        this.target = target;
    }

   

    /// <summary>
    /// Holds the target while WaitIdleAndGoEn waits. It is copied into target only once Idle, so a
    /// turn in progress still fires at the previous target.
    /// </summary>
    private IActionObject _target;

    public UnitState GetState()
    {
        return state;
    }

    /// <summary>
    /// toPosition is unused. Unlike the mobile movers, this coroutine re-enables the flag itself
    /// once the turret is Idle.
    /// </summary>
    public void WaitIdleAndGo(Vector2 toPosition, IActionObject _target = null)
    {
        if (isWaitIdleAndGoEnabled)
        {
            isWaitIdleAndGoEnabled = false;
            this._target           = _target;
            StartCoroutine("WaitIdleAndGoEn");
        }
    }

    IEnumerator WaitIdleAndGoEn()
    {
        while (true) {
            yield return 0f;
            if (state == UnitState.Idle) break;
        }
        isWaitIdleAndGoEnabled = true;
        this.target = _target;
        if (_target != null) {
            // Direction from the turret to the target's cell in world space, with column as x and
            // negated row as y.
            Vector3 direction = (new Vector2(_target.GetPosition().column, -_target.GetPosition().row) - underControll.GetPositionVector2()).normalized;            
            RotateTo(direction, true);
        }
    }

    private Vector3 rotateTo;
    private bool isFire;
    /// <summary>
    /// Restarting by name cancels a turn in progress. The new turn starts from lastDirection, which
    /// is updated at every completed step.
    /// </summary>
    public void RotateTo(Vector3 rotateTo, bool isFire = false)
    {
        this.rotateTo   = rotateTo;
        this.isFire     = isFire;

        StopCoroutine("RotateToEn");
        StartCoroutine("RotateToEn");
    }

    IEnumerator RotateToEn()
    {
        Vector2 rotateToOne   = World.Directions2D.MakeVector2OneOne(rotateTo);
        Vector2 rotateFromOne = World.Directions2D.MakeVector2OneOne(lastDirection);
        state                 = UnitState.Rotating;

        // The same direction without firing still takes 0.5 s before Idle. With firing it fires
        // immediately.
        if (rotateFromOne == rotateToOne && !isFire)
        {
            yield return new WaitForSeconds(0.5f);
            state = UnitState.Idle;
            yield break;
        }

        if (rotateFromOne == rotateToOne && isFire)
        {
            state = UnitState.Idle;
            if (target != null)
            {
                underControll.GetFireable().Fire(target.GetPositionVector2());
            }
            yield break;
        }

        bool isClockWise          = false;
        List<Vector2> directions  = new List<Vector2>(World.Directions2D.GetDirectionsFromTo(lastDirection, rotateTo, out isClockWise));
        // Vector3.Angle is unsigned, so sign supplies the turn direction: negative about
        // tr_startFire's forward axis when the turn is clockwise.
        float sign = isClockWise ? -1f : 1f;

        for (int c = 0; c < directions.Count; c++)
        {
            sprite.spriteId = sprite.Collection.GetSpriteIdByName(neddedTurretRotations[directions[c]]);

            // Swings the fire start point around the turret centre by the step's angle, keeping it
            // in line with the frame shown.
            tr_startFire.RotateAround(tr_trans.position, tr_startFire.forward, Vector3.Angle(lastDirection, directions[c]) * sign);
            // lastDirection is read back from the new sprite so that it always matches the
            // displayed frame.
            lastDirection = neddedSpriteToRotations[sprite.CurrentSprite.name];

            if (isRocketTurret) tr_rocketFire.rotation = Quaternion.LookRotation(tr_rocketFire.forward, directions[c]);
            yield return new WaitForSeconds(0.5f);
        }

        state = UnitState.Idle;
        // Fires only after the last step, at the target's position at that moment.
        if (isFire && target != null)
        {
            underControll.GetFireable().Fire(target.GetPositionVector2());
        }
    }
}
