/// <summary>
/// Where a troop or a fleet faces: 0-s 1-e 2-n 3-w (saved as int, index of the direction sprites).
/// </summary>
public enum Directions
{
	South = 0,
	East = 1,
	North = 2,
	West = 3
}
