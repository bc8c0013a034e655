/// <summary>
/// Values of Unit.Organism, compared with it as int.
/// </summary>
public static class Organism
{
	public const int Machine = 0;
}
