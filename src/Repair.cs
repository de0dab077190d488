/*
 * Runs a repair bay that takes in one damaged unit of its own player, hides it, and restores its
 * full health through the credits counter. TakeUnit accepts a unit only when it is hurt, owned by
 * the same player, and nothing is held or counting. It then stops the unit firing, deactivates it,
 * empties its map cell and starts creditsChanger.Down(30). When the count completes,
 * OnCreditsCountingOver sets the unit to its table health and DeployUnit puts it back on a free
 * cell around the building. Fix and StopTask release a held unit early without healing it.
 */
using UnityEngine;
using System.Collections;

public class Repair : MonoBehaviour, IBuilding, IActionObject
{
    public Transform tr_trans;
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
    /// True from TakeUnit until DeployUnit places the unit back; blocks taking a second unit.
    /// </summary>
    public bool isBusy;

    private World.Dimensions size = World.Dimensions._3x2_;
    private int ID;
    /// <summary>
    /// Unit currently held; Fix, StopTask and Damage read it to release the unit.
    /// </summary>
    private IActionObject repairUnit;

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

        // Health is derived from the concrete under the footprint, and is replaced by the table
        // value below after a level load.
        health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);

        sphereAnimation.SetSphereByFracrion(fraction);
        sphereAnimation.Play();

        if (islevelWasLoaded) 
        {
            health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));            
        }

        if (World.world.IsTagContainsPlayerName(GetTag()))World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
    }
        
    public int GetID()
    {
        return ID;
    }

    public string GetTag()
    {
        return "Repair " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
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
        this.fraction = fraction;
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
            BuildingRegistrator.UnRegistrate(ID, tr_trans.position, size, this);
            // A unit held inside comes out unrepaired.
            DeployUnit(repairUnit);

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
        // The held unit leaves first, because building repair then starts on the same
        // creditsChanger.
        DeployUnit(repairUnit);
        baseBuilding.Fix(this, creditsChanger);
    }

    public void StopFix()
    {
        creditsChanger.Stop();
    }

    public void StopTask()
    {
        creditsChanger.Stop();
        // Stopping the count releases the unit with its health unchanged.
        DeployUnit(repairUnit);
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
        if (repairUnit != null)
        {            
            // Full health comes from the information table, keyed by the object name parsed from
            // the unit's tag.
            int healthToSet = ActionObjectInformation.GetHealth(TagParser.GetObjectName(repairUnit.GetTag()));
            repairUnit.SetHealth(healthToSet);
            DeployUnit(repairUnit);
        }
    }

    public bool IsBusy()
    {
        return isBusy;
    }

    public void TakeUnit(IActionObject unit)
    {
        // A unit already at full table health is not taken.
        if (unit.GetHealth() == ActionObjectInformation.GetHealth(TagParser.GetObjectName(unit.GetTag())))
            return;

        // Units of another player are refused.
        if (!World.world.IsSamePlayer(GetTag(), unit.GetTag()))return;
               
        // While busy, or while any credits task runs, including building repair, the unit is left
        // outside.
        if (!isBusy && !IsDoingTask())
        {           
            repairUnit = unit;
            GameObject goUnit = (unit as MonoBehaviour).gameObject;

            if (unit is IFireable)
            {
                // A fireable unit stops shooting and forgets its aggressor before it is hidden.
                unit.GetFireable().StopFire();
                unit.GetFireable().SetAggressor(null);
            }

            goUnit.SetActive(false);

            World.world.DeselectMapItems();
            // Overwrites the unit's map cell with -1 while it is inside.
            World.world.SetObjectIDToMap(-1, unit.GetPosition().row, unit.GetPosition().column, unit);
            isBusy = true;
            creditsChanger.Down(30);
        }        
    }

    IEnumerator DeployUnitLater(IActionObject unit)
    {
        // Retries after one second; DeployUnit schedules another retry while no cell is free.
        yield return new WaitForSeconds(1f);
        DeployUnit(unit);
    }

    void DeployUnit(IActionObject unit)
    {
        // Does nothing when nothing is held or the unit is null, so calls after release have no
        // effect.
        if (isBusy && unit != null)
        {
            Vector2 pos = BuildingRegistrator.GetRandomFreeLocation(tr_trans.position, size);
            GameObject goUnit = (unit as MonoBehaviour).gameObject;
            Transform trUnit = goUnit.transform;

            // A zero vector is treated as "no free cell": the unit stays inside, and release is tried
            // again a second later.
            if (pos == Vector2.zero)
            {
                Debug.LogWarning("No free location for:" + GetTag());
                StartCoroutine(DeployUnitLater(unit));
                return;
            }
            
            // Moves the unit to the free spot but keeps its own z.
            trUnit.position = new Vector3(pos.x, pos.y, trUnit.position.z);
            // Registers the unit on the grid cell of its new spot, row -y and column x.
            World.world.SetObjectIDToMap(unit.GetID(), -(int)pos.y, (int)pos.x, unit);
            
            goUnit.SetActive(true);
            // Hiding the unit stopped its AI coroutine (a harvester's busy-refinery check), so it is
            // started again.
            if (unit.GetFireable() != null) (unit as MonoBehaviour).StartCoroutine("UpdateAIEn");
            else if (unit is Harverster) (unit as MonoBehaviour).StartCoroutine("CheckStopedHarverster");
            // Tells the credits counter the item has been placed.
            creditsChanger.OnItemPlaced();
            isBusy = false;
            // Released, so a later count can no longer give it full health.
            repairUnit = null;
        }
    }
    
}
