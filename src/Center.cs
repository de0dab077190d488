/*
 * A 2x2 base building that registers itself on the world map and pays for new buildings through
 * its CreditsChanger. BuildItem starts the credit countdown. When CreditsChanger reaches the 90
 * percent tick, it calls OnCreditsCountingOver: a player's Center then shows a placement area,
 * while any other Center instantiates the building at the position given earlier to
 * SetCreatingBuildingPosition. CreateBuilding gives the new object this Center's fraction data,
 * clears the pending refund, unlocks follow-up buildings for players and broadcasts the creation.
 * Lethal damage unregisters the footprint and broadcasts the destruction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Center : MonoBehaviour, IBuilding, IActionObject {
    public Transform tr_trans, tr_freeSpace;
    public SphereAnimation sphereAnimation;
    public int price, energy, health, fieldOfViwe;
    public int percentProgress;
    public int fractionIndex;
    public World.FractionsEnum fraction;
    public CreditsChanger creditsChanger;
    public GameObject[] go_buildings;
    private int ID;
    private World.Dimensions size = World.Dimensions._2x2_;
    /// <summary>
    /// Items CanBuild accepts: every entry of Buildings.ArrayNotWallAndConrete plus WallPoint and
    /// Concrete2x2.
    /// </summary>
    List<string> availbleItems;
    /// <summary>
    /// The placement area shown to a player, destroyed whenever a new task starts or the Center
    /// dies.
    /// </summary>
    GameObject buildingArea;
    BaseBuildings baseBuilding;
    string orderedItem;
    /// <summary>
    /// Maps a placed item to the buildings a player gains from it; items missing here unlock
    /// nothing.
    /// </summary>
    Dictionary<string, string[]> buildingUnlocks;
    /// <summary>
    /// Read only on the non-player path of OnCreditsCountingOver.
    /// </summary>
    Vector3 buildingPositionForAI;

    public Center()
    {
        fieldOfViwe = 2;
        fractionIndex = 1;
        List<string> availbleBuildings = new List<string>(Buildings.ArrayNotWallAndConrete);
        availbleBuildings.Add("WallPoint");
        availbleBuildings.Add("Concrete2x2");
        availbleItems = availbleBuildings;
        baseBuilding = new BaseBuildings();
        Dictionary<string, string[]> unlocks = new Dictionary<string, string[]>();
        unlocks.Add("Windtrap", new string[] { "Refinery", "Outpost" });
        unlocks.Add("Refinery", new string[] { "SpiceSilo", "Vehicle", "Starport" });
        unlocks.Add("Outpost", new string[] { "Barracks", "WallPoint", "Turret", "R-Turret" });
        unlocks.Add("Vehicle", new string[] { "Repair", "Hi-Tech" });
        unlocks.Add("Starport", new string[] { "Palace" });
        buildingUnlocks = unlocks;
    }

	void Awake(){
		// Awake runs before Start, so the ID exists when Start registers it.
		ID = GetHashCode();
	}

	// connect data by scripts
	void Start () {
		// The object is added to the world before its cells are claimed, so IDs that Registrate
		// writes to the map can be resolved back to this Center.
		World.world.SetObject(ID, this);
		BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);

		sphereAnimation.SetSphereByFracrion(this.fraction);
		sphereAnimation.Play();

        // Fog is cleared only around a Center owned by the player.
        if (World.world.IsTagContainsPlayerName(GetTag()))
        {
            World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        }
	}

	public int GetID(){
		return ID;
	}

    public string GetTag()
    {
        // TagParser reads the fraction and number from this tag, and CreditsChanger keeps its
        // saved count only for tags containing "Center".
        return "Center " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex;
    }

    public int GetHealth(){
		return health;
	}

	public void SetHealth(int value){
		health = value;
	}

	public int GetFieldOfViwe(){
		return fieldOfViwe;
	}

	public Transform GetFreeSpacePoint(){
		return tr_freeSpace;
	}

	public int GetProgress(){
		return percentProgress;
	}

	public void SetProgress(int percent){
		percentProgress = percent;
	}

    public Point GetPosition()
    {
        // The row is the negated world y, the column the world x.
        return new Point(-(int)tr_trans.position.y, (int)tr_trans.position.x);
    }

    public Vector2 GetPositionVector2()
    {
        return tr_trans.position;
    }

    public Transform GetTransform()
    {
        return tr_trans;
    }

    public IUnit GetUnit()
    {
        return null;
    }

    public IBuilding GetBuilding()
    {
        return this;
    }

    public IMoveable GetMoveable()
    {
        return null;
    }

    public IFireable GetFireable()
    {
        return null;
    }

    public IActionObject GetTarget()
    {
        return null;
    }

    /// <summary>
    /// Sets the fraction and the fraction index of the center.
    /// </summary>
    /// <param name="fraction">Fraction.</param>
    /// <param name="fractionIndex">Fraction index.</param>
    /// <param name="friends">Friends.</param>
    public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends)
    {
        // The friends list is not stored.
        this.fraction = fraction;
        this.fractionIndex = fractionIndex;
    }

    IEnumerator DestroyAfter(){
		// The placement area goes at once; the Center itself lingers for World.DESTROY_AFTER
		// seconds.
		Destroy (buildingArea);
		yield return new WaitForSeconds (World.DESTROY_AFTER);
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Damage the center. If it dies it unregisters the center from map,
	/// broadcasts its destruction and destroyes it.
	/// </summary>
	/// <param name="damage">Damage.</param>
	/// <param name="aggressor">Aggressor.</param>
	public void Damage(int damage, IActionObject aggressor){
		// A Center already at zero or below ignores further hits, so the destruction steps run
		// only once.
		if (health <= 0) return;
		health -= damage;
		if (health <= 0) {
			SoundController.instance.PlaySound (SoundsEnum.ExplosionMulti);
			AnimationPool.instance.ShowAnimation (Animations.ExplodeBuilding, tr_trans.position);
			BuildingRegistrator.UnRegistrate (ID, tr_trans.position, size, this);
			Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
			StartCoroutine ("DestroyAfter");
		}
	}
	
	public void Fire(Vector2 position){
	}

    public void Select()
    {
    }

    public void Enter()
    {
        MainStore.intstance.SetBuilding(this);
        MainStore.intstance.OpenStore();
    }

    public void Fix(){
		Destroy (buildingArea);
		baseBuilding.Fix (this, creditsChanger);
	}

	public void StopFix(){
		creditsChanger.Stop ();
	}

	/// <summary>
	/// When no repair is running, CreditsChanger.Stop pays back any saved count by counting credits
	/// up again.
	/// </summary>
	public void StopTask(){
		Destroy (buildingArea);
		creditsChanger.Stop();
	}

	public bool IsDoingTask(){
		return creditsChanger.IsDoingTask();
	}
	
	public bool CanBuild(string item){
		return availbleItems.Contains(item);
	}

    public void SetCreatingBuildingPosition(Vector3 position)
    {
        buildingPositionForAI = position;
    }

	/// <summary>
	/// CreditsChanger.Down takes the price one credit per tick, after paying back the saved count
	/// of an unfinished earlier purchase.
	/// </summary>
	public void BuildItem(string unit, string[] friends){
		orderedItem = unit;
		Destroy (buildingArea);
		creditsChanger.Down (ActionObjectInformation.GetPrice(unit));
	}

	public void OnCreditsCountingOver(){
		if(World.world.IsTagContainsPlayerName(GetTag())){
			CreateBuildingArea (orderedItem);
		}else{
			CreateBuilding(orderedItem, buildingPositionForAI);
		}
	}

	void CreateBuildingArea(string building){
		// The area's offset from the Center depends on the footprint of the ordered item.
		World.Dimensions size = ActionObjectInformation.GetItemSize(building);
		Vector3 position = Vector3.zero;
		GameObject bArea = null;
		switch(size){
		case World.Dimensions._1x1_:
			bArea = World.world.GetGameObject("Building Area 1x1");
			position = tr_trans.position + (Vector3)World.Directions2D.UP_LEFT * 1.5f;
			break;
		case World.Dimensions._2x2_:
			bArea = World.world.GetGameObject("Building Area 2x2");
			position = tr_trans.position + (Vector3)World.Directions2D.UP_LEFT;
			break;
		case World.Dimensions._3x2_:
			bArea = World.world.GetGameObject("Building Area 3x2");
			position = tr_trans.position + new Vector3(World.Directions2D.LEFT.x / 2f, 
					   World.Directions2D.UP.y, 0);
			break;
		case World.Dimensions._3x3_:
			bArea = World.world.GetGameObject("Building Area 3x3");
			position = tr_trans.position + (Vector3)World.Directions2D.UP_LEFT * 1.5f;
			break;
		default:
			Debug.LogWarning("Unknown dimension: " + size);
			break;
		}
		GameObject area = Instantiate(bArea, 
		                             new Vector3(position.x, position.y, SpriteDepths.BUILDING_AREA), Quaternion.identity);
		area.GetComponent<BuildingArea>().willBeBuilding = building;
		SoundController.instance.PlaySound(SoundsEnum.ConstructionComplite);
		// save area to destroy it in case of a player do other stuff
		buildingArea = area;
	}

    /// <summary>
    /// Creates the building, assigns the fraction data to it
    /// and casts event On IAction Object Created.
    /// </summary>
    /// <param name="building">Name of the building to create.</param>
    /// <param name="position">Position of the building.</param>
	public void CreateBuilding(string building, Vector3 position){
		GameObject go = World.world.GetGameObject(building);
		GameObject newBuilding = Instantiate(go, position, Quaternion.identity);
        newBuilding.GetComponent<IActionObject>().SetData(fraction, fractionIndex, 
                                                     World.world.GetFriends(TagParser.GetFractionAndNumber(GetTag())));
        newBuilding.transform.parent = World.world.tr_buildingParent;
        
		// OnItemPlaced zeroes the saved count, so StopTask can no longer refund a placed building.
		creditsChanger.OnItemPlaced();
        
		// Unlocks go only to a player's Center and only for items listed in buildingUnlocks.
		if(World.world.IsTagContainsPlayerName(GetTag()) && buildingUnlocks.ContainsKey(building)){
            Player player = World.world.GetPlayer(TagParser.GetFractionAndNumber(GetTag()));
			string[] buildingArray = buildingUnlocks[building];
			for(int i = 0; i < buildingArray.Length; i++){
				player.AddUnlockedBuilding(buildingArray[i]);
			}
		}
		Messenger.Broadcast<IActionObject>("On IAction Object Created", newBuilding.GetComponent<IActionObject>());
	}

	public void RemoveBuildingArea(){
        if (buildingArea != null)
        {
		    Destroy(buildingArea);
        }
	}
}
