/*
 * Tank helper that colours a two-part tank. The array holds the chassis at index 0 and the tower
 * at index 1, and both are set for the same fraction.
 */
using UnityEngine;

public class TankBase :UnitAbstract {

    public TankBase(Tank tank) {
        this.actionUnit = tank;
        this.health = tank.health;
        this.aiBehavior = tank.aiBehavior;
    }

	/// <summary>
	/// Unlike SetSprite, this override returns nothing. The array needs at least two elements, or
	/// the index access throws.
	/// </summary>
	public override void SetSprites(tk2dSprite[] sprites, World.FractionsEnum fraction) {
		
		switch(fraction) {
		case World.FractionsEnum.Atreides:
			sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Tank chasis blue");
            sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Tank tower blue");
			break;
			
		case World.FractionsEnum.Harkonnen:
			sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Tank chasis red");
            sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Tank tower red");
			break;
			
		case World.FractionsEnum.Ordos:
			sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Tank chasis green");
            sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Tank tower green");
			break;
			
		case World.FractionsEnum.Emperor:
			sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Tank chasis emperor");
            sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Tank tower emperor");
			break;
			
		// An unknown fraction logs a warning and shows the "Wall point" sprite on both parts.
		default:
			Debug.LogWarning("Unknow fraction: " + fraction);
			sprites[0].spriteId = sprites[0].Collection.GetSpriteIdByName("Wall point");
            sprites[1].spriteId = sprites[1].Collection.GetSpriteIdByName("Wall point");
			break;
		}
	}
}
