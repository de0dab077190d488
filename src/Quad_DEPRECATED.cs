/*
 * Runs a grid unit that registers itself with World on Start, takes move orders through Go and
 * walks the path list cell by cell in Update, using a RotateTo coroutine to turn before each step.
 * Go waits until the unit is Idle, stores whatever object sits on the destination cell as target,
 * and hands the route request to baseAImono; the resulting cells are appended through SetPath.
 * When Update finds the unit Idle and within fireDistation of target, it drops the path, turns
 * toward the target and fires. Update and RotateTo coordinate through state, rotationStarted and
 * isRotated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static World;

public class Quad_DEPRECATED : MonoBehaviour, IActionObject, IMoveable, IUnit {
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
	public int fractionIndex = 1;
	public List<string> friends = new List<string>();

	public List<Point> path = new List<Point>();

	public BaseAImono baseAImono;
	public Bullet[] bullets;
	public UnitState state;
	public AIBehaviorMode aiBehaviorMode;
	public IActionObject target;
	private QuadBase quadBase;
	public AIBehaviorAbstract aiBehavior;

	private int ID;
	private Coroutine fireEn;

	void Awake () {
		// The hash code serves as the key under which World stores this unit and marks its map
		// cell.
		ID = this.GetHashCode();
	}

	// Use this for initialization
	void Start () {
		quadBase = new QuadBase(this, aiBehavior);
		sprite.spriteId = quadBase.SetSprite(sprite, fraction);
		World.world.SetObject(ID, this);
		// Grid cells are row = -y, column = x, so a unit at world (5, -3) lands on row 3, column
		// 5.
		World.world.SetObjectIDToMap(ID, -(int) (tr_trans.position.y), (int) tr_trans.position.x, this);
		baseAImono.SetMoveable (this);
		for (int i = 0; i < bullets.Length; i++) {
			// Each bullet gets its own array copy of friends taken at this moment.
			bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());
		}
	}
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
		return null;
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
	/** Получить урон от юнита. */
	public void Damage(int damage, IActionObject aggressor) {
		Debug.Log("!Damage! :" + damage + " " + GetTag());	// LOG
		// Health has no floor, so it can go negative; any value at or below zero destroys the
		// unit.
		health -= damage;
		if (health <= 0) {
			SoundController.instance.PlaySound(SoundsEnum.Explosion2);
			AnimationPool.instance.ShowAnimation(Animations.ExplodeUnit, tr_trans.position);
			Messenger.Broadcast ("On IAction Object Destroyed", this as IActionObject);
			Destroy (this.gameObject);
		}
	}
	public void Fire (Vector2 position) {
		Debug.Log("Fire");
		// The volley at an earlier target stops before the new one starts.
		if (fireEn != null) StopCoroutine (fireEn);
		fireEn = StartCoroutine (FireEn(position));
	}
	/// <summary>
	/// Cycles through bullets, launching one every 0.5 s and wrapping back to the first, so two
	/// bullets fire 0, 1, 0, 1 and so on. The target is rechecked before every shot. The aim point
	/// is fixed at the position passed in. When the target is null or no longer in World, the loop
	/// ends, target is cleared and the bullets are stopped.
	/// </summary>
	IEnumerator FireEn (Vector2 position) {
		bool isStopFire = false;
		while(true) {
			for (int i = 0; i < bullets.Length; i++) {
				if (target == null || !World.world.IsActionObjectExists(target)) {
					isStopFire = true;
					break;
				}
				bullets[i].Fly(position);
				yield return new WaitForSeconds(0.5f);
			}
			if (isStopFire) {
				break;
			}
		}
		if (isStopFire) {
			target = null;
			BulletController.Stop(bullets);
			yield break;
		}
	}
	/** Показать выделенность юнита. */
	public void Select () {

	}
	public void Go (Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
		StartCoroutine(WaitIdleAndGoEn(toPosition));
	}
	/// <summary>
	/// Polls once per frame until state is Idle, so a new order never interrupts a turn or a step
	/// already under way.
	/// </summary>
	IEnumerator WaitIdleAndGoEn (Vector2 toPosition) {
		while (true) {
			yield return 0;
			if (state == UnitState.Idle) {
				break;
			}
		}
		path.Clear ();
		BulletController.Stop(bullets);
		// Converts the world point to a grid cell with the same row = -y, column = x rule.
		int id = World.world.GetObjectIDOnMap ((int) -toPosition.y, (int) toPosition.x);
		target = World.world.GetActionObject (id);
		Debug.Log ("ID: " + id + " target: " + target);
		baseAImono.AStar(tr_trans.position, toPosition);
	}
	/** Даем задание для AI путь. */
	public void SetPath (List<Point> list) {
		// Appends rather than replaces; WaitIdleAndGoEn clears the list before requesting a route.
		path.AddRange(list);
		AIPathDrawer.instance.DebugPath (list);
	}
	/** 
	 * Рядом ли с целью? И навести на цель.
	 * */
	public bool IsStopAndFire () {
		if (target == null) {
			return false;
		}
		int x2 = target.GetPosition().column;
		int y2 = target.GetPosition().row;
		
		int x1 = (int) tr_trans.position.x;
		int y1 = (int) -tr_trans.position.y;
		// Chebyshev distance: a unit at column 2, row 5 and a target at column 4, row 6 give
		// max(2, 1) = 2, which is within the default range of 3.
		int d = Mathf.Max(Mathf.Abs(x1-x2), Mathf.Abs(y1-y2));
		return d <= fireDistation ? true : false;
	}
	/// <summary>
	/// Both directions are snapped by MakeVector2OneOne. If the unit already faces the right way
	/// and is not about to fire, it only waits 0.5 s before reporting the turn as done.
	/// </summary>
	IEnumerator RotateTo (Vector3 rotateTo, bool isFire = false) {
		Vector2 rotateToOne = Directions2D.MakeVector2OneOne(rotateTo);
		Vector2 rotateFromOne = Directions2D.MakeVector2OneOne(tr_trans.up);
		state = UnitState.Rotating;
		// смотрим в правильном направлении уже...
		if (rotateFromOne == rotateToOne && !isFire) {
			yield return new WaitForSeconds(0.5f);
			isRotated = true;
			state = UnitState.Idle;
			yield break;
		}
		bool isClockWise = false;
		Directions2D.GetDirectionsFromTo (tr_trans.up, rotateTo, out isClockWise);
		float maxAngle = Mathf.Round(Vector3.Angle (tr_trans.up, rotateTo));
		float sign = isClockWise ? -1f : 1f;
		float currentAngle = 0;
		float savedAngle = 0;
		while (true) {
			// Turns at a fixed 100 degrees per second of frame time, so a 90° turn at 60 fps takes
			// about 54 frames.
			currentAngle = sign * Time.deltaTime * 100f;
			savedAngle += currentAngle;
			savedAngle = Mathf.Clamp(savedAngle, float.MinValue, maxAngle);
			tr_trans.Rotate (tr_trans.forward, currentAngle);
			yield return 0;
			// The loop ends once the accumulated angle reaches the rounded angle measured at the
			// start.
			if (Mathf.Abs(savedAngle) >= Mathf.Abs(maxAngle)) {
				break;
			}
		}
		// don't right rotation...
		tr_trans.rotation = Quaternion.LookRotation (tr_trans.forward, Directions2D.MakeVector2OneOne(rotateTo));
		isRotated = true;
		state = UnitState.Idle;
		if (isFire) {
			isRotated = false;
			// Converts the target cell back to world space (x = column, y = -row) to aim.
			Fire (new Vector2 (target.GetPosition ().column, -target.GetPosition ().row));
		}
	}
	public void Rotate (Vector3 rotateTo, bool isFire) {
	}
	public UnitState GetMoverState () {
		return UnitState.Idle;
	}
	/** Обновление модели. (25 кадров/сек.). */
	// Update is called once per frame
	void Update () {
		if (path.Count > 0) {
			Vector3 destination = new Vector3(path[0].column, -path[0].row, tr_trans.position.z);
			Vector3 rotateTo = (destination - tr_trans.position).normalized;
			// The range check only runs while Idle, which means between cells, so the unit always
			// halts on a cell center.
			if (state == UnitState.Idle && IsStopAndFire ()) {
				path.Clear ();
				rotationStarted = false;
				Vector2 heading = new Vector2 (target.GetPosition().column, -target.GetPosition().row) - new Vector2 (tr_trans.position.x, tr_trans.position.y);
				heading = heading.normalized;
				heading = Directions2D.MakeVector2OneOne(heading);
				StartCoroutine(RotateTo ((Vector3)heading, true));
				return;
			}
			// rotationStarted allows only one RotateTo per cell; movement waits until that
			// coroutine sets isRotated.
			if (!rotationStarted) {
				rotationStarted = true;
				StartCoroutine(RotateTo (rotateTo));
			}
			if (isRotated) {
				tr_trans.position = Vector3.MoveTowards (tr_trans.position, destination, Time.deltaTime * 2);
				state = UnitState.Moving;
			}
			// Exact equality works here because MoveTowards returns the destination itself once it
			// is within one step.
			if (tr_trans.position == destination) {
				if (path.Count > 0) {
					path.RemoveAt(0);
				}
				isRotated = false;
				rotationStarted = false;
				state = UnitState.Idle;
			}
		}	// if (path)
		if (Input.GetKeyDown(KeyCode.Tab)) {
			rotationStarted = false;
			isRotated = false;
		}
	}
	private bool rotationStarted = false;

	private bool isRotated;
}
