/*
 * Picks target tiles and move destinations for a troop, and decides when the battle is over. The
 * target finders score candidate tiles and return the best Point, with (-1,-1) meaning nothing
 * qualified; the vision search instead falls back to the troop's own position. The building
 * searches read owner.BuildingPoints, whose int value decides which troops may target each tile,
 * and the defense search also weighs live forts against those buildings. CheckBattleEnd checks the
 * player's side before the opposing side and switches owner to BattleEndingState once a side has
 * no active troop. CheckMoveDirect picks the reachable empty tile lying farthest toward a named
 * compass direction.
 */
using System.Collections.Generic;
using UnityEngine;
public partial class BattleOtherTurnState : BattleState
{
    /// <summary>
    /// 玩家單位可視單位為目標
    /// </summary>
    /// <param name="checkTroop"></param>
    /// <returns></returns>
    private Point GetFriendVisionTarget(Troop checkTroop)
    {
        // If no enemy is seen, the troop's own position comes back. Any enemy that is found must
        // be closer than 999 to replace it.
        Point enemyPoint = checkTroop.point;
        int maxDis = 999;
        List<Troop> checkList = new List<Troop>();
        // The observers are every troop in bigTroops that is neither destroyed nor retreated and
        // that checkTroop does not treat as an enemy.
        foreach (Troop troop in this.bigTroops)
        {
            if (troop.isDestory == false && troop.isRetreat == false && checkTroop.CheckEnemy(troop) == false)
            {
                checkList.Add(troop);
            }
        }
        foreach (Troop troop in checkList)
        {
            // Each observer's vision circle is scanned. Tiles seen by more than one observer are
            // checked again, which only repeats the same comparison.
            List<Point> visionList = owner.GetCircle(troop.point, troop.Vision, false);
            foreach (Point p in visionList)
            {
                MapTile tile = owner.GetTile(p);
                // Only tiles holding a troop hostile to checkTroop count. Distance is measured
                // from checkTroop, not from the observer that sees the tile.
                if (tile.troop != null && checkTroop.CheckEnemy(tile.troop))
                {
                    // The strict < keeps the first enemy found among those at the same distance.
                    if (checkTroop.point.Distance(p) < maxDis)
                    {
                        maxDis = checkTroop.point.Distance(p);
                        enemyPoint = p;
                    }
                }
            }
        }
        return enemyPoint;
    }

