/*
 * Shared base for the per-unit helpers. It holds the owning unit, its AI behaviour and a copy of
 * its health, and it supplies facing, range and move-decision logic; subclasses override the
 * sprite hooks and may override CheckAggressor. CanGo decides whether a move goes ahead: it
 * rejects the unit's own cell and a repeated destination, then resolves target and aggressor from
 * the object on the destination cell and returns them through out parameters. prevGo is the state
 * it keeps between calls.
 */
using UnityEngine;

public abstract class UnitAbstract {

    public IActionObject actionUnit;

    public AIBehaviorAbstract aiBehavior;
    public int health;

    /// <summary>
    /// Starts at (-10, -10), which lies outside the 0-based row and column range of the map.
    /// </summary>
    public Point prevAgressorPos = new Point(-10, -10);

    /// <summary>
    /// The default leaves the sprite alone and returns 0; single-sprite subclasses override it.
    /// </summary>
    public virtual int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {
        return 0;
    }

    public virtual void SetSprites(tk2dSprite[] sprite, World.FractionsEnum fraction) {

    }
    
    public virtual void Rotate(Transform trans, World.Directions2DEnum direction) {

        // Each case keeps the transform's forward axis and points its up axis along the matching
        // World.Directions2D vector, turning the sprite in the 2D plane.
        switch(direction) {

            case World.Directions2DEnum.Up:
            trans.rotation = Quaternion.LookRotation(trans.forward, World.Directions2D.UP);
            break;
            
            case World.Directions2DEnum.Down:
            trans.rotation = Quaternion.LookRotation(trans.forward, World.Directions2D.DOWN);
            break;
            
            case World.Directions2DEnum.Right:
            trans.rotation = Quaternion.LookRotation(trans.forward, World.Directions2D.RIGHT);
            break;
            
            case World.Directions2DEnum.Left:
            trans.rotation = Quaternion.LookRotation(trans.forward, World.Directions2D.LEFT);
            break;
            
            case World.Directions2DEnum.UpRight:
            trans.rotation = Quaternion.LookRotation(trans.forward, World.Directions2D.UP_RIGHT);
            break;

            case World.Directions2DEnum.DownRight:
            trans.rotation = Quaternion.LookRotation(trans.forward, World.Directions2D.DOWN_RIGHT);
            break;

            case World.Directions2DEnum.DownLeft:
            trans.rotation = Quaternion.LookRotation(trans.forward, World.Directions2D.DOWN_LEFT);
            break;

            case World.Directions2DEnum.UpLeft:
            trans.rotation = Quaternion.LookRotation(trans.forward, World.Directions2D.UP_LEFT);
            break;

            default: 
            Debug.LogWarning("Unknown direction: " + direction);
            break;
        }
    }

    public void SetAIBehavior(AIBehaviorAbstract aiBehavior) {
        this.aiBehavior = aiBehavior;
    }

    //------------------------------------------------------------------
    //	Rotates the unit smoove.
    //------------------------------------------------------------------
    public void Rotate(Transform trans, Vector2 direction) {
        trans.rotation = Quaternion.LookRotation(trans.forward, direction);
    }

    /// <summary>
    /// Both axes start at float.MinValue, so the first CanGo never counts as a repeat.
    /// </summary>
    public Vector2 prevGo = new Vector2(float.MinValue, float.MinValue);

    /// <summary>
    /// Restores prevGo's starting value so the next CanGo to the last destination is accepted
    /// again, and returns that value.
    /// </summary>
    public Vector2 ClearPrevGo(Vector2 prevGo) {
        this.prevGo = new Vector2(float.MinValue, float.MinValue);
        return this.prevGo;
    }

    /// <summary>
    /// Only the three listed behaviour tags receive the aggressor through UpdateAI; any other
    /// behaviour ignores it.
    /// </summary>
    public virtual void CheckAggressor(IActionObject aggressor) {
        
            if(aiBehavior.GetTag() == "Guard AI Behaviour") {
                aiBehavior.UpdateAI(aggressor);
                return;
            }
            if(aiBehavior.GetTag() == "Guard Area AI Behaviour") {
                aiBehavior.UpdateAI(aggressor);
                return;
            }
            if(aiBehavior.GetTag() == "Empty AI Behaviour") {
                aiBehavior.UpdateAI(aggressor);
                return;
            }
    }

    public bool IsStopAndFire(IActionObject target, int fireDistation) {

        // Returns false when there is no target or World no longer holds it.
        if(target == null || !World.world.IsActionObjectExists(target)) {
            return false; 
        }

        int targetCol = target.GetPosition().column;
        int targetRow = target.GetPosition().row;
        
        int actionUnitCol = actionUnit.GetPosition().column;
        int actionUnitRow = actionUnit.GetPosition().row;
        
        int distX = Mathf.Abs(actionUnitCol - targetCol);
        int distY = Mathf.Abs(actionUnitRow - targetRow);
        
        // Distance is the larger of the row and column gaps, so a diagonal step counts as one. A
        // unit at row 2, column 5 and a target at row 4, column 8 are 3 apart, which is within a
        // fireDistation of 3.
        int maxDist = Mathf.Max(distX, distY);
        
        return  maxDist <= fireDistation ? true : false;
    }

    public bool CanGo(Vector2 toPosition, 
                          PathFindMode pathMode, 
                          bool isGoToAggressor, 
                          IActionObject inTarget, 
                          IActionObject inAggressor, 
                          out IActionObject outTarget, 
                          out IActionObject outAggressor
    ){
    
        if(toPosition == new Vector2(actionUnit.GetPosition().column, -actionUnit.GetPosition().row)) {
            outTarget = inTarget;
            outAggressor = inAggressor;
            return false;
        }
		
		// A repeat of the last destination is refused unless the mode is BadPathDetected, which
		// lets a failed move be retried to the same spot.
		if(toPosition == prevGo && pathMode != PathFindMode.BadPathDetected) {
			outTarget = inTarget;
            outAggressor = inAggressor;
			return false;
		}
        
        Debug.Log(toPosition);
		
		// The destination is recorded before the checks below, so a later repeat of it is refused
		// either way.
		prevGo = toPosition;
        
        int objID = World.world.GetObjectIDOnMap((int) -toPosition.y, (int) toPosition.x);
        IActionObject target = World.world.GetActionObject(objID);
        IActionObject aggressor = inAggressor;
		IActionObject finalTarget = target;
        
        // An empty destination cell stops the unit's firing.
        if(target == null) {
            actionUnit.GetFireable().StopFire();
        }
        
        if(target != null && target.GetUnit() != null) {
			isGoToAggressor = true;
			aggressor = target;
			outAggressor = target;
        }

        if(isGoToAggressor && aggressor != null) {
			finalTarget = outTarget = aggressor;
        }

        if(actionUnit.GetTag().Contains("Harkonnen")) {
            Debug.Log("[Target]: " + target);
        }
        
        // A player-owned unit on a plain move drops its aggressor.
        if(World.world.IsTagContainsPlayerName(actionUnit.GetTag()) && !isGoToAggressor) {
            outAggressor = null;
            aggressor = null;
        }
        
        // These final assignments decide both out values and override anything set above;
        // returning true tells the caller to go ahead with the move.
        outTarget = finalTarget;
        outAggressor = aggressor;

        return true;
    }
}
