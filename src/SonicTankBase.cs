/*
 * Sonic tank helper that copies the unit's health and aiBehavior, then picks one sprite coloured
 * for its fraction.
 */
using UnityEngine;

public class SonicTankBase :UnitAbstract {

    public SonicTankBase(SonicTank sonicTank) {
        this.actionUnit = sonicTank;
        this.health = sonicTank.health;
        this.aiBehavior = sonicTank.aiBehavior;
    }

    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {

        switch (fraction) {
            case World.FractionsEnum.Atreides:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Sonic tank blue");
            break;

            case World.FractionsEnum.Harkonnen:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Sonic tank red");
            break;

            case World.FractionsEnum.Ordos:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Sonic tank green");
            break;

            case World.FractionsEnum.Emperor:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Sonic tank emperor");
            break;

            // An unknown fraction logs a warning and falls back to the blue sprite, and the
            // returned id is whatever the sprite ends up with.
            default:
            Debug.LogWarning("Unknow fraction: " + fraction);
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Sonic tank blue");
            break;
        }

        return sprite.spriteId;
    }
}
