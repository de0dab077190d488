/*
 * A 2x2 building with no production. Start enters it in the world table, takes its starting health
 * from BuildingRegistrator, or from ActionObjectInformation after a level load, and registers its
 * footprint. It also sets and plays the sphere animation for its fraction and clears fog for a
 * player owner. Repairs go through BaseBuildings and its creditsChanger. Damage ignores hits once
 * health is zero or below, unregisters and broadcasts on the killing hit, and removes the object
 * after World.DESTROY_AFTER seconds. CanBuild returns false, and BuildItem and
 * OnCreditsCountingOver do nothing.
 */
using System.Collections;
using UnityEngine;

public class Outpost : MonoBehaviour, IBuilding, IActionObject
{
    public Transform tr_trans;
    public Transform tr_freeSpace;
    public SphereAnimation sphereAnimation;

    //Editable
    public int price;
    public int energy;
    public int health;
    public int fieldOfViwe = 2;
    public World.FractionsEnum fraction;
    public int fractionIndex = 1;
    public CreditsChanger creditsChanger;



    //Construction
    private int ID;
    private World.Dimensions size = World.Dimensions._2x2_;

    private BaseBuildings baseBuilding = new BaseBuildings();

    /// <summary>
    /// True only when Unity calls OnLevelWasLoaded on this object; Start then uses the catalogue
    /// health.
    /// </summary>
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
        // Start first enters the object in the world table, then takes health from the registrator
        // before registering the footprint.
        health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);

        sphereAnimation.SetSphereByFracrion(fraction);
        sphereAnimation.Play();

        if (islevelWasLoaded == true)
        {
            health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
        }

        // Fog is cleared around the building's grid point, using fieldOfViwe as the size, only
        // when the tag names a player; other owners leave the map hidden.
        if (World.world.IsTagContainsPlayerName(GetTag()) == true)
        {
            World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        }
    }

    #region IActionObject
    public int GetID() { return ID; }
    public string GetTag()
    {
        return "Outpost" + " " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
    }
    public int GetHealth() { return health; }
    public void SetHealth(int value) { health = value; }
    public int GetFieldOfViwe() { return fieldOfViwe; }
    public Transform GetFreeSpacePoint() { return tr_freeSpace; }
    public int GetProgress() { return 0; }
    public void SetProgress(int percent) { }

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
        // Because of this guard, only the killing hit unregisters and broadcasts; later hits
        // during the DESTROY_AFTER delay return here.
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
    /// <summary>
    /// Repair is handed to BaseBuildings with this building's creditsChanger; StopFix and StopTask
    /// both stop that same changer.
    /// </summary>
    public void Fix() { baseBuilding.Fix(this, creditsChanger); }
    public void StopFix() { creditsChanger.Stop(); }

    public void StopTask() { creditsChanger.Stop(); }
    public bool IsDoingTask() { return creditsChanger.IsDoingTask(); }

    public bool CanBuild(string item) { return false; }
    public void BuildItem(string unit, string[] friends) { }
    #endregion

    public void OnCreditsCountingOver() { }
}
