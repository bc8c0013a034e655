/// <summary>
/// Weapon ids that the automatic battle treats specially. 33..37 launch a payload weapon of id + 6.
/// </summary>
public enum AbilityConst
{
	AIR_BOMBING = 33,
	ATMOSPHERE_BOMBING = 34,
	DROP_TROOPS = 35,
	FORCEDOCCUPY = 36,
	ORBITAL_BOMBING = 37,
	TIANLEI = 42
}