    /// <summary>
    /// 取得點(-1,-1)代表沒有方塊
    /// </summary>
    /// <param name="troop"></param>
    /// <returns></returns>
    private Point GetNearestDefense(Troop troop)
    {
        // Because finalScore starts at 0, a candidate must score above zero to be chosen;
        // otherwise the (-1,-1) sentinel is returned.
        Point defensePoint = new Point(-1, -1);
        int finalScore = 0;
        if (owner.BuildingPoints.Count > 0)
        {
            foreach (KeyValuePair<Point, int> Bpoint in owner.BuildingPoints)
            {
                // The entry's int value selects the branch. Values 1 and 2 match a troop whose
                // Kind equals that value and whose Organism is not 1. Value 3 matches a troop
                // whose Organism is Organism.Machine. Every other pairing is skipped.
                if (troop.unit.Organism != 1 && troop.unit.Kind == 1 && Bpoint.Value == 1)
                {//機械型優先計算碳排放進行攻擊
                    Point nowBPoint = Bpoint.Key;
                    MapTile tile = owner.GetTile(nowBPoint);
                    // Nearer buildings score higher. For example, an empty building 4 away scores
                    // 96, one 2 away holding an enemy scores 88, and one 2 away holding a
                    // non-hostile troop scores 93.
                    int score = 100 - troop.point.Distance(nowBPoint);
                    // An occupied tile loses 10 for a hostile occupant and 5 for any other
                    // occupant, so an empty building beats an occupied one at the same distance.
                    if (tile.troop != null)
                    {
                        if (troop.CheckEnemy(tile.troop) == true)
                        {//敵人進行攻擊會優先攻擊
                            score -= 10;
                        }
                        else
                        {
                            score -= 5;
                        }
                    }
                    // The strict > keeps the earlier entry on ties, so dictionary enumeration
                    // order decides between equal scores.
                    if (score > finalScore)
                    {
                        finalScore = score;
                        defensePoint = nowBPoint;
                    }
                }
                else if (troop.unit.Organism != 1 && troop.unit.Kind == 2 && Bpoint.Value == 2)
                {//機械型優先計算碳排放進行攻擊
                    Point nowBPoint = Bpoint.Key;
                    MapTile tile = owner.GetTile(nowBPoint);
                    int score = 100 - troop.point.Distance(nowBPoint);
                    if (tile.troop != null)
                    {
                        if (troop.CheckEnemy(tile.troop) == true)
                        {//敵人進行攻擊會優先攻擊
                            score -= 10;
                        }
                        else
                        {
                            score -= 5;
                        }
                    }
                    if (score > finalScore)
                    {
                        finalScore = score;
                        defensePoint = nowBPoint;
                    }
                }
                else if (troop.unit.Organism == Organism.Machine && Bpoint.Value == 3)
                {//有機型優先計算能源建築進行攻擊
                    Point nowBPoint = Bpoint.Key;
                    MapTile tile = owner.GetTile(nowBPoint);
                    int score = 100 - troop.point.Distance(nowBPoint);
                    if (tile.troop != null)
                    {
                        if (troop.CheckEnemy(tile.troop) == true)
                        {//敵人進行攻擊會優先攻擊
                            score -= 10;
                        }
                        else
                        {
                            score -= 5;
                        }
                    }
                    if (score > finalScore)
                    {
                        finalScore = score;
                        defensePoint = nowBPoint;
                    }
                }
            }
        }
        // Forts compete with the best building already scored, using a base of 90 instead of 100.
        // An empty building 12 away (88) beats a fort 3 away (87), while a fort 1 away (89) wins.
        if (owner.forts.Count > 0)
        {
            // The loop walks from the last fort to the first, so among forts with equal scores the
            // one with the higher index is kept.
            for (int i = owner.forts.Count - 1; i >= 0; i--)
            {
                if (owner.forts[i].isDestory == false && owner.forts[i].isRetreat == false)
                {
                    // Fort scoring ignores side and occupancy; only destroyed or retreated forts
                    // are excluded.
                    int score = (90 - troop.point.Distance(owner.forts[i].point));
                    if (score > finalScore)
                    {
                        finalScore = score;
                        defensePoint = owner.forts[i].point;
                    }
                }
            }
        }
        return defensePoint;
    }

    /// <summary>
    /// 玩家有機型優先攻擊
    /// </summary>
    /// <param name="troop"></param>
    /// <returns></returns>
    private Point GetNearestPowBuilding(Troop troop)
    {
        // Uses the same scoring as the value-1 and value-2 branches of GetNearestDefense, without
        // value-3 buildings or forts. It returns (-1,-1) when nothing scores above zero.
        Point defensePoint = new Point(-1, -1);
        int finalScore = 0;
        if (owner.BuildingPoints.Count > 0)
        {
            foreach (KeyValuePair<Point, int> Bpoint in owner.BuildingPoints)
            {
                // For example, a Kind 2 troop only considers entries whose value is 2.
                if (troop.unit.Organism != 1 && troop.unit.Kind == 1 && Bpoint.Value == 1)
                {//機械型優先計算碳排放進行攻擊
                    Point nowBPoint = Bpoint.Key;
                    MapTile tile = owner.GetTile(nowBPoint);
                    int score = 100 - troop.point.Distance(nowBPoint);
                    if (tile.troop != null)
                    {
                        if (troop.CheckEnemy(tile.troop) == true)
                        {//敵人進行攻擊會優先攻擊
                            score -= 10;
                        }
                        else
                        {
                            score -= 5;
                        }
                    }
                    if (score > finalScore)
                    {
                        finalScore = score;
                        defensePoint = nowBPoint;
                    }
                }
                else if (troop.unit.Organism != 1 && troop.unit.Kind == 2 && Bpoint.Value == 2)
                {//機械型優先計算碳排放進行攻擊
                    Point nowBPoint = Bpoint.Key;
                    MapTile tile = owner.GetTile(nowBPoint);
                    int score = 100 - troop.point.Distance(nowBPoint);
                    if (tile.troop != null)
                    {
                        if (troop.CheckEnemy(tile.troop) == true)
                        {//敵人進行攻擊會優先攻擊
                            score -= 10;
                        }
                        else
                        {
                            score -= 5;
                        }
                    }
                    if (score > finalScore)
                    {
                        finalScore = score;
                        defensePoint = nowBPoint;
                    }
                }
            }
        }
        return defensePoint;
    }

