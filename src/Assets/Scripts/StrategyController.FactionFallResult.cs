/*
 * Resolves a faction's fall as a coroutine that waits on each dialogue and fleet step in turn.
 * IFactionFallResult has two paths chosen by diplomacy: the diplomacy path gives every planet of
 * the defeated faction to the winner, costs the winner 50 prestige and calls FactionFleetOut,
 * while the other path plays its own dialogue set. Both then take over, record or destroy the
 * defeated fleets, set the defeated factionStatus to -1 and, for a winner of status 1, grant a
 * unit chosen by GetOtherUnit. A shared tail cleans up a side-7 faction, rebuilds fleets and
 * planets and runs the event and mission checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyController : StateMachine
{
    /// <summary>
    /// Each yield return waits for the started coroutine to end, so talks, reports and fleet
    /// removals happen one after another in this order.
    /// </summary>
    public IEnumerator IFactionFallResult(int winFaction, int defeatFaction, bool diplomacy)
    {
        var winner = Informations.Instance.GetFaction(winFaction);
        Faction defeat = Informations.Instance.GetFaction(defeatFaction);
        string winFactionName = LanguageCollect.Instance.GetMenuName(winner.name);
        string winLeaderName = LanguageCollect.Instance.GetMenuName(winner.leaderTitle);
        // Read at entry because defeat.factionStatus is overwritten with -1 before the event check
        // at the end.
        bool hasEvent = false;
        if (defeat.factionStatus == 1)
        {
            hasEvent = true;
        }
        string title;
        if (diplomacy)
        {
            // Only the leader-2 branch and the switch set title, so a defeatFaction with no case,
            // such as 12, keeps this value when TalkShort runs.
            title = "";
            // Only the first matching case speaks: leader 2 under a winner whose side is not 1,
            // then factions 38 to 40, then any other leader, by faction id.
            if (winner.factionSide != 1 && defeat.leader == 2)
            {
                title = LanguageCollect.Instance.GetMenuName(4895, winFactionName, winLeaderName);
                yield return StartCoroutine(dialogueCtrl.TalkShort(defeat.leader, title, false));
            }
            else if (defeat.id >= 38 && defeat.id <= 40)
            {
                yield return StartCoroutine(dialogueCtrl.TalkShort(defeat.leader, LanguageCollect.Instance.GetMenuName(6243, winLeaderName), false));
            }
            else if (defeat.leader != 2)
            {
                switch (defeatFaction)
                {
                    case 1:
                        title = LanguageCollect.Instance.GetMenuName(4896, winLeaderName);
                        break;
                    case 2:
                        title = LanguageCollect.Instance.GetMenuName(4897);
                        break;
                    case 3:
                        title = LanguageCollect.Instance.GetMenuName(4898);
                        break;
                    case 4:
                        title = LanguageCollect.Instance.GetMenuName(4899);
                        break;
                    case 5:
                        title = LanguageCollect.Instance.GetMenuName(4900, winLeaderName);
                        break;
                    case 6:
                        title = LanguageCollect.Instance.GetMenuName(4901, winLeaderName);
                        break;
                    case 7:
                        title = LanguageCollect.Instance.GetMenuName(4902, winLeaderName);
                        break;
                    case 8:
                        title = LanguageCollect.Instance.GetMenuName(4903, winLeaderName);
                        break;
                    case 9:
                        title = LanguageCollect.Instance.GetMenuName(4904);
                        break;
                    case 10:
                        title = LanguageCollect.Instance.GetMenuName(4905);
                        break;
                    case 11:
                        title = LanguageCollect.Instance.GetMenuName(4906);
                        break;
                    case 13:
                        title = LanguageCollect.Instance.GetMenuName(4907, winLeaderName);
                        break;
                    case 14:
                        title = LanguageCollect.Instance.GetMenuName(4908, winLeaderName);
                        break;
                }
                yield return StartCoroutine(dialogueCtrl.TalkShort(defeat.leader, title, false));
            }
            string reportTitle = LanguageCollect.Instance.GetMenuName(3338, LanguageCollect.Instance.GetMenuName(winner.name), LanguageCollect.Instance.GetMenuName(defeat.name));
            yield return StartCoroutine(dialogueCtrl.ReportFactionFall(defeatFaction, reportTitle));
            // Each planet's owner becomes the winner and it is added to winner.planets;
            // ICheckPlanetMission ends for one planet before the next is changed.
            foreach (int num in defeat.planets)
            {
                Informations.Instance.GetPlanet(num).faction = winFaction;
                winner.planets.Add(num);
                yield return StartCoroutine(ICheckPlanetMission(num));
            }
            // Annexing costs the winner 50 prestige.
            winner.ModifyPrestige(-50);
            // Walks from the last fleet down so that, if a step removes the current fleet from
            // defeat.fleets, none is skipped.
            for (int i = defeat.fleets.Count - 1; i >= 0; i--)
            {
                Fleet fleet = defeat.fleets[i];
                // A side-1 winner takes a fleet commanded by 2 over intact through AddSortFleet
                // and sets isCatchPriness; every other fleet is destroyed below.
                if (winner.factionSide == 1 && fleet.commander == 2)
                {
                    isCatchPriness = true;
                    winner.AddSortFleet(fleet);
                    fleet.faction = winner.id;
                }
                else
                {
                    // The leader of a status-1 faction is cleared from the first imperialRanks
                    // slot holding them, and their fleet is still destroyed after.
                    if (defeat.factionStatus == 1 && defeat.fleets[i].commander == defeat.leader)
                    {
                        for (int num2 = 0; num2 < Informations.rankNum; num2++)
                        {
                            if (Informations.Instance.imperialRanks[num2] == defeat.leader)
                            {
                                Informations.Instance.imperialRanks[num2] = 0;
                                break;
                            }
                        }
                    }
                    else if (defeat.factionStatus == 1)
                    {
                        // This branch sees only non-leaders, since the leader took the branch
                        // above, so every other commander of a status-1 faction becomes the
                        // winner's prisoner; other statuses record nothing.
                        if (defeat.fleets[i].commander != defeat.leader || defeat.factionStatus == 3)
                        {
                            winner.prisoners.Add(fleet.commander);
                        }
                    }
                    // The winner's id is the only entry of the list passed to IFleetDestory.
                    yield return StartCoroutine(IFleetDestory(fleet, new List<int>
                {
                   winner.id
                }, false));
                }
            }
            // Clear also drops fleets taken over above, whose faction is now the winner's id.
            defeat.fleets.Clear();
            defeat.DiplomacyDie();
            defeat.factionStatus = -1;
            FactionFleetOut(winFaction);

            // Only a winner of status 1 gains a unit; GetOtherUnit returns 0 when none qualifies,
            // and the counsellor's report plays only when the winner is the player.
            if (winner.factionStatus == 1)
            {
                int otherUnit = GetOtherUnit(winner, defeat);
                if (otherUnit > 0)
                {
                    winner.AddBuildableUnits(otherUnit);
                    if (winFaction == Controller.playFaction)
                    {
                        string unitReport = LanguageCollect.Instance.GetMenuName(3337, LanguageCollect.Instance.GetMenuName(winner.leaderTitle), LanguageCollect.Instance.GetMenuName(defeat.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(otherUnit).name));
                        yield return StartCoroutine(dialogueCtrl.ReportBlueprint(winner.GetCounsellor(), otherUnit, unitReport));
                    }
                }

            }
        }
        else
        {
            // The first matching case picks the talk: a rebel winner, with another line when the
            // player is the one defeated, then a winner of status 2, the leader-2 case, factions
            // 38 to 40, and last the defeated faction's battleFallDialogue when above 0.
            if (winner.factionStatus == FactionStatus.Rebel)
            {
                if (defeatFaction == Controller.playFaction)
                {
                    yield return StartCoroutine(dialogueCtrl.TalkShort(defeat.leader, LanguageCollect.Instance.GetMenuName(4012), true));
                }
                else
                {
                    Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
                    yield return StartCoroutine(dialogueCtrl.TalkShort(playFaction.GetTreasurer(), LanguageCollect.Instance.GetMenuName(4011, LanguageCollect.Instance.GetMenuName(defeat.name)), true));
                }
            }
            else if (winner.factionStatus == 2)
            {
                yield return StartCoroutine(dialogueCtrl.TalkShort(defeat.leader, LanguageCollect.Instance.GetMenuName(5425), true));
            }
            else if (winner.factionSide != 1 && defeat.leader == 2)
            {
                yield return StartCoroutine(dialogueCtrl.Dialogue(191));
            }
            else if (defeat.id >= 38 && defeat.id <= 40)
            {
                string leaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defeat.leader).name);
                yield return StartCoroutine(dialogueCtrl.TalkShort(defeat.leader, LanguageCollect.Instance.GetMenuName(6239), false));
                yield return StartCoroutine(dialogueCtrl.TalkShort(defeat.leader, LanguageCollect.Instance.GetMenuName(6240), false));
                yield return StartCoroutine(dialogueCtrl.TalkShort(defeat.leader, LanguageCollect.Instance.GetMenuName(6241), false));
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6242, leaderName), false));
            }
            else if (defeat.leader != 2 && defeat.battleFallDialogue > 0)
            {
                yield return StartCoroutine(dialogueCtrl.Dialogue(defeat.battleFallDialogue));
            }
            // Unlike the diplomacy path, this path reassigns no planets and calls neither
            // ModifyPrestige nor FactionFleetOut.
            title = LanguageCollect.Instance.GetMenuName(3339, LanguageCollect.Instance.GetMenuName(winner.name), LanguageCollect.Instance.GetMenuName(defeat.name));
            yield return StartCoroutine(dialogueCtrl.ReportFactionFall(defeatFaction, title));
            for (int i = defeat.fleets.Count - 1; i >= 0; i--)
            {
                Fleet fleet = defeat.fleets[i];
                if (winner.factionSide == 1 && fleet.commander == 2)
                {
                    isCatchPriness = true;
                    winner.AddSortFleet(fleet);
                    fleet.faction = winner.id;
                }
                else
                {
                    if (defeat.factionStatus == 1 && defeat.fleets[i].commander == defeat.leader)
                    {
                        for (int num3 = 0; num3 < Informations.rankNum; num3++)
                        {
                            if (Informations.Instance.imperialRanks[num3] == defeat.leader)
                            {
                                Informations.Instance.imperialRanks[num3] = 0;
                                break;
                            }
                        }
                    }
                    else if (defeat.factionStatus == 1 && fleet.commander != defeat.leader || defeat.factionStatus == 3)
                    {

                        // Those commanders go by winner status: 7 and above adds a Rogue with 1 to
                        // rogueList, 2 clears their first imperialRanks slot, any other makes them
                        // prisoners.
                        if (winner.factionStatus >= 7)
                        {
                            Informations.Instance.rogueList.Add(new Rogue(fleet.commander, 1));
                        }
                        else if (winner.factionStatus == 2)
                        {
                            for (int j = 0; j < Informations.rankNum; j++)
                            {
                                if(Informations.Instance.imperialRanks[j] == fleet.commander)
                                {
                                    Informations.Instance.imperialRanks[j] = 0;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            winner.prisoners.Add(fleet.commander);
                        }
                    }
                    yield return StartCoroutine(IFleetDestory(fleet, new List<int> { 
                        winner.id
                    }, false)); 
                }
            }
            defeat.factionStatus = -1;
            defeat.fleets.Clear();
            defeat.DiplomacyDie();
            if (winner.factionStatus == 1)
            {
                int otherUnit = GetOtherUnit(winner, defeat);
                if (otherUnit > 0)
                {
                    winner.AddBuildableUnits(otherUnit);
                    if (winFaction == Controller.playFaction)
                    {
                        string unitReport = LanguageCollect.Instance.GetMenuName(3337, LanguageCollect.Instance.GetMenuName(winner.leaderTitle), LanguageCollect.Instance.GetMenuName(defeat.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(otherUnit).name));
                        yield return StartCoroutine(dialogueCtrl.ReportBlueprint(winner.GetCounsellor(), otherUnit, unitReport));
                    }
                }
            }
        }
        // A defeated faction of side 7 loses its agent flag on every planet, and each fleet of
        // faction 35 whose fromFaction is the defeated one is destroyed with an empty list.
        if (defeat.factionSide == 7)
        {
            for(int i = 0; i < Informations.planetNum; i++)
            {
                defeat.planetAgents[i] = false;
            }
            var freeman = Informations.Instance.GetFaction(35);
            if(freeman.fleets.Count > 0)
            {
                for (int i = freeman.fleets.Count - 1; i >= 0; i--)
                {
                    Fleet fleet = freeman.fleets[i];
                    if (fleet.fromFaction == defeat.id)
                    {
                        yield return StartCoroutine(IFleetDestory(fleet, new List<int>(), false));
                    }
                }
            }
        }
        // Runs after every ownership and fleet change, so what these create reflects the final
        // state.
        ClearFocusFleet();
        CreateFleets();
        CreatePlanets();
        if (hasEvent)
        {
            yield return StartCoroutine(IFactionFallEventCheck(winFaction, defeatFaction));
        }
        // A fallen imperialFoe is reset to 0.
        if (defeatFaction == Controller.imperialFoe)
        {
            Controller.imperialFoe = 0;
        }
        // ICheckMissionHost runs last with the defeated faction's id.
        yield return StartCoroutine(ICheckMissionHost(defeatFaction));
    }

    /// <summary>
    /// Picks at random one fort or unit type the defeated faction can build and the winner cannot,
    /// of rank above 1; returns 0 when none qualifies.
    /// </summary>
    private int GetOtherUnit(Faction winner, Faction defeat)
    {
        int result = 0;
        List<int> list = new List<int>();
        List<int> list2 = new List<int>();
        // list2 holds every fort and unit the winner can already build; both of the defeated
        // faction's lists are checked against it.
        list2.AddRange(winner.buildableForts);
        list2.AddRange(winner.buildableUnits);
        for (int i = defeat.buildableForts.Count - 1; i >= 0; i--)
        {
            int num = defeat.buildableForts[i];
            if (!list2.Contains(num))
            {
                UnitTypeData unitTypeData = Informations.Instance.GetUnitTypeData(num);
                // Forts qualify only with organism 0.
                if (unitTypeData.rank > 1 && unitTypeData.organism == 0)
                {
                    list.Add(num);
                }
            }
        }
        for (int j = defeat.buildableUnits.Count - 1; j >= 0; j--)
        {
            int num2 = defeat.buildableUnits[j];
            if (!list2.Contains(num2))
            {
                UnitTypeData unitTypeData2 = Informations.Instance.GetUnitTypeData(num2);
                if (unitTypeData2.rank > 1)
                {
                    // Units qualify with organism 0, or as type 102 whatever its organism.
                    if (unitTypeData2.organism == 0 || unitTypeData2.id == 102)
                    {
                        list.Add(num2);
                    }
                }
            }
        }

        int count = list.Count;
        if (count > 0)
        {
            // Random.Range on ints excludes the upper bound, so indexes 0 to count - 1 come up.
            // Example: the defeated faction builds units 5, 7 and 9, the winner already builds 7
            // and 9 has rank 1, so list is [5] and 5 is returned; a type in both defeated lists is
            // added twice, doubling its chance.
            result = list[UnityEngine.Random.Range(0, count)];
        }
        return result;
    }
}
