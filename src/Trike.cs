/*
 * Runs the trike unit with the same registration, movement, damage and volley-fire flow as
 * Thopter, but keeps target and aggressor private. It adds two things. First, Go remembers a
 * player-owned Repair chosen as the destination, and Update hands the trike to it once the unit
 * stops with no path pending. Second, TrikeBase's idle aggressor check runs on the UpdateAIEn
 * coroutine when AIBehaviorAbstract.IsEnabledAICoroutine is set at Start, and every frame in
 * Update when that flag is not set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trike : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit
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
    public AIBehaviorAbstract aiBehavior;

    private IActionObject target;

    private IActionObject aggressor;
    public int aggressorCount;

    public int price = 100;
    public int damage = 10;
    public int health = 100;
    public float reloadingTime = 3.5f;
    public float speed = 2f;
    public float rotationSpeed = 100f;
    public int fieldOfViwe = 3;
    public int fieldOfViweLeftRight = 2;
    public int fieldOfViweUpDown = 1;
    public int fieldOfViweDiagonal = 1;
    public int fireDistation = 3; // distation of fire 7x7 fiedl for Trike
    public int fractionIndex = 1;
    public List<string> friends = new List<string>();

    //Path finding
    public List<Point> path = new List<Point>();
    private Vector2 prevGo = new Vector2(-10, -10);
    private UnitAbstract trikeBase;
    public bool isPathRequested = false;
    
    public bool hasAggressor;

    /// <summary>
    /// Go sets this only for a Repair whose tag contains the player name. Update uses it once and
    /// then clears it.
    /// </summary>
    private Repair repair = null;

    private int ID;

    void Awake()
    {
        ID = this.GetHashCode();
    }
    
    void Start()
    {
        aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);
        
        trikeBase = new TrikeBase(this);

        sprite.spriteId = trikeBase.SetSprite(sprite, fraction);
        trikeBase.Rotate(tr_trans, direction);

        World.world.SetObject(ID, this);

        World.world.SetObjectIDToMap(ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this);

        baseAImono.SetMoveable(this);

        mover.SetControlled(this);

        for (int i = 0; i < bullets.Length; i++)
        {
            bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());
        }

        if (World.world.IsTagContainsPlayerName(GetTag()))
        {
            World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        }

        // The coroutine starts only when the flag is set, and Update skips its own per-frame
        // aggressor check whenever the flag is set.
        if (AIBehaviorAbstract.IsEnabledAICoroutine)
        {
            StartCoroutine("UpdateAIEn");
        }
    }

    public int GetID()
    {
        return ID;
    }

    public string GetTag()
    {
        return "Trike " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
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
        // Clamps negative values, so SetAggressorCount(-2) stores 0.
        aggressorCount = (count < 0) ? 0 : count;
    }

    public void SetAggressor(IActionObject aggressor)
    {
		// Sets target and aggressor together. Clearing the aggressor also resets aggressorCount to
		// zero.
		target = this.aggressor = aggressor;
        aggressorCount = (aggressor == null) ? 0 : aggressorCount;
    }

    /// <summary>
    /// Health drops before any removal check, and the attacker is stored before the player-movement
    /// rule below may clear it again.
    /// </summary>
    public void Damage(int damage, IActionObject aggressor)
    {
        health -= damage;
        this.aggressor = aggressor;

        // Buildings.DAMAGE and int.MaxValue both remove the trike at once with no explosion effects.
        if (damage == Buildings.DAMAGE)
        {
            Messenger.Broadcast("On IAction Object Destroyed", (IActionObject)this);
            Destroy(gameObject);
            return;
        }

        if (damage == int.MaxValue)
        {
            Messenger.Broadcast("On IAction Object Destroyed", (IActionObject)this);
            Destroy(gameObject);
            return;
        }

        if (health <= 0)
        {
            SoundController.instance.PlaySound(SoundsEnum.Explosion2);
            AnimationPool.instance.ShowAnimation(Animations.ExplodeUnit, tr_trans.position);

            Messenger.Broadcast("On IAction Object Destroyed", (IActionObject)this);
            Destroy(gameObject);
            return;
        }
        else if (World.world.IsTagContainsPlayerName(GetTag()) && ( path.Count != 0 || isPathRequested ))
        {
            // A player trike that is moving or waiting for a path drops the attacker, so its move
            // order stands. Otherwise the attacker becomes the target, and TrikeBase then checks
            // it.
            this.aggressor = null;
        }
        else
        {
            target = this.aggressor;
        }

        hasAggressor = (this.aggressor == null) ? false : true;
        
        trikeBase.CheckAggressor(this.aggressor);
    }

    public void StopFire()
    {
        state = UnitState.Idle;
        StopCoroutine("FireEn");
        BulletController.Stop(bullets);

        prevGo = trikeBase.ClearPrevGo(prevGo);
    }

    private Vector2 pos;
    public void Fire(Vector2 position)
    {
        // The running FireEn reads pos on each shot, so a repeated Fire call only moves the aim
        // point.
        pos = position;
        if ( state == UnitState.Idle )
        {
            StartCoroutine( "FireEn" );
        }
    }

    /// <summary>
    /// With two bullets and the default 3.5 s reload, shots leave at 0 s and 0.5 s and the next
    /// volley starts at 4.5 s. Firing ends when the aggressor is null, missing from World, or off
    /// the cell that pos points to.
    /// </summary>
    private IEnumerator FireEn()
    {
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

                // pos is turned into a cell the same way as in GetPosition, so aim point (5, -3)
                // matches only an aggressor at row 3, column 5.
                if (aggressor != null && aggressor.GetPosition() != new Point(-(int)pos.y, (int)pos.x))
                {
                    isStopFire = true;
                    break;
                }

                SoundController.instance.PlaySound(SoundsEnum.Machinegun);

                bullets[i].Fly(pos);
                yield return new WaitForSeconds(.5f);
            }

            if (isStopFire)
                break;

            yield return new WaitForSeconds(reloadingTime);
        }

        if (isStopFire)
        {
            // An aggressor that has moved but still exists is kept. Only one missing from World is
            // cleared.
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
        return trikeBase.IsStopAndFire(target, fireDistation);
    }

    public void SetPath(List<Point> list)
    {
        // Points are appended to the existing list, and the mover holds the same list object.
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
        if (toPosition == new Vector2(GetPosition().column, -GetPosition().row))
        {
            return;
        }

        prevGo = toPosition;
    	
        int id = World.world.GetObjectIDOnMap(-(int)toPosition.y, (int)toPosition.x);
        target = World.world.GetActionObject(id);

        // Cleared on every order, so only the latest destination counts. A repair is remembered
        // only when the object on that cell is a Repair whose tag contains the player name.
        repair = null;
        if (target as Repair != null && World.world.IsTagContainsPlayerName(target.GetTag()))
        {
            repair = target as Repair;
        }

        // An empty destination cell ends any firing at once instead of waiting for FireEn to
        // notice.
        if (target == null)
        {
            state = UnitState.Idle;
            StopCoroutine("FireEn");
            BulletController.Stop(bullets);
        }

        // A unit on the destination cell becomes the aggressor, which makes the move an attack.
        if (target != null && target.GetUnit() != null)
        {
            isGoToAggressor = true;
            aggressor = target;
        }

        if (isGoToAggressor && aggressor != null)
        {
            target = aggressor;
        }

        // A player trike given a plain move order forgets its aggressor.
        if (World.world.IsTagContainsPlayerName(GetTag()) && !isGoToAggressor)
        {
            aggressor = null;
        }

        hasAggressor = (aggressor == null) ? false : true;
        // Stays true until SetPath is called, and while it is true the idle checks in Update and
        // UpdateAIEn are paused.
        isPathRequested = true;

        mover.WaitIdleAndGo(toPosition, target);
    }

    /// <summary>
    /// Runs the TrikeBase aggressor check every UPDATE_AI_TIME seconds, but only while the trike
    /// has no path and none requested. One WaitForSeconds object is reused across iterations.
    /// </summary>
    private IEnumerator UpdateAIEn()
    {
        WaitForSeconds wait = new WaitForSeconds(AIBehaviorAbstract.UPDATE_AI_TIME);

        while (true)
        {
            if (path.Count == 0 && !isPathRequested)
            {
                trikeBase.CheckAggressor(aggressor);
            }

            yield return wait;
        }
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

        hasAggressor = (aggressor == null) ? false : true;

        // Idle means no remaining path and no pending request. Only then does the trike check
        // aggressors or enter a pending repair.
        if (path.Count == 0 && !isPathRequested)
        {
            if (!AIBehaviorAbstract.IsEnabledAICoroutine)
            {
                trikeBase.CheckAggressor(aggressor);
            }
            
            if ( repair != null )
            {
                // repair is cleared straight after the call, so TakeUnit runs only once per order.
                repair.TakeUnit(this);
                repair = null;
            }
        }
    }
}
