/*
 * Sets each ground tile's sprite from World's ground data, taking tiles in the order their Start
 * methods run.
 */
using UnityEngine;

public class GroundItem_DEPRECATED : MonoBehaviour
{
    public Transform tr_trans;
    public tk2dSprite sprite;

    public static int itemCount;

    // Use this for initialization
    void Start()
    {
        if (!tr_trans)
        {
            Debug.LogError("Some objects has null pointer!");
        }

        //обновление конкретного элемента на карте...
        byte currentItem = World.world.GetGroundIDAt(itemCount++);
        sprite.spriteId = sprite.Collection.GetSpriteIdByName(World.world.GetGroundItem(currentItem));

    }
}
