using UnityEngine;

public static class DirectionsExtensions
{
	/// <summary>
	/// The direction to face from one battle tile towards another (the longer axis wins, a tie
	/// faces North or South).
	/// </summary>
	public static Directions GetDirection(this Point from, Point to)
	{
		int dx = to.x - from.x;
		int dy = to.y - from.y;
		if (Mathf.Abs(dx) > Mathf.Abs(dy))
		{
			return dx > 0 ? Directions.East : Directions.West;
		}
		return dy > 0 ? Directions.North : Directions.South;
	}
}
