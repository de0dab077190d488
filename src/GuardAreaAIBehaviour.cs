/*
 * Keeps a unit guarding the position it held when the behaviour was created. Targets come from the
 * given aggressor or from a spot-range scan. The unit fires on a target it can reach from where it
 * stands, chases one whose distance from the start point is within follow range, and otherwise
 * returns to the start. startPos and followDistation are fixed in the constructor.
 */
using UnityEngine;

public class GuardAreaAIBehaviour : AIBehaviorAbstract
{
    public const string TAG = "Guard Area AI Behaviour";

    private Point startPos;

    private int followDistation;

    public GuardAreaAIBehaviour(IActionObject actionObject, int fireDistation, int spotDistation)
    {
        this.actionObject = actionObject;

        this.fireDistation = fireDistation;
        this.spotDistation = spotDistation;

        // The guard point is taken once here, so the area stays wherever the unit stood when the
        // behaviour was built.
        startPos = actionObject.GetPosition();

        // Follow range is twice the fire range; for example, a fire distance of 3 gives a follow
        // distance of 6.
        followDistation = fireDistation * 2;

        if (actionObject.GetMoveable() == null)
        {
            Debug.Log("[GuardAreaAIBehaviour]: GetMoveable () = null");
        }
    }

    public override string GetTag()
    {
        return TAG;
    }

    public override void UpdateAI(IActionObject aggressor)
    {
        IActionObject target;

        if (aggressor == null || !World.world.IsActionObjectExists(aggressor))
        {
            target = ScanArea(spotDistation);
        }
        else
        {
            target = aggressor;
        }

        if (target != null && World.world.IsActionObjectExists( target))
        {
            // Distance is measured from the guard point, not from the unit. A target stays in
            // range as long as it stays near the start, wherever the unit has moved to.
            int distation = DistationToTarget(startPos, target.GetPosition());

            if (IsStopAndFire(target))
            {
                actionObject.GetFireable().SetAggressor(target);

                if (actionObject.GetMoveable().GetMoverState() == UnitState.Idle)
                {
                    actionObject.GetMoveable().Rotate(target.GetPositionVector2(), true);
                }
            }
            else if (distation <= followDistation && distation > fireDistation)
            {
                actionObject.GetFireable().SetAggressor(target);

                actionObject.GetMoveable().Go(new Vector2(target.GetPosition().column, -target.GetPosition().row), PathFindMode.Normal, true);
            }
            else
            {
                actionObject.GetFireable().SetAggressor(null);

                // The last argument to Go is false when returning home and true when chasing.
                actionObject.GetMoveable().Go(new Vector2(startPos.column, -startPos.row), PathFindMode.Normal, false);
            }
        }
        else if(actionObject.GetPosition() != startPos)
        {
            actionObject.GetFireable().SetAggressor(null);

            actionObject.GetMoveable().Go(new Vector2(startPos.column, -startPos.row), PathFindMode.Normal, false);
        }
    }
}
