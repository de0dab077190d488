/*
 * Drives a unit that stays put until attacked. When a live aggressor is given, it raises the
 * fireable's aggressor count each time the attacker changes, then either turns toward it or drives
 * to it. Otherwise it resets the count, scans the spot range, and targets anything already within
 * fire range. prevAggressor is the only state kept between UpdateAI calls.
 */
using UnityEngine;

public class EmptyAIBehaviour : AIBehaviorAbstract
{
    public const string TAG = "Empty AI Behaviour";

    private IActionObject prevAggressor;
    private int agriCount;

    public EmptyAIBehaviour(IActionObject actionObject, int fireDistation, int spotDistation)
    {
        this.actionObject = actionObject;

        this.fireDistation = fireDistation;
        this.spotDistation = spotDistation;

        // A missing moveable is only logged here; UpdateAI still calls GetMoveable() on every path
        // that turns or moves.
        if (actionObject.GetMoveable() == null)
        {
            Debug.Log("[EmptyAIBehaviour]: GetMoveable () = null");
        }
    }

    public override string GetTag()
    {
        return TAG;
    }

    public override void UpdateAI(IActionObject aggressor)
    {
        if (aggressor != null && World.world.IsActionObjectExists(aggressor))
        {
            // The count rises once per change of attacker, not once per update. For attackers A,
            // A, B over three updates it rises by 1, 0 and 1.
            if (aggressor != prevAggressor)
            {
                int aggressCount = actionObject.GetFireable().GetAggressorCount();
                actionObject.GetFireable().SetAggressorCount(aggressCount + 1);
            }

            if (IsStopAndFire(aggressor))
            {
                if (actionObject.GetMoveable().GetMoverState() == UnitState.Idle)
                {
                    actionObject.GetMoveable().Rotate(aggressor.GetPositionVector2(), true);
                }
            }
            else
            {
                // The grid position turns into a world target as (column, -row), with rows running
                // down the negative y axis. The guard behaviours use the same mapping.
                actionObject.GetMoveable().Go(new Vector2(aggressor.GetPosition().column, -aggressor.GetPosition().row), PathFindMode.Normal, true);
            }

            prevAggressor = aggressor;
        }
        else
        {
            // With no live aggressor the count resets to 0, so the next aggressor starts a new
            // count.
            actionObject.GetFireable().SetAggressorCount(0);

            IActionObject target = ScanArea(spotDistation);

            if (target != null)
            {
                int distation = DistationToTarget(target);

                // Targets found between fire range and spot range are ignored, because this
                // behaviour never moves toward a target it found itself.
                if (distation <= fireDistation)
                {
                    actionObject.GetFireable().SetAggressor(target);

                    if (actionObject.GetMoveable().GetMoverState() == UnitState.Idle)
                    {
                        actionObject.GetMoveable().Rotate(target.GetPositionVector2(), true);
                    }
                }
            }
        }
    }
}
