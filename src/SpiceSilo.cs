/*
 * Runs a spice silo building that does only what the other buildings here share: it registers
 * itself and its 2x2 footprint with the world, takes health from the concrete beneath or from the
 * table after a level load, clears fog for its player, opens the store on Enter, and repairs
 * through creditsChanger. It reports no progress, target, mover or weapon, and Fire, BuildItem and
 * OnCreditsCountingOver do nothing.
 */
using UnityEngine;
using System.Collections;

public class SpiceSilo : MonoBehaviour, IBuilding, IActionObject
{
    public Transform tr_trans;
    public Transform tr_freeSpace;
    public SphereAnimation sphereAnimation;

    public int price;
    public int fieldOfViwe = 2;
    public int energy;
    public int health;
    public World.FractionsEnum fraction;
    public int fractionIndex = 1;
    public CreditsChanger creditsChanger;

    /// <summary>
    /// Footprint passed to BuildingRegistrator for registration, health and removal.
    /// </summary>
    private World.Dimensions size = World.Dimensions._2x2_;
    private int ID;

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

        // Health is derived from the concrete under the footprint, and is replaced by the full
        // table value below when the level was loaded.
        health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);
        
        sphereAnimation.SetSphereByFracrion(fraction);
        sphereAnimation.Play();

        if (islevelWasLoaded)
        {
            health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));            
        }

        // Only a silo whose tag belongs to the player clears fog around its cell.
        if (World.world.IsTagContainsPlayerName(GetTag()))World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
    }

    public int GetID()
    {
        return ID;
    }

    public string GetTag()
    {
        // Produces "SpiceSilo <fraction> <index>", which Start parses for the table health and the
        // ownership check.
        return "SpiceSilo " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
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
        return 0;
    }

    public void SetProgress(int percent)
    {
    }

    public Point GetPosition()
    {
        // Row is -y and column is x, each truncated toward zero; position (4.2, -7.9) gives row 7,
        // column 4.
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
        this.fraction = fraction;
        // The friends list is not stored, since the silo has no weapon.
        this.fractionIndex = fractionIndex;
    }

    IEnumerator DestroyAfter()
    {
        yield return new WaitForSeconds(World.DESTROY_AFTER);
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
            // The footprint is freed at once, while the object is removed only after
            // World.DESTROY_AFTER seconds.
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
        // Repair goes through BaseBuildings with this building's creditsChanger; StopFix and
        // StopTask stop that counter.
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
}
