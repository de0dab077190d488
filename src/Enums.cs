	/// <summary>
	/// Small enums naming animation kinds, AI difficulty and behaviour modes, path-finding modes
	/// and unit states.
	/// </summary>
	public enum Animations {
		ExplodeUnit,
		ExplodeBuilding,
		Smoke
	}
	public enum AIlevel {
		Original, Hard
	}
	public enum AIBehaviorMode {
		Empty, Guard, GuardArea
	}

	public enum PathFindMode {
		Normal,
		BadPathDetected
	}

	public enum UnitState {
		Idle,
		Fire,
		Harversting,
		Rotating,
		Moving,
		MovingToTarget,
		Wait
	}
