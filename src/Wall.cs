/*
 * Runs a 1x1 wall segment that builds nothing; it only registers itself, takes damage and can be
 * repaired. Unlike the other buildings, its destruction plays no sound or explosion. It just
 * unregisters, broadcasts the destroyed event and is destroyed after World.DESTROY_AFTER seconds.
 */
using UnityEngine;
using System.Collections;

public class Wall : MonoBehaviour, IActionObject, IBuilding
{

	public Transform tr_trans;
	public int price;
	public int energy;
	public int health ;
	public int fieldOfViwe = 2;
	public int fractionIndex = 1;
	public World.FractionsEnum fraction;

	public CreditsChanger creditsChanger;

	private int ID;
	private World.Dimensions size = World.Dimensions._1x1_;
	private BaseBuildings baseBuilding = new BaseBuildings();
	private bool islevelWasLoaded;

	void Awake(){
		ID = this.GetHashCode();
	}

	void OnLevelWasLoaded(int level){
		islevelWasLoaded = true;
	}

	/// <summary>
	/// Registration uses the ID from Awake. Health is read from BuildingRegistrator before this
	/// wall registers its cell.
	/// </summary>
	void Start(){
		World.world.SetObject(ID,this);      
		health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
		BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);
		// On a loaded level, the health for "WallPoint" from ActionObjectInformation replaces the
		// value from BuildingRegistrator.
		if(islevelWasLoaded)
		health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
		if(World.world.IsTagContainsPlayerName(GetTag()))
		World.world.DeleteFogArea(GetPosition(),fieldOfViwe);
	}

	#region IAction Object Implementation

	public int GetID(){ return ID;}

	/// <summary>
	/// The tag starts with "WallPoint", not the class name, and Start passes this prefix to
	/// TagParser for the health lookup.
	/// </summary>
	public string GetTag() { return "WallPoint " +  World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString(); }

	public int GetHealth() { return health; }

	public void SetHealth(int value) { health = value;}

	public int GetFieldOfViwe() { return fieldOfViwe; }

	/// <summary>
	/// There is no separate free-space point, so the wall's own transform is returned.
	/// </summary>
	public Transform GetFreeSpacePoint() { return tr_trans; }

	public int GetProgress() { return 0;}

	public void SetProgress(int percent){  }

	public Point GetPosition() { return new Point(-(int)tr_trans.position.y, (int)tr_trans.position.x); }

	public Vector2 GetPositionVector2() { return tr_trans.position; }

	public Transform GetTransform() { return tr_trans; }
	
	public IUnit GetUnit() {return null;}

	public IBuilding GetBuilding() { return this;}

	public IMoveable GetMoveable() {return null; }

	public IFireable GetFireable() {return null;}

	public IActionObject GetTarget() {return null;}

	public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends) {

		this.fraction = fraction;
		this.fractionIndex = fractionIndex;
	}

	#endregion
	
	#region IIAction Object Fireable Implementation
	
	private IEnumerator DestroyAfter(){
		
		yield return new WaitForSeconds(World.DESTROY_AFTER);
		Destroy(gameObject);
	}
	
	public void Damage(int damage, IActionObject aggressor)
	{
		// Further hits after destruction are ignored. Health 10 and damage 25 leave -15 and run
		// the destruction steps once.
		if(health <= 0) return;
		health -= damage;
		if(health <= 0){
			BuildingRegistrator.UnRegistrate(ID, tr_trans.position, size, this);
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			StartCoroutine("DestroyAfter");
		}
	}
	
	public void Fire(Vector2 position)
	{
	}
	
	#endregion
	
	#region IUserControlable Implementation
	
	public void Select(){ }
	
	public void Enter() {
		
		// Fix, StopFix and IsDoingTask all go through creditsChanger, so only a wall that has one
		// is handed to the store.
		if(creditsChanger != null)
		{
			MainStore.intstance.SetBuilding(this); // Update building data structure
			MainStore.intstance.OpenStore();
		}
	}
	
	#endregion

	#region IBuilding Implementation

	public void Fix ()
	{
		baseBuilding.Fix(this, creditsChanger);
	}

	public void StopFix ()
	{
		creditsChanger.Stop();
	}

	public void StopTask(){ creditsChanger.Stop(); }

	public bool IsDoingTask(){ return creditsChanger.IsDoingTask(); }

	/// <summary>
	/// Nothing can be built here, so BuildItem and OnCreditsCountingOver do nothing.
	/// </summary>
	public bool CanBuild (string item)
	{
		return false;
	}

	public void BuildItem(string unit, string[] friends)
	{
	}

	public void OnCreditsCountingOver(){}
	#endregion
}
