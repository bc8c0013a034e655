/*
 * Models one faction of the strategy game as a plain data object, together with the methods that
 * read and change it: research trees, court posts filled from fleet commanders, diplomacy,
 * mercenary and assassination contracts, trade, investment and chip production. Other factions,
 * planets, commanders and policies are reached by integer id through the shared
 * Informations.Instance registry. Many methods edit both sides of a link (allies, vassals,
 * enemies, relationTable) so the two factions stay in step. Global state in Controller, such as
 * the month, the player faction, the imperial foe, the supply price and the Ark offers, is read
 * and in places written. The Check* methods score a request and return a numeric code, and the
 * matching action method applies it without checking again, so callers run the check first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Faction
{
    /// <summary>
    /// Index used by Informations.Instance.GetFaction and as the key in other factions'
    /// relationTable and peaceTime; several methods give ids 1, 2, 10 and 15 special treatment.
    /// </summary>
    public int id;  //势力id
    public int name;    //势力名
    public int factionSide; //势力流派

    /*
        0：中立无流派
        1：自由召唤师联盟
        2：理智鸭天团
       【废弃3：腺尸生物共同体】
        4：高效执行机构
        5：太空乡绅商会
        6：地外生物殖民圈
        7：非正统星际舰队
        8：太空海盗集团
        9：废土佣兵公会
        10：独立雇佣军团
    */
    public int factionStatus; //外交状态
    /*
        0：强敌
        1：传统盟友
        2：衰亡
        3：变异
        4：弱小
        5：强大
        6：外族
    */
    public class FactionStatus : global::FactionStatus { }
    public int factionFlag; //势力旗帜
    public int colorStyle;  //旗舰颜色
    public int roomStyle;   //内部装潢
    public int fleetModel;  //旗舰动作
    public int policyId;    //科技树编号
    /// <summary>
    /// Indexed by policy number minus one. learned is set to 1 while a policy is being studied
    /// (StartPolicy) and to 2 once it is active, and 2 is the value that GetAvailablePolicys and
    /// the tree walks test.
    /// </summary>
    public PolicyStatus[] policyStatus; //每个科技状态
    /// <summary>
    /// Same layout, read against policy tree 13.
    /// </summary>
    public PolicyStatus[] alienStudyStatus; //每个科技状态（异星科技）
    public int startDialogue;   //初始对话
    public int battleFallDialogue;
    public int leader;    //当前领主
    public int leaderTitle;   //当前领主称号
    /// <summary>
    /// Held within 0..999 by ModifyPrestige.
    /// </summary>
    public int prestige;    //声望
    public int gold;    //金钱
    public int supply;  //补给
    public int learningPoint;   //学习点数
    public int alienKnowledge;  //外星科技
    public int lifeGene;    //生命基因
    public int essence;     //生命精髓
    /// <summary>
    /// Capped at 999 by CheckInfluence.
    /// </summary>
    public int influence;   //帝国影响力
    public int mercenaryReputation;   //佣兵声望
    public int assassinReputation;  //刺客声望
    /// <summary>
    /// A value above 0 is a fixed appointment for the post; otherwise GetMarshal, GetCounsellor and
    /// GetTreasurer pick a commander on each call.
    /// </summary>
    public int marshal; //元帅
    public int counsellor;  //国师
    public int treasurer;   //财政官
    public bool alienUnlocked;  //异星研究解锁
    /// <summary>
    /// Compared against the counts of building 11 and building 12 to cap how many chips can be
    /// produced.
    /// </summary>
    public int skillChipProduced;   //生产芯片数量
    public int bioChipProduced; //生产合成体数量
    /// <summary>
    /// Fallback holder of the court posts; each effect method returns 0 whenever its post resolves
    /// to this id.
    /// </summary>
    public int officer;     //本国舰队指挥官
    /// <summary>
    /// Incremented by every SellSupplies and BuySupplies; the related limit comes from
    /// GetMaxTradingTimes.
    /// </summary>
    public int tradingTimeUsed;     //需要交易的枢纽个数
    public int garageLevel; //流浪者飞船库等级
    /// <summary>
    /// Set by ChangeCapital.
    /// </summary>
    public int capital;

    /// <summary>
    /// Raised by cost / 1000 on each Ark purchase and capped at 100.
    /// </summary>
    public int arkRelationship;
    /// <summary>
    /// Number of capital changes so far; each one raises GetChangeCapitalCost.
    /// </summary>
    public int changeCapitalTime;
    public int customPlanet;

    /// <summary>
    /// Unit type ids whose data type is 8, kept ordered by value and then by id by
    /// AddBuildableUnits.
    /// </summary>
    public List<int> buildableForts = new List<int>();
    /// <summary>
    /// All other buildable unit type ids, kept in the same order.
    /// </summary>
    public List<int> buildableUnits = new List<int>();

    /// <summary>
    /// Count per chip number minus one; in this class skill chips are 1 to 60 and bio chips 61 to
    /// 80.
    /// </summary>
    public int[] chips = new int[80];     //芯片数量

    ////外交相关////
    public int suzerain = -1;   //封建附庸：宗主
    public List<int> vassals = new List<int>();     //封建附庸：附庸
    /// <summary>
    /// Alliance, DeclareWar, BowDown and DiplomacyDie keep these lists two-sided by editing the
    /// other faction's list as well.
    /// </summary>
    public List<int> allies = new List<int>();  //联盟
    public List<int> enemies = new List<int>(); //敌人

    public List<int> planets = new List<int>(); //领地
    public List<Fleet> fleets = new List<Fleet>();  //舰队
    /// <summary>
    /// Keyed by faction id and held within 0..100 by ModifyRelation. Many diplomacy checks read it
    /// with the indexer, which throws when the key is missing.
    /// </summary>
    public Dictionary<int, int> relationTable = new Dictionary<int, int>();    //相互势力关系度
    public bool[] diplomacyOver = new bool[Informations.factionNum];    //已进行个外交
    /// <summary>
    /// Truce counter per faction id: MakePeace sets it to 6 and war sets it to 0. A value above 0
    /// makes CheckAskForWar and CheckProposalForWar return 6.
    /// </summary>
    public int[] peaceTime = new int[Informations.factionNum];

    public List<int> prisoners = new List<int>();   //囚犯

    /// <summary>
    /// Commander ids of up to three focus targets; 0 marks an empty slot.
    /// </summary>
    public int[] focusFleets = new int[3];  //被视为重点目标的指挥官

    /// <summary>
    /// Investment in progress; Invest sets it and GetInvestGold settles it.
    /// </summary>
    public Proposal currentProposal = new Proposal();   //当前投资
    /// <summary>
    /// Invest picks an entry from this list by index.
    /// </summary>
    public List<Proposal> proposals = new List<Proposal>(); //可投资提案

    public List<CapturedUnit> capturedUnits = new List<CapturedUnit>();

    public List<CapturedUnit> capturedUnitsTemp = new List<CapturedUnit>();

    /// <summary>
    /// A planetId above 0 marks an active mercenary contract; an assassination mission counts as
    /// active when its targetCo is above 0.
    /// </summary>
    public MercenaryMission currentMercenaryMission = new MercenaryMission();
    public List<MercenaryMission> mercenaryMissions = new List<MercenaryMission>();
    public AssassinMission currentAssassinMission = new AssassinMission();
    public List<AssassinMission> assassinMissions = new List<AssassinMission>();

    public int[] mercenaryBonus = new int[3];   //佣兵奖励：金钱、补给、经验
    public int[] assassinBonus = new int[3];    //刺客奖励：金钱、补给、影响力
    
    /// <summary>
    /// Maps a unit type id to a stored value out of 100, which GetLPneedForDecoding subtracts from
    /// 100.
    /// </summary>
    public Dictionary<int,int> decodingUnits = new Dictionary<int,int>(); //正在破译的舰船

    public bool[] revolutionActionsOver = new bool[80];   //专属事件是否已经完成
    public bool[] planetAgents = new bool[80];
    
    /// <summary>
    /// 获得可研究科技列表
    /// </summary>
    /// <param name="haveCost">研究是否计算消耗</param>
    /// <returns>可研究科技列表</returns>
    public List<int> GetAblePolicy(bool haveCost)
    {
        // Returns the policy numbers in tree policyId that can be started now. The roots 1 to 3
        // are offered until learned. A learned root unlocks the column-2 policies whose row lies
        // within one of its own row, and each learned policy after that unlocks the policy in the
        // next column on the same row. Any reached policy whose learned value is not 2 is offered,
        // so policies already in progress stay listed.
        List<int> ablePolicy = new List<int>();
        ablePolicy.Add(1);
        ablePolicy.Add(2);
        ablePolicy.Add(3);

        List<int> ablePremisePolicy = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            // Only a finished root (learned 2) is dropped from the offer and has its column-2
            // neighbours queued. Example: a root at row 3 queues the column-2 policies at rows 2,
            // 3 and 4.
            if (policyStatus[i].learned == 2)
            {
                int order = i + 1;
                ablePolicy.Remove(order);

                Policy policy = Informations.Instance.GetPolicy(policyId, order);
                // Numbering starts at 4 because 1 to 3 are the roots; policyStatus is indexed by
                // number minus one.
                for (int po = 4; po <= Informations.policyNum; po++)
                {
                    Policy p = Informations.Instance.GetPolicy(policyId, po);
                    if (p.pos.x == 2 && p.pos.y <= policy.pos.y + 1 && p.pos.y >= policy.pos.y - 1)
                    {
                        ablePremisePolicy.Add(p.id);
                    }
                }
            }
        }
        // Walks the tree one column per pass. Each queued policy is either expanded, when learned,
        // into its right-hand neighbour on the same row, or offered. The inner loop empties the
        // current queue, so a pass that finds nothing new leaves the count at zero and the loop
        // ends; otherwise the next column becomes the queue.
        while (ablePremisePolicy.Count > 0)
        {
            List<int> nextRemain = new List<int>();
            // Runs from the end because each step removes the entry it has just handled.
            for (int i = ablePremisePolicy.Count - 1; i >= 0; i--)
            {
                int order = ablePremisePolicy[i];
                Policy policy = Informations.Instance.GetPolicy(policyId, order);
                if (policyStatus[order - 1].learned == 2)
                {
                    for (int po = 4; po <= Informations.policyNum; po++)
                    {
                        Policy p = Informations.Instance.GetPolicy(policyId, po);
                        if (policy.pos.x + 1 == p.pos.x && policy.pos.y == p.pos.y)
                        {
                            nextRemain.Add(p.id);
                        }
                    }
                }
                else
                {
                    ablePolicy.Add(order);
                }
                ablePremisePolicy.Remove(order);
            }
            if (nextRemain.Count > 0)
            {
                ablePremisePolicy = nextRemain;
            }
        }

        // With haveCost set, drops the policies the faction cannot pay for. The balance checked
        // follows the policy's costType (0 learningPoint, 1 alienKnowledge, 2 lifeGene), and the
        // price comes from GetPolicyCost. Any other costType is kept without a check. Removal runs
        // backwards so RemoveAt does not shift entries not yet visited.
        if (haveCost)
        {
            if (ablePolicy.Count > 0)
            {
                for (int i = ablePolicy.Count - 1; i >= 0; i--)
                {
                    Policy p = Informations.Instance.GetPolicy(policyId, ablePolicy[i]);
                    if (p.costType == 0)
                    {
                        if (learningPoint < GetPolicyCost(ablePolicy[i]))
                        {
                            ablePolicy.RemoveAt(i);
                        }
                    }
                    else if (p.costType == 1)
                    {
                        if (alienKnowledge < GetPolicyCost(ablePolicy[i]))
                        {
                            ablePolicy.RemoveAt(i);
                        }
                    }
                    else if (p.costType == 2)
                    {
                        if (lifeGene < GetPolicyCost(ablePolicy[i]))
                        {
                            ablePolicy.RemoveAt(i);
                        }
                    }
                }
            }
        }

        return ablePolicy;
    }
    public List<int> GetAbleAlienTech(bool haveCost)
    {
        // Same tree walk as GetAblePolicy, applied to policy tree 13 with alienStudyStatus; the
        // list stays empty when factionStatus is 2 or alienUnlocked is false.
        List<int> ablePolicy = new List<int>();
        if (factionStatus != 2 && alienUnlocked)
        {
            ablePolicy.Add(1);
            ablePolicy.Add(2);
            ablePolicy.Add(3);

            List<int> ablePremisePolicy = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                if (alienStudyStatus[i].learned == 2)
                {
                    int order = i + 1;
                    ablePolicy.Remove(order);

                    Policy policy = Informations.Instance.GetPolicy(13, order);
                    for (int po = 4; po <= Informations.policyNum; po++)
                    {
                        Policy p = Informations.Instance.GetPolicy(13, po);
                        if (p.pos.x == 2 && p.pos.y <= policy.pos.y + 1 && p.pos.y >= policy.pos.y - 1)
                        {
                            ablePremisePolicy.Add(p.id);
                        }
                    }
                }
            }
            while (ablePremisePolicy.Count > 0)
            {
                List<int> nextRemain = new List<int>();
                for (int i = ablePremisePolicy.Count - 1; i >= 0; i--)
                {
                    int order = ablePremisePolicy[i];
                    Policy policy = Informations.Instance.GetPolicy(13, order);
                    if (alienStudyStatus[order - 1].learned == 2)
                    {
                        for (int po = 4; po <= Informations.policyNum; po++)
                        {
                            Policy p = Informations.Instance.GetPolicy(13, po);
                            if (policy.pos.x + 1 == p.pos.x && policy.pos.y == p.pos.y)
                            {
                                nextRemain.Add(p.id);
                            }
                        }
                    }
                    else
                    {
                        ablePolicy.Add(order);
                    }
                    ablePremisePolicy.Remove(order);
                }
                if (nextRemain.Count > 0)
                {
                    ablePremisePolicy = nextRemain;
                }
            }
        }

        // Every entry is priced with GetBioTechCost and compared against alienKnowledge, whatever
        // its costType.
        if (haveCost)
        {
            if (ablePolicy.Count > 0)
            {
                for (int i = ablePolicy.Count - 1; i >= 0; i--)
                {
                    Policy p = Informations.Instance.GetPolicy(13, ablePolicy[i]);
                    if (alienKnowledge < GetBioTechCost(ablePolicy[i]))
                    {
                        ablePolicy.RemoveAt(i);
                    }
                }
            }
        }

        return ablePolicy;
    }
    #region 判定阵营间关系
    /// <summary>
    /// True when target is an ally, a vassal or this faction's suzerain, or when the suzerain in
    /// turn counts target as a friend, which recurses up the vassal chain. It is also true when
    /// target is a vassal of any ally. The suzerain comparison never matches a target of 0.
    /// </summary>
    public bool CheckFriend(int target)
    {
        bool check = false;
        if (allies.Contains(target) || vassals.Contains(target) || (target > 0 && suzerain == target))
        {
            check = true;
        }
        if (suzerain > 0 && Informations.Instance.GetFaction(suzerain).CheckFriend(target))
        {
            check = true;
        }
        if (allies.Count > 0)
        {
            for (int i = allies.Count - 1; i >= 0; i--)
            {
                if (Informations.Instance.GetFaction(allies[i]).vassals.Contains(target))
                {
                    check = true;
                }
            }
        }
        return check;
    }

    /// <summary>
    /// 敌人列表
    /// </summary>
    /// <value>敌对阵营列表</value>
    public List<int> Enemies
    {
        // Builds a new list on every read. A vassal ignores its own enemies list and takes its
        // suzerain's computed Enemies, so the result follows the chain up to the top suzerain. An
        // independent faction lists each declared enemy followed by that enemy's vassals, then
        // applies the imperial-foe rule.
        get
        {
            List<int> enemyList = new List<int>();
            if(suzerain > 0)
            {
                Faction su = Informations.Instance.GetFaction(suzerain);
                for (int i = su.Enemies.Count-1; i >= 0; i--)
                {
                    enemyList.Add(su.Enemies[i]);
                }
            }
            else
            {
                for (int i = 0; i < enemies.Count; i++)
                {
                    enemyList.Add(enemies[i]);
                    if(Informations.Instance.GetFaction(enemies[i]).vassals.Count > 0)
                    {
                        for (int j = Informations.Instance.GetFaction(enemies[i]).vassals.Count-1; j >= 0; j--)
                        {
                            enemyList.Add(Informations.Instance.GetFaction(enemies[i]).vassals[j]);
                        }
                    }
                }
                // If this faction is Controller.imperialFoe, every other factionSide 1,
                // factionStatus 1 faction that has no suzerain becomes an enemy too. Otherwise a
                // factionSide 1, factionStatus 1 faction counts the imperial foe and the foe's
                // vassals as enemies; an imperialFoe of 0 or less means there is no foe.
                if (Controller.imperialFoe == id)
                {
                    for (int i = 1; i < Informations.factionNum; i++)
                    {
                        int order = i;
                        Faction c = Informations.Instance.GetFaction(order);
                        if (order != id && c.factionSide == 1 && c.factionStatus == 1)
                        {
                            if (!enemyList.Contains(order) && c.suzerain <= 0)
                            {
                                enemyList.Add(order);
                            }
                        }
                    }
                }
                else if (factionSide == 1 && factionStatus == 1 && Controller.imperialFoe > 0 && !enemyList.Contains(Controller.imperialFoe))
                {
                    enemyList.Add(Controller.imperialFoe);
                    Faction imperialFoe = Informations.Instance.GetFaction(Controller.imperialFoe);
                    if (imperialFoe.vassals.Count > 0)
                    {
                        for (int i = imperialFoe.vassals.Count - 1; i >= 0; i--)
                        {
                            int targetId = imperialFoe.vassals[i];
                            if(!enemyList.Contains(targetId))
                            {
                                enemyList.Add(targetId);
                            }
                        }
                    }
                }
            }
            return enemyList;
        }
    }
    
    public void CheckImperialFoe()
    {
        // For a factionSide 1, factionStatus 1 faction other than the foe, sets the relation to
        // zero in both tables and removes any suzerain or alliance link with the foe. Writing
        // through the Dictionary indexer adds the key if it was missing.
        if (factionSide == 1 && factionStatus == 1 && Controller.imperialFoe > 0 && id != Controller.imperialFoe)
        {
            Faction imperialFoe = Informations.Instance.GetFaction(Controller.imperialFoe);
            relationTable[Controller.imperialFoe] = 0;
            imperialFoe.relationTable[id] = 0;
            if (suzerain == Controller.imperialFoe)
            {
                imperialFoe.vassals.Remove(id);
                suzerain = -1;
            }
            if (allies.Contains(Controller.imperialFoe))
            {
                imperialFoe.allies.Remove(id);
                allies.Remove(Controller.imperialFoe);
            }
            if (vassals.Contains(Controller.imperialFoe))
            {
                imperialFoe.suzerain = -1;
                imperialFoe.vassals.Remove(id);
                vassals.Remove(Controller.imperialFoe);
            }
        }
    }
    /// <summary>
    /// 可以开战的阵营列表
    /// </summary>
    public List<int> AttackAbleFactions
    {
        // Ids this faction may attack, rebuilt on each read. Status 0, 3 or above 5 may attack
        // every faction from 1 up except itself, those with status -1 and those with status 4.
        // Status 2 may attack every faction from 0 up except itself and status -1. Statuses 1, 4
        // and 5 get their Enemies, then id 0, then each faction whose status is neither 1 nor 4.
        get
        {
            List<int> list = new List<int>();
            if (factionStatus == 0 || factionStatus == 3 || factionStatus > 5)
            {
                for (int i = 1; i < Informations.factionNum; i++)
                {
                    Faction f = Informations.Instance.GetFaction(i);
                    if (f.id != id && f.factionStatus != -1)
                    {
                        if (f.factionStatus != 4)
                        {
                            list.Add(f.id);
                        }
                    }
                }
            }
            else if (factionStatus == 2)
            {
                for (int i = 0; i < Informations.factionNum; i++)
                {
                    Faction f = Informations.Instance.GetFaction(i);
                    if (f.id != id && f.factionStatus != -1)
                    {
                        list.Add(f.id);
                    }
                }
            }
            else
            {
                //先添加外交敌人
                foreach (int e in Enemies)
                {
                    list.Add(e);
                }
                // In this branch id 0 is always attackable; the loop below starts at 1, so 0 is
                // added here.
                list.Add(0);
                
                for (int i = 1; i < Informations.factionNum; i++)
                {
                    Faction f = Informations.Instance.GetFaction(i);
                    if (f.id != id && !list.Contains(f.id) && f.factionStatus != 1 && f.factionStatus != 4)
                    {
                        list.Add(f.id);
                    }
                    // Faction 10 may also attack status 4 factions, which the previous test leaves
                    // out.
                    if(id == 10 && !list.Contains(f.id) && f.factionStatus == 4)
                    {
                        list.Add(f.id);
                    }
                    // An active assassination or mercenary mission in either direction (see
                    // HasTaskTo) also opens a faction to attack, even one with status 1 or 4.
                    if (HasTaskTo(f.id) || f.HasTaskTo(id))
                    {
                        if (!list.Contains(f.id))
                        {
                            list.Add(f.id);
                        }
                    }
                }
            }
            return list;
        }
    }
    #endregion
    #region 阵营属性相关

    /// <summary>
    /// Returns the owned planet with the highest Value, and ties keep the earlier planet in the
    /// list. Returns 0 when there are no planets or no Value above zero.
    /// </summary>
    public int GetGreatestPlanet()
    {
        int destroyPlanetId = 0;
        int maxValue = 0;
        for (int i = 0; i < planets.Count; i++)
        {
            Planet p = Informations.Instance.GetPlanet(planets[i]);
            if (maxValue < p.Value)
            {
                maxValue = p.Value;
                destroyPlanetId = planets[i];
            }
        }
        return destroyPlanetId;
    }
    
    /// <summary>
    /// 调整首都的花费
    /// </summary>
    /// <returns>花费</returns>
    public int GetChangeCapitalCost()
    {
        // Grows linearly with each change: after two changes the cost is ChangeCapitalCostBase + 2
        // × ChangeCapitalCostAdd.
        return Informations.ChangeCapitalCostBase + changeCapitalTime * Informations.ChangeCapitalCostAdd;
    }
    /// <summary>
    /// 调整首都
    /// </summary>
    /// <param name="newOne">新首都id</param>
    public void ChangeCapital(int newOne)
    {
        // Does nothing if gold falls short. Otherwise it pays the cost, records it in the shared
        // manageGold statistic and raises changeCapitalTime, so the next change costs more.
        int cost = GetChangeCapitalCost();
        if(gold >= cost)
        {
            gold -= cost;
            Informations.Instance.manageGold -= cost;
            capital = newOne;
            changeCapitalTime++;
        }
    }
    /// <summary>
    /// 国师
    /// </summary>
    /// <value>国师编号</value>
    public int GetCounsellor()
    {
        // With one fleet or none, the officer fills every post, or the leader does when officer is
        // 0. An appointed counsellor above 0 is returned next. Otherwise the scan picks the
        // surviving commander with the highest Intellect above 1 who is not the leader and not the
        // marshal or treasurer field. The fields are read instead of GetMarshal and GetTreasurer
        // because those methods call back into this one.
        if (fleets.Count <= 1)
        {
            if (officer == 0)
            {
                return leader;
            }
            else
            {
                return officer;
            }
        }
        if (counsellor > 0)
        {
            return counsellor;
        }
        int result = officer;
        int num = 1;
        // Fleets are scanned from last to first, and only a strictly higher Intellect replaces the
        // current pick, so on a tie the later fleet wins. If nobody qualifies, the result stays
        // officer; when officer is 0, the first fleet's commander is returned.
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            int cId = fleets[i].commander;
            if (fleets[i].lost == 0 && cId != leader && cId != marshal && cId != treasurer && Informations.Instance.GetCommander(cId).Intellect > num)
            {
                result = cId;
                num = Informations.Instance.GetCommander(cId).Intellect;
            }
        }
        if(result == 0)
        {
            return fleets[0].commander;
        }
        return result;
    }
    /// <summary>
    /// Same choice as GetCounsellor, except that commander exclude can neither keep an appointed
    /// post nor be picked.
    /// </summary>
    public int GetCounsellor(int exclude)
    {
        if (fleets.Count <= 1)
        {
            if (officer == 0)
            {
                return leader;
            }
            else
            {
                return officer;
            }
        }
        if (counsellor > 0 && counsellor != exclude)
        {
            return counsellor;
        }
        int result = officer;
        int num = 1;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            int cId = fleets[i].commander;
            if (fleets[i].lost == 0 && cId != leader && cId != marshal && cId != treasurer && cId != exclude && Informations.Instance.GetCommander(cId).Intellect > num)
            {
                result = cId;
                num = Informations.Instance.GetCommander(cId).Intellect;
            }
        }
        if (result == 0)
        {
            return fleets[0].commander;
        }
        return result;
    }
    /// <summary>
    /// 元帅
    /// </summary>
    /// <value>元帅编号</value>
    public int GetMarshal()
    {
        // Picks the surviving commander with the highest Military who is not the leader, the
        // treasurer field or the counsellor. The counsellor is resolved first through
        // GetCounsellor. If nobody qualifies and officer is 0, the counsellor also serves as
        // marshal.
        if (fleets.Count <= 1)
        {
            if (officer == 0)
            {
                return leader;
            }
            else
            {
                return officer;
            }
        }
        if (marshal > 0)
        {
            return marshal;
        }
        int cou = GetCounsellor();
        int result = officer;
        int num = 1;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            int cId = fleets[i].commander;
            if (fleets[i].lost == 0 && cId != leader && cId != cou && cId != treasurer && Informations.Instance.GetCommander(cId).Military > num)
            {
                result = cId;
                num = Informations.Instance.GetCommander(cId).Military;
            }
        }
        if (result == 0)
        {
            return cou;
        }
        return result;
    }
    /// <summary>
    /// Exclude-aware form of GetMarshal; the counsellor it avoids comes from
    /// GetCounsellor(exclude), so both posts skip the same commander.
    /// </summary>
    public int GetMarshal(int exclude)
    {
        if (fleets.Count <= 1)
        {
            if (officer == 0)
            {
                return leader;
            }
            else
            {
                return officer;
            }
        }
        if (marshal > 0 && marshal != exclude)
        {
            return marshal;
        }
        int cou = GetCounsellor(exclude);
        int result = officer;
        int num = 1;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            int cId = fleets[i].commander;
            if (fleets[i].lost == 0 && cId != leader && cId != cou && cId != treasurer && cId != exclude && Informations.Instance.GetCommander(cId).Military > num)
            {
                result = cId;
                num = Informations.Instance.GetCommander(cId).Military;
            }
        }
        if (result == 0)
        {
            return cou;
        }
        return result;
    }
    /// <summary>
    /// 财政官
    /// </summary>
    /// <value>财政官编号</value>
    public int GetTreasurer()
    {
        // Resolved last. It calls GetCounsellor and GetMarshal, skips both of them and the leader,
        // and looks for the highest Admin above 1. When the result ends at 0, it falls back to the
        // counsellor, not the marshal.
        if (fleets.Count <= 1)
        {
            if (officer == 0)
            {
                return leader;
            }
            else
            {
                return officer;
            }
        }
        if (treasurer > 0)
        {
            return treasurer;
        }
        int cou = GetCounsellor();
        int mar = GetMarshal();
        int result = officer;
        int num = 1;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            int cId = fleets[i].commander;
            if (fleets[i].lost == 0 && cId != leader && cId != cou && cId != mar && Informations.Instance.GetCommander(cId).Admin > num)
            {
                result = cId;
                num = Informations.Instance.GetCommander(cId).Admin;
            }
        }
        if (result == 0)
        {
            return cou;
        }
        return result;
    }
    /// <summary>
    /// Same as GetTreasurer, with exclude passed through both helper calls and the scan.
    /// </summary>
    public int GetTreasurer(int exclude)
    {
        if (fleets.Count <= 1)
        {
            if (officer == 0)
            {
                return leader;
            }
            else
            {
                return officer;
            }
        }
        if (treasurer > 0 && treasurer != exclude)
        {
            return treasurer;
        }
        int cou = GetCounsellor(exclude);
        int mar = GetMarshal(exclude);
        int result = officer;
        int num = 1;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            int cId = fleets[i].commander;
            if (fleets[i].lost == 0 && cId != leader && cId != cou && cId != mar && cId != exclude && Informations.Instance.GetCommander(cId).Admin > num)
            {
                result = cId;
                num = Informations.Instance.GetCommander(cId).Admin;
            }
        }
        if (result == 0)
        {
            return cou;
        }
        return result;
    }
    /// <summary>
    /// 元帅效果
    /// </summary>
    /// <value>元帅效果</value>
    public int GetMarshalEffect()
    {
        // Bonus from the post is (Military − 10) / 5 with integer division: Military 37 gives 5,
        // 12 gives 0 and 4 gives −1. The bonus is 0 for factionStatus 2, when the post resolves to
        // the officer, and when the holder's own fleet has lost above 0.
        if (factionStatus == 2)
        {
            return 0;
        }
        int mar = GetMarshal();
        if (mar == officer)
        {
            return 0;
        }
        bool normal = true;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            if (fleets[i].commander == mar && fleets[i].lost > 0)
            {
                normal = false;
                break;
            }
        }
        if (normal)
        {
            return (Informations.Instance.GetCommander(mar).Military - 10) / 5;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// 国师效果
    /// </summary>
    /// <value>国师效果</value>
    public int GetCounsellorEffect()
    {
        // Same rule on Intellect. GetPolicyCost and GetBioTechCost use the result as a percentage
        // discount, so Intellect 35 cuts research cost by 5 percent.
        if (factionStatus == 2)
        {
            return 0;
        }
        int cou = GetCounsellor();
        if (cou == officer)
        {
            return 0;
        }
        bool normal = true;
        
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            if (fleets[i].commander == cou && fleets[i].lost > 0)
            {
                normal = false;
                break;
            }
        }
        if (normal)
        {
            return (Informations.Instance.GetCommander(cou).Intellect - 10) / 5;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// 财政官效果
    /// </summary>
    /// <value>财政官效果</value>
    public int GetTreasurerEffect()
    {
        // Same rule on Admin for the treasurer post.
        if (factionStatus == 2)
        {
            return 0;
        }
        int tre = GetTreasurer();
        if (tre == officer)
        {
            return 0;
        }
        bool normal = true;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            if (fleets[i].commander == tre && fleets[i].lost > 0)
            {
                normal = false;
                break;
            }
        }
        if (normal)
        {
            return (Informations.Instance.GetCommander(tre).Admin - 10) / 5;
        }
        else
        {
            return 0;
        }
    }
    
    /// <summary>
    /// 获取科技需要的研究时间
    /// </summary>
    /// <param name="order">科技编号</param>
    /// <returns>月份数</returns>
    public int GetPolicyNeedMonth(int order)
    {
        // Base needTime minus one month for each active policy with effectType 14; policies from
        // the alien tree count as well.
        int number = Informations.Instance.GetPolicy(policyId, order).needTime;
        List<Policy> policys = GetAvailablePolicys();
        if (policys.Count > 0)
        {
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 14)
                {
                    number--;
                }
            }
        }
        return number;
    }
    /// <summary>
    /// 获取学习政策需要的学分
    /// </summary>
    /// <param name="order">政策编号</param>
    /// <returns>学分数量</returns>
    public int GetPolicyCost(int order)
    {
        // Starts from the policy's base cost and a rate of 1. The rate loses parameter1 percent
        // per active effectType 12 policy, 10 percent per fleet commander with talent 53, and the
        // counsellor effect in percent. The product is truncated and then halved for every faction
        // other than the player. Example: cost 300, one policy with parameter1 20, one such
        // commander and a counsellor effect of 0 give rate 0.7, so the cost is 210, or 105 for an
        // AI faction.
        int cost = Informations.Instance.GetPolicy(policyId, order).cost;
        double rate = 1;
        List<Policy> policys = GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //技术政策减少研究科技花费
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 12)
                {
                    rate -= 0.01 * policys[i].parameter1;
                }
            }
        }
        if (fleets.Count > 0)
        {
            for (int i = 0; i < fleets.Count; i++)
            {
                if (Informations.Instance.GetCommander(fleets[i].commander).talent == 53)
                {
                    rate -= 0.1;
                }
            }
        }
        if (factionStatus != 2)
        {
            rate -= GetCounsellorEffect() * 0.01;
        }
        cost = (int)(cost * rate);
        if (id != Controller.playFaction)
        {
            cost /= 2;
        }
        return cost;
    }
    /// <summary>
    /// 获取异种科技需要的研究时间
    /// </summary>
    /// <param name="order">科技编号</param>
    /// <returns>月份数</returns>
    public int GetBioTechNeedMonth(int order)
    {
        // Mirror of GetPolicyNeedMonth for tree 13, counting effectType 15 policies instead.
        int number = Informations.Instance.GetPolicy(13, order).needTime;
        List<Policy> policys = GetAvailablePolicys();
        if (policys.Count > 0)
        {
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 15)
                {
                    number--;
                }
            }
        }
        return number;
    }
    /// <summary>
    /// 获取研究异种科技需要的知识
    /// </summary>
    /// <param name="order">异种科技编号</param>
    /// <returns>知识数量</returns>
    public int GetBioTechCost(int order)
    {
        // Same formula as GetPolicyCost on tree 13: parameter1 percent off per effectType 13
        // policy and the counsellor discount, but no commander talent discount. AI factions still
        // pay half.
        int cost = Informations.Instance.GetPolicy(13, order).cost;
        double rate = 1;
        List<Policy> policys = GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //解析政策减少生化科技花费
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 13)
                {
                    rate -= 0.01 * policys[i].parameter1;
                }
            }
        }
        if (factionStatus != 2)
        {
            rate -= GetCounsellorEffect() * 0.01;
        }
        cost = (int)(cost * rate);
        if(id != Controller.playFaction)
        {
            cost /= 2;
        }
        return cost;
    }
    /// <summary>
    /// 开始学习科技
    /// </summary>
    /// <param name="bioTech">是否是生化科技</param>
    /// <param name="order">科技编号</param>
    public void StartPolicy(bool bioTech, int order)
    {
        // Charges the current cost, marks the entry as in progress (learned 1) and stores its
        // month count. The balance is not checked here, so callers filter with GetAblePolicy(true)
        // or GetAbleAlienTech(true) first. A policy outside the alien tree is paid in lifeGene
        // when factionStatus is 2 and in learningPoint otherwise.
        if (bioTech)
        {
            int cost = GetBioTechCost(order);
            this.alienKnowledge -= cost;
            alienStudyStatus[order - 1].learned = 1;
            alienStudyStatus[order - 1].learningTime = GetBioTechNeedMonth(order);
        }
        else
        {
            //反抗势力
            if (factionStatus == 2)
            {
                int cost = GetPolicyCost(order);
                this.lifeGene -= cost;
                policyStatus[order - 1].learned = 1;
                policyStatus[order - 1].learningTime = GetPolicyNeedMonth(order);
                // Only the player's spending is recorded in the policyGenen statistic.
                if (id == Controller.playFaction)
                {
                    Informations.Instance.policyGenen -= cost;
                }
            }
            //正常势力
            else
            {
                int cost = GetPolicyCost(order);
                this.learningPoint -= cost;
                policyStatus[order - 1].learned = 1;
                policyStatus[order - 1].learningTime = GetPolicyNeedMonth(order);
            }
        }
    }
    /// <summary>
    /// 全体舰队战力总和
    /// </summary>
    /// <returns></returns>
    public int TotalPower()
    {
        // Sums the TotalPower of fleets whose lost is 0.
        int num = 0;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            if (fleets[i].lost == 0)
            {
                num += fleets[i].TotalPower;
            }
        }
        return num;
    }
    /// <summary>
    /// 参与联盟战力
    /// </summary>
    /// <returns>联盟中能参与作战的总战力</returns>
    public int TotalAlliancePower()
    {
        // Adds each vassal's own TotalPower only, so power counts one level down the vassal tree
        // and allies are not included.
        int num = TotalPower();
        if (vassals.Count > 0)
        {
            foreach (int i in vassals)
            {
                num += Informations.Instance.GetFaction(i).TotalPower();
            }
        }
        return num;
    }

    /// <summary>
    /// 总资源
    /// </summary>
    /// <returns>金钱和补给之和</returns>
    public int TotalResource()
    {
        return gold + supply;
    }
    /// <summary>
    /// 初始化和其他势力的关系
    /// </summary>
    /// <param name="facionId">势力id</param>
    /// <returns>关系值</returns>
    public int InitRelation(int facionId)
    {
        // The starting relation is 80 minus the personality difference between the two leaders; a
        // difference of 25 gives 55. The value is not clamped here.
        Commander me = Informations.Instance.GetCommander(leader);
        return 80 - me.PersonalityDValue(Informations.Instance.GetFaction(facionId).leader);
    }
    /// <summary>
    /// 调整和某势力的关系
    /// </summary>
    /// <param name="factionId">势力ID</param>
    /// <param name="value">关系值</param>
    public void ModifyRelation(int factionId, int value)
    {
        // Applies the same change in both directions, clamped to 0..100, so 95 + 10 gives 100.
        // Nothing happens when this faction has no entry for factionId. The other side changes
        // only if its table has an entry for this id.
        if (relationTable.ContainsKey(factionId))
        {
            relationTable[factionId] = Mathf.Clamp(relationTable[factionId] + value, 0, 100);
            Faction f = Informations.Instance.GetFaction(factionId);
            if (f.relationTable.ContainsKey(id))
            {
                f.relationTable[id] = Mathf.Clamp(f.relationTable[id] + value, 0, 100);
            }
        }
    }
    /// <summary>
    /// 调整声望
    /// </summary>
    /// <param name="value">声望</param>
    public void ModifyPrestige(int value)
    {
        // Clamped to 0..999; GetBattlePrestige keeps its amounts inside the same range.
        prestige = Mathf.Clamp(prestige + value, 0, 999);
    }
    /// <summary>
    /// 获得愿意提供的金钱数额
    /// </summary>
    /// <returns>金钱数量</returns>
    public int GetOfferGold()
    {
        // Offers a tenth of the gold (gold × 0.001 × 100), clamped to 500..5000, or nothing below
        // 1000 gold. For example, 1000 gold offers 500, 30000 offers 3000 and 80000 offers 5000.
        int value = 0;
        if (gold >= 1000)
        {
            value = (int)(gold * 0.001 * 100);
            value = Mathf.Clamp(value, 500, 5000);
        }
        return value;
    }
    /// <summary>
    /// 获得愿意提供的补给数值
    /// </summary>
    /// <returns>补给数量</returns>
    public int GetOfferSupply()
    {
        // Same rule applied to supply.
        int value = 0;
        if (supply >= 1000)
        {
            value = (int)(supply * 0.001 * 100);
            value = Mathf.Clamp(value, 500, 5000);
        }
        return value;
    }
    /// <summary>
    /// 提供金钱修改外交关系
    /// </summary>
    /// <param name="factionId">势力id</param>
    /// <returns>关系值上升值</returns>
    public int OfferGoldModifyRelation(int factionId)
    {
        // Moves GetOfferGold to the target and turns the amount into a relation gain.
        // diplomacyGold is kept from the player's side: it falls when the player pays and rises
        // when the player receives.
        int value = GetOfferGold();
        gold -= value;
        Informations info = Informations.Instance;
        info.GetFaction(factionId).gold += value;
        if (id == Controller.playFaction)
        {
            info.diplomacyGold -= value;
        }
        if (factionId == Controller.playFaction)
        {
            info.diplomacyGold += value;
        }
        // The base gain is 5, plus 1 for each further 500 offered, capped at 15. An offer of 500
        // gives 5, 3000 gives 10 and 5000 gives 14. An offer of 0 gives (−500)/500 = −1, so the
        // level is 4.
        int level = 5 + (value - 500) / 500;
        if(level > 15)
        {
            level = 15;
        }
        // Each effectType 3 policy and each fleet commander with talent 101 adds one whole
        // multiple, so one of each triples the gain. The truncated level goes through
        // ModifyRelation and is returned.
        double rate = 1;
        List<Policy> policys = GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //外交政策增加外交谈判成功愿意
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 3)
                {
                    rate += 1;
                }
            }
        }
        if (fleets.Count > 0)
        {
            for (int i = 0; i < fleets.Count; i++)
            {
                if (info.GetCommander(fleets[i].commander).talent == 101)
                {
                    rate += 1;
                }
            }
        }
        level = (int)(level * rate);
        ModifyRelation(factionId, level);
        return level;
    }
    /// <summary>
    /// 提供补给修改外交关系
    /// </summary>
    /// <param name="factionId">势力id</param>
    /// <returns>关系值上升值</returns>
    public int OfferSupplyModifyRelation(int factionId)
    {
        // Supply version of OfferGoldModifyRelation, with the same gain formula and the
        // diplomacySupply statistic.
        int value = GetOfferSupply();
        supply -= value;
        Informations info = Informations.Instance;
        info.GetFaction(factionId).supply += value;
        if (id == Controller.playFaction)
        {
            info.diplomacySupply -= value;
        }
        if (factionId == Controller.playFaction)
        {
            info.diplomacySupply += value;
        }
        int level = 5 + (value - 500) / 500;
        if (level > 15)
        {
            level = 15;
        }
        double rate = 1;
        List<Policy> policys = GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //外交政策增加外交谈判成功愿意
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 3)
                {
                    rate += 1;
                }
            }
        }
        if (fleets.Count > 0)
        {
            for (int i = 0; i < fleets.Count; i++)
            {
                if (info.GetCommander(fleets[i].commander).talent == 101)
                {
                    rate += 1;
                }
            }
        }
        level = (int)(level * rate);
        ModifyRelation(factionId, level);
        return level;
    }
    /// <summary>
    /// 获得向其他势力索要金钱的结果
    /// </summary>
    /// <param name="factionId">势力id</param>
    /// <returns>1：成功；2：金钱不足；3：拒绝</returns>
    public int CheckAskGold(int factionId)
    {
        // The score is prestige × 0.1 + relation + 20 for each effectType 2 policy the target
        // holds. The target needs at least 2000 gold, otherwise the result is 2. The score must
        // then reach 120 for an ally, 100 for the suzerain, 80 for a vassal or 150 for anyone
        // else, otherwise the result is 3. Example: prestige 300, relation 70 and one such policy
        // score 120, which is enough from an ally but not from a neutral faction.
        int result = 0;
        Faction target = Informations.Instance.GetFaction(factionId);
        int realtion = 0;
        List<Policy> policys = target.GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //援外政策增加外交谈判成功愿意
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 2)
                {
                    realtion += 20;
                }
            }
        }
        if (target.gold >= 2000)
        {
            if (allies.Contains(factionId) && prestige * 0.1 + relationTable[factionId] + realtion >= 120)
            {
                result = 1;
            }
            else if (suzerain == factionId && prestige * 0.1 + relationTable[factionId] + realtion >= 100)
            {
                result = 1;
            }
            else if (vassals.Contains(factionId) && prestige * 0.1 + relationTable[factionId] + realtion >= 80)
            {
                result = 1;
            }
            else if (prestige * 0.1 + relationTable[factionId] + realtion >= 150)
            {
                result = 1;
            }
            else
            {
                result = 3;
            }
        }
        else
        {
            result = 2;
        }
        return result;
    }
    /// <summary>
    /// 向其他势力索要金钱并修改外交关系
    /// </summary>
    /// <param name="factionId">势力id</param>
    /// <returns>金钱数额</returns>
    public int AskGoldModifyRelation(int factionId)
    {
        // Takes the target's GetOfferGold amount without running CheckAskGold again, logs it in
        // diplomacyGold from the player's side and costs 10 relation in both directions.
        int value = Informations.Instance.GetFaction(factionId).GetOfferGold();
        gold += value;
        Informations.Instance.GetFaction(factionId).gold -= value;
        Informations info = Informations.Instance;
        if (id == Controller.playFaction)
        {
            info.diplomacyGold += value;
        }
        if (factionId == Controller.playFaction)
        {
            info.diplomacyGold -= value;
        }
        ModifyRelation(factionId, -10);
        return value;
    }
    /// <summary>
    /// 获得向其他势力索要补给的结果
    /// </summary>
    /// <param name="factionId">势力id</param>
    /// <returns>1：成功；2：补给不足；3：拒绝</returns>
    public int CheckAskSupply(int factionId)
    {
        // Same scoring and thresholds as CheckAskGold, but the target needs at least 3000 supply.
        int result = 0;
        Faction target = Informations.Instance.GetFaction(factionId);
        int realtion = 0;
        List<Policy> policys = target.GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //援外政策增加外交谈判成功愿意
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 2)
                {
                    realtion += 20;
                }
            }
        }
        if (target.supply >= 3000)
        {
            if (allies.Contains(factionId) && prestige * 0.1 + relationTable[factionId] + realtion >= 120)
            {
                result = 1;
            }
            else if (suzerain == factionId && prestige * 0.1 + relationTable[factionId] + realtion >= 100)
            {
                result = 1;
            }
            else if (vassals.Contains(factionId) && prestige * 0.1 + relationTable[factionId] + realtion >= 80)
            {
                result = 1;
            }
            else if (prestige * 0.1 + relationTable[factionId] + realtion >= 150)
            {
                result = 1;
            }
            else
            {
                result = 3;
            }
        }
        else
        {
            result = 2;
        }
        return result;
    }
    public int AskSupplModifyRelation(int factionId)
    {
        // Supply version of AskGoldModifyRelation.
        int value = Informations.Instance.GetFaction(factionId).GetOfferSupply();
        supply += value;
        Informations.Instance.GetFaction(factionId).supply -= value;
        Informations info = Informations.Instance;
        if (id == Controller.playFaction)
        {
            info.diplomacySupply += value;
        }
        if (factionId == Controller.playFaction)
        {
            info.diplomacySupply -= value;
        }
        ModifyRelation(factionId, -10);
        return value;
    }
    /// <summary>
    /// 负隅顽抗后续事件
    /// </summary>
    public bool CheckIndependence()
    {
        // True only for a vassal whose suzerain has both strictly less TotalPower and strictly
        // less prestige.
        bool auto = false;
        if (suzerain > 0)
        {
            Faction su = Informations.Instance.GetFaction(suzerain);
            if (su.TotalPower() < TotalPower() && su.prestige < prestige)
            {
                auto = true;
            }
        }
        return auto;
    }
    public void IndependencePeace()
    {
        // Leaving peacefully costs 20 relation and 50 prestige. suzerain is reset last because the
        // removal and ModifyRelation still need its id.
        if (suzerain > 0)
        {
            Faction su = Informations.Instance.GetFaction(suzerain);
            //需要移除附庸关系
            su.vassals.Remove(id);
            ModifyRelation(suzerain, -20);
            ModifyPrestige(-50);
            suzerain = -1;
        }
    }
    public void IndependenceWar()
    {
        // Costs 50 relation and 100 prestige. Afterwards both sides list each other as enemies,
        // and both peaceTime entries are zeroed so no truce remains.
        if (suzerain > 0)
        {
            Faction su = Informations.Instance.GetFaction(suzerain);
            //需要移除附庸关系
            su.vassals.Remove(id);
            ModifyRelation(suzerain, -50);
            ModifyPrestige(-100);
            //敌对啊
            su.enemies.Add(id);
            enemies.Add(suzerain);
            su.peaceTime[id] = 0;
            peaceTime[suzerain] = 0;
            suzerain = -1;
        }
    }
    /// <summary>
    /// 向某势力提议兼并
    /// </summary>
    /// <param name="factionId">势力ID</param>
    /// <returns>1：成功 2：实力不足 3：声望不足</returns>
    public int CheckAnnex(int factionId)
    {
        // The target's effectType 4 policies and this faction's talent 8 commanders add 20 each to
        // the score. The result is 2 when this faction's alliance power is below 50000, or when 4
        // × (target planets × 3000 + target TotalPower) exceeds this faction's planets × 3000 +
        // alliance power; a target with 2 planets and 10000 power needs more than 64000 on this
        // side. Faction 15 then always gets 3, and so does any score below 180.
        int result = 0;
        Faction target = Informations.Instance.GetFaction(factionId);
        int realtion = 0;
        List<Policy> policys = target.GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //亲密政策增加兼并谈判成功愿意
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 4)
                {
                    realtion += 20;
                }
            }
        }
        if (fleets.Count > 0)
        {
            for (int i = fleets.Count - 1; i >= 0; i--)
            {
                if (Informations.Instance.GetCommander(fleets[i].commander).talent == 8)
                {
                    realtion += 20;
                }
            }
        }
        if (TotalAlliancePower() < 50000 || (target.planets.Count * 3000 + target.TotalPower()) * 4 > planets.Count * 3000 + TotalAlliancePower())
        {
            result = 2;
        }
        else
        {
            if (id == 15 || prestige * 0.1 + relationTable[factionId] + realtion < 180)
            {
                result = 3;
            }
            else
            {
                result = 1;
            }
        }
        return result;
    }
    /// <summary>
    /// 解放附庸
    /// </summary>
    /// <param name="factionId">势力ID</param>
    public void Release(int factionId)
    {
        // Acts only when the target really is this faction's vassal; freeing it gains 50 relation
        // and 20 prestige.
        Faction target = Informations.Instance.GetFaction(factionId);
        if (target.suzerain == id)
        {
            vassals.Remove(factionId);
            target.suzerain = -1;
            ModifyRelation(factionId, 50);
            ModifyPrestige(20);
        }
    }
    /// <summary>
    /// 向某势力提出变更为宗主附庸关系
    /// </summary>
    /// <param name="factionId">势力ID</param>
    /// <returns>1：成功 2：实力不足 3：声望不足 4：交战中 5：敌对中</returns>
    public int CheckAskSubmitPeace(int factionId)
    {
        // The checks run in order and the first failure decides. Factions 1 and 2 never accept
        // each other (3). This faction needs alliance power of at least 50000 and at least three
        // times the target's planets × 3000 + alliance power (2). The score with bonuses must
        // reach 160 (3). A mission by the target against this faction gives 4, and a mission by
        // this faction against the target gives 5.
        int result = 0;
        Faction target = Informations.Instance.GetFaction(factionId);
        int realtion = 0;
        List<Policy> policys = target.GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //亲密政策增加兼并谈判成功愿意
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 4)
                {
                    realtion += 20;
                }
            }
        }
        if (fleets.Count > 0)
        {
            for (int i = fleets.Count - 1; i >= 0; i--)
            {
                if (Informations.Instance.GetCommander(fleets[i].commander).talent == 8)
                {
                    realtion += 20;
                }
            }
        }

        if (id == 1 && factionId == 2 || id == 2 && factionId == 1)
        {
            result = 3;
        }
        else if (TotalAlliancePower() < 50000 || (target.planets.Count * 3000 + target.TotalAlliancePower()) * 3 > planets.Count * 3000 + TotalAlliancePower())
        {
            result = 2;
        }
        else if (prestige * 0.1 + relationTable[factionId] + realtion < 160)
        {
            result = 3;
        }
        else if (target.currentAssassinMission.targetFa == id || (target.currentMercenaryMission.planetId > 0 && Informations.Instance.GetPlanet(target.currentMercenaryMission.planetId).faction == id))
        {
            result = 4;
        }
        else if (currentAssassinMission.targetFa == factionId || (currentMercenaryMission.planetId > 0 && Informations.Instance.GetPlanet(currentMercenaryMission.planetId).faction == factionId))
        {
            result = 5;
        }
        else
        {
            result = 1;
        }
        return result;
    }
    public void AskSubmitPeace(int factionId)
    {
        // DiplomacyDie first strips all of the target's links, then the target becomes this
        // faction's vassal; this faction pays 50 relation and 20 prestige.
        Faction target = Informations.Instance.GetFaction(factionId);
        target.DiplomacyDie();
        target.suzerain = id;
        vassals.Add(factionId);
        ModifyRelation(factionId, -50);
        ModifyPrestige(-20);
    }
    /// <summary>
    /// 向某势力提出变更为宗主附庸关系
    /// </summary>
    /// <param name="factionId">势力ID</param>
    /// <returns>1：成功 2：实力不足 3：声望不足 4：交战中 5：敌对中</returns>
    public int CheckAskSubmitWar(int factionId)
    {
        // Here the target's alliance power must be at most 3000 and this faction's at least 20000,
        // otherwise the result is 2. The leaders' personality difference minus the score bonus
        // must be at most 30, otherwise 3. The rule for factions 1 and 2 and the mission checks
        // are the same as in CheckAskSubmitPeace.
        int result = 0;
        Faction target = Informations.Instance.GetFaction(factionId);
        int realtion = 0;
        List<Policy> policys = target.GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //亲密政策增加兼并谈判成功愿意
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 4)
                {
                    realtion += 20;
                }
            }
        }
        if (fleets.Count > 0)
        {
            for (int i = fleets.Count - 1; i >= 0; i--)
            {
                if (Informations.Instance.GetCommander(fleets[i].commander).talent == 8)
                {
                    realtion += 20;
                }
            }
        }

        if (id == 1 && factionId == 2 || id == 2 && factionId == 1)
        {
            result = 3;
        }
        else if (target.TotalAlliancePower() > 3000 || TotalAlliancePower() < 20000)
        {
            result = 2;
        }
        else if (Informations.Instance.GetCommander(leader).PersonalityDValue(Informations.Instance.GetFaction(factionId).leader) - realtion > 30)
        {
            result = 3;
        }
        else if (target.currentAssassinMission.targetFa == id || (target.currentMercenaryMission.planetId > 0 && Informations.Instance.GetPlanet(target.currentMercenaryMission.planetId).faction == id))
        {
            result = 4;
        }
        else if (currentAssassinMission.targetFa == factionId || (currentMercenaryMission.planetId > 0 && Informations.Instance.GetPlanet(currentMercenaryMission.planetId).faction == factionId))
        {
            result = 5;
        }
        else
        {
            result = 1;
        }
        return result;
    }
    public void AskSubmitWar(int factionId)
    {
        // Same link change as AskSubmitPeace, but without the relation and prestige cost.
        Faction target = Informations.Instance.GetFaction(factionId);
        target.DiplomacyDie();
        target.suzerain = id;
        vassals.Add(factionId);
    }
    /// <summary>
    /// AI选择愿意向某势力提议主动请求成为附庸
    /// </summary>
    /// <param name="factionId">势力id</param>
    /// <returns>是否提议</returns>
    public bool CheckBowDown(int factionId)
    {
        // Never between factions 1 and 2. Never for faction 10 until Controller.historyEvents[44]
        // is set. Never while either side runs a mission against the other. Otherwise true only
        // when the leaders' personality difference is 30 or less.
        Faction target = Informations.Instance.GetFaction(factionId);
        if (id == 1 && factionId == 2 || id == 2 && factionId == 1)
        {
            return false;
        }
        if(id == 10 && !Controller.historyEvents[44])
        {
            return false;
        }
        if (target.currentAssassinMission.targetFa == id || (target.currentMercenaryMission.planetId > 0 && Informations.Instance.GetPlanet(target.currentMercenaryMission.planetId).faction == id))
        {
            return false;
        }
        if (currentAssassinMission.targetFa == factionId || (currentMercenaryMission.planetId > 0 && Informations.Instance.GetPlanet(currentMercenaryMission.planetId).faction == factionId))
        {
            return false;
        }
        int dValue = Informations.Instance.GetCommander(leader).PersonalityDValue(Informations.Instance.GetFaction(factionId).leader);
        if (dValue <= 30)
        {
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// 向某势力提议主动请求成为附庸
    /// </summary>
    /// <param name="factionId">势力id</param>
    public void BowDown(int factionId)
    {
        // This faction clears all of its own links, loses 50 prestige and becomes the target's
        // vassal; the target keeps its other links.
        Faction target = Informations.Instance.GetFaction(factionId);
        DiplomacyDie();
        ModifyPrestige(-50);
        suzerain = factionId;
        target.vassals.Add(id);
    }
    /// <summary>
    /// AI选择愿意和某势力解除联盟
    /// </summary>
    /// <param name="factionId">势力id</param>
    public void BreakUp(int factionId)
    {
        // Removes the alliance on both sides at a cost of 30 relation and 20 prestige.
        Faction target = Informations.Instance.GetFaction(factionId);
        allies.Remove(factionId);
        target.allies.Remove(id);
        ModifyRelation(factionId, -30);
        ModifyPrestige(-20);
    }
    /// <summary>
    /// 获得和其他势力结束停战和男回复和平的意愿值
    /// </summary>
    /// <returns>1：金钱 2：补给 3：星球 4：无意愿</returns>
    public int AICheckMakePeace()
    {
        // With more than 20000 of both gold and supply, picks gold or supply at even odds
        // (Random.Range(0, 100) < 50). Otherwise it picks gold when there are at least 5000 gold
        // and more gold than supply, supply when there are at least 5000 supply and no less supply
        // than gold, a planet when it owns more than one, and otherwise nothing. Example: 6000
        // gold and 6000 supply picks supply.
        int type = 0;
        if (gold > 20000 && supply > 20000)
        {
            type = 1;
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                type = 2;
            }
        }
        else if (gold >= 5000 && gold > supply)
        {
            type = 1;
        }
        else if (supply >= 5000 && supply >= gold)
        {
            type = 2;
        }
        else if (planets.Count > 1)
        {
            type = 3;
        }
        else
        {
            type = 4;
        }
        return type;
    }
    /// <summary>
    /// AI比较愿意和某势力结束停战和男回复和平的意愿值
    /// </summary>
    /// <param name="factionId">目标势力</param>
    /// <returns>1：兼并 2：金钱-补给 3：补给-金钱 4：星球-现有资源 5：无意愿 6：极高 7：极低</returns>
    public int CheckMakePeace(int factionId)
    {
        // Factions 1 and 2, or leaders whose personality difference is above 30, give 6. Strength
        // here means planets × 3000 + alliance power. If the target's strength is below half of
        // this faction's and this faction's alliance power exceeds 30000, the result is 1. If this
        // faction's strength is below half of the target's and its alliance power is under 5000,
        // the result is 7. Otherwise the resource choice of AICheckMakePeace, shifted up by one,
        // gives 2 to 5.
        if(id == 1 && factionId == 2 || id == 2 && factionId == 1)
        {
            return 6;
        }
        int result = 0;
        Faction target = Informations.Instance.GetFaction(factionId);
        if (Informations.Instance.GetCommander(leader).PersonalityDValue(Informations.Instance.GetFaction(factionId).leader) <= 30)
        {
            if ((target.planets.Count * 3000 + target.TotalAlliancePower()) * 2 < planets.Count * 3000 + TotalAlliancePower() && TotalAlliancePower() > 30000)
            {
                result = 1;
            }
            else
            {
                if ((planets.Count * 3000 + TotalAlliancePower()) * 2 < target.planets.Count * 3000 + target.TotalAlliancePower() && TotalAlliancePower() < 5000)
                {
                    result = 7;
                }
                else
                {
                    if (gold > 20000 && supply > 20000)
                    {
                        result = 2;
                        if (UnityEngine.Random.Range(0, 100) < 50)
                        {
                            result = 3;
                        }
                    }
                    else if (gold >= 5000 && gold > supply)
                    {
                        result = 2;
                    }
                    else if (supply >= 5000 && supply >= gold)
                    {
                        result = 3;
                    }
                    else if (planets.Count > 1)
                    {
                        result = 4;
                    }
                    else
                    {
                        result = 5;
                    }
                }
            }
        }
        else
        {
            result = 6;
        }

        return result;
    }
    /// <summary>
    /// 结束停战，回复和平
    /// </summary>
    /// <param name="factionId">对象阵营</param>
    /// <param name="type">方式</param>
    /// <param name="targetPlanetId">目标战域</param>
    public void MakePeace(int factionId, int type, int targetPlanetId)
    {
        // Ends the war on both sides and sets both peaceTime entries to 6. Type 2 pays half the
        // gold clamped to 3000..10000, so 30000 gold pays 10000 and 4000 gold pays 3000. Type 3
        // does the same in supply. Type 4 cedes targetPlanetId through GiveUpPlanet. Any other
        // type only ends the war.
        Faction target = Informations.Instance.GetFaction(factionId);
        enemies.Remove(factionId);
        target.enemies.Remove(id);
        target.peaceTime[id] = 6;
        peaceTime[factionId] = 6;
        if(type == 2)
        {
            int temp = Mathf.Clamp((int)(gold*0.5), 3000, 10000);
            gold -= temp;
            target.gold += temp;
            if (id == Controller.playFaction)
            {
                Informations.Instance.diplomacyGold -= temp;
            }
            if (factionId == Controller.playFaction)
            {
                Informations.Instance.diplomacyGold += temp;
            }
        }
        else if (type == 3)
        {
            int temp = Mathf.Clamp((int)(supply * 0.5), 3000, 10000);
            supply -= temp;
            target.supply += temp;
            if (id == Controller.playFaction)
            {
                Informations.Instance.diplomacySupply -= temp;
            }
            if (factionId == Controller.playFaction)
            {
                Informations.Instance.diplomacySupply += temp;
            }
        }
        else if (type == 4)
        {
            GiveUpPlanet(targetPlanetId, factionId);
        }
    }

    /// <summary>
    /// 发生结盟
    /// </summary>
    /// <param name="factionId">盟友id</param>
    public int CheckAlliance(int factionId)
    {
        // Returns 2 when half the target's strength (planets × 3000 + alliance power) exceeds this
        // faction's, that is, the target is more than twice as strong. Returns 3 when prestige ×
        // 0.1 + relation, plus 20 per target effectType 5 policy and 20 per own talent 1
        // commander, is under 130. Returns 4 or 5 for a running mission in either direction, and 1
        // otherwise.
        int result = 0;
        Faction target = Informations.Instance.GetFaction(factionId);
        int realtion = 0;
        List<Policy> policys = target.GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //亲密政策增加结盟谈判成功愿意
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 5)
                {
                    realtion += 20;
                }
            }
        }
        if(fleets.Count > 0)
        {
            for (int i = fleets.Count - 1; i >= 0; i--)
            {
                if (Informations.Instance.GetCommander(fleets[i].commander).talent == 1)
                {
                    realtion += 20;
                }
            }
        }

        if ((target.planets.Count * 3000 + target.TotalAlliancePower()) * 0.5 > planets.Count * 3000 + TotalAlliancePower())
        {
            result = 2;
        }
        else if (prestige * 0.1 + relationTable[factionId] + realtion < 130)
        {
            result = 3;
        }
        else if (target.currentAssassinMission.targetFa == id || (target.currentMercenaryMission.planetId > 0 && Informations.Instance.GetPlanet(target.currentMercenaryMission.planetId).faction == id))
        {
            result = 4;
        }
        else if (currentAssassinMission.targetFa == factionId || (currentMercenaryMission.planetId > 0 && Informations.Instance.GetPlanet(currentMercenaryMission.planetId).faction == factionId))
        {
            result = 5;
        }
        else
        {
            result = 1;
        }
        return result;
    }
    public void Alliance(int factionId)
    {
        // Adds the link on both sides and raises relation by 20 in both directions.
        allies.Add(factionId);
        Informations.Instance.GetFaction(factionId).allies.Add(id);
        ModifyRelation(factionId, 20);
    }
    /// <summary>
    /// 发生敌对
    /// </summary>
    /// <param name="factionId">新敌对势力id</param>
    public void DeclareWar(int factionId)
    {
        // Removes every vassal, ally or suzerain link between the two factions in both directions.
        // Each faction is added to the other's enemies only once. Relation drops by 50, and both
        // peaceTime entries are zeroed to end any truce.
        if (vassals.Contains(factionId))
        {
            vassals.Remove(factionId);
        }
        if (allies.Contains(factionId))
        {
            allies.Remove(factionId);
        }
        if (suzerain == factionId)
        {
            suzerain = -1;
        }
        if (!enemies.Contains(factionId))
        {
            enemies.Add(factionId);
        }
        Faction target = Informations.Instance.GetFaction(factionId);
        if (target.vassals.Contains(id))
        {
            target.vassals.Remove(id);
        }
        if (target.allies.Contains(id))
        {
            target.allies.Remove(id);
        }
        if (target.suzerain == id)
        {
            target.suzerain = -1;
        }
        if (!target.enemies.Contains(id))
        {
            target.enemies.Add(id);
        }
        ModifyRelation(factionId, -50);
        target.peaceTime[id] = 0;
        peaceTime[factionId] = 0;
    }

    /// <summary>
    /// 判定向某势力索要一片星域的结果
    /// </summary>
    /// <param name="planetId">星域编号</param>
    /// <param name="factionId">势力id</param>
    /// <returns>1：成功 2：实力不足 3：声望不足</returns>
    public int CheckAskPlanet(int planetId, int factionId)
    {
        // This faction needs alliance power of at least 50000 and at least three times the
        // target's planets × 3000 + TotalPower, otherwise the result is 2. The score prestige ×
        // 0.1 + relation, with no policy bonus, must reach the planet's Value / 500 + 80; a planet
        // of Value 20000 needs 120. A target that holds one planet or none also returns 3.
        int result = 0;
        Planet p = Informations.Instance.GetPlanet(planetId);
        Faction target = Informations.Instance.GetFaction(factionId);
        if (TotalAlliancePower() < 50000 || (target.planets.Count * 3000 + target.TotalPower()) * 3 > planets.Count * 3000 + TotalAlliancePower())
        {
            result = 2;
        }
        else
        {
            if (prestige * 0.1 + relationTable[factionId] < p.Value / 500 + 80)
            {
                result = 3;
            }
            else
            {
                if (target.planets.Count <= 1)
                {
                    result = 3;
                }
                else
                {
                    result = 1;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 发生割让
    /// </summary>
    /// <param name="planetId">星域编号</param>
    /// <param name="target">割让对象id</param>
    public void GiveUpPlanet(int planetId, int target)
    {
        // Hands the planet over only if this faction owns it and has another planet, so the last
        // planet is never ceded. Resistance becomes (100 − old) / 2 + 10, so 40 stays 40 and 0
        // becomes 60. It then drops by parameter1 per effectType 114 policy of the receiver and by
        // 30 per receiver commander with talent 104, floored at 0. labourPoint is reset.
        if (planets.Contains(planetId) && planets.Count > 1)
        {
            planets.Remove(planetId);
            Planet p = Informations.Instance.GetPlanet(planetId);
            Faction t = Informations.Instance.GetFaction(target);
            p.faction = target;
            t.planets.Add(planetId);
            p.resistance = (100 - p.resistance)/2 + 10;
            List<Policy> policys = t.GetAvailablePolicys();
            if (policys.Count > 0)
            {
                for (int i = policys.Count - 1; i >= 0; i--)
                {
                    if (policys[i].effectType == 114)
                    {
                        p.resistance -= policys[i].parameter1;
                    }
                }
            }
            if (t.fleets.Count > 0)
            {
                for (int i = 0; i < t.fleets.Count; i++)
                {
                    if (Informations.Instance.GetCommander(t.fleets[i].commander).talent == 104)
                    {
                        p.resistance -= 30;
                    }
                }
            }
            if (p.resistance < 0)
            {
                p.resistance = 0;
            }
            p.labourPoint = 0;
        }
    }
    /// <summary>
    /// 请求某势力攻打另一势力
    /// </summary>
    /// <param name="factionId">势力id</param>
    public int CheckAskForWar(int factionId, int enemyId)
    {
        // Returns 2 when this faction's and factionId's alliance power together fall below
        // enemyId's, or when factionId's own power is under 15000. The score (prestige × 0.1 +
        // relation + 20 per factionId effectType 5 policy + 20 per own talent 1 commander) loses
        // 20 for each faction in factionId's Enemies and must reach 100, otherwise 3. Then 4 if
        // factionId is allied to enemyId, 5 if it already fights enemyId, 6 while a truce runs,
        // and 1 otherwise.
        int result = 0;
        Faction f = Informations.Instance.GetFaction(factionId);
        Faction e = Informations.Instance.GetFaction(enemyId);
        int realtion = 0;
        List<Policy> policys = f.GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //亲密政策增加结盟谈判成功愿意
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 5)
                {
                    realtion += 20;
                }
            }
        }
        if(fleets.Count > 0)
        {
            for (int i = fleets.Count - 1; i >= 0; i--)
            {
                if (Informations.Instance.GetCommander(fleets[i].commander).talent == 1)
                {
                    realtion += 20;
                }
            }
        }
        if (TotalAlliancePower() + f.TotalAlliancePower() < e.TotalAlliancePower() || f.TotalPower() < 15000)
        {
            result = 2;
        }
        else
        {
            if (prestige * 0.1 + relationTable[factionId] + realtion - f.Enemies.Count * 20 < 100)
            {
                result = 3;
            }
            else
            {
                if (f.allies.Contains(enemyId))
                {
                    result = 4;
                }
                else if (f.Enemies.Contains(enemyId))
                {
                    result = 5;
                }
                else if (f.peaceTime[enemyId] > 0)
                {
                    result = 6;
                }
                else
                {
                    result = 1;
                }
            }
        }
        return result;
    }
    public int CheckProposalForWar(int factionId, int enemyId)
    {
        // factionId needs power of at least 20000. The score prestige × 0.1 + relation must reach
        // 100 × (5000 + enemy alliance power) / (5000 + partner alliance power) in integer math,
        // so an enemy at 15000 against a partner at 35000 sets the bar at 50. After the ally,
        // enemy and truce checks, a partner already fighting more than two factions gives 7.
        int result = 0;
        Faction f = Informations.Instance.GetFaction(factionId);
        Faction e = Informations.Instance.GetFaction(enemyId);
        if (f.TotalPower() < 20000)
        {
            result = 2;
        }
        else
        {
            if (prestige * 0.1 + relationTable[factionId] < 100 * (5000 + e.TotalAlliancePower())/ (5000 + f.TotalAlliancePower()))
            {
                result = 3;
            }
            else
            {
                if (f.allies.Contains(enemyId))
                {
                    result = 4;
                }
                else if (f.Enemies.Contains(enemyId))
                {
                    result = 5;
                }
                else if (f.peaceTime[enemyId] > 0)
                {
                    result = 6;
                }
                else if (f.Enemies.Count > 2)
                {
                    result = 7;
                }
                else
                {
                    result = 1;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 判定离间计是否可用
    /// </summary>
    /// <param name="factionId">势力id</param>
    /// <param name="targetId">目标势力id</param>
    /// <returns>可用</returns>
    public bool CheckAlienate(int factionId, int targetId)
    {
        // Succeeds when this faction's standing with factionId (prestige × 0.1 + relation) is at
        // least factionId's relation with targetId plus a margin. The margin is 0 if they are
        // enemies, 50 if allies, 60 if targetId is factionId's vassal and 40 otherwise. Both
        // relationTable entries must exist.
        bool check = true;
        Faction faction = Informations.Instance.GetFaction(factionId);
        Faction target = Informations.Instance.GetFaction(targetId);
        double realtion = prestige * 0.1 + relationTable[factionId];
        if (faction.Enemies.Contains(targetId))
        {
            if(realtion < faction.relationTable[targetId])
            {
                check = false;
            }
        }
        else if (faction.allies.Contains(targetId))
        {
            if (realtion < faction.relationTable[targetId] + 50)
            {
                check = false;
            }
        }
        else if (faction.vassals.Contains(targetId))
        {
            if (realtion < faction.relationTable[targetId] + 60)
            {
                check = false;
            }
        }
        else
        {
            if (realtion < faction.relationTable[targetId] + 40)
            {
                check = false;
            }
        }
        return check;
    }
    /// <summary>
    /// 发生了离间计的事件
    /// </summary>
    /// <param name="targetId">势力id</param>
    /// <returns>1：可用 2：对敌人 3：对宗主 4：对附庸 5：对盟友</returns>
    public int CheckAlienateEvent(int targetId)
    {
        // Lowers the relation with targetId by 20 in both directions and classifies only when it
        // reaches 0. A vassal of this faction gives 3 when its power is at least this faction's
        // and 4 otherwise; an ally gives 5; a faction that is not an enemy and has no truce gives
        // 2. Every other case returns 1.
        int result = 1;
        Faction target = Informations.Instance.GetFaction(targetId);
        ModifyRelation(targetId, -20);
        if (relationTable[targetId] <= 0)
        {
            if (target.suzerain == id)
            {
                if (target.TotalPower() >= TotalPower())
                {
                    result = 3;
                }
                else
                {
                    result = 4;
                }
            }
            else if (allies.Contains(targetId))
            {
                result = 5;
            }
            else if (!enemies.Contains(targetId) && peaceTime[targetId] <= 0)
            {
                result = 2;
            }
        }
        return result;
    }
    /// <summary>
    /// 判定雇佣兵方式
    /// </summary>
    /// <param name="plaentId">雇佣对象的星区</param>
    /// <param name="factionId">雇佣方Id</param>
    /// <returns>1:补给，2:金钱，3:宗主，4:附庸，5:盟友，6:有任务</returns>
    public int CheckMercenaryTask(int plaentId, int factionId)
    {
        // Tests factionId, the faction that is paid and given the mission, against the current
        // owner of the planet. The result is 3 if the owner is its vassal, 4 if the owner is its
        // suzerain, 5 if an ally and 6 if it already holds a mercenary mission. Otherwise it is 1
        // when its gold is below its supply, and 2 if not.
        Faction faction = Informations.Instance.GetFaction(factionId);
        Planet planet = Informations.Instance.GetPlanet(plaentId);
        Faction target = Informations.Instance.GetFaction(planet.faction);

        int t = 0;
        if (faction.vassals.Contains(target.id))
        {
            t = 3;
        }
        else if (faction.suzerain == target.id && faction.suzerain != 0)
        {
            t = 4;
        }
        else if (faction.allies.Contains(target.id))
        {
            t = 5;
        }
        else if (faction.currentMercenaryMission.planetId > 0)
        {
            t = 6;
        }
        else if (faction.gold < faction.supply)
        {
            t = 1;
        }
        else
        {
            t = 2;
        }
        return t;
    }
    /// <summary>
    /// 获得雇佣信息
    /// </summary>
    /// <param name="planetId">星域编号</param>
    /// <returns>花费</returns>
    public int GetMercenaryTaskCost(int planetId)
    {
        // Planet Value in whole thousands × 100, plus 3000; Value 25500 costs 25 × 100 + 3000 =
        // 5500.
        return (Informations.Instance.GetPlanet(planetId).Value / 1000) * 100 + 3000;
    }
    /// <summary>
    /// 执行雇佣
    /// </summary>
    /// <param name="factionId">雇佣方Id</param>
    /// <param name="planetId">星域编号</param>
    /// <param name="isGold">雇佣方式</param>
    public void MercenaryTask(int factionId, int planetId, bool isGold)
    {
        // Moves the cost from this faction to factionId in gold or supply, records the player's
        // side in the diplomacy statistics and gives factionId a new currentMercenaryMission,
        // replacing any earlier one. Affordability is left to the caller.
        Faction faction = Informations.Instance.GetFaction(factionId);
        Planet planet = Informations.Instance.GetPlanet(planetId);

        int cost = GetMercenaryTaskCost(planetId);
        if (isGold)
        {
            gold -= cost;
            faction.gold += cost;
            if (id == Controller.playFaction)
            {
                Informations.Instance.diplomacyGold -= cost;
            }
            if (factionId == Controller.playFaction)
            {
                Informations.Instance.diplomacyGold += cost;
            }
            // Positional fields: the planet, this faction's id, Controller.month + 12, the cost, 1
            // for gold or 2 for supply, Value / 2000 × 10 + 100 (Value 25500 gives 120), and −30.
            faction.currentMercenaryMission = new MercenaryMission(new int[] { planetId, id, Controller.month + 12, cost, 1, planet.Value / 2000 * 10 + 100, -30 });
        }
        else
        {
            supply -= cost;
            faction.supply += cost;
            //统计外交，
            if (id == Controller.playFaction)
            {
                Informations.Instance.diplomacySupply -= cost;
            }
            if (factionId == Controller.playFaction)
            {
                Informations.Instance.diplomacySupply += cost;
            }
            faction.currentMercenaryMission = new MercenaryMission(new int[] { planetId, id, Controller.month + 12, cost, 2, planet.Value / 2000 * 10 + 100, -30 });
        }
    }
    /// <summary>
    /// 判定雇佣兵方式
    /// </summary>
    /// <param name="factionId">雇佣方Id</param>
    /// <param name="targetFleet">雇佣对象的舰队</param>
    /// <returns>1:补给，2:金钱，3:宗主，4:附庸，5:盟友，6:有任务</returns>
    public int CheckAssassinationTask(int factionId, Fleet targetFleet)
    {
        // Same relationship and payment rules as CheckMercenaryTask, applied to the owner of
        // targetFleet; 6 means factionId already holds an assassination mission (targetCo above
        // 0).
        Faction faction = Informations.Instance.GetFaction(factionId);
        Faction target = Informations.Instance.GetFaction(targetFleet.faction);
        int t = 0;
        if (faction.vassals.Contains(target.id))
        {
            t = 3;
        }
        else if (faction.suzerain == target.id && faction.suzerain != 0)
        {
            t = 4;
        }
        else if (faction.allies.Contains(target.id))
        {
            t = 5;
        }
        else if (faction.currentAssassinMission.targetCo > 0)
        {
            t = 6;
        }
        else if (faction.gold < faction.supply)
        {
            t = 1;
        }
        else
        {
            t = 2;
        }
        return t;
    }

    /// <summary>
    /// 获得刺杀指定指挥官的开销
    /// </summary>
    /// <param name="fleet">目标舰队</param>
    /// <returns>花费</returns>
    public int GetAssassinationTaskCost(Fleet fleet)
    {
        // Fleet power in whole 800s × 100, plus 1000; 20000 power costs 25 × 100 + 1000 = 3500.
        return (fleet.TotalPower / 800) * 100 + 1000;
    }
    /// <summary>
    /// 执行雇佣
    /// </summary>
    /// <param name="factionId">雇佣方Id</param>
    /// <param name="fleet">目标舰队</param>
    /// <param name="isGold">雇佣方式</param>
    public void AssassinationTask(int factionId, Fleet fleet, bool isGold)
    {
        // Payment and statistics work as in MercenaryTask. The mission stores the target's
        // faction, commander and rebelPlanet, the paying faction, Controller.month + 6, the cost,
        // 1 for gold or 2 for supply, TotalPower / 1000 × 10 + 60 (20000 power gives 260), and
        // −25.
        Faction faction = Informations.Instance.GetFaction(factionId);
        int cost = GetAssassinationTaskCost(fleet);
        if (isGold)
        {
            gold -= cost;
            faction.gold += cost;
            if (id == Controller.playFaction)
            {
                Informations.Instance.diplomacyGold -= cost;
            }
            if (factionId == Controller.playFaction)
            {
                Informations.Instance.diplomacyGold += cost;
            }
            faction.currentAssassinMission = new AssassinMission(new int[] { fleet.faction, fleet.commander, fleet.rebelPlanet, id, Controller.month + 6, cost, 1, fleet.TotalPower / 1000 * 10 + 60, -25 });
        }
        else
        {
            supply -= cost;
            faction.supply += cost;
            if (id == Controller.playFaction)
            {
                Informations.Instance.diplomacySupply -= cost;
            }
            if (factionId == Controller.playFaction)
            {
                Informations.Instance.diplomacySupply += cost;
            }
            faction.currentAssassinMission = new AssassinMission(new int[] { fleet.faction, fleet.commander, fleet.rebelPlanet, id, Controller.month + 6, cost, 2, fleet.TotalPower / 1000 * 10 + 60, -25 });
        }
    }

    #endregion

    #region 战斗与研究相关
    /// <summary>
    /// 战斗胜负调整声望
    /// </summary>
    /// <param name="win">是否获胜</param>
    public void BattleModifyPrestige(bool win)
    {
        // Only factionStatus 1 factions change prestige from battles. GetBattlePrestige returns a
        // positive amount, which is negated here for a loss.
        if (factionStatus == 1)
        {
            int result = GetBattlePrestige(win);
            if (win)
            {
                ModifyPrestige(result);
            }
            else
            {
                ModifyPrestige(-1 * result);
            }
        }
    }

    public int GetBattlePrestige(bool win)
    {
        // A win is worth winPrestige, doubled for each effectType 7 policy (two such policies
        // quadruple it) and capped at 999 − prestige. A loss costs failPrestige, capped at the
        // current prestige. These caps keep prestige within 0..999. factionStatus 2 returns 0.
        if (factionStatus == 2)
        {
            return 0;
        }
        int p = 0;
        if (win)
        {
            p = Informations.winPrestige;
            List<Policy> policys = GetAvailablePolicys();
            if (policys.Count > 0)
            {
                //扩张政策增加声望
                for (int i = policys.Count - 1; i >= 0; i--)
                {
                    if (policys[i].effectType == 7)
                    {
                        p *= 2;
                    }
                }
            }
            if (p > 999 - prestige)
            {
                p = 999 - prestige;
            }
        }
        else
        {
            p = Informations.failPrestige;
            if (p > prestige)
            {
                p = prestige;
            }
        }

        return p;
    }
    /// <summary>
    /// 战斗胜利解析获得可制造舰队或要塞
    /// </summary>
    /// <param name="dataId">舰船类型数据编号</param>
    public void AddBuildableUnits(int dataId)
    {
        // Data of type 8 goes into buildableForts and everything else into buildableUnits. A new
        // id is appended, then the list is rebuilt by insertion into tempList. An id already
        // present leaves the list as it is, but the policy, decoding and collection steps below
        // still run.
        if (Informations.Instance.GetUnitTypeData(dataId).type == 8)
        {
            if (!buildableForts.Contains(dataId))
            {
                buildableForts.Add(dataId);
                List<int> tempList = new List<int>();
                for (int i = 0; i < buildableForts.Count; i++)
                {
                    UnitTypeData u = Informations.Instance.GetUnitTypeData(buildableForts[i]);
                    if (tempList.Count == 0)
                    {
                        tempList.Add(u.id);
                    }
                    else
                    {
                        bool check1 = false;
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            int jj = j;
                            // Inserts before the first entry with a higher value, or with equal
                            // value and a higher id; three entries of value 100 with ids 9, 5 and
                            // 7 end up as 5, 7, 9.
                            if (u.value < Informations.Instance.GetUnitTypeData(tempList[jj]).value
                              || (u.value == Informations.Instance.GetUnitTypeData(tempList[jj]).value && u.id < tempList[jj]))
                            {
                                tempList.Insert(jj, u.id);
                                check1 = true;
                                break;
                            }
                        }
                        if (!check1)
                        {
                            tempList.Add(u.id);
                        }
                    }
                }
                buildableForts = tempList;
            }
        }
        else
        {
            if (!buildableUnits.Contains(dataId))
            {
                buildableUnits.Add(dataId);
                List<int> tempList = new List<int>();
                for (int i = 0; i < buildableUnits.Count; i++)
                {
                    UnitTypeData u = Informations.Instance.GetUnitTypeData(buildableUnits[i]);
                    if (tempList.Count == 0)
                    {
                        tempList.Add(u.id);
                    }
                    else
                    {
                        bool check1 = false;
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            int jj = j;
                            if (u.value < Informations.Instance.GetUnitTypeData(tempList[jj]).value
                              || (u.value == Informations.Instance.GetUnitTypeData(tempList[jj]).value && u.id < tempList[jj]))
                            {
                                tempList.Insert(jj, u.id);
                                check1 = true;
                                break;
                            }
                        }
                        if (!check1)
                        {
                            tempList.Add(u.id);
                        }
                    }
                }
                buildableUnits = tempList;
            }
        }

        //窃取政策更新
        for (int i = 1; i <= Informations.policyNum; i++)
        {
            Policy p = Informations.Instance.GetPolicy(policyId, i);
            if (p.effectType == 1 && p.parameter1 == dataId)
            {
                if (policyStatus[i - 1].learned == 0)
                {
                    policyStatus[i - 1].learned = 2;
                }
                else if (policyStatus[i - 1].learned == 1)
                {
                    policyStatus[i - 1].learned = 2;
                    policyStatus[i - 1].learningTime = 0;
                }
            }
        }
        // A factionSide 6 faction drops this type from decodingUnits.
        if (factionSide == 6)
        {
            if (decodingUnits.ContainsKey(dataId))
            {
                decodingUnits.Remove(dataId);
            }
        }
        // For the player only, grants the first uncollected collection entry whose unit matches
        // and whose need is 0, through RecordController.GainUnitCollection.
        if (id == Controller.playFaction)
        {
            for (int i = 0; i < Informations.unitCollectionCount; i++)
            {
                CollectionUnit c = Informations.Instance.GetCollectionUnit(i);
                if (!Controller.unitCollections[i])
                {
                    if(c.unit == dataId && c.need == 0)
                    {
                        RecordController.GainUnitCollection(i);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 检查派系声望
    /// </summary>
    public void CheckPrestige(bool AI)
    {
        // Only factionStatus 1 factions change here. The monthly gain is parameter1 per effectType
        // 18 policy, 1 per fleet commander with talent 2 or 99 and 1 per planet with feature 21.
        // AI factions get 0 to 2 more, because Random.Range's upper bound is exclusive. The total
        // goes through ModifyPrestige and is clamped.
        if (factionStatus == 1)
        {
            int value = 0;

            List<Policy> policys = GetAvailablePolicys();
            if (policys.Count > 0)
            {
                //通用政策：增加每月声望（仅正常势力生效）
                for (int i = policys.Count - 1; i >= 0; i--)
                {
                    if (policys[i].effectType == 18)
                    {
                        value += policys[i].parameter1;
                    }
                }
            }

            if (fleets.Count > 0)
            {
                for (int i = 0; i < fleets.Count; i++)
                {
                    Commander c = Informations.Instance.GetCommander(fleets[i].commander);
                    if (c.talent == 2)
                    {
                        value += 1;
                    }
                    else if(c.talent == 99)
                    {
                        value += 1;
                    }

                }
            }
            if (planets.Count > 0)
            {
                for (int i = 0; i < planets.Count; i++)
                {
                    if (Informations.Instance.GetPlanet(planets[i]).feature == 21)
                    {
                        value += 1;
                    }
                }
            }
            if (AI)
            {
                value += UnityEngine.Random.Range(0, 3);
            }
            ModifyPrestige(value);
        }
    }
    /// <summary>
    /// 检查派系学习点数
    /// </summary>
    public void CheckLearningPoint(bool AI)
    {
        // Each fleet commander with talent 7 adds 100 learning points for any faction. AI factions
        // with status 1 also gain 10 to 49 points, and, when alienUnlocked is set, 5 to 29
        // alienKnowledge.
        if (fleets.Count > 0)
        {
            for (int i = 0; i < fleets.Count; i++)
            {
                if (Informations.Instance.GetCommander(fleets[i].commander).talent == 7)
                {
                    learningPoint += 100;
                }
            }
        }
        if (AI && factionStatus == 1)
        {
            learningPoint += UnityEngine.Random.Range(10, 50);
            if (alienUnlocked)
            {
                alienKnowledge += UnityEngine.Random.Range(5, 30);
            }
        }
    }

    /// <summary>
    /// 清除领地与外交
    /// </summary>
    public void DiplomacyDie()
    {
        // Removes this faction from its suzerain's vassals, from every ally's allies and from
        // every enemy's enemies, and frees each of its vassals before emptying its own lists.
        // relationTable, peaceTime and planets are left unchanged.
        if (suzerain > 0)
        {
            Informations.Instance.GetFaction(suzerain).vassals.Remove(id);
            suzerain = -1;
        }
        if (allies.Count > 0)
        {
            foreach (int i in allies)
            {
                Informations.Instance.GetFaction(i).allies.Remove(id);
            }
            allies.Clear();
        }
        if (vassals.Count > 0)
        {
            foreach (int i in vassals)
            {
                Informations.Instance.GetFaction(i).suzerain = -1;
            }
            vassals.Clear();
        }
        if (enemies.Count > 0)
        {
            foreach (int i in enemies)
            {
                Informations.Instance.GetFaction(i).enemies.Remove(id);
            }
            enemies.Clear();
        }
    }
    /// <summary>
    /// 全体舰队消耗总和
    /// </summary>
    /// <returns></returns>
    public int TotalUpkeep()
    {
        // Sums the TotalUpKeep of fleets whose lost is 0.
        int num = 0;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            if (fleets[i].lost == 0)
            {
                num += fleets[i].TotalUpKeep;
            }
        }
        return num;
    }
    /// <summary>
    /// 将着派系舰队数组排序
    /// </summary>
    public void SortFleet()
    {
        // Reorders fleets by commander Military, highest first. Each fleet is inserted before the
        // first entry with strictly lower Military, so equal ones keep their earlier order. The
        // result is copied back into the same List object, so other holders of that list see the
        // new order.
        int num = fleets.Count;
        if (num > 1)
        {
            List<Fleet> originFleet = new List<Fleet>();
            // originFleet and sortFleet refer to the same list, seeded with the first fleet.
            originFleet.Add(fleets[0]);
            List<Fleet> sortFleet = originFleet;
            for (int i = 1; i < num; i++)
            {
                int point = Informations.Instance.GetCommander(fleets[i].commander).Military;
                int num2 = sortFleet.Count;
                bool check = false;
                for (int j = 0; j < num2; j++)
                {
                    if (Informations.Instance.GetCommander(sortFleet[j].commander).Military < point)
                    {
                        sortFleet.Insert(j, fleets[i]);
                        check = true;
                        break;
                    }
                }
                if (!check)
                {
                    sortFleet.Add(fleets[i]);
                }
            }
            fleets.Clear();
            for (int i = 0; i < num; i++)
            {
                int ii = i;
                fleets.Add(sortFleet[ii]);
            }
            sortFleet.Clear();
        }
    }
    public void AddSortFleet(Fleet fleet)
    {
        // Uses the same insertion rule as SortFleet, which keeps the order only if fleets is
        // already sorted; a new fleet goes after existing ones with equal Military.
        int num = fleets.Count;
        int point = Informations.Instance.GetCommander(fleet.commander).Military;
        if (num > 0)
        {
            bool check = false;
            for (int j = 0; j < num; j++)
            {
                if (Informations.Instance.GetCommander(fleets[j].commander).Military < point)
                {
                    fleets.Insert(j, fleet);
                    check = true;
                    break;
                }
            }
            if (!check)
            {
                fleets.Add(fleet);
            }
        }
        else
        {
            fleets.Add(fleet);
        }
    }
    public Fleet GetActFleet()
    {
        // Returns the first fleet that is not lost and has actOver false, so with sorted fleets
        // the highest-Military commander acts first; returns null when none is left. factionStatus
        // 2 factions get null while Controller.month is below 31.
        if (factionStatus == 2 && Controller.month < 31)
        {
            return null;
        }
        int num = -1;
        int fleetNum = fleets.Count;
        if (fleetNum > 0)
        {
            for (int i = 0; i < fleetNum; i++)
            {
                if (fleets[i].lost == 0 && !fleets[i].actOver)
                {
                    num = i;
                    break;
                }
            }
        }
        if (num == -1)
        {
            return null;
        }
        else
        {
            return fleets[num];
        }
    }

    /// <summary>
    /// 获得所有星域的总和建筑数量
    /// </summary>
    /// <param name="id">建筑id</param>
    /// <returns></returns>
    public int GetBuildingCount(int id)
    {
        // Sums the per-planet counts; MakeSkillChip, MakeBioChip and GetMaxTradingTimes call it
        // with ids 11, 12 and 14.
        int count = 0;
        for (int i = 0; i < planets.Count; i++)
        {
            Planet p = Informations.Instance.GetPlanet(planets[i]);
            count += p.GetBuildingCount(id);
        }
        return count;
    }

    public int GetSkillChipCost()
    {
        // makeSkillChipCost minus 20 percent per fleet commander with talent 96; a base of 500
        // with one such commander costs 400.
        int c = Informations.makeSkillChipCost;
        double r = 1;
        if(fleets.Count > 0 )
        {
            for (int i = 0; i < fleets.Count; i++)
            {
                if (Informations.Instance.GetCommander(fleets[i].commander).talent == 96)
                {
                    r -= 0.2;
                }
            }
        }
        c = (int)(c * r);
        return c;
    }

    public int MakeSkillChip()
    {
        int skillChip = 0;
        // Produces a chip only if the learning points cover the cost and skillChipProduced is
        // below the total count of building 11; returns 0 when nothing is made.
        if (learningPoint >= GetSkillChipCost() && skillChipProduced < GetBuildingCount(11))
        {
            learningPoint -= GetSkillChipCost();
            //产生技能芯片，芯片序号为1到60随机
            int r = UnityEngine.Random.Range(0, 100);
            // A roll under 50 (50 percent) gives chips 1 to 20, a roll of 50 to 79 (30 percent)
            // gives 21 to 40, and the rest (20 percent) give 41 to 60. chips is indexed by chip
            // number minus one.
            if (r < 50)
            {
                skillChip = UnityEngine.Random.Range(1, 21);
            }
            else if (r < 80)
            {
                skillChip = UnityEngine.Random.Range(21, 41);
            }
            else
            {
                skillChip = UnityEngine.Random.Range(41, 61);
            }
            skillChipProduced++;
            chips[skillChip - 1]++;
        }
        return skillChip;
    }
    public int MakeBioChip()
    {
        int chip = 0;
        // Paid in alienKnowledge at makeBioChipCost and capped by the count of building 12;
        // Random.Range(61, 81) yields 61 to 80.
        if (alienKnowledge >= Informations.makeBioChipCost && bioChipProduced < GetBuildingCount(12))
        {
            alienKnowledge -= Informations.makeBioChipCost;
            //产生合成体芯片，芯片序号为61到80随机
            chip = UnityEngine.Random.Range(61, 81);
            bioChipProduced++;
            chips[chip - 1]++;
        }
        return chip;
    }

    public List<Policy> GetAvailablePolicys()
    {
        // Collects each learned (status 2) policy among the first 24 entries of the faction tree
        // when policyId is above 0, plus tree 13 when alienUnlocked is set. The list is rebuilt on
        // each call, and many cost, bonus and score methods scan it for an effectType.
        List<Policy> activePolicys = new List<Policy>();
        if (policyId > 0)
        {
            for (int i = 0; i < 24; i++)
            {
                if(policyStatus[i].learned == 2)
                {
                    Policy p = Informations.Instance.GetPolicy(policyId, i + 1);
                    activePolicys.Add(p);
                }
            }
        }
        if (alienUnlocked)
        {
            for (int i = 0; i < 24; i++)
            {
                if (alienStudyStatus[i].learned == 2)
                {
                    Policy p = Informations.Instance.GetPolicy(13, i + 1);
                    activePolicys.Add(p);
                }
            }
        }
        return activePolicys;
    }


    public bool CanEcologicalRestore()
    {
        // True as soon as any active policy has effectType 150.
        bool check = false;
        List<Policy> policys = GetAvailablePolicys();
        if (policys.Count > 0)
        {
            //通用政策：生态复兴（仅正常势力生效）
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 150)
                {
                    check = true;
                    break;
                }
            }
        }
        return check;
    }
    /// <summary>
    /// 获取势力把将领状态变成停职的款项
    /// </summary>
    /// <returns>金钱花销</returns>
    public int GetSalary()
    {
        // Sums commander star × baseSalary over all fleets, lost ones included, and halves the
        // total for non-player factions; three 2-star commanders with baseSalary 100 cost 600, or
        // 300 for an AI faction.
        int s = 0;
        for (int i = 0; i < fleets.Count; i++)
        {
            Commander c = Informations.Instance.GetCommander(fleets[i].commander);
            s += c.star * Informations.baseSalary;
        }
        if (id != Controller.playFaction)
        {
            s /= 2;
        }
        return s;
    }
    /// <summary>
    /// 获得联合政府势力本月帝国影响力
    /// </summary>
    /// <returns></returns>
    public int GetMonthInfluence()
    {
        // Only factionSide 1 earns influence. The leader's slot in imperialRanks sets a base of 6,
        // 8, 10 or 15 for rankType 0 to 3. Add 5 once if any fleet commander holds
        // imperialRanks[1], then parameter1 per effectType 149 policy, then 1 per planet. Example:
        // a rankType 2 leader with 4 planets and nothing else gives 14.
        int num = 0;
        if (factionSide == 1)
        {
            int index = -1;
            for (int i = 0; i < Informations.rankNum; i++)
            {
                if (Informations.Instance.imperialRanks[i] == leader)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                switch (Informations.Instance.GetRank(index).rankType)
                {
                    case 0:
                        num += 6;
                        break;
                    case 1:
                        num += 8;
                        break;
                    case 2:
                        num += 10;
                        break;
                    case 3:
                        num += 15;
                        break;
                }
            }

            for (int i = fleets.Count - 1; i >= 0; i--)
            {
                int cId = fleets[i].commander;
                if (Informations.Instance.imperialRanks[1] == cId)
                {
                    num += 5;
                    break;
                }
            }

            List<Policy> policys = GetAvailablePolicys();
            if (policys.Count > 0)
            {
                //加帝国影响力政策
                for (int i = policys.Count - 1; i >= 0; i--)
                {
                    if (policys[i].effectType == 149)
                    {
                        num += policys[i].parameter1;
                    }
                }
            }
            num += planets.Count;
        }
        return num;
    }
    public void CheckInfluence()
    {
        // Adds the month's influence for factionSide 1, factionStatus 1 factions and caps the
        // total at 999.
        if (factionSide == 1 && factionStatus == 1)
        {
            influence += GetMonthInfluence();
            if (influence > 999)
            {
                influence = 999;
            }
        }
    }

    /// <summary>
    /// 派系的所有指挥官
    /// </summary>
    /// <returns></returns>
    public List<int> FactionCommanders()
    {
        // Every fleet commander except the leader, lost fleets included; the loop bound is read
        // once into i.
        List<int> num = new List<int>();
        for (int i = fleets.Count, j = 0; j < i; j++)
        {
            if (fleets[j].commander != leader)
            {
                num.Add(fleets[j].commander);
            }
        }
        return num;
    }

    /// <summary>
    /// 添加重点敌人
    /// </summary>
    /// <returns></returns>
    public void AddFocusFleet(int enmeyId)
    {
        // Fills the first empty slot. If all three are taken, it searches every faction's fleets
        // for the focused commander whose fleet has the lowest TotalPower below 99999 and
        // overwrites that slot. If none of them is found, slot 0 is overwritten.
        bool check = false;
        for (int i = 0; i < 3; i++)
        {
            if(focusFleets[i] == 0)
            {
                focusFleets[i] = enmeyId;
                check = true;
                break;
            }
        }
        if(!check)
        {
            int minPower = 99999;
            int minIndex = 0;
            for (int i = 1; i < Informations.factionNum; i++)
            {
                Faction c = Informations.Instance.GetFaction(i);
                for (int j = 0; j < c.fleets.Count; j++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        if (c.fleets[j].commander == focusFleets[k])
                        {
                            if (c.fleets[j].TotalPower < minPower)
                            {
                                minPower = c.fleets[j].TotalPower;
                                minIndex = k;
                            }
                        }
                    }
                }
            }
            focusFleets[minIndex] = enmeyId;
        }
    }
    public void RemoveFocusFleet(int enemyId)
    {
        // Clears every slot that holds enemyId.
        for (int i = 0; i < 3; i++)
        {
            if (focusFleets[i] == enemyId)
            {
                focusFleets[i] = 0;
            }
        }
    }
    /// <summary>
    /// 清理重点敌人
    /// </summary>
    public void ClearFocusFleet()
    {
        // Clears a slot once its commander's fleet is found in a faction that is no longer in
        // AttackAbleFactions, or that fleet is lost. A commander found in no fleet stays focused.
        for (int i = 0; i < 3; i++)
        {
            if (focusFleets[i] > 0)
            {
                bool fl = false;
                for (int j = 1; j < Informations.factionNum; j++)
                {
                    int jj = j;
                    foreach (Fleet f in Informations.Instance.GetFaction(jj).fleets)
                    {

                        if (focusFleets[i] == f.commander)
                        {
                            //如果不在可攻击范围内或已阵亡
                            if (!AttackAbleFactions.Contains(jj) || f.lost > 0)
                            {
                                focusFleets[i] = 0;
                                fl = true;
                                break;
                            }
                        }
                    }
                    if (fl)
                    {
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 全部重点敌人都被清除
    /// </summary>
    public bool NoFocusFleet()
    {
        bool none = true;
        for (int i = 0; i < 3; i++)
        {
            if (focusFleets[i] != 0)
            {
                none = false;
                break;
            }
        }
        return none;
    }

    public bool IsFocusFleet(Fleet fleet)
    {
        bool result = false;
        for (int i = 0; i < 3; i++)
        {
            if (focusFleets[i] == fleet.commander)
            {
                result = true;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// 计算枢纽数量
    /// </summary>
    /// <param name="level">枢纽等级</param>
    /// <returns></returns>
    public int GetExchangeCount(int level)
    {
        // Counts planets that have building 14 at exactly this level in one of their nine surface
        // slots; each planet counts once even if several slots match.
        int num = 0;
        for (int i = planets.Count - 1; i >= 0; i--)
        {
            Planet p = Informations.Instance.GetPlanet(planets[i]);
            for (int j = 0; j < 9; j++)
            {
                if (p.surfaceBuilding[j] == 14 && p.surfaceBuildingLevel[j] == level)
                {
                    num++;
                    break;
                }
            }
        }
        return num;
    }
    /// <summary>
    /// 最大可交易次数。
    /// </summary>
    /// <returns></returns>
    public int GetMaxTradingTimes()
    {
        // Maximum trades by total count of building 14: none gives 0, 1–4 give 1, 5–9 give 2,
        // 10–19 give 3, 20–39 give 4 and 40 or more give 5.
        int buildingNum = GetBuildingCount(14);
        if (buildingNum <= 0)
        {
            return 0;
        }
        else if (buildingNum < 5)
        {
            return 1;
        }
        else if (buildingNum < 10)
        {
            return 2;
        }
        else if (buildingNum < 20)
        {
            return 3;
        }
        else if (buildingNum < 40)
        {
            return 4;
        }
        else
        {
            return 5;
        }
    }
    /// <summary>
    /// 本次交易的额度。
    /// </summary>
    /// <returns></returns>
    public int GetTradingAmount()
    {
        // Adds the level of the first building 14 slot on each planet, then returns 950 + 50 per
        // level; levels 2 and 3 give 1200, and no such building gives 950.
        int n = 0;
        for (int i = planets.Count - 1; i >= 0; i--)
        {
            Planet p = Informations.Instance.GetPlanet(planets[i]);
            for (int j = 0; j < 9; j++)
            {
                if (p.surfaceBuilding[j] == 14)
                {
                    n += p.surfaceBuildingLevel[j];
                    break;
                }
            }
        }
        return n * 50 + 950;
    }

    public int GetSellResult()
    {
        // Preview of SellSupplies' gold: amount × suppliesSellingRate / 100.
        return GetTradingAmount() * Controller.suppliesSellingRate / 100;
    }

    public void SellSupplies()
    {
        // Sells the whole trading amount of supply for gold at the shared
        // Controller.suppliesSellingRate percent; amount 1200 at rate 120 gives 1440 gold. The
        // shared rate then drops by 3 to 6, so any faction's sale lowers the next price for all.
        // Balance and trade-count limits are left to the caller.
        int n = GetTradingAmount();
        int gn = n * Controller.suppliesSellingRate / 100;
        gold += gn;
        supply -= n;
        if (id == Controller.playFaction)
        {
            Informations.Instance.tradeGold += gn;
            Informations.Instance.tradeSupply -= n;
        }
        tradingTimeUsed++;
        Controller.suppliesSellingRate -= UnityEngine.Random.Range(3, 7);
    }

    public int GetBuyResult()
    {
        // Preview of BuySupplies: amount × 100 / (int)(rate × 1.1). At rate 120 the divisor is
        // 132, so 1200 gold buys 909 supply.
        return GetTradingAmount() * 100 / (int)(Controller.suppliesSellingRate * 1.1);
    }

    public void BuySupplies()
    {
        // Spends the whole trading amount of gold at a 10 percent markup over the selling rate,
        // then raises the shared rate by 4 to 9.
        int n = GetTradingAmount();
        int sn = n * 100 / (int)(Controller.suppliesSellingRate * 1.1);
        supply += sn;
        gold -= n;
        if (id == Controller.playFaction)
        {
            Informations.Instance.tradeGold -= n;
            Informations.Instance.tradeSupply += sn;
        }
        tradingTimeUsed++;
        Controller.suppliesSellingRate += UnityEngine.Random.Range(4, 10);
    }

    public List<Proposal> GetProposalList()
    {
        // Only factionSide 2 gets proposals. Each proposal pairs a random planet that has building
        // 14 with a random commander who is not the leader and not lost. Both are removed from
        // their pools, so at most five proposals are made and never more than the smaller pool.
        List<Proposal> list = new List<Proposal>();
        if (factionSide == 2)
        {
            List<Planet> tradingPlanetList = new List<Planet>();
            List<Commander> commanderList = new List<Commander>();
            for (int i = planets.Count - 1; i >= 0; i--)
            {
                Planet p = Informations.Instance.GetPlanet(planets[i]);
                for (int j = 0; j < 9; j++)
                {
                    if (p.surfaceBuilding[j] == 14)
                    {
                        tradingPlanetList.Add(p);
                        break;
                    }
                }
            }
            for (int i = fleets.Count - 1; i >= 0; i--)
            {
                if (fleets[i].commander != leader && fleets[i].lost == 0)
                {
                    Commander c = Informations.Instance.GetCommander(fleets[i].commander);
                    commanderList.Add(c);
                }
            }
            while (list.Count < 5 && tradingPlanetList.Count > 0 && commanderList.Count > 0)
            {
                int pn = UnityEngine.Random.Range(0, tradingPlanetList.Count);
                int cn = UnityEngine.Random.Range(0, commanderList.Count);
                Planet tPlanet = tradingPlanetList[pn];
                int tlevel = 0;
                for (int i = 0; i < 9; i++)
                {
                    if (tPlanet.surfaceBuilding[i] == 14)
                    {
                        tlevel = tPlanet.surfaceBuildingLevel[i];
                        break;
                    }
                }
                Commander com = commanderList[cn];
                // typeId ranges from 0 to level − 1. goods ranges over 0–1, 0–3 or 0–5 for levels
                // 1, 2 and 3. Payback falls 3 + typeId months after Controller.month.
                Proposal p = new Proposal{ commanderId = com.id, typeId = UnityEngine.Random.Range(0, tlevel) };
                if (tlevel == 1)
                {
                    p.goods = UnityEngine.Random.Range(0, 2);
                }
                else if (tlevel == 2)
                {
                    p.goods = UnityEngine.Random.Range(0, 4);
                }
                else if (tlevel == 3)
                {
                    p.goods = UnityEngine.Random.Range(0, 6);
                }
                p.location = tPlanet.id;
                p.paybackTime = Controller.month + 3 + p.typeId;
                // Goods 0–1 invest 2000 at 150 percent, 2–3 invest 3500 at 175 and 4–5 invest 5000
                // at 200. typeId 1 multiplies the amount by 1.4 with failRate 25, and typeId 2
                // doubles it with failRate 30. Example: goods 3 with typeId 1 gives 4900 at 175
                // percent.
                int amount = 2000;
                int pRate = 150;
                if (p.goods == 2 || p.goods == 3)
                {
                    amount = 3500;
                    pRate = 175;
                }
                else if (p.goods == 4 || p.goods == 5)
                {
                    amount = 5000;
                    pRate = 200;
                }
                int fRate = 20;
                if (p.typeId == 1)
                {
                    amount = (int)(amount * 1.4);
                    fRate = 25;
                }
                else if (p.typeId == 2)
                {
                    amount *= 2;
                    fRate = 30;
                }
                p.amount = amount;
                p.profitRate = pRate;
                p.failRate = fRate;
                list.Add(p);
                tradingPlanetList.RemoveAt(pn);
                commanderList.RemoveAt(cn);
            }
        }
        return list;
    }

    /// <summary>
    /// 组织投资。
    /// </summary>
    /// <param name="order"></param>
    public void Invest(int order)
    {
        // Adopts proposals[order] as the current investment and pays its amount up front; the
        // player's spend is recorded in investGold.
        currentProposal = proposals[order];
        gold -= currentProposal.amount;
        //记录统计
        if (id == Controller.playFaction)
        {
            Informations.Instance.investGold -= currentProposal.amount;
        }
    }

    /// <summary>
    /// 投资结果的判断。。投资后到下一次经理展示前在此方法中投资。
    /// </summary>
    /// <returns></returns>
    public int CheckInvest()
    {
        // Rolls 1 to 100 against two bands, each widened by the commander's (Intellect − 20) / 10.
        // The first band is 20, 15 or 10 for typeId 0, 1 or 2; the second is 60. A roll inside the
        // first band gives 2, inside the second gives 1, and above both gives 0. Example:
        // Intellect 45 and typeId 1 give bands of 17 and 62, so 1–17 gives 2, 18–79 gives 1 and
        // 80–100 gives 0.
        int bonus = (Informations.Instance.GetCommander(currentProposal.commanderId).Intellect - 20) / 10;
        int typeRate = 20;
        int failRate = 60;
        if (currentProposal.typeId == 1)
        {
            typeRate = 15;
            failRate = 60;
        }
        else if (currentProposal.typeId == 2)
        {
            typeRate = 10;
            failRate = 60;
        }
        typeRate += bonus;
        failRate += bonus;
        int rate = UnityEngine.Random.Range(1, 101);
        if (rate <= typeRate)
        {
            return 2;
        }
        else if (rate <= typeRate + failRate)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
    
    /// <summary>
    /// 投资命令的人回来后调用以返还金钱。
    /// </summary>
    /// <returns>金钱收益</returns>
    public int GetInvestGold(int result)
    {
        // Result 0 returns 40 percent, 1 returns amount × profitRate / 100, and 2 returns one and
        // a half times that; any other result returns the stake unchanged. With 4900 at 175
        // percent these give 1960, 8575 or 12862.
        int amount = currentProposal.amount;
        switch (result)
        {
            case 0:
                amount = amount * 4 / 10;
                break;
            case 1:
                amount = amount * currentProposal.profitRate / 100;
                break;
            case 2:
                amount = amount * currentProposal.profitRate * 15 / 1000;
                break;
        }
        gold += amount;
        if(id == Controller.playFaction)
        {
            Informations.Instance.investGold += amount;
        }
        return amount;
    }
    /// <summary>
    /// 获得向某舰船类型所需破译点数
    /// </summary>
    /// <param name="ut">舰船类型</param>
    /// <returns>破译点</returns>
    public int GetLPneedForDecoding(int ut)
    {
        // Returns −1 when the type has no decoding entry. Otherwise it returns the type's value ×
        // (100 − stored) / 200, so a unit of value 3000 with 40 stored needs 3000 × 60 / 200 =
        // 900.
        int v = -1;
        if (decodingUnits.ContainsKey(ut))
        {
            int p = 100 - decodingUnits[ut];
            v = Informations.Instance.GetUnitTypeData(ut).value * p / 200;
        }
        return v;
    }
    #region 阿克技术出售
    /// <summary>
    /// 获取购买阿克研究知识花费
    /// </summary>
    /// <returns></returns>
    public int GetArkKnowledgeCost()
    {
        // Ten supply per point of Controller.arkKnowledge.
        return Controller.arkKnowledge * 10;
    }
    /// <summary>
    /// 购买阿克研究知识
    /// </summary>
    public void BuyArkKnowledge()
    {
        // A single shared offer: the first faction that can pay sets
        // Controller.isArkKnowledgeSellOut, which blocks every later buyer. The buyer gains
        // arkKnowledge learning points and cost / 1000 arkRelationship, capped at 100; a cost of
        // 5000 supply adds 5.
        int cost = GetArkKnowledgeCost();
        if (!Controller.isArkKnowledgeSellOut)
        {
            if (supply >= cost)
            {
                Controller.isArkKnowledgeSellOut = true;
                supply -= cost;
                learningPoint += Controller.arkKnowledge;
                arkRelationship += cost / 1000;
                if (arkRelationship > 100)
                {
                    arkRelationship = 100;
                }
                if (id == Controller.playFaction)
                {
                    Informations.Instance.tradeSupply -= cost;
                }
            }
        }
    }
    /// <summary>
    /// 获取阿克研究图纸花费
    /// </summary>
    /// <returns></returns>
    public int GetArkBlueprintCost()
    {
        // (rank − 1) × 5000 for the offered unit type, so rank 3 costs 10000; 0 when no blueprint
        // is offered.
        int cost = 0;
        if (Controller.arkBlueprint > 0)
        {
            cost = (Informations.Instance.GetUnitTypeData(Controller.arkBlueprint).rank - 1) * 5000;
        }
        return cost;
    }
    /// <summary>
    /// 购买阿克研究图纸
    /// </summary>
    public void BuyArkBlueprint()
    {
        // Paid in gold and granted through AddBuildableUnits, so the sorted lists, effectType 1
        // policies and collections update as they do for a captured unit.
        int cost = GetArkBlueprintCost();
        if (Controller.arkBlueprint > 0 && !Controller.isArkBlueprintSellOut)
        {
            if (gold >= cost)
            {
                Controller.isArkBlueprintSellOut = true;
                gold -= cost;
                AddBuildableUnits(Controller.arkBlueprint);
                arkRelationship += cost / 1000;
                if (arkRelationship > 100)
                {
                    arkRelationship = 100;
                }
                if (id == Controller.playFaction)
                {
                    Informations.Instance.tradeGold -= cost;
                }
            }
        }
    }
    /// <summary>
    /// 获取阿克研究芯片花费
    /// </summary>
    /// <returns></returns>
    public int GetArkSkillchipCost()
    {
        // 1000 gold for chips 1–20, 3000 for 21–40 and 5000 above 40.
        int cost = 1000;
        if(Controller.arkSkillchip > 40)
        {
            cost = 5000;
        }
        else if(Controller.arkSkillchip > 20)
        {
            cost = 3000;
        }
        return cost;
    }
    /// <summary>
    /// 购买阿克研究芯片
    /// </summary>
    public void BuyArkSkillchip()
    {
        // Adds one of chip Controller.arkSkillchip to chips at index chip minus one, under the
        // same sold-out and relationship rules as the other Ark offers.
        int cost = GetArkSkillchipCost();
        if (!Controller.isArkSkillchipSellOut)
        {
            if (gold >= cost)
            {
                Controller.isArkSkillchipSellOut = true;
                gold -= cost;
                chips[Controller.arkSkillchip -1] ++;
                arkRelationship += cost / 1000;
                if (arkRelationship > 100)
                {
                    arkRelationship = 100;
                }
                if (id == Controller.playFaction)
                {
                    Informations.Instance.tradeGold -= cost;
                }
            }
        }
    }
    #endregion
    public bool HasTaskTo(int targetFactionId)
    {
        // True when this faction's assassination mission targets that faction, or when its
        // mercenary mission's planet is currently in that faction's planets.
        bool check = false;
        if (currentAssassinMission.targetFa == targetFactionId)
        {
            check = true;
        }
        else if (currentMercenaryMission.planetId > 0 
            && Informations.Instance.GetFaction(targetFactionId).planets.Contains(currentMercenaryMission.planetId))
        {
            check = true;
        }
        return check;
    }
    #endregion
}
