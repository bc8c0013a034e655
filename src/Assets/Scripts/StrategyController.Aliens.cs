/*
 * Manages faction 12's fleets on the strategy map. PlaceDragon spawns commander 69 and a ring of
 * escort fleets at an invade point, IAlienKilledCheck decides what follows when an alien fleet is
 * defeated, and the reborn coroutines bring defeated commanders back. Every spawn uses the same
 * steps: build a Fleet, AddSortFleet it into its faction, instantiate the fleet prefab under
 * fleetList, link fleet and MapFleetController both ways, position it with PointtoPos, and record
 * it on its strategy point so later ring searches treat that cell as taken. Defeated commanders
 * other than 69 wait in Informations.Instance.alienRogueList with a month value.
 * IApostleRebornCheck revives one whose value is at or below zero, and IBlackReborn turns an
 * existing fleet into a commander 69 fleet once Controller.blackDragonDead is set. Each coroutine
 * yields on its dialogue coroutines, so each line of talk finishes before the state changes that
 * follow it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class StrategyController : StateMachine
{
    /// <summary>
    /// Spawns commander 69 for faction 12 at Informations.alienInvadePoint indexed by
    /// Controller.alienDirection, then handles ids 75 to 82. Ids 76 and 82 are queued in
    /// alienRogueList instead of placed, and each of the other six goes on a random empty cell of
    /// the nearest ring, radius 1 to 4, around the same point.
    /// </summary>
    public void PlaceDragon()
    {
        // The invade point is stored as floats, and the int casts truncate toward zero, so 3.7
        // becomes 3.
        BiasPoint p = new BiasPoint((int)Informations.alienInvadePoint[Controller.alienDirection].x, (int)Informations.alienInvadePoint[Controller.alienDirection].y);
        Faction alien = Informations.Instance.GetFaction(12);
        // The last constructor argument is true here and in the escort loop, and false for every
        // other fleet built in this file.
        Fleet f = new Fleet(12, 69, p, 0, true);
        alien.AddSortFleet(f);
        GameObject fleetObject = Instantiate(Resources.Load("Prefabs/Strategy/fleet")) as GameObject;
        fleetObject.transform.SetParent(fleetList, false);
        fleetObject.GetComponent<MapFleetController>().fleet = f;
        f.controller = fleetObject.GetComponent<MapFleetController>();
        fleetObject.GetComponent<RectTransform>().localPosition = PointtoPos(f.point);
        // Registering the fleet on its grid cell is what makes the ring searches below skip this
        // cell.
        GetStrategyPoint(f.point).fleet = f;
        fleetObject.GetComponent<MapFleetController>().Show();

        // Covers ids 75 through 82, eight in all; only 76 and 82 take the rogue path.
        for (int i = 75; i < 83; i++)
        {
            int id = i;
            if (i == 76 || i == 82)
            {
                // These two enter the rogue list with 3 as their month value, so they can only
                // appear later through IApostleRebornCheck once their entry is at or below zero.
                Rogue rogue = new Rogue(id, 3);
                Informations.Instance.alienRogueList.Add(rogue);
            }
            else
            {
                // Rings are tried from radius 1 outwards, and the break stops the search at the
                // first ring with any free cell, so each escort lands as close to p as possible.
                // If all four rings are full, that id gets neither a fleet nor a rogue entry.
                for (int j = 1; j <= 4; j++)
                {
                    List<BiasPoint> circle = GetCircle(p, j, false);
                    List<BiasPoint> blankPoints = new List<BiasPoint>();
                    foreach (BiasPoint q in circle)
                    {
                        // Each placed escort registers itself on its cell, so later ids skip cells
                        // taken earlier in this same loop.
                        if (GetStrategyPoint(q).fleet == null)
                        {
                            blankPoints.Add(q);
                        }
                    }
                    if (blankPoints.Count > 0)
                    {
                        // Random.Range with int bounds excludes the upper bound, so the index runs
                        // from 0 to Count-1.
                        BiasPoint bp = blankPoints[UnityEngine.Random.Range(0, blankPoints.Count)];
                        Fleet fleet = new Fleet(12, id, bp, 0, true);
                        alien.AddSortFleet(fleet);
                        GameObject fleetObject2 = Instantiate(Resources.Load("Prefabs/Strategy/fleet")) as GameObject;
                        fleetObject2.transform.SetParent(fleetList, false);
                        fleetObject2.GetComponent<MapFleetController>().fleet = fleet;
                        fleet.controller = fleetObject2.GetComponent<MapFleetController>();
                        fleetObject2.GetComponent<RectTransform>().localPosition = PointtoPos(fleet.point);
                        GetStrategyPoint(fleet.point).fleet = fleet;
                        fleetObject2.GetComponent<MapFleetController>().Show();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Coroutine run after an alien fleet is defeated, with enemyFactionIds as the factions it
    /// checks against. The result depends on the fleet's faction status. At 7 or above, only this
    /// fleet is dropped. At 4, one of the branches below clears the faction. At 2, commander 69 and
    /// other commanders are handled separately. Any other status does nothing.
    /// </summary>
    private IEnumerator IAlienKilledCheck(Fleet fleet, List<int> enemyFactionIds)
    {
        Faction alien = Informations.Instance.GetFaction(fleet.faction);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        int leader = player.leader;
        int counsellor = player.GetCounsellor();
        int marshal = player.GetMarshal();
        int treasurer = player.GetTreasurer();
        string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
        if (alien.factionStatus >= 7)
        {
            alien.fleets.Remove(fleet);
        }
        else if (alien.factionStatus == 4)
        {
            // Scans from the last id backwards and stops at the first faction that either has
            // factionStatus 2 or is faction 10, so that one faction decides. Example: ids [3, 10],
            // with faction 3 at status 2 and faction 10 not at status 2, gives hasBrieflyBattle,
            // because index 1 is seen first. Ids [10, 3] give hasMastersWar.
            bool hasMastersWar = false;
            bool hasBrieflyBattle = false;
            int enemyFactionCount = enemyFactionIds.Count;
            if (enemyFactionCount > 0)
            {
                for (int i = enemyFactionCount - 1; i >= 0; i--)
                {
                    Faction enemyFaction = Informations.Instance.GetFaction(enemyFactionIds[i]);
                    // The status test comes before the id test, so faction 10 at status 2 sets
                    // hasMastersWar.
                    if (enemyFaction.factionStatus == 2)
                    {
                        hasMastersWar = true;
                        break;
                    }

                    if (enemyFaction.id == 10)
                    {
                        hasBrieflyBattle = true;
                        break;
                    }
                }
            }

            if (hasMastersWar)
            {

                // The counsellor line is skipped when the player's own faction is at status 2.
                if (player.factionStatus != 2)
                {
                    yield return StartCoroutine(dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5894, leaderTitle), true));
                   
                }
                // Ending the faction takes the same four writes in every closing branch below:
                // empty fleets, status -1, and zero for arkPlanet and arkLeavingMonth.
                alien.fleets.Clear();
                alien.factionStatus = -1;
                Controller.arkPlanet = 0;
                Controller.arkLeavingMonth = 0;
            }
            else if (hasBrieflyBattle)
            {
                // Only a player controlling faction 10 gets the scripted event and a choice. Any
                // other player goes to the else branch, which rewards faction 10 without asking.
                if (Controller.playFaction == 10)
                {
                    int answer = -1;
                    eventShow.gameObject.SetActive(true);
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 55));
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlayBackgroundMusic("Music/Event");
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5851, leaderTitle), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5852), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5853), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5854), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5855), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5856), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5857), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5858), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5859), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5860), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5861), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5862), false));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5863), false));
                    yield return StartCoroutine(dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5864), 5865, 5866));
                    // The listeners are attached after the TalkTwoButton coroutine finishes. Then
                    // answer is polled once per frame by yield return 0 until a click sets it to 1
                    // for ok or 0 for cancel.
                    dialogueCtrl.okButton.onClick.AddListener(delegate () {
                        answer = 1;
                    });
                    dialogueCtrl.cancelButton.onClick.AddListener(delegate () {
                        answer = 0;
                    });
                    answer = -1;
                    while (answer == -1)
                    {
                        yield return 0;
                    }
                    // RemoveAllListeners clears every handler on both buttons, not only these two,
                    // so later dialogues start with no listeners on okButton and cancelButton.
                    dialogueCtrl.okButton.onClick.RemoveAllListeners();
                    dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                    if (answer == 1)
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5867), false));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5868, leaderTitle), false));
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5869), false));
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5870), false));
                        alien.fleets.Clear();
                        alien.factionStatus = -1;
                        Controller.arkPlanet = 0;
                        Controller.arkLeavingMonth = 0;
                        // The new fleet goes on the cell of the player's greatest planet if it is
                        // free, else on a random free cell of the nearest ring within radius 4. If
                        // no cell is free, no fleet is made, but the rest of this branch still
                        // runs.
                        BiasPoint p = Informations.Instance.GetPlanet(player.GetGreatestPlanet()).point;
                        if (GetStrategyPoint(p).fleet == null)
                        {
                            // Commander 55 joins the player's own faction, with the last flag
                            // false.
                            Fleet fleet2 = new Fleet(Controller.playFaction, 55, p, 0, false);
                            player.AddSortFleet(fleet2);
                            GameObject fleetObject = Instantiate(Resources.Load("Prefabs/Strategy/fleet")) as GameObject;
                            fleetObject.transform.SetParent(fleetList, false);
                            fleetObject.GetComponent<MapFleetController>().fleet = fleet2;
                            fleet2.controller = fleetObject.GetComponent<MapFleetController>();
                            fleetObject.GetComponent<RectTransform>().localPosition = PointtoPos(fleet2.point);
                            GetStrategyPoint(fleet2.point).fleet = fleet2;
                            fleetObject.GetComponent<MapFleetController>().Show();
                        }
                        else
                        {
                            for (int j = 1; j <= 4; j++)
                            {
                                int radius = j;
                                List<BiasPoint> circle = GetCircle(p, radius, false);
                                List<BiasPoint> blankPoints = new List<BiasPoint>();
                                foreach (BiasPoint bp in circle)
                                {
                                    if (GetStrategyPoint(bp).fleet == null)
                                    {
                                        blankPoints.Add(bp);
                                    }
                                }
                                if (blankPoints.Count > 0)
                                {
                                    BiasPoint newPos = blankPoints[UnityEngine.Random.Range(0, blankPoints.Count)];
                                    Fleet fleet2 = new Fleet(Controller.playFaction, 55, newPos, 0, false);
                                    player.AddSortFleet(fleet2);
                                    GameObject fleetObject2 = Instantiate(Resources.Load("Prefabs/Strategy/fleet")) as GameObject;
                                    fleetObject2.transform.SetParent(fleetList, false);
                                    fleetObject2.GetComponent<MapFleetController>().fleet = fleet2;
                                    fleet2.controller = fleetObject2.GetComponent<MapFleetController>();
                                    fleetObject2.GetComponent<RectTransform>().localPosition = PointtoPos(fleet2.point);
                                    GetStrategyPoint(fleet2.point).fleet = fleet2;
                                    fleetObject2.GetComponent<MapFleetController>().Show();
                                    break;
                                }
                            }
                        }
                        // Called after every list change in this branch, including the alien
                        // clear, so both see the final state.
                        CreateFleets();
                        CreatePlanets();
                        // Grants the first commander collection entry that is not yet owned and
                        // has commander 55 and need 0. The break limits this to one entry per run.
                        for (int i = 0; i < Informations.commanderCollectionCount; i++)
                        {
                            CollectionCommander ccd = Informations.Instance.GetCollectionCommander(i);
                            if (!Controller.commanderCollections[i] && ccd.commander == 55 && ccd.need == 0)
                            {
                                RecordController.GainCommanderCollection(i);
                                break;
                            }
                        }
                        // Event 44 is set directly, without the already-set check used for event
                        // 17 below.
                        Controller.historyEvents[44] = true;
                        RecordController.GainEventCollection(44);
                    }
                    else
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5871), false));
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5872), false));
                        // Declining still ends the alien faction; ModifyPrestige(100) on the
                        // player replaces the new fleet.
                        player.ModifyPrestige(100);
                        alien.fleets.Clear();
                        alien.factionStatus = -1;
                        Controller.arkPlanet = 0;
                        Controller.arkLeavingMonth = 0;
                    }

                    // Both answers reach these lines, which hide the event and talk UI and pick
                    // music by player.factionSide; side 1, for example, gives
                    // Music/FactionSide1Strategy.
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    SoundController.Instance.PlayBackgroundMusic("Music/FactionSide" + player.factionSide + "Strategy");
                }
                else
                {
                    // A player on any faction other than 10 only hears the counsellor. Faction 10
                    // still gets ModifyPrestige(100), and the alien faction is ended.
                    yield return StartCoroutine(dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5874, leaderTitle), true));
                    Informations.Instance.GetFaction(10).ModifyPrestige(100);
                    alien.fleets.Clear();
                    alien.factionStatus = -1;
                    Controller.arkPlanet = 0;
                    Controller.arkLeavingMonth = 0;
                }
            }
            else
            {
                // With neither condition met, the fleets and ark values are cleared, but
                // factionStatus stays at 4.
                alien.fleets.Clear();
                Controller.arkPlanet = 0;
                Controller.arkLeavingMonth = 0;
            }
        }
        else if(alien.factionStatus == 2)
        {
            // History event 17 is recorded only the first time. The reward goes to
            // enemyFactionIds[0], the first id, unlike the backwards scan used for status 4.
            if(fleet.commander == 69)
            {
                SoundController.Instance.PlayBackgroundMusic("Music/Boss");
                yield return StartCoroutine(dialogueCtrl.Dialogue(264));
                if (!Controller.historyEvents[17])
                {
                    Controller.historyEvents[17] = true;
                    RecordController.GainEventCollection(17);
                }
                if (enemyFactionIds.Count > 0)
                {
                    Faction winner = Informations.Instance.GetFaction(enemyFactionIds[0]);
                    winner.ModifyPrestige(50);
                    // alienKnowledge rises by exactly 1000; prestige changes through
                    // ModifyPrestige(50).
                    winner.alienKnowledge += 1000;
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5072), false));
                    if (winner.id == Controller.playFaction)
                    {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5073), false));
                    }
                    dialogueCtrl.talkUI.SetActive(false);
                }
                // blackDragonDead must be set before IBlackDragonRebornCheck, since that check
                // does nothing unless the flag is true. When the player is faction 12, no revival
                // is tried here.
                alien.fleets.Remove(fleet);
                Controller.blackDragonDead = true;
                if (Controller.playFaction != 12)
                {
                    yield return StartCoroutine(IBlackDragonRebornCheck());
                }
            }
            else
            {
                // Another commander's defeat can start the PlaceDragon sequence. This needs a
                // player not on faction 12, commander 70, StartBlackDragon not yet set, and either
                // no strategyMission or one whose id is not -1.
                if (Controller.playFaction != 12)
                {
                    if(fleet.commander == 70 && !Controller.historyEvents[HistoryEvents.StartBlackDragon])
                    {
                        if (Informations.Instance.strategyMission == null || Informations.Instance.strategyMission.id != -1)
                        {
                            SoundController.Instance.PlayBackgroundMusic("Music/Boss");
                            yield return StartCoroutine(dialogueCtrl.Dialogue(247));
                            // PlaceDragon runs inside this coroutine right after dialogue 247,
                            // before the flag is stored.
                            PlaceDragon();
                            Controller.historyEvents[HistoryEvents.StartBlackDragon] = true;
                            RecordController.GainEventCollection(16);
                        }
                    }
                }
                // The delay is 3, or 1 if any available policy of this faction has effectType 146.
                // The loop does not stop at a match, but any match gives 1.
                int month = 3;
                List<Policy> policies = alien.GetAvailablePolicys();
                if (policies.Count > 0)
                {
                    for (int i = policies.Count - 1; i >= 0; i--)
                    {
                        if(policies[i].effectType == 146)
                        {
                            month = 1;
                        }
                    }
                }
                // The defeated commander is queued for IApostleRebornCheck before its fleet leaves
                // the list.
                Rogue rogue = new Rogue(fleet.commander, month);
                Informations.Instance.alienRogueList.Add(rogue);
                alien.fleets.Remove(fleet);
            }
            // The end check always reads faction 12, while alien above came from fleet.faction.
            Faction alien2 = Informations.Instance.GetFaction(12);
            // Runs after either sub-branch. If IBlackDragonRebornCheck just revived commander 69,
            // blackDragonDead is false again and the faction survives; it ends only with the flag
            // set and an empty fleet list.
            if(Controller.blackDragonDead && alien2.fleets.Count == 0)
            {
                SoundController.Instance.PlayBackgroundMusic("Music/Event");
                Controller.historyEvents[18] = true;
                RecordController.GainEventCollection(18);
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5074), false));
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5075), true));
                alien2.factionStatus = -1;
                // Only a player on faction 12 goes on to ICheckGameEnding.
                if(Controller.playFaction == 12)
                {
                    yield return StartCoroutine(ICheckGameEnding());
                }
            }
        }
    }

    /// <summary>
    /// Revives commander 69 by converting one random faction 12 fleet, at a cost of 10 essence. It
    /// needs blackDragonDead, at least one fleet and essence of 10 or more. Example: essence 14
    /// with three fleets leaves 4, and the pick is index 0, 1 or 2.
    /// </summary>
    public IEnumerator IBlackDragonRebornCheck()
    {
        Faction alien = Informations.Instance.GetFaction(12);
        if (Controller.blackDragonDead && alien.fleets.Count > 0 && alien.essence >= 10)
        {
            alien.essence -= 10;
            int fleetCount = alien.fleets.Count;
            int i = UnityEngine.Random.Range(0, fleetCount);
            Fleet fleet = alien.fleets[i];
            yield return StartCoroutine(IBlackReborn(fleet.commander));
        }
    }

    /// <summary>
    /// Replaces the last faction 12 fleet led by apostle with a new commander 69 fleet on the same
    /// cell, and moves all but the first unit into it. It then removes the old fleet from the map,
    /// clears blackDragonDead and queues the displaced commander for revival.
    /// </summary>
    public IEnumerator IBlackReborn(int apostle)
    {                                
        Faction alien = Informations.Instance.GetFaction(12);
        int count = alien.fleets.Count;
        int index = 0;
        // Scans from the end. If no fleet has this commander, index stays 0 and fleets[0] is the
        // one converted.
        for(int j = count - 1; j >= 0; j--)
        {
            int k = j;
            if(alien.fleets[j].commander == apostle)
            {
                index = k;
                break;
            }
        }
        Fleet fleet = alien.fleets[index];
        Commander co = Informations.Instance.GetCommander(apostle);
        yield return StartCoroutine(dialogueCtrl.TalkShort(apostle, LanguageCollect.Instance.GetMenuName(5076), false));
        yield return StartCoroutine(dialogueCtrl.TalkShort(69, LanguageCollect.Instance.GetMenuName(5077), false));
        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5078, LanguageCollect.Instance.GetMenuName(co.name)), true));
        BiasPoint p = fleet.point;
        Fleet fleet2 = new Fleet(12, 69, p, 0, false);
        // Uses count read before any change, which still matches the list because nothing has been
        // removed yet.
        for (int j = count - 1; j >= 0; j--)
        {
            int k = j;
            if (alien.fleets[j].commander == co.id)
            {
                alien.fleets.RemoveAt(k);
                break;
            }
        }
        alien.AddSortFleet(fleet2);
        GameObject fleetObject = Instantiate(Resources.Load("Prefabs/Strategy/fleet")) as GameObject;
        fleetObject.transform.SetParent(fleetList, false);
        fleetObject.GetComponent<MapFleetController>().fleet = fleet2;
        fleet2.controller = fleetObject.GetComponent<MapFleetController>();
        fleetObject.GetComponent<RectTransform>().localPosition = PointtoPos(fleet2.point);
        fleetObject.GetComponent<MapFleetController>().Show();
        // The first loop copies units from the last down to index 1, reversing them, and the
        // second walks that copy backwards, so fleet2 receives them in their original order.
        // Example: [A, B, C, D] gives units [D, C, B], fleet2 gets B, C, D, and the old fleet
        // keeps only A.
        List<Unit> units = new List<Unit>();
        if(fleet.units.Count > 1)
        {
            for(int i = fleet.units.Count - 1; i >= 1; i--)
            {
                Unit unit = fleet.units[i];
                units.Add(unit);
                fleet.units.Remove(unit);
            }
            for(int i = units.Count - 1; i >= 0; i--)
            {
                Unit unit = units[i];
                fleet2.units.Add(unit);
            }
        }
        // The old fleet's point becomes (-1, -1) and its map object is destroyed, since fleet2 now
        // stands on the same cell.
        fleet.point = new BiasPoint(-1, -1);
        Destroy(fleet.controller.gameObject);
        // The cell is written only now, replacing the old fleet's entry with fleet2.
        GetStrategyPoint(fleet2.point).fleet = fleet2;
        // Same delay rule as in IAlienKilledCheck: 3, or 1 with an available effectType 146
        // policy.
        int month = 3;
        List<Policy> policies = alien.GetAvailablePolicys();
        if (policies.Count > 0)
        {
            for (int i = policies.Count - 1; i >= 0; i--)
            {
                if (policies[i].effectType == 146)
                {
                    month = 1;
                }
            }
        }
        Controller.blackDragonDead = false;
        // fleet is the old fleet, so the commander just displaced enters the rogue list.
        Rogue rogue = new Rogue(fleet.commander, month);
        Informations.Instance.alienRogueList.Add(rogue);
    }

    /// <summary>
    /// Revives at most one queued commander per call, only while blackDragonDead is false and
    /// StartBlackDragon is set. Entries at or below zero are eligible, and one is picked at random
    /// if faction 12 has at least 5 essence, which it pays.
    /// </summary>
    public IEnumerator IApostleRebornCheck()
    {
        if(!Controller.blackDragonDead && Controller.historyEvents[HistoryEvents.StartBlackDragon])
        {
            Faction alien = Informations.Instance.GetFaction(12);
            List<int> rogueIndexList = new List<int>();
            if (Informations.Instance.alienRogueList.Count > 0)
            {
                // j holds the list count, read once before the loop.
                for (int j = Informations.Instance.alienRogueList.Count, m = 0; m < j; m++)
                {
                    if (Informations.Instance.alienRogueList[m].month <= 0)
                    {
                        int i = m;
                        rogueIndexList.Add(i);
                    }
                }
            }
            int rogueIndexCount = rogueIndexList.Count;
            if (rogueIndexCount > 0 && alien.essence >= 5)
            {
                alien.essence -= 5;
                // Example: eligible indices [0, 3] give 0 or 3 with equal chance, and that entry's
                // id is passed on.
                int index = rogueIndexList[UnityEngine.Random.Range(0, rogueIndexCount)];
                int apostle = Informations.Instance.alienRogueList[index].id;
                yield return StartCoroutine(IApostleReborn(apostle));
            }
        }
    }

    /// <summary>
    /// Removes apostle's rogue entry and places a new faction 12 fleet for it, with lost set to 0,
    /// near commander 69's fleet, then calls CreateFleets and CreatePlanets. Expects alien.fleets
    /// to hold at least one fleet, since fleets[0] is read.
    /// </summary>
    public IEnumerator IApostleReborn(int apostle)
    {
        Faction alien = Informations.Instance.GetFaction(12);
        Commander co = Informations.Instance.GetCommander(apostle);
        yield return StartCoroutine(dialogueCtrl.TalkShort(apostle, LanguageCollect.Instance.GetMenuName(5807), false));
        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5808, LanguageCollect.Instance.GetMenuName(co.name)), true));
        // Only the last matching entry is removed, so a second entry with the same id stays
        // queued.
        for(int j = Informations.Instance.alienRogueList.Count - 1; j >= 0; j--)
        {
            int k = j;
            if(Informations.Instance.alienRogueList[j].id == apostle)
            {
                Informations.Instance.alienRogueList.RemoveAt(k);
                break;
            }
        }
        // Anchors on fleets[0] if its commander is 69. Otherwise it uses the last fleet from index
        // 1 up with commander 69, and if there is none, fleets[0]'s point stays.
        BiasPoint p = alien.fleets[0].point;
        if (alien.fleets[0].commander != 69)
        {
            for (int i = alien.fleets.Count - 1; i >= 1; i--)
            {
                if (alien.fleets[i].commander == 69)
                {
                    p = alien.fleets[i].point;
                    break;
                }
            }
        }
        // Same nearest-ring search as PlaceDragon. If every ring up to radius 4 is full, no fleet
        // is placed, while the essence and the rogue entry are already gone.
        for (int j = 1; j <= 4; j++)
        {
            int radius = j;
            List<BiasPoint> circle = GetCircle(p, radius, false);
            List<BiasPoint> blankPoints = new List<BiasPoint>();
            foreach (BiasPoint bp in circle)
            {
                if (GetStrategyPoint(bp).fleet == null)
                {
                    blankPoints.Add(bp);
                }
            }
            if (blankPoints.Count > 0)
            {
                BiasPoint newPos = blankPoints[UnityEngine.Random.Range(0, blankPoints.Count)];
                Fleet fleet = new Fleet(12, apostle, newPos, 0, false);
                fleet.lost = 0;
                alien.AddSortFleet(fleet);
                GameObject fleetObject = Instantiate(Resources.Load("Prefabs/Strategy/fleet")) as GameObject;
                fleetObject.transform.SetParent(fleetList, false);
                fleetObject.GetComponent<MapFleetController>().fleet = fleet;
                fleet.controller = fleetObject.GetComponent<MapFleetController>();
                fleetObject.GetComponent<RectTransform>().localPosition = PointtoPos(fleet.point);
                GetStrategyPoint(fleet.point).fleet = fleet;
                fleetObject.GetComponent<MapFleetController>().Show();
                break;
            }
        }
        CreateFleets();
        CreatePlanets();
    }
}
