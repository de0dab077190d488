/*
 * Base for AI behaviours that act for one IActionObject on the grid world. The static GetBehavior
 * factory picks a concrete subclass, and the shared helpers measure grid distance, decide whether
 * a target is within firing range and scan a square area for the first non-allied object.
 * Subclasses override UpdateAI and GetTag. ScanArea also stores its outcome in isEnemyInArea for
 * later reads.
 */
using UnityEngine;

public abstract class AIBehaviorAbstract {

	public static readonly bool IsEnabledAICoroutine = true;
	public const float 			UPDATE_AI_TIME = 2.0f;
    public IActionObject        actionObject;
    public int                  fireDistation, spotDistation;
    public bool                 isEnemyInArea;

    public virtual string GetTag() {
        return "AI Behavior TAG";
    }
	/// <summary>
	/// GuardArea receives a spot distance two cells larger than requested. Unknown modes log a
	/// warning and fall back to the Empty behaviour instead of returning null.
	/// </summary>
	public static AIBehaviorAbstract GetBehavior (AIBehaviorMode mode, IActionObject actionObject, int fireDistation, int spotDistation) {
		switch (mode) {
		case AIBehaviorMode.Empty: 		return new EmptyAIBehaviour 	(actionObject, fireDistation, spotDistation);
		case AIBehaviorMode.Guard: 		return new GuardAIBehaviour		(actionObject, fireDistation, spotDistation);
		case AIBehaviorMode.GuardArea: 	return new GuardAreaAIBehaviour (actionObject, fireDistation, spotDistation+2);
		default: Debug.LogWarning ("Unknown AI behavior: " + mode + ". Set to Empty mode"); 
            return new EmptyAIBehaviour (actionObject, fireDistation, spotDistation);
		}
	}
	/// <summary>
	/// Chebyshev distance, so a diagonal step counts as one cell: from (row 2, column 3) to (row 5,
	/// column 4) gives max(1, 3) = 3.
	/// </summary>
	public int DistationToTarget (Point from, Point to) {
		int toColumn = to.column;
		int toRow = to.row;

		int fromColumn = from.column;
		int fromRow = from.row;

		return Mathf.Max (Mathf.Abs (fromColumn - toColumn), Mathf.Abs (fromRow - toRow));
	}
    public int DistationToTarget(IActionObject target)
    {
        // -1 marks a null or no-longer-registered target; callers must treat it as "no distance",
        // not as zero.
        if (target == null || !World.world.IsActionObjectExists (target))
        {
            return -1;
        }
        int targetColumn = target.GetPosition().column;
        int targetRow = target.GetPosition().row;

        int ownColumn = actionObject.GetPosition().column;
        int ownRow = actionObject.GetPosition().row;

        return Mathf.Max(Mathf.Abs(ownColumn - targetColumn), Mathf.Abs(ownRow - targetRow));
    }
    public bool IsStopAndFire (IActionObject target) {
		int distation = DistationToTarget (target);
		// The -1 check keeps a missing target from passing the range test, since -1 is always <=
		// fireDistation.
		return (distation <= fireDistation && distation != -1) ? true : false;
	}
    /// <summary>
    /// Scans a square of side 2*spotDistation+1 centred on this object, clipped to the map, row by
    /// row and left to right. It returns the first object whose tag World.IsAlly rejects, so the
    /// top-left-most enemy wins rather than the nearest.
    /// </summary>
    public virtual IActionObject ScanArea(int spotDistation)
    {
        Point actPos = actionObject.GetPosition();
        Point start = new Point(actPos.row - spotDistation, actPos.column - spotDistation);
        Point finish = new Point(actPos.row + spotDistation, actPos.column + spotDistation);

        // Clamp
        start.row       = Mathf.Clamp(start.row, 0, World.world.Height - 1);
        start.column    = Mathf.Clamp(start.column, 0, World.world.Width - 1);
        finish.row      = Mathf.Clamp(finish.row, 0, World.world.Height - 1);
        finish.column   = Mathf.Clamp(finish.column, 0, World.world.Width - 1);

        bool found = false;
        IActionObject target = null;
        for (int i = start.row; i <= finish.row && !found; i++)
        {
            for (int j = start.column; j <= finish.column && !found; j++)
            {
                if (World.world.IsActionObjectAt(i, j)) {
                    int id = World.world.GetObjectIDOnMap(i, j);
                    IActionObject targetObject = World.world.GetActionObject(id);
                    if (! World.world.IsAlly(actionObject.GetTag(), targetObject.GetTag()))
                    {
                        target = targetObject;
                        found = true;
                        // break leaves only the inner loop; the found flag in the outer loop
                        // condition stops the row loop too.
                        break;
                    }
                    
                }
            }
        }
        // Side effect: isEnemyInArea reflects only the latest scan.
        isEnemyInArea = target != null ? true : false;
        return target;
    }
    /// <summary>
    /// Default does nothing; subclasses supply the reaction to an aggressor.
    /// </summary>
    public virtual void UpdateAI(IActionObject aggressor)
    {
    }
}
