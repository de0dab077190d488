/*
 * Runs one spice harvester. It collects spice on its cell in a timed coroutine, drives to a
 * refinery when full, and on arrival hands itself to that refinery or to an own repair building.
 * Update asks HarversterBase.Harvest to start work whenever the unit is idle, below maxSpice and
 * not sent to a cell without spice. Go and SetPath set the isGoHome and isPlayerMissClickedSpice
 * flags that steer this loop, and isPathRequested marks the wait for the Mover's path. A
 * five-second CheckStopedHarverster coroutine sends a full, stalled harvester home again; it stops
 * when a refinery accepts the unit, and HasUploaded restarts it with the cargo emptied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Harverster : MonoBehaviour, IActionObject, IMoveable, IUnit
{
	public int price = 100;
	public Transform tr_trans;

	/// <summary>
	/// Cargo cap; StartHarverstEn clamps spice to it and sets isGoHome once it is reached.
	/// </summary>
	public static readonly int maxSpice = 700;

	public int health = 100;
	public float speed = 2;
	public float rotationSpeed = 100;
	public int fieldOfViwe = 3;
	public int fieldOfViweLeftRight = 2;
	public int fieldOfViweUpDown = 1;
	public int fieldOfViweDiagonal = 1;
	public int damage;
	public int spice;
	public int fireDistation;

	public tk2dSprite sprite;
	public TailAnimation tailAnimation;

	public int fractionIndex = 1;
	public World.FractionsEnum fraction;
	public World.Directions2DEnum direction;

	public Mover mover;
	public BaseAImono baseAImono;
	public UnitState state;
	public AIBehaviorMode aiBehaviorMode;
	public AIBehaviorAbstract aiBehavior;
	public IActionObject target;
	public IActionObject aggressor;

	/// <summary>
	/// Set while heading to a refinery or repair building; the arrival handling in Update runs only
	/// while it is set.
	/// </summary>
	public bool isGoHome;
	public bool isPathRequested;
	/// <summary>
	/// True when the last order pointed at a cell without spice or got an empty path; Update does
	/// not start harvesting while it is set.
	/// </summary>
	public bool isPlayerMissClickedSpice;
    /// <summary>
    /// True while a refinery holds the unit; Go ignores every order until HasUploaded clears it.
    /// </summary>
    public bool isInRefinery;
	public bool hasAggressor;

	public List<string> friends = new List<string>();
	public List<Point> path = new List<Point>();

	private int ID;

	private AI ai;

	private Repair repair;

	/// <summary>
	/// Copy of path.Count, refreshed at the end of every Update.
	/// </summary>
	public int pathCount;

	public HarversterBase harversterBase { get; private set; }

	public Refinery refinery { get; set; }

	void Awake() {
		ID = GetHashCode();
	}

	void Start() {
		
		aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);


		// A harvester that no Refinery linked (made by a factory or Starport) gets its base here;
		// FindHomeAndGo then picks the nearest refinery.
		if (harversterBase == null) harversterBase = new HarversterBase (this, TagParser.GetFractionAndNumber (GetTag ()));
		sprite.spriteId = harversterBase.SetSprite (sprite, fraction);

		World.world.SetObject(ID, this);
		World.world.SetObjectIDToMap(ID, -(int)tr_trans.position.y, (int)tr_trans.position.x, this);
		baseAImono.SetMoveable(this);
		mover.SetControlled(this);
		if(World.world.IsTagContainsPlayerName(GetTag()))
			World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
		// Started here and restarted by HasUploaded; Update stops it once a refinery accepts the
		// unit.
		StartCoroutine("CheckStopedHarverster");

	}

	public int GetID() {
		return ID;
	}

	public string GetTag() {
		return "Harverster " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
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

	public void SetRefinery(Refinery refinery) {
		this.refinery = refinery;
		// Every refinery link builds a fresh HarversterBase, replacing the one from Start or from
		// an earlier link.
		harversterBase = new HarversterBase (this, TagParser.GetFractionAndNumber (GetTag ()));
		harversterBase.SetRefinery (refinery);
	}

	public void SetState(UnitState state) {
		this.state = state;
	}

	public void Damage(int damage, IActionObject aggressor) {
		health -= damage;
		// A hit of exactly Buildings.DAMAGE or int.MaxValue removes the unit at once, with no
		// sound or explosion.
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
		// A surviving harvester reacts through HarversterBase.CheckAggressor; the target and
		// aggressor fields stay as they were.
		harversterBase.CheckAggressor (aggressor);
	}

	public void Fire(Vector2 position) {

	}

	public void Select() {

	}

	public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {

		if (toPosition == new Vector2(GetPosition().column, - GetPosition().row)) {
			return;
		}

        if (isInRefinery)
        {
            Debug.Log(GetTag() + " in refinery");
            return;
        }
		// Any accepted order first ends harvesting and the tail animation.
		StopCoroutine("StartHarverstEn");
		tailAnimation.Stop ();
		// A blocked path while working, not heading home, makes the unit harvest where it stands
		// instead of rerouting.
		if (pathMode == PathFindMode.BadPathDetected && !isGoHome) {
			harversterBase.Harvest (GetPosition());
			Debug.Log ("kto-to peresek dorogu");
			return;
		} 

		state = UnitState.Moving;
		int objectId = World.world.GetObjectIDOnMap(-(int)toPosition.y, (int)toPosition.x);
		target = World.world.GetActionObject(objectId);
		repair = null;
		if ((target as Repair) != null && World.world.IsTagContainsPlayerName(target.GetTag()))
			repair = target as Repair;
		// An order onto a cell without spice stops automatic harvesting in Update until
		// HasUploaded, or a later order onto spice, clears the flag.
		isPlayerMissClickedSpice = World.world.IsSpiceAt (new Point (-(int)toPosition.y, (int)toPosition.x)) ? false : true;
		if (target != null) {
			// Only a refinery whose tag has this harvester's faction and number counts as home, and
			// an own repair building is driven to like home, where Update hands the unit over.
			// Clicking on any other object cancels the order without moving.
			if (target.GetTag ().Contains ("Refinery " + TagParser.GetFractionAndNumber (GetTag ()))) {
				refinery = target as Refinery;
				isGoHome = true;
			} else if (repair != null) {
				refinery = null;
				isGoHome = true;
			} else {
				
				isGoHome = false;
                return;
			}
		} else
			isGoHome = false;

		

		isPathRequested = true;
		// The target is not passed to the Mover; the harvester only drives to the cell.
		mover.WaitIdleAndGo(toPosition, null);
	}

	public void SetPath(List<Point> list) {
		path.AddRange (list);
		mover.SetPath(path);
		// An empty path home cancels the trip; an empty path elsewhere blocks automatic
		// harvesting, so the unit stays where it is.
		if (path.Count == 0 && isGoHome) {
			Debug.Log ("[Harverster] path = 0 when go home");
			target = null;
			isGoHome = false;
		}
		else if (path.Count == 0 )
		{
			isPlayerMissClickedSpice = true;
		}
		isPathRequested = false;


		if (AIPathDrawer.IS_PATH_DEBUG && AIPathDrawer.instance != null)
			AIPathDrawer.instance.DebugPath (list);
	}

	public bool IsStopAndFire() {
		return false;
	}

	IEnumerator StartHarverstEn() {
		Debug.Log("Start Harverst");
		while (true) {
			state = UnitState.Harversting;
			// The cap is checked before the first wait, so a harvester that is already full leaves
			// at once.
			if (spice >= maxSpice) {
				spice = maxSpice;
				isGoHome = true;
				tailAnimation.Stop ();
				break;
			}
			tailAnimation.Play ();
			// Each 17 s cycle adds the cell's spice value and reports the cell as collected: at
			// 300 per cycle, three cycles give 900, clamped to 700.
			yield return new WaitForSeconds(17f);
			tailAnimation.Stop ();
			spice += World.world.GetSpiceCostAt (GetPosition ());
			World.world.SpiceCollectedAt (GetPosition ());
			if (spice >= maxSpice) {
				spice = maxSpice;
				isGoHome = true;
				tailAnimation.Stop ();
				break;
			}
			// An emptied cell ends the loop without going home; the unit turns Idle and Update
			// starts the next Harvest.
			if (!World.world.IsSpiceAt (GetPosition ()))
				break;

		}
		if (isGoHome)
			refinery = harversterBase.FindHomeAndGo (GetPosition ());
		state = UnitState.Idle;
		Debug.Log("End Harverst");
	}

	public void StartHarverst() {
		// Stopping first keeps a single harvest coroutine running.
		StopCoroutine("StartHarverstEn");
		StartCoroutine("StartHarverstEn");

	}

	public void StopHarvest() {
		state = UnitState.Idle;
		StopCoroutine("StartHarverstEn");
	}

	public void Stop() {
		path.Clear();
		isGoHome = false;
		isPathRequested = false;
	}

    public void HasUploaded()
    {
        isPlayerMissClickedSpice = false;
        isGoHome = false;
        isInRefinery = false;
        spice = 0;
        // Restarts the stalled-harvester check that Update stopped when the refinery took the
        // unit.
        StartCoroutine("CheckStopedHarverster");
    }

	public void Rotate(Vector3 rotateTo, bool isFire) {
		Vector2 direction  = ((Vector2)rotateTo - ((Vector2)tr_trans.position)).normalized;
		direction = World.Directions2D.MakeVector2OneOne(direction);
		mover.SetTarget (aggressor);
		mover.RotateTo (direction, isFire);
	}

	public UnitState GetMoverState() {
		return mover.GetState();
	}

	IEnumerator CheckStopedHarverster() {
		YieldInstruction wait = new WaitForSeconds (5);
		while (true) {
			yield return wait;
			
			// Only a full harvester that is idle, still meant to go home and has no path pending
			// is sent to look for a home again.
			if (path.Count == 0 && !isPathRequested && state == UnitState.Idle && isGoHome && spice >= maxSpice) {
				Debug.Log("Refinery is busy. Find another  " + GetTag());
				harversterBase.FindHomeAndGo(GetPosition());

			}
		}
	}

	void Update() {

		mover.UpdateMoving ();

		// Automatic harvesting needs an idle unit with room for spice and no order onto an empty
		// cell.
		if (state == UnitState.Idle && !isPlayerMissClickedSpice && spice < maxSpice) {
			harversterBase.Harvest (GetPosition());
		}

		// With no path and none pending, any state but Harversting falls back to Idle, which lets
		// the harvest check above run on the next frame.
		if (path.Count == 0 && !isPathRequested && state != UnitState.Harversting)
			state = UnitState.Idle;

		// Arrival at home or at a repair building, once the unit has stopped and is not
		// harvesting.
		if (path.Count == 0 && !isPathRequested && isGoHome && state != UnitState.Harversting) {
			if (repair != null)
			{
				repair.TakeUnit(this);
				repair = null;
			}
			else if (refinery != null)
			{
				isInRefinery = refinery.TakeHarverster(this);
				// A refused (busy) refinery leaves the check running, so the full harvester retries.
				if (isInRefinery) StopCoroutine("CheckStopedHarverster");
				refinery = null;
			}
		}
		pathCount = path.Count;
	}
}
