/*
 * Runs a 3x2 production building with the same order flow as the starport but a longer unit list.
 * BuildItem charges the price through the shared CreditsChanger. OnCreditsCountingOver then places
 * the finished unit on a free neighboring cell or unlocks an upgraded unit for a player owner.
 * Start registers the building with World and BuildingRegistrator, starts its fraction sphere
 * animation and clears fog for a player owner. Damage unregisters it and destroys it after a
 * delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Vehicle : MonoBehaviour, IActionObject, IBuilding
{

	public Transform tr_trans;
	public Transform tr_freeSpace;
	public SphereAnimation sphereAnimation;
	public int price;
	public int energy;
	public int health ;
	public int fieldOfViwe = 2;
	public int percentProgress;
	public int fractionIndex = 1;

	public World.FractionsEnum fraction;
	
	public CreditsChanger creditsChanger;

	private int ID;
	private World.Dimensions size = World.Dimensions._3x2_;
	/// <summary>
	/// CanBuild accepts only these exact names; no "Upgrade &lt;unit&gt;" string is in this list.
	/// </summary>
	private List<string> availbleItems = new List<string>(){"Trike", "Quad", "Harverster",  "MCV", "Tank", "Launcher", "SiegeTank", "SonicTank", "Devastator", "Deviator"};
	private BaseBuildings baseBuilding = new BaseBuildings();
	private string orderedItem;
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
		// The sphere is chosen from the fraction value held when Start runs.
		sphereAnimation.SetSphereByFracrion(fraction);
		sphereAnimation.Play();
		// On a loaded level, the stock health for this type replaces the concrete-based value read
		// above.
		if(islevelWasLoaded)
		health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
		if(World.world.IsTagContainsPlayerName(GetTag()))
		World.world.DeleteFogArea(GetPosition(),fieldOfViwe);
	}

	#region IAction Object Implementation

	public int GetID(){ return ID;}

	public string GetTag() { return "Vehicle " +  World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString(); }

	public int GetHealth() { return health; }

	public void SetHealth(int value) { health = value;}

	public int GetFieldOfViwe() { return fieldOfViwe; }

	public Transform GetFreeSpacePoint() { return tr_freeSpace; }

	public int GetProgress() { return percentProgress;}

	public void SetProgress(int percent){ percentProgress = percent; }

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
		// Hits after destruction are ignored, so unregistering and the destroyed broadcast happen
		// once.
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
		// An upgrade costs half the named unit's price, using integer division. "Upgrade Tank"
		// reads "Tank", and a price of 125 gives 62.
		int price = unit.Contains("Upgrade") ? ActionObjectInformation.GetPrice(unit.Split(' ')[1])/2: ActionObjectInformation.GetPrice(unit);
		creditsChanger.Down(price);
	}

	public void OnCreditsCountingOver(){
		// Plain orders are placed as units. For an upgrade, only an owner whose tag holds a player
		// name gets the unit unlocked.
		if(!orderedItem.Contains("Upgrade"))
			PlaceItem(orderedItem);
		else if(World.world.IsTagContainsPlayerName(GetTag()))
		{
			// The fraction-and-number part of the tag selects the player.
			string fractionAndIndex = TagParser.GetFractionAndNumber(GetTag()); 

			World.world.GetPlayer(fractionAndIndex).AddUlockedUnit(orderedItem.Split(' ')[1]);
		}
	}

	/// <summary>
	/// PlaceItem calls this again while no cell is free, so the unit keeps waiting in one-second
	/// steps.
	/// </summary>
	private IEnumerator PlaceItemLater(string item){

		yield return new WaitForSeconds(1f);
		PlaceItem(item);
	}

	private void PlaceItem(string item)
	{
		GameObject prefab = World.world.GetGameObject(item);
		Vector2 freePlace = BuildingRegistrator.GetRandomFreeLocation(tr_trans.position, size);
		// If no free cell is found, the result is zero, and the finished unit waits a second for
		// one.
		if(freePlace == Vector2.zero){
			Debug.LogWarning("No free location for:" + GetTag());
			StartCoroutine(PlaceItemLater(item));
			return;
		}

		// Spawned at the free cell with z = -7, under the world's unit parent.
		GameObject newUnit = Instantiate(prefab, new Vector3(freePlace.x, freePlace.y, -7f),Quaternion.identity);
		newUnit.transform.parent = World.world.tr_unitParent;
		
		IActionObject actionObj = newUnit.GetComponent<IActionObject>();
		// Set before the unit's own Start runs, so it begins with this building's fraction, index
		// and the owner's friends.
		actionObj.SetData(fraction, fractionIndex, World.world.GetFriends(TagParser.GetFractionAndNumber(GetTag())));
		
		Messenger.Broadcast<IActionObject>("On IAction Object Created", actionObj);

		// The completion sound plays only for a player owner; OnItemPlaced then reports the
		// finished order.
		if(World.world.IsTagContainsPlayerName(GetTag()))
			SoundController.instance.PlaySound(SoundsEnum.ConstructionComplite);
		creditsChanger.OnItemPlaced();
	}
	#endregion
}
