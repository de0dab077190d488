/*
 * Runs the worm, a unit that moves under MoverForWorm and kills by eating rather than shooting.
 * Start registers it with World by ID and starts FindUnitsEn, which passes the world's player-unit
 * list to WormBase every second. While no path exists or is pending, Update lets WormBase steer
 * the worm, and Go and SetPath set and clear isPathRequested. Fire plays the eat animation and
 * deals DAMAGE to the target, then clears the path and the aggressor count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Worm : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit 
{
    /// <summary>
    /// int.MaxValue makes Thopter, Trike and Worm remove themselves immediately in Damage, skipping
    /// the health check and the explosion effects.
    /// </summary>
    public const int DAMAGE = int.MaxValue;

    public Transform tr_trans;
    public tk2dSpriteAnimator animation;
    /// <summary>
    /// Radius in cells used by IsStopAndFire, measured as the larger of the row and column
    /// differences.
    /// </summary>
    public int fireDistation;
    public World.FractionsEnum fraction;
    public MoverForWorm mover;
    public BaseAImono baseAImono;

    public AIBehaviorMode aiBehaviorMode;
    public IActionObject target;
    public IActionObject aggressor;
    public int aggressorCount;

    public int price = 100;

    public int damage = 10;
    public int health = 100;
    public int fieldOfViwe = 3;
    public int searchDistation = 10;
    public int fractionIndex = 1;
    public List<string> friends = new List<string>();

    //Path finding
    public List<Point> path = new List<Point>();
    private Vector2 prevGo = new Vector2(-10, -10);

    private WormBase wormBase;
    public AIBehaviorAbstract aiBehavior;

    public bool isPathRequested = false;

    private int ID;

    void Awake()
    {
        ID = this.GetHashCode();
    }

    void Start()
    {
        aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);

        wormBase = new WormBase(this);

        // The worm is registered by ID only; Start does not place it on the map grid.
        World.world.SetObject(ID, this);

        baseAImono.SetMoveable(this);

        mover.SetControlled(this);

        StartCoroutine("FindUnitsEn");
    }

    public int GetID()
    {
        return ID;
    }

    public string GetTag()
    {
        return "Worm " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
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
        return new Point(-(int)tr_trans.position.y, (int)tr_trans.position.x);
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

    public void SetAggressor(IActionObject aggressor)
    {
		target = this.aggressor = aggressor;
        aggressorCount = (aggressor == null) ? 0 : aggressorCount;
    }
   
    /// <summary>
    /// The attacker is not stored in aggressor here. It only goes to WormBase.CheckAggressor, and
    /// only when the worm survives the hit.
    /// </summary>
    public void Damage(int damage, IActionObject aggressor)
    {
        health -= damage;

        if (damage == Buildings.DAMAGE)
        {
            Messenger.Broadcast("On IAction Object Destroyed", (IActionObject)this);
            Destroy(gameObject);
            return;
        }
        else if (damage == int.MaxValue)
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

        // try attack your aggressor
        wormBase.CheckAggressor(aggressor);
    }

    // hide Wait Eat Clip
    private void WormEatCompletedDelegate(tk2dSpriteAnimator animation, tk2dSpriteAnimationClip clip) 
    {
        // hide worm by set worm sprite
        animation.Sprite.spriteId = animation.Sprite.Collection.GetSpriteIdByName("Worm");
    }

    public void StopFire()
    {
        prevGo = wormBase.ClearPrevGo(prevGo);
    }

    /// <summary>
    /// Hits target, which is the object Go found on the destination cell. Afterwards prevGo,
    /// aggressorCount and path are reset, so with no path request pending Update hands control back
    /// to WormBase.
    /// </summary>
    public void Fire(Vector2 position) 
    {
        SoundController.instance.PlaySound(SoundsEnum.WormEats);
        // The callback is assigned before Play, so it switches the sprite back to the plain worm
        // image when the clip ends.
        animation.AnimationCompleted = WormEatCompletedDelegate;
        animation.Play("Worm Eat");

        if (target != null)
        {
            target.Damage(DAMAGE, this);
        }

        StopFire();

        SetAggressorCount( 0 );

        path.Clear();
    }
 
    public void Select()
    {
    }

    /// <summary>
    /// Takes target from the object on the destination cell but, unlike Thopter and Trike, leaves
    /// aggressor untouched and passes no target to the mover.
    /// </summary>
    public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false)
    {
        // if the unit tries to go to current position
        if (toPosition == new Vector2(GetPosition().column, -GetPosition().row))
        {
            return;
        }

        int id = World.world.GetObjectIDOnMap(-(int)toPosition.y, (int)toPosition.x);
        target = World.world.GetActionObject(id);

        isPathRequested = true;

        mover.WaitIdleAndGo(toPosition);
    }

    public void Rotate(Vector3 rotateTo, bool isFire) 
    {
        Debug.LogWarning("Worm can't rotating");
    }

    public UnitState GetMoverState() 
    {
        return mover.GetState();
    }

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

    /// <summary>
    /// Uses the larger of the column and row gaps. At column 2, row 2 against an enemy at column 5,
    /// row 4, the distance is max(3, 2) = 3, so with fireDistation 3 it returns true. A target no
    /// longer in World gives false.
    /// </summary>
    public bool IsStopAndFire()
    {
        if ( !World.world.IsActionObjectExists( target ) )
        {
            return false;
        }

        // calc distance to enemy(stop and fire, or go to new)

        int xe = target.GetPosition().column;
        int ye = target.GetPosition().row;

        int xm = (int)tr_trans.position.x;
        int ym = (int)-tr_trans.position.y;

        int dist = Mathf.Max(Mathf.Abs(xm - xe), Mathf.Abs(ym - ye));

        return (dist <= fireDistation) ? true : false;
    }

    private IEnumerator FindUnitsEn ()
    {
		while ( true )
		{
			// The wait comes first, so the first search happens one second after Start.
			yield return new WaitForSeconds ( 1f );
	        List<IActionObject> units = World.world.GetPlayerUnitsForWorm ( string.Empty, false );
	        wormBase.UpdateData ( units );
		}
    }

    void Update()
    {
        mover.UpdateMoving();

        // WormBase drives movement only while the worm has no path and none requested, so it
        // cannot override a route in progress.
        if (path.Count == 0 && !isPathRequested)
        {
            wormBase.UpdateMoving();
        }
    }
}
