using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Space lanes and star systems, the grids shown on the map, fleet movement and sieges.
/// </summary>
public partial class StrategyController : StateMachine
{
    /// <summary>
    /// Lays the space lanes between their planets and gives every cell the star system (the nearest planet) it belongs to.
    /// </summary>
    public void CreateLanes()
    {
        for (int i = laneBack.childCount - 1; i >= 0; i--)
        {
            Destroy(laneBack.GetChild(i).gameObject);
        }
        laneCtrls = new SpaceLaneController[Informations.spaceLaneNum];
        for (int i = 1; i <= Informations.spaceLaneNum; i++)
        {
            Lane lane = Informations.Instance.GetLane(i);
            Vector3 from = PointtoPos(Informations.Instance.GetPlanet(lane.planet1).point);
            Vector3 to = PointtoPos(Informations.Instance.GetPlanet(lane.planet2).point);
            SpaceLaneController laneCtrl = new SpaceLaneController();
            laneCtrl.lanes = new List<SpaceLane>();
            int count = Mathf.CeilToInt(Vector3.Distance(from, to) / 0.32f);
            for (int j = 0; j < count; j++)
            {
                GameObject laneObj = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/spaceLane"));
                laneObj.transform.SetParent(laneBack, false);
                laneObj.transform.localPosition = from + (to - from) * ((j + 0.5f) / count);
                laneObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, to - from);
                laneCtrl.lanes.Add(laneObj.GetComponent<SpaceLane>());
            }
            laneCtrls[i - 1] = laneCtrl;
        }

