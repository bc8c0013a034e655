/// <summary>
/// Which side of the target an attack hits (the autoFacing numbers of TroopAuto.GetDamage).
/// </summary>
public enum Facings
{
	Front = 0,
	Side = 1,
	Back = 2
}
