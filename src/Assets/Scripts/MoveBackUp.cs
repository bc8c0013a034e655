using UnityEngine;

/// <summary>
/// Error correction of troop movement in Former TBS mode.
/// </summary>
public class MoveBackUp//error correction mechanism
{
    public Point point;

    public Directions dir;

    public int move;

    public int energy;

    public MoveBackUp(Point p, Directions d, int m, int e)
    {
        point = p;
        dir = d;
        move = m;
        energy = e;
    }
}
