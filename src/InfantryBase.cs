/*
 * Wraps an Infantry unit, choosing its faction's soldier sprite set once and then swapping frames
 * and mirroring as the unit turns. SetSprites stores the up, down and right frame names in fields,
 * and RotateSprites reads those fields, so SetSprites must run before any rotation.
 */
using UnityEngine;

public class InfantryBase : UnitAbstract { 

    // sprites names
    private string upSprite;
    /// <summary>
    /// Filled by SetSprites and read by RotateSprites; until SetSprites has run with a known
    /// faction these hold null.
    /// </summary>
    private string downSprite;
    private string rightSprite;

    /// <summary>
    /// Binds the infantry as actionUnit and copies its health and AI behavior into the inherited
    /// fields.
    /// </summary>
    public InfantryBase(Infantry infantry) {

        actionUnit = infantry;
        health = infantry.health;
        aiBehavior = infantry.aiBehavior;
    }

    // Sets the sprites of infantry
    public override void SetSprites(tk2dSprite[] sprites, World.FractionsEnum fraction) {

        // Starts at the blue up frame, so an unknown faction still gets a real sprite, though the
        // direction fields stay unchanged.
        string spriteName = "Soldier blue up 1";

        switch (fraction) {
            case World.FractionsEnum.Atreides:
                spriteName = "Soldier blue up 1";

                upSprite = "Soldier blue up 1";
                downSprite = "Soldier blue down 1";
                rightSprite = "Soldier blue right 1";
                break;
            case World.FractionsEnum.Harkonnen:
                spriteName="Soldier red up 1";

                upSprite = "Soldier red up 1";
                downSprite = "Soldier red down 1";
                rightSprite = "Soldier red right 1";
                break;
            case World.FractionsEnum.Ordos:
                spriteName = "Soldier green up 1";

                upSprite = "Soldier green up 1";
                downSprite = "Soldier green down 1";
                rightSprite = "Soldier green right 1";
                break;
            case World.FractionsEnum.Emperor:
                spriteName = "Soldier emperor up 1";

                upSprite = "Soldier emperor up 1";
                downSprite = "Soldier emperor down 1";
                rightSprite = "Soldier emperor right 1";
                break;
            default:
                Debug.LogWarning("Unknow fraction: " + fraction);
                break;
        }

        // sets the sprites depending on fractin
        for (int i = 0; i < sprites.Length; i++) {
            // Every sprite in the array gets the same up-facing frame, whatever it showed before.
            sprites[i].spriteId = sprites[i].Collection.GetSpriteIdByName(spriteName);
        }
    }

    // rotates the 2 sprites of infantry depending on direction
    public void RotateSprites(tk2dSprite[] sprites, World.Directions2DEnum direction) {

        // Kept only when the direction matches none of the branches below.
        string useSpriteName = "Soldier blue up 1";
        Vector3 spriteScale = Vector3.one;

        // rotate accordingly direction
        if (direction == World.Directions2DEnum.Up) {
            useSpriteName = upSprite;
            spriteScale = Vector3.one;
        }
        else if (direction == World.Directions2DEnum.Down) {
            useSpriteName = downSprite;
            spriteScale = Vector3.one;
        }
        else if (direction == World.Directions2DEnum.Left) {
            // There is no left frame: left reuses the right frame, mirrored by a negative x scale.
            useSpriteName = rightSprite;
            spriteScale = new Vector3(-1, 1, 1);
        }
        else if (direction == World.Directions2DEnum.Right) {
            useSpriteName = rightSprite;
            spriteScale = Vector3.one;
        }
        else if(direction == World.Directions2DEnum.UpRight) {
            useSpriteName = rightSprite;
            spriteScale = Vector3.one;
        }
        else if (direction == World.Directions2DEnum.DownRight) {
            useSpriteName = rightSprite;
            spriteScale = Vector3.one;
        }
        else if (direction == World.Directions2DEnum.DownLeft) {
            // Left-hand diagonals mirror the right frame the same way as Left.
            useSpriteName = rightSprite;
            spriteScale = new Vector3(-1, 1, 1);
        }

        else if (direction == World.Directions2DEnum.UpLeft) {
            useSpriteName = rightSprite;
            spriteScale = new Vector3(-1, 1, 1);
        }
        else {
            Debug.LogWarning("Unknown direction: " + direction);
        }

        // sets the 2 sprites accordingly
        for (int i = 0; i < sprites.Length; i++) {
            // Scale is written on every call, so turning back to the right undoes an earlier
            // mirror.
            sprites[i].scale = spriteScale;
            sprites[i].spriteId = sprites[i].Collection.GetSpriteIdByName(useSpriteName);
        }
    }
}
