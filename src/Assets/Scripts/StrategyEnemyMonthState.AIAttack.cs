/*
 * Plays out an AI fleet's attack on one map point, either by asking the player what to do or by
 * running a battle automatically. It first finds the defender: the fleet on the point, or else the
 * planet's faction and that faction's officer. It then scans the nearby points for fleets that can
 * join each side. If the player owns the defender, or owns the strongest helper on either side, a
 * dialog opens and the button choice starts a manual battle, an automatic battle or a retreat.
 * Otherwise it runs an AI-only battle. The battle setup passes through the static BattleController
 * fields and the fields answer, aidFleets and aidDistance, which the button listeners and the
 * recursive restarts share.
 */
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyEnemyMonthState : StrategyState {
    /// <summary>
    /// Coroutine that returns no value; every path ends by yielding to one battle or retreat
    /// coroutine. A cancelled confirmation instead re-enters IAIAttack with the same arguments.
    /// That nested run redoes the whole scan and dialog, and the outer run resumes only after it
    /// finishes.
    /// </summary>
    public IEnumerator IAIAttack(Fleet attack, BiasPoint defencePoint) {
        // A fleet on the point takes precedence over the planet. When only a planet is there, its
        // faction's officer stands in as the defending commander. With neither, defenceFa and
        // defenceCoId stay 0.
        StrategyPoint strategyPoint = owner.GetStrategyPoint(defencePoint);
        Fleet defenceFleet = null;
        int defenceFa = 0;
        int defenceCoId = 0;
        // Holds the point's planet or null; the fort-power sums below use it even when a fleet is
        // the defender.
        Planet planet = owner.GetStrategyPoint(defencePoint).planet;
        string defenceName = "";
        if (strategyPoint.fleet != null) {
            defenceFleet = strategyPoint.fleet;
            defenceFa = strategyPoint.fleet.faction;
            defenceCoId = strategyPoint.fleet.commander;
        } else if (strategyPoint.planet != null) {
            defenceFa = strategyPoint.planet.faction;
            defenceCoId = Informations.Instance.GetFaction(defenceFa).officer;
        }

        Commander commander2 = Informations.Instance.GetCommander(defenceCoId);
        defenceName = LanguageCollect.Instance.GetMenuName(commander2.name);
        // Battles fought in empty space get planet id 0; the prompts that name the planet are only
        // built when no fleet is on the point.
        if (strategyPoint.planet != null) {
            BattleController.planetId = strategyPoint.planet.id;
        } else {
            BattleController.planetId = 0;
        }

        // These BattleController fields are set before branching, so every path below reads the
        // same attacker and defender.
        BattleController.attackFleet = attack;
        BattleController.defenceFleet = defenceFleet;
        Faction faction = Informations.Instance.GetFaction(attack.faction);
        Faction faction2 = Informations.Instance.GetFaction(defenceFa);
        Commander commander3 = Informations.Instance.GetCommander(attack.commander);
        // Leader title of the player's own faction, inserted into the confirmation prompt with
        // text id 188.
        string menuName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).leaderTitle);
        // Player is the defender. Every ally in range is offered to the player as a choice, rather
        // than the single strongest being picked.
        if (defenceFa == Controller.playFaction) {
            owner.isCamControll = false;
            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
            // aidFleets and aidDistance are instance fields. Clearing them here stops a restart
            // through the recursive call from adding to the previous run's entries.
            BattleController.attackAidFleet = null;
            BattleController.defenceAidFleet = null;
            aidFleets.Clear();
            aidDistance.Clear();
            // The attacker's own point is dropped so the attacking fleet is never counted as its
            // own helper.
            List<BiasPoint> circle = owner.GetCircle(defencePoint, 4);
            circle.Remove(attack.point);
            // Points with no fleet, and fleets whose status list contains 5, are skipped. The loop
            // runs backward, which only changes which fleet wins a tie.
            for (int i = circle.Count - 1; i >= 0; i--) {
                if (owner.GetStrategyPoint(circle[i]).fleet == null || owner.GetStrategyPoint(circle[i]).fleet.status.Contains(5)) {
                    continue;
                }

                Fleet fleet2 = owner.GetStrategyPoint(circle[i]).fleet;
                // A fleet joins the attacker's side if it belongs to the attacker's faction, is an
                // attacker friend but not a defender friend, or passes attack.CheckFromFleet. Only
                // the strongest of these is kept. Because the comparison is strictly greater, the
                // first fleet met wins a tie: powers 300 then 500 give 500, but 500 then 500 keep
                // the first.
                if (fleet2.faction == attack.faction || (faction.CheckFriend(fleet2.faction) && !faction2.CheckFriend(fleet2.faction)) || attack.CheckFromFleet(fleet2)) {
                    if (BattleController.attackAidFleet != null && fleet2.TotalPower > BattleController.attackAidFleet.TotalPower) {
                        BattleController.attackAidFleet = fleet2;
                        // Arrival turn is the distance minus one. A helper 3 steps from the
                        // defence point gets 2, and an adjacent one gets 0.
                        BattleController.attackAidFleetArriveTurn = owner.GetDistance(fleet2.point, defencePoint, 4) - 1;
                    } else if (BattleController.attackAidFleet == null) {
                        BattleController.attackAidFleet = fleet2;
                        BattleController.attackAidFleetArriveTurn = owner.GetDistance(fleet2.point, defencePoint, 4) - 1;
                    }
                } else if (fleet2.faction == defenceFa || faction2.CheckFriend(fleet2.faction) || (strategyPoint.fleet != null && strategyPoint.fleet.CheckFromFleet(fleet2))) {
                    // A fleet friendly to both factions reaches this branch, because the attacker
                    // test requires it not to be a defender friend. This player branch lists it as
                    // a defender helper, whereas the AI-only scans below skip it.
                    aidFleets.Add(fleet2);
                    aidDistance.Add(owner.GetDistance(defencePoint, fleet2.point, 4));
                }
            }

            // Power shown to the player: the attacker plus its chosen helper, e.g. 400 + 250 =
            // 650.
            owner.dialogueCtrl.enemyPower = BattleController.attackFleet.TotalPower;
            if (BattleController.attackAidFleet != null) {
                owner.dialogueCtrl.enemyPower += BattleController.attackAidFleet.TotalPower;
            }

            // The player's power is the defending fleet plus any forts. The six orbitalDefense
            // slots hold building ids, and 0 means empty. Each filled slot adds the power of that
            // building's unit type.
            owner.dialogueCtrl.ourPower = 0;
            if (BattleController.defenceFleet != null) {
                owner.dialogueCtrl.ourPower += BattleController.defenceFleet.TotalPower;
                // When a fleet defends, the forts count only if the planet belongs to the same
                // faction as that fleet.
                if (planet != null && planet.faction == BattleController.defenceFleet.faction && planet.HasFort()) {
                    for (int j = 0; j < 6; j++) {
                        if (planet.orbitalDefense[j] > 0) {
                            owner.dialogueCtrl.ourPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(planet.orbitalDefense[j]).unit).power;
                        }
                    }
                }
            } else if (planet != null && planet.HasFort()) {
                // With no fleet, the planet itself is the defender, so its forts count without a
                // faction check.
                for (int k = 0; k < 6; k++) {
                    if (planet.orbitalDefense[k] > 0) {
                        owner.dialogueCtrl.ourPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(planet.orbitalDefense[k]).unit).power;
                    }
                }
            }

            // Picks the prompt. 145 and 146 serve a defending fleet. 143 and 144 serve an
            // undefended planet and take the planet name as an extra argument. The 146 and 144
            // forms replace the others when allies are available.
            string text = LanguageCollect.Instance.GetMenuName(145, LanguageCollect.Instance.GetMenuName(faction2.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(commander3.name));
            if (strategyPoint.fleet == null) {
                text = LanguageCollect.Instance.GetMenuName(143, LanguageCollect.Instance.GetMenuName(faction2.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(commander3.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
            }

            if (aidFleets.Count > 0) {
                text = LanguageCollect.Instance.GetMenuName(146, LanguageCollect.Instance.GetMenuName(faction2.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(commander3.name));
                if (strategyPoint.fleet == null) {
                    text = LanguageCollect.Instance.GetMenuName(144, LanguageCollect.Instance.GetMenuName(faction2.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(commander3.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
                }

                // This overload receives the ally list and the distances in matching order, so
                // aidDistance[n] belongs to aidFleets[n].
                yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(defenceCoId, text, 133, 137, 138, aidFleets, aidDistance));
                // The loop bound is inclusive, so Count + 1 buttons are wired. Button 0 refocuses
                // the defence point, and button n refocuses aidFleets[n - 1]. With two allies,
                // button 2 shows aidFleets[1].
                for (int i = 0; i <= aidFleets.Count; i++) {
                    // A C# for loop shares one variable across iterations. Copying it into num
                    // gives each listener its own index instead of the final value.
                    int num = i;
                    owner.dialogueCtrl.reinforceButtons[num].onClick.AddListener(delegate {
                        owner.dialogueCtrl.SelectReinforce(num);
                        if (num > 0) {
                            owner.SelectFleetShow(false);
                            owner.selectPoint = aidFleets[num - 1].point;
                            owner.SelectFleetShow(true);
                            owner.CreateSelectGrid(owner.selectPoint);
                            owner.SetCam(owner.PointtoPos(aidFleets[num - 1].point));
                        } else {
                            owner.SelectFleetShow(false);
                            owner.selectPoint = defencePoint;
                            owner.SelectFleetShow(true);
                            owner.CreateSelectGrid(owner.selectPoint);
                            owner.SetCam(owner.PointtoPos(defencePoint));
                        }
                    });
                }

                // answer is the hand-off between the button listeners and this coroutine: -1
                // waits, 2 is ok, 1 is check and 0 is cancel.
                answer = -1;
                owner.dialogueCtrl.okButton.onClick.AddListener(delegate {
                    answer = 2;
                });
                owner.dialogueCtrl.checkButton.onClick.AddListener(delegate {
                    answer = 1;
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate {
                    answer = 0;
                });
                // Polls once per frame until a listener writes a non-negative answer.
                while (answer < 0) {
                    yield return 0;
                }

                // Runs right after an answer arrives and before the next dialog adds its own ok,
                // check or cancel handlers.
                RemoveListeners();
                // Ok starts the manual battle that includes the reinforcement choice.
                if (answer == 2) {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    RemoveTalkListeners();
                    yield return new WaitForSeconds(0.2f);
                    owner.dialogueCtrl.talkUI.SetActive(value: false);
                    yield return StartCoroutine(GoBattleWithAid());
                } else if (answer == 1) {
                    // The selection made in the reinforcement dialog is read before the
                    // confirmation dialog opens and is handed to AutoBattleWithAid.
                    int selectOrder = owner.dialogueCtrl.selectOrder;
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    string message = LanguageCollect.Instance.GetMenuName(188, menuName);
                    // Confirmation before auto-resolving. Here ok writes 1 and cancel writes 0.
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, message, 10, 12));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate {
                        answer = 1;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate {
                        answer = 0;
                    });
                    // The reset comes after the listeners are added, but no yield lies between
                    // them, so no click can be missed before polling starts.
                    answer = -1;
                    while (answer < 0) {
                        yield return 0;
                    }

                    RemoveListeners();
                    if (answer == 1) {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        RemoveTalkListeners();
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(value: false);
                        yield return StartCoroutine(this.AutoBattleWithAid(selectOrder));
                    } else {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        RemoveTalkListeners();
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(value: false);
                        // Declining the confirmation restarts the whole attack handling. The
                        // neighbours are rescanned and the first dialog reopens.
                        yield return StartCoroutine(this.IAIAttack(attack, defencePoint));
                    }
                } else {
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    // Cancel leads to a retreat prompt: text 195 when no fleet defends, otherwise
                    // 189, or 5948 when the defending fleet's faction is 12.
                    text = ((strategyPoint.fleet == null) ? LanguageCollect.Instance.GetMenuName(195) : ((strategyPoint.fleet.faction != 12) ? LanguageCollect.Instance.GetMenuName(189) : LanguageCollect.Instance.GetMenuName(5948)));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, text, 10, 12));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate {
                        answer = 1;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate {
                        answer = 0;
                    });
                    answer = -1;
                    while (answer < 0) {
                        yield return 0;
                    }

                    RemoveListeners();
                    if (answer == 1) {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        RemoveTalkListeners();
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(value: false);
                        // Confirming the retreat runs Retreat. Declining restarts the attack
                        // handling, as in the check path.
                        yield return StartCoroutine(Retreat());
                    } else {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        RemoveTalkListeners();
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(value: false);
                        yield return StartCoroutine(this.IAIAttack(attack, defencePoint));
                    }
                }
            } else {
                // No allies are in range. The same three-way dialog is shown without a
                // reinforcement list, so no reinforcement buttons are wired.
                yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(defenceCoId, text, 133, 137, 138));
                owner.dialogueCtrl.okButton.onClick.AddListener(delegate {
                    answer = 2;
                });
                owner.dialogueCtrl.checkButton.onClick.AddListener(delegate {
                    answer = 1;
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate {
                    answer = 0;
                });
                answer = -1;
                while (answer < 0) {
                    yield return 0;
                }

                RemoveListeners();
                // Ok starts a manual battle with no helpers.
                if (answer == 2) {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    RemoveTalkListeners();
                    yield return new WaitForSeconds(0.2f);
                    owner.dialogueCtrl.talkUI.SetActive(value: false);
                    yield return StartCoroutine(GoBattle());
                } else if (answer == 1) {
                    // Check confirms with the same text id 188 and then auto-resolves with
                    // playerFight set to true.
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    string message2 = LanguageCollect.Instance.GetMenuName(188, menuName);
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, message2, 10, 12));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate {
                        answer = 1;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate {
                        answer = 0;
                    });
                    answer = -1;
                    while (answer < 0) {
                        yield return 0;
                    }

                    RemoveListeners();
                    if (answer == 1) {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        RemoveTalkListeners();
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(value: false);
                        // In this path the player's side is auto-resolved without a reinforcement
                        // selection.
                        yield return StartCoroutine(AutoBattle(playerFight: true));
                    } else {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        RemoveTalkListeners();
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(value: false);
                        yield return StartCoroutine(this.IAIAttack(attack, defencePoint));
                    }
                } else {
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    text = ((strategyPoint.fleet == null) ? LanguageCollect.Instance.GetMenuName(195) : ((strategyPoint.fleet.faction != 12) ? LanguageCollect.Instance.GetMenuName(189) : LanguageCollect.Instance.GetMenuName(5948)));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, text, 10, 12));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate {
                        answer = 1;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate {
                        answer = 0;
                    });
                    answer = -1;
                    while (answer < 0) {
                        yield return 0;
                    }

                    RemoveListeners();
                    if (answer == 1) {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        RemoveTalkListeners();
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(value: false);
                        yield return StartCoroutine(Retreat());
                    } else {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        RemoveTalkListeners();
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(value: false);
                        yield return StartCoroutine(this.IAIAttack(attack, defencePoint));
                    }
                }
            }

            // Camera control returns once whichever battle, retreat or nested restart has
            // finished.
            owner.isCamControll = true;
            yield break;
        }

        // The defender is not the player. At most one helper per side is chosen, and each is kept
        // only if it is the strongest fleet in range.
        BattleController.attackAidFleet = null;
        BattleController.defenceAidFleet = null;
        List<BiasPoint> neighbours = owner.GetCircle(defencePoint, 4);
        neighbours.Remove(attack.point);
        // Set when a player fleet is the chosen helper on either side. Reaching the final check
        // still true means the player dealt with this attack, so the AI battle is skipped.
        bool playerHelp = false;
        // Uses the same skip rules and the same strictly-greater tie handling as the
        // player-defence scan.
        for (int j = neighbours.Count - 1; j >= 0; j--) {
            if (owner.GetStrategyPoint(neighbours[j]).fleet == null || owner.GetStrategyPoint(neighbours[j]).fleet.status.Contains(5)) {
                continue;
            }

            Fleet fleet3 = owner.GetStrategyPoint(neighbours[j]).fleet;
            if (fleet3.faction == attack.faction || (faction.CheckFriend(fleet3.faction) && !faction2.CheckFriend(fleet3.faction)) || attack.CheckFromFleet(fleet3)) {
                if (BattleController.attackAidFleet != null && fleet3.TotalPower > BattleController.attackAidFleet.TotalPower) {
                    BattleController.attackAidFleet = fleet3;
                    BattleController.attackAidFleetArriveTurn = owner.GetDistance(fleet3.point, defencePoint, 4) - 1;
                } else if (BattleController.attackAidFleet == null) {
                    BattleController.attackAidFleet = fleet3;
                    BattleController.attackAidFleetArriveTurn = owner.GetDistance(fleet3.point, defencePoint, 4) - 1;
                }
            } else {
                // A fleet stays on the defender's side only if it belongs to the defender's
                // faction, is a defender friend but not an attacker friend, or came from the
                // defending fleet through CheckFromFleet. Anything else is ignored.
                if (fleet3.faction != defenceFa && (!faction2.CheckFriend(fleet3.faction) || faction.CheckFriend(fleet3.faction)) && (strategyPoint.fleet == null || !strategyPoint.fleet.CheckFromFleet(fleet3))) {
                    continue;
                }

                if (BattleController.defenceAidFleet != null && fleet3.TotalPower > BattleController.defenceAidFleet.TotalPower) {
                    BattleController.defenceAidFleet = fleet3;
                    BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet3.point, defencePoint, 4) - 1;
                } else if (BattleController.defenceAidFleet == null) {
                    BattleController.defenceAidFleet = fleet3;
                    BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet3.point, defencePoint, 4) - 1;
                }
            }
        }

        // order is the commander who speaks in the follow-up confirmation, and isAttack tells the
        // help battles which side the player joins.
        int order = 0;
        bool isAttack = false;
        // The player's fleet is the attacker's strongest helper. The power display is therefore
        // seen from the attacker's side, and the defender's forts and helper count as the enemy.
        if (BattleController.attackAidFleet != null && BattleController.attackAidFleet.faction == Controller.playFaction) {
            owner.dialogueCtrl.ourPower = BattleController.attackFleet.TotalPower;
            if (BattleController.attackAidFleet != null) {
                owner.dialogueCtrl.ourPower += BattleController.attackAidFleet.TotalPower;
            }

            // Enemy power is the defending fleet, the matching-faction forts when a fleet defends
            // or the planet's forts when none does, and the defender's helper.
            owner.dialogueCtrl.enemyPower = 0;
            if (BattleController.defenceFleet != null) {
                owner.dialogueCtrl.enemyPower += BattleController.defenceFleet.TotalPower;
                if (planet != null && planet.faction == BattleController.defenceFleet.faction && planet.HasFort()) {
                    for (int num = 0; num < 6; num++) {
                        if (planet.orbitalDefense[num] > 0) {
                            owner.dialogueCtrl.enemyPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(planet.orbitalDefense[num]).unit).power;
                        }
                    }
                }
            } else if (planet != null && planet.HasFort()) {
                for (int k = 0; k < 6; k++) {
                    if (planet.orbitalDefense[k] > 0) {
                        owner.dialogueCtrl.enemyPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(planet.orbitalDefense[k]).unit).power;
                    }
                }
            }

            if (BattleController.defenceAidFleet != null) {
                owner.dialogueCtrl.enemyPower += BattleController.defenceAidFleet.TotalPower;
            }

            // The camera moves to the battle and stays locked until the dialog flow below ends.
            owner.isCamControll = false;
            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
            playerHelp = true;
            isAttack = true;
            order = BattleController.attackAidFleet.commander;
            // Text 139 names the attacking faction and commander, the defending faction and
            // commander, and the player's helping commander.
            string message3 = LanguageCollect.Instance.GetMenuName(139, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(commander3.name), LanguageCollect.Instance.GetMenuName(faction2.name), defenceName, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.attackAidFleet.commander).name));
            yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(BattleController.attackAidFleet.commander, message3, 134, 137, 17));
        }

        // The player's fleet is the defender's strongest helper. If both helpers belonged to the
        // player, this block runs second and its values and dialog replace the attacker-side ones.
        if (BattleController.defenceAidFleet != null && BattleController.defenceAidFleet.faction == Controller.playFaction) {
            owner.dialogueCtrl.enemyPower = BattleController.attackFleet.TotalPower;
            if (BattleController.attackAidFleet != null) {
                owner.dialogueCtrl.enemyPower += BattleController.attackAidFleet.TotalPower;
            }

            owner.dialogueCtrl.ourPower = 0;
            if (BattleController.defenceFleet != null) {
                owner.dialogueCtrl.ourPower += BattleController.defenceFleet.TotalPower;
                if (planet != null && planet.faction == BattleController.defenceFleet.faction && planet.HasFort()) {
                    for (int num = 0; num < 6; num++) {
                        if (planet.orbitalDefense[num] > 0) {
                            owner.dialogueCtrl.ourPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(planet.orbitalDefense[num]).unit).power;
                        }
                    }
                }
            } else if (planet != null && planet.HasFort()) {
                for (int k = 0; k < 6; k++) {
                    if (planet.orbitalDefense[k] > 0) {
                        owner.dialogueCtrl.ourPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(planet.orbitalDefense[k]).unit).power;
                    }
                }
            }

            if (BattleController.defenceAidFleet != null) {
                owner.dialogueCtrl.ourPower += BattleController.defenceAidFleet.TotalPower;
            }

            owner.isCamControll = false;
            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
            playerHelp = true;
            isAttack = false;
            order = BattleController.defenceAidFleet.commander;
            // Text 140 takes the same five arguments as 139, for the defending side.
            string message3 = LanguageCollect.Instance.GetMenuName(140, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(commander3.name), LanguageCollect.Instance.GetMenuName(faction2.name), defenceName, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceAidFleet.commander).name));
            yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(BattleController.defenceAidFleet.commander, message3, 134, 137, 17));
        }

        // The answer codes match the player-defence dialog: 2 fights manually, 1 auto-resolves
        // after confirmation and 0 declines.
        if (playerHelp) {
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate {
                answer = 2;
            });
            owner.dialogueCtrl.checkButton.onClick.AddListener(delegate {
                answer = 1;
            });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate {
                answer = 0;
            });
            answer = -1;
            while (answer < 0) {
                yield return 0;
            }

            RemoveListeners();
            // GoHelpBattle gets isAttack so the player joins the side their fleet was chosen for.
            if (answer == 2) {
                playerHelp = true;
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                RemoveTalkListeners();
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(value: false);
                yield return StartCoroutine(GoHelpBattle(isAttack));
            } else if (answer == 1) {
                // The confirmation is spoken by the helping commander stored in order.
                SoundController.Instance.PlaySound("Effect/UI/buttonL");
                string message4 = LanguageCollect.Instance.GetMenuName(188, menuName);
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(order, message4, 10, 12));
                owner.dialogueCtrl.okButton.onClick.AddListener(delegate {
                    answer = 1;
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate {
                    answer = 0;
                });
                answer = -1;
                while (answer < 0) {
                    yield return 0;
                }

                RemoveListeners();
                if (answer == 1) {
                    playerHelp = true;
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    RemoveTalkListeners();
                    yield return new WaitForSeconds(0.2f);
                    owner.dialogueCtrl.talkUI.SetActive(value: false);
                    yield return StartCoroutine(GoHelpBattleAuto(isAttack));
                } else {
                    playerHelp = true;
                    SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                    RemoveTalkListeners();
                    yield return new WaitForSeconds(0.2f);
                    owner.dialogueCtrl.talkUI.SetActive(value: false);
                    // Declining the confirmation restarts the attack handling. After it returns,
                    // playerHelp is still true, so the AI-only battle below is skipped.
                    yield return StartCoroutine(this.IAIAttack(attack, defencePoint));
                }
            } else {
                // Declining to help clears playerHelp. After NoHelpBattle, control falls through
                // to the rescan and the AI-only battle below.
                playerHelp = false;
                SoundController.Instance.PlaySound("Effect/UI/buttonL");
                RemoveTalkListeners();
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(value: false);
                yield return StartCoroutine(NoHelpBattle(isAttack));
            }

            // Runs after any of the three help outcomes, including a nested restart.
            owner.isCamControll = true;
        }

        // Reached with playerHelp true only after a help battle or a restart has already handled
        // this attack.
        if (playerHelp) {
            yield break;
        }

        // Both helpers are chosen again, this time skipping every player-owned fleet. The AI-only
        // battle therefore never uses one of the player's fleets.
        BattleController.attackAidFleet = null;
        BattleController.defenceAidFleet = null;
        for (int j = neighbours.Count - 1; j >= 0; j--) {
            // The player-faction test comes before the status test. Otherwise the skip and side
            // rules are identical to the scan above.
            if (owner.GetStrategyPoint(neighbours[j]).fleet == null || owner.GetStrategyPoint(neighbours[j]).fleet.faction == Controller.playFaction || owner.GetStrategyPoint(neighbours[j]).fleet.status.Contains(5)) {
                continue;
            }

            Fleet fleet4 = owner.GetStrategyPoint(neighbours[j]).fleet;
            if (fleet4.faction == attack.faction || (faction.CheckFriend(fleet4.faction) && !faction2.CheckFriend(fleet4.faction)) || attack.CheckFromFleet(fleet4)) {
                if (BattleController.attackAidFleet != null && fleet4.TotalPower > BattleController.attackAidFleet.TotalPower) {
                    BattleController.attackAidFleet = fleet4;
                    BattleController.attackAidFleetArriveTurn = owner.GetDistance(fleet4.point, defencePoint, 4) - 1;
                } else if (BattleController.attackAidFleet == null) {
                    BattleController.attackAidFleet = fleet4;
                    BattleController.attackAidFleetArriveTurn = owner.GetDistance(fleet4.point, defencePoint, 4) - 1;
                }
            } else {
                if (fleet4.faction != defenceFa && (!faction2.CheckFriend(fleet4.faction) || faction.CheckFriend(fleet4.faction)) && (strategyPoint.fleet == null || !strategyPoint.fleet.CheckFromFleet(fleet4))) {
                    continue;
                }

                if (BattleController.defenceAidFleet != null && fleet4.TotalPower > BattleController.defenceAidFleet.TotalPower) {
                    BattleController.defenceAidFleet = fleet4;
                    BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet4.point, defencePoint, 4) - 1;
                } else if (BattleController.defenceAidFleet == null) {
                    BattleController.defenceAidFleet = fleet4;
                    BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet4.point, defencePoint, 4) - 1;
                }
            }
        }

        // Resolves the fight automatically, with playerFight false because no player fleet takes
        // part.
        yield return StartCoroutine(this.AutoBattle(playerFight: false));
    }
}
