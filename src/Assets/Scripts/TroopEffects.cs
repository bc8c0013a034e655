/// <summary>
/// Unit effect ids (Informations.GetUnitEffect) named in code.
/// </summary>
public enum TroopEffects
{
	Dive = 15,
	Discontent = 16
}
