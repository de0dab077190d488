/*
 * Runs a 2x2 building that produces nothing. It registers on Start, plays its fraction sphere
 * animation and clears fog for a player owner. It can be repaired through its CreditsChanger, and
 * is removed with an explosion when its health runs out.
 */
using UnityEngine;
using System.Collections;

public class Windtrap : MonoBehaviour, IActionObject, IBuilding
{
    public Transform tr_trans;
    public Transform tr_freeSpace;
    public SphereAnimation sphereAnimation;
    public int price;
    public int energy;
    public int health ;
    public int fieldOfViwe = 2;
    public int fractionIndex = 1;
    public World.FractionsEnum fraction;
    
    public CreditsChanger creditsChanger;

    private int ID;
    private World.Dimensions size = World.Dimensions._2x2_;
    private BaseBuildings baseBuilding = new BaseBuildings();
    private bool islevelWasLoaded;
    
    void Awake(){
        // The ID comes from the hash code in Awake, so it is ready before Start registers it with
        // World and BuildingRegistrator.
        ID = this.GetHashCode();
    }

    void OnLevelWasLoaded(int level){
        islevelWasLoaded = true;
    }

    void Start(){
        World.world.SetObject(ID,this);      
        health = BuildingRegistrator.GetHealthRelevantConcrete(tr_trans.position, size, this);
        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);
        // The sphere uses the fraction held when Start runs.
        sphereAnimation.SetSphereByFracrion(fraction);
        sphereAnimation.Play();
        // A loaded level replaces the concrete-based health with the stock health for "Windtrap".
        if(islevelWasLoaded)
            health = ActionObjectInformation.GetHealth(TagParser.GetObjectName(GetTag()));
        if(World.world.IsTagContainsPlayerName(GetTag()))
            World.world.DeleteFogArea(GetPosition(),fieldOfViwe);
    }

    #region IAction Object Implementation

    public int GetID(){ return ID;}

    /// <summary>
    /// The tag format is type, fraction string and index, so index 3 gives "Windtrap
    /// &lt;fraction&gt; 3".
    /// </summary>
    public string GetTag() { return "Windtrap " +  World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString(); }

    public int GetHealth() { return health; }

    public void SetHealth(int value) { health = value;}

    public int GetFieldOfViwe() { return fieldOfViwe; }

    public Transform GetFreeSpacePoint() { return tr_freeSpace; }

    /// <summary>
    /// Nothing is produced, so progress is always 0 and SetProgress ignores its value.
    /// </summary>
    public int GetProgress() { return 0;}

    public void SetProgress(int percent){  }

    /// <summary>
    /// Row is -(int)y and column is (int)x, so position (4.2, -6.8) gives row 6, column 4.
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
    
    private IEnumerator DestroyAfter(){

        yield return new WaitForSeconds(World.DESTROY_AFTER);

        Destroy(gameObject);
    }

    public void Damage(int damage, IActionObject aggressor)
    {
        // Hits after destruction are ignored, so the explosion, unregistering and broadcast happen
        // once.
        if(health <= 0) return;
        health -= damage;
        if(health <= 0){
			SoundController.instance.PlaySound(SoundsEnum.ExplosionMulti);
			// Explosion effects play at the building's position before it leaves the registry.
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
        // Repair is handed to BaseBuildings with this building's CreditsChanger; StopFix and
        // StopTask both stop that same changer.
        baseBuilding.Fix(this, creditsChanger);
    }

    public void StopFix ()
    {
        creditsChanger.Stop();
    }

    public void StopTask(){ creditsChanger.Stop(); }

    public bool IsDoingTask(){ return creditsChanger.IsDoingTask(); }

    /// <summary>
    /// Nothing is built here, so BuildItem and OnCreditsCountingOver are empty.
    /// </summary>
    public bool CanBuild (string item)
    {
        return false;
    }

    public void BuildItem(string unit, string[] friends)
    {
    }

    public void OnCreditsCountingOver(){}
    #endregion
   
}
