/*
 * Thopter helper that copies the unit's health and aiBehavior, then picks its fraction-coloured
 * sprite and returns the id that was set.
 */
using UnityEngine;

public class ThopterBase :UnitAbstract {

    public ThopterBase(Thopter thopter) {
        this.actionUnit = thopter;
        this.health = thopter.health;
        this.aiBehavior = thopter.aiBehavior;
    }

    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {

        switch (fraction) {
            case World.FractionsEnum.Atreides:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Thopter 2a blue");
            break;

            case World.FractionsEnum.Harkonnen:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Thopter 2a red");
            break;

            case World.FractionsEnum.Ordos:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Thopter 2a green");
            break;

            case World.FractionsEnum.Emperor:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Thopter 2a emperor");
            break;

            // Unknown fractions log a warning and show the "Wall point" sprite instead.
            default:
            Debug.LogWarning("Unknow fraction: " + fraction);
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Wall point");
            break;
        }

        return sprite.spriteId;
    }
}
