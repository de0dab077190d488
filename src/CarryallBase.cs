/*
 * Wraps a Carryall as a UnitAbstract and picks the carryall's sprite by faction, falling back to a
 * warning and a wall sprite for any faction it does not know.
 */
using UnityEngine;

public class CarryallBase : UnitAbstract {

    /// <summary>
    /// Links this wrapper to the carryall as its actionUnit and takes the carryall's health and AI
    /// behavior as the inherited fields' starting values.
    /// </summary>
    public CarryallBase(Carryall carryall) {

        actionUnit = carryall;
        health = carryall.health;
        aiBehavior = carryall.aiBehavior;
    }

    // sets the carryall sprite
    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {

        // Sprite names are looked up in the sprite's own collection, so each name must exist
        // there.
        switch (fraction) {
            case World.FractionsEnum.Atreides:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Carryall blue");
                break;
            case World.FractionsEnum.Harkonnen:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Carryall red");
                break;
            case World.FractionsEnum.Ordos:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Carryall green");
                break;
            case World.FractionsEnum.Emperor:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Carryall emperor");
                break;
            default:
                Debug.LogWarning("Unknow fraction: " + fraction);
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Wall point");
                break;
        }

        // Returns the id just assigned, which is the one the sprite now shows.
        return sprite.spriteId;
    }
}
