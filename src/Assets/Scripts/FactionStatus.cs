/// <summary>
/// Values of Faction.factionStatus named in code (also reached as Faction.FactionStatus).
/// </summary>
public class FactionStatus
{
	public const int IMMORTAL = 1;
	public const int Rebel = 8;
}
