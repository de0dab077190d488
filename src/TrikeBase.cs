/*
 * Trike helper that copies the unit's health and aiBehavior, then sets and returns its
 * fraction-coloured sprite id.
 */
using UnityEngine;

public class TrikeBase :UnitAbstract {

    public TrikeBase(Trike trike) {
        this.actionUnit = trike;
        this.health = trike.health;
        this.aiBehavior = trike.aiBehavior;
    }

    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {

        switch (fraction) {
            case World.FractionsEnum.Atreides:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Trike blue 1");
            break;

            case World.FractionsEnum.Harkonnen:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Trike red 1");
            break;

            case World.FractionsEnum.Ordos:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Trike green 1");
            break;

            case World.FractionsEnum.Emperor:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Trike emperor 1");
            break;

            // Unknown fractions log a warning and fall back to the "Wall point" sprite.
            default:
            Debug.LogWarning("Unknow fraction: " + fraction);
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Wall point");
            break;
        }

        return sprite.spriteId;
    }
}
