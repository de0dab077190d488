/*
 * Drives one armed tracked unit on the grid map. It registers itself with World, hands movement to
 * a Mover and target choice to DevastatorBase, and fires its bullets from the FireEn coroutine.
 * Orders arrive through Go, which looks up what sits on the clicked cell and may make it the
 * aggressor. The path comes back later through SetPath, and isPathRequested covers the wait in
 * between. Damage and CheckAggressor set target and aggressor, which FireEn reads before every
 * shot. Aggressor checks run either in Update each frame or in UpdateAIEn, chosen by
 * AIBehaviorAbstract.IsEnabledAICoroutine, and only while no path is left or pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Devastator : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit
{
	/// <summary>
	/// Shared unit logic for sprite, rotation, range and aggressor checks; it is built in Start, so
	/// Damage, StopFire and the checks need Start to have run.
	/// </summary>
	private UnitAbstract devastatorBase;

	public int price = 100;
	public Transform tr_trans;

	public int damage = 10;
	public int health = 100;
	public float reloadingTime = 6;
	public float speed = 2;
	public float rotationSpeed = 100;
	public int fieldOfViwe = 3;
	public int fieldOfViweLeftRight = 4;
	public int fieldOfViweUpDown = 4;
	public int fieldOfViweDiagonal = 3;
	public int fireDistation = 5;

	public tk2dSprite sprite;

	public int fractionIndex = 1;
	public World.FractionsEnum fraction;
	public World.Directions2DEnum direction;

	public Mover mover;
	public BaseAImono baseAImono;
	public Bullet[] bullets;
	public UnitState state;
	public AIBehaviorMode aiBehaviorMode;
	public AIBehaviorAbstract aiBehavior;
	/// <summary>
	/// target is what the unit heads for or shoots, and aggressor is the enemy it fights;
	/// SetAggressor sets both, while Go and Damage may set them apart.
	/// </summary>
	public IActionObject target;
	public IActionObject aggressor;
	public int aggressorCount;

	/// <summary>
	/// Stays true from Go until SetPath delivers the path, and while it is set the aggressor checks
	/// in Update and UpdateAIEn are skipped.
	/// </summary>
	public bool isPathRequested;
	public bool hasAggressor;

	public List<string> friends = new List<string>();
	public List<Point> path = new List<Point>();

	/// <summary>
	/// Own repair building picked by the last Go; Update hands the unit to it once the path is used
	/// up.
	/// </summary>
	private Repair repair;
	private int ID;
	private Vector2 prevGo = new Vector2(-10,-10);

	void Awake() {
		// The ID is fixed in Awake so it already exists when Start registers the unit with World.
		ID = GetHashCode();
	}

	void Start() {

		aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);

		devastatorBase = new DevastatorBase (this);
		sprite.spriteId = devastatorBase.SetSprite (sprite, fraction);
		devastatorBase.Rotate (tr_trans, direction);

		World.world.SetObject(ID, this);
		// Grid cells are (row, column) = (-y, x): a unit at world (5.7, -3.2) goes to row 3,
		// column 5.
		World.world.SetObjectIDToMap(ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this);
		baseAImono.SetMoveable(this);
		mover.SetControlled(this);
		for (int i = 0; i < bullets.Length; i++) {
			// Bullets copy faction, damage and friends here, so SetData has to run before Start
			// for them to carry the assigned faction.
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

	public int GetHealth() {
		return health;
	}

	public void SetHealth(int value) {
		health = value;
	}

	public int GetFieldOfViwe() {
		return fieldOfViwe;
	}

	public string GetTag() {
		// The tag "Devastator <faction> <index>" is what ownership checks such as
		// IsTagContainsPlayerName search.
		return "Devastator " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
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
		// sound or explosion, whatever health is left.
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
			SoundController.instance.PlaySound(SoundsEnum.Explosion2);
			AnimationPool.instance.ShowAnimation(Animations.ExplodeUnit, tr_trans.position);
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

		hasAggressor = this.aggressor == null ? false : true;
		// The check runs at once here, so the unit reacts without waiting for the next Update or
		// UpdateAIEn pass.
		devastatorBase.CheckAggressor (this.aggressor);
	}

	public void StopFire() {
		state = UnitState.Idle;
		StopCoroutine("FireEn");
		BulletController.Stop(bullets);
		prevGo = devastatorBase.ClearPrevGo(prevGo);
	}

	Vector2 pos;
	public void Fire(Vector2 position) {
		pos = position;
		// Only an idle unit starts FireEn; while it fires, later calls only move the aim point pos
		// that FireEn compares against the aggressor's cell.
		if (state == UnitState.Idle)
			StartCoroutine("FireEn");
	}

	IEnumerator FireEn() {
		state = UnitState.Fire;
		bool isStopFire = false;
		while (true) {
			// Each pass fires every bullet in turn, 0.5 s apart, then waits reloadingTime; with
			// two bullets and the default 6 s, a volley repeats every 7 s.
			for (int i = 0; i < bullets.Length; i++) {
                if (aggressor == null || !World.world.IsActionObjectExists(aggressor))
                {
                    isStopFire = true;
                    break;

                }


				// Firing ends once the aggressor leaves the aimed cell: pos (4, -7) stands for row
				// 7, column 4.
				if (aggressor != null && aggressor.GetPosition() != new Point(-(int)pos.y,(int)pos.x)) {
					isStopFire = true;
					break;
				}

				SoundController.instance.PlaySound (SoundsEnum.Cannon);
				bullets [i].Fly (pos);
				yield return new WaitForSeconds (.5f);
			}
			if (isStopFire)
				break;
			yield return new WaitForSeconds(reloadingTime);
		}
		if (isStopFire) {

            // A vanished aggressor is cleared; one that only moved stays set, so the next
            // aggressor check can aim at it again.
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
		return devastatorBase.IsStopAndFire(target, fireDistation);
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
		repair = null;
		if ((target as Repair) != null && World.world.IsTagContainsPlayerName(target.GetTag()))
			repair = target as Repair;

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

		if(GetTag().Contains("Harkonnen"))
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
				devastatorBase.CheckAggressor (aggressor);

			yield return wait;
		}
	}

	public void Rotate(Vector3 rotateTo, bool isFire) {
		// The direction to the point is normalized and passed through MakeVector2OneOne before the
		// Mover turns the unit.
		Vector2 direction  = ((Vector2)rotateTo - ((Vector2)tr_trans.position)).normalized;
		direction = World.Directions2D.MakeVector2OneOne (direction);
		mover.SetTarget (aggressor);
		mover.RotateTo (direction, isFire);
	}

	public UnitState GetMoverState() {
		return mover.GetState();
	}

	void Update() {

		mover.UpdateMoving ();
		hasAggressor = aggressor == null ? false : true;

		// No path left and none pending means the unit has arrived or is standing still.
		if (path.Count == 0 && !isPathRequested) {

			if(!AIBehaviorAbstract.IsEnabledAICoroutine)
				devastatorBase.CheckAggressor (aggressor);

			if (repair != null) {
				repair.TakeUnit(this);
				repair = null;
			}
		}

	}
}
