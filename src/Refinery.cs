/*
 * Runs a refinery building that keeps one linked harvester alive and turns harvesters' spice into
 * credits. Start registers it, computes the unload cell and starts CreateHarversterEn, which after
 * five seconds spawns a harvester on a free cell around the building, links it back and then
 * starts CheckHarversterEn. That watcher checks every two seconds and re-runs creation once the
 * linked harvester is gone. TakeHarverster docks one harvester at a time and empties its map cell;
 * TakeHarversterEn then parks it on the unload cell, credits its spice, waits, and puts it back
 * out. isBusy and takenHarverster describe the docked harvester between those steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Refinery : MonoBehaviour, IBuilding, IActionObject
{
    public Transform tr_trans;
    public Transform tr_unload;
    public Transform tr_freeSpace;
    public SphereAnimation sphereAnimation;

    public int price;
    public int fieldOfViwe = 2;
    public int energy;
    public int health;
    public int percentProgress;
    public World.FractionsEnum fraction;
    public int fractionIndex = 1;

    public CreditsChanger creditsChanger;
    /// <summary>
    /// Grid cell a docked harvester is placed on, set once in Start from the building centre.
    /// </summary>
    public Point unloadPosition;

    /// <summary>
    /// True from a successful TakeHarverster until the unloaded harvester is back on the map; any
    /// other harvester is refused meanwhile.
    /// </summary>
    public bool isBusy;

    private World.Dimensions size = World.Dimensions._3x2_;
    private int ID;
    /// <summary>
    /// The harvester this refinery spawned and watches; it is re-created once it no longer exists.
    /// </summary>
    private Harverster linkedHarverster;
    /// <summary>
    /// The harvester currently docked, which may be a different one from the linked harvester.
    /// </summary>
    private Harverster takenHarverster;

    private BaseBuildings baseBuilding = new BaseBuildings();
    private bool islevelWasLoaded;

    void Awake()
    {
        ID = GetHashCode();
    }

    void OnLevelWasLoaded(int level)
    {
        islevelWasLoaded = true;
    }

    void Start()
    {
        World.world.SetObject(ID, this);

        health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);

        sphereAnimation.SetSphereByFracrion(fraction);
        sphereAnimation.Play();

        if (islevelWasLoaded)
        {
            health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
        }

        if (World.world.IsTagContainsPlayerName(GetTag()))World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        
        unloadPosition = GetUnloadPosition(tr_trans.position);
        StartCoroutine("CreateHarversterEn");
    }

    IEnumerator CreateHarversterEn()
    {        
        // Five seconds pass before each harvester is made, both at start and after a loss.
        yield return new WaitForSeconds(5);

        GameObject goHarverster = World.world.GetGameObject("Harverster");
        Vector2 freeLocation;
        // With no free cell around (zero), the harvester waits a second for one.
        while ((freeLocation = BuildingRegistrator.GetRandomFreeLocation(tr_trans.position, size)) == Vector2.zero)
            yield return new WaitForSeconds(1);

        GameObject go = Instantiate(goHarverster, new Vector3(freeLocation.x, freeLocation.y, -7), Quaternion.identity);
        go.transform.parent = World.world.tr_unitParent;
        IActionObject ao = go.GetComponent<IActionObject>();
        // The new harvester takes this building's fraction and index, plus the friends the world
        // lists for that fraction and number.
        ao.SetData(fraction, fractionIndex, World.world.GetFriends(TagParser.GetFractionAndNumber(GetTag())));

        linkedHarverster = ao as Harverster;
        linkedHarverster.SetRefinery(this);

        Messenger.Broadcast<IActionObject>("On IAction Object Created", ao);
        StopCoroutine("CreateHarversterEn");
        // The watcher starts only once a harvester exists; an earlier one that asked for this
        // harvester stops, so one watcher runs.
        StopCoroutine("CheckHarversterEn");
        StartCoroutine("CheckHarversterEn");
    }

    IEnumerator CheckHarversterEn()
    {
        WaitForSeconds wait = new WaitForSeconds(2);

        while (true)
        {
            yield return wait;

            if (!World.world.IsActionObjectExists(linkedHarverster))
            {
                StopCoroutine("CreateHarversterEn");
                StartCoroutine("CreateHarversterEn");
                // The extra seven seconds outlast the five-second delay before a new harvester
                // appears, so the watcher does not restart creation while it is pending.
                yield return new WaitForSeconds(7f);
            }
        }
    }

    public Point GetUnloadPosition(Vector2 buildingCenter)
    {
        // The offset is DOWN_RIGHT with its vertical part halved, and absolute values turn
        // negative world y into a positive row. Taking DOWN_RIGHT as (1, -1) for illustration,
        // centre (10, -6) gives v (1, -0.5), column 11 and row 6.5, so Point(6, 11) after
        // truncation.
        Vector2 v = new Vector2(World.Directions2D.DOWN_RIGHT.x, World.Directions2D.DOWN_RIGHT.y / 2);

        float col = Mathf.Abs(buildingCenter.x + v.x);
        float row = Mathf.Abs(buildingCenter.y + v.y);

        return new Point((int)row, (int)col);
    }

    public int GetID()
    {
        return ID;
    }

    public string GetTag()
    {
        return "Refinery " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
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
        return new Point((int)-tr_trans.position.y, (int)tr_trans.position.x);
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

    public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends)
    {
        // Friends are not kept here; the spawned harvester gets them from the world instead.
        this.fraction = fraction;
        this.fractionIndex = fractionIndex;
    }

    IEnumerator DestroyAfter()
    {
        yield return new WaitForSeconds(World.DESTROY_AFTER);
        // A harvester still docked is destroyed together with the building.
        if (isBusy)Destroy(takenHarverster.gameObject);       
        Destroy(gameObject);
    }

    public void Damage(int damage, IActionObject aggressor)
    {
        // Once destroyed, further hits are ignored, so the destruction sequence runs only once.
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

    public void Fire(Vector2 position)
    {

    }

    public void Select()
    {
    }

    public void Enter()
    {
        MainStore.intstance.SetBuilding(this);
        MainStore.intstance.OpenStore();
    }

    public void Fix()
    {
        baseBuilding.Fix(this, creditsChanger);
    }

    public void StopFix()
    {
        creditsChanger.Stop();
    }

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
        return false;
    }

    public void BuildItem(string unit, string[] friends)
    {
    }

    public void OnCreditsCountingOver()
    {

    }

    IEnumerator TakeHarversterEn(Harverster harvester)
    {
        isBusy = true;
        takenHarverster = harvester;
        // Parks the harvester on the unload cell, with z one less than the building's.
        harvester.tr_trans.position = new Vector3(unloadPosition.column, -unloadPosition.row, tr_trans.position.z - 1);
        
        harvester.harversterBase.Rotate(harvester.tr_trans, World.Directions2DEnum.Down);
        // Stops any running credits task, such as a repair, before the spice is counted in.
        StopTask();
        
        creditsChanger.Up(harvester.spice);
        // Unloading time scales with the load at 0.05 s per spice unit; 700 spice waits 35 s.
        yield return new WaitForSeconds(harvester.spice * .05f);

        Vector2 freePos;
        // The unloaded harvester stays inside until a cell around is free.
        while ((freePos = BuildingRegistrator.GetRandomFreeLocation(tr_trans.position, size)) == Vector2.zero)
            yield return new WaitForSeconds(1);
        harvester.tr_trans.position = new Vector3(freePos.x, freePos.y, SpriteDepths.UNITS);
        // The harvester is told it has unloaded only after it is back on a map cell.
        harvester.HasUploaded();
        
        isBusy = false;
        takenHarverster = null;
    }


    public bool TakeHarverster(Harverster harvester)
    {
        // Refuses null, an empty harvester, or any harvester while another one is docked; false
        // means nothing changed.
        if (harvester != null && !isBusy && harvester.spice > 0)
        {
            // Overwrites the harvester's map cell with -1 before docking starts.
            World.world.SetObjectIDToMap(-1, harvester.GetPosition().row, harvester.GetPosition().column, this);
            StartCoroutine(TakeHarversterEn(harvester));

            return true;
        }

        return false;
    }
}
