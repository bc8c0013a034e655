using UnityEngine;

public static class FacingsExtensions
{
	/// <summary>
	/// Which side of target the attacker stands on, from the way target faces: Front when the
	/// attacker is more ahead of it than aside, Back when more behind, Side otherwise.
	/// </summary>
	public static Facings GetFacing(this Troop attacker, Troop target)
	{
		int dx = attacker.point.x - target.point.x;
		int dy = attacker.point.y - target.point.y;
		int ahead = 0;
		int aside = 0;
		switch (target.dir)
		{
			case Directions.South:
				ahead = -dy;
				aside = dx;
				break;
			case Directions.East:
				ahead = dx;
				aside = dy;
				break;
			case Directions.North:
				ahead = dy;
				aside = dx;
				break;
			case Directions.West:
				ahead = -dx;
				aside = dy;
				break;
		}
		if (ahead > Mathf.Abs(aside))
		{
			return Facings.Front;
		}
		if (-ahead > Mathf.Abs(aside))
		{
			return Facings.Back;
		}
		return Facings.Side;
	}
}
