/*
 * A 2x2 production building for the items in its list, which also unlocks items for its owner
 * through upgrade orders. Start enters it in the world table, sets health from
 * BuildingRegistrator.GetHealthRelevantConcrete or, after a level load, from
 * ActionObjectInformation, then registers the footprint and clears fog for a player owner. An
 * order runs from BuildItem, which stores the item and has creditsChanger charge its cost, to
 * OnCreditsCountingOver, which places the unit beside the building or unlocks it. The killing hit
 * plays effects, unregisters the building and destroys it after World.DESTROY_AFTER seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HiTech : MonoBehaviour, IBuilding, IActionObject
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
    private World.Dimensions size = World.Dimensions._2x2_;

    /// <summary>
    /// CanBuild matches whole names only, so an order string such as "Upgrade Thopter" is not found
    /// in this list.
    /// </summary>
    private List<string> availbleItems = new List<string> { "Carryall", "Thopter" };
    private BaseBuildings baseBuilding = new BaseBuildings();
    /// <summary>
    /// BuildItem sets this and OnCreditsCountingOver reads it once payment finishes; only one order
    /// is held, so a new BuildItem call replaces the previous one.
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

        // Health is read before Registrate; after a level load it is replaced by the catalogue
        // value for the object name parsed from the tag.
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
        return "Hi-Tech" + " " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
    }
    public int GetHealth() { return health; }
    public void SetHealth(int value) { health = value; }
    public int GetFieldOfViwe() { return fieldOfViwe; }
    public Transform GetFreeSpacePoint() { return tr_freeSpace; }
    public int GetProgress() { return percentProgress; }
    public void SetProgress(int percent) { percentProgress = percent; }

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

    public void Damage(int damage, IActionObject aggressor)
    {
        if (health <= 0) return;
        health -= damage;

        // A second hit during the delay returns above, so the building is unregistered, announced
        // and destroyed once.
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
        // An order of the form "Upgrade <name>" costs half the price of the word after the first
        // space. With a price of 300 the upgrade charges 150, and integer division turns 301 into
        // 150 as well.
        int cost = unit.Contains("Upgrade")
            ? ActionObjectInformation.GetPrice(unit.Split(' ')[1]) / 2
            : ActionObjectInformation.GetPrice(unit);
        creditsChanger.Down(cost);
    }
    #endregion

    public void OnCreditsCountingOver()
    {
        // orderedItem must have been set by BuildItem before this runs. Contains is case-sensitive
        // and matches anywhere in the string. An upgrade that finishes for an owner who is not a
        // player places nothing and unlocks nothing.
        if (!orderedItem.Contains("Upgrade"))
        {
            PlaceItem(orderedItem);
        }
        else if (World.world.IsTagContainsPlayerName(GetTag()) == true)
        {
            string fractionAndNumber = TagParser.GetFractionAndNumber(GetTag());
            // The unlocked unit is the second space-separated word of the order.
            World.world.GetPlayer(fractionAndNumber).AddUlockedUnit(orderedItem.Split(' ')[1]);
        }
    }
    private IEnumerator PlaceItemLater(string item)
    {
        yield return new WaitForSeconds(1f);
        PlaceItem(item);
    }
    private void PlaceItem(string item)
    {
        GameObject item_go = World.world.GetGameObject(item);
        // The spawn point is random and free near the footprint. Vector2.zero means none was
        // found, and the finished unit waits a second for one.
        var pos = BuildingRegistrator.GetRandomFreeLocation(tr_trans.position, size);
        if (pos == Vector2.zero) { Debug.LogWarning("No free location for:" + GetTag()); StartCoroutine(PlaceItemLater(item)); return; }
        // The new unit is parented under the world's unit container, gets this building's
        // fraction, index and its owner's friend list, and then its creation is broadcast.
        var unitObject = Instantiate(item_go, new Vector3(pos.x, pos.y, -7f), Quaternion.identity);
        unitObject.transform.parent = World.world.tr_unitParent;
        var action_object = unitObject.GetComponent<IActionObject>();

        action_object.SetData(fraction, fractionIndex, World.world.GetFriends(TagParser.GetFractionAndNumber(GetTag())));
        Messenger.Broadcast<IActionObject>("On IAction Object Created", action_object);

        if (World.world.IsTagContainsPlayerName(GetTag()) == true)
        {
            SoundController.instance.PlaySound(SoundsEnum.ConstructionComplite);
        }

        // This runs only after a unit is actually placed, so a deferred placement reports when a
        // retry succeeds; upgrade orders end without this call.
        creditsChanger.OnItemPlaced();
    }
}
