/*
 * Behaviour that, given a live aggressor, sets it as the fire target and sends the unit after it.
 * The move uses the target's world position and normal path finding. Before that, the constructor
 * only copies the ranges and logs when the object has no moveable.
 */
using UnityEngine;

public class AttackAIBehaviour : AIBehaviorAbstract {
	public const string			TAG = "Attack AI Behaviour";
	public AttackAIBehaviour (IActionObject   actionObject, 
        BaseAImono baseAImono, int fireDistation, int spotDistation)
	{
        this.actionObject = actionObject;
        this.fireDistation = fireDistation;
        this.spotDistation = spotDistation;
		if (actionObject.GetMoveable () == null) {
			Debug.Log ("[AttackAIBehaviour]: GetMoveable () = null");
		}
	}
	public override string GetTag ()
	{
		return TAG;
	}
	/// <summary>
	/// Does nothing when the aggressor is null or no longer registered in the world, so the
	/// previous orders stay in effect.
	/// </summary>
	public override void UpdateAI(IActionObject aggressor) {
        if (aggressor != null && World.world.IsActionObjectExists(aggressor)) {
            actionObject.GetFireable().SetAggressor(aggressor);
            actionObject.GetMoveable().Go (new Vector2 (aggressor.GetPosition ().column, -aggressor.GetPosition ().row), PathFindMode.Normal, true);
        }
	}
}
