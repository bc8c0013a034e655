using UnityEngine;

/// <summary>
/// Moving cost on move troop route in Former TBS mode.
/// </summary>
public class MoveCost
{

    //剩余移动力
    public int movementLeft;

    //上一个点
    public Point previousPoint;

    public MoveCost(int move, Point point)
    {
        movementLeft = move;
        previousPoint = point;
    }
}
