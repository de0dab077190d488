/*
 * Wraps an MCV as a UnitAbstract and sets its sprite by faction, showing the blue MCV when the
 * faction is unknown.
 */
using UnityEngine;

public class MCVBase : UnitAbstract {

    /// <summary>
    /// Binds the MCV as actionUnit and copies its health and AI behavior into the inherited fields.
    /// </summary>
    public MCVBase(MCV mcv) {

        actionUnit = mcv;
        health = mcv.health;
        aiBehavior = mcv.aiBehavior;
    }

    // Sets the sprite of MCV
    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {
        // Each faction picks its colored MCV sprite from the sprite's own collection.
        switch (fraction) {
            case World.FractionsEnum.Atreides:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("MCV blue");
                break;
            case World.FractionsEnum.Harkonnen:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("MCV red");
                break;
            case World.FractionsEnum.Ordos:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("MCV green");
                break;
            case World.FractionsEnum.Emperor:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("MCV emperor");
                break;
            // Logs a tagged warning yet keeps a real MCV sprite.
            default:
                Debug.LogWarning("[MCVBase] Unknow fraction: " + fraction);
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("MCV blue");
                break;
        }

        // Returns the id now set on the sprite.
        return sprite.spriteId;
    }
}
