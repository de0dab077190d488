/*
 * Drives a unit that holds its position and never moves. It takes the given aggressor if it still
 * exists, otherwise it scans only within fire range. It fires while IsStopAndFire holds and
 * otherwise drops the target and stops firing.
 */
using UnityEngine;

public class GuardAIBehaviour : AIBehaviorAbstract
{
    public const string TAG = "Guard AI Behaviour";

    public GuardAIBehaviour(IActionObject actionObject, int fireDistation, int spotDistation)
    {
        this.fireDistation = fireDistation;
        this.actionObject = actionObject;

        this.spotDistation = spotDistation;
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
            // Scanning with fireDistation instead of spotDistation keeps the search to targets
            // that can already be fired on.
            target = ScanArea(fireDistation);
        }
        else
        {
            target = aggressor;
        }

        if (target != null && IsStopAndFire(target))
        {
            actionObject.GetFireable().SetAggressor(target);

            if (actionObject.GetMoveable().GetMoverState() == UnitState.Idle)
            {
                actionObject.GetMoveable().Rotate(target.GetPositionVector2(), true);
            }
        }
        else if (target != null && !IsStopAndFire(target))
        {
            actionObject.GetFireable().SetAggressor(null);
            actionObject.GetFireable().StopFire();
        }
    }
}
