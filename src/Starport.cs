/*
 * Runs a production building. Enter opens the store with this building selected. BuildItem records
 * the order and has the shared CreditsChanger charge for it. When that counting ends,
 * OnCreditsCountingOver either places the unit or unlocks an upgraded unit for a player owner.
 * Placement asks BuildingRegistrator for a free cell around the 3x3 footprint and retries each
 * second while none exists. Start registers the object under an ID set in Awake, and Damage
 * unregisters it at zero health before a delayed Destroy.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Factory building with a 3x3 footprint that sells the units in availbleItems and "Upgrade
/// &lt;unit&gt;" items, and places each finished unit on a random free cell next to it.
/// </summary>
public class Starport : MonoBehaviour, IActionObject, IBuilding {

	public Transform tr_trans;
	public Transform tr_freeSpace;
	public int price;
	public int energy;
	public int health ;
	public int fieldOfViwe = 2;
	public int percentProgress;
	public int fractionIndex = 1;
	public World.FractionsEnum fraction;

	public CreditsChanger creditsChanger;

	private int ID;
	private World.Dimensions size = World.Dimensions._3x3_;
	private List<string> availbleItems = new List<string>(){"Trike", "Quad", "Harverster", "Tank", "SiegeTank", "Launcher"};
	private BaseBuildings baseBuilding = new BaseBuildings();
	private string orderedItem;
	/// <summary>
	/// Set by OnLevelWasLoaded; when true, Start replaces the concrete-based health with the stock
	/// health for this object type.
	/// </summary>
	private bool islevelWasLoaded;

	void Awake(){
		ID = this.GetHashCode();
	}

	void OnLevelWasLoaded(int level){
		islevelWasLoaded = true;
	}

	void Start(){
		World.world.SetObject(ID,this);      
		health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
		BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);
		if(islevelWasLoaded)
		health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
		if(World.world.IsTagContainsPlayerName(GetTag()))
		World.world.DeleteFogArea(GetPosition(),fieldOfViwe);
	}

	#region IAction Object Implementation

	public int GetID(){ return ID;}

	/// <summary>
	/// The tag is type, fraction string and index separated by spaces, so fractionIndex 2 gives
	/// "Starport &lt;fraction&gt; 2". TagParser and the player-name check read it back.
	/// </summary>
	public string GetTag() { return "Starport " +  World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString(); }

	public int GetHealth() { return health; }

	public void SetHealth(int value) { health = value;}

	public int GetFieldOfViwe() { return fieldOfViwe; }

	public Transform GetFreeSpacePoint() { return tr_freeSpace; }

	public int GetProgress() { return percentProgress;}

	public void SetProgress(int percent){ percentProgress = percent; }

	/// <summary>
	/// Maps the world position to a grid Point with row = -(int)y and column = (int)x. The cast
	/// truncates toward zero, so position (5.6, -3.4) gives row 3, column 5.
	/// </summary>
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

	private System.Collections.IEnumerator DestroyAfter(){

		yield return new WaitForSeconds(World.DESTROY_AFTER);
		Destroy(gameObject);
	}

	public void Damage(int damage, IActionObject aggressor)
	{
		// Once health is at or below zero, further hits are ignored, so the destruction steps run
		// only once. For example, health 50 and damage 60 leave -10 and trigger them.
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

	public void Fire(Vector2 position)
	{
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

	public bool CanBuild (string item)
	{
		return availbleItems.Contains(item);
	}

	public void BuildItem(string unit, string[] friends)
	{
		orderedItem = unit;
		// The price is charged over time, and OnCreditsCountingOver places the unit when the
		// counting finishes. An upgrade, "Upgrade <unit>", costs half the unit's price.
		creditsChanger.Down(unit.Contains("Upgrade") ? ActionObjectInformation.GetPrice(unit.Split(' ')[1])/2 : ActionObjectInformation.GetPrice(unit));
	}

	public void OnCreditsCountingOver(){
		// For "Upgrade Tank", the word after the first space, "Tank", is unlocked for the owning
		// player. An owner whose tag holds no player name gets nothing here.
		if(!orderedItem.Contains("Upgrade"))
			PlaceItem(orderedItem);
		else if(World.world.IsTagContainsPlayerName(GetTag()))
			World.world.GetPlayer(TagParser.GetFractionAndNumber(GetTag())).AddUlockedUnit(orderedItem.Split(' ')[1]);
	}

	/// <summary>
	/// Retries placement after one second. PlaceItem schedules this again while no cell is free, so
	/// the unit appears once a cell opens.
	/// </summary>
	private System.Collections.IEnumerator PlaceItemLater(string item){

		yield return new WaitForSeconds(1f);
		PlaceItem(item);
	}

	private void PlaceItem(string item)
	{
		GameObject prefab = World.world.GetGameObject(item);
		Vector2 freePlace = BuildingRegistrator.GetRandomFreeLocation(tr_trans.position, size);
		// A zero vector means no free cell was found; the finished unit waits a second for one.
		if(freePlace == Vector2.zero){
			Debug.LogWarning("No free location for:" + GetTag());
			StartCoroutine(PlaceItemLater(item));
			return;
		}

		GameObject newUnit = Instantiate(prefab, new Vector3(freePlace.x, freePlace.y, -7f),Quaternion.identity);
		newUnit.transform.parent = World.world.tr_unitParent;
		
		IActionObject actionObj = newUnit.GetComponent<IActionObject>();
		// Unity runs SetData right after Instantiate, before the unit's own Start, so the unit
		// begins with this building's fraction, index and the owner's friends.
		actionObj.SetData(fraction, fractionIndex, World.world.GetFriends(TagParser.GetFractionAndNumber(GetTag())));
		
		Messenger.Broadcast<IActionObject>("On IAction Object Created", actionObj);

		if(World.world.IsTagContainsPlayerName(GetTag()))
			SoundController.instance.PlaySound(SoundsEnum.ConstructionComplite);
		// Only reached after a successful placement, so the CreditsChanger hears that the order is
		// done only once the unit exists.
		creditsChanger.OnItemPlaced();
	}
	#endregion
}
