/*
 * Runs one tank on the grid map with separate chassis and tower sprites. It registers in World
 * under a hash-based ID, moves through MoverForTank, checks aggressors through a TankBase helper,
 * and fires cannon bullets in volleys separated by reloadingTime. Go settles target and aggressor
 * from the destination cell and requests a path, and SetPath stores it. While no path is stored or
 * pending, aggressors are checked and any chosen player Repair receives the tank. Rotate turns
 * only the tower toward a point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tank : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit {
	public int price = 100;		
	public int damage = 10;
	public int health = 100;
	public float reloadingTime = 5.0f;
	public float speed = 2.0f;
	public float rotationSpeed = 100.0f;
	public int fieldOfViwe = 3;
	public int fieldOfViweLeftRight = 3;
	public int fieldOfViweUpDown = 2;
	public int fieldOfViweDiagonal = 1;
	public int fireDistation = 4;
	public int fractionIndex = 1;
	[HideInInspector] public World.FractionsEnum fraction = World.FractionsEnum.None;
	public World.Directions2DEnum direction = World.Directions2DEnum.Down;
	public List<string> friends = new List<string>();	
	public Transform tr_trans;			
	/// <summary>
	/// Both sprites are coloured for the fraction together in Start.
	/// </summary>
	public tk2dSprite spriteChasis;
	public tk2dSprite spriteTower;
	public MoverForTank mover;
	public BaseAImono baseAImono;
	public Bullet[] bullets;
	public List<Point> path = new List<Point>();
	[HideInInspector]
	public UnitState state = UnitState.Idle;
	public AIBehaviorMode aiBehaviorMode = AIBehaviorMode.Empty;
	public IActionObject target;
	public IActionObject aggressor;
	public int aggressorCount;
    /// <summary>
    /// Built as TankBase in Start. It owns sprite setup, facing, aggressor checks, firing range and
    /// prevGo clearing.
    /// </summary>
    private UnitAbstract tankBase;
	[HideInInspector]
	public bool isPathRequested;
	[HideInInspector]
	public bool hasAggressor = false;
	[HideInInspector]
	public AIBehaviorAbstract aiBehavior;
	/// <summary>
	/// Player-owned Repair chosen by the last Go order. It is consumed once by Update when the tank
	/// is idle.
	/// </summary>
	private Repair repair;
	
	private int ID;
	private Vector2 prevGo = new Vector2(-10, -10);
    private Vector2 pos;
	
	public Tank() {
	
	}

	private void Awake() {
		// Taken before Start, which uses it as the World key.
		ID = GetHashCode();
	} 
	
	private void Start () {
		//Set ai behavior
		aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);
        tankBase = new TankBase(this);
		//add sprite
		tankBase.SetSprites(new tk2dSprite[] { spriteChasis, spriteTower }, fraction);
        tankBase.Rotate(tr_trans, direction);
		
		//set to world actors and map
		World.world.SetObject(ID, this);
		// Row is the negated, truncated y and column the truncated x. For example, (0.4, -9.9)
		// gives row 9, column 0.
		World.world.SetObjectIDToMap(ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this);
		
		//set soldier to controllers	
		baseAImono.SetMoveable(this);
		mover.SetControlled(this);
				
		//set bullet data
		for (int i = 0; i < bullets.Length; i++) {
			// Each bullet gets current fraction, damage and a copy of friends. Friends added later
			// are not passed on by this loop.
			bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());			
		}

        //show fog data
        if (World.world.IsTagContainsPlayerName(GetTag())) {
			// Fog is removed only for tanks whose tag contains the player name.
			World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
		}
		
		if (AIBehaviorAbstract.IsEnabledAICoroutine) {
			StartCoroutine("UpdateAIEn");
		}
	}

	public int GetID() {
		return ID;
	}

	public string GetTag() {
		// Ownership checks search this string for the player name.
		return "Tank " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex;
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
		// Keeps the count non-negative.
		this.aggressorCount = (count < 0) ? 0 : count;
	}
	
	public void SetAggressor(IActionObject aggressor) {
		// Sets target and aggressor together. The count drops to 0 only when clearing.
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
			
			// Normal death adds the explosion sound and unit explosion animation.
			SoundController.instance.PlaySound(SoundsEnum.Explosion2);
						
			AnimationPool.instance.ShowAnimation(Animations.ExplodeUnit, tr_trans.position);

			//send massege
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			//destroy
			Destroy(gameObject);
		} else {
            if (World.world.IsTagContainsPlayerName(GetTag())) {
                //If player unit is going then not move to next point and not change rotate to aggressor
                if (path.Count != 0 || isPathRequested) {                    
					// A moving player tank ignores the attacker, leaving hasAggressor false and
					// its path untouched.
					this.aggressor = null;
                }else
					target = this.aggressor;
                
            } else {
                target = this.aggressor;
            }
            hasAggressor = this.aggressor == null ? false : true;
			tankBase.CheckAggressor(this.aggressor);
		}
	}

	public void StopFire() {
		state = UnitState.Idle;
		StopCoroutine("FireEn");
		BulletController.Stop(bullets);
		prevGo = tankBase.ClearPrevGo(prevGo);
	}
	
	public void Fire(Vector2 position) {
        // Only an Idle tank starts the loop. Later calls just move the aim point.
        pos = position;
		if(state == UnitState.Idle)
			StartCoroutine("FireEn");
	}

    /// <summary>
    /// Fires each bullet per round after checking that the aggressor exists and stays in the cell
    /// of pos, then waits reloadingTime. On failure it clears a vanished aggressor and returns to
    /// Idle through StopFire.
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
                SoundController.instance.PlaySound(SoundsEnum.Cannon);
                bullets[i].Fly(pos);
            }
            if (isStopFire) { //if aggresso is lost
                break;
            } else {//wait reloading
                yield return new WaitForSeconds(reloadingTime);
            }
        }
        if (isStopFire) {
                // Only an aggressor that no longer exists is forgotten. One that merely moved is
                // kept.
                if(!World.world.IsActionObjectExists(aggressor)) {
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
		return tankBase.IsStopAndFire(target, fireDistation);
	}
	
	public void SetPath(List<Point> list) {
		// Appends to the existing path, hands the mover this same list, and ends the pending
		// request.
		path.AddRange(list);
		mover.SetPath(path);
		isPathRequested = false;
				
		if (AIPathDrawer.IS_PATH_DEBUG && AIPathDrawer.instance != null) {
			AIPathDrawer.instance.DebugPath(list);
		}
	}

	/// <summary>
	/// Ignores orders to the tank's own cell. For example, at (3.5, -4.1) the tank is in row 4,
	/// column 3, which maps back to (3, -4).
	/// </summary>
	public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
		//if this point then no go
		if (toPosition == new Vector2(GetPosition().column, -GetPosition().row))
			return;
		
		prevGo = toPosition;

		int id = World.world.GetObjectIDOnMap(-(int)toPosition.y, (int)toPosition.x);
		target = World.world.GetActionObject(id);

		repair = null;
		// Cleared on every order, so a later order cancels a pending repair. Only a Repair tagged
		// with the player name is kept.
		if (target as Repair != null && World.world.IsTagContainsPlayerName(target.GetTag()))
			repair = target as Repair;

		//if no ActionObject then to idle
		if (target == null) {
			state = UnitState.Idle;    
            StopCoroutine("FireEn");
			BulletController.Stop(bullets);
		}
		
		// A unit in the destination cell becomes the aggressor, and the order becomes a chase.
		if (target != null && target.GetUnit() != null) {
			isGoToAggressor = true;
			aggressor = target;
		}
		
		if (isGoToAggressor && aggressor != null) {			
			target = aggressor;
		}
						
		//if player then can lose aggressor
		if (World.world.IsTagContainsPlayerName(GetTag()) && !isGoToAggressor) {
			aggressor = null;
		} 
			
		hasAggressor = aggressor == null ? false : true;
		// Until SetPath runs, this keeps the idle checks from firing.
		isPathRequested = true;

		mover.WaitIdleAndGo(toPosition, target);
	}
	
	
	
	/**
	* Check to have target iether not,
	* After move next work is checking last aggressor if have else , find new target
	* and wait again this little time 
	*/
	private IEnumerator UpdateAIEn() {
		// Reused for every UPDATE_AI_TIME pause.
		WaitForSeconds wait = new WaitForSeconds(AIBehaviorAbstract.UPDATE_AI_TIME);
		while(true) {
			if (path.Count == 0 && !isPathRequested) {
				tankBase.CheckAggressor(aggressor);
			}
			yield return wait;
		}
	}
	
	//Rotate Chasis and Tower independed from each other
	public void Rotate(Vector3 rotateTo, bool isFire) {		
		Vector2 heading = (((Vector2)rotateTo) - (Vector2)tr_trans.position).normalized;
		// The direction to rotateTo is normalized and then snapped by MakeVector2OneOne.
		heading = World.Directions2D.MakeVector2OneOne(heading);
		
		mover.SetTarget(aggressor);
		// Only the tower is turned toward the heading, and the fire flag is passed on with it.
		mover.RotateTower(heading, isFire);
	}

	public UnitState GetMoverState() {
		return mover.GetState();
	}
	
	private void Update() {
		
		// Moving is advanced every frame before the checks below.
		mover.UpdateMoving();
		
		hasAggressor = aggressor == null ? false : true;
		//If Artificial Intelligence coroutine is not enabled
		if (path.Count == 0 && !isPathRequested) {
			if (!AIBehaviorAbstract.IsEnabledAICoroutine) {
				tankBase.CheckAggressor(aggressor);			
			}
			//go to refinery or another repair station
			if (repair != null) {
				// Runs once the path is empty and no path is pending. Clearing the field makes the
				// handover happen once per order.
				repair.TakeUnit(this);
				repair = null;
			}
		}
	}
}
