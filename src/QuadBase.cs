/*
 * Wraps a Quad as a UnitAbstract and sets its sprite by faction. A second constructor builds the
 * wrapper from any action object plus a given AI behavior.
 */
using UnityEngine;

public class QuadBase : UnitAbstract {

    /// <summary>
    /// Binds the quad as actionUnit and copies its health and AI behavior into the inherited
    /// fields.
    /// </summary>
    public QuadBase(Quad quad) {

        actionUnit = quad;
        health = quad.health;
        aiBehavior = quad.aiBehavior;
    }

    /// <summary>
    /// Takes health through GetHealth and uses the caller's AI behavior instead of one read from
    /// the object.
    /// </summary>
    public QuadBase(IActionObject quad, AIBehaviorAbstract aiBehavior) {

        actionUnit = quad;
        health = quad.GetHealth();
        this.aiBehavior = aiBehavior;
    }

    // Sets the sprite of quad
    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {

        // Each faction picks the first frame of its colored Quad sprite.
        switch (fraction) {
            case World.FractionsEnum.Atreides:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Quad blue 1");
                break;
            case World.FractionsEnum.Harkonnen:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Quad red 1");
                break;
            case World.FractionsEnum.Ordos:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Quad green 1");
                break;
            case World.FractionsEnum.Emperor:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Quad emperor 1");
                break;
            // An unknown faction only logs, so the sprite keeps its current id and that id is
            // returned.
            default:
                Debug.LogWarning("Unknow fraction: " + fraction);
                break;
        }

        return sprite.spriteId;
    }
}
