/// <summary>
/// Faction sides (Faction.factionSide) named in code: the Player side keeps captured units,
/// the Array side decodes the units it destroys.
/// </summary>
public enum Factions
{
	Player = 3,
	Array = 6
}
