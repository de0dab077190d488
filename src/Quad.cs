/*
 * Runs one short-range machine-gun unit on the tile map. Start builds its AI behavior and QuadBase
 * helper, registers the unit with World under a hash-code ID and its map cell, and configures its
 * Mover, AI component and bullets. Go turns the object on the destination cell into a target,
 * aggressor or Repair and asks the mover to travel, and SetPath receives the route and clears
 * isPathRequested. Fire starts the FireEn coroutine, which fires the bullets at one cell until the
 * aggressor leaves or disappears, and then StopFire resets the unit to Idle. While the unit has no
 * route, Damage, Update and the optional UpdateAIEn loop pass the aggressor to QuadBase.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Quad : MonoBehaviour, IActionObject, IFireable, IMoveable , IUnit {
	
	public Transform tr_trans; 
	public tk2dSprite sprite;
	
	public int price = 100;
	
	public World.FractionsEnum fraction;
	
	public int damage = 10;
	public int health = 100;
	public float reloadingTime = 3.5f;
	
	public World.Directions2DEnum direction;
	
	public float speed = 2f;
	public float rotationSpeed = 100f;
	
	public int fieldOfViwe = 3;
	public int fieldOfViweLeftRight = 2;
	public int fieldOfViweUpDown = 1;
	public int fieldOfViweDiagonal = 1;
	
	public int fireDistation = 3;
	
	public Mover mover;
	
	public int fractionIndex = 1;
	public List<String> friends = new List<string>();
	
	public List<Point> path = new List<Point>();
	
	public BaseAImono baseAImono;
	
	public Bullet[] bullets;
	
	public UnitState state;
	
	public AIBehaviorMode aiBehaviorMode;
	
	public IActionObject target;
	public IActionObject aggressor;
	
	public int aggressorCount = 0;
	
	private UnitAbstract quadBase;
	
	/// <summary>
	/// Last Go destination, starting at the lowest float values; StopFire replaces it with the
	/// result of QuadBase.ClearPrevGo.
	/// </summary>
	private Vector2 prevGo = new Vector2(Single.MinValue, Single.MinValue);
	
	public bool isPathRequested = false;
	
	public bool hasAggressor = false;
	
	public AIBehaviorAbstract aiBehavior;
	
	private Repair repair;
	
	private int ID;
	
	void Awake() {
		
		// The ID is taken in Awake so it exists before Start registers the unit with World.
		ID = this.GetHashCode();
		
	}
	
	// Use this for initialization
	void Start () {
		
		// Both distance arguments are the fire distance, 3 by default.
		aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);
		
		quadBase = new QuadBase(this);
		
		sprite.spriteId = quadBase.SetSprite(sprite, fraction);
		
		quadBase.Rotate(tr_trans, direction);
		
		World.world.SetObject(ID, this);
		// The map cell is (row = -y, column = x), the same mapping GetPosition uses.
		World.world.SetObjectIDToMap( ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this );
		
		baseAImono.SetMoveable(this);
		mover.SetControlled(this);
		
		// Every bullet gets the fraction, index, damage, this unit as owner and a copy of the
		// friends list made by ToArray.
		for(int s = 0; s < bullets.Length; s++) {
		
			bullets[s].SetData(fraction, fractionIndex, damage, this, friends.ToArray());
		
		}
		
		if(World.world.IsTagContainsPlayerName(GetTag())) {
		
			World.world.DeleteFogArea( GetPosition(), fieldOfViwe );
		
		}
		
		if(AIBehaviorAbstract.IsEnabledAICoroutine) {
		
			StartCoroutine("UpdateAIEn");
		
		}
		
	}
	
	public int GetID() {
	
		return ID;
	
	}
	
	public string GetTag() {
		
		return "Quad " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex;
		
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
	
		return this;
	
	}
	
	public IActionObject GetTarget() {
	
		return target;
	
	}
	
	public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends) {
	
		this.fraction = fraction;
		this.fractionIndex = fractionIndex;
		if (friends != null) this.friends.AddRange(friends);
		
		// Here the bullets receive the friends array passed in rather than the accumulated list,
		// and a null array is passed on as it is.
		for(int s = 0; s < bullets.Length; s++) {
		
			bullets[s].SetData(fraction, fractionIndex, damage, this, friends);
		
		}
	
	}
	
	public int GetAggressorCount() {
	
		return aggressorCount;
	
	}
	
	public void SetAggressorCount(int count) {
	
		// Negative counts are clamped to zero.
		aggressorCount = count < 0 ? 0 : count;
	
	}
	
	public void SetAggressor(IActionObject aggressor) {
	
		// Sets target and aggressor together; clearing with null also resets the aggressor count.
		this.target = this.aggressor = aggressor;
		aggressorCount = aggressor == null ? 0 : aggressorCount;
	
	}
	
	public void Damage(int damage, IActionObject aggressor) {
		
		this.health -= damage;
		
		this.aggressor = aggressor;
		
		// Buildings.DAMAGE and Int32.MaxValue destroy the unit at once, skipping the explosion
		// sound and animation of a normal lethal hit.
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
		
		// A player unit that is moving or waiting for a route drops the attacker; otherwise the
		// attacker becomes the target.
		if(World.world.IsTagContainsPlayerName(GetTag()) && (path.Count != 0 || isPathRequested)) {
			
			this.aggressor = null;
		
		} else {
		
			this.target = this.aggressor;
		
		}
		
		hasAggressor = this.aggressor != null;
		
		// Runs after hasAggressor is updated, so QuadBase sees the aggressor left by the rule
		// above, which may be null.
		quadBase.CheckAggressor(this.aggressor);
	
	}
	
	public void StopFire() {
	
		state = UnitState.Idle;
	
		StopCoroutine("FireEn");
		
		BulletController.Stop(bullets);
		
		prevGo = quadBase.ClearPrevGo(prevGo);
	
	}
	
	private Vector2 pos;
	
	public void Fire(Vector2 position) {
		
		pos = position;
		
		// Only an idle unit starts FireEn. While it is firing, a new call only moves the aim
		// point, and the loop then stops at its next shot unless the aggressor stands on that
		// cell.
		if(state == UnitState.Idle) {
			
			StartCoroutine("FireEn");
		
		}
	
	}
	
	private IEnumerator FireEn() {
		
		state = UnitState.Fire;
		
		bool isStopFire = false;
		
		while(true) {
		
			// Bullets fire 0.5 s apart and then the unit reloads; with two bullets a cycle lasts
			// 0.5 + 0.5 + 3.5 = 4.5 s.
			for(int s = 0; s < bullets.Length; s++) {
				
				// Firing stops once the aggressor no longer exists or has left the aimed cell,
				// converted back with row = -y and column = x.
				if((aggressor == null) || (World.world.IsActionObjectExists(aggressor) == false)) { isStopFire = true; break; }
				if((aggressor != null) && (aggressor.GetPosition() != new Point(-(int)pos.y, (int)pos.x))) { isStopFire = true; break; }
				
				SoundController.instance.PlaySound(SoundsEnum.Machinegun);
				
				bullets[s].Fly(pos);
				
				yield return new WaitForSeconds(0.5f);
			
			}
			
			if(isStopFire) { break; }
			
			yield return new WaitForSeconds(reloadingTime);
		
		}
		
		if(isStopFire) {
		
			// Only a vanished aggressor is forgotten; one that merely moved stays recorded.
			if(World.world.IsActionObjectExists(aggressor) == false) {
			
				this.SetAggressor(null);
				this.SetAggressorCount(0);
			
			}
			
			this.StopFire();
		
		}
	
	}
	
	public void Select() {
		
	}
	
	public bool IsStopAndFire() {
		
		return quadBase.IsStopAndFire(target, fireDistation);
		  
	}
	
	public void SetPath(List<Point> list) {
		
		// The route is appended to the stored path, and its arrival ends the request set by Go.
		this.path.AddRange(list);
		this.mover.SetPath(path);
		isPathRequested = false;
		
		if((AIPathDrawer.IS_PATH_DEBUG) && (AIPathDrawer.instance != null)) {

			AIPathDrawer.instance.DebugPath(list);

		}
		
	}
	
	public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
		
		// An order to the unit's own cell, rebuilt as (column, -row), is ignored.
		if(toPosition == new Vector2( GetPosition().column, -GetPosition().row )) {
		
			return;
		
		}
		
		prevGo = toPosition;
		
		// The object on the destination cell becomes the target, and a player-owned Repair there
		// is kept for the handoff in Update.
		int id = World.world.GetObjectIDOnMap( -(int)toPosition.y, (int)toPosition.x );
		target = World.world.GetActionObject( id );
		
		repair = null;
		if((target as Repair != null) && (World.world.IsTagContainsPlayerName(target.GetTag()))) {
			
			repair = target as Repair;
		
		}
		
		// An empty destination stops firing and also drops the aggressor, so the later checks
		// leave hasAggressor false.
		if(target == null) {
		
			this.state = UnitState.Idle;
			
			StopCoroutine("FireEn");
			
			BulletController.Stop(bullets);
			
			this.aggressor = null;
			
		}
		
	
		// Moving onto another unit is treated as an attack order on it.
		if(target != null && target.GetUnit() != null) {
		
			isGoToAggressor = true;
			
			this.aggressor = target;
		
		}
		
		if(isGoToAggressor && this.aggressor != null) {
		
			target = this.aggressor;
		
		}
		
		if(GetTag().Contains("Harkonnen")) Debug.Log("[Target]: " + target);
		
		// A plain player move drops the current aggressor.
		if(World.world.IsTagContainsPlayerName(GetTag()) && !isGoToAggressor) {
		
			this.aggressor = null;
		
		}
		
		hasAggressor = this.aggressor != null;
		// Marks a route as pending until SetPath runs; until then Update and UpdateAIEn skip
		// aggressor checks and the repair handoff.
		isPathRequested = true;
		
		mover.WaitIdleAndGo(toPosition, target);
		
	}
	
	private IEnumerator UpdateAIEn() {
        // One WaitForSeconds instance is reused across iterations.
        WaitForSeconds wait = new WaitForSeconds(AIBehaviorAbstract.UPDATE_AI_TIME);

        while (true) {
			
			if(path.Count == 0 && !isPathRequested) {
			
				quadBase.CheckAggressor(this.aggressor);
				
			}
			
			yield return wait;
		
		}
		
	}
		
	public void Rotate(Vector3 rotateTo, bool isFire) {
	
		// The normalized direction passes through MakeVector2OneOne, and the mover gets the
		// aggressor as its target before it turns.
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
		
		// This runs only with no route and none pending. Update runs the aggressor check itself
		// when the AI coroutine is off, and hands the unit to the remembered Repair once.
		if(path.Count == 0 && !isPathRequested) {
			
			if(!AIBehaviorAbstract.IsEnabledAICoroutine) {
				
				quadBase.CheckAggressor(this.aggressor);
			
			}

			if(repair != null) {
				
				repair.TakeUnit(this);
				repair = null;
			
			}
		
		}
		
	}
	
	
	
}
