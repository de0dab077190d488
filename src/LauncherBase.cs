/*
 * Wraps a Launcher as a UnitAbstract and sets its up-facing sprite by faction, using the blue
 * sprite when the faction is unknown.
 */
using UnityEngine;

public class LauncherBase : UnitAbstract {

    /// <summary>
    /// Binds the launcher as actionUnit and copies its health and AI behavior into the inherited
    /// fields.
    /// </summary>
    public LauncherBase(Launcher launcher) {

        actionUnit = launcher;
        health = launcher.health;
        aiBehavior = launcher.aiBehavior;
    }

    // Sets the sprite of launcher
    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {
        // Each faction picks its colored up-facing Launcher sprite from the sprite's own
        // collection.
        switch (fraction) {
            case World.FractionsEnum.Atreides:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Launcher up blue");
                break;
            case World.FractionsEnum.Harkonnen:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Launcher up red");
                break;
            case World.FractionsEnum.Ordos:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Launcher up green");
                break;
            case World.FractionsEnum.Emperor:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Launcher up emperor");
                break;
            // Logs the unknown faction but still shows a Launcher sprite.
            default:
                Debug.LogWarning("Unknow fraction: " + fraction);
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Launcher up blue");
                break;
        }

        // Returns the id now set on the sprite.
        return sprite.spriteId;
    }
}
