/*
 * Gives a map tile a spice value based on its sprite name, registers spice tiles with World, and
 * lowers the value in two steps as spice is collected, swapping sprites and reporting depletion
 * when it runs out.
 */
using UnityEngine;

public class GroundItem : MonoBehaviour
{
    public const int LOW_COST_SPICE = 200;
    public const int HIGHT_COST_SPICE = 600;

    public Transform tr_trans;
    public tk2dSprite sprite;

    public static int itemCount;

    public int cost;

    // Use this for initialization
    void Start()
    {
        // The "Spice low to high" test comes before the "Spice low" test because both names
        // contain "Spice low"; reversing the order would make these tiles low-cost.
        if (sprite.CurrentSprite.name.Contains("Spice low to high") || sprite.CurrentSprite.name == "Spice high")
        {
            cost = HIGHT_COST_SPICE;
            World.world.AddSpice(GetPosition(), this);
        }
        else
            if (sprite.CurrentSprite.name.Contains("Spice low"))
        {
            cost = LOW_COST_SPICE;
            World.world.AddSpice(GetPosition(), this);
        }
     }

    public Point GetPosition()
    {
        // The point's first value is the negated y and its second is x, each cast to int; a tile
        // at (5, -3) gives Point(3, 5).
        return new Point(-(int)tr_trans.position.y, (int)tr_trans.position.x);
    }

    public void SpiceCollected()
    {
        // A high tile (600) becomes low (200) on its first collection; a low tile becomes 0, turns
        // into a desert sprite and is reported to World as depleted.
        if (cost == LOW_COST_SPICE)
        {
            cost = 0;
            sprite.spriteId = sprite.GetSpriteIdByName("Desert 23");
            World.world.SpiceDepletedAt(GetPosition());
        }
        else
        {
            cost = LOW_COST_SPICE;
            sprite.spriteId = sprite.GetSpriteIdByName("Spice low 20");
        }
    }
}
