/*
 * Runs the same unit registration as the older quad, but hands turning and moving to a Mover and
 * hands attack decisions to quadBase. Go ignores orders that change nothing, picks the target from
 * the destination cell, treats a unit found there as the aggressor, and calls mover.WaitIdleAndGo.
 * isPathRequested stays set until SetPath delivers the route. Damage records the attacker and
 * either keeps a player unit on its order or switches target. Update drives the mover every frame
 * and, when there is no path and none pending, lets quadBase check the aggressor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static World;

public class Quad_DEPRECATED_2 : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit {
	public Transform tr_trans;
	public tk2dSprite sprite;
	public int price = 100;
	public int damage = 10;
	public int health = 100;
	public float speed = 2f;
	public float rotationSpeed = 100f;
	public int fieldOfViwe = 3;
	public int fireDistation = 3;
	public FractionsEnum fraction;						// choose in editor
	public Directions2DEnum direction;
	
	public List<Point> path = new List<Point>();
	
	public Mover mover;
	public BaseAImono baseAImono;
	public Bullet[] bullets;
	public UnitState state;
	public AIBehaviorMode aiBehaviorMode;
	
	public IActionObject target;
	public IActionObject aggressor;
	private UnitAbstract quadBase;
	
	public bool isPathRequested = false;
	public bool hasAggressor = false;
	
	public AIBehaviorAbstract aiBehavior;
	
	private int ID;
	
	public int fractionIndex = 1;
	public List<string> friends = new List<string>();
	
	private Vector2 pos;
	
	void Awake () {
		ID = this.GetHashCode();
	}
	
	// Use this for initialization
	void Start () {
		// fireDistation is passed for both range arguments of the behavior.
		aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);
		quadBase = new QuadBase(this, aiBehavior);
		sprite.spriteId = quadBase.SetSprite(sprite, fraction);
		World.world.SetObject(ID, this);
		World.world.SetObjectIDToMap(ID, -(int) (tr_trans.position.y), (int) tr_trans.position.x, this);
		baseAImono.SetMoveable (this);
		mover.SetControlled (this);
		for (int i = 0; i < bullets.Length; i++) {
			bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());
		}
	}
	/** Уникальный идентификатор юнита. */
	public int GetID () {
		return ID;
	}
	public string GetTag () {
		return "Quad " + Fractions.GetFractionStr(fraction) + " " + fractionIndex;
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
	
	/** Позиция юнита в коор. */
	public Point GetPosition () {
		return new Point(-(int) (tr_trans.position.y), (int) tr_trans.position.x);
	}
	
	public Vector2 GetPositionVector2() {
		return new Vector2 (tr_trans.position.x, tr_trans.position.y);
	}
	/** x, y юнита. */
	public Transform GetTransform () {
		return tr_trans;
	}
	/** Возможно ссылаемся на себя. */
	public IUnit GetUnit () {
		return this;
	}
	public IBuilding GetBuilding () {
		return null;
	}
	/** Возможно ссылаемся на себя. */
	public IMoveable GetMoveable () {
		return this;
	}
	/** Возможно ссылаемся на себя. */
	public IFireable GetFireable () {
		return this;
	}
	public IActionObject GetTarget () {
		return target;
	}
	/** Выдавать данные из строителя. */
	public void SetData (FractionsEnum fraction, int fractionIndex, string[] friends) {
		this.fraction = fraction;
		this.fractionIndex = fractionIndex;
		if (friends != null) this.friends.AddRange (friends);
		for (int i = 0; i < bullets.Length; i++) {
			bullets[i].SetData(fraction, fractionIndex, damage, this, friends);
		}
	}
	/** Кто конкретно тебе мешает двигаться. */
	public int GetAggressorCount () {
		return 0;
	}
	/** Кто конкретно тебе мешает двигаться. */
	public void SetAggressorCount (int count) {
	}
	public void SetAggressor (IActionObject aggressor) {
		// Sets target and aggressor together, so a null argument clears both.
		target = this.aggressor = aggressor;
	}
	
	/** Получить урон от юнита. */
	public void Damage(int damage, IActionObject aggressor) {
		health -= damage;
		this.aggressor = aggressor;
		// A damage value of int.MaxValue removes the unit at once, skipping the explosion sound
		// and animation.
		if (damage == int.MaxValue) {
			Messenger.Broadcast ("On IAction Object Destroyed", this as IActionObject);
			Destroy (this.gameObject);
			return;
		}
		if (health <= 0) {
			SoundController.instance.PlaySound(SoundsEnum.Explosion2);
			AnimationPool.instance.ShowAnimation(Animations.ExplodeUnit, tr_trans.position);
			Messenger.Broadcast ("On IAction Object Destroyed", this as IActionObject);
			Destroy (this.gameObject);
			return;
		}
		// A player unit that is moving or waiting for a path ignores the attacker so it keeps its
		// order; any other unit turns on the attacker.
		if (World.world.IsTagContainsPlayerName(GetTag()) && 
		    (path.Count != 0 || isPathRequested)) {
			this.aggressor = null;
		} else {
			target = this.aggressor;
		}
		hasAggressor = this.aggressor == null ? false : true;
		quadBase.CheckAggressor (this.aggressor);
	}
	/** Остановить стрельбу. */
	public void StopFire () {
		state = UnitState.Idle;
		
		// StopCoroutine with a string only stops coroutines started by that name, which is why
		// Fire starts FireEn by name.
		StopCoroutine ("FireEn");
		BulletController.Stop(bullets);
		// prevGo is reset through quadBase so that Go accepts the same destination again.
		prevGo = quadBase.ClearPrevGo(prevGo);
	}
	/** Начать стрелять по цели или начать осаду? !Вызывается при одиночном приказе 'Atack'! */
	public void Fire (Vector2 position) {
		pos = position;
		// If the unit is not Idle, only pos changes; a running FireEn reads pos on each shot.
		if (state == UnitState.Idle) {
			StartCoroutine ("FireEn");
		}
	}
	/** Coroutine Fire. Auto for Atack coomad. */
	IEnumerator FireEn () {
		state = UnitState.Fire;
		bool isStopFire = false;
		while (true) {
			for (int i = 0; i < bullets.Length; i++) {
				if (target == null || !World.world.IsActionObjectExists(target)) {
					isStopFire = true;
					break;
				}
				// The volley ends once the target has moved off the cell at pos, which is
				// converted as row = -y, column = x.
				if (target != null && target.GetPosition() != new Point(- (int) pos.y, (int) pos.x)) {
					isStopFire = true;
					break;
				}
				SoundController.instance.PlaySound(SoundsEnum.Machinegun);
				bullets[i].Fly(pos);
				yield return new WaitForSeconds(0.5f);
			}
			if (isStopFire) {
				break;
			}
		}
		if (isStopFire) {
			// Only references whose objects have left World are cleared; a target that merely
			// moved is kept.
			if(!World.world.IsActionObjectExists(target)) {
				target = null;
			}
			if(!World.world.IsActionObjectExists(aggressor)) {
				aggressor = null;
			}
			BulletController.Stop(bullets);
			state = UnitState.Idle;
			yield break;
		}
	}
	/** Показать выделенность юнита. */
	public void Select () {
		
	}
	/** Рядом ли с целью? И навести на цель. */
	public bool IsStopAndFire () {
		return quadBase.IsStopAndFire (target, fireDistation);
	}
	/** Даем задание для AI путь. */
	public void SetPath (List<Point> list) {
		path.AddRange(list);
		// The mover receives the path list itself, not a copy.
		mover.SetPath (path);
		isPathRequested = false;
		if (AIPathDrawer.IS_PATH_DEBUG && AIPathDrawer.instance != null) {
			AIPathDrawer.instance.DebugPath (list);
		}
	}
	/// <summary>
	/// Starts at (-10, -10), so the first order passes the repeat check unless it points at exactly
	/// that spot.
	/// </summary>
	Vector2 prevGo = new Vector2 (-10,-10);
	/** Движемся к точке. command: move, atack */
	public void Go (Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
		// An order to the unit's own cell does nothing.
		if (toPosition == new Vector2 (GetPosition().column, -GetPosition().row)) {
			return;
		}
		// A repeated order to the same point is dropped unless pathMode reports a bad path, which
		// forces a new route.
		if (toPosition == prevGo && pathMode != PathFindMode.BadPathDetected) {
			return;
		}
		prevGo = toPosition;
		// Если отдан команда 'go'.
		int id = World.world.GetObjectIDOnMap ((int) -toPosition.y, (int) toPosition.x);
		target = World.world.GetActionObject (id);
		if (target == null) {
			state = UnitState.Idle;
			StopCoroutine ("FireEn");
			BulletController.Stop(bullets);
		}
		// For atack.
		if (target != null && target.GetUnit() != null) {
			isGoToAggressor = true;
			aggressor = target;
		}
		// Кликнули на текущего агрессора.
		if (isGoToAggressor && aggressor != null) {
			target = aggressor;
		}
		if (GetTag ().Contains ("Harkonnen")) {
			Debug.Log ("[Target]: " + target);
		}
		// Игрок ходит, свои цели не запоминаем.
		if (World.world.IsTagContainsPlayerName (GetTag ()) && !isGoToAggressor) {
			aggressor = null;
		}
		hasAggressor = aggressor == null ? false : true;
		//		Test...
		{
			// Damage and Update treat the unit as busy until SetPath clears this flag.
			isPathRequested = true;
			mover.WaitIdleAndGo (toPosition, target);
		}
	}
	/** Повернуть юнита в сторону. isFire == last lay before fire. */
	public void Rotate (Vector3 rotateTo, bool isFire) {
		mover.RotateTo (rotateTo, isFire);
	}
	public UnitState GetMoverState () {
		return mover.GetState ();
	}
	/** Обновление модели. (25 кадров/сек.). */
	// Update is called once per frame
	void Update () {
		mover.UpdateMoving ();
		hasAggressor = aggressor == null ? false : true;
		// Aggressor checks run only when the unit has no path and none pending, so they never
		// override a movement order.
		if (path.Count == 0 && !isPathRequested) {
			quadBase.CheckAggressor (aggressor);
		}
	}
}
