/*
 * Runs one sonic tank on the grid map. Its lifecycle matches the other units: it registers in
 * World under a hash-based ID, walks through a Mover, checks aggressors through a SonicTankBase
 * helper, and fires bullets in volleys separated by reloadingTime. Go settles target and aggressor
 * from the destination cell and requests a path, and SetPath stores it. If the destination holds a
 * player-owned Repair, Update hands the tank to it once no path is stored or pending. Turning and
 * aimed shooting after Rotate are handed to the mover.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SonicTank : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit {
	public int price = 100;		
	public int damage = 10;
	public int health = 100;
	public float reloadingTime = 5.5f;
	public float speed = 2.0f;
	public float rotationSpeed = 100.0f;
	public int fieldOfViwe = 3;
	public int fieldOfViweLeftRight = 4;
	public int fieldOfViweUpDown = 4;
	public int fieldOfViweDiagonal = 3;
	public int fireDistation = 7;
	public int fractionIndex = 1;
	[HideInInspector] public World.FractionsEnum fraction = World.FractionsEnum.None;
	public World.Directions2DEnum direction = World.Directions2DEnum.Down;
	public List<string> friends = new List<string>();	
	public Transform tr_trans;			
	public tk2dSprite sprite;	
	public Mover mover;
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
    /// Declared as UnitAbstract but built as SonicTankBase in Start. Sprite choice, facing,
    /// aggressor checks, firing range and prevGo clearing all go through it.
    /// </summary>
    private UnitAbstract sonicTankBase;
	[HideInInspector]
	public bool isPathRequested;
	[HideInInspector]
	public bool hasAggressor = false;
	[HideInInspector]
	public AIBehaviorAbstract aiBehavior;
	/// <summary>
	/// Player-owned Repair picked by the last Go order. Update passes the tank to it once idle and
	/// then clears it, so the handover happens once per order.
	/// </summary>
	private Repair repair;
	
	private int ID;	
	private Vector2 prevGo = new Vector2(-10, -10);

    private Vector2 pos;

	public SonicTank() {
	
	}

	private void Awake() {
		// The hash code is the key for World's object table and map, and Start relies on it being
		// set already.
		ID = GetHashCode();
	} 
	
	private void Start () {
		//Set ai behavior
		aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);
        sonicTankBase = new SonicTankBase(this);
		//add sprite
		sprite.spriteId = sonicTankBase.SetSprite(sprite, fraction);
        // Turns the whole transform to the starting direction.
        sonicTankBase.Rotate(tr_trans, direction);
		
		//set to world actors and map
		World.world.SetObject(ID, this);
		// Row is the negated, truncated y and column the truncated x. For example, (2.9, -7.5)
		// goes to row 7, column 2.
		World.world.SetObjectIDToMap(ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this);
		
		//set soldier to controllers	
		baseAImono.SetMoveable(this);
		mover.SetControlled(this);
				
		//set bullet data
		for (int i = 0; i < bullets.Length; i++) {
			// Each bullet receives the current fraction, damage and a copied array of friends.
			bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());			
		}

        //show fog data
        if (World.world.IsTagContainsPlayerName(GetTag())) {
			// Only player-owned tanks uncover fog around their cell, with radius fieldOfViwe.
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
		// The player checks look for the player name inside this string, so it also decides
		// ownership.
		return "SonicTank " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex;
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
		// Negative counts are stored as 0.
		this.aggressorCount = (count < 0) ? 0 : count;
	}
	
	public void SetAggressor(IActionObject aggressor) {
		// Target and aggressor become the same object. The count is reset only when clearing with
		// null.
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
			
			// A tank killed by normal damage plays the explosion sound and animation at its
			// position before the broadcast.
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
					// A player tank that is moving or waiting for a path forgets the attacker, so
					// hasAggressor turns false and its route is kept.
					this.aggressor = null;
                }else
					target = this.aggressor;
                
            } else {
                target = this.aggressor;
            }
            hasAggressor = this.aggressor == null ? false : true;
			sonicTankBase.CheckAggressor(this.aggressor);
		}
	}

	public void StopFire() {
		state = UnitState.Idle;
		StopCoroutine("FireEn");
		BulletController.Stop(bullets);
		prevGo = sonicTankBase.ClearPrevGo(prevGo);
	}
	
	public void Fire(Vector2 position) {
        // The aim point changes on each call, but only an Idle tank starts a new volley loop.
        pos = position;
		if(state == UnitState.Idle)
			StartCoroutine("FireEn");
	}

    /// <summary>
    /// Shoots every bullet in order per round, checking before each shot that the aggressor exists
    /// and is still in the cell of pos. After a full round it waits reloadingTime. A failed check
    /// breaks out, drops a vanished aggressor and resets through StopFire.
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
                if (aggressor != null && (aggressor.GetPosition() != new Point(-(int)pos.y, (int)pos.x))) {
                    isStopFire = true;
                    break;
                }
                //else fire
                SoundController.instance.PlaySound(SoundsEnum.SonicBlast);
               
                bullets[i].Fly(pos);
            }
            if (isStopFire) { //if aggresso is lost
                break;
            } else {//wait reloading
                yield return new WaitForSeconds(reloadingTime);
            }
        }
        if (isStopFire) {
            // A moved aggressor is kept. Only one missing from World is cleared along with its
            // count.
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
		return sonicTankBase.IsStopAndFire(target, fireDistation);
	}
	
	public void SetPath(List<Point> list) {
		// Cells are appended to what remains in path, and the mover gets the same list. The
		// pending-request flag is cleared here.
		path.AddRange(list);
		mover.SetPath(path);
		isPathRequested = false;
				
		if (AIPathDrawer.IS_PATH_DEBUG && AIPathDrawer.instance != null) {
			AIPathDrawer.instance.DebugPath(list);
		}
	}

	/// <summary>
	/// Ignores orders to the tank's own cell. For example, a tank at (6.2, -1.8) is in row 1,
	/// column 6, which compares equal to (6, -1).
	/// </summary>
	public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
		//if this point then no go
		if (toPosition == new Vector2(GetPosition().column, -GetPosition().row))
			return;
		
		prevGo = toPosition;

		int id = World.world.GetObjectIDOnMap(-(int)toPosition.y, (int)toPosition.x);
		target = World.world.GetActionObject(id);

		repair = null;
		// The field is cleared first, so any new order cancels an earlier repair trip. Only a
		// Repair whose tag holds the player name is remembered.
		if (target as Repair != null && World.world.IsTagContainsPlayerName(target.GetTag()))
			repair = target as Repair;

		//if no ActionObject then to idle
		if (target == null) {
			state = UnitState.Idle;    
            StopCoroutine("FireEn");
			BulletController.Stop(bullets);
		}
		
		// Sending the tank onto a cell with a unit makes that unit the aggressor and forces chase
		// mode.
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
		// Blocks the idle checks in Update and UpdateAIEn until SetPath arrives.
		isPathRequested = true;

		mover.WaitIdleAndGo(toPosition, target);
	}
	
	
	
	/**
	* Check to have target iether not
	* After move next work is last aggressor if have else , find new target
	*/
	private IEnumerator UpdateAIEn() {
		// The same WaitForSeconds instance serves every pause.
		WaitForSeconds wait = new WaitForSeconds(AIBehaviorAbstract.UPDATE_AI_TIME);
		while(true) {			
			if (path.Count == 0 && !isPathRequested) {
				sonicTankBase.CheckAggressor(aggressor);
			}
			yield return wait;
		}
	}
	
	public void Rotate(Vector3 rotateTo, bool isFire) {		
		Vector2 heading = (((Vector2)rotateTo) - (Vector2)tr_trans.position).normalized;
		heading = World.Directions2D.MakeVector2OneOne(heading);
		
		mover.SetTarget(aggressor);		
		// Unlike Soldier, this passes the fire flag on to the mover together with the snapped
		// heading instead of calling Fire itself.
		mover.RotateTo(heading, isFire);	
	}

	public UnitState GetMoverState() {
		return mover.GetState();
	}
	
	private void Update() {
		
		// Movement is advanced every frame before any AI check.
		mover.UpdateMoving();
		
		hasAggressor = aggressor == null ? false : true;
		//If Artificial Intelligence coroutine is not enabled
		if (path.Count == 0 && !isPathRequested) {
			if (!AIBehaviorAbstract.IsEnabledAICoroutine) {
				sonicTankBase.CheckAggressor(aggressor);			
			}
			//go to refinery or another repair station
			if (repair != null) {
				// Reached only with an empty path and no pending request, so the trip has ended.
				// The reference is then dropped, so TakeUnit runs once.
				repair.TakeUnit(this);
				repair = null;
			}
		}
	}
}
