/// <summary>
/// What stands on a cell of the strategy map, and the star system (planet id) the cell belongs to.
/// </summary>
public class StrategyPoint
{
	public Fleet fleet;
	public Planet planet;
	public int system;
}
