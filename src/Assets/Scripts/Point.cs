using UnityEngine;

/// <summary>
/// A tile of the battle map: x is the column, y the row (row 0 is the bottom line of the map file).
/// North is y+1, East x+1, South y-1, West x-1. Two points are equal when x and y are.
/// </summary>
public class Point
{
	public int x;
	public int y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public Point Up
	{
		get { return new Point(x, y + 1); }
	}

	public Point Down
	{
		get { return new Point(x, y - 1); }
	}

	public Point Left
	{
		get { return new Point(x - 1, y); }
	}

	public Point Right
	{
		get { return new Point(x + 1, y); }
	}

	public Point LeftUp
	{
		get { return new Point(x - 1, y + 1); }
	}

	public Point LeftDown
	{
		get { return new Point(x - 1, y - 1); }
	}

	public Point RightUp
	{
		get { return new Point(x + 1, y + 1); }
	}

	public Point RightDown
	{
		get { return new Point(x + 1, y - 1); }
	}

	// Steps between two tiles when moving only North, East, South and West
	public int Distance(Point other)
	{
		return Mathf.Abs(x - other.x) + Mathf.Abs(y - other.y);
	}

	public override bool Equals(object obj)
	{
		Point other = obj as Point;
		return !ReferenceEquals(other, null) && other.x == x && other.y == y;
	}

	public override int GetHashCode()
	{
		return (x << 16) ^ y;
	}

	public static bool operator ==(Point a, Point b)
	{
		if (ReferenceEquals(a, null))
		{
			return ReferenceEquals(b, null);
		}
		return a.Equals(b);
	}

	public static bool operator !=(Point a, Point b)
	{
		return !(a == b);
	}
}
