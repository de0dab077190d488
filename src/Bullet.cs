/*
 * Moves a projectile from tr_start toward a target point at speed and converts its position to a
 * grid cell each frame. The first time it enters a cell holding an action object, it stops and
 * broadcasts "On Fire At Vector2 Int" with that cell. Its own shooter's cell and allied units are
 * ignored, and allied buildings too for launchers. If nothing is hit on the way, reaching the
 * target broadcasts the same message with the target. SetData must come before Fly, and Stop hides
 * the bullet and resets it for the next flight.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet : MonoBehaviour
{
    #region Fields
    public GameObject go_self = null;
    public Transform tr_trans = null;
    public Transform tr_start = null;
    public tk2dSprite sprite = null;
    public float speed = 5;
    public int damage = 10;
    public World.FractionsEnum fraction;
    public int fractionIndex = 1;
    public bool isFlying = false;
    public List<string> friends = new List<string>();

    /// <summary>
    /// Cells already handled this flight, used as a set with key and value the same point; Stop
    /// clears it.
    /// </summary>
    Dictionary<Point, Point> hitedPoints = new Dictionary<Point, Point>();
    bool isLauncher = false;
    IActionObject aggressor = null;
    Vector2 flyDirection;
    Vector2 target;
    Vector3 startPosition;
    #endregion

    #region Methods
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Must run before Fly, since Fly and Update read aggressor; friends are appended, so repeated
    /// calls accumulate.
    /// </summary>
    public void SetData(World.FractionsEnum fraction, int fractionIndex, int damage, IActionObject aggressor, string[] friends = null)
    {
        this.fraction = fraction;
        this.fractionIndex = fractionIndex;
        this.damage = damage;
        this.aggressor = aggressor;
        if (friends != null)
        {
            this.friends.AddRange(friends);
        }

        isLauncher = aggressor.GetTag().Contains("Launcher") ? true : false;
    }

    public void SetSprite(World.FractionsEnum fraction)
    {
        switch (fraction)
        {
            case World.FractionsEnum.Atreides:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Bullet blue");
                break;
            case World.FractionsEnum.Harkonnen:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Bullet red");
                break;
            case World.FractionsEnum.Ordos:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Bullet green");
                break;
            case World.FractionsEnum.Emperor:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Bullet emperor");
                break;
            default:
                Debug.LogWarning("Unknow fraction for bullet: " + fraction);
                break;
        }
    }

    public void SetActive()
    {
        go_self.SetActive(true);
    }

    /**
     * Stops bullet flying and hide bullet
     * 
     */
    public void Stop()
    {
        hitedPoints.Clear();
        isFlying = false;
        go_self.SetActive(false);
        tr_trans.position = tr_start.position;
    }

    public void Fly(Vector2 target)
    {
        // Every flight starts from tr_start at the bullet depth, wherever the bullet was left.
        tr_trans.position = new Vector3(tr_start.position.x, tr_start.position.y, SpriteDepths.BULLETS_AND_ROCKETS);

        this.flyDirection = (target - (Vector2) tr_trans.position).normalized;
        this.target = target;

        go_self.SetActive(true);
        isFlying = true;

        // Only SonicTank shots turn: LookRotation with flyDirection as up points the sprite's up
        // axis along the flight.
        if (aggressor.GetTag().Contains("SonicTank"))
        {
            tr_trans.rotation = Quaternion.LookRotation(tr_trans.forward, flyDirection);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isFlying)
        {
            // if the bullet is flying
            tr_trans.position = Vector3.MoveTowards(tr_trans.position,
                                                    new Vector3(target.x, target.y, tr_trans.position.z),
                                                    Time.deltaTime * speed);

            // World to grid is row -round(y), column round(x); (4.6, -2.3) gives row 2, column 5.
            Point position = new Point(-Mathf.RoundToInt(tr_trans.position.y), Mathf.RoundToInt(tr_trans.position.x));

            // Cells shared with the shooter are skipped without being recorded, so the bullet
            // never hits its own origin.
            if (position == aggressor.GetPosition())
            {
                return;
            }

            // if bullet was hited at point
            if (!hitedPoints.ContainsKey(position))
            {
                hitedPoints.Add(position, position);
            
                // damage to action object for this point
                IActionObject someone = World.world.GetActionObject(World.world.GetObjectIDOnMap(position.row, position.column));

                // whether is ally
                // ally unit
                if (someone != null && someone.GetUnit() != null && World.world.IsAlly(aggressor.GetTag(), someone.GetTag()))
                {
                    // The ally's cell is already recorded, so the bullet flies on through allied
                    // units.
                    return;
                }

                // ally building for launcher
                if (someone != null && someone.GetBuilding() != null && isLauncher && World.world.IsAlly(aggressor.GetTag(), someone.GetTag()))
                {
                    return;
                }

                // if bullet come into building/other bullet/unit 
                if (World.world.IsActionObjectAt(position.row, position.column))
                {
                    Stop();
                    // Damage goes to the hit cell's world point (column, -row), not to the aimed
                    // target.
                    Vector2 p = new Vector2(position.column, -position.row);
                    Messenger.Broadcast<Vector2, int, IActionObject>("On Fire At Vector2 Int", p, damage, aggressor);
                    return;
                }
            }

            // if bullet reach the target
            if (tr_trans.position == new Vector3(target.x, target.y, tr_trans.position.z))
            {
                Stop();

                Messenger.Broadcast<Vector2, int, IActionObject>("On Fire At Vector2 Int",
                                                        target,
                                                        damage,
                                                        aggressor);
            }
        }
    }
    #endregion //Methods
}
