/*
 * Runs one unarmed map unit. Start creates its AI behavior and MCVBase helper, registers the unit
 * with World by its hash-code ID and map cell (row = -y, column = x), and links it to its Mover
 * and AI component. Go looks up the object on the destination cell, picks target and aggressor,
 * and asks the mover to travel; SetPath then appends the found route and clears isPathRequested.
 * The unit has no weapon: GetFireable returns null and Fire does nothing. Damage only tracks
 * health and the attacker, and Update advances the mover and hands the unit to a chosen Repair
 * once it stops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MCV : MonoBehaviour, IActionObject, IMoveable , IUnit {
	
	public Transform tr_trans; 
	public tk2dSprite sprite;
	
	public int price = 100;
	
	public World.FractionsEnum fraction;
	
	public int damage;
	public int health = 100;
	
	public World.Directions2DEnum direction;
	
	public float speed = 2f;
	public float rotationSpeed = 100f;
	
	public int fieldOfViwe = 3;
	public int fieldOfViweLeftRight = 2;
	public int fieldOfViweUpDown = 1;
	public int fieldOfViweDiagonal = 1;
	
	public int fireDistation;
	
	public Mover mover;
	
	public int fractionIndex = 1;
	public List<String> friends = new List<string>();
	
	public List<Point> path = new List<Point>();
	
	public BaseAImono baseAImono;
	
	public UnitState state;
	
	public AIBehaviorMode aiBehaviorMode;
	
	public IActionObject target;
	public IActionObject aggressor;
	
	private UnitAbstract mcvBase;
	
	public bool isPathRequested = false;
	
	public bool hasAggressor = false;
	
	public AIBehaviorAbstract aiBehavior;
	
	private Repair repair;
	
	private int ID;
	
	void Awake() {
		
		// The ID is taken in Awake so it exists before Start registers the unit.
		ID = this.GetHashCode();
		
	}
	
	// Use this for initialization
	void Start () {
		
		// fireDistation has no default here, so both distance arguments are 0 unless it is set in
		// the inspector.
		aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);
		
		mcvBase = new MCVBase(this);
		
		sprite.spriteId = mcvBase.SetSprite(sprite, fraction);
		
		mcvBase.Rotate(tr_trans, direction);
		
		World.world.SetObject(ID, this);
		World.world.SetObjectIDToMap( ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this );
		
		baseAImono.SetMoveable(this);
		mover.SetControlled(this);
		
		// Only player-owned units, recognised by their tag, clear the fog around their start cell.
		if(World.world.IsTagContainsPlayerName(GetTag())) {
		
			World.world.DeleteFogArea( GetPosition(), fieldOfViwe );
		
		}
		
	}
	
	public int GetID() {
	
		return ID;
	
	}
	
	public string GetTag() {
		
		return "MCV " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex;
		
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
        
		// Row is the negated y and column is x, so a transform at (4, -7) gives row 7, column 4.
		return new Point(-(int)tr_trans.position.y, (int)tr_trans.position.x ); 
		
    }
	
	public Vector2 GetPositionVector2() {
	
		return tr_trans.position;
	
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
	
		return null;
	
	}
	
	public IActionObject GetTarget() {
	
		return target;
	
	}
	
	public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends) {
	
		this.fraction = fraction;
		this.fractionIndex = fractionIndex;
		if (friends != null) this.friends.AddRange(friends);
	
	}
	
	public void Damage(int damage, IActionObject aggressor) {
		
		this.health -= damage;
		
		this.aggressor = aggressor;
		
		// Buildings.DAMAGE and Int32.MaxValue destroy the unit without the explosion effects that
		// a normal lethal hit plays.
		if(damage == Buildings.DAMAGE) { 
			
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			
			Destroy(this.gameObject);
			return;
		
		}
		
		if(damage == Int32.MaxValue) { 
			
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			
			Destroy(this.gameObject);
			return;
		
		}
		
		if(this.health <= 0) { 
		
			SoundController.instance.PlaySound(SoundsEnum.Explosion2);
			AnimationPool.instance.ShowAnimation(Animations.ExplodeUnit, tr_trans.position);
		
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			
			Destroy(this.gameObject);
			return;
		
		}
		
		// A player unit on the move keeps going and forgets the attacker; otherwise the attacker
		// becomes its target. No aggressor check follows here.
		if(World.world.IsTagContainsPlayerName(GetTag()) && (path.Count != 0 || isPathRequested)) {
			
			this.aggressor = null;
		
		} else {
		
			this.target = this.aggressor;
		
		}
		
		hasAggressor = this.aggressor != null;
	
	}
	
	public void Fire(Vector2 position) {
	
		
	}
	
	public void Select() {
		
	}
	
	public bool IsStopAndFire() {
		
		return mcvBase.IsStopAndFire(target, fireDistation);
		  
	}
	
	public void SetPath(List<Point> list) {
		
		// Appends to the stored path rather than replacing it, and ends the request started by Go.
		this.path.AddRange(list);
		this.mover.SetPath(path);
		isPathRequested = false;
		
		if((AIPathDrawer.IS_PATH_DEBUG) && (AIPathDrawer.instance != null)) {

			AIPathDrawer.instance.DebugPath(list);

		}
		
	}
	
	public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
		
		// Orders to the unit's own cell, rebuilt as (column, -row), are ignored.
		if(toPosition == new Vector2( GetPosition().column, -GetPosition().row )) {
		
			return;
		
		}
		
		int id = World.world.GetObjectIDOnMap( -(int)toPosition.y, (int)toPosition.x );
		target = World.world.GetActionObject( id );
		
		// Only a Repair owned by the player is remembered for the handoff in Update.
		repair = null;
		if((target as Repair != null) && (World.world.IsTagContainsPlayerName(target.GetTag()))) {
			
			repair = target as Repair;
		
		}
		
		// Choosing a cell that holds a unit makes that unit both aggressor and target.
		if(target != null && target.GetUnit() != null) {
		
			isGoToAggressor = true;
			
			this.aggressor = target;
		
		}
		
		if(isGoToAggressor && this.aggressor != null) {
		
			target = this.aggressor;
		
		}
		
		if(GetTag().Contains("Harkonnen")) Debug.Log("[Target]: " + target);
		
		// A player move that is not toward an aggressor clears the aggressor.
		if(World.world.IsTagContainsPlayerName(GetTag()) && !isGoToAggressor) {
		
			this.aggressor = null;
		
		}
		
		hasAggressor = this.aggressor != null;
		// Stays true until SetPath delivers a route, which holds back the repair handoff in
		// Update.
		isPathRequested = true;
		
		mover.WaitIdleAndGo(toPosition, target);
		
	}
		
	
	
	public void Rotate(Vector3 rotateTo, bool isFire) {
	
		Vector2 toPos = ((Vector2)rotateTo - (Vector2)tr_trans.position).normalized;
		toPos = World.Directions2D.MakeVector2OneOne(toPos);
		
		mover.SetTarget(aggressor);
		mover.RotateTo(toPos, isFire);
	
	}
	
	public UnitState GetMoverState() {
	
		  return mover.GetState();  
	
	}
	
	void Update() {
		
		mover.UpdateMoving();
		
		hasAggressor = this.aggressor != null;
		
		// The repair handoff happens once, after the route is used up and no new one is pending.
		if(path.Count == 0 && !isPathRequested) {

			if(repair != null) {
				
				repair.TakeUnit(this);
				repair = null;
			
			}
		
		}
		
	}
	
	
	
}