    /// <summary>
    /// Scores value-3 buildings only, and only for a troop whose Organism is Organism.Machine. Any
    /// other troop always gets (-1,-1).
    /// </summary>
    private Point GetNearestEnergyBuilding(Troop troop)
    {
        Point defensePoint = new Point(-1, -1);
        int finalScore = 0;
        if (owner.BuildingPoints.Count > 0)
        {
            foreach (KeyValuePair<Point, int> Bpoint in owner.BuildingPoints)
            {
                if (troop.unit.Organism == Organism.Machine && Bpoint.Value == 3)
                {//有機型優先計算能源建築進行攻擊
                    Point nowBPoint = Bpoint.Key;
                    MapTile tile = owner.GetTile(nowBPoint);
                    // For example, a building 7 away held by an enemy scores 100 - 7 - 10 = 83.
                    int score = 100 - troop.point.Distance(nowBPoint);
                    if (tile.troop != null)
                    {
                        if (troop.CheckEnemy(tile.troop) == true)
                        {//敵人進行攻擊會優先攻擊
                            score -= 10;
                        }
                        else
                        {
                            score -= 5;
                        }
                    }
                    if (score > finalScore)
                    {
                        finalScore = score;
                        defensePoint = nowBPoint;
                    }
                }
            }
        }
        return defensePoint;
    }

