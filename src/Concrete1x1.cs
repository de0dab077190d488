/*
 * A one-cell concrete building that joins the world as an action object. On Start it enters itself
 * in the world's object table under its hash-code ID and registers its footprint with
 * BuildingRegistrator. Damage is its only active behaviour: once health reaches zero or below, it
 * unregisters, broadcasts its destruction and destroys itself. Most other interface members return
 * fixed values or do nothing.
 */
using UnityEngine;

public class Concrete1x1 : MonoBehaviour, IBuilding, IActionObject
{
    public Transform tr_trans;
    public Transform tr_freeSpace;

    //Editable
    public int price;
    public int energy;
    public int health;
    public int fieldOfViwe = 2;
    public World.FractionsEnum fraction;
    public int fractionIndex = 1;

    //Construction
    private int ID;
    private World.Dimensions size;

    private void Awake()
    {
        // The ID comes from GetHashCode in Awake, so it exists before Start uses it as the key for
        // both the world table and the registrator.
        ID = GetHashCode();
    }

    private void Start()
    {
        World.world.SetObject(ID, this);

        BuildingRegistrator.Registrate(ID, tr_trans.position, size, this);
    }

    #region IActionObject
    public int GetID() { return ID; }
    public string GetTag()
    {
        return "Concrete1x1" + " " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
    }
    public int GetHealth() { return health; }
    public void SetHealth(int value) { health = value; }
    public int GetFieldOfViwe() { return fieldOfViwe; }
    public Transform GetFreeSpacePoint() { return tr_freeSpace; }
    public int GetProgress() { return 0; }
    public void SetProgress(int percent) { }

    /// <summary>
    /// The grid point is built from world coordinates as row = -y and column = x, each truncated
    /// toward zero; a position of (5.7, -3.2) gives Point(3, 5).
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

    public void Damage(int damage, IActionObject aggressor)
    {
        health -= damage;

        // Unregistering comes before the broadcast, so the footprint is already released when the
        // destroyed event is sent.
        if (health <= 0)
        {
            BuildingRegistrator.UnRegistrate(ID, tr_trans.position, size, this);
            Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
            Destroy(gameObject);
        }
    }

    public void Fire(Vector2 position) { }

    public void Select() { }
    public void Enter() { }

    public void Fix() { }
    public void StopFix() { }
    #endregion

    public void StopTask() { }
    public bool IsDoingTask() { return false; }

    public bool CanBuild(string item) { return false; }
    public void BuildItem(string unit, string[] friends) { }
    public void OnCreditsCountingOver() { }
}
