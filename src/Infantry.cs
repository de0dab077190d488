/*
 * Runs one foot unit, either rifle infantry or Troopers as chosen by isTroopers, which changes its
 * tag, sounds, fire distance and shot timing. It registers itself with World, moves through a
 * MoverForSoldier and leaves sprites and target checks to InfantryBase. Go takes a target or an
 * aggressor from the clicked cell and waits for SetPath, and FireEn shoots at the cell stored by
 * Fire for as long as the aggressor stays there. Damage only records the attacker; the aggressor
 * check runs from Update or from UpdateAIEn, chosen by AIBehaviorAbstract.IsEnabledAICoroutine,
 * and only when no path is left or pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Infantry : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit
{
	/// <summary>
	/// Shared logic for sprites, range and aggressor checks, built in Start before anything that
	/// uses it.
	/// </summary>
	private InfantryBase infantryBase;

	public int price = 100;

	public Transform tr_trans;

	public int damage = 10;
	public int health = 100;
	public float reloadingTime = 3;
	public float speed = 2;
	public float rotationSpeed = 100;
	public int fieldOfViwe = 1;
	public int fireDistation = 2;

	/// <summary>
	/// Switches the tag prefix, the shot sound, a fire distance of 3 and a 0.5 s gap between shots.
	/// </summary>
	public bool isTroopers;
	public tk2dSprite[] sprites;

	public int fractionIndex = 1;
	public World.FractionsEnum fraction;
	public World.Directions2DEnum direction;

	public MoverForSoldier mover;
	public BaseAImono baseAImono;
	public Bullet[] bullets;
	public UnitState state;
	public AIBehaviorMode aiBehaviorMode;
	public AIBehaviorAbstract aiBehavior;
	public IActionObject target;
	public IActionObject aggressor;
	public int aggressorCount;

	public bool isPathRequested;
	public bool hasAggressor;

	public List<string> friends = new List<string>();
	public List<Point> path = new List<Point>();

	private int ID;
	private Vector2 prevGo = new Vector2(-10,-10);

	void Awake() {
		ID = GetHashCode();
	}

	void Start() {
		if (isTroopers)
			fireDistation = 3;

		aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);


		infantryBase = new InfantryBase (this);



		infantryBase.SetSprites (sprites, fraction);
		infantryBase.RotateSprites (sprites, direction);


		World.world.SetObject(ID, this);
		// Grid cells are (row, column) = (-y, x), so world (2.4, -6.8) goes to row 6, column 2.
		World.world.SetObjectIDToMap(ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this);
		baseAImono.SetMoveable(this);
		mover.SetControlled(this);

		for (int i = 0; i < bullets.Length; i++) {
			// Bullets copy faction, damage and friends here, including anything SetData added
			// before Start.
			bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());
		}

		// Only units whose tag contains the player name clear fog around themselves.
		if (World.world.IsTagContainsPlayerName(GetTag()))
			World.world.DeleteFogArea(GetPosition(), fieldOfViwe);

		if(AIBehaviorAbstract.IsEnabledAICoroutine)
			StartCoroutine("UpdateAIEn");
	}

	public int GetID() {
		return ID;
	}

	public string GetTag() {
		// The prefix tells Troopers from Infantry in every tag check.
		if(isTroopers)
			return "Troopers " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
		return "Infantry " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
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

		for (int i = 0; i < bullets.Length; i++) {
			// Bullets are updated here as well, so a SetData call is passed on to them before
			// Start runs.
			bullets[i].SetData(fraction, fractionIndex, damage, this, friends);
		}
	}

	public int GetAggressorCount() {
		return aggressorCount;
	}

	public void SetAggressorCount(int count) {
		// Negative counts are clamped to 0.
		aggressorCount = count < 0 ? 0 : count;
	}

	public void SetAggressor(IActionObject aggressor) {
		target = this.aggressor = aggressor;
		// Clearing the aggressor also zeroes the count; a new aggressor keeps the old count.
		aggressorCount = aggressor == null ? 0 : aggressorCount;
	}

	public void Damage(int damage, IActionObject aggressor) {

		health -= damage;
		this.aggressor = aggressor;
		// A hit of exactly Buildings.DAMAGE or int.MaxValue removes the unit at once, with no
		// scream.
		if (damage == Buildings.DAMAGE) {
			Messenger.Broadcast("On IAction Object Destroyed", (IActionObject)this);
			GameObject.Destroy(gameObject);
			return;
		}
		if (damage == int.MaxValue) {
			Messenger.Broadcast("On IAction Object Destroyed", (IActionObject)this);
			GameObject.Destroy(gameObject);
			return;
		}

		if (health <= 0) {
            SoundController.instance.PlaySound(SoundsEnum.Scream);
			Messenger.Broadcast("On IAction Object Destroyed", (IActionObject)this);
			GameObject.Destroy(gameObject);
			return;
		}
		// A player-owned unit that is moving or waiting for a path drops the attacker so the order
		// goes on; otherwise the attacker becomes the target.
		if (World.world.IsTagContainsPlayerName(GetTag())) {
			if (path.Count != 0 || isPathRequested)
				this.aggressor = null;
			else
				target = this.aggressor;
		} else
			target = this.aggressor;

		// No aggressor check runs here; Update or UpdateAIEn calls CheckAggressor once the path is
		// empty.
		hasAggressor = this.aggressor == null ? false : true;

		Debug.Log("Dont Agr");
	}

	public void StopFire() {
		state = UnitState.Idle;
		StopCoroutine("FireEn");
		BulletController.Stop(bullets);
		prevGo = infantryBase.ClearPrevGo(prevGo);
	}

	Vector2 pos;
	public void Fire(Vector2 position) {
		pos = position;
		// Only an idle unit starts FireEn; later calls only move the aim point pos that FireEn
		// checks before each shot.
		if (state == UnitState.Idle)
			StartCoroutine("FireEn");
	}

	IEnumerator FireEn() {
		state = UnitState.Fire;
		bool isStopFire = false;
		while (true) {
			for (int i = 0; i < bullets.Length; i++) {
				if (aggressor == null || !World.world.IsActionObjectExists(aggressor)) {
					isStopFire = true;
					break;
				}
				
				// Firing ends once the aggressor leaves the aimed cell: pos (3, -5) stands for row
				// 5, column 3.
				if (aggressor != null && aggressor.GetPosition() != new Point(-(int)pos.y,(int)pos.x)) {
					isStopFire = true;
					break;
				}

				if (isTroopers)
					SoundController.instance.PlaySound (SoundsEnum.Missile);
				else
					SoundController.instance.PlaySound (SoundsEnum.Rifle);

				bullets [i].Fly (pos);
				// Rifle infantry fires all its bullets in the same frame; only Troopers wait 0.5 s
				// between shots.
				if (isTroopers)
					yield return new WaitForSeconds (.5f);
			}
			if (isStopFire)
				break;
			yield return new WaitForSeconds(reloadingTime);
		}
		if (isStopFire) {
			// A vanished aggressor is cleared; one that only moved stays set for the next check.
			if (!World.world.IsActionObjectExists(aggressor))
			{
				SetAggressor(null);
				SetAggressorCount(0);
			}
			StopFire();
		}

	}

	public void Select() {

	}

	public bool IsStopAndFire() {
		return infantryBase.IsStopAndFire(target, fireDistation);
	}

	public void SetPath(List<Point> list) {
		// New points are appended to any still in path, and the same list object is handed to the
		// Mover.
		path.AddRange (list);
		mover.SetPath(path);
		isPathRequested = false;
		if (AIPathDrawer.IS_PATH_DEBUG && AIPathDrawer.instance != null)
			AIPathDrawer.instance.DebugPath (list);
	}

	public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
		// A click on the unit's own cell, in world coordinates (column, -row), is ignored.
		if (toPosition == new Vector2(GetPosition().column, -GetPosition().row))
			return;
		prevGo = toPosition;
		int objectId = World.world.GetObjectIDOnMap(-(int)toPosition.y, (int)toPosition.x);
		target = World.world.GetActionObject(objectId);
		if (target == null) {
			state = UnitState.Idle;
			StopCoroutine("FireEn");
			BulletController.Stop(bullets);

		}
		// Clicking another unit makes it the aggressor to chase and attack.
		if (target != null && target.GetUnit() != null) {
			isGoToAggressor = true;
			aggressor = target;
		}

		if (isGoToAggressor && aggressor != null) {
			target = aggressor;
		}

		if (GetTag().Contains("Harkonnen"))
			Debug.Log("[Target]: " + target);

		// A player order to a place or a building drops any aggressor, so the unit does not turn
		// back to fight.
		if (World.world.IsTagContainsPlayerName(GetTag()) && !isGoToAggressor) {
			aggressor = null;
		}

		hasAggressor = aggressor == null ? false : true;
		isPathRequested = true;
		// The Mover answers later through SetPath, which clears isPathRequested.
		mover.WaitIdleAndGo(toPosition, target);

	}

	IEnumerator UpdateAIEn() {
		YieldInstruction wait = new WaitForSeconds (AIBehaviorAbstract.UPDATE_AI_TIME);
		while (true) {
			
			if (path.Count == 0 && !isPathRequested)
				infantryBase.CheckAggressor (aggressor);

			yield return wait;
		}
	}

	public void Rotate(Vector3 rotateTo, bool isFire) {

		Vector2 direction  = ((Vector2)rotateTo - ((Vector2)tr_trans.position)).normalized;
		direction = World.Directions2D.MakeVector2OneOne (direction);
		mover.SetTarget (aggressor);
		// The sprite only turns here; the shot is started below through Fire.
		mover.RotateSpriteAndPlay (direction, false);

		// target must be set whenever isFire is true; Fire aims at its cell in world coordinates
		// (column, -row).
		if (isFire)
			Fire(new Vector2 (target.GetPosition().column, -target.GetPosition().row));
	}

	public UnitState GetMoverState() {
		return mover.GetState();
	}

	void Update() {

		mover.UpdateMoving ();
		hasAggressor = aggressor == null ? false : true;

		// The coroutine flag is part of this condition, so while the AI coroutine is on, Update
		// only moves the unit.
		if (path.Count == 0 && !isPathRequested && !AIBehaviorAbstract.IsEnabledAICoroutine) {

			infantryBase.CheckAggressor (aggressor);
		}

	}
}
