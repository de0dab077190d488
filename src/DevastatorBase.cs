/*
 * Wraps a Devastator as a UnitAbstract and sets its sprite by faction; an unknown faction logs a
 * tagged warning and shows the red Devastator sprite.
 */
using UnityEngine;

public class DevastatorBase : UnitAbstract {

    /// <summary>
    /// Binds the devastator as actionUnit and copies its health and AI behavior into the inherited
    /// fields.
    /// </summary>
    public DevastatorBase(Devastator devastator) {

        actionUnit = devastator;
        health = devastator.health;
        aiBehavior = devastator.aiBehavior;
    }

    // Sets the sprite of devastator
    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {

        // Each faction picks the first frame of its colored Devastator sprite from the sprite's
        // own collection.
        switch (fraction) {
            case World.FractionsEnum.Atreides:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Devastator blue 1");
                break;
            case World.FractionsEnum.Harkonnen:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Devastator red 1");
                break;
            case World.FractionsEnum.Ordos:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Devastator green 1");
                break;
            case World.FractionsEnum.Emperor:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Devastator emperor 1");
                break;
            // Falls back to a real Devastator frame, so the unit stays visible when the faction is
            // unknown.
            default:
                Debug.LogWarning("[DevastatorBase] Unknow fraction: " + fraction);
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Devastator red 1");
                break;
        }
        // The caller receives the id now set on the sprite.
        return sprite.spriteId;
    }
}
