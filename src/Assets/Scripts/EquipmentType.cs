/// <summary>
/// Unit types (UnitTypeData.type): supporters, forts (map weapons) and mines.
/// </summary>
public enum EquipmentType
{
	Support = 7,
	MapWeapon = 8,
	PhantomShips = 9
}
