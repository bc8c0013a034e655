using UnityEngine;

/// <summary>
/// A cell of the 150x75 strategy map. The cells are diamonds in columns, every odd column half a
/// cell higher (StrategyController.PointtoPos), so a cell touches four others on its edges:
/// North (up-right), East (down-right), South (down-left) and West (up-left), the same turn as the
/// battle map. Two points are equal when x and y are.
/// </summary>
public class BiasPoint
{
	public int x;
	public int y;

	public BiasPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public BiasPoint North
	{
		get { return new BiasPoint(x + 1, y + (x & 1)); }
	}

	public BiasPoint East
	{
		get { return new BiasPoint(x + 1, y - 1 + (x & 1)); }
	}

	public BiasPoint South
	{
		get { return new BiasPoint(x - 1, y - 1 + (x & 1)); }
	}

	public BiasPoint West
	{
		get { return new BiasPoint(x - 1, y + (x & 1)); }
	}

	public bool IsNeighbour(BiasPoint other)
	{
		return other == North || other == East || other == South || other == West;
	}

	// The side on which target lies, seen from this cell
	public Directions GetDirections(BiasPoint target)
	{
		int dx = target.x - x;
		int dy = (2 * target.y + (target.x & 1)) - (2 * y + (x & 1));
		int north = (dx + dy) / 2;
		int east = (dx - dy) / 2;
		if (Mathf.Abs(north) >= Mathf.Abs(east))
		{
			return north > 0 ? Directions.North : Directions.South;
		}
		return east > 0 ? Directions.East : Directions.West;
	}

	public override bool Equals(object obj)
	{
		BiasPoint other = obj as BiasPoint;
		return !ReferenceEquals(other, null) && other.x == x && other.y == y;
	}

	public override int GetHashCode()
	{
		return (x << 16) ^ y;
	}

	public static bool operator ==(BiasPoint a, BiasPoint b)
	{
		if (ReferenceEquals(a, null))
		{
			return ReferenceEquals(b, null);
		}
		return a.Equals(b);
	}

	public static bool operator !=(BiasPoint a, BiasPoint b)
	{
		return !(a == b);
	}
}
