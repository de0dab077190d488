/// <summary>
/// Constant string names for unit kinds plus an Upgrade entry, so code can pass or compare unit
/// kinds as text without retyping literals. Matches are exact. Some values differ from their
/// constant names, for example DEATH_HEAND is "Death Heand", FREE_MEN is "Free Men" and SONIC_TANK
/// has no space.
/// </summary>
public static class Units {
	public const string DEVIATOR = "Deviator";
	public const string SABOTEUR = "Saboteur";

	public const string SOLDIER = "Soldier";
	public const string INFANTRY = "Infantry";
	public const string TROOPER = "Trooper";
	public const string TROOPERS = "Troopers";
	public const string SONIC_TANK = "SonicTank";
	public const string SIEGE_TANK = "SiegeTank";
	public const string DEVASTATOR = "Devastator";
	public const string DEATH_HEAND = "Death Heand";
	public const string FREE_MEN = "Free Men";

	public const string TANK = "Tank";
	public const string WORM = "Worm";
	public const string QUAD = "Quad";
	public const string LAUNCHER = "Launcher";

	public const string CARRYALL = "Carryall";
	public const string THOPTER = "Thopter";
	public const string MCV = "MCV";
	public const string HARVERSTER = "Harverster";
	public const string TRIKE = "Trike";
	public const string RAIDER_TRIKE = "RaiderTrike";

	public const string UPGRADE = "Upgrade";
}
