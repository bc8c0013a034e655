/*
 * Runs scripted story events on the strategy map as coroutines, and builds the per-turn offers and
 * price drift that factions see. Each event shows the event panel and plays a fixed series of
 * dialogue lines through dialogueCtrl. It then changes faction or planet state, marks a slot in
 * Controller.historyEvents and records it with RecordController. When the player's faction is
 * involved, it restarts that side's strategy music. The shared dialogue buttons are wired for a
 * choice and then cleared with RemoveTalkListeners. CheckMissions ranks targets, keeps those near
 * the faction's own fleets and picks a random qualifying employer for each, using NeighborSystems
 * for lane adjacency.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyController : StateMachine
{
    /// <summary>
    /// Detaches runtime listeners from the three shared dialogue buttons and blanks their hover
    /// tips. The next dialogue that reuses these buttons then starts without stale handlers or help
    /// text. Listeners set up as persistent (Inspector) entries are not removed by
    /// RemoveAllListeners.
    /// </summary>
    private void RemoveTalkListeners()
    {
        this.dialogueCtrl.checkButton.onClick.RemoveAllListeners();
        this.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        this.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
        // SetData with TipType.None and no text replaces any help tip set earlier by
        // SetData(TipType.Help, ...).
        this.dialogueCtrl.checkButton.GetComponent<HoverTipController>().SetData(TipType.None);
        this.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.None);
        this.dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.None);
    }

    /// <summary>
    /// Runs at most one of four one-time events for the winning faction, chosen by winFaction and
    /// its historyEvents slot (32, 33, 34 or 35). The else-if chain means a single call never runs
    /// two of them. Nothing happens unless the winner's factionStatus is 1. When the winner is the
    /// player, the strategy music for its factionSide is restarted at the end, even if no branch
    /// ran.
    /// </summary>
    public IEnumerator IShenduFallEventCheck(int winFaction)
    {
        // -1 means no choice yet. The button listeners set it to 1 or 0, and the AI path sets it
        // at random.
        int answer = -1;
        // The winner is fetched by id before the status test, so winFaction must be a valid
        // faction id.
        Faction winner = Informations.Instance.GetFaction(winFaction);
        if (winner.factionStatus == 1)
        {
            // Role commanders are read once here and used as speakers in every branch; the event
            // panel receives all four.
            int leader = winner.leader;
            int counsellor = winner.GetCounsellor();
            int marshal = winner.GetMarshal();
            int treasurer = winner.GetTreasurer();
            string leaderTitle = LanguageCollect.Instance.GetMenuName(winner.leaderTitle);
            string factionName = LanguageCollect.Instance.GetMenuName(winner.name);
            // Planet 40 is only changed in the winFaction 6 branch when answer is 1, but it is
            // looked up on every call that passes the status test.
            Planet planet = Informations.Instance.GetPlanet(40);
            // Used later in the winFaction 10 branch, where the player's counsellor announces a
            // commander the player has lost.
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            if (winFaction == 6 && !Controller.historyEvents[32])
            {
                this.eventShow.gameObject.SetActive(true);
                // Each step is yielded in turn, so the panel finishes before the music switches
                // and the dialogue lines start.
                yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(6, leader, counsellor, marshal, treasurer, 0));
                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlayBackgroundMusic("Music/Event");
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5346, leaderTitle), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5347), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5348), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5349), false));
                if (Controller.playFaction == 6)
                {
                    // Only the player's own faction gets to choose. The buttons are wired after
                    // the two-button prompt is on screen.
                    yield return StartCoroutine(this.dialogueCtrl.TalkTwoButton(leader, LanguageCollect.Instance.GetMenuName(5349), 5352, 5353));
                    // The delegates capture answer. The coroutine keeps its locals alive, so the
                    // polling loop below sees the value a click writes.
                    this.dialogueCtrl.okButton.onClick.AddListener(delegate ()
                    {
                        answer = 1;
                    });
                    this.dialogueCtrl.cancelButton.onClick.AddListener(delegate ()
                    {
                        answer = 0;
                    });
                    this.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5350));
                    this.dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5351));
                    // Reset after wiring, so the loop only ends on a click made from this point
                    // on.
                    answer = -1;
                    // Polls once per frame until either button fires. There is no timeout, so the
                    // coroutine stays here until the player clicks.
                    while (answer == -1)
                    {
                        yield return 0;
                    }
                    // Listeners are removed right after the choice, so a later click on the shared
                    // buttons cannot rewrite answer or run these handlers again.
                    this.RemoveTalkListeners();
                    if (answer == 1)
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);
                    }
                    else
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);
                    }
                }
                else
                {
                    // Integer Random.Range excludes its upper bound, so an AI winner picks 0 or 1
                    // with equal chance.
                    answer = UnityEngine.Random.Range(0, 2);
                }
                // With answer 1, planet 40 is stripped: its owner becomes faction 0, its stats and
                // slots are zeroed, it becomes wasteland and it leaves the winner's planet list.
                // The winner also loses 100 prestige. With answer 0, the winner instead gains 50
                // prestige and gets a new name and leader title.
                if (answer == 1)
                {
                    yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5354), false));
                    yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5355), false));
                    planet.faction = 0;
                    planet.resistance = 0;
                    planet.labourPoint = 0;
                    planet.isWasteland = true;
                    // Six slots each for surface defence, orbital buildings and orbital defence.
                    // Only positive entries are set to 0, so a negative entry keeps its value;
                    // orbital building levels are zeroed in every slot.
                    for (int k = 0; k < 6; k++)
                    {
                        if (planet.surfaceDefense[k] > 0)
                        {
                            planet.surfaceDefense[k] = 0;
                        }
                        if (planet.orbitalBuilding[k] > 0)
                        {
                            planet.orbitalBuilding[k] = 0;
                        }
                        planet.orbitalBuildingLevel[k] = 0;
                        if (planet.orbitalDefense[k] > 0)
                        {
                            planet.orbitalDefense[k] = 0;
                        }
                    }
                    // Nine surface building slots, handled the same way as the six-slot arrays
                    // above.
                    for (int k = 0; k < 9; k++)
                    {
                        if (planet.surfaceBuilding[k] > 0)
                        {
                            planet.surfaceBuilding[k] = 0;
                        }
                        planet.surfaceBuildingLevel[k] = 0;
                    }
                    // The HQ level is set to 1, not 0, while everything else is cleared.
                    planet.HQlevel = 1;
                    // Remove(40) removes the value 40 from the list, not the item at index 40.
                    winner.planets.Remove(40);
                    // Planet objects are rebuilt after the data change, so the new owner and
                    // wasteland state are used.
                    CreatePlanets();
                    winner.ModifyPrestige(-100);
                    if (Controller.playFaction == 6)
                    {
                        yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5356), false));
                        this.mainCtrl.ShowResource();
                    }
                }
                else
                {
                    yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5357), false));
                    yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5358), false));
                    winner.ModifyPrestige(50);
                    // In this outcome the state change happens before the closing panel steps. The
                    // winFaction 8 and 5 branches instead change state after the panel is hidden.
                    winner.name = 735;
                    winner.leaderTitle = 742;
                    if (Controller.playFaction == 6)
                    {
                        yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5359), false));
                        this.mainCtrl.Show();
                    }
                }
                // Closing steps shared by both outcomes: the panel and talk UI are hidden, then
                // historyEvents[32] is set so this branch cannot run again, and the event is
                // recorded in the collection.
                yield return new WaitForSeconds(0.1f);
                this.eventShow.gameObject.SetActive(false);
                this.dialogueCtrl.talkUI.SetActive(false);
                Controller.historyEvents[32] = true;
                RecordController.GainEventCollection(32);
            }
            else if (winFaction == 8 && !Controller.historyEvents[33])
            {
                // The winFaction 8 and 5 branches follow the same pattern without a choice. Each
                // plays the panel and a fixed dialogue, adds an extra line for the player's
                // faction only, then grants 50 prestige, a new name and the history flag.
                this.eventShow.gameObject.SetActive(true);
                yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(8, leader, counsellor, marshal, treasurer, 0));
                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlayBackgroundMusic("Music/Event");
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5360), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5361), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5362), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5363), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(treasurer, LanguageCollect.Instance.GetMenuName(5364), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5365), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5366), false));
                yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5367), false));
                if (Controller.playFaction == 8)
                {
                    yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5368), false));
                }
                yield return new WaitForSeconds(0.1f);
                this.eventShow.gameObject.SetActive(false);
                this.dialogueCtrl.talkUI.SetActive(false);
                // Prestige and renaming are applied only after the panel and talk UI are hidden.
                winner.ModifyPrestige(50);
                winner.name = 736;
                winner.leaderTitle = 743;
                if (winner.id == Controller.playFaction)
                {
                    this.mainCtrl.Show();
                }
                Controller.historyEvents[33] = true;
                RecordController.GainEventCollection(33);
            }
            else if (winFaction == 5 && !Controller.historyEvents[34])
            {
                this.eventShow.gameObject.SetActive(true);
                yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(5, leader, counsellor, marshal, treasurer, 0));
                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlayBackgroundMusic("Music/Event");
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5369), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5370), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5371), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5372), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(treasurer, LanguageCollect.Instance.GetMenuName(5373), false));
                yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5374), false));
                if (Controller.playFaction == 5)
                {
                    yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5375), false));
                }
                yield return new WaitForSeconds(0.1f);
                this.eventShow.gameObject.SetActive(false);
                this.dialogueCtrl.talkUI.SetActive(false);
                winner.ModifyPrestige(50);
                // Unlike the winFaction 8 branch, this one keeps the winner's current leaderTitle.
                winner.name = 737;
                if (winner.id == Controller.playFaction)
                {
                    this.mainCtrl.Show();
                }
                Controller.historyEvents[34] = true;
                RecordController.GainEventCollection(34);
            }
            else if (winFaction == 10 && !Controller.historyEvents[35])
            {
                // After its dialogue, this branch absorbs other factions. Every other active
                // faction is visited in id order. Those with factionSide 6 are annexed outright;
                // the rest lose only the fleets of their species-2 commanders.
                this.eventShow.gameObject.SetActive(true);
                yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(10, leader, counsellor, marshal, treasurer, 0));
                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlayBackgroundMusic("Music/Event");
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5376), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5377), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5378), false));
                yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5379), false));
                yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5380), false));
                yield return new WaitForSeconds(0.1f);
                this.eventShow.gameObject.SetActive(false);
                // The loop starts at 0, so every faction id below factionNum is checked.
                for (int i = 0; i < Informations.factionNum; i++)
                {
                    // Once the player's faction has been annexed, gameOver is set and the
                    // remaining factions are skipped.
                    if (this.gameOver)
                    {
                        break;
                    }
                    Faction faction = Informations.Instance.GetFaction(i);
                    // Only active (status 1) factions other than the winner are annexed or raided.
                    // Faction 21 is handled separately, and only when its status is 3.
                    if (faction.id != winFaction && faction.factionStatus == 1)
                    {
                        if (faction.factionSide == 6)
                        {
                            yield return StartCoroutine(this.dialogueCtrl.TalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(6332), false));
                            string leaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(faction.leader).name);
                            // factionName is overwritten with the losing faction's name for this
                            // message.
                            factionName = LanguageCollect.Instance.GetMenuName(faction.name);
                            yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6333, factionName, leaderName), false));
                            // Walks backwards so that removing the current fleet does not shift
                            // the fleets still to be visited.
                            for (int j = faction.fleets.Count - 1; j >= 0; j--)
                            {
                                Fleet fleet = faction.fleets[j];
                                Commander commander = Informations.Instance.GetCommander(fleet.commander);
                                // Fleets led by species-2 commanders change sides and are
                                // re-sorted into the winner's list. Every other fleet's commander
                                // is added to rogueList as Rogue(commander, 1), and the fleet is
                                // passed to IFleetDestory with a list holding only the winner's
                                // id.
                                if (commander.species == 2)
                                {
                                    faction.fleets.Remove(fleet);
                                    winner.AddSortFleet(fleet);
                                    fleet.faction = winFaction;
                                    if (Controller.playFaction == winFaction)
                                    {
                                        yield return StartCoroutine(this.dialogueCtrl.TalkShort(fleet.commander, LanguageCollect.Instance.GetMenuName(5431, LanguageCollect.Instance.GetMenuName(commander.name)), false));
                                    }
                                }
                                else
                                {
                                    Informations.Instance.rogueList.Add(new Rogue(fleet.commander, 1));
                                    faction.fleets.Remove(fleet);
                                    // Yielded, so each destruction finishes before the next fleet
                                    // is examined.
                                    yield return StartCoroutine(this.IFleetDestory(fleet, new List<int>
                                    {
                                        winner.id
                                    }, false));
                                }
                            }
                            // Each loop pass already removed its fleet; Clear is called anyway
                            // before the planets are handed over.
                            faction.fleets.Clear();
                            // Each planet is assigned to the winner and added to its list before
                            // ICheckPlanetMission runs for it. The loser's own planets list is not
                            // emptied; the faction is marked with status -1 instead.
                            foreach (int planetId in faction.planets)
                            {
                                Informations.Instance.GetPlanet(planetId).faction = winFaction;
                                winner.planets.Add(planetId);
                                yield return StartCoroutine(this.ICheckPlanetMission(planetId));
                            }
                            // DiplomacyDie runs before the status change. Status -1 keeps this
                            // faction out of every later status-1 check.
                            faction.DiplomacyDie();
                            faction.factionStatus = -1;
                            // If the annexed faction is the player's, the game ends. Fail music
                            // plays and a message waits for the player. gameOver is set for the
                            // loop check above, and the fade-out is given the level name
                            // StartGame.
                            if (faction.id == Controller.playFaction)
                            {
                                SoundController.Instance.PlayBackgroundMusic("Music/Fail");
                                string content = LanguageCollect.Instance.GetMenuName(522);
                                yield return StartCoroutine(this.dialogueCtrl.EventShort(content, true));
                                this.gameOver = true;
                                this.fadeOut.SetLevelName("StartGame");
                            }
                        }
                        else
                        {
                            // Factions that are not factionSide 6 keep their planets and their
                            // other fleets; only species-2 commanders defect with their fleets.
                            for (int j = faction.fleets.Count - 1; j >= 0; j--)
                            {
                                Fleet fleet = faction.fleets[j];
                                Commander commander = Informations.Instance.GetCommander(fleet.commander);
                                if (commander.species == 2)
                                {
                                    faction.fleets.Remove(fleet);
                                    winner.AddSortFleet(fleet);
                                    fleet.faction = winFaction;
                                    // A defecting commander who held counsellor, marshal or
                                    // treasurer is unassigned by setting that field to 0. The
                                    // else-if chain clears only the first role that matches.
                                    if (faction.counsellor == fleet.commander)
                                    {
                                        faction.counsellor = 0;
                                    }
                                    else if (faction.marshal == fleet.commander)
                                    {
                                        faction.marshal = 0;
                                    }
                                    else if (faction.treasurer == fleet.commander)
                                    {
                                        faction.treasurer = 0;
                                    }
                                    // If the player is the winner, each defection is announced as
                                    // a gain. If the player is the faction being raided, the
                                    // player's counsellor reports the loss instead.
                                    if (Controller.playFaction == winFaction)
                                    {
                                        yield return StartCoroutine(this.dialogueCtrl.TalkShort(fleet.commander, LanguageCollect.Instance.GetMenuName(5431, LanguageCollect.Instance.GetMenuName(commander.name)), false));
                                    }
                                    else if (faction.id == Controller.playFaction)
                                    {
                                        yield return StartCoroutine(this.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5381, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(commander.name)), false));
                                    }
                                }
                            }
                        }
                    }
                    else if (faction.id == 21 && faction.factionStatus == 3)
                    {
                        // A status-3 faction 21 must hold at least one fleet, because fleets[0] is
                        // read. Only that first fleet moves to the winner before the list is
                        // cleared, and planet 74 changes hands.
                        winner.AddSortFleet(faction.fleets[0]);
                        faction.fleets[0].faction = winFaction;
                        Informations.Instance.GetPlanet(74).faction = winFaction;
                        winner.planets.Add(74);
                        faction.fleets.Clear();
                        faction.DiplomacyDie();
                        faction.factionStatus = -1;
                        if (Controller.playFaction == winFaction)
                        {
                            // Announced only when the player is the winner; planet 74 then goes
                            // through ICheckPlanetMission like the annexed planets above.
                            yield return StartCoroutine(this.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5432), false));
                        }
                        yield return StartCoroutine(this.ICheckPlanetMission(74));
                    }
                }
                // The map rebuild calls run once, after every faction has been processed, rather
                // than once per transfer.
                this.dialogueCtrl.talkUI.SetActive(false);
                ClearFocusFleet();
                FactionFleetOut(winFaction);
                CreatePlanets();
                CreateFleets();
                if (winner.id == Controller.playFaction)
                {
                    this.mainCtrl.Show();
                }
                Controller.historyEvents[35] = true;
                RecordController.GainEventCollection(35);
            }

            // Reached after any branch, or none, as long as the winner is active. It restores the
            // strategy track for the winner's factionSide only when the winner is the player.
            if (winner.id == Controller.playFaction)
            {
                SoundController.Instance.PlayBackgroundMusic("Music/FactionSide" + winner.factionSide.ToString() + "Strategy");
            }
        }
    }
    /// <summary>
    /// Plays the proclamation event for factionId whenever it is called, with no history check. It
    /// then renames the faction, sets its leader title and roomStyle 8, and sets historyEvents[22].
    /// Role holders are fetched again with GetCounsellor, GetMarshal and GetTreasurer at each use
    /// rather than cached.
    /// </summary>
    public IEnumerator IProclaimEmperor(int factionId)
    {
        Faction faction = Informations.Instance.GetFaction(factionId);
        this.eventShow.gameObject.SetActive(true);
        yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(factionId, faction.leader, faction.GetCounsellor(), faction.GetMarshal(), faction.GetTreasurer(), 0));
        yield return new WaitForSeconds(0.1f);
        SoundController.Instance.PlayBackgroundMusic("Music/Event");
        yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(faction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5096, LanguageCollect.Instance.GetMenuName(faction.leaderTitle)), false));
        yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(5097), false));
        yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(faction.GetMarshal(), LanguageCollect.Instance.GetMenuName(5098), false));
        yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5099, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(faction.leader).name)), false));
        yield return new WaitForSeconds(0.1f);
        this.eventShow.gameObject.SetActive(false);
        this.dialogueCtrl.talkUI.SetActive(false);
        // These changes come after the dialogue, so the opening line is built with the faction's
        // previous leaderTitle.
        faction.name = 726;
        faction.leaderTitle = 745;
        faction.roomStyle = 8;
        if (factionId == Controller.playFaction)
        {
            this.mainCtrl.Show();
        }
        Controller.historyEvents[22] = true;
        RecordController.GainEventCollection(22);

        if (faction.id == Controller.playFaction)
        {
            SoundController.Instance.PlayBackgroundMusic("Music/FactionSide" + faction.factionSide.ToString() + "Strategy");
        }
        yield break;
    }
    /// <summary>
    /// Fires only when every planet with culture 8 is owned by faction 9; one such planet held by
    /// anyone else cancels the event. Like IProclaimEmperor, it sets its history slot (36) but
    /// never reads it.
    /// </summary>
    public IEnumerator ISandseaKing()
    {
        Faction faction = Informations.Instance.GetFaction(9);
        bool flag = true;
        // Planet ids run from 1 to planetNum inclusive. The loop stops at the first culture-8
        // planet not owned by faction 9. If no planet has culture 8, flag stays true and the event
        // still runs.
        for (int i = 1; i <= Informations.planetNum; i++)
        {
            Planet planet = Informations.Instance.GetPlanet(i);
            if (planet.culture == 8 && planet.faction != 9)
            {
                flag = false;
                break;
            }
        }
        if (flag)
        {
            this.eventShow.gameObject.SetActive(true);
            yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(9, faction.leader, faction.GetCounsellor(), faction.GetMarshal(), faction.GetTreasurer(), 0));
            yield return new WaitForSeconds(0.1f);
            SoundController.Instance.PlayBackgroundMusic("Music/Event");
            yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(faction.GetMarshal(), LanguageCollect.Instance.GetMenuName(5382), false));
            yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(faction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5383), false));
            yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(5384), false));
            yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(5385), false));
            yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5386), false));
            if (Controller.playFaction == 9)
            {
                yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5387), false));
            }
            // The prestige, name and title changes happen after all dialogue, before the panel is
            // hidden.
            faction.ModifyPrestige(50);
            faction.name = 738;
            faction.leaderTitle = 753;
            yield return new WaitForSeconds(0.1f);
            this.eventShow.gameObject.SetActive(false);
            this.dialogueCtrl.talkUI.SetActive(false);
            Controller.historyEvents[36] = true;
            RecordController.GainEventCollection(36);
            if (faction.id == Controller.playFaction)
            {
                SoundController.Instance.PlayBackgroundMusic("Music/FactionSide" + faction.factionSide.ToString() + "Strategy");
            }
        }
        yield break;
    }
    /// <summary>
    /// Settles a pending investment proposal, only for factionSide 2 factions with status 1 and a
    /// proposal location above 0. If the faction no longer owns that planet, the proposal is
    /// dropped. Otherwise it is resolved once Controller.month reaches paybackTime. In both cases
    /// currentProposal is replaced with a new Proposal, and messages are shown only to the player's
    /// faction.
    /// </summary>
    public IEnumerator IReportInvest(Faction faction)
    {
        if (faction.factionSide == 2 && faction.factionStatus == 1 && faction.currentProposal.location > 0)
        {
            Planet planet = Informations.Instance.GetPlanet(faction.currentProposal.location);
            string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
            string fleetName = LanguageCollect.Instance.GetMenuName(faction.leaderTitle);
            string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
            // The text ids are plain sums: typeId and goods pick consecutive entries from two
            // fixed bases. For example, typeId 2 gives id 5465.
            string content = LanguageCollect.Instance.GetMenuName(faction.currentProposal.typeId + 5463);
            string goodsName = LanguageCollect.Instance.GetMenuName(faction.currentProposal.goods + 5466);
            // Losing the planet takes priority: the proposal is cancelled even if paybackTime has
            // passed, and CheckInvest is never called.
            if (planet.faction != faction.id)
            {
                if (faction.id == Controller.playFaction)
                {
                    yield return StartCoroutine(this.dialogueCtrl.TalkShort(faction.currentProposal.commanderId, LanguageCollect.Instance.GetMenuName(5485, fleetName, planetName), true));
                }
                faction.currentProposal = new Proposal();
            }
            else if (faction.currentProposal.paybackTime <= Controller.month)
            {
                // CheckInvest and GetInvestGold run for AI factions too; only the report is
                // limited to the player. Outcomes 0, 1 and 2 each have their own message with the
                // same arguments, and any other outcome shows nothing.
                int outcome = faction.CheckInvest();
                int gain = faction.GetInvestGold(outcome);
                if (faction.id == Controller.playFaction)
                {
                    switch (outcome)
                    {
                        case 0:
                            yield return StartCoroutine(this.dialogueCtrl.TalkShort(faction.currentProposal.commanderId, LanguageCollect.Instance.GetMenuName(5484, fleetName, content, goodsName, gain.ToString()), true));
                            break;
                        case 1:
                            yield return StartCoroutine(this.dialogueCtrl.TalkShort(faction.currentProposal.commanderId, LanguageCollect.Instance.GetMenuName(5482, fleetName, content, goodsName, gain.ToString()), true));
                            break;
                        case 2:
                            yield return StartCoroutine(this.dialogueCtrl.TalkShort(faction.currentProposal.commanderId, LanguageCollect.Instance.GetMenuName(5483, fleetName, content, goodsName, gain.ToString()), true));
                            break;
                        default:
                            break;
                    }
                }
                // A proposal whose paybackTime is still in the future is left unchanged and
                // checked again on a later call.
                faction.currentProposal = new Proposal();
            }
        }
        yield break;
    }
    /// <summary>
    /// Moves the shared supplies selling rate at random in bands: on average it rises below 115 and
    /// falls from 115 up. Integer Random.Range excludes its upper bound, and no clamp is applied.
    /// At 50 it rises by 15 to 39, ending between 65 and 89. At 100 it falls by 3 to 14 or rises by
    /// 5 to 19 with equal odds. At 170 it drops by 10 to 29.
    /// </summary>
    public void ModfiySuppliesPrice()
    {
        if (Controller.suppliesSellingRate < 60)
        {
            Controller.suppliesSellingRate += UnityEngine.Random.Range(15, 40);
        }
        else if (Controller.suppliesSellingRate < 90)
        {
            if (UnityEngine.Random.Range(0, 100) < 30)
            {
                Controller.suppliesSellingRate -= UnityEngine.Random.Range(0, 10);
            }
            else
            {
                Controller.suppliesSellingRate += UnityEngine.Random.Range(0, 15);
            }
        }
        else if (Controller.suppliesSellingRate < 115)
        {
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                Controller.suppliesSellingRate -= UnityEngine.Random.Range(3, 15);
            }
            else
            {
                Controller.suppliesSellingRate += UnityEngine.Random.Range(5, 20);
            }
        }
        else if (Controller.suppliesSellingRate < 165)
        {
            if (UnityEngine.Random.Range(0, 100) < 70)
            {
                Controller.suppliesSellingRate -= UnityEngine.Random.Range(0, 10);
            }
            else
            {
                Controller.suppliesSellingRate += UnityEngine.Random.Range(0, 15);
            }
        }
        else
        {
            Controller.suppliesSellingRate -= UnityEngine.Random.Range(10, 30);
        }
    }
    /// <summary>
    /// Rebuilds the offer list for a mercenary faction (factionSide 4) or an assassin faction
    /// (factionSide 5), but only when it has no active mission of that kind. Old offers are cleared
    /// first. Targets are ranked, filtered to those near one of the faction's own usable fleets,
    /// and each is given a random eligible employer, stopping at four offers.
    /// </summary>
    public void CheckMissions(Faction faction)
    {
        if (faction.factionSide == 4 && faction.currentMercenaryMission.planetId == 0)
        {
            faction.mercenaryMissions.Clear();
            // Insertion sort by planet Value, highest first. A planet is placed before the first
            // entry it strictly beats, so equal values keep the order they were found in. Example:
            // with values 500 and 300 in the list, a 400 planet goes in at index 1, giving 500,
            // 400, 300.
            List<int> targets = new List<int>();
            for (int i = 1; i <= Informations.planetNum; i++)
            {
                Planet planet = Informations.Instance.GetPlanet(i);
                // Candidates are planets that are not wasteland, not held by this faction and not
                // held by a faction CheckFriend accepts.
                if (!planet.isWasteland && planet.faction != faction.id && !faction.CheckFriend(planet.faction))
                {
                    int count = targets.Count;
                    if (count == 0)
                    {
                        targets.Add(planet.id);
                    }
                    else
                    {
                        bool inserted = false;
                        for (int k = 0; k < count; k++)
                        {
                            Planet other = Informations.Instance.GetPlanet(targets[k]);
                            int index = k;
                            if (planet.Value > other.Value)
                            {
                                targets.Insert(index, planet.id);
                                inserted = true;
                                break;
                            }
                        }
                        if (!inserted)
                        {
                            targets.Add(planet.id);
                        }
                    }
                }
            }
            // A target is kept if any fleet with lost 0 and a valid point sits in the target's
            // system or a lane-adjacent one. The break stops at the first such fleet, so each
            // target is added at most once and the ranking order is kept.
            List<int> reachable = new List<int>();
            int count2 = targets.Count;
            for (int l = 0; l < count2; l++)
            {
                Planet target = Informations.Instance.GetPlanet(targets[l]);
                for (int n = faction.fleets.Count - 1; n >= 0; n--)
                {
                    Fleet fleet = faction.fleets[n];
                    if (fleet.lost == 0 && this.CheckPoint(fleet.point))
                    {
                        // System ids are compared directly with planet ids, matching
                        // NeighborSystems, whose lane table stores planet ids at both ends.
                        int system = this.GetStrategyPoint(fleet.point).system;
                        if (this.NeighborSystems(system).Contains(target.id) || target.id == system)
                        {
                            reachable.Add(target.id);
                            break;
                        }
                    }
                }
            }
            int count3 = reachable.Count;
            for (int m = 0; m < count3; m++)
            {
                Planet target = Informations.Instance.GetPlanet(reachable[m]);
                List<int> employers = new List<int>();
                // Employer ids start at 1, so faction 0 is never an employer. An employer must be
                // active, not this faction, not the player and without a suzerain. It must not be
                // an enemy of this faction and must be able to attack the target's owner. It must
                // also afford the task: gold above the cost plus 20 times Controller.month, or
                // supply above the cost plus its total upkeep. Example: at month 10 with cost 500,
                // gold must exceed 700.
                for (int f = 1; f < Informations.factionNum; f++)
                {
                    int factionId = f;
                    Faction employer = Informations.Instance.GetFaction(f);
                    if (employer.factionStatus == 1 && faction.id != factionId && employer.id != Controller.playFaction && employer.suzerain <= 0 && !faction.Enemies.Contains(factionId) && employer.AttackAbleFactions.Contains(target.faction) && (employer.gold > employer.GetMercenaryTaskCost(target.id) + 20 * Controller.month || employer.supply > employer.GetMercenaryTaskCost(target.id) + employer.TotalUpkeep()))
                    {
                        employers.Add(employer.id);
                    }
                }
                if (employers.Count > 0)
                {
                    // One employer is drawn uniformly from those that qualified for this target.
                    int employerId = employers[UnityEngine.Random.Range(0, employers.Count)];
                    Faction chosen = Informations.Instance.GetFaction(employerId);
                    int reward = chosen.GetMercenaryTaskCost(target.id);
                    // Pay type is 1 by default. An employer with both gold and supply above 20000
                    // picks 2 half the time; otherwise 2 is chosen when supply exceeds gold.
                    int payType = 1;
                    if (chosen.gold > 20000 && chosen.supply > 20000)
                    {
                        if (UnityEngine.Random.Range(0, 100) < 50)
                        {
                            payType = 2;
                        }
                    }
                    else if (chosen.gold < chosen.supply)
                    {
                        payType = 2;
                    }
                    // Mission fields in order: target planet, employer, a deadline 12 months
                    // ahead, reward, pay type, a value from the integer division of planet Value,
                    // and a fixed -30. Example: Value 7500 gives 7500 / 2000 = 3, so 3 * 10 + 100
                    // = 130.
                    faction.mercenaryMissions.Add(new MercenaryMission(new int[]
                    {
                        target.id,
                        employerId,
                        Controller.month + 12,
                        reward,
                        payType,
                        target.Value / 2000 * 10 + 100,
                        -30
                    }));
                }
                // At most one offer is added per target, so the list stops at exactly four.
                if (faction.mercenaryMissions.Count >= 4)
                {
                    break;
                }
            }
        }
        else if (faction.factionSide == 5 && faction.currentAssassinMission.targetFa == 0)
        {
            // Assassin offers mirror the mercenary ones but target fleets. Fleets with lost 0 from
            // non-friend factions with status above 0 and not 4 are ranked by TotalPower, highest
            // first, using the same strict-greater insertion.
            faction.assassinMissions.Clear();
            List<Fleet> targetFleets = new List<Fleet>();
            for (int f = 1; f < Informations.factionNum; f++)
            {
                Faction other = Informations.Instance.GetFaction(f);
                if (other.id != faction.id && other.factionStatus > 0 && other.factionStatus != 4 && other.fleets.Count > 0 && !faction.CheckFriend(other.id))
                {
                    for (int n = other.fleets.Count - 1; n >= 0; n--)
                    {
                        Fleet fleet = other.fleets[n];
                        if (fleet.lost == 0)
                        {
                            int count4 = targetFleets.Count;
                            if (count4 == 0)
                            {
                                targetFleets.Add(fleet);
                            }
                            else
                            {
                                bool inserted = false;
                                for (int k = 0; k < count4; k++)
                                {
                                    int index = k;
                                    if (fleet.TotalPower > targetFleets[k].TotalPower)
                                    {
                                        targetFleets.Insert(index, fleet);
                                        inserted = true;
                                        break;
                                    }
                                }
                                if (!inserted)
                                {
                                    targetFleets.Add(fleet);
                                }
                            }
                        }
                    }
                }
            }
            List<Fleet> reachableFleets = new List<Fleet>();
            int count5 = targetFleets.Count;
            for (int m = 0; m < count5; m++)
            {
                Fleet target = targetFleets[m];
                // Reachability compares the target fleet's current system with each own fleet's
                // system and its lane neighbours.
                int targetSystem = this.GetStrategyPoint(target.point).system;
                for (int n = faction.fleets.Count - 1; n >= 0; n--)
                {
                    Fleet ownFleet = faction.fleets[n];
                    if (ownFleet.lost == 0 && this.CheckPoint(ownFleet.point))
                    {
                        int system = this.GetStrategyPoint(ownFleet.point).system;
                        if (this.NeighborSystems(system).Contains(targetSystem) || targetSystem == system)
                        {
                            reachableFleets.Add(target);
                            break;
                        }
                    }
                }
            }
            int count6 = reachableFleets.Count;
            for (int m = 0; m < count6; m++)
            {
                Fleet target = reachableFleets[m];
                List<int> employers = new List<int>();
                for (int f = 1; f < Informations.factionNum; f++)
                {
                    int factionId = f;
                    Faction employer = Informations.Instance.GetFaction(f);
                    // The same employer test as for mercenaries, using GetAssassinationTaskCost.
                    // In addition, the target fleet's fromFaction must not be the employer.
                    if (employer.factionStatus == 1 && faction.id != factionId && employer.id != Controller.playFaction && employer.suzerain <= 0 && !faction.Enemies.Contains(factionId) && employer.AttackAbleFactions.Contains(target.faction) && target.fromFaction != employer.id && (employer.gold > employer.GetAssassinationTaskCost(target) + 20 * Controller.month || employer.supply > employer.GetAssassinationTaskCost(target) + employer.TotalUpkeep()))
                    {
                        employers.Add(employer.id);
                    }
                }
                if (employers.Count > 0)
                {
                    int employerId = employers[UnityEngine.Random.Range(0, employers.Count)];
                    Faction chosen = Informations.Instance.GetFaction(employerId);
                    int reward = chosen.GetAssassinationTaskCost(target);
                    int payType = 1;
                    if (chosen.gold > 20000 && chosen.supply > 20000)
                    {
                        if (UnityEngine.Random.Range(0, 100) < 50)
                        {
                            payType = 2;
                        }
                    }
                    else if (chosen.gold < chosen.supply)
                    {
                        payType = 2;
                    }
                    // Fields in order: target faction, commander and rebelPlanet, employer, a
                    // deadline 6 months ahead, reward, pay type, a TotalPower-based value and a
                    // fixed -25. Example: TotalPower 5000 gives 5000 / 2000 = 2, so 2 * 10 + 60 =
                    // 80.
                    faction.assassinMissions.Add(new AssassinMission(new int[]
                    {
                        target.faction,
                        target.commander,
                        target.rebelPlanet,
                        employerId,
                        Controller.month + 6,
                        reward,
                        payType,
                        target.TotalPower / 2000 * 10 + 60,
                        -25
                    }));
                }
                // As with mercenaries, one offer at most per target, so the list stops at four.
                if (faction.assassinMissions.Count >= 4)
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Lists every system joined to local by a space lane, taking the opposite end of each lane
    /// that touches it. Duplicates are skipped, so repeated lanes count once. Example: lanes (3,7),
    /// (7,9) and (3,7) with local 7 give [3, 9]. A lane from local to itself adds local once,
    /// through the first test. An id with no lanes gives an empty list.
    /// </summary>
    public List<int> NeighborSystems(int local)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < Informations.spaceLaneNum; i++)
        {
            if (Informations.Instance.laneTable[i].planet1 == local && !list.Contains(Informations.Instance.laneTable[i].planet2))
            {
                list.Add(Informations.Instance.laneTable[i].planet2);
            }
            else if (Informations.Instance.laneTable[i].planet2 == local && !list.Contains(Informations.Instance.laneTable[i].planet1))
            {
                list.Add(Informations.Instance.laneTable[i].planet1);
            }
        }
        return list;
    }
}
