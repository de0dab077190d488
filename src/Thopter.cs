/*
 * Runs one armed, moving unit on the grid map. Start registers it with World by ID and by map
 * cell, wires up the Mover, the AI helper and the bullets, and clears fog around player-owned
 * units. Go picks a target from the object on the destination cell and sets isPathRequested until
 * SetPath puts points into the path list, which the mover shares. Damage either removes the unit
 * or decides whether the attacker becomes the target, then passes it to ThopterBase. Firing runs
 * in the FireEn coroutine, and Fire starts that coroutine only while state is Idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Thopter : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit
{
    public Transform tr_trans;
    public tk2dSprite sprite;
    public World.FractionsEnum fraction;
    public World.Directions2DEnum direction;
    public Mover mover;
    public BaseAImono baseAImono;
    public Bullet[] bullets;
    public UnitState state;
    public AIBehaviorMode aiBehaviorMode;
    public IActionObject target;
    public IActionObject aggressor;
    /// <summary>
    /// SetAggressorCount never stores a negative value, and SetAggressor(null) resets the count to
    /// zero.
    /// </summary>
    public int aggressorCount;

    public int price = 100;
    public int damage = 10;
    public int health = 100;
    public float reloadingTime = 4f;
    public float speed = 2f;
    public float rotationSpeed = 100f;
    public int fieldOfViwe = 3;
    public int fireDistation = 3;
    public int fractionIndex = 1;
    public List<string> friends = new List<string>();

    //Path finding
    public List<Point> path = new List<Point>();
    /// <summary>
    /// Holds the last destination passed to Go. It starts off the map at (-10, -10) and is reset
    /// through ThopterBase.ClearPrevGo whenever firing stops.
    /// </summary>
    private Vector2 prevGo = new Vector2(-10, -10);
    private UnitAbstract thopterBase;
    /// <summary>
    /// True from Go until SetPath is called. While it is set, or while path has points, Damage
    /// makes a player unit ignore its attacker.
    /// </summary>
    public bool isPathRequested = false;
    public bool hasAggressor;
    public AIBehaviorAbstract aiBehavior;

    private int ID;

    void Awake()
    {
        ID = this.GetHashCode();
    }

    void Start()
    {
        aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);

        thopterBase = new ThopterBase(this);

        sprite.spriteId = thopterBase.SetSprite(sprite, fraction);
        thopterBase.Rotate(tr_trans, direction);

        World.world.SetObject(ID, this);

        // Map cells use row = -y and column = x, so a unit at (5, -3) is stored at row 3, column
        // 5, the same cell GetPosition reports.
        World.world.SetObjectIDToMap(ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this);

        baseAImono.SetMoveable(this);

        mover.SetControlled(this);

        // Each bullet receives fraction, index, damage and a ToArray copy of friends taken at this
        // point. A SetData call after Start therefore changes the unit but not its bullets.
        for (int i = 0; i < bullets.Length; i++)
        {
            bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());
        }

        if (World.world.IsTagContainsPlayerName(GetTag()))
        {
            World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        }
    }

    public int GetID()
    {
        return ID;
    }

    public string GetTag()
    {
        return "Thopter " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
    }

    public int GetHealth()
    {
        return health;
    }

    public void SetHealth(int value)
    {
        health = value;
    }

    public int GetFieldOfViwe()
    {
        return fieldOfViwe;
    }

    public Point GetPosition()
    {
        return new Point( -(int)tr_trans.position.y, (int)tr_trans.position.x );
    }

    public Vector2 GetPositionVector2()
    {
        return tr_trans.position;
    }
    
    public Transform GetTransform()
    {
        return tr_trans;
    }

    public IUnit GetUnit()
    {
        return this;
    }

    public IBuilding GetBuilding()
    {
        return null;
    }

    public IMoveable GetMoveable()
    {
        return this;
    }

    public IFireable GetFireable()
    {
        return this;
    }

    public IActionObject GetTarget()
    {
        return target;
    }

    public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends)
    {
        this.fraction = fraction;
        this.fractionIndex = fractionIndex;
        if (friends != null) this.friends.AddRange(friends);
    }

    public int GetAggressorCount()
    {
        return aggressorCount;
    }

    public void SetAggressorCount(int count)
    {
        aggressorCount = (count < 0) ? 0 : count;
    }

    /// <summary>
    /// Sets target and aggressor together. A null attacker also zeroes aggressorCount, while a
    /// non-null one keeps the current count.
    /// </summary>
    public void SetAggressor(IActionObject aggressor)
    {
        target = this.aggressor = aggressor;
        aggressorCount = (aggressor == null) ? 0 : aggressorCount;
    }

    public void Damage(int damage, IActionObject aggressor)
    {
        health -= damage;
        this.aggressor = aggressor;

        // int.MaxValue is the damage Worm deals. It removes the unit at once with no explosion
        // sound or animation, whereas the lethal-health branch plays both before the same
        // broadcast and Destroy.
        if (damage == int.MaxValue)
        {
            Messenger.Broadcast("On IAction Object Destroyed", (IActionObject)this);
            Destroy(gameObject);
            return;
        }
        else if (health <= 0)
        {
            SoundController.instance.PlaySound(SoundsEnum.Explosion2);

            AnimationPool.instance.ShowAnimation(Animations.ExplodeUnit, tr_trans.position);

            Messenger.Broadcast("On IAction Object Destroyed", (IActionObject)this);
            Destroy(gameObject);
            return;
        }
        else if (World.world.IsTagContainsPlayerName(GetTag()) && ( path.Count != 0 || isPathRequested ))
        {
            // A player unit that is already moving or waiting for a path drops the attacker, so
            // its move order stands. Any other surviving unit makes the attacker its target.
            this.aggressor = null;
        }
        else
        {
            target = this.aggressor;
        }

        hasAggressor = (this.aggressor == null) ? false : true;

        thopterBase.CheckAggressor(this.aggressor);
    }

    public void StopFire()
    {
        state = UnitState.Idle;
        StopCoroutine("FireEn");
        BulletController.Stop(bullets);

        prevGo = thopterBase.ClearPrevGo(prevGo);
    }

    private Vector2 pos;
    /// <summary>
    /// FireEn reads pos on every shot, so calling Fire again while firing moves the aim point
    /// without starting a second loop.
    /// </summary>
    public void Fire(Vector2 position)
    {
        pos = position;
        if ( state == UnitState.Idle )
        {
            StartCoroutine("FireEn");
        }
    }

    /// <summary>
    /// Fires each bullet at pos half a second apart, then waits reloadingTime. With two bullets, a
    /// volley repeats every 0.5 + 0.5 + 4 = 5 seconds. The loop stops as soon as the aggressor is
    /// null, is gone from World, or stands on a cell other than pos.
    /// </summary>
    private IEnumerator FireEn()
    {
        if (bullets.Length == 0)
        {
            Debug.LogWarning("[Thopter] bullets.Length = 0");
        }
        
        state = UnitState.Fire;

        bool isStopFire = false;
        while (true)
        {
            for (int i = 0; i < bullets.Length; i++)
            {
                if (aggressor == null || !World.world.IsActionObjectExists(aggressor))
                {
                    isStopFire = true;
                    break;
                }

                if (aggressor != null && aggressor.GetPosition() != new Point(-(int)pos.y, (int)pos.x))
                {
                    isStopFire = true;
                    break;
                }

                SoundController.instance.PlaySound(SoundsEnum.Missile);

                bullets[i].Fly(pos);
                yield return new WaitForSeconds(.5f);
            }

            if (isStopFire)
                break;

            yield return new WaitForSeconds(reloadingTime);
        }

        if (isStopFire)
        {
            // Only a vanished aggressor is cleared. One that has merely moved stays recorded as
            // the aggressor.
            if ( !World.world.IsActionObjectExists( aggressor ) )
            {
                SetAggressor(null);
                SetAggressorCount(0);
            }

            StopFire();
        }
    }

    public void Select()
    {
    }

    public bool IsStopAndFire()
    {
        return thopterBase.IsStopAndFire(target, fireDistation);
    }

    /// <summary>
    /// Appends to any existing points instead of replacing them, and passes the same list object to
    /// the mover, so both work on one list.
    /// </summary>
    public void SetPath(List<Point> list)
    {
        path.AddRange(list);
        mover.SetPath(path);

        isPathRequested = false;

        if (AIPathDrawer.IS_PATH_DEBUG && AIPathDrawer.instance != null)
        {
            AIPathDrawer.instance.DebugPath(list);
        }
    }

    public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false)
    {
        // if the unit tries to go to current position
        if ( toPosition == new Vector2(GetPosition().column, -GetPosition().row) )
        {
            return;
        }

        prevGo = toPosition;

        int id = World.world.GetObjectIDOnMap(-(int)toPosition.y, (int)toPosition.x);
        target = World.world.GetActionObject(id);

        if (target == null)
        {
            state = UnitState.Idle;
            StopCoroutine("FireEn");
            BulletController.Stop(bullets);
        }

        // Moving onto a cell that holds a unit turns the order into an attack on that unit.
        if (target != null && target.GetUnit() != null)
        {
            isGoToAggressor = true;
            aggressor = target;
        }

        if (isGoToAggressor && aggressor != null)
        {
            target = aggressor;
        }

        // On a plain move order, a player unit forgets its aggressor and simply walks.
        if (World.world.IsTagContainsPlayerName(GetTag()) && !isGoToAggressor)
        {
            aggressor = null;
        }

        hasAggressor = (aggressor == null) ? false : true;
        isPathRequested = true;

        mover.WaitIdleAndGo(toPosition, target);
    }

    public void Rotate(Vector3 rotateTo, bool isFire)
    {
        var heading = (((Vector2)rotateTo - (Vector2)tr_trans.position)).normalized;

        heading = World.Directions2D.MakeVector2OneOne(heading);

        mover.SetTarget(aggressor);
        mover.RotateTo(heading, isFire);
    }

    public UnitState GetMoverState()
    {
        return mover.GetState();
    }

    void Update()
    {
        mover.UpdateMoving();

        // Recomputed every frame because FireEn and SetAggressor change aggressor without updating
        // this flag.
        hasAggressor = (aggressor == null) ? false : true;
    }
}
