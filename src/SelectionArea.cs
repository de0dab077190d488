/*
 * Shows the drag-selection rectangle sprite and turns a rectangle in world coordinates into the
 * player's selectable units. Map cells use x from 0 to Width-1 and y from 0 down to -(Height-1),
 * so world y is negated to get a row index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectionArea : MonoBehaviour {
	
	public static SelectionArea instance;
	
	public GameObject go_sprite;
	public Transform tr_trans;
	public tk2dSprite sprite;
	
	Rect dbgBounds;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start () 
	{
	}	
	
	public void Show() 
	{ go_sprite.SetActive(true); }
	public void Hide() 
	{ go_sprite.SetActive(false); }		
	
	public void MoveTo(Vector2 position)
	{
		tr_trans.position = new Vector3(position.x, position.y, tr_trans.position.z);
	}
	
	public void UpdateScale(Vector2 leftUp, Vector2 rightDown)
	{
		// Scale equals the rectangle's width and height, whichever order the corners are passed
		// in.
		sprite.scale = new Vector3(Mathf.Abs(leftUp.x - rightDown.x),
		                           Mathf.Abs(leftUp.y - rightDown.y),
		                           1);
	}
	
	bool IsTrooper(string tag)
	{
		return 	tag.Contains("Soldier") 	|| 
				tag.Contains("Infantry") 	|| 
				tag.Contains("Trooper")		||
				tag.Contains("Troopers");
	}
	
	public IActionObject[] GetSelectedUnits(Vector2 leftUp, Vector2 rightDown)
	{
		// round
		leftUp.Set(Mathf.Round(leftUp.x), Mathf.Round(leftUp.y));
		rightDown.Set(Mathf.Round(rightDown.x), Mathf.Round(rightDown.y));
		
		// Reorders the corners so left-up has the smaller x and larger y. For example, (7,-3) and
		// (2,-8) become (2,-3) and (7,-8).
		Vector2 leftUpClamped = new Vector2(Mathf.Min(leftUp.x, rightDown.x), Mathf.Max(leftUp.y, rightDown.y));
		Vector2 rightDownClamped = new Vector2(Mathf.Max(leftUp.x, rightDown.x), Mathf.Min(leftUp.y, rightDown.y));
		
		Vector3 positionCenter = new Vector3((leftUp.x - rightDown.x) / 2, (leftUp.y - rightDown.y) / 2, 0);
		
		// Clamping keeps the grid loop inside the map, so a drag past the top-left edge starts at
		// cell (0,0).
		leftUpClamped.x = Mathf.Clamp(leftUpClamped.x, 0, World.world.Width - 1);
		leftUpClamped.y = Mathf.Clamp(leftUpClamped.y, -(World.world.Height - 1), 0);
		
		rightDownClamped.x = Mathf.Clamp(rightDownClamped.x, 0, World.world.Width - 1);
		rightDownClamped.y = Mathf.Clamp(rightDownClamped.y, -(World.world.Height - 1), 0);
		
		// Debug
		dbgBounds = new Rect(positionCenter, 
		                     new Vector2(Mathf.Abs(leftUp.x - rightDown.x), 
		                                 Mathf.Abs(leftUp.y - rightDown.y)));
	
		
		// Search in grid
		int trooperCount = 0;
		List<IActionObject> objects = new List<IActionObject>();
		
		// For corners (2,-3) and (7,-8), this scans rows 3 to 8 and columns 2 to 7, edges
		// included.
		for (int y = (int)-(leftUpClamped.y); y <= (int)-(rightDownClamped.y); y++)
		{
			for (int x = (int)leftUpClamped.x; x <= (int)rightDownClamped.x; x++)
			{
				if (World.world.IsActionObjectAt(y, x))
				{
					IActionObject aObject = World.world.GetActionObject(World.world.GetObjectIDOnMap(y, x));
					
					if (aObject.GetUnit() != null && IsTrooper(aObject.GetTag()) && World.world.IsTagContainsPlayerName(aObject.GetTag()))
					{
						// At most two trooper-type units are kept per selection; later ones still
						// raise the count but are dropped.
						if (++trooperCount <= 2)
						{
							objects.Add(aObject);
						}
					}
					else if (aObject.GetUnit() != null && 
							!aObject.GetTag().Contains("Turret") && 
							!aObject.GetTag().Contains("R-Turret") && 
							World.world.IsTagContainsPlayerName(aObject.GetTag()))
					{
						// Non-trooper units are added without limit when their tag names the
						// player and isn't a turret.
						objects.Add(aObject);
					}
				}
			}
		}
		
		return objects.ToArray();
	}
	
	void onDrawGizmos()
	{
		Gizmos.DrawCube(dbgBounds.center, dbgBounds.size);
	}
}
