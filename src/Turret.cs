/*
 * Drives a 1x1 defensive building that turns toward a target cell and shoots whatever stands on
 * it. A Guard AI behavior is updated while the turret is Idle, either by the UpdateAIEn coroutine
 * or by Update each frame. Go looks up the object on a cell, makes it the aggressor and hands the
 * turn to MoverForTurret. Fire starts the FireEn loop, which launches all bullets each volley and
 * ends through StopFire when the aggressor is gone or has left the aimed cell. Registration,
 * repair, store opening and destruction follow the other buildings' steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Turret : MonoBehaviour, IActionObject, IBuilding , IFireable, IMoveable
{
    public Transform tr_trans;
    public Transform tr_freeSpace;
    public tk2dSprite sprite;
    public int price;
    public int energy;
    public int health;
    public int fieldOfViwe = 2;
    public int damage = 20;
    public int fireRange = 5;
    public int spotDistation;
    /// <summary>
    /// Seconds waited between volleys in FireEn.
    /// </summary>
    public float reloadingTime = 2f;
    public float reloadTime = 40f;
    public int fractionIndex = 1;
    public List<string> friends = new List<string>();

    public World.FractionsEnum fraction;
    public MoverForTurret  mover;
    public CreditsChanger creditsChanger;

    public Bullet[] bullets;
    public bool hasAggressor = false;
	public UnitState state = UnitState.Idle;

    private World.Dimensions size = World.Dimensions._1x1_;
    /// <summary>
    /// Last target cell passed to Go. float.MinValue in both parts means none, so the first Go is
    /// never skipped as a repeat.
    /// </summary>
    private Vector2 prevGo = new Vector2(float.MinValue, float.MinValue);
    private IActionObject target;
    private IActionObject aggressor;
    /// <summary>
    /// Kept at zero or more by SetAggressorCount, and reset to zero when the aggressor is cleared.
    /// </summary>
    public int aggressorCount = 0;
    private AIBehaviorAbstract aiBehavior;
    private BaseBuildings baseBuilding = new BaseBuildings();
    private int ID;
    private Vector2 pos;
    private bool islevelWasLoaded;

    void Awake()
    {
        ID = this.GetHashCode();
    }

    void OnLevelWasLoaded(int level){
        islevelWasLoaded = true;
    }

    void Start(){
        // The Guard behavior gets fireRange for both of its range arguments.
        aiBehavior = AIBehaviorAbstract.GetBehavior(AIBehaviorMode.Guard, this, fireRange, fireRange);
        World.world.SetObject(ID,this);        
		health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);
        mover.SetControlled(this);
        if(islevelWasLoaded)
            health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
        for(int i = 0; i < bullets.Length; i++)
            bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());
        if(World.world.IsTagContainsPlayerName(GetTag()))
            World.world.DeleteFogArea(GetPosition(),fieldOfViwe);
        // The AI runs on this coroutine when enabled; otherwise Update drives it every frame. Both
        // skip it unless the turret is Idle.
        if(AIBehaviorAbstract.IsEnabledAICoroutine)
            StartCoroutine("UpdateAIEn");
        if(fraction == World.FractionsEnum.None)
             Debug.LogWarning("[Turret] Unknown fraction: " + fraction);
    }

    #region IAction Object Implementation

    public int GetID(){ return ID;}

    public string GetTag() { return "Turret " +  World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString(); }

    public int GetHealth() { return health; }

    public void SetHealth(int value) { health = value;}

    public int GetFieldOfViwe() { return fieldOfViwe; }

    public Transform GetFreeSpacePoint() { return tr_freeSpace; }

    public int GetProgress() {return 0;}

    public void SetProgress(int percent){}

    public Point GetPosition() { return new Point(-(int)tr_trans.position.y, (int)tr_trans.position.x); }

    public Vector2 GetPositionVector2() { return tr_trans.position; }

    public Transform GetTransform() { return tr_trans; }
	
	public IUnit GetUnit() { return null; }

	public IBuilding GetBuilding() {return this;}

	public IMoveable GetMoveable() { return this;}

	public IFireable GetFireable() {return this;}

	public IActionObject GetTarget(){ return target; }

    public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends) { 
        
        this.fraction = fraction;
        this.fractionIndex = fractionIndex;
        if (friends != null) this.friends.AddRange(friends);
    }

    public int GetAggressorCount() { return aggressorCount; }

    public void SetAggressorCount(int count) {  aggressorCount = count < 0 ? 0 : count; }

    public void SetAggressor(IActionObject aggressor)
    {
        // The aggressor is also the target, so GetTarget and Rotate follow whatever was set last.
        this.aggressor = target = aggressor;
        aggressorCount = aggressor == null ? 0 : aggressorCount; // If Target == null when reset count
    }

    #endregion

    #region IIAction Object Fireable Implementation
     private IEnumerator DestroyAfter(){

		yield return new WaitForSeconds(World.DESTROY_AFTER);
		Destroy(gameObject);
	}

	public void Damage(int damage, IActionObject aggressor)
	{
		if(health <= 0) return;
		health -= damage;
		if(health <= 0){
			SoundController.instance.PlaySound(SoundsEnum.ExplosionMulti);
			AnimationPool.instance.ShowAnimation(Animations.ExplodeBuilding, tr_trans.position);
			BuildingRegistrator.UnRegistrate(ID, tr_trans.position, size, this);
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			StartCoroutine("DestroyAfter");
		}
	}

	public void StopFire()
	{
        Debug.Log("Stop Fire");
		state = UnitState.Idle;
		StopCoroutine("FireEn");
		BulletController.Stop(bullets);
        // Clearing prevGo lets the next Go to the same cell run again instead of being skipped as
        // a repeat.
        prevGo = new Vector2(float.MinValue ,float.MinValue);
	}

	public void Fire (Vector2 position)
	{
		// Only an idle turret starts the loop. FireEn sets state to Fire at once, so repeated
		// calls while shooting start no second loop.
		if(state == UnitState.Idle)
		{
			pos = position;
			StartCoroutine ("FireEn");
		}
	}

	private IEnumerator FireEn()
	{		
		state = UnitState.Fire;
        bool isStopFire = false;
		while(true)
		{
			for(int i = 0; i < bullets.Length; i++)
			{
                // Each bullet is fired only while the aggressor still exists and still stands on
                // the aimed cell. pos maps to a Point the same way GetPosition maps the turret, so
                // pos (7, -4) gives row 4, column 7.
                if(!World.world.IsActionObjectExists(aggressor))
                {
                    isStopFire = true;
					break;
                }
                if(aggressor != null && aggressor.GetPosition() != new Point(-(int)pos.y, (int)pos.x))
                {
                    isStopFire = true;
					break;
				}
                SoundController.instance.PlaySound(SoundsEnum.Cannon);
                bullets[i].Fly(pos);
			}
            if(isStopFire)
            {
                break;
            }
			// One volley fires every bullet once, then waits reloadingTime seconds.
			yield return new WaitForSeconds(reloadingTime);
		}
        if(isStopFire)
        {
			// A vanished aggressor is cleared along with its count. One that only moved is kept
			// and passed to the AI on its next idle update.
			if(!World.world.IsActionObjectExists(aggressor))
			{
				SetAggressor(null);
				SetAggressorCount(0);
			}			
            StopFire();
        }
    }

    #endregion

    #region IUserControlable Implementation

    public void Select(){ }

    public void Enter() {
        MainStore.intstance.SetBuilding(this); // Update building data structure

        MainStore.intstance.OpenStore();    
    }
    #endregion

    #region IBuilding Implementation

	public void Fix () {baseBuilding.Fix(this, creditsChanger);}
   
	public void StopFix () {creditsChanger.Stop();}

	public void StopTask() { creditsChanger.Stop(); }

	public bool IsDoingTask() { return creditsChanger.IsDoingTask(); }

	/// <summary>
	/// The turret offers nothing to build, yet Enter still opens the store with this building set.
	/// </summary>
	public bool CanBuild (string item) { return false; }

	public void BuildItem(string unit, string[] friends) {}

	public void OnCreditsCountingOver(){}
    #endregion

    #region IMoveable Implementation

    public bool IsStopAndFire ()
	{
        Debug.LogWarning("[Turret] This method dose not implemented and dont nedded");
        return false;
	}

    public void SetPath(List<Point> list)
    {
    }

    public void Go (Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false)
	{
        // The turret's own cell is ignored. new Vector2(column, -row) inverts GetPosition, so a
        // turret at row 3, column 5 skips (5, -3).
        if(toPosition == new Vector2(GetPosition().column, -GetPosition().row))
        {
            return;
		}
        // A repeat of the last cell is skipped unless the path mode reports a bad path.
        if(toPosition == prevGo && pathMode != PathFindMode.BadPathDetected)
        {
            return;
        }
        prevGo = toPosition;
        // Row is -y and column is x, matching GetPosition.
        int objID = World.world.GetObjectIDOnMap((int)(-toPosition.y), (int)toPosition.x);
        target = World.world.GetActionObject(objID);
        // With no object on the cell, firing stops, and SetAggressor(null) below resets the
        // aggressor count.
        if(target == null)
        {
			state = UnitState.Idle;
		    StopCoroutine("FireEn");
	        BulletController.Stop(bullets);
		}

        SetAggressor(target);
        hasAggressor = aggressor == null ? false : true;
        mover.WaitIdleAndGo(toPosition, target);
	}

    public void Rotate (Vector3 rotateTo, bool isFire)
    {
        Vector2 dir = ((Vector2)rotateTo - (Vector2)tr_trans.position).normalized;
        dir = World.Directions2D.MakeVector2OneOne(dir);
        // The mover gets the current aggressor before it turns, so the turn and any firing refer
        // to it.
        mover.SetTarget(aggressor);
		mover.RotateTo(dir, isFire);
	}

    public UnitState GetMoverState()
    {
        return mover.GetState();
    }

    private IEnumerator UpdateAIEn(){
        WaitForSeconds wait = new WaitForSeconds(AIBehaviorAbstract.UPDATE_AI_TIME);
        while(true)
        {
            if(state == UnitState.Idle)
            {
                aiBehavior.UpdateAI(aggressor);
            }
            yield return wait;
        }
    }

    private void Update(){
        if(state == UnitState.Idle && !AIBehaviorAbstract.IsEnabledAICoroutine)
        {
            aiBehavior.UpdateAI(aggressor);
        }
        // hasAggressor mirrors aggressor every frame, including after SetAggressor calls made
        // outside Go.
        hasAggressor = aggressor == null ? false : true;
    }
    #endregion
}
