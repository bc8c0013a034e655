/*
 * Plays the scripted story scenes that follow one faction defeating another on the strategy map,
 * then applies their lasting effects. IFactionFallEventCheck is a coroutine that takes the winning
 * and defeated faction ids and tests an ordered chain of conditions. It runs at most one branch:
 * fixed winner/loser pairs, a side-1 win over the current imperial foe, faction 1 beating 2 or 2
 * beating 1, or a capture flagged through the shared isCatchPriness field. Each branch plays
 * awaited dialogue through dialogueCtrl, then edits Faction, Informations and Controller state,
 * and ends by marking and recording a history event. When the player owns the deciding faction a
 * two-button prompt is polled each frame; otherwise a coin flip decides. Some outcomes split
 * faction 13 or 14 off the winner, handing it fleets and planets before the map is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyController : StateMachine {
    /// <summary>
    /// Coroutine, so it has to be started with StartCoroutine or yielded from another coroutine,
    /// and every dialogue step inside is a nested coroutine awaited in order. The if/else-if chain
    /// is tested top to bottom and only the first match runs. For example, winFaction 6 over 5
    /// plays the scripted scene even if 6 is on side 1 and 5 is the imperial foe. If no condition
    /// matches, nothing is shown and no state changes.
    /// </summary>
    private System.Collections.IEnumerator IFactionFallEventCheck(int winFaction, int defeatFaction) {
        // Holds the current choice: -1 means none yet, 1 the confirm button, 0 the cancel button.
        // The click delegates capture this local, so a click reaches the polling loops by writing
        // it. The same variable is reused by every prompt within one run, which is why each prompt
        // resets it before waiting.
        int answer = -1;
        // winner is mutated in place by most branches (name, leader, prestige, fleets, planets),
        // so later reads of its fields inside a branch see those edits.
        Faction winner = Informations.Instance.GetFaction(winFaction);
        int leader = winner.leader;
        // Default staff picks for the event screen. Several branches overwrite these with the
        // getter overloads given 2 before anything is shown.
        int counsellor = winner.GetCounsellor();
        int marshal = winner.GetMarshal();
        int treasurer = winner.GetTreasurer();
        Commander winLeader = Informations.Instance.GetCommander(winner.leader);
        // These strings are resolved once, up front, and formatted into lines later. They keep the
        // names from before any rename: a closing line shown after winner.name changes still
        // carries the old winnerName.
        string leaderTitle = LanguageCollect.Instance.GetMenuName(winner.leaderTitle);
        string leaderName = LanguageCollect.Instance.GetMenuName(winLeader.name);
        string winnerName = LanguageCollect.Instance.GetMenuName(winner.name);
        Faction defeat = Informations.Instance.GetFaction(defeatFaction);
        string loserName = LanguageCollect.Instance.GetMenuName(defeat.name);
        // loserLeader comes from the defeated faction's leader. The capture branch also compares
        // defeat.leader with 2 to choose between its outcomes.
        Commander loserLeader = Informations.Instance.GetCommander(defeat.leader);
        string loserLeaderName = LanguageCollect.Instance.GetMenuName(loserLeader.name);
        if (winFaction == 11 && defeatFaction == 3) { //凤凰军覆灭纳威，要塞
            // Scene opening used throughout. Enable the event panel, await eventShow.Show with the
            // staff portraits, pause 0.1 s, then switch to the event music before the first spoken
            // line.
            eventShow.gameObject.SetActive(true);
            yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer));
            yield return new WaitForSeconds(0.1f);
            SoundController.Instance.PlayBackgroundMusic("Music/Event");
            // Each RoomTalkShort is yielded, so a line starts only after the previous line's
            // coroutine has finished. The order of these calls is the order the player sees.
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5079)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5080)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5081)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5082)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5083)));
            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5084)));
            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5085)));
            yield return new WaitForSeconds(0.1f);
            // Both the event panel and the talk UI are hidden before the faction is edited, so the
            // later map refresh runs with no dialogue on screen.
            eventShow.gameObject.SetActive(false);
            dialogueCtrl.talkUI.SetActive(false);
            // Renames the faction to menu id 734 and adds 50 prestige. Unlike the next branch,
            // this one calls the full mainCtrl.Show rather than ShowResource, and only when the
            // winner is the player's faction.
            winner.name = 734;
            winner.ModifyPrestige(50);
            if (winner.id == Controller.playFaction) {
                mainCtrl.Show();
            }
            // historyEvents is indexed by event number, and setting an index goes together with
            // GainEventCollection for the same number. Each outcome in this method ends with such
            // a pair for its own event.
            Controller.historyEvents[19] = true;
            RecordController.GainEventCollection(19);
        }
        else if (winFaction == 6 && defeatFaction == 5) { //奥斯塔尔大获全胜，克洛奇
            eventShow.gameObject.SetActive(true);
            yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer));
            yield return new WaitForSeconds(0.1f);
            SoundController.Instance.PlayBackgroundMusic("Music/Event");
            // Menu id 5086 takes leaderTitle as a format argument, so the title resolved at the
            // start is inserted into the marshal's line. 5088 below does the same for the
            // counsellor.
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5086, leaderTitle)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5087)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5088, leaderTitle)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5089)));
            // Only the closing narration depends on whether the player won. The prestige gain and
            // event record after it are the same either way.
            if (Controller.playFaction == winFaction) {
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5091)));
            }
            else {
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5090)));
            }
            yield return new WaitForSeconds(0.1f);
            eventShow.gameObject.SetActive(false);
            dialogueCtrl.talkUI.SetActive(false);
            // This outcome changes no name, fleet or rank. It adds 50 prestige and, for the
            // player, refreshes only the resource display.
            winner.ModifyPrestige(50);
            if (winner.id == Controller.playFaction) {
                mainCtrl.ShowResource();
            }
            Controller.historyEvents[20] = true;
            RecordController.GainEventCollection(20);
        }
        else if (winner.factionSide == 1 && Controller.imperialFoe == defeatFaction) { //帝国派胜利
            // This test does not use fixed ids: it matches any side-1 winner that beats whatever
            // faction Controller.imperialFoe holds. It uses TalkShort without the event panel, and
            // the first line formats in the title, the loser's name and the loser's leader.
            yield return StartCoroutine(dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5092, leaderTitle, loserName, loserLeaderName)));
            yield return StartCoroutine(dialogueCtrl.TalkShort(leader, LanguageCollect.Instance.GetMenuName(5093)));
            // Prestige is added before the narration, so the resource panel refreshed for the
            // player afterwards already includes it.
            winner.ModifyPrestige(50);
            if (winner.id == Controller.playFaction) {
                // The player sees text 5095, which names the loser's leader. Anyone else sees
                // 5094, which also names the winner.
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5095, loserLeaderName), true));
                mainCtrl.ShowResource();
            }
            else {
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5094, winnerName, loserLeaderName), true));
            }

            Controller.historyEvents[21] = true;
            RecordController.GainEventCollection(21);
        }
        else if (winFaction == 1 && defeatFaction == 2 && winner.suzerain <= 0) { //帝国摧毁公主舰队
            // Replaces the default staff with the getters given 2 before the scene opens. The same
            // three values are reused for both event screens in this branch.
            counsellor = winner.GetCounsellor(2);
            marshal = winner.GetMarshal(2);
            treasurer = winner.GetTreasurer(2);
            eventShow.gameObject.SetActive(true);
            yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer));
            yield return new WaitForSeconds(0.1f);
            SoundController.Instance.PlayBackgroundMusic("Music/Event");
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5100, leaderTitle)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5101)));
            if (Controller.playFaction == winFaction) {
                // For the player, TalkTwoButton shows the question with button labels 5105 and
                // 5106. The click handlers are attached after it returns, and each one only writes
                // answer.
                yield return StartCoroutine(dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5102), 5105, 5106));
                dialogueCtrl.okButton.onClick.AddListener(delegate () {
                    answer = 1;
                });
                dialogueCtrl.cancelButton.onClick.AddListener(delegate () {
                    answer = 0;
                });
                // Hover help for both buttons is set on their HoverTipController components each
                // time a prompt appears, replacing whatever an earlier prompt left there.
                dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5103));
                dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5104));
                // answer is reset to -1 after the handlers are attached and before polling. That
                // way a value left by an earlier prompt in this run cannot end the wait at once.
                answer = -1;
                // yield return 0 suspends for one frame, so the loop checks once per frame until a
                // click sets answer. There is no timeout; the coroutine waits as long as the
                // player takes.
                while (answer == -1) {
                    yield return 0;
                }
                // Runs as soon as a choice exists. The delegates above capture answer, so any left
                // attached would keep writing to it when the buttons are clicked in a later
                // dialog.
                RemoveTalkListeners();
                if (answer == 1) {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                }
                else {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                }
                yield return new WaitForSeconds(0.2f);
            }
            else {
                // Random.Range with int bounds excludes the upper bound. A computer-run winner
                // therefore gets 0 or 1 with equal odds.
                answer = UnityEngine.Random.Range(0, 2);
            }
            if (answer == 1) { //义统党继承帝国
                // The second event screen passes 2 as an extra portrait. In the exchange that
                // follows, the leader alternates with commander 2.
                yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5107)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5108)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5109)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5110)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5111)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5112)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5113)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5114)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5115)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5116)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5117)));
                // Commander 2 becomes the faction's leader. The rank loop then scans from the last
                // slot down to slot 0 and clears only the first slot it finds holding 2, so 2 is
                // not listed twice once it is written to slot 0. Example: with imperialRanks[3] ==
                // 2, slot 3 becomes 0 and slot 0 becomes 2. Whatever sat in slot 0 before is
                // overwritten, not moved.
                winner.leader = 2;
                for (int i = Informations.rankNum - 1; i >= 0; i--) {
                    if (Informations.Instance.imperialRanks[i] == 2) {
                        Informations.Instance.imperialRanks[i] = 0;
                        break;
                    }
                }
                Informations.Instance.imperialRanks[0] = 2;
                // Prestige rises by 100 and the faction's name, leader title, flag, colour style
                // and room style are set to fixed ids. CreateFleets and CreatePlanets are called
                // after these assignments, so they run on the updated faction data.
                winner.ModifyPrestige(100);
                winner.name = 726;
                winner.leaderTitle = 745;
                winner.factionFlag = 16;
                winner.colorStyle = 15;
                winner.roomStyle = 8;
                CreateFleets();
                CreatePlanets();
                // Tests playFaction against 1 directly. In this branch winFaction is 1, so the
                // test matches the winner checks used elsewhere.
                if (Controller.playFaction == 1) {
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5119)));
                    mainCtrl.Show();
                }
                else {
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5118)));
                }
                yield return new WaitForSeconds(0.1f);
                eventShow.gameObject.SetActive(false);
                dialogueCtrl.talkUI.SetActive(false);
                // Records event 23. The refusal path records 24 instead, plus 30 when faction 13
                // is formed.
                Controller.historyEvents[23] = true;
                RecordController.GainEventCollection(23);
            }
            else { //爆和奔一起登上帝位
                // Refusal path, also reached on a 0 flip. The faction keeps its leader, gains 50
                // prestige, takes a different set of name, title, flag and colour ids, and its
                // leader moves to rank slot 2.
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5120)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5121)));
                winner.ModifyPrestige(50);
                winner.name = 729;
                winner.leaderTitle = 741;
                winner.factionFlag = 2;
                winner.colorStyle = 1;
                winner.roomStyle = 8;
                CreateFleets();
                CreatePlanets();
                // Clears the leader's current rank before slot 2 is read. Example: if the leader
                // already sat in slot 2, that slot is zeroed first, oldOne reads 0, and the block
                // for a displaced holder is skipped. If slot 2 held commander 9 instead, oldOne is
                // 9.
                for (int i = Informations.rankNum - 1; i >= 0; i--) {
                    if (Informations.Instance.imperialRanks[i] == leader) {
                        Informations.Instance.imperialRanks[i] = 0;
                        break;
                    }
                }
                // oldOne keeps whoever held slot 2 before the leader took it. It is checked only
                // after the narration and the screen teardown.
                int oldOne = Informations.Instance.imperialRanks[2];
                Informations.Instance.imperialRanks[2] = leader;
                if (Controller.playFaction == 1) {
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5123)));
                    mainCtrl.Show();
                }
                else {
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5122)));
                }
                yield return new WaitForSeconds(0.1f);
                eventShow.gameObject.SetActive(false);
                dialogueCtrl.talkUI.SetActive(false);
                // Runs only for a real, different previous holder. Factions from id 2 upward are
                // searched for the one led by oldOne. That faction's relation with faction 1
                // changes by -100, its leader speaks, and the player gets an extra notice if it is
                // their faction. The search stops at the first match; if no faction is led by
                // oldOne, nothing happens.
                if (oldOne > 0 && oldOne != leader) {
                    for (int i = 2; i < Informations.factionNum; i++) {
                        Faction old = Informations.Instance.GetFaction(i);
                        if (old.leader == oldOne) {
                            old.ModifyRelation(1, -100);
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(old.leader, LanguageCollect.Instance.GetMenuName(5433)));
                            if (old.id == Controller.playFaction) {
                                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5434)));
                            }
                            break;
                        }
                    }
                }
                // Event 24 is recorded before the split check, so it is logged even when faction
                // 13 never forms.
                Controller.historyEvents[24] = true;
                RecordController.GainEventCollection(24);

                // newFaction stays false unless a fleet led by commander 5 is found. Without that
                // fleet the whole split below is skipped and faction 13 is left as it was.
                bool newFaction = false;
                // In this branch eastocean refers to faction 13. The later branches reuse the same
                // variable name for faction 14.
                Faction eastocean = Informations.Instance.GetFaction(13);
                // Walking backward keeps indices valid when RemoveAt drops the current fleet. The
                // first fleet with commander 5 moves to faction 13 and makes it active
                // (factionStatus 1) with 5 as leader. Starting stocks scale with Controller.month:
                // at month 12 that is 1200 gold, 1200 supply and 240 learning points. The first
                // three policyStatus entries are set to learned state 2.
                for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                    if (winner.fleets[i].commander == 5) {
                        eastocean.AddSortFleet(winner.fleets[i]);
                        eastocean.leader = 5;
                        eastocean.factionStatus = 1;
                        eastocean.gold = Controller.month * 100;
                        eastocean.supply = Controller.month * 100;
                        eastocean.learningPoint = Controller.month * 20;
                        eastocean.policyStatus[0].learned = 2;
                        eastocean.policyStatus[1].learned = 2;
                        eastocean.policyStatus[2].learned = 2;
                        // AddSortFleet has already put the fleet in faction 13's list. Setting its
                        // faction field and removing it from the winner's list leaves it in
                        // exactly one faction's list.
                        winner.fleets[i].faction = 13;
                        winner.fleets.RemoveAt(i);
                        // Resets relations in both directions between faction 13 and every other
                        // faction whose factionStatus is 1. An existing entry is overwritten and a
                        // missing one is added, so neither side keeps a value from earlier play.
                        for (int j = 1; j < Informations.factionNum; j++) {
                            if (j != 13 && Informations.Instance.GetFaction(j).factionStatus == 1) {
                                Faction other = Informations.Instance.GetFaction(j);
                                if (other.relationTable.ContainsKey(13)) {
                                    other.relationTable[13] = other.InitRelation(13);
                                }
                                else {
                                    other.relationTable.Add(13, other.InitRelation(13));
                                }
                                if (eastocean.relationTable.ContainsKey(j)) {
                                    eastocean.relationTable[j] = eastocean.InitRelation(j);
                                }
                                else {
                                    eastocean.relationTable.Add(j, eastocean.InitRelation(j));
                                }
                            }
                        }
                        newFaction = true;
                        break;
                    }
                }
                if (newFaction) {
                    // Also moves the fleets led by commanders 6 and 7; both branches perform the
                    // same transfer. Iterating from the end lets RemoveAt(tmp) delete the current
                    // item without skipping the next one.
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                        int tmp = i;
                        if (winner.fleets[i].commander == 6) {
                            eastocean.AddSortFleet(winner.fleets[i]);
                            winner.fleets[i].faction = 13;
                            winner.fleets.RemoveAt(tmp);
                        }
                        else if (winner.fleets[i].commander == 7) {
                            eastocean.AddSortFleet(winner.fleets[i]);
                            winner.fleets[i].faction = 13;
                            winner.fleets.RemoveAt(tmp);
                        }
                    }
                    //添加一些爆部的舰队
                    while (eastocean.fleets.Count < winner.fleets.Count && eastocean.fleets.Count < 3 && winner.fleets.Count > 3) {
                        // Tops faction 13 up with random winner fleets while it has fewer than 3,
                        // fewer than the winner, and the winner still has more than 3. A pick led
                        // by commander 2 or lower is skipped and a new index is drawn. Example:
                        // the winner has 6 fleets and faction 13 has 1. Two moves leave 3 against
                        // 4, and the loop stops on the 3-fleet cap.
                        int ran = UnityEngine.Random.Range(0, winner.fleets.Count);
                        if (winner.fleets[ran].commander > 2) {
                            eastocean.AddSortFleet(winner.fleets[ran]);
                            winner.fleets[ran].faction = 13;
                            winner.fleets.RemoveAt(ran);
                        }
                    }

                    eventShow.gameObject.SetActive(true);
                    // The event screen now shows faction 13's own leader, counsellor and marshal,
                    // read from the fleets just moved. No treasurer argument is passed here.
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(13, eastocean.leader, eastocean.GetCounsellor(), eastocean.GetMarshal()));
                    yield return new WaitForSeconds(0.1f);

                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.leader, LanguageCollect.Instance.GetMenuName(5338)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.GetMarshal(), LanguageCollect.Instance.GetMenuName(5339)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.leader, LanguageCollect.Instance.GetMenuName(5340)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.leader, LanguageCollect.Instance.GetMenuName(5341)));
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5342)));

                    //回到宪政共和体制
                    if (Controller.playFaction == 1) {
                        // Only a player controlling faction 1 is asked, with button labels 729 and
                        // 701. Confirm keeps the player on faction 1; cancel switches the player
                        // to faction 13.
                        yield return StartCoroutine(dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5343), 729, 701));
                        dialogueCtrl.okButton.onClick.AddListener(delegate () {
                            answer = 1;
                        });
                        dialogueCtrl.cancelButton.onClick.AddListener(delegate () {
                            answer = 0;
                        });
                        dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5344));
                        dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5345));
                        answer = -1;
                        while (answer == -1) {
                            yield return 0;
                        }
                        RemoveTalkListeners();
                        if (answer == 1) {
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                            yield return new WaitForSeconds(0.2f);
                        }
                        else {
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                            yield return new WaitForSeconds(0.2f);
                            // Moves the player to faction 13, sets its capital from GetCapital(13)
                            // and resets changeCapitalTime to 0. This happens before any planets
                            // are handed to faction 13 below.
                            Controller.playFaction = 13;
                            Informations.Instance.GetFaction(13).capital = GetCapital(13);
                            Informations.Instance.GetFaction(13).changeCapitalTime = 0;
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    // First pass over the winner's planets, from the end. Each planet id of 24 or
                    // less moves to faction 13 while faction 13 holds fewer planets than the
                    // winner. Example: the winner holds 7 planets, three of them 24 or less.
                    // Moving all three leaves 3 against 4.
                    for (int i = winner.planets.Count - 1; i >= 0; i--) {
                        int index = winner.planets[i];
                        Planet pt = Informations.Instance.GetPlanet(index);
                        if (eastocean.planets.Count < winner.planets.Count && winner.planets[i] <= 24) {
                            eastocean.planets.Add(index);
                            winner.planets.Remove(index);
                            pt.faction = 13;
                        }
                    }
                    // Second pass draws random winner planets until faction 13 has 4 or is no
                    // longer behind the winner. Continuing the example, 3 < 4 allows one more
                    // move, ending at 4 against 3. Each planet moved here gets its faction field
                    // set, and ICheckPlanetMission is awaited for it.
                    while (eastocean.planets.Count < winner.planets.Count && eastocean.planets.Count < 4) {
                        int index = winner.planets[UnityEngine.Random.Range(0, winner.planets.Count)];
                        eastocean.planets.Add(index);
                        winner.planets.Remove(index);
                        Informations.Instance.GetPlanet(index).faction = 13;
                        yield return StartCoroutine(ICheckPlanetMission(index));
                    }
                    // After the transfers, focus is cleared, FactionFleetOut runs for both
                    // factions, and faction 13 declares war on faction 1.
                    ClearFocusFleet();
                    FactionFleetOut(1);
                    FactionFleetOut(13);
                    eastocean.DeclareWar(1);
                    // The prisoner step runs only when the player now controls faction 13. It
                    // receives the original winner and false, and it comes after the war
                    // declaration.
                    if (Controller.playFaction == 13) {
                        yield return StartCoroutine(IAIPrisonerDeal(winner, false)); //战败的为玩家，则决定是否杀死俘虏
                    }
                    // The map is rebuilt again here because fleets and planets changed owners
                    // after the first rebuild in this branch. The view refreshes only for a player
                    // on either side.
                    CreateFleets();
                    CreatePlanets();
                    if (Controller.playFaction == 1 || Controller.playFaction == 13) {
                        mainCtrl.Show();
                    }

                    // Event 30 is recorded only when faction 13 has actually formed.
                    Controller.historyEvents[30] = true;
                    RecordController.GainEventCollection(30);
                }
            }
        }
        else if (winFaction == 2 && defeatFaction == 1 && Informations.Instance.imperialRanks[0] != 2 && winner.suzerain <= 0) { //王党攻破帝都
            // The capture flag is shared with the rest of the class. It is cleared on entry here
            // as well as in the capture branch, so a value set before this call does not carry
            // into a later one. This branch also needs rank slot 0 not to hold 2 and the winner's
            // suzerain to be 0 or below.
            isCatchPriness = false;
            counsellor = winner.GetCounsellor(2);
            marshal = winner.GetMarshal(2);
            treasurer = winner.GetTreasurer(2);
            eventShow.gameObject.SetActive(true);
            // The scene uses the staff from the getters given 2 and passes 2 as an extra portrait,
            // so commander 2 can speak in the exchange that follows.
            yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
            yield return new WaitForSeconds(0.1f);
            SoundController.Instance.PlayBackgroundMusic("Music/Event");
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5124)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5125)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5126)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5127)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5128)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5129)));
            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5130)));
            if (Controller.playFaction == winFaction) {
                // Player prompt with labels 5135 and 5136 and help texts 5132 and 5133. Confirm
                // plays buttonH and cancel plays buttonCancel before the short pause.
                yield return StartCoroutine(dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5131), 5135, 5136));
                dialogueCtrl.okButton.onClick.AddListener(delegate () {
                    answer = 1;
                });
                dialogueCtrl.cancelButton.onClick.AddListener(delegate () {
                    answer = 0;
                });
                dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5132));
                dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5133));
                answer = -1;
                while (answer == -1) {
                    yield return 0;
                }
                RemoveTalkListeners();
                if (answer == 1) {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                }
                else {
                    SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                }
                yield return new WaitForSeconds(0.2f);
            }
            else {
                answer = UnityEngine.Random.Range(0, 2);
            }
            if (answer == 1) { //投降
                // Confirm, or a 1 flip. After the dialogue, faction 2 becomes
                // Controller.imperialFoe, rank slot 1 is cleared, and the faction loses 100
                // prestige.
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5137)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5138)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5139)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5140)));
                if (Controller.playFaction == winFaction) {
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5143)));
                    mainCtrl.ShowResource();
                }
                else {
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5142, winnerName)));
                }
                yield return new WaitForSeconds(0.1f);
                eventShow.gameObject.SetActive(false);
                Controller.imperialFoe = 2; //指明帝国公敌
                Informations.Instance.imperialRanks[1] = 0; //移除帝国之主
                winner.ModifyPrestige(-100);
                // Removes the first fleet led by commander 2 from the winner's list, then awaits
                // IFleetDestory on it. Here the call receives a list holding the winner's id,
                // whereas the refusal paths pass an empty list.
                for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                    Fleet f = winner.fleets[i];
                    if (f.commander == 2) {
                        winner.fleets.Remove(f);
                        yield return StartCoroutine(IFleetDestory(f, new List<int>() { winner.id }, false));
                        break;
                    }
                }
                // Runs after imperialFoe has been changed, so every other active faction on side 1
                // calls CheckImperialFoe with the new foe already set. The winner itself is
                // skipped.
                for (int i = 1; i < Informations.factionNum; i++) {
                    int f = i;
                    Faction fac = Informations.Instance.GetFaction(f);
                    if (f != winFaction && fac.factionSide == 1 && fac.factionStatus == 1) {
                        fac.CheckImperialFoe();
                    }
                }
                // Closing notice 4842 names the winner and is shown whether or not the player is
                // involved.
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4842, winnerName), true));
                Controller.historyEvents[25] = true;
                RecordController.GainEventCollection(25);

                //下面开始一系列的判定，确定是否出现新政体
                bool newFaction = false;
                // Same split as the faction 13 case, but into faction 14 and keyed on commander
                // 12. Commanders 13 and 14 follow, and the random top-up excludes commanders 8, 9
                // and 10 rather than commanders 2 and below.
                Faction eastocean = Informations.Instance.GetFaction(14);
                for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                    if (winner.fleets[i].commander == 12) {
                        eastocean.AddSortFleet(winner.fleets[i]);
                        eastocean.leader = 12;
                        eastocean.factionStatus = 1;
                        eastocean.gold = Controller.month * 100;
                        eastocean.supply = Controller.month * 100;
                        eastocean.learningPoint = Controller.month * 20;
                        eastocean.policyStatus[0].learned = 2;
                        eastocean.policyStatus[1].learned = 2;
                        eastocean.policyStatus[2].learned = 2;
                        winner.fleets[i].faction = 14;
                        winner.fleets.RemoveAt(i);
                        // As in the faction 13 split, relations between faction 14 and every
                        // active faction are reset in both directions, overwriting or adding.
                        for (int j = 1; j < Informations.factionNum; j++) {
                            if (j != 14 && Informations.Instance.GetFaction(j).factionStatus == 1) {
                                Faction other = Informations.Instance.GetFaction(j);
                                if (other.relationTable.ContainsKey(14)) {
                                    other.relationTable[14] = other.InitRelation(14);
                                }
                                else {
                                    other.relationTable.Add(14, other.InitRelation(14));
                                }
                                if (eastocean.relationTable.ContainsKey(j)) {
                                    eastocean.relationTable[j] = eastocean.InitRelation(j);
                                }
                                else {
                                    eastocean.relationTable.Add(j, eastocean.InitRelation(j));
                                }

                            }
                        }
                        newFaction = true;
                        break;
                    }
                }
                if (newFaction) {
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                        int tmp = i;
                        if (winner.fleets[i].commander == 13) {
                            eastocean.AddSortFleet(winner.fleets[i]);
                            winner.fleets[i].faction = 14;
                            winner.fleets.RemoveAt(tmp);
                        }
                        else if (winner.fleets[i].commander == 14) {
                            eastocean.AddSortFleet(winner.fleets[i]);
                            winner.fleets[i].faction = 14;
                            winner.fleets.RemoveAt(tmp);
                        }
                    }
                    //添加一些王部的舰队
                    while (eastocean.fleets.Count < winner.fleets.Count && eastocean.fleets.Count < 3 && winner.fleets.Count > 3) {
                        int ran = UnityEngine.Random.Range(0, winner.fleets.Count);
                        if (winner.fleets[ran].commander != 8 && winner.fleets[ran].commander != 9 && winner.fleets[ran].commander != 10) {
                            eastocean.AddSortFleet(winner.fleets[ran]);
                            winner.fleets[ran].faction = 14;
                            winner.fleets.RemoveAt(ran);
                        }
                    }

                    eventShow.gameObject.SetActive(true);
                    // Faction 14's screen and dialogue use its own leader, counsellor and marshal,
                    // read after its fleets were assigned.
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(14, eastocean.leader, eastocean.GetCounsellor(), eastocean.GetMarshal()));
                    yield return new WaitForSeconds(0.1f);

                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.leader, LanguageCollect.Instance.GetMenuName(5323)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5324)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.leader, LanguageCollect.Instance.GetMenuName(5325)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.GetMarshal(), LanguageCollect.Instance.GetMenuName(5326)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.leader, LanguageCollect.Instance.GetMenuName(5327)));
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5328)));

                    //回到宪政共和体制
                    if (Controller.playFaction == 2) {
                        // Only a player controlling faction 2 is asked, with labels 690 and 702.
                        // Cancel switches control to faction 14 and sets its capital, as in the
                        // faction 13 case.
                        yield return StartCoroutine(dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5335), 690, 702));
                        dialogueCtrl.okButton.onClick.AddListener(delegate () {
                            answer = 1;
                        });
                        dialogueCtrl.cancelButton.onClick.AddListener(delegate () {
                            answer = 0;
                        });
                        dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5336));
                        dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5337));
                        answer = -1;
                        while (answer == -1) {
                            yield return 0;
                        }
                        RemoveTalkListeners();
                        if (answer == 1) {
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                            yield return new WaitForSeconds(0.2f);
                        }
                        else {
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                            yield return new WaitForSeconds(0.2f);
                            Controller.playFaction = 14;
                            Informations.Instance.GetFaction(14).capital = GetCapital(14);
                            Informations.Instance.GetFaction(14).changeCapitalTime = 0;
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    // Planets with id above 43 go to faction 14 first, under the same limit that
                    // faction 14 must hold fewer than the winner.
                    for (int i = winner.planets.Count - 1; i >= 0; i--) {
                        int index = winner.planets[i];
                        Planet pt = Informations.Instance.GetPlanet(index);
                        if (eastocean.planets.Count < winner.planets.Count && winner.planets[i] > 43) {
                            eastocean.planets.Add(index);
                            winner.planets.Remove(index);
                            pt.faction = 14;
                        }
                    }
                    while (eastocean.planets.Count < winner.planets.Count && eastocean.planets.Count < 4) {
                        int index = winner.planets[UnityEngine.Random.Range(0, winner.planets.Count)];
                        // Planet 40 is never moved by this random pass; drawing it simply leads to
                        // another draw. When it is the winner's only planet the loop breaks,
                        // because nothing else is left to move.
                        if (index != 40) {
                            eastocean.planets.Add(index);
                            winner.planets.Remove(index);
                            Informations.Instance.GetPlanet(index).faction = 14;
                            yield return StartCoroutine(ICheckPlanetMission(index));
                        }
                        else if (winner.planets.Count == 1) {
                            break;
                        }
                    }
                    ClearFocusFleet();
                    FactionFleetOut(2);
                    FactionFleetOut(14);
                    // In this path faction 14 declares war on faction 2. In the refusal path it
                    // forms an alliance with faction 2 instead.
                    eastocean.DeclareWar(2);
                    if (Controller.playFaction == 14) {
                        yield return StartCoroutine(IAIPrisonerDeal(winner, false)); //战败的为玩家，则决定是否杀死俘虏
                    }
                    CreateFleets();
                    CreatePlanets();
                    if (Controller.playFaction == 2 || Controller.playFaction == 14) {
                        mainCtrl.Show();
                    }
                    // Event 29 marks faction 14's formation. Event 25 has already been recorded
                    // above whether or not the split happened.
                    Controller.historyEvents[29] = true;
                    RecordController.GainEventCollection(29);
                }

            }
            else { //不投降，选择舔共
                // Refusal, also reached on a 0 flip. No imperial foe is named, the ranks are
                // untouched and no prestige is lost.
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5144)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5145)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5146)));
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5147)));
                // Only the first fleet led by commander 2 is removed and destroyed, with an empty
                // list. isPrincessWandering is set only when such a fleet was found.
                for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                    Fleet f = winner.fleets[i];
                    if (f.commander == 2) {
                        winner.fleets.Remove(f);
                        yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                        Controller.isPrincessWandering = true;
                        break;
                    }
                }
                yield return new WaitForSeconds(0.1f);
                eventShow.gameObject.SetActive(false);
                Controller.historyEvents[26] = true;
                RecordController.GainEventCollection(26);

                //下面开始一系列的判定，确定是否出现新政体
                bool newFaction = false;
                Faction eastocean = Informations.Instance.GetFaction(14);
                for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                    if (winner.fleets[i].commander == 12) {
                        eastocean.AddSortFleet(winner.fleets[i]);
                        eastocean.leader = 12;
                        eastocean.factionStatus = 1;
                        eastocean.gold = Controller.month * 100;
                        eastocean.supply = Controller.month * 100;
                        eastocean.learningPoint = Controller.month * 20;
                        eastocean.policyStatus[0].learned = 2;
                        eastocean.policyStatus[1].learned = 2;
                        eastocean.policyStatus[2].learned = 2;
                        winner.fleets[i].faction = 14;
                        winner.fleets.RemoveAt(i);
                        // Unlike the surrender path, a relation is written only when faction 14's
                        // table lacks the other faction, and in that case the reverse entry is
                        // added on the other side. Entries that already exist are left unchanged.
                        for (int j = 1; j < Informations.factionNum; j++) {
                            if (j != 14 && Informations.Instance.GetFaction(j).factionStatus == 1) {
                                Faction other = Informations.Instance.GetFaction(j);
                                if (!eastocean.relationTable.ContainsKey(other.id)) {
                                    eastocean.relationTable.Add(other.id, eastocean.InitRelation(other.id));
                                    other.relationTable.Add(14, other.InitRelation(14));
                                }
                            }
                        }
                        newFaction = true;
                        break;
                    }
                }
                if (newFaction) {
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                        int tmp = i;
                        if (winner.fleets[i].commander == 13) {
                            eastocean.AddSortFleet(winner.fleets[i]);
                            winner.fleets[i].faction = 14;
                            winner.fleets.RemoveAt(tmp);
                        }
                        else if (winner.fleets[i].commander == 14) {
                            eastocean.AddSortFleet(winner.fleets[i]);
                            winner.fleets[i].faction = 14;
                            winner.fleets.RemoveAt(tmp);
                        }
                    }
                    //添加一些王部的舰队
                    while (eastocean.fleets.Count < winner.fleets.Count && eastocean.fleets.Count < 3 && winner.fleets.Count > 3) {
                        int ran = UnityEngine.Random.Range(0, winner.fleets.Count);
                        if (winner.fleets[ran].commander != 8 && winner.fleets[ran].commander != 9 && winner.fleets[ran].commander != 10) {
                            eastocean.AddSortFleet(winner.fleets[ran]);
                            winner.fleets[ran].faction = 14;
                            winner.fleets.RemoveAt(ran);
                        }
                    }

                    // Staff are re-read with the no-argument getters after the fleets moved. The
                    // scene is then shown under faction 2, with 0 as the fourth staff value and
                    // faction 14's leader as the extra portrait.
                    counsellor = winner.GetCounsellor();
                    marshal = winner.GetMarshal();
                    eventShow.gameObject.SetActive(true);
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(2, leader, counsellor, marshal, 0, eastocean.leader));
                    yield return new WaitForSeconds(0.1f);

                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5329)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.leader, LanguageCollect.Instance.GetMenuName(5330)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5331)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(eastocean.leader, LanguageCollect.Instance.GetMenuName(5332)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5333)));
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5334)));

                    //回到宪政共和体制
                    if (Controller.playFaction == 2) {
                        yield return StartCoroutine(dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5335), 690, 702));
                        dialogueCtrl.okButton.onClick.AddListener(delegate () {
                            answer = 1;
                        });
                        dialogueCtrl.cancelButton.onClick.AddListener(delegate () {
                            answer = 0;
                        });
                        dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5336));
                        dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5337));
                        answer = -1;
                        while (answer == -1) {
                            yield return 0;
                        }
                        RemoveTalkListeners();
                        if (answer == 1) {
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                            yield return new WaitForSeconds(0.2f);
                        }
                        else {
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                            yield return new WaitForSeconds(0.2f);
                            Controller.playFaction = 14;
                            Informations.Instance.GetFaction(14).capital = GetCapital(14);
                            Informations.Instance.GetFaction(14).changeCapitalTime = 0;
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    for (int i = winner.planets.Count - 1; i >= 0; i--) {
                        int index = winner.planets[i];
                        Planet pt = Informations.Instance.GetPlanet(index);
                        if (eastocean.planets.Count < winner.planets.Count && winner.planets[i] > 43) {
                            eastocean.planets.Add(index);
                            winner.planets.Remove(index);
                            pt.faction = 14;
                        }
                    }
                    // Same two-pass planet hand-over as the surrender path: ids above 43 first,
                    // then random draws that skip planet 40, capped at 4 planets.
                    while (eastocean.planets.Count < winner.planets.Count && eastocean.planets.Count < 4) {
                        int index = winner.planets[UnityEngine.Random.Range(0, winner.planets.Count)];
                        if (index != 40) {
                            eastocean.planets.Add(index);
                            winner.planets.Remove(index);
                            Informations.Instance.GetPlanet(index).faction = 14;
                            yield return StartCoroutine(ICheckPlanetMission(index));
                        }
                        else if (winner.planets.Count == 1) {
                            break;
                        }
                    }
                    ClearFocusFleet();
                    FactionFleetOut(2);
                    FactionFleetOut(14);
                    // This path ends in an alliance between faction 14 and faction 2, not a war.
                    eastocean.Alliance(2);
                    if (Controller.playFaction == 14) {
                        yield return StartCoroutine(IAIPrisonerDeal(winner, false)); //战败的为玩家，则决定是否杀死俘虏
                    }
                    CreateFleets();
                    CreatePlanets();
                    if (Controller.playFaction == 2 || Controller.playFaction == 14) {
                        mainCtrl.Show();
                    }
                    Controller.historyEvents[29] = true;
                    RecordController.GainEventCollection(29);
                }
            }
        }
        else if (isCatchPriness) { //抓住公主，这时候抓住公主的一方得到统治权
            // Capture branch, reached when no earlier test matched and isCatchPriness is set. The
            // flag is cleared first and staff come from the getters given 2. The outcome depends
            // on whether the defeated faction was led by commander 2, and then on which faction
            // won.
            isCatchPriness = false;
            counsellor = winner.GetCounsellor(2);
            marshal = winner.GetMarshal(2);
            treasurer = winner.GetTreasurer(2);
            if (defeat.leader == 2) { //被俘虏的是公主，则抓住公主的势力，君主有一定几率变成胜利者所在势力的君主
                // Six near-identical scenes follow, for winners 2, 3, 4, 7, 13 and 14, each with
                // its own text ids and new name id. Any other winner gets the final scene, which
                // keeps the faction name. Each of them sets leader title 745 and room style 8,
                // puts winner.leader in rank slot 0, removes the first commander-2 fleet and
                // records event 28.
                if (winFaction == 2) {
                    eventShow.gameObject.SetActive(true);
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlayBackgroundMusic("Music/Event");
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5275, leaderTitle)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5276)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5277)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5278)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5279)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5280)));
                    if (winner.id == Controller.playFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5282)));
                    }
                    else {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5281)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    winner.name = 727;
                    winner.leaderTitle = 745;
                    winner.roomStyle = 8;
                    // Same rank rewrite as elsewhere, but for the winner's own leader: its old
                    // slot, searched from the end, is cleared, then slot 0 takes it and the
                    // previous holder is overwritten.
                    for (int i = Informations.rankNum - 1; i >= 0; i--) {
                        if (Informations.Instance.imperialRanks[i] == winner.leader) {
                            Informations.Instance.imperialRanks[i] = 0;
                            break;
                        }
                    }
                    Informations.Instance.imperialRanks[0] = winner.leader;
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) { //替换帝国君舰队
                        // The fleet is removed from the list before IFleetDestory is awaited.
                        // break stops after the first match, so at most one fleet is destroyed.
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            break;
                        }
                    }
                    // The rebuild follows the fleet removal, so the destroyed fleet is no longer
                    // part of the winner's list when the map is redrawn. The prestige gain of 100
                    // comes after.
                    CreateFleets();
                    CreatePlanets();
                    winner.ModifyPrestige(100);
                    if (winner.id == Controller.playFaction) {
                        mainCtrl.Show();
                    }
                    Controller.historyEvents[28] = true;
                    RecordController.GainEventCollection(28);
                }
                else if (winFaction == 3) {
                    eventShow.gameObject.SetActive(true);
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlayBackgroundMusic("Music/Event");
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5283, leaderTitle)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5284)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5285)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5286)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5287)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5288)));
                    if (winner.id == Controller.playFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5290)));
                    }
                    else {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5289, winnerName)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    // Winner 3's variant: name id 732, and the non-player narration formats in
                    // winnerName, which still holds the old name.
                    winner.name = 732;
                    winner.leaderTitle = 745;
                    winner.roomStyle = 8;
                    for (int i = Informations.rankNum - 1; i >= 0; i--) {
                        if (Informations.Instance.imperialRanks[i] == winner.leader) {
                            Informations.Instance.imperialRanks[i] = 0;
                            break;
                        }
                    }
                    Informations.Instance.imperialRanks[0] = winner.leader;
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) { //替换帝国君舰队
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            break;
                        }
                    }
                    CreateFleets();
                    CreatePlanets();
                    winner.ModifyPrestige(100);
                    if (winner.id == Controller.playFaction) {
                        mainCtrl.Show();
                    }
                    Controller.historyEvents[28] = true;
                    RecordController.GainEventCollection(28);
                }
                else if (winFaction == 4) {
                    eventShow.gameObject.SetActive(true);
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlayBackgroundMusic("Music/Event");
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5291, leaderTitle)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5292)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5293)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5294)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5295)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5296)));
                    if (winner.id == Controller.playFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5298)));
                    }
                    else {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5297)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    // Winner 4's variant, with name id 730. Apart from its text ids it matches the
                    // scene above.
                    winner.name = 730;
                    winner.leaderTitle = 745;
                    winner.roomStyle = 8;
                    for (int i = Informations.rankNum - 1; i >= 0; i--) {
                        if (Informations.Instance.imperialRanks[i] == winner.leader) {
                            Informations.Instance.imperialRanks[i] = 0;
                            break;
                        }
                    }
                    Informations.Instance.imperialRanks[0] = winner.leader;
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) { //替换帝国君舰队
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            break;
                        }
                    }
                    CreateFleets();
                    CreatePlanets();
                    winner.ModifyPrestige(100);
                    if (winner.id == Controller.playFaction) {
                        mainCtrl.Show();
                    }
                    Controller.historyEvents[28] = true;
                    RecordController.GainEventCollection(28);
                }
                else if (winFaction == 7) {
                    eventShow.gameObject.SetActive(true);
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlayBackgroundMusic("Music/Event");
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5299, leaderTitle)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5300)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5301)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5302)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5303)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5304)));
                    if (winner.id == Controller.playFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5306)));
                    }
                    else {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5305)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    // Winner 7's variant, with name id 728.
                    winner.name = 728;
                    winner.leaderTitle = 745;
                    winner.roomStyle = 8;
                    for (int i = Informations.rankNum - 1; i >= 0; i--) {
                        if (Informations.Instance.imperialRanks[i] == winner.leader) {
                            Informations.Instance.imperialRanks[i] = 0;
                            break;
                        }
                    }
                    Informations.Instance.imperialRanks[0] = winner.leader;
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) { //替换帝国君舰队
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            break;
                        }
                    }
                    CreateFleets();
                    CreatePlanets();
                    winner.ModifyPrestige(100);
                    if (winner.id == Controller.playFaction) {
                        mainCtrl.Show();
                    }
                    Controller.historyEvents[28] = true;
                    RecordController.GainEventCollection(28);
                }
                else if (winFaction == 13) {
                    eventShow.gameObject.SetActive(true);
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlayBackgroundMusic("Music/Event");
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5307, leaderTitle)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5308)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5309)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5310)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5311)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5312)));
                    if (winner.id == Controller.playFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5314)));
                    }
                    else {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5313)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    // Winner 13's variant, with name id 731.
                    winner.name = 731;
                    winner.leaderTitle = 745;
                    winner.roomStyle = 8;
                    for (int i = Informations.rankNum - 1; i >= 0; i--) {
                        if (Informations.Instance.imperialRanks[i] == winner.leader) {
                            Informations.Instance.imperialRanks[i] = 0;
                            break;
                        }
                    }
                    Informations.Instance.imperialRanks[0] = winner.leader;
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) { //替换帝国君舰队
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            break;
                        }
                    }
                    CreateFleets();
                    CreatePlanets();
                    winner.ModifyPrestige(100);
                    if (winner.id == Controller.playFaction) {
                        mainCtrl.Show();
                    }
                    Controller.historyEvents[28] = true;
                    RecordController.GainEventCollection(28);
                }
                else if (winFaction == 14) {
                    eventShow.gameObject.SetActive(true);
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlayBackgroundMusic("Music/Event");
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5315, leaderTitle)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5316)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5317)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5318)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5319)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5320)));
                    if (winner.id == Controller.playFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5322)));
                    }
                    else {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5321)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    // Winner 14's variant, with name id 733.
                    winner.name = 733;
                    winner.leaderTitle = 745;
                    winner.roomStyle = 8;
                    for (int i = Informations.rankNum - 1; i >= 0; i--) {
                        if (Informations.Instance.imperialRanks[i] == winner.leader) {
                            Informations.Instance.imperialRanks[i] = 0;
                            break;
                        }
                    }
                    Informations.Instance.imperialRanks[0] = winner.leader;
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) { //替换帝国君舰队
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            break;
                        }
                    }
                    CreateFleets();
                    CreatePlanets();
                    winner.ModifyPrestige(100);
                    if (winner.id == Controller.playFaction) {
                        mainCtrl.Show();
                    }
                    Controller.historyEvents[28] = true;
                    RecordController.GainEventCollection(28);
                }
                else {
                    eventShow.gameObject.SetActive(true);
                    yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlayBackgroundMusic("Music/Event");
                    // Fallback scene for any other winner, using text ids 6346 to 6353. leaderName
                    // is formatted into commander 2's line and twice into the player's closing
                    // text.
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(6346, leaderTitle)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6347)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(6348)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6349)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(6350, leaderName)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6351)));
                    if (winner.id == Controller.playFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6352, leaderName, leaderName)));
                    }
                    else {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6353)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    // No name change in this variant; only the title and room style are replaced
                    // before the shared rank and fleet steps.
                    winner.leaderTitle = 745;
                    winner.roomStyle = 8;
                    for (int i = Informations.rankNum - 1; i >= 0; i--) {
                        if (Informations.Instance.imperialRanks[i] == winner.leader) {
                            Informations.Instance.imperialRanks[i] = 0;
                            break;
                        }
                    }
                    Informations.Instance.imperialRanks[0] = winner.leader;
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) { //替换帝国君舰队
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            break;
                        }
                    }
                    CreateFleets();
                    CreatePlanets();
                    winner.ModifyPrestige(100);
                    if (winner.id == Controller.playFaction) {
                        mainCtrl.Show();
                    }
                    Controller.historyEvents[28] = true;
                    RecordController.GainEventCollection(28);
                }
            }
            else if (winFaction == 2) { //除抓住公主势力外俘虏公主的某政体
                // The defeated faction was not led by commander 2 and faction 2 won. A choice
                // follows that mirrors the earlier faction 2 takeover, but with no faction 14
                // split afterwards.
                eventShow.gameObject.SetActive(true);
                yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlayBackgroundMusic("Music/Event");
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5161)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5162)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5163)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5164)));
                if (Controller.playFaction == winFaction) { //玩家可以选协助王党
                    // Same button labels as the earlier faction 2 prompt (5135 and 5136), with a
                    // different question and help texts.
                    yield return StartCoroutine(dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5165), 5135, 5136));
                    dialogueCtrl.okButton.onClick.AddListener(delegate () {
                        answer = 1;
                    });
                    dialogueCtrl.cancelButton.onClick.AddListener(delegate () {
                        answer = 0;
                    });
                    dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5166));
                    dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5167));
                    answer = -1;
                    while (answer == -1) {
                        yield return 0;
                    }
                    RemoveTalkListeners();
                    if (answer == 1) {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    }
                    else {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                    }
                    yield return new WaitForSeconds(0.2f);
                }
                else {
                    answer = UnityEngine.Random.Range(0, 2);
                }
                if (answer == 1) { //投降
                    // Confirm, or a 1 flip. The winner becomes the imperial foe, rank slot 1 is
                    // cleared, prestige drops by 100 and the commander-2 fleet is destroyed with
                    // the winner's id passed.
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5168)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5169)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5170)));
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5171)));
                    if (Controller.playFaction == winFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5173)));
                        mainCtrl.ShowResource();
                    }
                    else {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5172)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    Controller.imperialFoe = winFaction; //指明帝国公敌
                    Informations.Instance.imperialRanks[1] = 0; //移除帝国之主
                    winner.ModifyPrestige(-100);
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>() { winner.id }, false));
                            break;
                        }
                    }
                    // As before, the other active side-1 factions re-check the foe only after
                    // imperialFoe has been updated.
                    for (int i = 1; i < Informations.factionNum; i++) {
                        int f = i;
                        Faction fac = Informations.Instance.GetFaction(f);
                        if (f != winFaction && fac.factionSide == 1 && fac.factionStatus == 1) {
                            fac.CheckImperialFoe();
                        }
                    }
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4842, winnerName), true));
                    Controller.historyEvents[25] = true;
                    RecordController.GainEventCollection(25);
                }
                else { //不投降，选择舔共
                    // Refusal gives the same state result as the other refusal paths: the
                    // commander-2 fleet is destroyed with an empty list, isPrincessWandering is
                    // set, and event 26 is recorded.
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5174)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5175)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5176)));
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5177), true));
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            Controller.isPrincessWandering = true;
                            break;
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    Controller.historyEvents[26] = true;
                    RecordController.GainEventCollection(26);
                }
            }
            else if (winFaction == 3) {
                // Faction 3 as winner gets the same two outcomes as faction 2, with its own text
                // ids. Confirm names it the imperial foe and costs 100 prestige. Refusal destroys
                // the commander-2 fleet and sets isPrincessWandering.
                eventShow.gameObject.SetActive(true);
                yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlayBackgroundMusic("Music/Event");
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5178, leaderTitle)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5179)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5180)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5181)));
                if (Controller.playFaction == winFaction) {
                    yield return StartCoroutine(dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5182), 5135, 5136));
                    dialogueCtrl.okButton.onClick.AddListener(delegate () {
                        answer = 1;
                    });
                    dialogueCtrl.cancelButton.onClick.AddListener(delegate () {
                        answer = 0;
                    });
                    dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5183));
                    dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5184));
                    answer = -1;
                    while (answer == -1) {
                        yield return 0;
                    }
                    RemoveTalkListeners();
                    if (answer == 1) {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    }
                    else {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                    }
                    yield return new WaitForSeconds(0.2f);
                }
                else {
                    answer = UnityEngine.Random.Range(0, 2);
                }
                if (answer == 1) { //投降
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5185)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5186)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5187)));
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5188)));
                    if (Controller.playFaction == winFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5190)));
                        mainCtrl.ShowResource();
                    }
                    else {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5189)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    // winFaction here is 3, so faction 3 becomes the imperial foe before the other
                    // side-1 factions re-check.
                    Controller.imperialFoe = winFaction; //指明帝国公敌
                    Informations.Instance.imperialRanks[1] = 0; //移除帝国之主
                    winner.ModifyPrestige(-100);
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>() { winner.id }, false));
                            break;
                        }
                    }
                    for (int i = 1; i < Informations.factionNum; i++) {
                        int f = i;
                        Faction fac = Informations.Instance.GetFaction(f);
                        if (f != winFaction && fac.factionSide == 1 && fac.factionStatus == 1) {
                            fac.CheckImperialFoe();
                        }
                    }
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4842, winnerName), true));
                    Controller.historyEvents[25] = true;
                    RecordController.GainEventCollection(25);
                }
                else {
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5191)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5192)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5193)));
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5194), true));
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            Controller.isPrincessWandering = true;
                            break;
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    Controller.historyEvents[26] = true;
                    RecordController.GainEventCollection(26);
                }
            }
            else {
                // Any other winner with the capture flag set. The question uses labels 5134 and
                // 5136, and the loser's name is formatted into the marshal's opening line.
                eventShow.gameObject.SetActive(true);
                yield return StartCoroutine(dialogueCtrl.eventShow.Show(winFaction, leader, counsellor, marshal, treasurer, 2));
                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlayBackgroundMusic("Music/Event");
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5148, leaderTitle, loserName)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5149)));
                yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5150, leaderTitle)));
                if (Controller.playFaction == winFaction) {
                    yield return StartCoroutine(dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5151), 5134, 5136));
                    dialogueCtrl.okButton.onClick.AddListener(delegate () {
                        answer = 1;
                    });
                    dialogueCtrl.cancelButton.onClick.AddListener(delegate () {
                        answer = 0;
                    });
                    dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5152));
                    dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5153));
                    answer = -1;
                    while (answer == -1) {
                        yield return 0;
                    }
                    RemoveTalkListeners();
                    if (answer == 1) {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    }
                    else {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    }
                    yield return new WaitForSeconds(0.2f);
                }
                else {
                    answer = UnityEngine.Random.Range(0, 2);
                }
                if (answer == 1) {
                    // Text 5154 receives winnerName resolved at the start, before the rename
                    // below.
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5154, winnerName)));
                    // Confirm makes commander 2 the winner's leader and applies the same rank
                    // rewrite, prestige gain and appearance ids as the succession scene for
                    // faction 1. It records the same event 23.
                    winner.leader = 2;
                    for (int i = Informations.rankNum - 1; i >= 0; i--) {
                        if (Informations.Instance.imperialRanks[i] == 2) {
                            Informations.Instance.imperialRanks[i] = 0;
                            break;
                        }
                    }
                    Informations.Instance.imperialRanks[0] = 2;
                    winner.ModifyPrestige(100);
                    winner.name = 726;
                    winner.leaderTitle = 745;
                    winner.factionFlag = 16;
                    winner.colorStyle = 15;
                    winner.roomStyle = 8;
                    CreateFleets();
                    CreatePlanets();
                    if (Controller.playFaction == winFaction) {
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5156)));
                        mainCtrl.Show();
                    }
                    else {
                        // winnerName still holds the name from before winner.name was set to 726,
                        // and it is formatted into this text twice.
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5155, winnerName, winnerName)));
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    Controller.historyEvents[23] = true;
                    RecordController.GainEventCollection(23);
                }
                else {
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5157)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(5158)));
                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5159)));
                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5160, winnerName), true));
                    // Refusal: the first commander-2 fleet is destroyed with an empty list and
                    // isPrincessWandering is set, as in the other refusal outcomes.
                    for (int i = winner.fleets.Count - 1; i >= 0; i--) {
                        Fleet f = winner.fleets[i];
                        if (f.commander == 2) {
                            winner.fleets.Remove(f);
                            yield return StartCoroutine(IFleetDestory(f, new List<int>(), false));
                            Controller.isPrincessWandering = true;
                            break;
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    eventShow.gameObject.SetActive(false);
                    dialogueCtrl.talkUI.SetActive(false);
                    // Event 26 closes this path, the same number used by the other refusal
                    // outcomes in this method.
                    Controller.historyEvents[26] = true;
                    RecordController.GainEventCollection(26);
                }
            }
        }
    }
}
