/// <summary>
/// Unit types (UnitTypeData.type) named in code: a General cannot fire after moving.
/// </summary>
public enum UnitTypeId
{
	General = 4
}
