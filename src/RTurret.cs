/*
 * Makes this object a stationary armed building that registers on the world map, is steered by a
 * Guard AI, and fires cannon and rocket volleys at one map cell. Go looks up the object on the
 * ordered cell, makes it both target and aggressor, and passes the position to the mover. Fire
 * records the aim point and starts the FireEn coroutine, but only from Idle. FireEn keeps firing
 * while the aggressor still exists and stands on that cell, then StopFire returns the turret to
 * Idle. The AI is polled only while Idle, from UpdateAIEn or from Update depending on
 * AIBehaviorAbstract.IsEnabledAICoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RTurret : MonoBehaviour, IBuilding, IActionObject, IFireable, IMoveable
{
    public Transform tr_trans;
    public Transform tr_freeSpace;

    public int price;
    /// <summary>
    /// Radius handed to DeleteFogArea in Start when the tag belongs to the player.
    /// </summary>
    public int fieldOfViwe = 2;
    public int energy;
    public int health;
    public World.FractionsEnum fraction;
    /// <summary>
    /// Becomes the last word of GetTag; for example, index 1 ends the tag in " 1".
    /// </summary>
    public int fractionIndex = 1;

    public MoverForTurret mover;
    public CreditsChanger creditsChanger;

    public int damageCannon = 20;
    public Bullet[] cannonBullets;
    /// <summary>
    /// Cannon volleys fire only while the grid distance computed at the start of FireEn is at most
    /// this value.
    /// </summary>
    public int cannonFireRange = 5;

    public int damageRocket = 30;
    public Bullet[] rocketBullets;
    /// <summary>
    /// Also passed twice to the Guard behavior in Start. A distance above both ranges ends FireEn
    /// before any shot.
    /// </summary>
    public int rocketFireRange = 8;

    /// <summary>
    /// Seconds waited after each full volley; rockets also wait one second between individual
    /// launches.
    /// </summary>
    public float reloadingTimeCannon = 2;
    public float reloadingTimeRocket = 2;

    /// <summary>
    /// Copied into every bullet in Start, so names added later by SetData do not reach bullets
    /// already set up. SetData appends without removing duplicates.
    /// </summary>
    public List<string> friends = new List<string>();
    /// <summary>
    /// Mirrors aggressor != null, refreshed in Go and on every Update.
    /// </summary>
    public bool hasAggressor;
    /// <summary>
    /// Idle lets Fire start FireEn and lets the AI run; FireEn sets Fire for as long as it runs.
    /// </summary>
    public UnitState state;

    private World.Dimensions size;
    private IActionObject target;
    private IActionObject aggressor;
    /// <summary>
    /// Last destination accepted by Go. float.MinValue on both axes means none, so the first order
    /// is always taken; StopFire resets it so the same cell can be ordered again.
    /// </summary>
    private Vector2 prevGo = new Vector2(float.MinValue, float.MinValue);
    /// <summary>
    /// Kept at zero or more by SetAggressorCount, and zeroed whenever the aggressor is cleared.
    /// </summary>
    public int aggressorCount = 0;
    private AIBehaviorAbstract aiBehavior;

    /// <summary>
    /// Hash code taken in Awake; the key under which World and BuildingRegistrator hold this
    /// object.
    /// </summary>
    private int ID;
    
    private BaseBuildings baseBuilding = new BaseBuildings();
    /// <summary>
    /// Set by OnLevelWasLoaded; Start then replaces the concrete-based health with the table value
    /// for this object name.
    /// </summary>
    private bool islevelWasLoaded;
    /// <summary>
    /// World aim point stored by Fire and read by FireEn on every shot, so a new Fire during a
    /// running volley changes where later bullets fly.
    /// </summary>
    private Vector2 pos;

    void Awake()
    {
        ID = GetHashCode();
    }

    void OnLevelWasLoaded(int level)
    {
        islevelWasLoaded = true;
    }

    void Start()
    {
        // Created first, so the AI paths started at the end of Start, and Update, have a behavior
        // to call.
        aiBehavior = AIBehaviorAbstract.GetBehavior(AIBehaviorMode.Guard, this, rocketFireRange, rocketFireRange);


        World.world.SetObject(ID, this);

        // Health is derived from the concrete under the footprint, and is overridden below when
        // the level was loaded.
        health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);

        mover.SetControlled(this);

        if (islevelWasLoaded)
        {
            health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
        }

        // Each bullet gets its own snapshot of friends, including names added by SetData before
        // Start ran.
        for (int i = 0; i < cannonBullets.Length; i++)cannonBullets[i].SetData(fraction, fractionIndex, damageCannon, this, friends.ToArray());
        for (int i = 0; i < rocketBullets.Length; i++)rocketBullets[i].SetData(fraction, fractionIndex, damageRocket, this, friends.ToArray());
        if (World.world.IsTagContainsPlayerName(GetTag()))World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        // With coroutine AI on, UpdateAIEn drives the AI; otherwise Update does.
        if (AIBehaviorAbstract.IsEnabledAICoroutine)StartCoroutine("UpdateAIEn");

        if (fraction == World.FractionsEnum.None)Debug.LogWarning("[RTurret] Unknown fraction: " + fraction);
    }

    public int GetID()
    {
        return ID;
    }

    public string GetTag()
    {
        // Produces "R-Turret <fraction> <index>"; Start parses it back through TagParser to look
        // up the table health and check ownership.
        return "R-Turret " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
    }

    public int GetHealth()
    {
        return this.health;
    }

    public void SetHealth(int value)
    {
        this.health = value;
    }

    public int GetFieldOfViwe()
    {
        return fieldOfViwe;
    }

    public Transform GetFreeSpacePoint()
    {
        return tr_freeSpace;
    }

    public int GetProgress()
    {
        // The turret has no build progress, so progress is fixed at 0 and SetProgress ignores its
        // input.
        return 0;
    }

    public void SetProgress(int percent)
    {
    }

    public Point GetPosition()
    {
        // World y grows upward while rows grow downward, so row = -y and column = x, each
        // truncated toward zero; position (5.8, -3.4) gives row 3, column 5.
        return new Point((int)-tr_trans.position.y, (int)tr_trans.position.x);
    }

    public Vector2 GetPositionVector2()
    {
        return tr_trans.position;
    }

    public Transform GetTransform()
    {
        return this.tr_trans;
    }

    public IUnit GetUnit()
    {
        return null;
    }

    public IBuilding GetBuilding()
    {
        return this;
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
        // Null leaves the list unchanged, and given names are appended to the existing ones.
        // Health is then recomputed from the concrete at the current position.
        if (friends != null) this.friends.AddRange(friends);

        health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
    }

    public int GetAggressorCount()
    {
        return aggressorCount;
    }

    public void SetAggressorCount(int count)
    {
        // Negative counts clamp to zero; -2 stores 0.
        aggressorCount = count < 0 ? 0 : count;
    }

    public void SetAggressor(IActionObject aggressor)
    {
        // Target and aggressor end up as the same object. Clearing with null also zeroes the
        // count, while a non-null value keeps the current count.
        target = this.aggressor = aggressor;
        aggressorCount = aggressor == null ? 0 : aggressorCount;
    }

    IEnumerator DestroyAfter()
    {
        yield return new WaitForSeconds(World.DESTROY_AFTER);
        Object.Destroy(gameObject);
    }

    public void Damage(int damage, IActionObject aggressor)
    {
        // Once destroyed, further hits are ignored, so the destruction sequence runs only once.
        if (health <= 0) return;
        // Health 20 hit for 30 drops to -10, which triggers the sequence below.
        health -= damage;

        if (health <= 0)
        {
            SoundController.instance.PlaySound(SoundsEnum.ExplosionMulti);
            AnimationPool.instance.ShowAnimation(Animations.ExplodeBuilding, tr_trans.position);
            // The footprint is freed at once; the object itself is removed only after
            // World.DESTROY_AFTER seconds.
            BuildingRegistrator.UnRegistrate(ID, tr_trans.position, size, this);

            Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
            StartCoroutine("DestroyAfter");
        }
    }

    public void StopFire()
    {
        Debug.Log("Stop Fire");
        state = UnitState.Idle;
        // FireEn was started by name, so stopping it by the same name halts it.
        StopCoroutine("FireEn");

        BulletController.Stop(cannonBullets);
        BulletController.Stop(rocketBullets);

        // Forgets the last Go destination, so the next order to the same cell is not dropped as a
        // repeat.
        prevGo = new Vector2(float.MinValue, float.MinValue);
    }

    public void Fire(Vector2 position)
    {
        Debug.Log("Fire");
        pos = position;
        // While already firing, only the aim point changes and no second FireEn starts.
        if (state == UnitState.Idle)
            StartCoroutine("FireEn");
    }

    IEnumerator FireEn()
    {   
        // Distance is computed once from the aim cell, so later aim changes do not change which
        // weapons fire.
        int dist = aiBehavior.DistationToTarget(GetPosition(), new Point((int)-pos.y, (int)pos.x));      
        state = UnitState.Fire;
        // With ranges 5 and 8, distance 9 means no shot and an immediate StopFire, 6 fires rockets
        // only, and 4 fires both, cannons first.
        bool isStopFire = dist > cannonFireRange && dist > rocketFireRange;

        while (!isStopFire)
        {
            if (dist <= cannonFireRange)
            {
                for (int i = 0; i < cannonBullets.Length; i++)
                {
                    // Before each shot the aggressor must still exist and, if set, still stand on
                    // the aim cell; either failure ends firing.
                    if (!World.world.IsActionObjectExists(aggressor))
                    {
                        isStopFire = true;
                        break;
                    }
                    if (aggressor != null)
                    {
                        if (aggressor.GetPosition() != new Point((int)-pos.y, (int)pos.x))
                        {
                            isStopFire = true;
                            break;
                        }
                    }
                    
                    SoundController.instance.PlaySound(SoundsEnum.Cannon);
                    cannonBullets[i].Fly(pos);
                }
                if (isStopFire)break;   
                // A full cannon volley is followed by the cannon reload before rockets are
                // considered.
                yield return new WaitForSeconds(reloadingTimeCannon);
            }
            if (dist <= rocketFireRange)
            {
                for (int i = 0; i < rocketBullets.Length; i++)
                {
                    if (!World.world.IsActionObjectExists(aggressor))
                    {
                        isStopFire = true;
                        break;
                    }
                    if (aggressor != null)
                    {
                        if (aggressor.GetPosition() != new Point((int)-pos.y, (int)pos.x))
                        {
                            isStopFire = true;
                            break;
                        }
                    }
                    
                    SoundController.instance.PlaySound(SoundsEnum.Missile);
                    rocketBullets[i].Fly(pos);
                    // Rockets launch one per second, and the rocket reload follows the last one.
                    yield return new WaitForSeconds(1f);
                }

                if (isStopFire)
                    break;

                yield return new WaitForSeconds(reloadingTimeRocket);
            }
        }

        if (isStopFire)
        {
            // Only a vanished aggressor is forgotten; one that merely moved stays set.
            if (!World.world.IsActionObjectExists(aggressor))
            {
                SetAggressor(null);
                SetAggressorCount(0);
            }
            // Returns the turret to Idle so the AI and the next Fire can act again.
            StopFire();
        }
    }

    public void Select()
    {
    }

    public void Enter()
    {
        MainStore.intstance.SetBuilding(this);
        MainStore.intstance.OpenStore();
    }

    public void Fix()
    {
        baseBuilding.Fix(this, creditsChanger);
    }

    public void StopFix()
    {
        creditsChanger.Stop();
    }

    public void StopTask()
    {
        creditsChanger.Stop();
    }

    public bool IsDoingTask()
    {
        return creditsChanger.IsDoingTask();
    }

    public bool CanBuild(string item)
    {
        return false;
    }

    public void BuildItem(string unit, string[] friends)
    {
    }

    public void OnCreditsCountingOver()
    {

    }

    public bool IsStopAndFire()
    {
        Debug.LogWarning("[RTurret] This method dose not implemented and dont nedded");

        return false;
    }

    public void SetPath(List<Point> list)
    {
    }

    public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false)
    {
        // это для рэмбо
        // потому что ракетнице идти никуда не надо
        if (toPosition == new Vector2(GetPosition().column, -GetPosition().row))
        {
            return;
        }

        // A repeated order to the last destination is ignored unless the path mode reports a bad
        // path, which lets it through again.
        if (toPosition == prevGo && pathMode != PathFindMode.BadPathDetected)
        {
            return;
        }
        
        prevGo = toPosition;

        // The destination becomes a grid cell (row -y, column x), and whatever object is
        // registered there becomes the target.
        int id = World.world.GetObjectIDOnMap((int)-toPosition.y, (int)toPosition.x);
        target = World.world.GetActionObject(id);

        // An empty cell cancels any running volley.
        if (target == null)
        {
            state = UnitState.Idle;

            StopCoroutine("FireEn");
            BulletController.Stop(cannonBullets);
            BulletController.Stop(rocketBullets);
        }

        // Null here also clears the aggressor and its count.
        SetAggressor(target);
        hasAggressor = aggressor == null ? false : true;

        mover.WaitIdleAndGo(toPosition, target);
    }
    
    public void Rotate(Vector3 rotateTo, bool isFire)
    {
        Vector2 direction = ((Vector2)rotateTo - (Vector2)tr_trans.position).normalized;
        direction = World.Directions2D.MakeVector2OneOne(direction);
        
        // The mover is told the current aggressor before each rotation.
        mover.SetTarget(aggressor);
        mover.RotateTo(direction, isFire);
    }

    public UnitState GetMoverState()
    {
        return mover.GetState();
    }

    IEnumerator UpdateAIEn()
    {
        // One wait object is reused for every pass.
        WaitForSeconds wait = new WaitForSeconds(AIBehaviorAbstract.UPDATE_AI_TIME);

        while (true)
        {
            // The AI runs only while Idle, so it issues no orders in the middle of a volley.
            if (state == UnitState.Idle)
            {
                aiBehavior.UpdateAI(aggressor);
            }

            yield return wait;
        }
    }

    void Update()
    {
        // Polls the AI every frame only in non-coroutine mode, so exactly one of the two paths
        // drives it.
        if (state == UnitState.Idle &&
            !AIBehaviorAbstract.IsEnabledAICoroutine)
        {
            aiBehavior.UpdateAI(aggressor);
        }
        
        hasAggressor = aggressor == null ? false : true;
    }
}
