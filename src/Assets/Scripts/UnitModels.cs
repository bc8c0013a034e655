/// <summary>
/// Unit type ids of the torpedoes that weapons 33..38 launch (compared with Unit.Mold in a switch).
/// </summary>
public static class UnitModels
{
	public const int Torpedo = 129;
	public const int Sludge_Torpedo = 130;
	public const int TorpedoPlus = 131;
	public const int C5_Torpedo = 132;
	public const int Horrors_Torpedo = 148;
	public const int Abeery_Shield_Torpedo = 149;
}
