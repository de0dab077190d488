/*
 * A 2x2 concrete slab made of separate sprite pieces. On Start a piece is removed if its cell
 * holds an action object, holds concrete while no level load was seen, or is not rock. A coroutine
 * then checks every ten seconds and destroys the whole object once no piece remains. It clears fog
 * for a player owner, but unlike Concrete1x1 it never calls SetObject or Registrate, and its
 * Damage does nothing.
 */
using System.Collections;
using UnityEngine;

public class Concrete2x2 : MonoBehaviour, IBuilding, IActionObject
{
    public Transform tr_trans;
    public Transform tr_freeSpace;
    /// <summary>
    /// Start indexes go_sprites by tr_sprites' count, so go_sprites needs at least as many entries
    /// as tr_sprites, with index i of both meaning the same piece.
    /// </summary>
    public Transform[] tr_sprites;
    public GameObject[] go_sprites;

    //Editable
    public int price;
    public int energy;
    public int health;
    public int fieldOfViwe = 2;
    public World.FractionsEnum fraction;
    public int fractionIndex = 1;

    //Construction
    private int ID;
    private World.Dimensions size = World.Dimensions._2x2_;

    /// <summary>
    /// Set by Unity's OnLevelWasLoaded callback; while it is true, Start keeps pieces that lie on
    /// existing concrete.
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
        // The three checks are independent, so a piece is removed if any one of them matches;
        // cells use the same row = -y, column = x mapping as GetPosition.
        for (int i = 0; i < tr_sprites.Length; i++)
        {
            if (World.world.IsActionObjectAt((int)-tr_sprites[i].position.y, (int)tr_sprites[i].position.x))
            {
                Destroy(go_sprites[i]);
            }

            if (World.world.IsConcreteAt((int)-tr_sprites[i].position.y, (int)tr_sprites[i].position.x) && islevelWasLoaded == false)
            {
                Destroy(go_sprites[i]);
            }

            if (!(World.world.IsRockAt((int)-tr_sprites[i].position.y, (int)tr_sprites[i].position.x) == true))
            {
                Destroy(go_sprites[i]);
            }
        }

        if (World.world.IsTagContainsPlayerName(GetTag()) == true)
        {
            World.world.DeleteFogArea(GetPosition(), fieldOfViwe);
        }

        StartCoroutine("CheckConcretes");
    }


    private IEnumerator CheckConcretes()
    {
        WaitForSeconds wait10seconds = new WaitForSeconds(10f);
        while (true)
        {
            yield return wait10seconds;

            // A destroyed piece compares equal to null under Unity's overloaded equality, so the
            // slab is deleted only when every entry is gone; an empty go_sprites array deletes it
            // at the first check.
            bool isDelete = true;
            for (int i = 0; i < go_sprites.Length; i++)
            {
                if (go_sprites[i] != null)
                {
                    isDelete = false;
                    break;
                }
            }

            if (isDelete == true)
            {
                Destroy(gameObject);
            }
        }
    }

    #region IActionObject
    public int GetID() { return ID; }
    public string GetTag()
    {
        return "Concrete2x2" + " " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex.ToString();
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

    public void Damage(int damage, IActionObject aggressor)
    {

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
