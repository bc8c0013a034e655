/// <summary>
/// Holds one candidate AI action: its score, troop, point, action type and order, direction and
/// target, with point, target and dir starting at -1 until set. Check keeps whichever of two
/// candidates scores higher.
/// </summary>
public class TroopAIAct
{
    public int score;
    public Troop troop;
    public Point point = new Point(-1, -1);
    public int actType;
    public int actOrder;
    public int dir = -1;
    public Point target = new Point(-1, -1);

    public TroopAIAct(int scoreIn)
    {
        score = scoreIn;
    }
    public TroopAIAct(int scoreIn, Troop troopIn, Point pointIn, int actTypeIn, int actOrderIn, int dirIn, Point targetIn)
    {
        score = scoreIn;
        troop = troopIn;
        point = pointIn;
        actType = actTypeIn;
        actOrder = actOrderIn;
        dir = dirIn;
        target = targetIn;
    }

    /// <summary>
    /// Copies only on a strictly greater score, so on a tie the earlier candidate stays.
    /// </summary>
    public void Check(TroopAIAct act)
    {
        if (act.score > score)
        {
            score = act.score;
            troop = act.troop;
            point = act.point;
            actType = act.actType;
            actOrder = act.actOrder;
            dir = act.dir;
            target = act.target;
        }
    }
}
