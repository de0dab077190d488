/*
 * Contracts for game objects. IActionObject is the common handle, and its GetUnit, GetBuilding,
 * GetMoveable and GetFireable accessors hand out separate facet interfaces for units, buildings,
 * movers and shooters. Other interfaces cover mission dialogue text, credit counts, enemy
 * bookkeeping and a debug hook for setting an aggressor.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ISpeach {
	string GetTag();
	string[] GetMissionText();
	string[] GetCompletedText();
	string[] GetFailedText();
	string[] GetAdviseText();
}
	
public interface IActionObject {
	int GetID();
	string GetTag();
	int GetHealth();
	void SetHealth(int value);
	int GetFieldOfViwe();
	Point GetPosition();
	Vector2 GetPositionVector2();
	Transform GetTransform();

	/// <summary>
	/// Callers reach a capability through these accessors rather than by casting the object.
	/// </summary>
	IUnit GetUnit();
	IBuilding GetBuilding();
	IMoveable GetMoveable();
	IFireable GetFireable();

	IActionObject GetTarget();

	/// <summary>
	/// friends is optional and defaults to null when omitted.
	/// </summary>
	void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends = null);
	void Damage(int damage, IActionObject aggressor);
	void Select();
}

public interface IFireable {
	int GetAggressorCount();
	void SetAggressorCount(int count);
	void SetAggressor(IActionObject aggressor);

	void Fire(Vector2 position);
	void StopFire();
}

public interface IMoveable {
	bool IsStopAndFire();
	void SetPath(List<Point> list);
	/// <summary>
	/// pathMode selects Normal or BadPathDetected path finding, and isGoToAggressor is false unless
	/// the caller passes true.
	/// </summary>
	void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false);
	void Rotate(Vector3 rotateTo, bool isFire);
	UnitState GetMoverState();
}

public interface IBuilding {
	Transform GetFreeSpacePoint();

	int GetProgress();
	void SetProgress(int percent);

	bool CanBuild(string item);
	/// <summary>
	/// unit is a text name for what to build, and CanBuild takes the same kind of item string.
	/// </summary>
	void BuildItem(string unit, string[] friends);
	void Enter();
	void Fix();
	void StopFix();

	void StopTask();
	bool IsDoingTask();
	void OnCreditsCountingOver();
}

public interface ICredits {
	int GetCredits();
	void SetCredits(int percent);
}

/// <summary>
/// Marks a unit; only GetUnit() != null is ever tested.
/// </summary>
public interface IUnit {
}

public interface IEnemy {
	string GetTag();
	Point GetSourcePoint();
	void AddBuilding(IActionObject value);
}

public interface IDebug {
	void SetAgressor(IActionObject aggressor);
}
