using UnityEngine;

// One reachable point of a fleet's move range: the movement left on arrival and the point it is reached from.
public class MoveRange
{
	public double moveLeft;
	public BiasPoint from;

	/// <summary>
	/// moveLeft is a double, so fractional move costs are kept.
	/// </summary>
	public MoveRange(double moveLeft, BiasPoint from)
	{
		this.moveLeft = moveLeft;
		this.from = from;
	}
}
