/*
 * Rotates a transform so its up axis points along one of eight named directions or along any 2D
 * vector. It does this by computing the rotation from Vector2.up to the target direction.
 */
using UnityEngine;

public class SpriteRotator {
	
	public static void Rotate(Transform trans, World.Directions2DEnum direction)
	{
		// Any enum value without a case leaves the rotation unchanged.
		switch (direction)
		{
			case World.Directions2DEnum.Up:
				// Up needs no turn, so identity is used directly.
				trans.rotation = Quaternion.identity;
				break;
				
			case World.Directions2DEnum.Down:
				trans.rotation = Quaternion.FromToRotation(Vector2.up, World.Directions2D.DOWN);
				break;
				
			case World.Directions2DEnum.Right:
				trans.rotation = Quaternion.FromToRotation(Vector2.up, World.Directions2D.RIGHT);
				break;
				
			case World.Directions2DEnum.Left:
				trans.rotation = Quaternion.FromToRotation(Vector2.up, World.Directions2D.LEFT);
				break;
				
			case World.Directions2DEnum.UpRight:
				trans.rotation = Quaternion.FromToRotation(Vector2.up, World.Directions2D.UP_RIGHT);
				break;
				
			case World.Directions2DEnum.DownRight:
				trans.rotation = Quaternion.FromToRotation(Vector2.up, World.Directions2D.DOWN_RIGHT);
				break;
				
			case World.Directions2DEnum.DownLeft:
				trans.rotation = Quaternion.FromToRotation(Vector2.up, World.Directions2D.DOWN_LEFT);
				break;
				
			case World.Directions2DEnum.UpLeft:
				trans.rotation = Quaternion.FromToRotation(Vector2.up, World.Directions2D.UP_LEFT);
				break;
		}
	}
	
	public static void Rotate(Transform trans, Vector2 direction)
	{
		// FromToRotation ignores length, so (3,0) and (1,0) both turn up to point right.
		trans.rotation = Quaternion.FromToRotation(Vector2.up, direction);
	}
}
