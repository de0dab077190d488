using UnityEngine;

/// <summary>
/// Z depths for sprites. A more negative value is closer to the camera, so the selection box draws
/// over the fog and the ground lies behind everything.
/// </summary>
public class SpriteDepths {
	
	// Mouse Cursor
	public const float SELECTION_AREA = -12;
		
	// War fog
	public const float WAR_FOG = -11;
	
	// Selector
	public const float SELECTOR = -10;
	
	// Transports
	public const float CARRYALL_AND_THOPTERS = -9;
	
	// Bullets, rockets
	public const float BULLETS_AND_ROCKETS = -8;
	
	// BUilding area
	public const float BUILDING_AREA = -7;
	
	// Buildings
	public const float BUILDINGS = -6;
	
	// Units
	public const float UNITS = -5;
	
	// Concrete
	public const float CONCRETE = -4;
	
	// WORM
	public const float WORM = -3;
	
	// Holes
	public const float HOLES = -2;
	
	// Trash on plato
	public const float TRASH_ON_PLATO = -1;
	
	// Ground
	public const float GROUND = 0;
}