        for (int x = 0; x < xMax; x++)
        {
            for (int y = 0; y < yMax; y++)
            {
                Vector3 pos = PointtoPos(new BiasPoint(x, y));
                float nearest = float.MaxValue;
                for (int k = 1; k <= Informations.planetNum; k++)
                {
                    Vector3 d = PointtoPos(Informations.Instance.GetPlanet(k).point) - pos;
                    float distance = d.x * d.x + d.y * d.y;
                    if (distance < nearest)
                    {
                        nearest = distance;
                        strategyPoints[x, y].system = k;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A lane between two planets of the player or its friends is shown as friendly.
    /// </summary>
    public void SetLane(int laneId)
    {
        Lane lane = Informations.Instance.GetLane(laneId);
        bool friend1 = IsPlayerSide(Informations.Instance.GetPlanet(lane.planet1).faction);
        bool friend2 = IsPlayerSide(Informations.Instance.GetPlanet(lane.planet2).faction);
        laneCtrls[laneId - 1].SetLanes(friend1 && friend2 ? 1 : 0);
    }

    private bool IsPlayerSide(int factionId)
    {
        return factionId == Controller.playFaction || Informations.Instance.GetFaction(Controller.playFaction).CheckFriend(factionId);
    }

    /// <summary>
    /// The star system (planet id) a cell belongs to.
    /// </summary>
    public int GetSystem(BiasPoint point)
    {
        return GetStrategyPoint(point).system;
    }

    public void ClearGrid()
    {
        Transform[] backs = { moveGridBack, fleetGridBack, targetGridBack, selectGridBack };
        foreach (Transform back in backs)
        {
            for (int i = back.childCount - 1; i >= 0; i--)
            {
                Destroy(back.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// The area the selected commander's strategy can reach.
    /// </summary>
    public void ShowStrategyGrid()
    {
        CommanderStrategy strategy = Informations.Instance.GetCommanderStrategy(Informations.Instance.GetCommander(selectFleet.commander).strategy);
        List<BiasPoint> points = GetCircle(selectFleet.point, strategy.range, strategy.targetType < 2);
        string path = strategy.targetType <= 2 ? "Prefabs/Strategy/FleetMove/fleetMovePlayer" : "Prefabs/Strategy/FleetMove/fleetMoveEnemy";
        foreach (BiasPoint p in points)
        {
            GameObject grid = (GameObject)Instantiate(Resources.Load(path + GetMoveGridId(p, points)));
            grid.transform.SetParent(moveGridBack, false);
            grid.GetComponent<Transform>().localPosition = PointtoPos(p);
        }
    }

    /// <summary>
    /// Marks the fleets and fortified planets next to the selected fleet that it can attack.
    /// </summary>
    public void CreateAttackGrid()
    {
        foreach (BiasPoint p in GetCircle(selectFleet.point, 1, false))
        {
            StrategyPoint sp = GetStrategyPoint(p);
            if (sp.fleet != null)
            {
                if (sp.fleet.faction != Controller.playFaction && sp.fleet.fromFaction != Controller.playFaction)
                {
                    CreateTargetTag(p, FleetRelation(sp.fleet));
                }
            }
            else if (sp.planet != null && sp.planet.faction != Controller.playFaction && sp.planet.HasFort())
            {
                CreateTargetTag(p, FactionRelation(sp.planet.faction));
            }
        }
    }

    /// <summary>
    /// Marks the player's fleets next to the selected fleet (transfer partners).
    /// </summary>
    public void CreateFriendGrid()
    {
        foreach (BiasPoint p in GetCircle(selectFleet.point, 1, false))
        {
            StrategyPoint sp = GetStrategyPoint(p);
            if (sp.fleet != null && sp.fleet.faction == Controller.playFaction)
            {
                CreateTargetTag(p, "Player");
            }
        }
    }

    private void CreateTargetTag(BiasPoint point, string relation)
    {
        GameObject tag = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/FleetTag/fleetGrid" + relation));
        tag.transform.SetParent(targetGridBack, false);
        tag.GetComponent<Transform>().localPosition = PointtoPos(point);
    }

    public void CreateFleetTag(Fleet fleet)
    {
        GameObject tag = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/FleetTag/fleetGrid" + FleetRelation(fleet)));
        tag.transform.SetParent(fleetGridBack, false);
        tag.GetComponent<Transform>().localPosition = PointtoPos(fleet.point);
    }

    // Player, Ally, Enemy or None, as the fleet is shown on the map
    private string FleetRelation(Fleet fleet)
    {
        if (fleet.faction != Controller.playFaction && fleet.fromFaction == Controller.playFaction)
        {
            return "Ally";
        }
        return FactionRelation(fleet.faction);
    }

    private string FactionRelation(int factionId)
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        if (factionId == Controller.playFaction)
        {
            return "Player";
        }
        if (player.CheckFriend(factionId))
        {
            return "Ally";
        }
        if (player.AttackAbleFactions.Contains(factionId))
        {
            return "Enemy";
        }
        return "None";
    }

    /// <summary>
    /// The border shape of a grid cell: one bit for each side (1 North, 2 East, 4 South, 8 West) whose neighbour is outside the area.
    /// </summary>
    public int GetMoveGridId(BiasPoint point, List<BiasPoint> points)
    {
        int id = 0;
        if (!points.Contains(point.North))
        {
            id += 1;
        }
        if (!points.Contains(point.East))
        {
            id += 2;
        }
        if (!points.Contains(point.South))
        {
            id += 4;
        }
        if (!points.Contains(point.West))
        {
            id += 8;
        }
        return id;
    }

    /// <summary>
    /// Every cell the fleet reaches with its movement (one per step), with the movement left there and the cell it came from.
    /// Cells it cannot pass (other fleets, fortified planets that are not its own or friendly) are reached but not passed.
    /// </summary>
    public Dictionary<BiasPoint, MoveRange> GetMoveRange(Fleet fleet, bool hasCenter)
    {
        Dictionary<BiasPoint, MoveRange> range = FindMoveRange(fleet, fleet.Move);
        if (!hasCenter)
        {
            range.Remove(fleet.point);
        }
        return range;
    }

    /// <summary>
    /// The cells of the move range the fleet can stop on.
    /// </summary>
    public List<BiasPoint> GetMovePoints(Fleet fleet, bool hasCenter)
    {
        List<BiasPoint> points = new List<BiasPoint>();
        foreach (BiasPoint p in GetMoveRange(fleet, hasCenter).Keys)
        {
            if (CanStop(fleet, p))
            {
                points.Add(p);
            }
        }
        return points;
    }

    /// <summary>
    /// Every cell of the map: the nearer the fleet's way to it, the more moveLeft; 0 where it cannot get.
    /// </summary>
    public Dictionary<BiasPoint, MoveRange> GetMoveRangeWholeMap(Fleet fleet)
    {
        Dictionary<BiasPoint, MoveRange> range = FindMoveRange(fleet, xMax * yMax);
        for (int x = 0; x < xMax; x++)
        {
            for (int y = 0; y < yMax; y++)
            {
                BiasPoint p = new BiasPoint(x, y);
                if (!range.ContainsKey(p))
                {
                    range.Add(p, new MoveRange(0, null));
                }
            }
        }
        return range;
    }

    private Dictionary<BiasPoint, MoveRange> FindMoveRange(Fleet fleet, double move)
    {
        Dictionary<BiasPoint, MoveRange> range = new Dictionary<BiasPoint, MoveRange>();
        range.Add(fleet.point, new MoveRange(move, null));
        Queue<BiasPoint> open = new Queue<BiasPoint>();
        open.Enqueue(fleet.point);
        while (open.Count > 0)
        {
            BiasPoint p = open.Dequeue();
            double left = range[p].moveLeft - 1;
            if (left < 0)
            {
                continue;
            }
            foreach (BiasPoint next in GetCircle(p, 1, false))
            {
                if (!range.ContainsKey(next))
                {
                    range.Add(next, new MoveRange(left, p));
                    if (CanPass(fleet, next))
                    {
                        open.Enqueue(next);
                    }
                }
            }
        }
        return range;
    }

    // Own, friendly and allied fleets can be passed; planets only if own, friendly or without fort
    private bool CanPass(Fleet fleet, BiasPoint point)
    {
        StrategyPoint sp = GetStrategyPoint(point);
        if (sp.fleet != null && sp.fleet != fleet && sp.fleet.faction != fleet.faction
            && !Informations.Instance.GetFaction(fleet.faction).CheckFriend(sp.fleet.faction) && !fleet.CheckFromFleet(sp.fleet))
        {
            return false;
        }
        return sp.planet == null || CanStay(fleet, sp.planet);
    }

    private bool CanStop(Fleet fleet, BiasPoint point)
    {
        StrategyPoint sp = GetStrategyPoint(point);
        return (sp.fleet == null || sp.fleet == fleet) && (sp.planet == null || CanStay(fleet, sp.planet));
    }

    private bool CanStay(Fleet fleet, Planet planet)
    {
        return planet.faction == fleet.faction || Informations.Instance.GetFaction(fleet.faction).CheckFriend(planet.faction) || !planet.HasFort();
    }

    // The shortest way from the fleet to the target (the fleet's cell first), empty if there is none
    private List<BiasPoint> GetPath(Fleet fleet, BiasPoint target)
    {
        Dictionary<BiasPoint, MoveRange> range = FindMoveRange(fleet, xMax * yMax);
        List<BiasPoint> path = new List<BiasPoint>();
        if (range.ContainsKey(target))
        {
            for (BiasPoint p = target; p != null; p = range[p].from)
            {
                path.Insert(0, p);
            }
        }
        return path;
    }

    // Moves the fleet along the path, at most maxSteps cells, to the last cell it can stop on
    private IEnumerator IMoveAlong(Fleet fleet, List<BiasPoint> path, int maxSteps)
    {
        int last = 0;
        for (int i = 1; i < path.Count && i <= maxSteps; i++)
        {
            if (CanStop(fleet, path[i]))
            {
                last = i;
            }
        }
        for (int i = 1; i <= last; i++)
        {
            Directions dir = path[i - 1].GetDirections(path[i]);
            if (dir != fleet.dir)
            {
                fleet.dir = dir;
                fleet.controller.SetFaction();
            }
            fleet.controller.transform.MoveToLocal(PointtoPos(path[i]), 0.1f);
            yield return new WaitForSeconds(0.1f);
        }
        if (last > 0)
        {
            PlaceFleet(fleet, path[last]);
        }
    }

    // Puts the fleet on a cell: the cells, the siege marks of their planets and the fleet on the map
    private void PlaceFleet(Fleet fleet, BiasPoint point)
    {
        StrategyPoint from = GetStrategyPoint(fleet.point);
        from.fleet = null;
        if (from.planet != null)
        {
            from.planet.controller.CheckSeige();
        }
        fleet.point = point;
        StrategyPoint to = GetStrategyPoint(point);
        to.fleet = fleet;
        if (to.planet != null)
        {
            to.planet.controller.CheckSeige();
        }
        fleet.controller.transform.localPosition = PointtoPos(point);
        fleet.controller.Show();
    }

    /// <summary>
    /// The player's move; the start is kept so that the move can be taken back.
    /// </summary>
    public IEnumerator IMovePath(Fleet fleet, BiasPoint target)
    {
        fleet.moveBackPoint = fleet.point;
        yield return StartCoroutine(IMoveAlong(fleet, GetPath(fleet, target), fleet.Move));
    }

    /// <summary>
    /// The fleet goes towards the target as far as its movement allows.
    /// </summary>
    public IEnumerator AIMoveTo(Fleet fleet, BiasPoint target)
    {
        yield return StartCoroutine(IMoveAlong(fleet, GetPath(fleet, target), fleet.Move));
    }

    /// <summary>
    /// The fleet is drawn all the way to the target (lure), whatever its movement.
    /// </summary>
    public IEnumerator RunPath(Fleet fleet, BiasPoint target)
    {
        yield return StartCoroutine(IMoveAlong(fleet, GetPath(fleet, target), int.MaxValue));
    }

    /// <summary>
    /// The winner of a battle moves onto the field it won, if it may stand there.
    /// </summary>
    public IEnumerator IWinerMatch(Fleet fleet, BiasPoint point)
    {
        if (CanStop(fleet, point))
        {
            fleet.dir = fleet.point.GetDirections(point);
            fleet.controller.transform.MoveToLocal(PointtoPos(point), 0.2f);
            yield return new WaitForSeconds(0.2f);
            PlaceFleet(fleet, point);
        }
    }

    /// <summary>
    /// The camera closes in on the battlefield while the battle scene loads.
    /// </summary>
    public IEnumerator ICameraGoToWar()
    {
        float size = Camera.main.orthographicSize;
        for (int i = 1; i <= 10; i++)
        {
            Camera.main.orthographicSize = size - (size - 1f) * i / 10f;
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Fleets standing on the faction's planets where they may not stay (not their own or a friend's, with fort) leave for the nearest free cell.
    /// </summary>
    public void FactionFleetOut(int factionId)
    {
        Faction faction = Informations.Instance.GetFaction(factionId);
        foreach (int planetId in faction.planets)
        {
            Planet planet = Informations.Instance.GetPlanet(planetId);
            Fleet fleet = GetStrategyPoint(planet.point).fleet;
            if (fleet != null && !CanStay(fleet, planet))
            {
                for (int r = 1; r <= xMax; r++)
                {
                    BiasPoint free = GetRange(planet.point, r - 1, r, false).Find(p => GetStrategyPoint(p).fleet == null && GetStrategyPoint(p).planet == null);
                    if (free != null)
                    {
                        PlaceFleet(fleet, free);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The faction of the enemy fleet besieging the planet (standing on it), -1 if none.
    /// </summary>
    public int CheckSeige(Planet planet)
    {
        Fleet fleet = GetStrategyPoint(planet.point).fleet;
        if (fleet != null && fleet.CheckEnemyPlanet(planet))
        {
            return fleet.faction;
        }
        return -1;
    }
}
