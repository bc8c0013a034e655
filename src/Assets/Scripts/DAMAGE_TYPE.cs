/// <summary>
/// Weapon damage types (UnitWeapon.damageType) that shields 47 and 48 stop.
/// </summary>
public enum DAMAGE_TYPE
{
	KINETIC = 3,
	HEAT = 4
}
