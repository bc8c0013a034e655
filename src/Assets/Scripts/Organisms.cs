/// <summary>
/// Values of Unit.Organism: AI units (organism 1) cannot be captured.
/// </summary>
public enum Organisms
{
	AI = 1
}
