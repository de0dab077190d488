/*
 * Soldier helper that shows facing by swapping and mirroring sprites rather than by rotating the
 * transform. SetSprite has to run before RotateSprite, because it fills in the up, down and right
 * sprite names that RotateSprite reads.
 */
using UnityEngine;

public class SoldierBase :UnitAbstract {

    private string upSprite;
    private string downSprite;
    private string rightSprite;

    /// <summary>
    /// Health and aiBehavior are copied once, so later reassignment on the soldier does not reach
    /// these fields.
    /// </summary>
    public SoldierBase(Soldier soldier) {
        this.actionUnit = soldier;
        this.health = soldier.health;
        this.aiBehavior = soldier.aiBehavior;
    }

    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {

        switch(fraction) {
            case World.FractionsEnum.Atreides:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Soldier blue up 1");
            upSprite = "Soldier blue up 1";
            downSprite = "Soldier blue down 1";
            rightSprite = "Soldier blue right 1";
            break;

            case World.FractionsEnum.Harkonnen:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Soldier red up 1");
            upSprite = "Soldier red up 1";
            downSprite = "Soldier red down 1";
            rightSprite = "Soldier red right 1";
            break;

            case World.FractionsEnum.Ordos:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Soldier green up 1");
            upSprite = "Soldier green up 1";
            downSprite = "Soldier green down 1";
            rightSprite = "Soldier green right 1";
            break;

            case World.FractionsEnum.Emperor:
            sprite.spriteId = sprite.Collection.GetSpriteIdByName("Soldier emperor up 1");
            upSprite = "Soldier emperor up 1";
            downSprite = "Soldier emperor down 1";
            rightSprite = "Soldier emperor right 1";
            break;

            // For an unknown fraction only a warning is logged, and the sprite id and the three
            // names stay as they were.
            default:
            Debug.LogWarning("Unknow fraction: " + fraction);
            break;

        }

        return sprite.spriteId;
    }

    public void RotateSprite(tk2dSprite sprite, World.Directions2DEnum direction) {

        // This name is used only when the direction matches no branch below.
        string name = "Soldier blue up 1";
        Vector3 scale = Vector3.one;

        if(direction == World.Directions2DEnum.Up) {

            name = upSprite;
            // Up and down reset the scale to one, so a sprite mirrored by an earlier left turn is
            // flipped back.
            scale = Vector3.one;

        } else if(direction == World.Directions2DEnum.Down) {

            name = downSprite;
            scale = Vector3.one;

        } else if(direction == World.Directions2DEnum.Left) {

            // Left and both left diagonals show the right-facing sprite mirrored by an x scale of
            // -1. Right and both right diagonals show the same sprite unmirrored.
            name = rightSprite;
            scale = new Vector3(-1, 1, 1);

        } else if(direction == World.Directions2DEnum.Right) {

            name = rightSprite;
            scale = new Vector3(1, 1, 1);

        } else if (direction == World.Directions2DEnum.UpRight) {

            name = rightSprite;
            scale = new Vector3(1, 1, 1);

        } else if (direction == World.Directions2DEnum.DownRight) {

            name = rightSprite;
            scale = new Vector3(1, 1, 1);

        } else if (direction == World.Directions2DEnum.DownLeft) {

            name = rightSprite;
            scale = new Vector3(-1, 1, 1);

        } else if (direction == World.Directions2DEnum.UpLeft) {

            name = rightSprite;
            scale = new Vector3(-1, 1, 1);

        } else {
            Debug.LogWarning("Unknown direction: " + direction);
        }

        sprite.scale = scale;
        sprite.spriteId = sprite.Collection.GetSpriteIdByName(name);
    }
}
