/*
 * A 3x3 building with the same life cycle as the other production buildings. Start enters it in
 * the world table and sets health from the registrator or, after a level load, from
 * ActionObjectInformation. It then registers its footprint, starts its sphere animation and clears
 * fog for a player owner. An order runs from BuildItem, which stores the name and has
 * creditsChanger charge its full price, to OnCreditsCountingOver, which always places the ordered
 * unit beside the building. Its item list is empty, so CanBuild returns false for every name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Palace : MonoBehaviour, IBuilding, IActionObject
{
    public Transform tr_trans;
    public Transform tr_freeSpace;
    public SphereAnimation sphereAnimation;

    //Editable
    public int price;
    public int energy;
    public int health;
    public int fieldOfViwe = 2;
    public int percentProgress;
    public World.FractionsEnum fraction;
    public int fractionIndex = 1;
    public CreditsChanger creditsChanger;


    //Construction
    private int ID;
    /// <summary>
    /// The 3x3 size goes to every registrator call and to the free-location search, so it sets both
    /// the occupied cells and where units appear.
    /// </summary>
    private World.Dimensions size = World.Dimensions._3x3_;

    private List<string> availbleItems = new List<string>();
    private BaseBuildings baseBuilding = new BaseBuildings();
    /// <summary>
    /// This holds the last order only and is null until BuildItem runs; OnCreditsCountingOver
    /// places whatever name it holds, with no upgrade handling.
    /// </summary>
    private string orderedItem;

    private bool islevelWasLoaded;

    private void Awake()
    {
        ID = GetHashCode();
    }

    private void OnLevelWasLoaded(int level)
    {
        islevelWasLoaded = true;
    }

    private void Start()
    {
        World.world.SetObject(ID, this);

        // When islevelWasLoaded is true, the health read here is overwritten below by the
        // catalogue value.
        health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);

        sphereAnimation.SetSphereByFracrion(fraction);
        sphereAnimation.Play();

        if (islevelWasLoaded == true)
        {
            health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
        }

        if (World.world.IsTagContainsPlayerName(GetTag()) == true)
        {
            World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        }
    }

    #region IActionObject
    public int GetID() { return ID; }
    public string GetTag()
    {
        return "Palace" + " " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
    }
    public int GetHealth() { return health; }
    public void SetHealth(int value) { health = value; }
    public int GetFieldOfViwe() { return fieldOfViwe; }
    public Transform GetFreeSpacePoint() { return tr_freeSpace; }
    public int GetProgress() { return percentProgress; }
    public void SetProgress(int percent) { percentProgress = percent; }

    /// <summary>
    /// The grid mapping is row = -y and column = x, each truncated, so (10.9, -4.5) gives Point(4,
    /// 10).
    /// </summary>
    public Point GetPosition() { return new Point((int)-tr_trans.position.y, (int)tr_trans.position.x); }
    public Vector2 GetPositionVector2() { return tr_trans.position; }
    public Transform GetTransform() { return tr_trans; }

    public IUnit GetUnit() { return null; }
    public IBuilding GetBuilding() { return this; }
    public IMoveable GetMoveable() { return null; }
    public IFireable GetFireable() { return null; }
    public IActionObject GetTarget() { return null; }

    public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends)
    {
        this.fraction = fraction;
        this.fractionIndex = fractionIndex;
    }

    private IEnumerator DestroyAfter()
    {
        yield return new WaitForSeconds(World.DESTROY_AFTER);

        Destroy(gameObject);
    }

    /// <summary>
    /// Hits after death, within the one second delay, are ignored, so destruction is broadcast once.
    /// </summary>
    public void Damage(int damage, IActionObject aggressor)
    {
        if (health <= 0) return;
        health -= damage;

        if (health <= 0)
        {
            SoundController.instance.PlaySound(SoundsEnum.ExplosionMulti);
            AnimationPool.instance.ShowAnimation(Animations.ExplodeBuilding, tr_trans.position);
            BuildingRegistrator.UnRegistrate(ID, tr_trans.position, size, this);
            Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);

            StartCoroutine("DestroyAfter");
        }
    }

    public void Fire(Vector2 position) { }

    public void Select() { }
    #endregion

    public void Enter()
    {
        MainStore.intstance.SetBuilding(this);
        MainStore.intstance.OpenStore();
    }

    #region IBuilder
    public void Fix() { baseBuilding.Fix(this, creditsChanger); }
    public void StopFix() { creditsChanger.Stop(); }

    public void StopTask() { creditsChanger.Stop(); }
    public bool IsDoingTask() { return creditsChanger.IsDoingTask(); }

    public bool CanBuild(string item) { return availbleItems.Contains(item); }
    public void BuildItem(string unit, string[] friends)
    {
        orderedItem = unit;
        // Unlike HiTech, no "Upgrade" prefix is recognised here; the whole order string is priced
        // as one name.
        creditsChanger.Down(ActionObjectInformation.GetPrice(unit));
    }
    #endregion

    /// <summary>
    /// Runs when creditsChanger finishes the count started in BuildItem; placement may be put off
    /// one second at a time until a free spot appears.
    /// </summary>
    public void OnCreditsCountingOver() { PlaceItem(orderedItem); }
    /// <summary>
    /// PlaceItem starts another retry whenever no spot is found, so this loop lasts until a
    /// location turns up or the object's coroutines stop with its destruction.
    /// </summary>
    private IEnumerator PlaceItemLater(string item)
    {
        yield return new WaitForSeconds(1f);
        PlaceItem(item);
    }
    private void PlaceItem(string item)
    {
        GameObject item_go = World.world.GetGameObject(item);
        // The free location is searched around the 3x3 footprint; at zero none was found, and the
        // finished unit waits a second for one.
        var pos = BuildingRegistrator.GetRandomFreeLocation(tr_trans.position, size);
        if (pos == Vector2.zero) { Debug.LogWarning("No free location for:" + GetTag()); StartCoroutine(PlaceItemLater(item)); return; }
        var unitObject = Instantiate(item_go, new Vector3(pos.x, pos.y, -7f), Quaternion.identity);
        unitObject.transform.parent = World.world.tr_unitParent;
        var action_object = unitObject.GetComponent<IActionObject>();

        // The friend list is looked up in the world by the fraction-and-number part of this
        // building's tag.
        action_object.SetData(fraction, fractionIndex, World.world.GetFriends(TagParser.GetFractionAndNumber(GetTag())));
        Messenger.Broadcast<IActionObject>("On IAction Object Created", action_object);

        if (World.world.IsTagContainsPlayerName(GetTag()) == true)
        {
            SoundController.instance.PlaySound(SoundsEnum.ConstructionComplite);
        }

        // creditsChanger is told that the item exists only after a placement succeeds.
        creditsChanger.OnItemPlaced();
    }
}