    private void CheckBattleEnd()
    {
        // No end check runs while turnCount is 1 or lower.
        if (owner.turnCount > 1)
        {
            // checkRetreat stays true only if every troop on the player's side is destroyed or
            // retreated. An empty side also counts as gone.
            bool checkRetreat = true;
            foreach (Troop troop in owner.GetFriendSide(Sides.Player))
            {
                if (troop.isDestory == false && troop.isRetreat == false)
                {
                    checkRetreat = false;
                    break;
                }
            }
            if (checkRetreat == true)
            {
                battleEnd = true;
                // The report code depends on which side attacked. When the player's side is gone,
                // the code is 2 if owner.playerAttack is true and 0 otherwise; the opposing-side
                // case below uses the reverse.
                if (owner.playerAttack == true)
                {
                    owner.DoBattleReport(2);
                }
                else
                {
                    owner.DoBattleReport(0);
                }
                owner.ChangeState<BattleEndingState>();
                // Returning here means that if both sides are gone at once, the player-side result
                // is reported and the state changes only once.
                return;
            }
            // Reset the flag before scanning the side opposing Sides.Player.
            checkRetreat = true;
            foreach (Troop troop in owner.GetEnemySide(Sides.Player))
            {
                if (troop.isDestory == false && troop.isRetreat == false)
                {
                    checkRetreat = false;
                    break;
                }
            }
            if (checkRetreat == true)
            {
                battleEnd = true;
                if (owner.playerAttack == true)
                {
                    owner.DoBattleReport(0);
                }
                else
                {
                    owner.DoBattleReport(2);
                }
                owner.ChangeState<BattleEndingState>();
            }
        }
    }
    /// <summary>
    /// Chooses from the tiles that owner.GetMoveAreaNoTroop returns for this troop. A dir string
    /// not listed below, or no qualifying tile, yields (-1,-1).
    /// </summary>
    private Point CheckMoveDirect(Troop troop, string dir)
    {
        List<Point> areaMove = owner.GetMoveAreaNoTroop(troop);
        Point finalPoint = new Point(-1, -1);
        float finalDis = 0;

        // Coordinates are compared with zero directly, not with troop.point.
        switch (dir)
        {
            // Keeps the largest x above 0, and the strict > keeps the first of equal x. For
            // example, (3,1), (5,2) and (5,4) give (5,2).
            case "east":
                finalDis = 0;
                foreach (Point p in areaMove)
                {
                    if (p.x > finalDis)
                    {
                        finalDis = p.x;
                        finalPoint = p;
                    }
                }
                break;
            // The diagonals keep tiles in the matching quadrant, axes included, and take the
            // largest |x|+|y|. For example, southeast picks (1,-3), scoring 4, over (2,-1),
            // scoring 3. A tile at (0,0) scores 0 and is never picked.
            case "southeast":
                finalDis = 0;
                foreach (Point p in areaMove)
                {
                    if (p.x >= 0 && p.y <= 0)
                    {
                        float dis = Mathf.Abs(p.x) + Mathf.Abs(p.y);
                        if (dis > finalDis)
                        {
                            finalDis = dis;
                            finalPoint = p;
                        }
                    }
                }
                break;
            // Keeps the most negative y, so only tiles with y below 0 qualify.
            case "south":
                finalDis = 0;
                foreach (Point p in areaMove)
                {
                    if (p.y < finalDis)
                    {
                        finalDis = p.y;
                        finalPoint = p;
                    }
                }
                break;
            case "southwest":
                finalDis = 0;
                foreach (Point p in areaMove)
                {
                    if (p.x <= 0 && p.y <= 0)
                    {
                        float dis = Mathf.Abs(p.x) + Mathf.Abs(p.y);
                        if (dis > finalDis)
                        {
                            finalDis = dis;
                            finalPoint = p;
                        }
                    }
                }
                break;
            // Mirrors east: keeps the most negative x, so only tiles with x below 0 qualify.
            case "west":
                finalDis = 0;
                foreach (Point p in areaMove)
                {
                    if (p.x < finalDis)
                    {
                        finalDis = p.x;
                        finalPoint = p;
                    }
                }
                break;
            case "northwest":
                finalDis = 0;
                foreach (Point p in areaMove)
                {
                    if (p.x <= 0 && p.y >= 0)
                    {
                        float dis = Mathf.Abs(p.x) + Mathf.Abs(p.y);
                        if (dis > finalDis)
                        {
                            finalDis = dis;
                            finalPoint = p;
                        }
                    }
                }
                break;
            // Keeps the largest y above 0.
            case "north":
                finalDis = 0;
                foreach (Point p in areaMove)
                {
                    if (p.y > finalDis)
                    {
                        finalDis = p.y;
                        finalPoint = p;
                    }
                }
                break;
            // Keeps tiles with x and y both at or above 0 and takes the largest |x|+|y|. For
            // example, (4,0) scores 4 and beats (1,2), which scores 3.
            case "northeast":
                finalDis = 0;
                foreach (Point p in areaMove)
                {
                    if (p.x >= 0 && p.y >= 0)
                    {
                        float dis = Mathf.Abs(p.x) + Mathf.Abs(p.y);
                        if (dis > finalDis)
                        {
                            finalDis = dis;
                            finalPoint = p;
                        }
                    }
                }
                break;
        }


        // Still (-1,-1) if no tile passed the chosen direction's test.
        return finalPoint;

    }

}
