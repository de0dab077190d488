/*
 * Runs a barracks building. On Start it registers itself with World and BuildingRegistrator, reads
 * its health from BuildingRegistrator.GetHealthRelevantConcrete, or takes full health after a
 * level load. It also starts its fraction-colored sphere and clears fog when the player owns it.
 * Orders go through creditsChanger: BuildItem records the item and passes its cost to Down, and
 * OnCreditsCountingOver then places a new unit on a free cell or unlocks an upgrade. Damage lowers
 * health and, at zero, plays effects, unregisters, broadcasts the destruction and destroys the
 * object after World.DESTROY_AFTER.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Barracks : MonoBehaviour, IBuilding, IActionObject
{
    #region Fields
    public Transform tr_trans = null;
    public Transform tr_freeSpace = null;
    public SphereAnimation sphereAnimation = null;

    public int price = 0;
    public int energy = 0;
    public int health = 0;
    public int fieldOfViwe = 2;
    public int percentProgress = 0;
    public int fractionIndex = 1;
    public World.FractionsEnum fraction = World.FractionsEnum.Atreides;
    public CreditsChanger creditsChanger = null;

    int ID;
    World.Dimensions size = World.Dimensions._2x2_;
    List<string> availbleItems = new List<string>() { "Soldier", "Infantry", "Trooper", "Troopers" };
    BaseBuildings baseBuilding = new BaseBuildings();
    string orderedItem;
    bool islevelWasLoaded;
    #endregion

    #region Methods
    // Use this for initialization
    void Awake()
    {
        // The hash code is the key used with World and BuildingRegistrator; Awake sets it before
        // Start needs it.
        ID = this.GetHashCode();
    }

    void OnLevelWasLoaded(int level)
    {
        // Read once in Start to decide whether the concrete-based health is replaced.
        islevelWasLoaded = true;
    }

    void Start()
    {
        World.world.SetObject(ID, this);

        // Health is read before the building registers its own cells at this position.
        health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);

        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);

        sphereAnimation.SetSphereByFracrion(fraction);
        sphereAnimation.Play();

        // After a level load, full health for this object name (taken from the tag by TagParser)
        // overrides the concrete-based value.
        if (islevelWasLoaded)
        {
            health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
        }

        // Only a barracks whose tag contains the player's name clears fog, over fieldOfViwe around
        // its grid cell.
        if (World.world.IsTagContainsPlayerName(GetTag()))
        {
            World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        }
    }

    #region Interface
    public int GetID()
    {
        return ID;
    }

    public string GetTag()
    {
        // With fractionIndex 2 the tag ends in " 2"; TagParser reads the object name and the
        // fraction with its number back from this format.
        return "Barracks " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex;
    }

    public int GetHealth()
    {
        return health;
    }

    public void SetHealth(int value)
    {
        health = value;
    }

    public int GetFieldOfViwe()
    {
        return fieldOfViwe;
    }

    public Transform GetFreeSpacePoint()
    {
        return tr_freeSpace;
    }

    public int GetProgress()
    {
        return percentProgress;
    }

    public void SetProgress(int percent)
    {
        percentProgress = percent;
    }

    public Point GetPosition()
    {
        // Grid coordinates: row is the negated y, column is x, both truncated by the int cast;
        // world (5, -3) gives row 3, column 5.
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

    /// <summary>
    /// A barracks is only a building, so the unit, moveable, fireable and target views all return
    /// null.
    /// </summary>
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
    /// Only fraction and fractionIndex are kept.
    /// </summary>
    public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends)
    {
        this.fraction = fraction;
        this.fractionIndex = fractionIndex;
    }

    IEnumerator DestroyAfter()
    {
        // The GameObject outlives its destruction broadcast by World.DESTROY_AFTER seconds.
        yield return new WaitForSeconds(World.DESTROY_AFTER);
        Destroy(this.gameObject);
    }

    public void Damage(int damage, IActionObject aggressor)
    {
        // A building already at or below zero health is waiting out its destroy delay; further hits
        // are ignored, so the effects, unregistering and the broadcast run once.
        if (health <= 0) return;
        health -= damage;
        if (health <= 0)
        {
            // On the hit that takes health to zero or below: sound, explosion at the building's
            // position, removal of its cells from BuildingRegistrator, then the broadcast while
            // the object still exists.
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

    #region Selecting
    public void Select()
    {
    }

    public void Enter()
    {
        // Entering opens the shared store with this barracks set as the current building.
        MainStore.intstance.SetBuilding(this);
        MainStore.intstance.OpenStore();
    }
    #endregion

    #region BaseBuilding
    public void Fix()
    {
        // Cost work is in BaseBuildings.Fix, which charges nothing at full health.
        baseBuilding.Fix(this, creditsChanger);
    }

    public void StopFix()
    {
        // Stopping a repair and stopping a build both stop the same creditsChanger.
        creditsChanger.Stop();
    }
    #endregion

    #region  CreatorBuilding
    public void StopTask()
    {
        creditsChanger.Stop();
    }

    public bool IsDoingTask()
    {
        return creditsChanger.IsDoingTask();
    }

    public bool CanBuild(string item)
    {
        // Exact match against the four names in availbleItems.
        return availbleItems.Contains(item);
    }

    public void BuildItem(string unit, string[] friends)
    {
        orderedItem = unit;
        // An "Upgrade X" order costs half of X's price with integer division, X being the second
        // space-separated word; a price of 125 gives 62. Any other order costs the full price.
        int cost = unit.Contains("Upgrade") ? ActionObjectInformation.GetPrice(unit.Split(' ')[1]) / 2 : ActionObjectInformation.GetPrice(unit);
        creditsChanger.Down(cost);
    }

    public void OnCreditsCountingOver()
    {
        // orderedItem must have been set by BuildItem. Plain items are placed; an upgrade adds the
        // unit named by its second word to the owning player's unlocked list, and only when the
        // tag carries the player's name.
        if (!orderedItem.Contains("Upgrade"))
        {
            PlaceItem(orderedItem);
        }
        else
        {
            if (World.world.IsTagContainsPlayerName(GetTag()))
            {
                string fractionAndIndex = TagParser.GetFractionAndNumber(GetTag());
                World.world.GetPlayer(fractionAndIndex).AddUlockedUnit(orderedItem.Split(' ')[1]);
            }
        }
    }

    IEnumerator PlaceItemLater(string item)
    {
        // Retries after one second; PlaceItem can schedule itself again, so placement keeps
        // retrying until a free cell appears.
        yield return new WaitForSeconds(1);
        PlaceItem(item);
    }

    void PlaceItem(string item)
    {
        GameObject itemPrefab = World.world.GetGameObject(item);
        Vector2 freeLocation = BuildingRegistrator.GetRandomFreeLocation(tr_trans.position, size);
        // With no free cell (zero), the finished unit waits a second for one.
        if (freeLocation == Vector2.zero)
        {
            Debug.LogWarning("No free location for:" + GetTag());
            StartCoroutine(PlaceItemLater(item));
            return;
        }
        // Unit depth is fixed at -7, and the unit is parented under World's unit container.
        GameObject unitObject = Instantiate(itemPrefab, new Vector3(freeLocation.x, freeLocation.y, -7f), Quaternion.identity);
        unitObject.transform.parent  = World.world.tr_unitParent;

        IActionObject unit = unitObject.GetComponent<IActionObject>();

        // The new unit inherits this building's fraction and index and gets the friend list World
        // holds for that fraction and number.
        unit.SetData(fraction, fractionIndex, World.world.GetFriends(TagParser.GetFractionAndNumber(GetTag())));
        Messenger.Broadcast<IActionObject>("On IAction Object Created", unit);

        // Reported only after a unit actually appears, not when placement is deferred.
        creditsChanger.OnItemPlaced();
    }
    #endregion
    #endregion
}
