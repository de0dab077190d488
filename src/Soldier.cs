/*
 * Runs one infantry unit on a grid map. It registers itself with the shared World under a
 * hash-based ID, leaves walking to a mover and aggressor handling to a SoldierBase helper, and
 * fires its bullets in timed volleys. Orders come in through Go. Go looks up what stands in the
 * destination cell, settles target and aggressor, and marks a path as requested. SetPath later
 * stores the path and clears that request. While no path is stored or pending, either a coroutine
 * or Update asks the helper to react to the aggressor. Damage either destroys the unit after a
 * broadcast or makes it answer its attacker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Soldier : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit {
	public int price = 100;		
	public int damage = 10;
	public int health = 100;	
	public float reloadingTime = 3.0f;
	public float speed = 2.0f;
	public float rotationSpeed = 100.0f;
	public int fieldOfViwe = 1;
	[HideInInspector] public World.FractionsEnum fraction = World.FractionsEnum.None;		
	public World.Directions2DEnum direction = World.Directions2DEnum.Down;
	public int fireDistation = 1;
	public int fractionIndex = 1;
	/// <summary>
	/// Start copies these names into every bullet, and SetData only appends to this list, so
	/// friends added after Start never reach the bullets.
	/// </summary>
	public List<string> friends = new List<string>();	
	public Transform tr_trans;			
	public tk2dSprite sprite;
	public bool isTrooper = false;
    [HideInInspector]
	public MoverForSoldier mover;
	public BaseAImono baseAImono;
	public Bullet[] bullets;
	/// <summary>
	/// Cells still to walk. An empty list together with isPathRequested false is the condition that
	/// lets the idle AI checks in Update and UpdateAIEn run.
	/// </summary>
	public List<Point> path = new List<Point>();
	[HideInInspector]
	public UnitState state = UnitState.Idle;
	public AIBehaviorMode aiBehaviorMode = AIBehaviorMode.Empty;
	public IActionObject target;
	public IActionObject aggressor;
	public int aggressorCount;
	private AI ai;
    private SoldierBase soldierBase;
	[HideInInspector]
	public bool isPathRequested;
	[HideInInspector]
	public bool hasAggressor = false;
	[HideInInspector]
	public AIBehaviorAbstract aiBehavior;
	
	private int ID;	
	/// <summary>
	/// Last destination given to Go. It starts off the map at (-10, -10) and is passed through
	/// ClearPrevGo whenever firing stops.
	/// </summary>
	private Vector2 prevGo = new Vector2(-10, -10);

    /// <summary>
    /// World position last given to Fire. FireEn keeps shooting only while the aggressor stands in
    /// the grid cell of this point.
    /// </summary>
    private Vector2 pos;

	public bool selected;

	public Soldier() {
	
	}

	private void Awake() {
		// The hash code is this unit's key in the World's object table and map, so it is taken
		// here, before Start registers the unit.
		ID = GetHashCode();

        if(!tr_trans || !sprite) {
            Debug.LogError("Some objects has null pointer!");
        } 
	}
	
	private void Start () {
		
		// The range is raised before the behavior is built, so a trooper's behavior also receives
		// range 3.
		if (isTrooper)
			fireDistation = 3;
		//Set ai behavior
		aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);
        soldierBase = new SoldierBase(this);
		//add sprite
		sprite.spriteId = soldierBase.SetSprite(sprite, fraction);
        soldierBase.RotateSprite(sprite, direction);
		
		//set to world actors and map
		World.world.SetObject(ID, this);
		// Map cells are indexed row first, with row the negated, truncated y and column the
		// truncated x. For example, position (5.7, -3.2) lands in row 3, column 5.
		World.world.SetObjectIDToMap(ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this);
		
		//set soldier to controllers	
		baseAImono.SetMoveable(this);
		mover.SetControlled(this);
				
		//set bullet data
		for (int i = 0; i < bullets.Length; i++) {
			// Each bullet gets the fraction, damage and friends as they are at this moment;
			// friends is copied to a new array.
			bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());			
		}

        //show fog data
        if (World.world.IsTagContainsPlayerName(GetTag())) {
            // Only units whose tag contains the player name uncover fog, in a radius of
            // fieldOfViwe around their cell.
            World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        }

		//if Artifical Intelligence coroutine
		if (AIBehaviorAbstract.IsEnabledAICoroutine) {
			StartCoroutine("UpdateAIEn");
		}
	}

	public int GetID() {
		return ID;
	}

	/// <summary>
	/// The tag both labels the unit and decides ownership, because the player checks search it for
	/// the player name. For example, a trooper with fractionIndex 2 gives "Trooper " + fraction
	/// string + " 2".
	/// </summary>
	public string GetTag() {
		if(isTrooper)
			return "Trooper " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex;
		else
			return "Soldier " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex;
	}

	public int GetHealth() {
		return health;
	}

    public void SetHealth(int value) {
        health = value;
    }
	
	public int GetFieldOfViwe() {
		return fieldOfViwe;
	}
		
	public Point GetPosition() {
		return new Point(-(int)tr_trans.position.y, (int)tr_trans.position.x);
	}
	
	public Vector2 GetPositionVector2() {
		return (Vector2)tr_trans.position;
	}
	
	public Transform GetTransform() {
		return tr_trans;
	}
	
	public IUnit GetUnit() {
		return this;
	}
	
	public IBuilding GetBuilding() {
		return null;
	}
	
	public IMoveable GetMoveable() {
		return this;
	}
	
	public IFireable GetFireable() {
		return this;
	}

	public IActionObject GetTarget() {
		return target;
	}

	//Chasis data
	public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends) {
		this.fraction = fraction;
		this.fractionIndex = fractionIndex;
		if (friends != null) this.friends.AddRange(friends);
	}
	
	public int GetAggressorCount() {
		return aggressorCount;
	}
	
	public void SetAggressorCount(int count) {
		// Negative counts are clamped to 0.
		this.aggressorCount = (count < 0) ? 0 : count;
	}
	
	public void SetAggressor(IActionObject aggressor) {
		// Sets target and aggressor to the same object. The count is reset only when clearing with
		// null; otherwise it keeps its value.
		target = this.aggressor = aggressor;
		aggressorCount = aggressor == null ? 0 : aggressorCount;
	}

	public void Damage(int damage, IActionObject aggressor) {
		health -= damage;
		this.aggressor = aggressor;
		
		//if damage from fog
		if (damage == Buildings.DAMAGE) {
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			Destroy(gameObject);
		} 		
		//if tileMap destroy
		else if (damage == int.MaxValue) {
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			Destroy(gameObject);
		} else if (health <= 0) {
			
			SoundController.instance.PlaySound(SoundsEnum.Scream);
			
			//send massege
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			//destroy
			Destroy(gameObject);
		} else {
            if (World.world.IsTagContainsPlayerName(GetTag())) {
                //If player unit is going then not move to next point and not change rotate to aggressor
                if (path.Count != 0 || isPathRequested) {                    
					// Clearing the aggressor here also makes hasAggressor false below, so
					// CheckAggressor receives null and the walk goes on.
					this.aggressor = null;
                }else
					target = this.aggressor;
                
            } else {
                target = this.aggressor;
            }
            hasAggressor = this.aggressor == null ? false : true;
			soldierBase.CheckAggressor(this.aggressor);
		}
	}

	public void StopFire() {
		state = UnitState.Idle;
		StopCoroutine("FireEn");
		BulletController.Stop(bullets);
		prevGo = soldierBase.ClearPrevGo(prevGo);
	}
	
	public void Fire(Vector2 position) {
        // Each call updates the aim point, but the coroutine only starts from Idle. Repeated calls
        // while firing just move the aim of the running loop.
        pos = position;
		if(state == UnitState.Idle)
			StartCoroutine("FireEn");
	}

    /// <summary>
    /// Each round fires the bullets in array order. Before every shot it checks that the aggressor
    /// still exists and still stands in the cell of pos. After a full round it waits reloadingTime.
    /// A failed check ends the loop, and the unit returns to Idle through StopFire.
    /// </summary>
    private IEnumerator FireEn() {        
        state = UnitState.Fire;
        bool isStopFire = false;
        while (true) {
            int i = 0;
            for (; i < bullets.Length; i++) {
                //if no target
                if (aggressor == null || !World.world.IsActionObjectExists(aggressor)) { 
                    isStopFire = true;
                    break;
                }
                //target is not on position
                if (aggressor != null && aggressor.GetPosition() != new Point(-(int)pos.y, (int)pos.x)) {
                    isStopFire = true;
                    break;
                }
                //else fire
                if (isTrooper) {
                    SoundController.instance.PlaySound(SoundsEnum.Missile);
                } else {
                    SoundController.instance.PlaySound(SoundsEnum.Rifle);
                }
                bullets[i].Fly(pos);
            }
            if (isStopFire) { //if aggresso is lost
                break;
            } else {//wait reloading
                yield return new WaitForSeconds(reloadingTime);
            }
        }
        if (isStopFire) {
            // An aggressor that merely moved is kept so it can be chased or aimed at again. Only
            // one that no longer exists is cleared, together with its count.
            if (!World.world.IsActionObjectExists(aggressor)) {
                SetAggressor(null);
                SetAggressorCount(0);
            }
            StopFire();
        }
	}
	
	public void Select() {
	
	}
	
	//Stop the unit and start to fire to target
	public bool IsStopAndFire() {
		return soldierBase.IsStopAndFire(target, fireDistation);
	}
	
	public void SetPath(List<Point> list) {
		// New cells are appended after any left in path, and the mover is handed this same list.
		// Clearing isPathRequested lets the idle checks run again once path is empty.
		path.AddRange(list);
		mover.SetPath(path);
		isPathRequested = false;
				
		if (AIPathDrawer.IS_PATH_DEBUG && AIPathDrawer.instance != null) {
			AIPathDrawer.instance.DebugPath(list);
		}
	}

	/// <summary>
	/// Returns at once when the destination is the unit's own cell. For example, a unit at (4.6,
	/// -2.3) is in row 2, column 4, which maps back to (4, -2), so an order to (4, -2) does
	/// nothing.
	/// </summary>
	public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
		//if this point then no go
		if (toPosition == new Vector2(GetPosition().column, -GetPosition().row))
			return;
		
		prevGo = toPosition;

		int id = World.world.GetObjectIDOnMap(-(int)toPosition.y, (int)toPosition.x);
		// Whatever occupies the destination cell becomes the target. An empty cell gives null,
		// which stops any firing.
		target = World.world.GetActionObject(id);

		//if no ActionObject then to idle
		if (target == null) {
			state = UnitState.Idle;    
            StopCoroutine("FireEn");
			BulletController.Stop(bullets);
		}
		
		// A unit in the destination cell turns the order into an attack: that unit becomes the
		// aggressor and isGoToAggressor is forced true.
		if (target != null && target.GetUnit() != null) {
			isGoToAggressor = true;
			aggressor = target;
		}
		
		if (isGoToAggressor && aggressor != null) {			
			target = aggressor;
		}

        if (GetTag().Contains("Harkonnen")) {
            Debug.Log("[Target]: " + target);
        }
		
		//if player then can lose aggressor
		if (World.world.IsTagContainsPlayerName(GetTag()) && !isGoToAggressor) {
			aggressor = null;
		} 
			
		hasAggressor = aggressor == null ? false : true;
		// Stays true until SetPath delivers a path. In between, it keeps the idle AI checks from
		// running.
		isPathRequested = true;

		mover.WaitIdleAndGo(toPosition, target);
	}
	
	
	
	/**
	* Check to have target iether not
	* After move next work is last aggressor if have else , find new target
	*/
	private IEnumerator UpdateAIEn() {
		// One WaitForSeconds object is reused for every pause of UPDATE_AI_TIME.
		WaitForSeconds wait = new WaitForSeconds(AIBehaviorAbstract.UPDATE_AI_TIME);
		while(true) {			
			if (path.Count == 0 && !isPathRequested) {
				soldierBase.CheckAggressor(aggressor);
			}
			yield return wait;
		}
	}
	
	public void Rotate(Vector3 rotateTo, bool isFire) {		
		// The heading is the normalized direction from the unit to rotateTo, passed through
		// MakeVector2OneOne before the mover turns the sprite.
		Vector2 heading = (((Vector2)rotateTo) - (Vector2)tr_trans.position).normalized;
		heading = World.Directions2D.MakeVector2OneOne(heading);
		
		mover.SetTarget(aggressor);
		mover.RotateSpriteAndPlay(heading, false);
		// Shooting aims at the target's cell converted back to world form (column, -row), the same
		// form FireEn compares against.
		if(isFire)
       		Fire(new Vector2(target.GetPosition().column, -target.GetPosition().row));
	}

	public UnitState GetMoverState() {
		return mover.GetState();
	}


	private void Update() {
        // Movement advances every frame, whatever the AI mode.
        mover.UpdateMoving();
				
		hasAggressor = aggressor == null ? false : true;
		//If Artificial Intelligence coroutine is not enabled
		if (path.Count == 0 && !isPathRequested) {
			if (!AIBehaviorAbstract.IsEnabledAICoroutine) {				
				// With the AI coroutine disabled, this check runs every idle frame instead of
				// every UPDATE_AI_TIME.
				soldierBase.CheckAggressor(aggressor);			
			}
		}
	}
}
