/*
 * Spawns hostile fleets for fixed factions on free cells near a planet or at an invasion point,
 * plays battle dialogue that is shown only once, and settles mercenary and assassin contracts.
 * Contracts are settled when a fleet dies, a planet changes hands, a host faction falls, a
 * deadline passes or diplomacy shifts. The three planet spawners follow one sequence: set the
 * leader's star from the month, pick a random free cell, build the Fleet, attach a prefab
 * controller, and register the fleet on strategyPoints so later occupancy checks see it. The
 * mission coroutines chain into each other: IFleetDestory runs ICheckAssassinMission and then
 * IAlienKilledCheck, and ICheckPlanetMission calls IFleetDestory for rebel fleets tied to the
 * captured planet. Most contract outcomes reset the mission object, adjust prestige or reputation,
 * then call FactionFleetOut, CreateFleets and CreatePlanets to rebuild the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyController : StateMachine {

    #region 图块舰队反乱

    /// <summary>
    /// 图块舰队反乱
    /// </summary>
    /// <param name="planetId">图块的ID</param>
    public void Rebel(int planetId)
    {
        // The rising faction depends only on planet.culture; each listed culture maps to exactly
        // one faction id.
        Planet planet = Informations.Instance.GetPlanet(planetId);
        int faction = 0;                    //反乱势力
        //根据文化的不同，产生的反乱舰队势力不同
        switch (planet.culture)
        {
            // Culture values without a case, such as 5 or 7, leave faction at 0, and GetFaction(0)
            // is then used like any other id.
            case 1: faction = 30; break;
            case 2: faction = 31; break;
            case 3: faction = 32; break;
            case 4: faction = 33; break;
            case 6: faction = 34; break;
            case 8: faction = 36; break;
            case 9: faction = 37; break;
        }
        // The leader is the faction's own officer, so every fleet this method spawns for a faction
        // shares that commander, and its star is overwritten on each call.
        Faction f = Informations.Instance.GetFaction(faction);
        //反乱将领，直接用f的领导人
        Commander leader = Informations.Instance.GetCommander(f.officer);
        //将领星，根据游戏的月份决定
        int star = (Controller.month - 12) / 12;
        // Integer division truncates toward zero, so months 1 to 23 give 0, month 24 gives 1 and
        // month 60 gives 4; month 144 gives 11, which this cap lowers to 10.
        if (star > 10)
        {
            star = 10;
        }
        // The star is applied before a free cell is known, so it changes even when the method
        // returns below without creating a fleet.
        leader.SetStar(star);
        //找出3格内所有的空位
        List<BiasPoint> points = GetCircle(planet.point, 3, false);
        //循环，去掉所有有舰队的点
        for (int n = points.Count - 1; n >= 0; n--)
        {
            // Walking from the last index lets RemoveAt shrink the list without skipping the
            // element that slides into the freed slot; a cell counts as taken when its
            // StrategyPoint already holds a fleet.
            if (GetStrategyPoint(points[n]).fleet != null)
            {
                points.RemoveAt(n);
            }
        }
        //从中随机出一个点作为反乱舰队的位置
        if (points.Count == 0)
        {
            // With every candidate cell occupied, nothing is created and no controller, faction
            // list or map cell is touched.
            return;
        }
        // The integer overload of Random.Range excludes its upper bound, so the index is always
        // between 0 and Count - 1; with 5 free cells it picks one of indexes 0 to 4.
        BiasPoint target = points[UnityEngine.Random.Range(0, points.Count)];
        //生成反乱舰队
        Fleet fleet = new Fleet(faction, f.officer, target, planetId, true);
        // The fleet joins the faction's collection first; the scene object, its two-way link with
        // the fleet and the map cell registration follow.
        f.AddSortFleet(fleet);
        //生成控制脚本
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
        //设置父物体，嵌入到世界的舰队列表里面
        go.transform.SetParent(fleetList, false);
        //把舰队的数据嵌入到控制类中
        go.GetComponent<MapFleetController>().fleet = fleet;
        //把舰队控制类的引用嵌入到舰队类里面
        fleet.controller = go.GetComponent<MapFleetController>();
        //取得舰队的位置
        BiasPoint p = fleet.point;
        //设置物体的位置
        go.GetComponent<Transform>().localPosition = PointtoPos(p);
        //把这个舰队登记到对应的点上
        this.strategyPoints[p.x, p.y].fleet = fleet;
        //显示舰队
        go.GetComponent<MapFleetController>().Show();
        //HP不超过上限
        for (int i = 0; i < fleet.units.Count; i++)
        {
            // Each unit's power and energy are lowered to PowerMax and EnergyMax when above them;
            // values at or below the cap are left unchanged.
            Unit unit = fleet.units[i];
            if (unit.power > unit.PowerMax)
            {
                unit.power = unit.PowerMax;
            }
            if (unit.energy > unit.EnergyMax)
            {
                unit.energy = unit.EnergyMax;
            }
        }
    }

    #endregion

    #region 图块虫群出现

    /// <summary>
    /// 图块虫群出现
    /// </summary>
    /// <param name="planetId">图块的ID</param>
    public void WormBorn(int planetId)
    {
        // Same spawn sequence as Rebel, but the faction is fixed at 29 whatever the planet's
        // culture.
        Planet planet = Informations.Instance.GetPlanet(planetId);
        Faction f = Informations.Instance.GetFaction(29);
        //反乱将领，直接用f的领导人
        Commander leader = Informations.Instance.GetCommander(f.officer);
        //将领星，根据游戏的月份决定
        int star = (Controller.month - 12) / 12;
        // Same month-to-star rule as Rebel: (month - 12) / 12, capped at 10, so month 50 gives 3.
        if (star > 10)
        {
            star = 10;
        }
        leader.SetStar(star);
        //找出3格内所有的空位
        List<BiasPoint> points = GetCircle(planet.point, 3, false);
        //循环，去掉所有有舰队的点
        for (int n = points.Count - 1; n >= 0; n--)
        {
            // Occupied cells are dropped from the back of the list so indexes stay valid during
            // removal.
            if (GetStrategyPoint(points[n]).fleet != null)
            {
                points.RemoveAt(n);
            }
        }
        //从中随机出一个点作为反乱舰队的位置
        if (points.Count == 0)
        {
            // No free cell means no fleet, although the leader's star has already been set above.
            return;
        }
        BiasPoint target = points[UnityEngine.Random.Range(0, points.Count)];
        //生成反乱舰队
        Fleet fleet = new Fleet(29, f.officer, target, planetId, true);
        f.AddSortFleet(fleet);
        //生成控制脚本
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
        //设置父物体，嵌入到世界的舰队列表里面
        go.transform.SetParent(fleetList, false);
        //把舰队的数据嵌入到控制类中
        go.GetComponent<MapFleetController>().fleet = fleet;
        //把舰队控制类的引用嵌入到舰队类里面
        fleet.controller = go.GetComponent<MapFleetController>();
        //取得舰队的位置
        BiasPoint p = fleet.point;
        //设置物体的位置
        go.GetComponent<Transform>().localPosition = PointtoPos(p);
        //把这个舰队登记到对应的点上
        this.strategyPoints[p.x, p.y].fleet = fleet;
        //显示舰队
        go.GetComponent<MapFleetController>().Show();
        //HP不超过上限
        for (int i = 0; i < fleet.units.Count; i++)
        {
            // The same power and energy clamp as in Rebel runs once the fleet is on the map.
            Unit unit = fleet.units[i];
            if (unit.power > unit.PowerMax)
            {
                unit.power = unit.PowerMax;
            }
            if (unit.energy > unit.EnergyMax)
            {
                unit.energy = unit.EnergyMax;
            }
        }
    }

    #endregion

    #region 图块舰队自由军反乱

    /// <summary>
    /// 图块舰队自由军反乱
    /// </summary>
    /// <param name="planetId">图块的ID</param>
    public void FreedomRebel(int planetId, int from)
    {
        // The faction is fixed at 35; cell selection and controller wiring match Rebel.
        Planet planet = Informations.Instance.GetPlanet(planetId);
        Faction f = Informations.Instance.GetFaction(35);
        //反乱将领，直接用f的领导人
        Commander leader = Informations.Instance.GetCommander(f.officer);
        //将领星，根据游戏的月份决定
        int star = (Controller.month - 12) / 12;
        if (star > 10)
        {
            star = 10;
        }
        leader.SetStar(star);
        //找出3格内所有的空位
        List<BiasPoint> points = GetCircle(planet.point, 3, false);
        //循环，去掉所有有舰队的点
        for (int n = points.Count - 1; n >= 0; n--)
        {
            if (GetStrategyPoint(points[n]).fleet != null)
            {
                points.RemoveAt(n);
            }
        }
        //从中随机出一个点作为反乱舰队的位置
        if (points.Count == 0)
        {
            return;
        }
        BiasPoint target = points[UnityEngine.Random.Range(0, points.Count)];
        //生成反乱舰队
        Fleet fleet = new Fleet(35, f.officer, target, planetId, from);
        f.AddSortFleet(fleet);
        //生成控制脚本
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
        //设置父物体，嵌入到世界的舰队列表里面
        go.transform.SetParent(fleetList, false);
        //把舰队的数据嵌入到控制类中
        go.GetComponent<MapFleetController>().fleet = fleet;
        //把舰队控制类的引用嵌入到舰队类里面
        fleet.controller = go.GetComponent<MapFleetController>();
        //取得舰队的位置
        BiasPoint p = fleet.point;
        //设置物体的位置
        go.GetComponent<Transform>().localPosition = PointtoPos(p);
        //把这个舰队登记到对应的点上
        this.strategyPoints[p.x, p.y].fleet = fleet;
        //显示舰队
        go.GetComponent<MapFleetController>().Show();
        //HP不超过上限
        for (int i = 0; i < fleet.units.Count; i++)
        {
            // Units are clamped to their maximum power and energy, as in the other spawners.
            Unit unit = fleet.units[i];
            if (unit.power > unit.PowerMax)
            {
                unit.power = unit.PowerMax;
            }
            if (unit.energy > unit.EnergyMax)
            {
                unit.energy = unit.EnergyMax;
            }
        }
    }

    #endregion

    #region 读取战斗特殊对白

    /// <summary>
    /// 读取特殊台词文本
    /// </summary>
    /// <returns></returns>
    public IEnumerator CheckBattleConversation()
    {
        // -1 means no line has been chosen; each id stays -1 unless a table row matches, and the
        // playback blocks below only run for ids of 0 or more.
        int enemyConversationId = -1;           //要播放的敌人特殊台词
        // Rows are searched only when the player faction owns one of the four battle fleets or the
        // planet being fought over; planetId > 0 guards the planet lookup, so a battle with
        // planetId 0 relies on the fleets alone.
        int friendConversationId = -1;          //要播放的自己方特殊台词
        //避免战斗在其它战争场合，产生战斗对话，例如制高点战斗
        if ((BattleController.attackFleet != null
            && BattleController.attackFleet.faction == Controller.playFaction)
            || (BattleController.attackAidFleet != null
            && BattleController.attackAidFleet.faction == Controller.playFaction)
            || (BattleController.defenceFleet != null
            && BattleController.defenceFleet.faction == Controller.playFaction)
            || (BattleController.defenceAidFleet != null
            && BattleController.defenceAidFleet.faction == Controller.playFaction)
            || (BattleController.planetId > 0
            && Informations.Instance.GetPlanet(BattleController.planetId).faction == Controller.playFaction))
        {
            //对话表长度，对话表已经读取，敌人
            for (int i = 0; i < Informations.battleConversationEnemyNum; i++)
            {
                //当对话记录没有读取过
                if (!Controller.battleConversationEnemyRecord[i])
                {
                    //根据对话表
                    int commanderL = Informations.Instance.battleConversationEnemyTable[i, 0];
                    // Because && binds tighter than ||, each pair of the form "x != null &&
                    // x.commander == c || y != null && y.commander == c" asks whether c leads
                    // either the main or the aid fleet of one side. An enemy row matches when its
                    // two commanders stand on opposite sides, in either orientation: L attacking
                    // and R defending, or R attacking and L defending.
                    int commanderR = Informations.Instance.battleConversationEnemyTable[i, 1];
                    //对话左右/右左双向匹配，并且不是自己方
                    if (((BattleController.attackFleet != null
                        && BattleController.attackFleet.commander == commanderL
                        || BattleController.attackAidFleet != null
                        && BattleController.attackAidFleet.commander == commanderL)
                        && (BattleController.defenceFleet != null
                        && BattleController.defenceFleet.commander == commanderR
                        || BattleController.defenceAidFleet != null
                        && BattleController.defenceAidFleet.commander == commanderR))
                        || ((BattleController.attackFleet != null
                        && BattleController.attackFleet.commander == commanderR
                        || BattleController.attackAidFleet != null
                        && BattleController.attackAidFleet.commander == commanderR)
                        && (BattleController.defenceFleet != null
                        && BattleController.defenceFleet.commander == commanderL
                        || BattleController.defenceAidFleet != null
                        && BattleController.defenceAidFleet.commander == commanderL)))
                    {
                        // The first unread matching row wins; later matching rows wait for another
                        // battle, because the read flag is only set after playback.
                        enemyConversationId = i;        //记录选择的对话
                        break;
                    }
                }
            }
            //对话表长度，对话表已经读取，友军
            for (int i = 0; i < Informations.battleConversationFriendNum; i++)
            {
                if (!Controller.battleConversationFriendRecord[i])
                {
                    // Friend rows instead need both commanders on the same side. For example, row
                    // (5, 9) matches when 5 leads attackFleet and 9 leads attackAidFleet, or when
                    // both lead the defence pair; a row whose L equals R is matched by a single
                    // fleet.
                    int commanderL = Informations.Instance.battleConversationFriendTable[i, 0];
                    int commanderR = Informations.Instance.battleConversationFriendTable[i, 1];
                    //对话左右/右左双向匹配，友军双方必须在同一阵营中
                    if (((BattleController.attackFleet != null
                        && BattleController.attackFleet.commander == commanderL
                        || BattleController.attackAidFleet != null
                        && BattleController.attackAidFleet.commander == commanderL)
                        && (BattleController.attackFleet != null
                        && BattleController.attackFleet.commander == commanderR
                        || BattleController.attackAidFleet != null
                        && BattleController.attackAidFleet.commander == commanderR))
                        || ((BattleController.defenceFleet != null
                        && BattleController.defenceFleet.commander == commanderR
                        || BattleController.defenceAidFleet != null
                        && BattleController.defenceAidFleet.commander == commanderR)
                        && (BattleController.defenceFleet != null
                        && BattleController.defenceFleet.commander == commanderL
                        || BattleController.defenceAidFleet != null
                        && BattleController.defenceAidFleet.commander == commanderL)))
                    {
                        friendConversationId = i;       //记录选择的对话
                        break;
                    }
                }
            }
        }
        // The enemy exchange plays before the friendly one, so one battle can show up to two
        // exchanges.
        if (enemyConversationId >= 0)
        {
            //对话左右
            int commanderL = Informations.Instance.battleConversationEnemyTable[enemyConversationId, 0];
            int commanderR = Informations.Instance.battleConversationEnemyTable[enemyConversationId, 1];
            //对话文本id
            int sentence = Informations.Instance.battleConversationEnemyTable[enemyConversationId, 2];
            // Columns 0 and 1 hold the speaking commanders and columns 2 and 3 the menu text ids
            // of their lines; L speaks first and R answers, with the extra true flag passed to
            // TalkShort.
            int sentence2 = Informations.Instance.battleConversationEnemyTable[enemyConversationId, 3];
            yield return StartCoroutine(dialogueCtrl.TalkShort(commanderL, LanguageCollect.Instance.GetMenuName(sentence)));
            yield return StartCoroutine(dialogueCtrl.TalkShort(commanderR, LanguageCollect.Instance.GetMenuName(sentence2), true));
            // The row is marked read only after both lines finish, so the same exchange is not
            // chosen again in later battles.
            Controller.battleConversationEnemyRecord[enemyConversationId] = true;
        }
        if (friendConversationId >= 0)
        {
            int commanderL = Informations.Instance.battleConversationFriendTable[friendConversationId, 0];
            int commanderR = Informations.Instance.battleConversationFriendTable[friendConversationId, 1];
            int sentence = Informations.Instance.battleConversationFriendTable[friendConversationId, 2];
            int sentence2 = Informations.Instance.battleConversationFriendTable[friendConversationId, 3];
            yield return StartCoroutine(dialogueCtrl.TalkShort(commanderL, LanguageCollect.Instance.GetMenuName(sentence)));
            yield return StartCoroutine(dialogueCtrl.TalkShort(commanderR, LanguageCollect.Instance.GetMenuName(sentence2), true));
            Controller.battleConversationFriendRecord[friendConversationId] = true;
        }
        // This short wait runs whether or not any dialogue was played.
        yield return new WaitForSeconds(0.1f);
    }

    #endregion

    #region 镇压反乱

    /// <summary>
    /// 镇压反乱
    /// </summary>
    /// <returns></returns>
    public IEnumerator ICalmRebel(int planetId)
    {
        // Each call lowers resistance by 30 with a floor of 0, so 45 becomes 15 and 20 becomes 0;
        // the report below is shown only when the player owns the planet.
        Planet planet = Informations.Instance.GetPlanet(planetId);
        planet.resistance -= 30;
        if (planet.resistance < 0)
        {
            planet.resistance = 0;
        }
        if (planet.faction == Controller.playFaction)
        {
            Faction f = Informations.Instance.GetFaction(Controller.playFaction);
            string title = LanguageCollect.Instance.GetMenuName(f.leaderTitle);
            string name = LanguageCollect.Instance.GetMenuName(planet.name);
            // Text 4006 receives the leader title and the planet name twice, and the faction's
            // treasurer speaks it.
            yield return StartCoroutine(dialogueCtrl.TalkShort(f.GetTreasurer(), LanguageCollect.Instance.GetMenuName(4006, title, name, name), true));
        }
    }

    #endregion

    #region 提示文本

    /// <summary>
    /// 显示文字提示
    /// </summary>
    /// <param name="textId"></param>
    public void ShowTip(int textId)
    {
        // Tips appear only while Controller.needHelp is set; otherwise tipBack and tipText keep
        // whatever state they had.
        if (Controller.needHelp)
        {
            tipBack.SetActive(true);
            tipText.text = LanguageCollect.Instance.GetMenuName(textId);
        }
    }

    /// <summary>
    /// Same rule as the id overload, but the string is shown as given, without a language lookup.
    /// </summary>
    public void ShowTip(string text)
    {
        if (Controller.needHelp)
        {
            tipBack.SetActive(true);
            tipText.text = text;
        }
    }

    #endregion

    #region 清理舰队关注状态

    /// <summary>
    /// 清理舰队关注状态
    /// </summary>
    public void ClearFocusFleet()
    {
        // Faction ids are walked from 1 to factionNum - 1, so index 0 is never visited.
        for (int i = 1; i < Informations.factionNum; i++)
        {
            Faction f = Informations.Instance.GetFaction(i);
            f.ClearFocusFleet();
        }
    }

    #endregion

    #region 处理任务

    /// <summary>
    /// 雇佣任务舰队全灭时
    /// </summary>
    /// <returns></returns>
    public IEnumerator IFleetDestory(Fleet fleet, List<int> enemyFactionIds, bool isAssassin = false)
    {
        // Combat state is reset first, whether or not the fleet is still on the map.
        fleet.status.Clear();
        fleet.lost = 3;
        fleet.hateFleet = 0;
        fleet.RemoveFocus();
        // Only a fleet on a valid map point is unregistered. Its last point is kept in deadPoint,
        // the cell's fleet slot is emptied, and any planet on that cell re-checks its siege; the
        // point then becomes (-1, -1).
        if (CheckPoint(fleet.point))
        {
            fleet.deadPoint = fleet.point;
            StrategyPoint to = GetStrategyPoint(fleet.point);
            to.fleet = null;
            if (to.planet != null)
            {
                to.planet.controller.CheckSeige();
            }
            fleet.point = new BiasPoint(-1, -1);
        }
        // Unity's boolean test is false for a missing or already destroyed controller, so Destroy
        // is skipped for those.
        if (fleet.controller)
        {
            Destroy(fleet.controller.gameObject);
        }
        // The assassin check finishes before the alien check starts, and both receive the same
        // list of factions credited with the kill.
        yield return StartCoroutine(ICheckAssassinMission(fleet, enemyFactionIds, isAssassin));
        yield return StartCoroutine(IAlienKilledCheck(fleet, enemyFactionIds));
    }

    /// <summary>
    /// 雇佣任务地点被占时
    /// </summary>
    /// <param name="planetId"></param>
    /// <returns></returns>
    public IEnumerator ICheckPlanetMission(int planetId)
    {
        // Every faction from id 1 is visited. Mercenary contracts aimed at this planet are
        // settled, agents on it are cleared, and rebel fleets tied to it are removed; the map is
        // then rebuilt and follow-up events run.
        Planet planet = Informations.Instance.GetPlanet(planetId);
        for (int i = 1; i < Informations.factionNum; i++)
        {
            Faction f = Informations.Instance.GetFaction(i);
            // An active mercenary faction (side 4, status 1) whose contract targets this planet
            // has three outcomes, decided by the planet's current owner.
            if (f.factionSide == 4 && f.factionStatus == 1
                && f.currentMercenaryMission.planetId == planetId)
            {
                Faction hostFaction = Informations.Instance.GetFaction(f.currentMercenaryMission.fromFaction);
                string factionName = LanguageCollect.Instance.GetMenuName(f.name);
                string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
                string hostName = LanguageCollect.Instance.GetMenuName(hostFaction.name);
                string hostTitle = LanguageCollect.Instance.GetMenuName(hostFaction.leaderTitle);
                // The mercenary itself holds the planet: it hands the planet to the host faction
                // and gains mission.success as mercenary reputation.
                if (planet.faction == f.id)
                {
                    yield return StartCoroutine(dialogueCtrl.TalkShort(f.leader,
                        LanguageCollect.Instance.GetMenuName(4247, planetName, hostName)));
                    if (f.id == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.EventShort(
                            LanguageCollect.Instance.GetMenuName(4696, planetName, hostName,
                            f.currentMercenaryMission.success.ToString()), true));
                    }
                    else if (hostFaction.id == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.EventShort(
                            LanguageCollect.Instance.GetMenuName(4697, factionName, planetName), true));
                    }
                    else
                    {
                        yield return StartCoroutine(dialogueCtrl.EventShort(
                            LanguageCollect.Instance.GetMenuName(4698, factionName, hostName, planetName, hostName), true));
                    }
                    // The transfer updates both faction lists and planet.faction before
                    // FactionFleetOut runs for the host, so the host already owns the planet at
                    // that point.
                    f.planets.Remove(planetId);
                    hostFaction.planets.Add(planetId);
                    planet.faction = hostFaction.id;
                    FactionFleetOut(hostFaction.id);
                    f.mercenaryReputation += f.currentMercenaryMission.success;
                    f.currentMercenaryMission = new MercenaryMission();
                }
                else if (planet.faction == hostFaction.id)
                {
                    // The host took the planet itself: the contract closes with no change to
                    // prestige or reputation.
                    yield return StartCoroutine(dialogueCtrl.TalkShort(f.leader,
                        LanguageCollect.Instance.GetMenuName(4248, hostTitle, planetName)));
                    if (f.id == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.EventShort(
                            LanguageCollect.Instance.GetMenuName(4699, hostName, planetName), true));
                    }
                    f.currentMercenaryMission = new MercenaryMission();
                }
                else
                {
                    // A third faction took it: the contract fails and the mercenary loses 20
                    // prestige, the same 20 that text 4700 reports to the player.
                    yield return StartCoroutine(dialogueCtrl.TalkShort(f.leader,
                        LanguageCollect.Instance.GetMenuName(4249, hostTitle, planetName)));
                    if (f.id == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.EventShort(
                            LanguageCollect.Instance.GetMenuName(4700, planetName, 20.ToString()), true));
                    }
                    f.ModifyPrestige(-20);
                    f.currentMercenaryMission = new MercenaryMission();
                }
                // After any of the three outcomes, the talk panel is hidden and the planet
                // controller re-checks its mission state.
                dialogueCtrl.talkUI.SetActive(false);
                planet.controller.CheckMission();
            }
            // planetAgents is indexed by planet id minus 1, so planet ids are expected to start at
            // 1; only side-7 factions have an agent cleared here.
            if (f.factionSide == 7 && f.planetAgents[planet.id - 1] == true)
            {
                f.planetAgents[planet.id - 1] = false;
            }
            // Rebel factions lose every fleet whose rebelPlanet is this planet; the loop runs from
            // the last index down. The empty list passed to IFleetDestory means these removals
            // settle no assassin contract.
            if (f.factionStatus == FactionStatus.Rebel)
            {
                for (int j = f.fleets.Count - 1; j >= 0; j--)
                {
                    Fleet fleet = f.fleets[j];
                    if (fleet.rebelPlanet == planet.id)
                    {
                        yield return StartCoroutine(IFleetDestory(fleet, new List<int>(), false));
                    }
                }
            }
        }

        // When faction 15 has status 4 and Controller.arkPlanet is this planet, arkPlanet and
        // arkLeavingMonth are reset to 0, and every fleet of faction 15 is taken out of its list
        // and destroyed.
        if (Controller.arkPlanet == planet.id && Informations.Instance.GetFaction(15).factionStatus == 4)
        {
            Controller.arkPlanet = 0;
            Controller.arkLeavingMonth = 0;
            Faction f = Informations.Instance.GetFaction(15);
            // Removing from the end lets Remove shrink the list without skipping a fleet.
            for (int j = f.fleets.Count - 1; j >= 0; j--)
            {
                Fleet fleet = f.fleets[j];
                f.fleets.Remove(fleet);
                yield return StartCoroutine(IFleetDestory(fleet, new List<int>(), false));
            }
        }
        // Planets and fleets are rebuilt after all the ownership changes above, then the resource
        // and minimap displays are refreshed.
        CreatePlanets();
        CreateFleets();
        mainCtrl.ShowResource();
        mainCtrl.ShowMinmap();
        // Planet 40 always starts its own follow-up; otherwise a capture by faction 9 starts
        // ISandseaKing, but only while historyEvents[36] is unset.
        if (planetId == 40)
        {
            yield return StartCoroutine(IShenduFallEventCheck(planet.faction));
        }
        else if (planet.faction == 9 && !Controller.historyEvents[36])
        {
            yield return StartCoroutine(ISandseaKing());
        }
        Faction playerPlayer = Informations.Instance.GetFaction(Controller.playFaction);
        // If the player has just lost the capital but still owns planets, the player loses 30
        // prestige and GetCapital picks a new capital. The new capital planet updates its capital
        // state, and the marshal announces both the old and new planet names.
        if (planet.faction != Controller.playFaction && playerPlayer.capital == planetId && playerPlayer.planets.Count > 0)
        {
            playerPlayer.ModifyPrestige(-30);
            playerPlayer.capital = 0;
            playerPlayer.capital = GetCapital(Controller.playFaction);
            Informations.Instance.GetPlanet(playerPlayer.capital).controller.CheckCaptial();
            string title = LanguageCollect.Instance.GetMenuName(playerPlayer.leaderTitle);
            string name = LanguageCollect.Instance.GetMenuName(planet.name);
            string newName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(playerPlayer.capital).name);
            yield return StartCoroutine(dialogueCtrl.TalkShort(playerPlayer.GetMarshal(), LanguageCollect.Instance.GetMenuName(5955, title, name, newName), true));
            mainCtrl.ShowResource();
        }
    }

    /// <summary>
    /// 雇佣任务舰队失踪时
    /// </summary>
    /// <param name="fleet"></param>
    /// <returns></returns>
    public IEnumerator ICheckAssassinMission(Fleet fleet, List<int> enemyFactionIds, bool isAssassin)
    {
        // Contracts are settled only when enemyFactionIds is non-empty; with an empty list nothing
        // is resolved and the talk panel is left as it is.
        if (enemyFactionIds.Count > 0)
        {
            //暗杀成功只检查与舰队有敌对关系的势力
            for (int i = 1; i < Informations.factionNum; i++)
            {
                Faction f = Informations.Instance.GetFaction(i);
                // A contract matches the dead fleet only when its target faction, target commander
                // and targetRebel all equal the fleet's faction, commander and rebelPlanet.
                if (f.factionSide == 5 && f.factionStatus == 1
                    && f.currentAssassinMission.targetFa == fleet.faction
                    && f.currentAssassinMission.targetCo == fleet.commander
                    && f.currentAssassinMission.targetRebel == fleet.rebelPlanet)
                {
                    Commander co = Informations.Instance.GetCommander(fleet.commander);
                    Faction hostFaction = Informations.Instance.GetFaction(f.currentAssassinMission.fromFaction);
                    string factionName = LanguageCollect.Instance.GetMenuName(f.name);
                    string commanderName = LanguageCollect.Instance.GetMenuName(co.name);
                    string hostName = LanguageCollect.Instance.GetMenuName(hostFaction.name);
                    string hostTitle = LanguageCollect.Instance.GetMenuName(hostFaction.leaderTitle);
                    // The outcome depends on who is credited with the kill. If the assassin
                    // faction is credited, it gains mission.success as reputation. If only the
                    // host is credited, the contract is voided without penalty. If neither is, the
                    // assassin fails and loses 25 prestige.
                    if (enemyFactionIds.Contains(f.id))
                    {
                        // isAssassin only chooses which line the leader speaks (4260 or 4261); the
                        // reward is the same either way.
                        if (isAssassin)
                        {
                            yield return StartCoroutine(dialogueCtrl.TalkShort(f.leader,
                                LanguageCollect.Instance.GetMenuName(4260, commanderName, commanderName)));
                        }
                        else
                        {
                            yield return StartCoroutine(dialogueCtrl.TalkShort(f.leader,
                                LanguageCollect.Instance.GetMenuName(4261, commanderName)));
                        }
                        if (f.id == Controller.playFaction)
                        {
                            yield return StartCoroutine(dialogueCtrl.EventShort(
                                LanguageCollect.Instance.GetMenuName(4701, commanderName,
                                f.currentAssassinMission.success.ToString()), true));
                        }
                        else if (hostFaction.id == Controller.playFaction)
                        {
                            yield return StartCoroutine(dialogueCtrl.EventShort(
                                LanguageCollect.Instance.GetMenuName(4702, factionName, commanderName, commanderName), true));
                        }
                        else
                        {
                            yield return StartCoroutine(dialogueCtrl.EventShort(
                                LanguageCollect.Instance.GetMenuName(4703, factionName, hostName, commanderName, commanderName), true));
                        }
                        f.assassinReputation += f.currentAssassinMission.success;
                        f.currentAssassinMission = new AssassinMission();
                    }
                    //如果是发起势力参与消灭了目标，任务作废
                    else if (enemyFactionIds.Contains(hostFaction.id))
                    {
                        yield return StartCoroutine(dialogueCtrl.TalkShort(f.leader,
                            LanguageCollect.Instance.GetMenuName(4262, hostTitle, commanderName)));
                        if (f.id == Controller.playFaction)
                        {
                            yield return StartCoroutine(dialogueCtrl.EventShort(
                                LanguageCollect.Instance.GetMenuName(4704, hostName, commanderName), true));
                        }
                        f.currentAssassinMission = new AssassinMission();
                    }
                    else
                    {
                        yield return StartCoroutine(dialogueCtrl.TalkShort(f.leader,
                            LanguageCollect.Instance.GetMenuName(4264, hostTitle, commanderName)));
                        if (f.id == Controller.playFaction)
                        {
                            yield return StartCoroutine(dialogueCtrl.EventShort(
                                LanguageCollect.Instance.GetMenuName(4705, commanderName, 25.ToString()), true));
                        }
                        // The 25 deducted here is the same value that text 4705 reports to the
                        // player.
                        f.ModifyPrestige(-25);
                        f.currentAssassinMission = new AssassinMission();
                    }
                }
            }
            dialogueCtrl.talkUI.SetActive(false);
        }
    }
    /// <summary>
    /// 发起势力被消灭时
    /// </summary>
    /// <param name="hostId"></param>
    /// <returns></returns>
    public IEnumerator ICheckMissionHost(int hostId)
    {
        // Every active mercenary (side 4) or assassin (side 5) faction holding a contract from the
        // fallen host has that contract cancelled without penalty, and the map is rebuilt.
        // CheckMissions then runs for each such faction, whether or not it held that contract.
        Faction host = Informations.Instance.GetFaction(hostId);
        string hostName = LanguageCollect.Instance.GetMenuName(host.name);
        for (int i = 1; i < Informations.factionNum; i++)
        {
            Faction f = Informations.Instance.GetFaction(i);
            if (f.factionSide == 4 && f.factionStatus == 1)
            {
                //如果发起方等于正在进行的任务方，直接取消任务，防止双方打的时候，干掉发起势力，改为外交关系还触发任务
                if (f.currentMercenaryMission.fromFaction == host.id)
                {
                    yield return StartCoroutine(dialogueCtrl.TalkShort(f.leader,
                            LanguageCollect.Instance.GetMenuName(5814, hostName), true));
                    f.currentMercenaryMission = new MercenaryMission();
                    FactionFleetOut(f.id);
                    CreateFleets();
                    CreatePlanets();
                }
                CheckMissions(f);
            }
            else if (f.factionSide == 5 && f.factionStatus == 1)
            {
                if (f.currentAssassinMission.fromFaction == host.id)
                {
                    yield return StartCoroutine(dialogueCtrl.TalkShort(f.leader,
                        LanguageCollect.Instance.GetMenuName(5814, hostName), true));
                    f.currentAssassinMission = new AssassinMission();
                    FactionFleetOut(f.id);
                    CreateFleets();
                    CreatePlanets();
                }
                CheckMissions(f);
            }
        }
    }

    /// <summary>
    /// 雇佣任务时限到时
    /// </summary>
    /// <returns></returns>
    public IEnumerator ICheckMissionTime(Faction faction)
    {
        string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
        // A timelimit of 0 or below is never treated as expired; otherwise a contract expires in
        // the first month strictly after timelimit, so timelimit 30 expires at month 31 but not at
        // month 30.
        if (faction.factionSide == 4 && faction.currentMercenaryMission.timelimit > 0
                && Controller.month > faction.currentMercenaryMission.timelimit)
        {
            Planet p = Informations.Instance.GetPlanet(faction.currentMercenaryMission.planetId);
            string planetName = LanguageCollect.Instance.GetMenuName(p.name);
            yield return StartCoroutine(dialogueCtrl.TalkShort(faction.leader,
                 LanguageCollect.Instance.GetMenuName(4219, planetName, factionName)));
            if (faction.id == Controller.playFaction)
            {
                yield return StartCoroutine(dialogueCtrl.EventShort(
                    LanguageCollect.Instance.GetMenuName(4693, 30.ToString()), true));
            }
            else if (faction.currentMercenaryMission.fromFaction == Controller.playFaction)
            {
                yield return StartCoroutine(dialogueCtrl.EventShort(
                    LanguageCollect.Instance.GetMenuName(4694, factionName, planetName), true));
            }
            // A mercenary that misses its deadline loses 30 prestige, matching the 30 shown in
            // text 4693; the contract is then reset and the map rebuilt.
            faction.ModifyPrestige(-30);
            faction.currentMercenaryMission = new MercenaryMission();
            FactionFleetOut(faction.id);
            CreateFleets();
            CreatePlanets();
        }
        else if (faction.factionSide == 5 && faction.currentAssassinMission.timelimit > 0
            && Controller.month > faction.currentAssassinMission.timelimit)
        {
            Faction hostFaction = Informations.Instance.GetFaction(faction.currentAssassinMission.fromFaction);
            int n = hostFaction.fleets.Count;
            for (int i = 0; i < n; i++)
            {
                if (hostFaction.fleets[i].commander == faction.currentAssassinMission.targetCo
                    && hostFaction.fleets[i].rebelPlanet == faction.currentAssassinMission.targetRebel)
                {
                    break;
                }
            }
            // An assassin that misses its deadline reuses text 4693 with 25 and loses 25 prestige.
            Commander co = Informations.Instance.GetCommander(faction.currentAssassinMission.targetCo);
            string targetName = LanguageCollect.Instance.GetMenuName(co.name);
            yield return StartCoroutine(dialogueCtrl.TalkShort(faction.leader,
                LanguageCollect.Instance.GetMenuName(4263, targetName, factionName)));
            if (faction.id == Controller.playFaction)
            {
                yield return StartCoroutine(dialogueCtrl.EventShort(
                    LanguageCollect.Instance.GetMenuName(4693, 25.ToString()), true));
            }
            else if (faction.currentAssassinMission.fromFaction == Controller.playFaction)
            {
                yield return StartCoroutine(dialogueCtrl.EventShort(
                    LanguageCollect.Instance.GetMenuName(4695, factionName, targetName), true));
            }
            faction.ModifyPrestige(-25);
            faction.currentAssassinMission = new AssassinMission();
            FactionFleetOut(faction.id);
            CreateFleets();
            CreatePlanets();
        }
        // The talk panel is hidden on every call, even when neither branch ran.
        dialogueCtrl.talkUI.SetActive(false);
    }

    /// <summary>
    /// 势力间外交状态改变时
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public IEnumerator ICheckMissionDiplomacy(int factionId)
    {
        // Runs for one faction after a diplomatic change. An accepted contract whose target is now
        // a friend is cancelled without penalty; if no contract is accepted, the offered ones are
        // only refreshed.
        Faction faction = Informations.Instance.GetFaction(factionId);
        if (faction.factionSide == 4 && faction.factionStatus == 1)
        {
            //检查指定任务
            if (faction.currentMercenaryMission.planetId > 0)
            {
                // planetId > 0 marks an accepted mercenary contract, which is dropped once
                // CheckFriend counts the planet's owner as a friend.
                int planetFaction = Informations.Instance.GetPlanet(faction.currentMercenaryMission.planetId).faction;
                if (faction.CheckFriend(planetFaction))
                {
                    Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
                    Faction planetFactionFaction = Informations.Instance.GetFaction(planetFaction);
                    // Only the player is told: as the mercenary, as the planet's owner, or as the
                    // host. In all other cases the cancellation is silent. The player's counsellor
                    // speaks in the first two cases and the mercenary's leader in the third.
                    if (factionId == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.TalkShort(playerFaction.GetCounsellor(),
                            LanguageCollect.Instance.GetMenuName(5911, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle),
                            LanguageCollect.Instance.GetMenuName(planetFactionFaction.name)), true));
                    }
                    else if (planetFaction == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.TalkShort(playerFaction.GetCounsellor(),
                            LanguageCollect.Instance.GetMenuName(5910, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle),
                            LanguageCollect.Instance.GetMenuName(faction.name)), true));
                    }
                    else if (faction.currentMercenaryMission.fromFaction == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.TalkShort(faction.leader,
                            LanguageCollect.Instance.GetMenuName(5911, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle),
                            LanguageCollect.Instance.GetMenuName(planetFactionFaction.name)), true));
                    }
                    faction.currentMercenaryMission = new MercenaryMission();
                    FactionFleetOut(faction.id);
                    CreateFleets();
                    CreatePlanets();
                    CheckMissions(faction);
                }
            }
            //检查不指定任务
            else if (faction.mercenaryMissions.Count > 0)
            {
                bool flag = false;
                // i holds the offer count captured before the loop starts. CheckMissions is called
                // once if any offered target planet now belongs to a friend.
                for (int i = faction.mercenaryMissions.Count, j = 0; j < i; j++)
                {
                    int planetFaction = Informations.Instance.GetPlanet(faction.mercenaryMissions[j].planetId).faction;
                    if (faction.CheckFriend(planetFaction))
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    CheckMissions(faction);
                }
            }
        }
        else if (faction.factionSide == 5 && faction.factionStatus == 1)
        {
            //检查指定任务
            if (faction.currentAssassinMission.targetFa > 0)
            {
                // targetFa > 0 marks an accepted assassin contract; it is cancelled the same way
                // once CheckFriend counts the target faction as a friend.
                int targetFaction = faction.currentAssassinMission.targetFa;
                if (faction.CheckFriend(targetFaction))
                {
                    Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
                    Faction targetFactionFaction = Informations.Instance.GetFaction(targetFaction);
                    if (factionId == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.TalkShort(playerFaction.GetCounsellor(),
                            LanguageCollect.Instance.GetMenuName(5911, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle),
                            LanguageCollect.Instance.GetMenuName(targetFactionFaction.name)), true));
                    }
                    else if (targetFaction == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.TalkShort(playerFaction.GetCounsellor(),
                            LanguageCollect.Instance.GetMenuName(5910, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle),
                            LanguageCollect.Instance.GetMenuName(faction.name)), true));
                    }
                    else if (faction.currentAssassinMission.fromFaction == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.TalkShort(faction.leader,
                            LanguageCollect.Instance.GetMenuName(5911, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle),
                            LanguageCollect.Instance.GetMenuName(targetFactionFaction.name)), true));
                    }
                    faction.currentAssassinMission = new AssassinMission();
                    FactionFleetOut(faction.id);
                    CreateFleets();
                    CreatePlanets();
                    CheckMissions(faction);
                }
            }
            //检查不指定任务
            else if (faction.assassinMissions.Count > 0)
            {
                bool flag = false;
                // Offered assassin contracts are scanned by target faction; one friendly target is
                // enough to trigger a single CheckMissions call.
                for (int i = faction.assassinMissions.Count, j = 0; j < i; j++)
                {
                    int targetFaction = faction.assassinMissions[j].targetFa;
                    if (faction.CheckFriend(targetFaction))
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    CheckMissions(faction);
                }
            }
        }
    }

    #endregion

    #region 特里陀斯援军

    /// <summary>
    /// 放置特里陀斯二次援军
    /// </summary>
    public void PlaceTyphoeus()
    {
        // The drop point is alienInvadePoint indexed by Controller.alienDirection, with its
        // coordinates converted to int by truncation.
        BiasPoint target = new BiasPoint((int)Informations.alienInvadePoint[Controller.alienDirection].x, (int)Informations.alienInvadePoint[Controller.alienDirection].y);
        Faction f = Informations.Instance.GetFaction(12);
        //创建第二波5个舰队
        for (int j = 70; j < 75; j++)
        {
            // j runs from 70 to 74 and is used as the commander id of each of the five faction-12
            // fleets, all built with a fourth argument of 0.
            int i = j;
            StrategyPoint current = GetStrategyPoint(target);
            // Whichever fleet first finds the drop point empty takes it; the rest search outward
            // from it.
            if (current.fleet == null)
            {
                Fleet fleet = new Fleet(12, i, target, 0, true);
                f.AddSortFleet(fleet);
                GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                go.transform.SetParent(fleetList, false);
                go.GetComponent<MapFleetController>().fleet = fleet;
                fleet.controller = go.GetComponent<MapFleetController>();
                go.GetComponent<Transform>().localPosition = PointtoPos(fleet.point);
                GetStrategyPoint(fleet.point).fleet = fleet;
                go.GetComponent<MapFleetController>().Show();
            }
            else
            {
                //依次检查它的周围，直到找到空位
                for (int count = 1; count <= 4; count++)
                {
                    int distance = count;
                    //计算圈上的点
                    List<BiasPoint> results = GetCircle(target, distance, false);
                    List<BiasPoint> array = new List<BiasPoint>();
                    foreach (BiasPoint point in results)
                    {
                        if (GetStrategyPoint(point).fleet == null)
                        {
                            array.Add(point);
                        }
                    }
                    if (array.Count > 0)
                    {
                        BiasPoint point = array[UnityEngine.Random.Range(0, array.Count)];
                        Fleet fleet = new Fleet(12, i, point, 0, true);
                        f.AddSortFleet(fleet);
                        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                        go.transform.SetParent(fleetList, false);
                        go.GetComponent<MapFleetController>().fleet = fleet;
                        fleet.controller = go.GetComponent<MapFleetController>();
                        go.GetComponent<Transform>().localPosition = PointtoPos(fleet.point);
                        GetStrategyPoint(fleet.point).fleet = fleet;
                        go.GetComponent<MapFleetController>().Show();
                        // The break ends the outward search once a fleet is placed, so each
                        // commander gets at most one fleet.
                        break;
                    }
                }

            }
        }
    }
    #endregion
}
