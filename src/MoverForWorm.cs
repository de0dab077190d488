/*
 * Moves a worm along a grid path, pausing one second on each cell, and fires at the object found
 * on its destination cell. WaitIdleAndGo waits for Idle, looks the target up in the world map and
 * requests an A* route. SetPath delivers the route and re-arms the request, and UpdateMoving
 * advances it each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MoverForWorm : MonoBehaviour {
	public bool canFire = true;
	public float speed = 2f;
	public bool isWaitTimeStarted;
	public bool isWaitIdleAndGoEnabled = true;
	public Transform tr_trans;
	public IActionObject target;
	public IActionObject underControll;
	public BaseAImono baseAImono;
	private IMoveable underControllMoveable;
    public UnitState state;

	private List<Point> path = new List<Point>();

	void Start() {
	}

	public void SetControlled(IActionObject underControll) {
		this.underControll     = underControll;
		this.underControllMoveable = underControll.GetMoveable();
	}

	public void SetPath(List<Point> path) {
		this.path = path;
		isWaitIdleAndGoEnabled = true;
	}

	public UnitState GetState()
	{
		return state;
	}
	
	public void WaitIdleAndGo(Vector2 toPosition) {
		if (isWaitIdleAndGoEnabled) {
			isWaitIdleAndGoEnabled = false;
			StartCoroutine(WaitIdleAndGoEn(toPosition));
		}
	}
	
	IEnumerator WaitIdleAndGoEn(Vector2 toPosition) {
		while (true) {
			yield return 0f;
			if (state == UnitState.Idle)
				break;
		}
		path.Clear();

		// World to cell: row is -y and column is x, both truncated, so (4, -7) gives row 7, column
		// 4.
		int id = World.world.GetObjectIDOnMap(-(int)toPosition.y, (int)toPosition.x);
		target = World.world.GetActionObject(id);

		baseAImono.AStar(tr_trans.position, toPosition);
	}

	IEnumerator WaitTime()
	{
		state = UnitState.Wait;
		yield return new WaitForSeconds(1f);
		state = UnitState.Idle;
		isWaitTimeStarted = false;
	}

	public void UpdateMoving() {
		if (path.Count > 0) {
			Vector3 newPosition    = new Vector3(path[0].column, -path[0].row, tr_trans.position.z);

			if (state == UnitState.Idle && canFire && underControllMoveable.IsStopAndFire())																				
			{
				path.Clear();
				if (this.target != null)
				{
					underControll.GetFireable().Fire(new Vector2(target.GetPosition().column, -target.GetPosition().row));
				}
				return;
			}

			// The Wait state set by WaitTime halts movement for the pause.
			if (state != UnitState.Wait) {
				tr_trans.position = Vector3.MoveTowards(tr_trans.position, newPosition, Time.deltaTime * speed); 
				state = UnitState.Moving;
			}

			if (tr_trans.position == newPosition) {				
				if (path.Count > 0) {					
					path.RemoveAt(0);
				}
				// Only one pause starts per arrival; WaitTime clears the flag when it ends.
				if (!isWaitTimeStarted) {
					isWaitTimeStarted = true;
					StartCoroutine("WaitTime");
				}
			}
		}
	}

}
