using UnityEngine;

/// <summary>
/// A special ability of a unit type (Data/abilities).
/// The constants name the weapon, shield and ability ids that the battle animations pick by id.
/// </summary>
public class UnitAbility
{
	// Ability ids
	public const int Sail = 4;
	public const int Speeder = 34;

	// Weapon ids: melee
	public const int GodFist = 49;
	public const int Scythe = 50;
	public const int ShipChopper = 51;
	public const int Tentacle = 52;
	public const int Abyss = 53;
	public const int Ram = 54;
	public const int Drill = 55;
	// Weapon ids: guns
	public const int Fast = 56;
	public const int Assault = 57;
	public const int Heavy = 58;
	public const int Lannchpad = 59;
	public const int Morter = 60;
	public const int Sniper = 61;
	public const int Machine = 62;
	// Weapon ids: missiles
	public const int Rocket = 63;
	public const int Launcher = 64;
	public const int Boom = 65;
	// Weapon ids: team weapons
	public const int GatlingGun = 66;
	public const int DualGun = 67;
	public const int QuadGun = 68;
	public const int N2Cannon = 69;
	public const int GatlingLoader = 70;
	public const int Howitzer = 71;
	public const int Mammoth = 72;
	// Shield id
	public const int Robot = 73;

	public int id;
	public int name;
	public int info;
	public int energy;
	public int target;
	public int effectRange;
	public int rangeType;
	public int range;
	public bool isAct;
}
