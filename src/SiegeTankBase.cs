/*
 * Wraps a SiegeTank as a UnitAbstract and colors its two-part sprite, chassis and tower, by
 * faction, using the wall sprite for both when the faction is unknown.
 */
using UnityEngine;

public class SiegeTankBase : UnitAbstract {

    /// <summary>
    /// Binds the siege tank as actionUnit and copies its health and AI behavior into the inherited
    /// fields.
    /// </summary>
    public SiegeTankBase(SiegeTank siegeTank) {

        actionUnit = siegeTank;
        health = siegeTank.health;
        aiBehavior = siegeTank.aiBehavior;
    }

    // Sets the siegeTank sprite (chasis and tower)
    public override void SetSprites(tk2dSprite[] sprites, World.FractionsEnum fraction) {

        // Expects at least two sprites: index 0 gets the chassis and index 1 the tower of the same
        // color; any further sprites are left as they are.
        switch (fraction) {
            case World.FractionsEnum.Atreides:
                sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Heavy tank chasis blue");
                sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Heavy tank tower blue");
                break;
            case World.FractionsEnum.Harkonnen:
                sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Heavy tank chasis red");
                sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Heavy tank tower red");
                break;
            case World.FractionsEnum.Ordos:
                sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Heavy tank chasis green");
                sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Heavy tank tower green");
                break;
            case World.FractionsEnum.Emperor:
                sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Heavy tank chasis emperor");
                sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Heavy tank tower emperor");
                break;
            // Both parts fall back to the wall sprite so the tank still shows something.
            default:
                Debug.LogWarning("Unknow fraction: " + fraction);
                sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Wall point");
                sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Wall point");
                break;
        }
    }
}
