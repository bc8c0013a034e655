/*
 * Runs the commander tactic for the side whose turn it is, as one Unity coroutine that yields on
 * every animation so the steps play one after another. It reads that side's flagship flag, TP, TP
 * maximum and fleet commander from the owner. Only when the flag is set, TP has reached its
 * maximum and the commander has a nonzero tactics id does it look up the tactic and branch on that
 * id. Each branch tests a trigger over ourSide, friendSide or enemySide, then shows the tactic
 * name, visits the chosen troops with camera and text, and changes their power, energy, morale,
 * effects, action state, allegiance or position. CheckBattleEnd then runs once the tactic test has
 * passed.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using UnityEngine.SceneManagement;
using UI.Screen;
using UI.Screen.Concrete;

//---------GamePlayer状态---------//
//---------GamePlayer状态---------//
public partial class BattleOtherTurnState : BattleState
{
    #region 我军回合输出战术
    /// <summary>
    /// 检查可能的战术并输出
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckTacticSkill()
    {
        // These start at 0 and flag starts false. A side the switch below has no case for,
        // Sides.Player among them, keeps those values, so the tactic test after the switch fails
        // and nothing happens for it.
        int tp = 0;
        int tpMAX = 0;
        int commanderId = 0;
        //我方获取TP
        bool flag = false;
        // The acting side is the sideTurn entry at index currentSide. Each case copies four things
        // for that side from the owner: its flagship flag, its current TP, its TP maximum and,
        // when its fleet object exists, the fleet's commander id.
        switch (base.owner.sideTurn[base.owner.currentSide])
        {
            // PlayerAid reads the playerAid fields. The Enemy and EnemyAid cases below follow the
            // same pattern with their own fields.
            case Sides.PlayerAid:
                flag = base.owner.playerAidFlagship;
                tp = base.owner.playerAidTP;
                tpMAX = base.owner.playerAidTPMax;
                // A null fleet leaves commanderId at 0, and the commanderId > 0 test below then
                // rejects the tactic. The fleet's commander is never read in that case.
                if (base.owner.playerAidFleet != null)
                { commanderId = base.owner.playerAidFleet.commander; }
                break;
            case Sides.Enemy:
                flag = base.owner.enemyFlagship;
                tp = base.owner.enemyTP;
                tpMAX = base.owner.enemyTPMax;
                if (base.owner.enemyFleet != null)
                { commanderId = base.owner.enemyFleet.commander; }
                break;
            case Sides.EnemyAid:
                flag = base.owner.enemyAidFlagship;
                tp = base.owner.enemyAidTP;
                tpMAX = base.owner.enemyAidTPMax;
                if (base.owner.enemyAidFleet != null)
                { commanderId = base.owner.enemyAidFleet.commander; }
                break;
        }
        //如果TP满足，并且队伍舰队拥有指挥官，而且指挥官拥有战术
        if (flag && tp >= tpMAX && commanderId > 0 && Informations.Instance.GetCommander(commanderId).tactics > 0)
        {
            // All four conditions must hold. The flag must be set. TP must be at least tpMAX, so a
            // maximum of 0 is met by any TP of 0 or more. A commander id above 0 must be present,
            // and that commander's tactics id must be above 0. The same tactics id then selects
            // the case below and fetches the CommanderTactics whose name is shown on every
            // affected troop.
            Commander tacticsMaster = Informations.Instance.GetCommander(commanderId);
            CommanderTactics tactics = Informations.Instance.GetCommanderTactics(tacticsMaster.tactics);
            //获得舰队列表（通过判定SIDE将list换掉）
            List<Troop> ourSide = owner.GetOurSide(base.owner.sideTurn[base.owner.currentSide]);
            // The three lists are fetched once for the acting side and reused by whichever case
            // runs. Cases choose among them: most buffs read ourSide, some heals and morale
            // changes use friendSide, and harmful tactics use enemySide. Index loops run from the
            // last entry down, which keeps the lower indices valid if an applied change takes the
            // current troop out of its list.
            List<Troop> enemySide = owner.GetEnemySide(base.owner.sideTurn[base.owner.currentSide]);
            List<Troop> friendSide = owner.GetFriendSide(base.owner.sideTurn[base.owner.currentSide]);
            //计数
            int aliveCounter = 0;    //记录己方存活
            int needCounter = 0;     //记录需要检查的量
            int counter1 = 0;
            int counter2 = 0;
            // (-1, -1) means no area has been chosen yet. The area cases reset it, pick a centre
            // by score, and pass the result to owner.CheckPoint before using it.
            Point targetPoint = new Point(-1, -1);
            // In every case the trigger data is read before ITacticNameShow, so a tactic whose
            // condition fails shows no name. Cases 31, 81 and 101 still wait 0.1 seconds when they
            // fail. The other conditional cases return at once.
            switch (tacticsMaster.tactics)
            {
                case 1: //船坞维修——发动后，当自己方有旗舰低于80%或者己方有半数船只低于80%，全体舰船建造0.3个舰船
                    #region 船坞维修
                    // flag1 becomes true either from a badly damaged flagship or from the
                    // half-damaged rule after the loop.
                    bool flag1 = false;
                    // aliveCounter counts every ourSide troop, and needCounter counts those under
                    // 80% of MaxPower. A flagship under 60% sets flag1 and stops the loop, because
                    // the result no longer depends on the other troops.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        aliveCounter += 1;
                        if (ourSide[i].currentPower < 0.8 * ourSide[i].MaxPower)
                        { needCounter += 1; }
                        if (ourSide[i].unit.flagShip && ourSide[i].currentPower < 0.6 * ourSide[i].MaxPower)
                        { flag1 = true; break; }
                    }
                    // Otherwise at least half the troops must be under 80%. With 5 troops, 3
                    // damaged gives 2.5 <= 3 and fires, while 2 damaged gives 2.5 <= 2 and does
                    // not. needCounter > 0 stops an empty side from firing on 0 <= 0.
                    if (needCounter > 0 && aliveCounter * 0.5 <= needCounter)
                    { flag1 = true; }
                    if (flag1)
                    {
                        // ITacticNameShow is awaited before any troop is touched, so the name
                        // display always finishes before the first camera move.
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop is repaired, damaged or not. Each ChangePow(0.3) is
                        // awaited, so the troops are restored one at a time in reverse list order.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                // The camera and text are skipped for a troop on an undiscovered
                                // tile. They are also skipped for an Enemy or EnemyAid troop
                                // carrying effect 15, the effect that case 47 clears with
                                // RemoveDive. The stat change after this block still applies in
                                // both situations, so the change happens without a visible cue.
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    // MoveCam is awaited so the camera reaches the troop before
                                    // its sound and text start.
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    SoundController.Instance.PlaySound("Effect/Map/supply");
                                    // TextAnim is started without yield, so the floating text
                                    // plays while the awaited repair below runs.
                                    StartCoroutine(ourSide[i].TextAnim(tactics.name, 2));
                                }
                            }
                            // This change sits outside the visibility test, so hidden and unseen
                            // troops are repaired too.
                            yield return StartCoroutine(ourSide[i].ChangePow(0.3));
                        }
                        // Every case that fires ends with this 0.1 second pause before control
                        // returns.
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 2: //精神控制——发动后，消灭生命体在舰船倒计时<2的时候清空效果
                    #region 精神控制
                    // This case has no trigger test. The name is shown whenever the tactic is
                    // reached, even if enemySide holds no Machine troop.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    // Only enemy troops whose Organism is Machine and which lack effect 15 are
                    // passed on. Because effect 15 is excluded here, only an undiscovered tile can
                    // skip the camera for them.
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        if (enemySide[i].unit.Organism == Organism.Machine && !enemySide[i].EffectListContain(15))
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(enemySide[i].point).discover)
                            {
                                if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                                else
                                {
                                    // The camera move and TextAnim are both awaited here, so each
                                    // target's text finishes before that target is handed to
                                    // Betray.
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                    yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            // Betray is awaited with 1 as its second argument. Cases 84 and 101
                            // pass 3 instead.
                            yield return StartCoroutine(Betray(enemySide[i], 1));
                        }
                    }
                    // The pause runs whether or not any enemy matched, since this case has no
                    // outer condition.
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 3: //后勤补给——发动后，当自己方有旗舰低于50%或者己方有半数船只低于50%，全体舰船获得1全部弹药
                    #region 后勤补给
                    // flag3 follows the same two routes as flag1 in case 1, but reads energy
                    // instead of power.
                    bool flag3 = false;
                    // needCounter counts troops under 50% of MaxEnergy. A flagship under 30% sets
                    // flag3 at once and ends the loop.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        aliveCounter += 1;
                        if (ourSide[i].currentEnergy < 0.5 * ourSide[i].MaxEnergy)
                        { needCounter += 1; }
                        if (ourSide[i].unit.flagShip && ourSide[i].currentEnergy < 0.3 * ourSide[i].MaxEnergy)
                        { flag3 = true; break; }
                    }
                    // Example: 4 troops with 2 under half energy gives 2.0 <= 2 and fires. With
                    // only 1 low troop, 2.0 <= 1 fails.
                    if (needCounter > 0 && aliveCounter * 0.5 <= needCounter)
                    { flag3 = true; }
                    if (flag3)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop is resupplied, low or not.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    // The supply sound and the mode-2 text here follow the same
                                    // pattern as the repair in case 1.
                                    SoundController.Instance.PlaySound("Effect/Map/supply");
                                    StartCoroutine(ourSide[i].TextAnim(tactics.name, 2));
                                }
                            }
                            // ChangeEn(1) is awaited per troop, so the resupplies run in sequence.
                            yield return StartCoroutine(ourSide[i].ChangeEn(1));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 4: //全体增幅射击——发动后，除基地与补给外的有半数以上的躯壳获得增幅，命中提升15%，伤害提升20%
                    #region 全体增幅射击
                    // needCounter counts troops with unit.Type below 8, and counter1 counts those
                    // of them whose actionOver is still false.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if(ourSide[i].unit.Type < 8)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of the counted troops must not have acted yet. With 10 counted,
                    // 7 ready gives 7.0 <= 7 and fires, while 6 ready does not. counter1 > 0
                    // rejects a side with no counted troop.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets the effect here, including types 8 and above
                        // that the count left out.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            // Effect 23 is added with 1 as its second argument, and each AddEffect
                            // is awaited before the next troop.
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(23, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 5: //必胜之时——发动后，当己方有半数以上的躯壳，并且没有战沉时获得效果：全体躯壳攻击力+50%，并让这些躯壳生命-10%；若还有己方躯壳，则战术不能发动
                    #region 必胜之时
                    // flag5 starts true and can only be cleared, first by a weak troop and then by
                    // the action test.
                    bool flag5 = true;
                    // needCounter counts all troops and counter1 counts those that have already
                    // acted. Any troop at or below 10% of MaxPower clears flag5 and ends the loop,
                    // leaving both counters partial.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        needCounter += 1;
                        if (ourSide[i].actionOver)
                        {
                            counter1 += 1;
                        }
                        if (ourSide[i].currentPower <= 0.1 * ourSide[i].MaxPower)
                        {
                            flag5 = false; break;
                        }
                    }
                    // Every troop must already have acted. With 6 troops, 6 acted fires, while 5
                    // acted gives 6 > 5 and cancels. counter1 == 0 also cancels an empty side.
                    if (counter1 == 0 || needCounter > counter1)
                    { flag5 = false; }
                    if (flag5)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Retreating troops are skipped entirely: no animation, no power cost
                            // and no reactivation.
                            if (!ourSide[i].isRetreat)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // The ChangePow(-0.1) cost is awaited first, so isDestory is read
                                // after the cost has been applied.
                                yield return StartCoroutine(ourSide[i].ChangePow(-0.1));
                                // Only a troop that isDestory does not flag after the cost is
                                // reactivated.
                                if (!ourSide[i].isDestory)
                                {
                                    // IReactShow runs alongside. ReActive is called directly and
                                    // is not a coroutine.
                                    StartCoroutine(ourSide[i].IReactShow());
                                    ourSide[i].ReActive();
                                }
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 6: //中型强化——获得己方中型舰有半数时获得效果：命中+30%，闪避+30%
                    #region 中型强化
                    // needCounter counts unit.Type 7 troops and counter1 those still able to act.
                    // The 70% rule is the same as in case 4.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if(ourSide[i].unit.Type == 7)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // With 3 type 7 troops the bar is 2.1, so 2 ready troops fail and all three
                    // must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Unlike case 4, only the counted type 7 troops get the effect.
                            if (ourSide[i].unit.Type == 7)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // Effect 24 is added with 1, one troop at a time.
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(24, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 7: //躯壳强化——获得己方除基地外有半数躯壳时获得效果：命中+30%，机动+2
                    #region 躯壳强化
                    // Same count as case 4: types below 8, with readiness in counter1.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if (ourSide[i].unit.Type < 8)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // Example: 4 counted with 3 ready gives 2.8 <= 3 and fires.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            // Every ourSide troop gets effect 25, whatever its type.
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(25, 1)));
                            // currentMove is set straight to MaxMove after the effect is added, so
                            // each troop has its full move value whatever it spent earlier.
                            ourSide[i].currentMove = ourSide[i].MaxMove;
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 8: //船舰联合炮击——发动后，当友方有半数以上的躯壳有武器时，全体可攻击躯壳获得：攻击力+25%（攻击后清零）
                    #region 船舰联合炮击
                    // A troop counts when either of its two weapon slots is filled. counter1
                    // counts the armed troops that have not acted.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // Example: 5 armed troops with 4 ready gives 3.5 <= 4 and fires, while 3 ready
                    // gives 3.5 <= 3 and does not.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Effect 26 goes to every ourSide troop, armed or not, once the armed ones
                        // pass the test.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(26, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 9: //炮击锁定——发动后，当友方有半数以上的躯壳有武器时，大型舰获得：时停攻击效果
                    #region 炮击锁定
                    // Counts unit.Type 6 troops and the ones among them still ready to act.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if (ourSide[i].unit.Type == 6)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // With 2 type 6 troops the bar is 1.4, so both must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 6 troops get effect 27, matching the count.
                            if (ourSide[i].unit.Type == 6)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(27, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 10: //全体干扰电波——发动后，除基地与补给外的全部躯壳获得：机动减少效果
                    #region 全体干扰电波
                    // Every ourSide troop is counted here with no type or weapon filter, and
                    // counter1 counts the ready ones.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        needCounter += 1;
                        if (!ourSide[i].actionOver)
                        { counter1 += 1; }
                    }
                    // The 70% rule is checked on ourSide. Example: 8 troops with 6 ready gives 5.6
                    // <= 6 and fires.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // The effect is applied to friendSide, not ourSide, so the lists read by
                        // the trigger and by the effect differ.
                        for (int i = friendSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(friendSide[i].point).discover)
                            {
                                if ((friendSide[i].Side == Sides.Enemy || friendSide[i].Side == Sides.EnemyAid) && friendSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(friendSide[i].point)));
                                    yield return StartCoroutine(friendSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            // Effect 28 is added with 1 to each friendSide troop in reverse order.
                            yield return StartCoroutine(friendSide[i].AddEffect(new TroopEffect(28, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 11: //生命威压——发动后，除基地与补给外的有半数以上的躯壳获得获得效果：机动+2
                    #region 生命威压
                    // Counts types below 8 with their readiness, as in cases 4 and 7.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if(ourSide[i].unit.Type < 8)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of the counted troops must be ready and counter1 must be above
                    // 0.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            // Every ourSide troop gets effect 29, whatever its type.
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(29, 1)));
                            // Move is restored to MaxMove after the effect, as in case 7.
                            ourSide[i].currentMove = ourSide[i].MaxMove;
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 12: //舰队生命增强——发动后，对点选区域内1格的有3艘以上必死船只的躯壳建造必死船0.5体力，当一艘船必死时额外在全体战斗躯壳建造0.5个必死船（经过跳反后战术对必死船只无效）
                    #region 舰队生命增强
                    // counter1 is reused as the best area score. The reset keeps the area search
                    // independent of the readiness counts used by other cases.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    // Every tile in owner.tiles is tried as the centre of an area. The area is
                    // what GetCircle returns for that centre with radius 1 and true as the third
                    // argument.
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int destoryCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            // An area troop adds its unit.DestoryExp to the score only if it meets
                            // all of these: it is in enemySide, lacks effect 15, is a Machine and
                            // has a filled weapon slot.
                            if (owner.GetTile(giveOutPoint).troop != null && enemySide.Contains(owner.GetTile(giveOutPoint).troop)
                                && !owner.GetTile(giveOutPoint).troop.EffectListContain(15)
                                && owner.GetTile(giveOutPoint).troop.unit.Organism == Organism.Machine)
                            {
                                //有一个武器就算
                                if (owner.GetTile(giveOutPoint).troop.Weapons[0] != null || owner.GetTile(giveOutPoint).troop.Weapons[1] != null)
                                { destoryCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp; }
                            }
                        }
                        // Only a strictly higher score replaces the best, so among tied centres
                        // the first one in tiles.Keys order is kept. For example, scores of 120,
                        // 200 and 200 keep the first 200.
                        if (destoryCounter > counter1)
                        {
                            counter1 = destoryCounter; targetPoint = point;
                        }
                    }
                    // Two things are needed before the name is shown: a best score above 0, and a
                    // target point that owner.CheckPoint accepts. A map with no qualifying enemy
                    // fails the first.
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // The chosen area is recomputed with the same GetCircle call that scored
                        // it.
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            Point targetP = point;//生成新变量避免Error
                            // Within the chosen area every enemy Machine troop is passed to
                            // Betray, including unarmed ones and ones with effect 15 that the
                            // scoring left out.
                            if (owner.GetTile(targetP).troop != null && enemySide.Contains(owner.GetTile(targetP).troop) && owner.GetTile(targetP).troop.unit.Organism == Organism.Machine)
                            {
                                // tempTroop holds the tile's troop for the visibility test and the
                                // text. Betray below reads the tile again.
                                Troop tempTroop = owner.GetTile(targetP).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(targetP).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(targetP)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 0));
                                    }
                                }
                                // Each Betray call is awaited before the next tile of the area.
                                yield return StartCoroutine(Betray(owner.GetTile(targetP).troop, 1));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 13: //合炮攻击——发动后，当友方有半数以上的躯壳有武器时，全体可攻击躯壳获得：伤害提升25%
                    #region 合炮攻击
                    // Same armed-troop count as case 8: either weapon slot filled, with counter1
                    // counting those still ready.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready. Example: 10 armed with 7 ready
                    // fires.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 30, armed or not.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(30, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 14: //蓄能释放——发动后，战场有浮空体，并且浮空相关动作都可以执行时，可以释放所有浮空者能量，全体浮空体获得：能量+20%，生命+10%
                    #region 蓄能释放
                    // Counts type 1 troops but, unlike the 70% cases, counter1 counts the ones
                    // whose actionOver is already true.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 1)
                        {
                            needCounter += 1;
                            if (ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    //一致
                    if (counter1 > 0 && needCounter == counter1)
                    {
                        // Fires only when there is at least one type 1 troop and every type 1
                        // troop has acted. Three of 3 fires, 2 of 3 does not.
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            if (ourSide[i].unit.Type == 1)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        // IReactShow is started only for troops whose animation is
                                        // shown, and it runs alongside the awaited text.
                                        StartCoroutine(ourSide[i].IReactShow());
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // ReActive is called for every type 1 troop, seen or not.
                                ourSide[i].ReActive();
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 15: //毁灭号令——所有敌方躯壳损失生命-15%
                    #region 毁灭号令
                    // No trigger test: the name is always shown when this tactic is reached.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        // Retreating enemies are skipped. The rest get ChangePow(-0.15), awaited
                        // one at a time.
                        if (!enemySide[i].isRetreat)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(enemySide[i].point).discover)
                            {
                                if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                    // TextAnim is awaited here with 1 as its mode, the value most
                                    // cases that target enemySide use.
                                    yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                                }
                            }
                            yield return StartCoroutine(enemySide[i].ChangePow(-0.15));
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 16: //精准射击——发动后，攻击武器不包含海王PPI的躯壳获得：命中增加25%
                    #region 精准射击
                    // A troop counts when a filled weapon slot has ability.rangeType other than 2.
                    // One such weapon is enough, and a troop whose filled slots are all rangeType
                    // 2 is left out.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.rangeType != 2)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.rangeType != 2))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready. Example: 4 counted with 3 ready
                    // gives 2.8 <= 3 and fires.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same weapon test selects who gets effect 31, so only counted
                            // troops are affected.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.rangeType != 2)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.rangeType != 2))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(31, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 17: //大型强化——发动后，获得效果：大型舰舰船有半数时以下效果：机动+1，命中+20%，闪避+20%
                    #region 大型强化
                    // Counts type 6 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 6)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // With 5 type 6 troops the bar is 3.5, so 4 ready troops are needed.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            if (ourSide[i].unit.Type == 6)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // Effect 32 is added first, then move is set back to MaxMove.
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(32, 1)));
                                ourSide[i].currentMove = ourSide[i].MaxMove;
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 18: //战列强化——发动后，获得效果：战列舰舰船有半数时以下效果：命中+30%，服从度200
                    #region 战列强化
                    // Counts type 4 troops and how many have not acted.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 4)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // With 3 type 4 troops the bar is 2.1, so all three must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 4 troops receive effect 33.
                            if (ourSide[i].unit.Type == 4)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(33, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 19: //潜航强化——发动后，获得效果：潜艇舰舰船有半数时以下效果：机动+0.5，命中+20%，闪避+20%
                    #region 潜航强化
                    // Counts type 6 troops, the same type that cases 9 and 17 count.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 6)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // The 70% readiness rule is the same as in case 17.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Type 6 troops get effect 34. Unlike case 17, their move is not
                            // restored.
                            if (ourSide[i].unit.Type == 6)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(34, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 20: //电子攻击强化——发动后，获得效果：可进行ECM攻击并没有处于ECM目标状态的舰船获得效果：命中+20%，闪避+20%
                    #region 电子攻击强化
                    // A troop counts when a filled weapon slot has ability.id equal to 1.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 1)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 1))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // Example: 2 such troops with 1 ready gives 1.4 <= 1, which fails, so both
                    // must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same ability test selects who gets effect 35.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 1)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 1))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(35, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 21: //舰队修理——发动后，对点选区域内1格的有舰船状态不满的躯壳回复能量生命0.5
                    #region 舰队修理
                    // counter1 is reset to hold the best area score for this case.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    // Each area is scored by the total missing power plus missing energy of the
                    // friendSide troops in it. Example: a troop at 300 of 500 power and 100 of 200
                    // energy adds 200 + 100 = 300.
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int repairCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            // Only friendSide membership is tested. Opponents and ourSide troops
                            // do not add to the score.
                            if (owner.GetTile(giveOutPoint).troop != null 
                                && friendSide.Contains(owner.GetTile(giveOutPoint).troop))
                            {
                                repairCounter += owner.GetTile(giveOutPoint).troop.MaxPower - owner.GetTile(giveOutPoint).troop.currentPower;
                                repairCounter += owner.GetTile(giveOutPoint).troop.MaxEnergy - owner.GetTile(giveOutPoint).troop.currentEnergy;
                            }
                        }
                        // Only a strictly higher total replaces the best, so ties keep the earlier
                        // centre.
                        if (repairCounter > counter1)
                        {
                            counter1 = repairCounter; targetPoint = point;
                        }
                    }
                    // The best area must be missing more than 500 in total. An area missing
                    // exactly 500 does not fire, even if CheckPoint accepts the point.
                    if (counter1 > 500 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            // Every friendSide troop in the chosen area is restored, full or not.
                            if (owner.GetTile(point).troop != null 
                            && friendSide.Contains(owner.GetTile(point).troop))
                            {
                                Troop tempTroop = owner.GetTile(point).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(point).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(point)));
                                        // TextAnim is awaited with mode 2, the value the
                                        // supply-style cases use.
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 2));
                                    }
                                }
                                // ChangeEn(0.5) is started without yield and ChangePow(0.5) is
                                // awaited, so both restorations run at the same time on each troop
                                // before the next tile.
                                StartCoroutine(tempTroop.ChangeEn(0.5));
                                yield return StartCoroutine(tempTroop.ChangePow(0.5));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 22: //全舰检修——发动后，当友方全部躯壳状态不佳时，使任意状态不佳均会回复，可以解除友方大于1格的负面状态
                    #region 全舰检修
                    // needCounter counts all troops, and counter1 counts those at or below 80% of
                    // MaxPower. The test is >=, so a troop at exactly 80% counts. counter2 counts
                    // every bad effect carried by Machine troops.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        needCounter += 1;
                        if (ourSide[i].MaxPower * 0.8 >= ourSide[i].currentPower)
                        { counter1 += 1; }
                        if(ourSide[i].unit.Organism == Organism.Machine)
                        {
                            // The effect list is only scanned for Machine troops, so bad effects
                            // on other troops never raise counter2.
                            for (int j = ourSide[i].effectList.Count - 1; j >= 0; j--)
                            {
                                TroopEffect tempEffect = ourSide[i].effectList[j];
                                if (tempEffect.effect.badEffect)
                                { counter2 += 1; }
                            }
                        }
                    }
                    // && binds tighter than ||. The tactic fires when at least 30% of troops are
                    // at or below 80% power, or when any Machine troop has a bad effect. Example:
                    // 10 troops with 3 damaged fires, while 2 damaged fires only if counter2 > 0.
                    if (counter1 > 0 && needCounter * 0.3 <= counter1 || counter2 > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    SoundController.Instance.PlaySound("Effect/Map/supply");
                                    StartCoroutine(ourSide[i].TextAnim(tactics.name, 2));
                                }
                            }
                            // Every troop gets ChangePow(0.2). The effect cleanup and shield
                            // refill below apply only to Machine troops.
                            yield return StartCoroutine(ourSide[i].ChangePow(0.2));
                            if (ourSide[i].unit.Organism == Organism.Machine)
                            {
                                bool flag8 = false;
                                // Bad effects are removed while walking the list backwards, so
                                // Remove does not shift entries that are still to be checked.
                                for (int j = ourSide[i].effectList.Count - 1; j >= 0; j--)
                                {
                                    TroopEffect tempEffect = ourSide[i].effectList[j];
                                    if (tempEffect.effect.badEffect)
                                    {
                                        ourSide[i].effectList.Remove(tempEffect);
                                        flag8 = true;
                                    }
                                }
                                // CheckBadBuff runs once per troop, and only when at least one bad
                                // effect was removed.
                                if (flag8)
                                { ourSide[i].CheckBadBuff(); }
                                //护盾检修
                                if (ourSide[i].Shield != null)
                                {
                                    // The old durability is kept so that ShieldPointAnim can
                                    // animate from it up to the full shield.shieldDurability
                                    // value. The refill happens even if the shield is already
                                    // full.
                                    int num = ourSide[i].currentShieldDurability;
                                    ourSide[i].currentShieldDurability = ourSide[i].Shield.shieldDurability;
                                    // The status text is started without yield while the awaited
                                    // shield animation plays.
                                    StartCoroutine(ourSide[i].ShowStatusText(LanguageCollect.Instance.GetMenuName(3443), 2));
                                    yield return StartCoroutine(ourSide[i].ShieldPointAnim(num, ourSide[i].currentShieldDurability));
                                }
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 23: //限界解除——发动后，全体躯壳获得新效果：任意时候行动结束时复数减少0.15%导致、意志停止生命损显无效化
                    #region 限界解除
                    // No trigger test. Every ourSide troop gets effect 36 with 2 as its second
                    // argument. Case 77 adds the same effect id with 3.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        //简单的判定和镜头跟随
                        if (base.owner.GetTile(ourSide[i].point).discover)
                        {
                            if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                            else
                            {
                                yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                            }
                        }
                        yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(36, 2)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 24: //对空强化——发动后，获得效果：双天舰船有半数时以下效果：命中+30%，机动+20%
                    #region 对空强化
                    // Counts type 1 troops that have not acted. This uses the 70% rule, whereas
                    // case 14 requires every type 1 troop to have acted.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 1)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // With 4 type 1 troops the bar is 2.8, so 3 ready are needed.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 1 troops receive effect 37.
                            if (ourSide[i].unit.Type == 1)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(37, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 25: //魔法增幅——发动后，当己方有半数以上的躯壳，并且没有机能低下或极限时获得效果：全体大型舰执行魔法时，消耗减少为50%
                    #region 魔法增幅
                    // flag25 starts true and can only be cleared.
                    bool flag25 = true;
                    // Like case 5 but on energy: any troop at or below 20% of MaxEnergy cancels
                    // and ends the loop. counter1 counts troops that have already acted.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        needCounter += 1;
                        if (ourSide[i].actionOver)
                        {
                            counter1 += 1;
                        }
                        if (ourSide[i].currentEnergy <= 0.2 * ourSide[i].MaxEnergy)
                        {
                            flag25 = false; break;
                        }
                    }
                    // Every troop must have acted and the side must not be empty, as in case 5.
                    if (counter1 == 0 || needCounter > counter1)
                    { flag25 = false; }
                    if (flag25)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            // IReactShow runs alongside. The energy cost is awaited, and then
                            // ReActive is called.
                            StartCoroutine(ourSide[i].IReactShow());
                            yield return StartCoroutine(ourSide[i].ChangeEn(-0.2));
                            // No isDestory test here, so every troop is reactivated after paying
                            // the energy.
                            ourSide[i].ReActive();
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 26: //引擎强化——发动后，获得效果：防御陆兵舰船有半数时以下效果：机动+2，通过2格的天候的影响都无视
                    #region 引擎强化
                    // Counts type 2 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 2)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // With 2 type 2 troops the bar is 1.4, so both must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 2 troops receive effect 38.
                            if (ourSide[i].unit.Type == 2)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(38, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 27: //空袭——发动后，获得效果：攻击武器不包含海王PPI的躯壳获得：射击视为2方式
                    #region 空袭
                    // Counts troops with a non-rangeType-2 weapon, as in case 16.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.rangeType != 2)
                        || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.rangeType != 2))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of them must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Effect 39 goes to every ourSide troop, not only the counted ones.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(39, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 28: //魔炮武装——发动后，当友方有半数以上的躯壳有魔炮时，全体可攻击躯壳获得：魔炮型提升25%，魔法提升30%
                    #region 魔炮武装
                    // A troop counts when a filled weapon slot has ability.damageType 4.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 4)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 4))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // Example: 3 such troops with 3 ready gives 2.1 <= 3 and fires.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same damageType test selects who gets effect 40.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 4)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 4))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(40, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 29: //炮击强化——发动后，有大型舰可以做炮击战的时候，获得效果：全体大型舰炮击战时，炮击战消灭数量额外+2
                    #region 炮击强化
                    // A troop counts only when it is type 6 and also has a filled slot with
                    // damageType 1. Either condition alone is not enough.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 6)
                        {
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1))
                            {
                                needCounter += 1;
                                if (!ourSide[i].actionOver)
                                { counter1 += 1; }
                            }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Both tests are repeated here, so only the counted troops receive
                            // effect 41.
                            if (ourSide[i].unit.Type == 6)
                            {
                                if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1)
                                || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1))
                                {
                                    //简单的判定和镜头跟随
                                    if (base.owner.GetTile(ourSide[i].point).discover)
                                    {
                                        if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                        else
                                        {
                                            yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                            yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                        }
                                    }
                                    yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(41, 1)));
                                }
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 30: //副舰长指挥——发动后，战场上存在副舰长时获得效果：副舰长指挥时，命中（交战1格以内的所有舰船命中平均值）
                    #region 副舰长指挥
                    // Counts troops whose unit.AblityIds contains 12, with counter1 counting those
                    // still ready.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.AblityIds.Contains(12))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // With a single such troop, 0.7 <= 1 fires if it is ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only troops with ability 12 receive effect 42.
                            if (ourSide[i].unit.AblityIds.Contains(12))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(42, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 31: //应急补给——发动后，友方生命低于50%的躯壳中，旗舰或损失最多的躯壳回复全部生命
                    #region 应急补给
                    //己方逻辑检索
                    int restNum = -1;
                    // counter1 tracks the largest missing power seen so far. restNum, declared
                    // just above, is the chosen friendSide index, with -1 meaning no candidate.
                    counter1 = 0;
                    for (int i = friendSide.Count - 1; i >= 0; i--)
                    {
                        // Only troops at or below half of MaxPower are candidates. Both sides of
                        // the test are compared, so a troop at exactly half qualifies.
                        if (friendSide[i].MaxPower * 0.5 >= friendSide[i].currentPower)
                        {
                            // A flagship candidate is taken at once and ends the search, replacing
                            // any troop already picked.
                            if (friendSide[i].unit.flagShip)
                            {
                                restNum = i;
                                break;
                            }
                            else
                            {
                                // Otherwise the candidate missing the most power wins, by strictly
                                // greater. Example: non-flagships missing 400 and 250 give the 400
                                // one.
                                if (friendSide[i].MaxPower - friendSide[i].currentPower > counter1)
                                {
                                    counter1 = friendSide[i].MaxPower - friendSide[i].currentPower;
                                    restNum = i;
                                }
                            }
                        }
                    }
                    //如果发现了在回航的人
                    if (restNum >= 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Unlike most cases, only the camera move depends on visibility. The
                        // sound, text and ChangePow(1f) always happen for the chosen troop.
                        if (base.owner.GetTile(friendSide[restNum].point).discover)
                        {
                            if ((friendSide[restNum].Side == Sides.Enemy || friendSide[restNum].Side == Sides.EnemyAid) && friendSide[restNum].EffectListContain(15)) { }
                            else
                            {
                                yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(friendSide[restNum].point)));
                            }
                        }
                        SoundController.Instance.PlaySound("Effect/Map/supply");
                        // The text runs alongside the awaited full restore.
                        StartCoroutine(friendSide[restNum].TextAnim(tactics.name, 2));
                        yield return StartCoroutine(friendSide[restNum].ChangePow(1f));
                    }
                    // The pause runs even when no troop qualified, because it sits outside the
                    // restNum test.
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 32: //敌方能量吸取——发动后，当敌方方有半数以上的躯壳有魔法舰时，全体可攻击躯壳获得：能量吸收
                    #region 敌方能量吸取
                    // Counts troops whose unit.AblityIds contains 14, with their readiness.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if (ourSide[i].unit.AblityIds.Contains(14))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only troops with ability 14 receive effect 43.
                            if (ourSide[i].unit.AblityIds.Contains(14))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(43, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 33: //万舰炮击——发动后，所有友军制造点生命值达到3的船员本回合建造1的时间
                    #region 万舰炮击
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    // Each area is scored by the fire power of ourSide troops in it that have not
                    // acted yet.
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int giveOutCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            // num is the troop's best single weapon value, not the sum of both
                            // slots.
                            int num = 0;
                            #region 武器伤害计算
                            if (owner.GetTile(giveOutPoint).troop != null
                            && ourSide.Contains(owner.GetTile(giveOutPoint).troop)
                            && !owner.GetTile(giveOutPoint).troop.actionOver)
                            {
                                if (owner.GetTile(giveOutPoint).troop.Weapons[0] != null || owner.GetTile(giveOutPoint).troop.Weapons[1] != null)
                                {
                                    if (owner.GetTile(giveOutPoint).troop.Weapons[0] != null)
                                    {
                                        // A slot's value is ability.damage times count, doubled
                                        // when ability.target is 2 or 3. Example: 50 damage x 3 =
                                        // 150, doubled to 300 for target 2.
                                        int tempDst = owner.GetTile(giveOutPoint).troop.Weapons[0].ability.damage * owner.GetTile(giveOutPoint).troop.Weapons[0].count;
                                        if (owner.GetTile(giveOutPoint).troop.Weapons[0].ability.target == 2
                                            || owner.GetTile(giveOutPoint).troop.Weapons[0].ability.target == 3)
                                        { tempDst *= 2; }
                                        if (tempDst > num)
                                        { num = tempDst; }
                                    }
                                    // Slot 1 is valued the same way, and num keeps the larger of
                                    // the two. For example, slot 1 at 100 x 2 = 200 leaves num at
                                    // 300.
                                    if (owner.GetTile(giveOutPoint).troop.Weapons[1] != null)
                                    {
                                        int tempDst = owner.GetTile(giveOutPoint).troop.Weapons[1].ability.damage * owner.GetTile(giveOutPoint).troop.Weapons[1].count;

                                        if (owner.GetTile(giveOutPoint).troop.Weapons[1].ability.target == 2
    || owner.GetTile(giveOutPoint).troop.Weapons[1].ability.target == 3)
                                        { tempDst *= 2; }
                                        if (tempDst > num)
                                        { num = tempDst; }
                                    }
                                }
                            }
                            #endregion
                            // An unarmed troop, an opponent or one that has acted adds 0 here.
                            giveOutCounter += num;
                        }
                        // Only a strictly higher total moves the target, so ties keep the first
                        // centre.
                        if (giveOutCounter > counter1)
                        {
                            counter1 = giveOutCounter; targetPoint = point;
                        }
                    }
                    // The best total must be above 0 and CheckPoint must accept the point.
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            // Effect 44 goes to every ourSide troop in the chosen area, including
                            // ones that have already acted and so did not add to the score.
                            if (owner.GetTile(point).troop != null && ourSide.Contains(owner.GetTile(point).troop))
                            {
                                Troop tempTroop = owner.GetTile(point).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(point).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(point)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(tempTroop.AddEffect(new TroopEffect(44, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 34: //反魂术——发动后，在1格范围内，尽可能消灭多的船员生命值，会对具有生命体航空母舰单位进行跳反，并增加造化值
                    #region 反魂术
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int destoryCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            // Each area is scored by the unit.DestoryExp of enemies in it that
                            // lack effect 15, have Organism 1 and are not Type 13.
                            if (owner.GetTile(giveOutPoint).troop != null &&
                            enemySide.Contains(owner.GetTile(giveOutPoint).troop) 
                            && !owner.GetTile(giveOutPoint).troop.EffectListContain(15)
                            && owner.GetTile(giveOutPoint).troop.unit.Organism == 1 
                            && owner.GetTile(giveOutPoint).troop.unit.Type != 13)
                            {
                                destoryCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp;
                            }
                        }
                        // Only a strictly higher score moves the target.
                        if (destoryCounter > counter1)
                        {
                            counter1 = destoryCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            Point targetP = point;//生成新变量避免Error
                            // The same Organism and Type filter picks the troops that get effect 5
                            // with argument 3 from the awaited AddEffect below. Effect 15 is not
                            // checked again.
                            if (owner.GetTile(targetP).troop != null && enemySide.Contains(owner.GetTile(targetP).troop)
                                && owner.GetTile(targetP).troop.unit.Organism == 1 && owner.GetTile(targetP).troop.unit.Type != 13)
                            {
                                Troop tempTroop = owner.GetTile(targetP).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(targetP).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(targetP)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 1));
                                    }
                                }
                                //跳反载入
                                yield return StartCoroutine(owner.GetTile(targetP).troop.AddEffect(new TroopEffect(5, 3)));
                            }
                        }
                        // The pause only runs when an area was chosen.
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 35: //海神的复仇——所有敌方躯壳损失生命-25%
                    #region 海神的复仇
                    // No trigger test. The name is shown whenever this tactic is reached.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    // Every enemy, retreating or not, gets effect 45 with argument 3. Unlike case
                    // 15 there is no isRetreat filter.
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        //简单的判定和镜头跟随
                        if (base.owner.GetTile(enemySide[i].point).discover)
                        {
                            if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                            else
                            {
                                yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                            }
                        }
                        yield return StartCoroutine(enemySide[i].AddEffect(new TroopEffect(45, 3)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 36: //保命术式——发动后，当自己方有航空母舰低于50%或者己方有半数航空母舰低于50%，全体舰船建造0.3个舰船
                    #region 保命术式
                    // flag36 follows the flagship-or-half pattern of cases 1 and 3, but only over
                    // type 4 troops.
                    bool flag36 = false;
                    // Only type 4 troops are counted. needCounter is their number and counter1 the
                    // ones under 50% energy. A type 4 flagship under 30% decides at once.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 4)
                        {
                            needCounter += 1;
                            if (ourSide[i].currentEnergy < 0.5 * ourSide[i].MaxEnergy)
                            { counter1 += 1; }
                            if (ourSide[i].unit.flagShip && ourSide[i].currentEnergy < 0.3 * ourSide[i].MaxEnergy)
                            { flag36 = true; break; }
                        }
                    }
                    // The half rule uses the type 4 count, not aliveCounter. Example: 3 type 4
                    // troops with 2 low gives 1.5 <= 2 and fires.
                    if (needCounter > 0 && needCounter * 0.5 <= counter1)
                    { flag36 = true; }
                    if (flag36)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 4 troops are resupplied.
                            if (ourSide[i].unit.Type == 4)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        SoundController.Instance.PlaySound("Effect/Map/supply");
                                        StartCoroutine(ourSide[i].TextAnim(tactics.name, 2));
                                    }
                                }
                                // ChangeEn(1f) is awaited per troop.
                                yield return StartCoroutine(ourSide[i].ChangeEn(1f));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 37: //轰炸强化——发动后，获得效果：轰炸机舰船有半数时以下效果：命中+30%，机动+1
                    #region 轰炸强化
                    // Counts type 7 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 7)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // With 4 type 7 troops the bar is 2.8, so 3 must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 7 troops receive effect 47.
                            if (ourSide[i].unit.Type == 7)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(47, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 38: //全舰船：舰船强化——发动后，当友方有半数以上的躯壳有武器时，全体可攻击躯壳获得：射击时视为舰船型
                    #region 全舰船强化
                    // Counts troops with any filled weapon slot and their readiness.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 48, armed or not.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(48, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 39: //混乱鼓舞——发动后，当己方有半数以上的躯壳存在服从度低于70的时候，或者己方舰船低于30%，并至少有1艘非旗舰舰船变为70服从
                    #region 混乱鼓舞
                    // flag39 is set either by a flagship with low morale or by the 30% rule.
                    bool flag39 = false;
                    // Counts friendSide troops and those with currentMorale below 70. A low-morale
                    // flagship sets flag39 at once and ends the loop.
                    for (int i = friendSide.Count - 1; i >= 0; i--)
                    {
                        needCounter += 1;
                        if (friendSide[i].currentMorale < 70)
                        {
                            counter1 += 1;
                            if (friendSide[i].unit.flagShip)
                            {
                                flag39 = true;
                                break;
                            }
                        }
                    }
                    // Otherwise 30% low is enough. With 10 troops, 3 low gives 3.0 <= 3 and fires,
                    // while 2 low does not.
                    if (counter1 > 0 && needCounter * 0.3 <= counter1)
                    { flag39 = true; }
                    if (flag39)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every friendSide troop gets ChangeMo(50), whatever its morale.
                        for (int i = friendSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(friendSide[i].point).discover)
                            {
                                if ((friendSide[i].Side == Sides.Enemy || friendSide[i].Side == Sides.EnemyAid) && friendSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(friendSide[i].point)));
                                    SoundController.Instance.PlaySound("Effect/Map/supply");
                                    StartCoroutine(friendSide[i].TextAnim(tactics.name, 2));
                                }
                            }
                            // Each morale change is awaited, so the troops are handled one after
                            // another.
                            yield return StartCoroutine(friendSide[i].ChangeMo(50));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 40: //机动舰反作用——所有航空母舰结束时停止生命损失显变为无效
                    #region 机动舰反作用
                    // Counts type 2 troops and, as in case 14, those that have already acted.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 2)
                        {
                            needCounter += 1;
                            if (ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // Every type 2 troop must have acted, and at least one must exist.
                    if (counter1 > 0 && needCounter == counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            if (ourSide[i].unit.Type == 2)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        // IReactShow only runs for troops whose animation is
                                        // shown.
                                        StartCoroutine(ourSide[i].IReactShow());
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // ReActive is called for every type 2 troop.
                                ourSide[i].ReActive();
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 41: //陆兵舰强化——发动后，当友方有半数以上的躯壳有非鱼雷武器时，全体可攻击躯壳获得：炮击型伤害提升25%
                    #region 陆兵舰强化
                    // A troop counts when a filled slot has damageType 1.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1) 
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 49.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(49, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 42: //鱼雷艇强化——发动后，当友方有半数以上的躯壳有非鱼雷武器时，全体可攻击躯壳获得：鱼雷型伤害提升25%
                    #region 鱼雷艇强化
                    // The count uses the same damageType 1 test as case 41.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1) 
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 50.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(50, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 43: //特殊炮击强化——发动后，当友方有半数以上的躯壳有魔炮/炸弹/鱼雷时，全体可攻击躯壳获得：魔炮型伤害/鱼雷型/炸弹伤害提升30%
                    #region 魔炮武装
                    // A troop counts when a filled slot has damageType 4.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 4)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 4)
                            )
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 51.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 4)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 4)
                            )
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(51, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 44: //复苏术式——提审判定与逻辑
                    #region 复苏
                    // flag44 only records whether a target exists. Nothing about the player's own
                    // troops is checked.
                    bool flag44 = false;
                    // Fires when any enemy troop is a Machine. The loop stops at the first one
                    // found.
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        if (enemySide[i].unit.Organism == Organism.Machine)
                        {
                            flag44 = true;
                            break;
                        }
                    }
                    if (flag44)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = enemySide.Count - 1; i >= 0; i--)
                        {
                            // Every enemy Machine troop, with or without effect 15, gets effect 13
                            // with argument 1.
                            if (enemySide[i].unit.Organism == Organism.Machine)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(enemySide[i].point).discover)
                                {
                                    if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                        // TextAnim is awaited with mode 1 before the effect is
                                        // added.
                                        yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                                    }
                                }
                                yield return StartCoroutine(enemySide[i].AddEffect(new TroopEffect(13, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 45: //凌贯术式——发动后，消灭所有敌方躯壳损失生命-10%
                    #region 凌贯术式
                    // flag45 stays true unless a weak troop is found.
                    bool flag45 = true;
                    // There is no readiness count. The tactic only needs every ourSide troop to be
                    // above 10% of MaxPower, so an empty side passes.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].currentPower <= 0.1 * ourSide[i].MaxPower)
                        {
                            flag45 = false; break;
                        }
                    }
                    if (flag45)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Retreating troops are skipped.
                            if (!ourSide[i].isRetreat)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // Each troop gets effect 52 first and then pays ChangePow(-0.1),
                                // both awaited in that order.
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(52, 1)));
                                yield return StartCoroutine(ourSide[i].ChangePow(-0.1));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 46: //渗透术式——提审判定与逻辑
                    #region 渗透术式
                    // flag46 is set only when a collected target is armed.
                    bool flag46 = false;
                    // targetPoints collects the distinct tiles of enemy Machine troops without
                    // effect 15 found in radius 1 around any ourSide troop.
                    List<Point> targetPoints = new List<Point>();
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        // GetCircle is called with false as the third argument here, while the
                        // area cases pass true. Only the points it returns are checked.
                        List<Point> points = owner.GetCircle(ourSide[i].point, 1, false);
                        foreach (Point point in points)
                        {
                            // The Contains test on targetPoints keeps a troop that is near several
                            // of ours from being added twice.
                            if (owner.GetTile(point).troop != null && enemySide.Contains(owner.GetTile(point).troop) 
                                && owner.GetTile(point).troop.unit.Organism == Organism.Machine
                                && !owner.GetTile(point).troop.EffectListContain(15) && !targetPoints.Contains(point))
                            {
                                targetPoints.Add(point);
                                //有一个武器就算
                                if (owner.GetTile(point).troop.unit.Weapons[0] != null || owner.GetTile(point).troop.unit.Weapons[1] != null)
                                { flag46 = true; }
                            }
                        }
                    }
                    // flag46 needs at least one collected troop with a filled slot in
                    // unit.Weapons, the unit's slots rather than the troop-level Weapons the other
                    // cases read. Once it holds, every collected troop is passed to Betray, armed
                    // or not.
                    if (flag46)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = targetPoints.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (owner.GetTile(targetPoints[i]).discover)
                            {
                                // The troop is read from the tile each time rather than kept in a
                                // variable.
                                if ((owner.GetTile(targetPoints[i]).troop.Side == Sides.Enemy || owner.GetTile(targetPoints[i]).troop.Side == Sides.EnemyAid) && owner.GetTile(targetPoints[i]).troop.EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(targetPoints[i])));
                                    yield return StartCoroutine(owner.GetTile(targetPoints[i]).troop.TextAnim(tactics.name, 0));
                                }
                            }
                            // Betray is awaited with 1 for each collected tile.
                            yield return StartCoroutine(Betray(owner.GetTile(targetPoints[i]).troop, 1));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 47: //舰队狩猎——发动后，当潜艇在场的时候，全艇解除潜状态，本回合无法再次潜航
                    #region 舰队狩猎
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    //不用移动镜头
                    if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid)
                    { owner.ClearFog(); } else { owner.ClearEnemyFog(); }
                    // Fog has just been cleared for the acting side: ClearFog when it is
                    // PlayerAid, ClearEnemyFog for the other sides. Each enemy with effect 15 then
                    // has it removed by RemoveDive before the camera visits it. There is no
                    // discover test in this loop.
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        if (enemySide[i].EffectListContain(15))
                        {
                            // RemoveDive is awaited before the camera moves, so the change has
                            // finished by the time the text plays.
                            yield return StartCoroutine(enemySide[i].RemoveDive());
                            //简单的判定和镜头跟随
                            yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                            yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 0));
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 48: //炸弹强化——发动后，获得效果：有炸弹的舰船有半数时以下效果：伤害提升25%
                    #region 炸弹强化
                    // Counts troops with any filled weapon slot, whatever the weapon type.
                    for (int i = 0; i < ourSide.Count; i++)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 53.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(53, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 49: //航空强化——发动后，获得效果：航空母舰舰船有半数时以下效果：命中+30%，服从度200
                    #region 航空强化
                    // Counts type 2 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 2)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // With 3 type 2 troops the bar is 2.1, so all three must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 2 troops receive effect 54.
                            if (ourSide[i].unit.Type == 2)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(54, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 50: //中型舰强化——发动后，获得效果：中型舰舰船有半数时以下效果：机动+1，命中+30%，闪避+30%
                    #region 中型舰强化
                    // Counts type 7 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 7)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of type 7 troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            if (ourSide[i].unit.Type == 7)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // Effect 55 is added first, then move is set back to MaxMove.
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(55, 1)));
                                ourSide[i].currentMove = ourSide[i].MaxMove;
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 51: // 大型舰强化——发动后，获得效果：大型舰舰船有半数时以下效果：机动+1，命中+30%，闪避+30%
                    #region 大型舰强化
                    // Counts type 7 troops, the same type as case 50.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 7)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of type 7 troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Type 7 troops receive effect 56. Their move is left as it is.
                            if (ourSide[i].unit.Type == 7)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(56, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 52: //自走炮强化——发动后，能够进行炸弹攻击的时候获得效果：能够进行炸弹攻击并没有处于炸弹目标状态的舰船获得效果：命中+15%，闪避+15%
                    #region 自走炮强化
                    // A troop counts when a filled slot has ability.id 5.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 5) 
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 5))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same ability test selects who gets effect 57.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 5)
                             || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 5))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(57, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 53: //炸弹职人——发动后，能够进行炸弹攻击的舰船获得效果：攻击力-15%，2格以外敌人无视
                    #region 炸弹职人
                    // No trigger test. The name is shown even if no enemy matches.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        // Enemies with a filled non-rangeType-2 slot get effect 58 with argument
                        // 2. Other enemies are left alone.
                        if ((enemySide[i].Weapons[0] != null && enemySide[i].Weapons[0].ability.rangeType != 2)
                        || (enemySide[i].Weapons[1] != null && enemySide[i].Weapons[1].ability.rangeType != 2))
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(enemySide[i].point).discover)
                            {
                                if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                    yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                                }
                            }
                            yield return StartCoroutine(enemySide[i].AddEffect(new TroopEffect(58, 2)));
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 54: //范围强化炮击——发动后，当友方有半数以上的躯壳有范围型武器时，全体可攻击躯壳获得：攻击力+30%
                    #region 范围强化炮击
                    // A troop counts when a filled slot has ability.id 5, as in case 52.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 5) 
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 5))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 59.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 5)
                             || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 5))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(59, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 55: //能量掠夺作战——发动后，点选区域1格以内的有通常法则死亡的海王PPI的躯壳能量减少-0.2
                    #region 能量掠夺作战
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    // Areas are scored by Machine troops of any side. An enemy without effect 15
                    // adds its unit.DestoryExp, any other Machine troop subtracts its value, and
                    // an enemy with effect 15 is ignored. Example: enemies worth 100 and 80 next
                    // to one of ours worth 50 score 130.
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int giveOutCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            if (owner.GetTile(giveOutPoint).troop != null 
                                && owner.GetTile(giveOutPoint).troop.unit.Organism == Organism.Machine)
                            {
                                // The condition is false only for an enemy that has effect 15.
                                // Every non-enemy Machine passes it and reaches the subtraction.
                                if (!enemySide.Contains(owner.GetTile(giveOutPoint).troop) || !owner.GetTile(giveOutPoint).troop.EffectListContain(15))
                                {
                                    if (enemySide.Contains(owner.GetTile(giveOutPoint).troop))
                                    {
                                        giveOutCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp; 
                                    }
                                    else
                                    {
                                        giveOutCounter -= owner.GetTile(giveOutPoint).troop.unit.DestoryExp; 
                                    }
                                }
                            }
                        }
                        // Only a strictly higher score moves the target. A net score of 0 or below
                        // never does.
                        if (giveOutCounter > counter1)
                        {
                            counter1 = giveOutCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            Point targetP = point;//生成新变量避免Error
                            // Every Machine troop in the chosen area gets effect 3 with argument
                            // 3, whichever side it belongs to, which is why non-enemies lower the
                            // score.
                            if (owner.GetTile(targetP).troop != null && owner.GetTile(targetP).troop.unit.Organism == Organism.Machine)
                            {
                                Troop tempTroop = owner.GetTile(targetP).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(targetP).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(targetP)));
                                        // Text uses mode 1 for all of them, friend or foe.
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 1));
                                    }
                                }
                                yield return StartCoroutine(owner.GetTile(targetP).troop.AddEffect(new TroopEffect(3, 3)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 56: //海底城下突击——发动后，敌军必须拥有潜艇时，敌方有1艘非旗舰舰船给予目标敌方生命损伤
                    #region 海底城下突击
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        // Only the first flagship met while scanning ourSide from the end gets
                        // effect 60 with argument 3. If there is no flagship, the name is shown
                        // and nothing else changes.
                        if (ourSide[i].unit.flagShip)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 1));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(60, 3)));
                            // The break makes sure at most one troop is affected.
                            break;
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 57: //支援强化——发动后，获得效果：支援者舰船有半数时以下效果：可以立刻行动
                    #region 支援强化
                    // Counts type 7 troops and those that have already acted.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 7)
                        {
                            needCounter += 1;
                            if (ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // Every type 7 troop must have acted, and at least one must exist.
                    if (counter1 > 0 && needCounter == counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            if (ourSide[i].unit.Type == 7)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        StartCoroutine(ourSide[i].IReactShow());
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // ReActive is called for every type 7 troop. IReactShow runs only
                                // for the visible ones.
                                ourSide[i].ReActive();
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 58: //轻型舰强化——发动后，获得效果：轻型舰舰船有半数时以下效果：机动+2
                    #region 轻型舰强化
                    // Counts type 6 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 6)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of type 6 troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            if (ourSide[i].unit.Type == 6)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // Effect 61 is added, then move is set back to MaxMove.
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(61, 1)));
                                ourSide[i].currentMove = ourSide[i].MaxMove;
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 59: //突击强化——发动后，获得效果攻击武器中具有地对地的舰船有半数时以下效果：命中+30%，服从度200
                    #region 突击强化
                    // A troop counts when a filled slot has damageType 2.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 2) 
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 2))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if(counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 62.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 2) 
                                || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 2))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(62, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 60: //破坏殿堂——发动后，点对点3格内，全部敌人与已经很久贯通的船员利益-100%，成长，持续时间3回合
                    #region 破坏殿堂
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    // Scoring matches case 55 but covers every troop, not only Machines. Enemies
                    // without effect 15 add their DestoryExp, all non-enemy troops subtract
                    // theirs, and enemies with effect 15 are ignored.
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int giveOutCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            if (owner.GetTile(giveOutPoint).troop != null)
                            {
                                if (!enemySide.Contains(owner.GetTile(giveOutPoint).troop) || !owner.GetTile(giveOutPoint).troop.EffectListContain(15))
                                {
                                    //有一个武器就算
                                    if (enemySide.Contains(owner.GetTile(giveOutPoint).troop))
                                    {
                                        giveOutCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp;
                                    }
                                    else
                                    {
                                        giveOutCounter -= owner.GetTile(giveOutPoint).troop.unit.DestoryExp;
                                    }
                                }
                            }
                        }
                        // Only a strictly higher score moves the target.
                        if (giveOutCounter > counter1)
                        {
                            counter1 = giveOutCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        // Empty tiles are listed before anyone moves. randomPointA60 holds every
                        // tile with no troop, and randomPointB60 only the empty tiles that are not
                        // reefs.
                        List<Point> randomPointA60 = new List<Point>();
                        List<Point> randomPointB60 = new List<Point>();
                        foreach (var item in owner.tiles)
                        {
                            if (item.Value.troop == null)
                            { randomPointA60.Add(item.Key); }
                            if (item.Value.troop == null && !item.Value.isReef)
                            { randomPointB60.Add(item.Key); }
                        }
                        // The name is shown after the lists are built, so the listing itself
                        // produces no visible step.
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        // Each troop in the chosen area is affected, whatever its side. A troop
                        // with effect 15 first has it removed by RemoveDive.
                        for (int i = randomPoints.Count - 1; i >= 0; i--)
                        {
                            if (owner.GetTile(randomPoints[i]).troop != null)
                            {
                                Troop targetTroop60 = owner.GetTile(randomPoints[i]).troop;
                                if (targetTroop60.EffectListContain(15))
                                { yield return StartCoroutine(targetTroop60.RemoveDive()); }
                                // Types 8 to 11 are not moved. They get ChangePow(-2) instead.
                                if (targetTroop60.unit.Type >= 8 && targetTroop60.unit.Type <= 11)
                                { yield return StartCoroutine(targetTroop60.ChangePow(-2)); }
                                else
                                {
                                    //简单的判定和镜头跟随
                                    Point tempPoint = new Point(-1, -1);
                                    // A troop whose unit has UnitAbility.Sail draws from all empty
                                    // tiles, including reefs. Other troops draw only from non-reef
                                    // tiles.
                                    if (targetTroop60.unit.AblityIds.Contains(UnitAbility.Sail))
                                    { 
                                        // Random.Range with int bounds excludes the upper bound,
                                        // so any index of the list can be drawn and none beyond
                                        // it.
                                        tempPoint = randomPointA60[Random.Range(0, randomPointA60.Count)];
                                        // The drawn tile is removed from both lists, so two troops
                                        // never land on the same tile.
                                        randomPointA60.Remove(tempPoint);
                                        if(randomPointB60.Contains(tempPoint))
                                        { randomPointB60.Remove(tempPoint); }
                                    }
                                    else
                                    {
                                        tempPoint = randomPointB60[Random.Range(0, randomPointB60.Count)];
                                        randomPointB60.Remove(tempPoint);
                                        if (randomPointA60.Contains(tempPoint))
                                        { randomPointA60.Remove(tempPoint); }
                                    }
                                    // TroopTransfer is awaited, so troops are moved one at a time.
                                    // There is no camera or text in this case.
                                    yield return StartCoroutine(targetTroop60.TroopTransfer(tempPoint));

                                }
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 61: //堕落倒计时——发动后，点对点3格内，全部己军与成长内哭泣999多的船员生命损伤，成长，持续时间3回合
                    #region 堕落倒计时
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    // Each area is scored by the unit.DestoryExp of friendSide troops in it.
                    // Opponents never add, so the effect-15 test does not change the total.
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int giveOutCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            if (owner.GetTile(giveOutPoint).troop != null)
                            {
                                if (!enemySide.Contains(owner.GetTile(giveOutPoint).troop)|| !owner.GetTile(giveOutPoint).troop.EffectListContain(15))
                                {
                                    //有一个武器就算
                                    if (friendSide.Contains(owner.GetTile(giveOutPoint).troop))
                                    {
                                        giveOutCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp;
                                    }
                                }
                            }
                        }
                        // Only a strictly higher score moves the target.
                        if (giveOutCounter > counter1)
                        {
                            counter1 = giveOutCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        for (int i = randomPoints.Count - 1; i >= 0; i--)
                        {
                            // Every friendSide troop in the chosen area gets effect 63 with
                            // argument 1.
                            if (owner.GetTile(randomPoints[i]).troop != null && friendSide.Contains(owner.GetTile(randomPoints[i]).troop))
                            {                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(randomPoints[i]).discover)
                                {
                                    if ((owner.GetTile(randomPoints[i]).troop.Side == Sides.Enemy || owner.GetTile(randomPoints[i]).troop.Side == Sides.EnemyAid) && owner.GetTile(randomPoints[i]).troop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(randomPoints[i])));
                                        yield return StartCoroutine(owner.GetTile(randomPoints[i]).troop.TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(owner.GetTile(randomPoints[i]).troop.AddEffect(new TroopEffect(63, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 62: //躯壳默示——提审判定与逻辑
                    #region 躯壳默示
                    // flag62 starts true and only a low-morale troop can clear it.
                    bool flag62 = true;
                    // Any ourSide troop with morale below 50 cancels the tactic. A troop at
                    // exactly 50 passes, and so does an empty side.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        //意志低于50，失败
                        if (ourSide[i].currentMorale < 50)
                        { flag62 = false; break; }
                    }
                    if(flag62)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 64.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(64, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 63: //反击炮击——发动后，当友方有半数以上的躯壳有武器时，全体可攻击躯壳获得：攻击力+25%（攻击后清零）
                    #region 反击炮击
                    // Counts troops with a filled weapon slot and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            // Every ourSide troop gets effect 65 and then full move.
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(65, 1)));
                            ourSide[i].currentMove = ourSide[i].MaxMove;
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 64: //运输强化——发动后，获得效果如果运输舰舰船有半数时以下效果：可以进行行动（结束后可以返回原位置）
                    #region 运输强化
                    // Counts type 3 troops and those that have already acted.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 3)
                        {
                            needCounter += 1;
                            if (ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // Every type 3 troop must have acted, and at least one must exist.
                    if (counter1 > 0 && needCounter == counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            if (ourSide[i].unit.Type == 3)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        StartCoroutine(ourSide[i].IReactShow());
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // ReActive is called for each type 3 troop.
                                ourSide[i].ReActive();
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 65: //运输船提升——发动后，获得效果如果友方有运输船时，友方运输船可以立刻补给
                    #region 运输船提升
                    // flag65 only checks that a target exists.
                    bool flag65 = false;
                    // Fires when friendSide holds any type 3 troop. The loop stops at the first
                    // one found.
                    for (int i = friendSide.Count - 1; i >= 0; i--)
                    {
                        if (friendSide[i].unit.Type == 3)
                        {
                            flag65 = true;
                            break;
                        }
                    }
                    if (flag65)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = friendSide.Count - 1; i >= 0; i--)
                        {
                            // Every friendSide type 3 troop gets effect 66. Readiness is not
                            // checked.
                            if (friendSide[i].unit.Type == 3)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(friendSide[i].point).discover)
                                {
                                    if ((friendSide[i].Side == Sides.Enemy || friendSide[i].Side == Sides.EnemyAid) && friendSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(friendSide[i].point)));
                                        yield return StartCoroutine(friendSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(friendSide[i].AddEffect(new TroopEffect(66, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 66: //间谍强化——发动后，获得效果如果拥有远程船舰的单位获得：当友方航空服从度<50的时候，每回合恢复70%
                    #region 间谍强化
                    // Counts troops with a filled weapon slot and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 67.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(67, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 67: //伪装打捞术式——发动后，当自己方有舰船状态较差或者员的时，船特定范围内相对差的船燃料2体力
                    #region 伪装打捞术式
                    // flag67 follows the flagship-or-30% pattern.
                    bool flag67 = false;
                    // A troop counts as low when its morale is below 70 or its energy is below 30%
                    // of MaxEnergy. A low flagship fires the tactic at once.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        needCounter += 1;
                        if (ourSide[i].currentMorale < 70 || ourSide[i].currentEnergy < 0.3 * ourSide[i].MaxEnergy)
                        {
                            counter1 += 1;
                            if (ourSide[i].unit.flagShip)
                            {
                                flag67 = true;
                                break;
                            }
                        }
                    }
                    // Otherwise 30% low is enough. Example: 7 troops with 3 low gives 2.1 <= 3 and
                    // fires.
                    if (counter1 > 0 && needCounter * 0.3 <= counter1)
                    { flag67 = true; }
                    if (flag67)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    SoundController.Instance.PlaySound("Effect/Map/supply");
                                    StartCoroutine(ourSide[i].TextAnim(tactics.name, 2));
                                }
                            }
                            // ChangeEn(0.1) runs alongside the awaited ChangeMo(50) for every
                            // ourSide troop.
                            StartCoroutine(ourSide[i].ChangeEn(0.1));
                            yield return StartCoroutine(ourSide[i].ChangeMo(50));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 68: //暴雷舰强化——发动后，获得效果能够进行鱼雷攻击的舰船有半数时以下效果：天气的影响无效
                    #region 暴雷舰强化
                    // Counts type 5 troops and those that have already acted.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 5)
                        {
                            needCounter += 1;
                            if (ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // Every type 5 troop must have acted, and at least one must exist.
                    if (counter1 > 0 && needCounter == counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            if (ourSide[i].unit.Type == 5)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        StartCoroutine(ourSide[i].IReactShow());
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // ReActive is called for each type 5 troop.
                                ourSide[i].ReActive();
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 69: //失望宣告——获得建造-20%
                    #region 失望宣告
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        // Non-retreating enemies get ChangeMo(-50), awaited one at a time.
                        if (!enemySide[i].isRetreat)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(enemySide[i].point).discover)
                            {
                                if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                    yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                                }
                            }
                            yield return StartCoroutine(enemySide[i].ChangeMo(-50));
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 70: //复数创作术式——获得建造跳跃伤害-50
                    #region 复数创作术式
                    // These are the same empty-tile lists as in case 60: all empty tiles, and the
                    // empty tiles that are not reefs.
                    List<Point> randomPointA70 = new List<Point>();
                    List<Point> randomPointB70 = new List<Point>();
                    foreach (var item in owner.tiles)
                    {
                        if (item.Value.troop == null)
                        { randomPointA70.Add(item.Key); }
                        if (item.Value.troop == null && !item.Value.isReef)
                        { randomPointB70.Add(item.Key); }
                    }
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    // Every enemy, retreating or not, is affected, and there is no camera or text.
                    // Effect 15 is removed first, types 8 to 11 get ChangePow(-2), and the rest
                    // are moved.
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        Troop targetTroop = enemySide[i];
                        if (targetTroop.EffectListContain(15))
                        { yield return StartCoroutine(targetTroop.RemoveDive()); }
                        if (targetTroop.unit.Type >= 8 && targetTroop.unit.Type <= 11)
                        { yield return StartCoroutine(targetTroop.ChangePow(-2)); }
                        else
                        {
                            //简单的判定和镜头跟随
                            Point tempPoint = new Point(-1, -1);
                            // Sail troops may land on reefs, while others use the non-reef list.
                            // The drawn tile leaves both lists so no two enemies share it.
                            if (targetTroop.unit.AblityIds.Contains(UnitAbility.Sail))
                            { 
                                tempPoint = randomPointA70[Random.Range(0, randomPointA70.Count)];
                                randomPointA70.Remove(tempPoint);
                                if(randomPointB70.Contains(tempPoint))
                                { randomPointB70.Remove(tempPoint); }
                            }
                            else
                            {
                                tempPoint = randomPointB70[Random.Range(0, randomPointB70.Count)];
                                randomPointB70.Remove(tempPoint);
                                if (randomPointA70.Contains(tempPoint))
                                { randomPointA70.Remove(tempPoint); }
                            }
                            // TroopTransfer is awaited before the next enemy is handled.
                            yield return StartCoroutine(targetTroop.TroopTransfer(tempPoint));
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 71: //全舰船清除——发动后，当友军有舰船在行动相关能动的时候，可以立刻行动（无效的通过点数不行）
                    #region 全舰船清除
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        // A troop counts when slot 0 has damageType 1, or when slot 1 has
                        // damageType 1 and the unit's Organism is above 0. The Organism test
                        // applies to slot 1 only.
                        if((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1 )
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1 && ourSide[i].unit.Organism > 0))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same asymmetric test selects who gets effect 68.
                            if((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1 && ourSide[i].unit.Organism > 0))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(68, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 72: //圣盾强化——发动后，可以看到护盾耐久度≥1的时候，附加一张圣盾
                    #region 圣盾强化
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        // Counts troops that have a Shield and whose unit.Shield.id is 46.
                        if (ourSide[i].Shield != null && ourSide[i].unit.Shield.id == 46)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same shield test selects who gets effect 69.
                            if (ourSide[i].Shield != null && ourSide[i].unit.Shield.id == 46)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(69, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 73: //削减建造——发动后，全体敌人强行建造2耐久
                    #region 削减建造
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    // Every enemy, retreating or not, gets effect 2 with argument 3.
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        //简单的判定和镜头跟随
                        if (base.owner.GetTile(enemySide[i].point).discover)
                        {
                            if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                            else
                            {
                                yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                            }
                        }
                        yield return StartCoroutine(enemySide[i].AddEffect(new TroopEffect(2, 3)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 74: //逆行鼓舞——发动后，全体建造1能力
                    #region 逆行鼓舞
                    // Every ourSide troop counts, and counter1 counts the ready ones.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        needCounter += 1;
                        if (!ourSide[i].actionOver)
                        { counter1 += 1; }
                    }
                    // Example: 6 troops with 5 ready gives 4.2 <= 5 and fires.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 70.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(70, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 75: //强射强化——发动后，当友方有半数以上的躯壳有武器时，全体可攻击躯壳获得：攻击力+25%
                    #region 强射强化
                    // Counts troops with a filled weapon slot and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 71.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(71, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 76: //船员牵制——发动后，可以点选目标1格内存在敌人的区域，区域内的敌人跳反
                    #region 船员牵制
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    // Each area is scored by the unit.DestoryExp of armed enemies without effect
                    // 15. Organism is not checked here, unlike case 12.
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int destoryCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            if (owner.GetTile(giveOutPoint).troop != null &&
                                enemySide.Contains(owner.GetTile(giveOutPoint).troop)
                                && !owner.GetTile(giveOutPoint).troop.EffectListContain(15))
                            {
                                //有一个武器就算
                                if (owner.GetTile(giveOutPoint).troop.Weapons[0] != null || owner.GetTile(giveOutPoint).troop.Weapons[1] != null)
                                { destoryCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp; }
                            }
                        }
                        // Only a strictly higher score moves the target.
                        if (destoryCounter > counter1)
                        {
                            counter1 = destoryCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            Point targetP = point;//生成新变量避免Error
                            // Every enemy in the chosen area is passed to Betray with 1, including
                            // unarmed ones and ones with effect 15.
                            if (owner.GetTile(targetP).troop != null && enemySide.Contains(owner.GetTile(targetP).troop))
                            {
                                Troop tempTroop = owner.GetTile(targetP).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(targetP).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(targetP)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(Betray(owner.GetTile(targetP).troop, 1));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 77: //术式拘束——发动后，选择己方躯壳最多的1格区域，区域内己方躯壳获得效果
                    #region 术式拘束
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    // Each area is scored by the unit.DestoryExp of ourSide troops in it, so the
                    // centre covering the most valuable group of our own troops wins.
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int ourCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            if (owner.GetTile(giveOutPoint).troop != null && ourSide.Contains(owner.GetTile(giveOutPoint).troop))
                            { ourCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp; }
                        }
                        // Only a strictly higher score moves the target.
                        if (ourCounter > counter1)
                        {
                            counter1 = ourCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            // Every ourSide troop in the chosen area gets effect 36 with argument
                            // 3.
                            if (owner.GetTile(point).troop != null && ourSide.Contains(owner.GetTile(point).troop))
                            {
                                Troop tempTroop = owner.GetTile(point).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(point).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(point)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 1));
                                    }
                                }
                                yield return StartCoroutine(tempTroop.AddEffect(new TroopEffect(36, 3)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 78: //发动后，价值最高的敌方躯壳（旗舰优先）获得效果
                    #region 目标锁定
                    // targetPoint78 is separate from the shared targetPoint, and (-1, -1) means no
                    // target.
                    Point targetPoint78 = new Point(-1, -1);
                    counter1 = 0;
                    // Each enemy without effect 15 is valued by its troop-level DestroyExp, plus
                    // 300 for a flagship. Example: a flagship at 200 becomes 500 and beats a
                    // non-flagship at 450.
                    foreach (Troop enemyTroop in enemySide)
                    {
                        if (!enemyTroop.EffectListContain(15))
                        {
                            int destoryExp = enemyTroop.DestroyExp;
                            if (enemyTroop.unit.flagShip)
                            { destoryExp += 300; }
                            // Only a strictly higher value replaces the pick, so ties keep the
                            // earlier enemy in enemySide order.
                            if (destoryExp > counter1)
                            {
                                counter1 = destoryExp; targetPoint78 = enemyTroop.point;
                            }
                        }
                    }
                    // counter1 > 0 means targetPoint78 was set from an enemy troop's point during
                    // the loop.
                    if (counter1 > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        //简单的判定和镜头跟随
                        if (owner.GetTile(targetPoint78).discover)
                        {
                            if ((owner.GetTile(targetPoint78).troop.Side == Sides.Enemy || owner.GetTile(targetPoint78).troop.Side == Sides.EnemyAid) && owner.GetTile(targetPoint78).troop.EffectListContain(15)) { }
                            else
                            {
                                yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(targetPoint78)));
                                yield return StartCoroutine(owner.GetTile(targetPoint78).troop.TextAnim(tactics.name, 1));
                            }
                        }
                        // The troop on that tile gets effect 72 with argument 1.
                        yield return StartCoroutine(owner.GetTile(targetPoint78).troop.AddEffect(new TroopEffect(72, 1)));
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 79: //发动后，1格区域内有对应攻击武器的敌方躯壳获得效果
                    #region 区域压制
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        // Each area is scored by enemies without effect 15 that have a filled slot
                        // with ability.target 1 and are not Type 13, adding their unit.DestoryExp.
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int destoryCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            if (owner.GetTile(giveOutPoint).troop != null &&
                                enemySide.Contains(owner.GetTile(giveOutPoint).troop)
                                && !owner.GetTile(giveOutPoint).troop.EffectListContain(15))
                            {
                                if ((owner.GetTile(giveOutPoint).troop.Weapons[0] != null && owner.GetTile(giveOutPoint).troop.Weapons[0].ability.target == 1)
                                    || (owner.GetTile(giveOutPoint).troop.Weapons[1] != null && owner.GetTile(giveOutPoint).troop.Weapons[1].ability.target == 1))
                                {
                                    if (owner.GetTile(giveOutPoint).troop.unit.Type != 13)
                                    { destoryCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp; }
                                }
                            }
                        }
                        // Only a strictly higher score moves the target.
                        if (destoryCounter > counter1)
                        {
                            counter1 = destoryCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            // The effect goes to every enemy in the area that is not Type 13,
                            // whether or not it has such a weapon.
                            if (owner.GetTile(point).troop != null && enemySide.Contains(owner.GetTile(point).troop) && owner.GetTile(point).troop.unit.Type != 13)
                            {
                                Troop tempTroop = owner.GetTile(point).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(point).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(point)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 1));
                                    }
                                }
                                // Effect 13 is added with argument 3, one troop at a time.
                                yield return StartCoroutine(tempTroop.AddEffect(new TroopEffect(13, 3)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 80: //发动后，当友方有半数以上的躯壳有武器时，全体躯壳获得效果并恢复机动
                    #region 全体机动强化
                    // Counts troops with a filled weapon slot and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            // Every ourSide troop gets effect 73 and then full move.
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(73, 1)));
                            ourSide[i].currentMove = ourSide[i].MaxMove;
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 81: //发动后，己方生命低于50%的躯壳中，旗舰或状态最差的躯壳回复生命、清除负面状态并修复护盾
                    #region 紧急检修
                    // restNum81 is the chosen ourSide index, with -1 meaning none. counter1 holds
                    // the best repair need so far.
                    int restNum81 = -1;
                    counter1 = 0;
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        // Only troops at or below half of MaxPower are candidates.
                        if (ourSide[i].MaxPower * 0.5 >= ourSide[i].currentPower)
                        {
                            // A flagship candidate is taken at once and ends the search.
                            if (ourSide[i].unit.flagShip)
                            {
                                restNum81 = i;
                                break;
                            }
                            // Other candidates are ranked by missing power plus 200 per bad
                            // effect. Example: missing 300 with two bad effects ranks 700, above a
                            // troop missing 600 with none.
                            int needRepair = ourSide[i].MaxPower - ourSide[i].currentPower;
                            for (int j = ourSide[i].effectList.Count - 1; j >= 0; j--)
                            {
                                TroopEffect tempEffect = ourSide[i].effectList[j];
                                if (tempEffect.effect.badEffect)
                                { needRepair += 200; }
                            }
                            // Only a strictly higher need replaces the pick.
                            if (needRepair > counter1)
                            {
                                counter1 = needRepair;
                                restNum81 = i;
                            }
                        }
                    }
                    // Nothing is shown unless a candidate was found.
                    if (restNum81 >= 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        if (base.owner.GetTile(ourSide[restNum81].point).discover)
                        {
                            if ((ourSide[restNum81].Side == Sides.Enemy || ourSide[restNum81].Side == Sides.EnemyAid) && ourSide[restNum81].EffectListContain(15)) { }
                            else
                            {
                                yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[restNum81].point)));
                                SoundController.Instance.PlaySound("Effect/Map/supply");
                                StartCoroutine(ourSide[restNum81].TextAnim(tactics.name, 2));
                            }
                        }
                        // The chosen troop gets ChangePow(1f). Its bad effects are then removed
                        // backwards, and CheckBadBuff runs if any were removed. The Machine filter
                        // of case 22 is not applied here.
                        yield return StartCoroutine(ourSide[restNum81].ChangePow(1f));
                        bool flag81 = false;
                        for (int j = ourSide[restNum81].effectList.Count - 1; j >= 0; j--)
                        {
                            TroopEffect tempEffect = ourSide[restNum81].effectList[j];
                            if (tempEffect.effect.badEffect)
                            {
                                ourSide[restNum81].effectList.Remove(tempEffect);
                                flag81 = true;
                            }
                        }
                        if (flag81)
                        { ourSide[restNum81].CheckBadBuff(); }
                        //护盾补给
                        if (ourSide[restNum81].Shield != null)
                        {
                            // The shield is refilled as in case 22, animating from the old
                            // durability to shield.shieldDurability.
                            int num = ourSide[restNum81].currentShieldDurability;
                            ourSide[restNum81].currentShieldDurability = ourSide[restNum81].Shield.shieldDurability;
                            StartCoroutine(ourSide[restNum81].ShowStatusText(LanguageCollect.Instance.GetMenuName(3443), 2));
                            yield return StartCoroutine(ourSide[restNum81].ShieldPointAnim(num, ourSide[restNum81].currentShieldDurability));
                        }
                    }
                    // The pause runs even when no candidate existed.
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 82: //发动后，所有未撤退的敌方躯壳获得效果
                    #region 全体压制
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        // Non-retreating enemies get effect 1 with argument 3.
                        if (!enemySide[i].isRetreat)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(enemySide[i].point).discover)
                            {
                                if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                    yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                                }
                            }
                            yield return StartCoroutine(enemySide[i].AddEffect(new TroopEffect(1, 3)));
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 83: //发动后，当友方有半数以上的躯壳有非范围型武器时，全体躯壳获得效果
                    #region 全体射击强化
                    // Counts troops with a non-rangeType-2 weapon and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.rangeType != 2)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.rangeType != 2))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 74.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(74, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 84: //发动后，1格区域内具有生命体的敌方躯壳跳反
                    #region 生命体跳反
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        // Each area is scored by enemies without effect 15 whose Organism is above
                        // 0 and whose Type is not 13.
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int destoryCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            if (owner.GetTile(giveOutPoint).troop != null &&
                                enemySide.Contains(owner.GetTile(giveOutPoint).troop)
                                && !owner.GetTile(giveOutPoint).troop.EffectListContain(15)
                                && owner.GetTile(giveOutPoint).troop.unit.Organism > 0
                                && owner.GetTile(giveOutPoint).troop.unit.Type != 13)
                            {
                                destoryCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp;
                            }
                        }
                        // Only a strictly higher score moves the target.
                        if (destoryCounter > counter1)
                        {
                            counter1 = destoryCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            Point targetP = point;//生成新变量避免Error
                            // The same Organism and Type filter selects who is passed to Betray.
                            // Effect 15 is not checked again.
                            if (owner.GetTile(targetP).troop != null && enemySide.Contains(owner.GetTile(targetP).troop)
                                && owner.GetTile(targetP).troop.unit.Organism > 0 && owner.GetTile(targetP).troop.unit.Type != 13)
                            {
                                Troop tempTroop = owner.GetTile(targetP).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(targetP).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(targetP)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 0));
                                    }
                                }
                                // Betray gets 3 here, where cases 2, 12, 46 and 76 pass 1.
                                yield return StartCoroutine(Betray(owner.GetTile(targetP).troop, 3));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 85: //发动后，敌方TP清零
                    #region TP清零
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    // When PlayerAid acts, both enemy TP pools are set to 0. For any other acting
                    // side, both player pools are set to 0. The acting side's own TP is not
                    // changed here.
                    if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid)
                    {
                        owner.enemyTP = 0;
                        owner.enemyAidTP = 0;
                    }
                    else
                    {
                        owner.playerTP = 0;
                        owner.playerAidTP = 0;
                    }
                    // There is no camera or troop animation, only the pause.
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 86: //发动后，大型舰有半数时获得效果
                    #region 大型舰支援
                    // Counts type 6 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 6)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of type 6 troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 6 troops receive effect 75.
                            if (ourSide[i].unit.Type == 6)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(75, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 87: //发动后，当友方有半数以上的躯壳有武器时，全体躯壳获得效果
                    #region 全体攻击强化
                    // Counts troops with a filled weapon slot and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 76.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(76, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 88: //发动后，拥有能力14的躯壳有半数时获得效果
                    #region 能力强化A
                    // Counts troops whose unit.AblityIds contains 14.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.AblityIds.Contains(14))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Troops with ability 14 receive effect 77.
                            if (ourSide[i].unit.AblityIds.Contains(14))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(77, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 89: //发动后，拥有能力12的躯壳有半数时获得效果
                    #region 能力强化B
                    // Counts troops whose unit.AblityIds contains 12.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.AblityIds.Contains(12))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Troops with ability 12 receive effect 77, the same effect id that
                            // case 88 adds.
                            if (ourSide[i].unit.AblityIds.Contains(12))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(77, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 90: //发动后，战列舰有半数时获得效果
                    #region 战列舰支援
                    // Counts type 4 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 4)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of type 4 troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 4 troops receive effect 80.
                            if (ourSide[i].unit.Type == 4)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(80, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 91: //发动后，敌方存在生命体时，己方战列舰获得效果
                    #region 对生命体强化
                    // flag91 only checks the opponents, not the player's own troops.
                    bool flag91 = false;
                    // Fires when any enemy has Organism above 0. The loop stops at the first one
                    // found.
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        if (enemySide[i].unit.Organism > 0)
                        {
                            flag91 = true;
                            break;
                        }
                    }
                    if (flag91)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Every ourSide type 4 troop gets effect 81. Readiness is not checked.
                            if (ourSide[i].unit.Type == 4)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(81, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 92: //发动后，据点属于对方时，全部据点获得效果
                    #region 据点压制
                    // flag92 needs at least one fort and a fort side opposite to the acting side.
                    bool flag92 = false;
                    // Only the side of owner.forts[0] is compared. Player counts together with
                    // PlayerAid, and Enemy with EnemyAid. An empty forts list never fires.
                    if (owner.forts.Count > 0)
                    {
                        if ((owner.sideTurn[owner.currentSide] == Sides.Player || owner.sideTurn[owner.currentSide] == Sides.PlayerAid)
                            && (owner.forts[0].side == Sides.Enemy || owner.forts[0].side == Sides.EnemyAid))
                        { flag92 = true; }
                        else if ((owner.sideTurn[owner.currentSide] == Sides.Enemy || owner.sideTurn[owner.currentSide] == Sides.EnemyAid)
                            && (owner.forts[0].side == Sides.Player || owner.forts[0].side == Sides.PlayerAid))
                        { flag92 = true; }
                    }
                    if (flag92)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // When the tactic fires, every fort gets effect 3 with argument 3,
                        // whatever its own side.
                        for (int i = owner.forts.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(owner.forts[i].point).discover)
                            {
                                // Forts use the same visibility test as troops.
                                if ((owner.forts[i].Side == Sides.Enemy || owner.forts[i].Side == Sides.EnemyAid) && owner.forts[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(owner.forts[i].point)));
                                    yield return StartCoroutine(owner.forts[i].TextAnim(tactics.name, 1));
                                }
                            }
                            yield return StartCoroutine(owner.forts[i].AddEffect(new TroopEffect(3, 3)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 93: //发动后，大型舰有半数时获得效果并恢复机动
                    #region 大型舰机动
                    // Counts type 6 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 6)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of type 6 troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            if (ourSide[i].unit.Type == 6)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // Effect 82 is added, then move is set back to MaxMove.
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(82, 1)));
                                ourSide[i].currentMove = ourSide[i].MaxMove;
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 94: //发动后，中型舰有半数时获得效果
                    #region 中型舰支援
                    // Counts type 7 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 7)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of type 7 troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 7 troops receive effect 83.
                            if (ourSide[i].unit.Type == 7)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(83, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 95: //发动后，拥有能力14的躯壳有半数时获得效果
                    #region 能力强化C
                    // Counts troops whose unit.AblityIds contains 14.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.AblityIds.Contains(14))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Troops with ability 14 receive effect 84.
                            if (ourSide[i].unit.AblityIds.Contains(14))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(84, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 96: //发动后，敌多我少的1格区域内所有躯壳获得效果并损失生命30%
                    #region 区域轰炸
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int giveOutCounter = 0;
                        // Each area adds the DestoryExp of enemies without effect 15 and subtracts
                        // that of friendSide troops. ourSide troops neither add nor subtract.
                        // Example: enemies worth 150 and 100 beside a friend worth 80 score 170.
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            if (owner.GetTile(giveOutPoint).troop != null && enemySide.Contains(owner.GetTile(giveOutPoint).troop)
                                && !owner.GetTile(giveOutPoint).troop.EffectListContain(15))
                            { giveOutCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp; }
                            if (owner.GetTile(giveOutPoint).troop != null && friendSide.Contains(owner.GetTile(giveOutPoint).troop))
                            { giveOutCounter -= owner.GetTile(giveOutPoint).troop.unit.DestoryExp; }
                        }
                        // Only a strictly higher score moves the target.
                        if (giveOutCounter > counter1)
                        {
                            counter1 = giveOutCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            // Every non-retreating troop in the chosen area is hit, whatever its
                            // side, including ourSide troops that the score ignored.
                            if (owner.GetTile(point).troop != null && !owner.GetTile(point).troop.isRetreat)
                            {
                                Troop tempTroop = owner.GetTile(point).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(point).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(point)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 1));
                                    }
                                }
                                // Effect 5 with argument 1 is added first, then ChangePow(-0.3) is
                                // applied, both awaited.
                                yield return StartCoroutine(tempTroop.AddEffect(new TroopEffect(5, 1)));
                                yield return StartCoroutine(tempTroop.ChangePow(-0.3));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 97: //发动后，中型舰有半数时获得效果
                    #region 中型舰强袭
                    // Counts type 7 troops and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 7)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of type 7 troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Only type 7 troops receive effect 85.
                            if (ourSide[i].unit.Type == 7)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(85, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 98: //发动后，意志损失最多的1格区域内己方躯壳意志+200
                    #region 意志鼓舞
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int moraleCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            // Only ourSide troops in the area add to the score.
                            if (owner.GetTile(giveOutPoint).troop != null && ourSide.Contains(owner.GetTile(giveOutPoint).troop))
                            {
                                // Missing morale is MaxMorale minus currentMorale, doubled for a
                                // flagship. Example: a flagship at 60 of 100 adds 80 and a plain
                                // troop at 90 adds 10, so the area scores 90.
                                int moraleLoss = owner.GetTile(giveOutPoint).troop.MaxMorale - owner.GetTile(giveOutPoint).troop.currentMorale;
                                if (owner.GetTile(giveOutPoint).troop.unit.flagShip)
                                { moraleLoss *= 2; }
                                moraleCounter += moraleLoss;
                            }
                        }
                        // Only a strictly higher score moves the target, so an area with no morale
                        // loss never fires.
                        if (moraleCounter > counter1)
                        {
                            counter1 = moraleCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            // Every ourSide troop in the chosen area gets ChangeMo(200), awaited
                            // in turn.
                            if (owner.GetTile(point).troop != null && ourSide.Contains(owner.GetTile(point).troop))
                            {
                                Troop tempTroop = owner.GetTile(point).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(point).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(point)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 1));
                                    }
                                }
                                yield return StartCoroutine(tempTroop.ChangeMo(200));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 99: //发动后，所有敌方躯壳获得效果
                    #region 全体跳反
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    // Every enemy, retreating or not, gets effect 5 with argument 1.
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        //简单的判定和镜头跟随
                        if (base.owner.GetTile(enemySide[i].point).discover)
                        {
                            if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                            else
                            {
                                yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                            }
                        }
                        yield return StartCoroutine(enemySide[i].AddEffect(new TroopEffect(5, 1)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 100: //发动后，当友方有半数以上的躯壳有武器时，全体躯壳获得效果
                    #region 全体持续强化
                    // Counts troops with a filled weapon slot and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 86 with argument 2.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(86, 2)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 101: //发动后，价值最高的有武器非生命体敌方躯壳跳反
                    #region 单体跳反
                    // targetNum101 is the chosen enemySide index, with -1 meaning none.
                    int targetNum101 = -1;
                    counter1 = 0;
                    // Picks the enemy with the highest troop-level DestroyExp among those whose
                    // Organism is not 1 and that have a filled weapon slot. Effect 15 is not
                    // checked.
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        if (enemySide[i].unit.Organism != 1)
                        {
                            if (enemySide[i].Weapons[0] != null || enemySide[i].Weapons[1] != null)
                            {
                                int destoryExp = enemySide[i].DestroyExp;
                                // Only a strictly higher value replaces the pick. Because counter1
                                // starts at 0, an enemy with DestroyExp 0 or less is never picked.
                                if (destoryExp > counter1)
                                {
                                    counter1 = destoryExp;
                                    targetNum101 = i;
                                }
                            }
                        }
                    }
                    if (targetNum101 >= 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        if (base.owner.GetTile(enemySide[targetNum101].point).discover)
                        {
                            if ((enemySide[targetNum101].Side == Sides.Enemy || enemySide[targetNum101].Side == Sides.EnemyAid) && enemySide[targetNum101].EffectListContain(15)) { }
                            else
                            {
                                yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[targetNum101].point)));
                                SoundController.Instance.PlaySound("Effect/Map/supply");
                                // TextAnim is started without yield here, so the text plays while
                                // Betray runs.
                                StartCoroutine(enemySide[targetNum101].TextAnim(tactics.name, 0));
                            }
                        }
                        // Betray is awaited with 3 for the single chosen enemy.
                        yield return StartCoroutine(Betray(enemySide[targetNum101], 3));
                    }
                    // The pause runs whether or not a target was found.
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 102: //发动后，己方状态不佳时，友方全体回复生命20%与意志30
                    #region 全体鼓舞
                    // flag102 follows the flagship-or-30% pattern.
                    bool flag102 = false;
                    // A troop counts as low when its morale is below 80 or its power is under 80%.
                    // A low flagship fires the tactic at once.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        needCounter += 1;
                        if (ourSide[i].currentMorale < 80 || ourSide[i].currentPower < 0.8 * ourSide[i].MaxPower)
                        {
                            counter1 += 1;
                            if (ourSide[i].unit.flagShip)
                            {
                                flag102 = true;
                                break;
                            }
                        }
                    }
                    // Otherwise 30% low is enough. Example: 5 troops with 2 low gives 1.5 <= 2 and
                    // fires.
                    if (counter1 > 0 && needCounter * 0.3 <= counter1)
                    { flag102 = true; }
                    if (flag102)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // The trigger reads ourSide, but the healing goes to friendSide.
                        for (int i = friendSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(friendSide[i].point).discover)
                            {
                                if ((friendSide[i].Side == Sides.Enemy || friendSide[i].Side == Sides.EnemyAid) && friendSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(friendSide[i].point)));
                                    SoundController.Instance.PlaySound("Effect/Map/supply");
                                    StartCoroutine(friendSide[i].TextAnim(tactics.name, 2));
                                }
                            }
                            // ChangePow(0.2) runs alongside the awaited ChangeMo(30) for each
                            // friendSide troop.
                            StartCoroutine(friendSide[i].ChangePow(0.2));
                            yield return StartCoroutine(friendSide[i].ChangeMo(30));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 103: //发动后，航空母舰状态不佳时潜航并回复全部生命
                    #region 紧急潜航
                    // flag103 follows the flagship-or-30% pattern, over type 2 troops only.
                    bool flag103 = false;
                    // Counts type 2 troops and those under half power. A low type 2 flagship fires
                    // the tactic at once.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Type == 2)
                        {
                            needCounter += 1;
                            if (ourSide[i].currentPower < 0.5 * ourSide[i].MaxPower)
                            {
                                counter1 += 1;
                                if (ourSide[i].unit.flagShip)
                                {
                                    flag103 = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Otherwise 30% low is enough. Example: 3 type 2 troops with 1 low gives 0.9
                    // <= 1 and fires.
                    if (counter1 > 0 && needCounter * 0.3 <= counter1)
                    { flag103 = true; }
                    if (flag103)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Every type 2 troop is affected, low or not.
                            if (ourSide[i].unit.Type == 2)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        // This case plays the stealth sound in place of the supply
                                        // sound.
                                        SoundController.Instance.PlaySound("Effect/Map/stealth");
                                        StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                // Effect 15 is added with argument 100 only if it is missing, and
                                // diveShow and diveTime are set with it. The same effect id makes
                                // other cases skip the camera for Enemy and EnemyAid troops.
                                if (!ourSide[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(15, 100)));
                                    ourSide[i].diveShow = true;
                                    ourSide[i].diveTime = 0f;
                                }
                                // Every type 2 troop then gets ChangePow(1f), whether or not
                                // effect 15 was just added.
                                yield return StartCoroutine(ourSide[i].ChangePow(1f));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 104: //发动后，所有未撤退的敌方躯壳意志-30
                    #region 意志打击
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        // Non-retreating enemies get ChangeMo(-30), awaited in turn.
                        if (!enemySide[i].isRetreat)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(enemySide[i].point).discover)
                            {
                                if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                    yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                                }
                            }
                            yield return StartCoroutine(enemySide[i].ChangeMo(-30));
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 105: //发动后，武器能力4的躯壳有半数时获得效果
                    #region 武器强化A
                    // A troop counts when a filled slot has ability.id 4.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 4)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 4))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 87.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 4)
                                || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 4))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(87, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 106: //发动后，所有敌方躯壳能量-30%
                    #region 能量打击
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    // Every enemy, retreating or not, gets ChangeEn(-0.3).
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        //简单的判定和镜头跟随
                        if (base.owner.GetTile(enemySide[i].point).discover)
                        {
                            if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                            else
                            {
                                yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                            }
                        }
                        yield return StartCoroutine(enemySide[i].ChangeEn(-0.3));
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 107: //发动后，武器能力12的躯壳有半数时获得效果
                    #region 武器强化B
                    // A troop counts when a filled slot has ability.id 12.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 12)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 12))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 88.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.id == 12)
                                || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.id == 12))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(88, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 108: //发动后，种类1的躯壳有半数时获得效果
                    #region 种类强化
                    // Counts troops whose unit.Kind is 1 and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].unit.Kind == 1)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // Troops of Kind 1 receive effect 89 with argument 2.
                            if (ourSide[i].unit.Kind == 1)
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(89, 2)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 109: //发动后，炮击型武器的躯壳有半数时获得效果
                    #region 炮击型强化
                    // A troop counts when a filled slot has damageType 1.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 91.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 1)
                                || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 1))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(91, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 110: //发动后，伤害类型3武器的躯壳有半数时获得效果
                    #region 类型3强化
                    // A troop counts when a filled slot has damageType 3.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 3)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 3))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 92.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 3)
                                || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 3))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(92, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 111: //发动后，魔炮型武器的躯壳有半数时获得效果
                    #region 魔炮型强化
                    // A troop counts when a filled slot has damageType 4.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 4)
                            || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 4))
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of those troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            // The same test selects who gets effect 93.
                            if ((ourSide[i].Weapons[0] != null && ourSide[i].Weapons[0].ability.damageType == 4)
                                || (ourSide[i].Weapons[1] != null && ourSide[i].Weapons[1].ability.damageType == 4))
                            {
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(ourSide[i].point).discover)
                                {
                                    if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                        yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                    }
                                }
                                yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(93, 1)));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 112: //发动后，当友方有半数以上的躯壳有武器时，全体躯壳获得效果并恢复机动
                    #region 全体突进
                    // Counts troops with a filled weapon slot and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            // Every ourSide troop gets effect 94 and then full move.
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(94, 1)));
                            ourSide[i].currentMove = ourSide[i].MaxMove;
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 113: //发动后，当友方有半数以上的躯壳有武器时，全体躯壳获得效果
                    #region 全体火力强化
                    // Counts troops with a filled weapon slot and their readiness.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        if (ourSide[i].Weapons[0] != null || ourSide[i].Weapons[1] != null)
                        {
                            needCounter += 1;
                            if (!ourSide[i].actionOver)
                            { counter1 += 1; }
                        }
                    }
                    // At least 70% of armed troops must be ready.
                    if (counter1 > 0 && needCounter * 0.7 <= counter1)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        // Every ourSide troop gets effect 95.
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    yield return StartCoroutine(ourSide[i].TextAnim(tactics.name, 0));
                                }
                            }
                            yield return StartCoroutine(ourSide[i].AddEffect(new TroopEffect(95, 1)));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 114: //发动后，当自己方有旗舰低于70%或者己方有半数船只低于85%，全体舰船回复生命20%
                    #region 舰队维修
                    // flag114 follows the pattern of case 1 with looser thresholds.
                    bool flag114 = false;
                    // needCounter counts troops under 85% power. A flagship under 70% fires the
                    // tactic at once.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        aliveCounter += 1;
                        if (ourSide[i].currentPower < 0.85 * ourSide[i].MaxPower)
                        { needCounter += 1; }
                        if (ourSide[i].unit.flagShip && ourSide[i].currentPower < 0.7 * ourSide[i].MaxPower)
                        { flag114 = true; break; }
                    }
                    // Otherwise half must be under 85%. Example: 6 troops with 3 damaged gives 3.0
                    // <= 3 and fires.
                    if (needCounter > 0 && aliveCounter * 0.5 <= needCounter)
                    { flag114 = true; }
                    if (flag114)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    SoundController.Instance.PlaySound("Effect/Map/supply");
                                    StartCoroutine(ourSide[i].TextAnim(tactics.name, 2));
                                }
                            }
                            // Every ourSide troop gets ChangePow(0.2), awaited in turn.
                            yield return StartCoroutine(ourSide[i].ChangePow(0.2));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 115: //发动后，当自己方有旗舰低于60%或者己方有半数船只低于80%，全体舰船回复能量30%
                    #region 能量补给
                    // flag115 follows the pattern of case 3 with looser thresholds.
                    bool flag115 = false;
                    // needCounter counts troops under 80% energy. A flagship under 60% fires the
                    // tactic at once.
                    for (int i = ourSide.Count - 1; i >= 0; i--)
                    {
                        aliveCounter += 1;
                        if (ourSide[i].currentEnergy < 0.8 * ourSide[i].MaxEnergy)
                        { needCounter += 1; }
                        if (ourSide[i].unit.flagShip && ourSide[i].currentEnergy < 0.6 * ourSide[i].MaxEnergy)
                        { flag115 = true; break; }
                    }
                    // Otherwise half must be under 80% energy, and needCounter must be above 0.
                    if (needCounter > 0 && aliveCounter * 0.5 <= needCounter)
                    { flag115 = true; }
                    if (flag115)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ourSide.Count - 1; i >= 0; i--)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(ourSide[i].point).discover)
                            {
                                if ((ourSide[i].Side == Sides.Enemy || ourSide[i].Side == Sides.EnemyAid) && ourSide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(ourSide[i].point)));
                                    SoundController.Instance.PlaySound("Effect/Map/supply");
                                    StartCoroutine(ourSide[i].TextAnim(tactics.name, 2));
                                }
                            }
                            // Every ourSide troop gets ChangeEn(0.3), awaited in turn.
                            yield return StartCoroutine(ourSide[i].ChangeEn(0.3));
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 116: //发动后，所有未撤退的敌方躯壳损失生命-10%
                    #region 全体打击
                    // No trigger test: the name is always shown.
                    yield return StartCoroutine(ITacticNameShow(commanderId));
                    for (int i = enemySide.Count - 1; i >= 0; i--)
                    {
                        // Non-retreating enemies get ChangePow(-0.1), awaited one at a time.
                        if (!enemySide[i].isRetreat)
                        {
                            //简单的判定和镜头跟随
                            if (base.owner.GetTile(enemySide[i].point).discover)
                            {
                                if ((enemySide[i].Side == Sides.Enemy || enemySide[i].Side == Sides.EnemyAid) && enemySide[i].EffectListContain(15)) { }
                                else
                                {
                                    yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(enemySide[i].point)));
                                    yield return StartCoroutine(enemySide[i].TextAnim(tactics.name, 1));
                                }
                            }
                            yield return StartCoroutine(enemySide[i].ChangePow(-0.1));
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    #endregion
                    break;
                case 117: //发动后，1格区域内非生命体敌方躯壳意志-30
                    #region 区域意志打击
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int giveOutCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            // Only enemy Machine troops are scored. Because the outer test already
                            // requires an enemy, the inner test reduces to the effect-15 check.
                            if (owner.GetTile(giveOutPoint).troop != null && owner.GetTile(giveOutPoint).troop.unit.Organism == Organism.Machine
                                && enemySide.Contains(owner.GetTile(giveOutPoint).troop))
                            {
                                if (!enemySide.Contains(owner.GetTile(giveOutPoint).troop) || !owner.GetTile(giveOutPoint).troop.EffectListContain(15))
                                { giveOutCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp; }
                            }
                        }
                        // Only a strictly higher score moves the target.
                        if (giveOutCounter > counter1)
                        {
                            counter1 = giveOutCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            Point targetP = point;//生成新变量避免Error
                            // Every enemy Machine troop in the chosen area gets ChangeMo(-30),
                            // including ones with effect 15.
                            if (owner.GetTile(targetP).troop != null && owner.GetTile(targetP).troop.unit.Organism == Organism.Machine && enemySide.Contains(owner.GetTile(targetP).troop))
                            {
                                Troop tempTroop = owner.GetTile(targetP).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(targetP).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(targetP)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 1));
                                    }
                                }
                                yield return StartCoroutine(owner.GetTile(targetP).troop.ChangeMo(-30));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
                case 118: //发动后，1格区域内非生命体敌方躯壳能量-20%
                    #region 区域能量打击
                    // counter1 is reset as the best area score.
                    counter1 = 0;
                    targetPoint = new Point(-1, -1);
                    foreach (Point point in base.owner.tiles.Keys)
                    {
                        List<Point> randomPoints = base.owner.GetCircle(point, 1, true);
                        int giveOutCounter = 0;
                        foreach (Point giveOutPoint in randomPoints)
                        {
                            // Scoring is the same as in case 117: enemy Machines without effect 15
                            // add their unit.DestoryExp.
                            if (owner.GetTile(giveOutPoint).troop != null && owner.GetTile(giveOutPoint).troop.unit.Organism == Organism.Machine
                                && enemySide.Contains(owner.GetTile(giveOutPoint).troop))
                            {
                                if (!enemySide.Contains(owner.GetTile(giveOutPoint).troop) || !owner.GetTile(giveOutPoint).troop.EffectListContain(15))
                                { giveOutCounter += owner.GetTile(giveOutPoint).troop.unit.DestoryExp; }
                            }
                        }
                        // Only a strictly higher score moves the target.
                        if (giveOutCounter > counter1)
                        {
                            counter1 = giveOutCounter; targetPoint = point;
                        }
                    }
                    if (counter1 > 0 && owner.CheckPoint(targetPoint))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        List<Point> randomPoints = base.owner.GetCircle(targetPoint, 1, true);
                        foreach (Point point in randomPoints)
                        {
                            Point targetP = point;//生成新变量避免Error
                            // Every enemy Machine troop in the chosen area gets ChangeEn(-0.2).
                            if (owner.GetTile(targetP).troop != null && owner.GetTile(targetP).troop.unit.Organism == Organism.Machine && enemySide.Contains(owner.GetTile(targetP).troop))
                            {
                                Troop tempTroop = owner.GetTile(targetP).troop;
                                //简单的判定和镜头跟随
                                if (base.owner.GetTile(targetP).discover)
                                {
                                    if ((tempTroop.Side == Sides.Enemy || tempTroop.Side == Sides.EnemyAid) && tempTroop.EffectListContain(15)) { }
                                    else
                                    {
                                        yield return StartCoroutine(this.owner.MoveCam(BattleController.PointToPostion(targetP)));
                                        yield return StartCoroutine(tempTroop.TextAnim(tactics.name, 1));
                                    }
                                }
                                yield return StartCoroutine(owner.GetTile(targetP).troop.ChangeEn(-0.2));
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    #endregion
                    break;
            }
            // CheckBattleEnd runs whenever the tactic test at the top passed, whether or not the
            // chosen case fired. It is skipped entirely when that test fails.
            CheckBattleEnd();
        }
        #endregion
    }
}
