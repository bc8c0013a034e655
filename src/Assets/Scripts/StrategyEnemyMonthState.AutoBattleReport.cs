/*
 * Settles an automatic battle from its stored report while enemy factions take their month.
 * `Retreat` builds a report in which the attacker wins, from the fleets held in
 * `BattleController`, after the counsellor speaks. `AutoBattleCheckBattleReport` then reads
 * `Informations.Instance.battleReport` and follows one of three outcomes (0, 1 or 2), playing
 * dialogue, destroying beaten fleets, raising commanders, clearing orbital works and changing
 * prestige. Afterwards it clears the report and the shared `BattleController` fleet fields and
 * rebuilds the fleets on the map, so the next battle starts from empty state. `CheckFleetStatus`
 * strips some status codes from a computer faction's fleets.
 */
using Ltp.Protobuf;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utility;

public partial class StrategyEnemyMonthState : StrategyState {

    /// <summary>
    /// Gives the battle up without fighting: a counsellor line is played, and then a report with
    /// result 0 is stored and settled at once, exactly as if the attacker had won.
    /// </summary>
    private IEnumerator Retreat() {
        Faction attackFaction = Informations.Instance.GetFaction(Controller.playFaction);
        string counsellorName = LanguageCollect.Instance.GetMenuName(attackFaction.leaderTitle);
        int conId = attackFaction.GetCounsellor();
        // With a defending fleet the type is set to 0 and the line names its commander; with no
        // fleet the type is 2 and the line names the planet being attacked.
        if (BattleController.defenceFleet != null) {
            BattleController.noPlanetFleetType = 0;
            string commanderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceFleet.commander).name);
            // Defending fleets of faction id 12 get text 5949 in place of text 190; the
            // commander's name is passed twice in both cases.
            if (BattleController.defenceFleet.faction == 12) {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(conId, LanguageCollect.Instance.GetMenuName(5949, commanderName, commanderName), true));
            } else {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(conId, LanguageCollect.Instance.GetMenuName(190, commanderName, commanderName), true));
            }
        } else {
            BattleController.noPlanetFleetType = 2;
            Planet planet = Informations.Instance.GetPlanet(BattleController.planetId);
            string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(conId, LanguageCollect.Instance.GetMenuName(196, planetName), true));
        }
        // Every kill-power slot is zero, and the aid fleets and planet id are copied unchanged
        // from `BattleController`, so the settling step sees the same fleets that were set up for
        // the fight.
        Informations.Instance.battleReport = new BattleReport() { attackFleet = BattleController.attackFleet, defenceFleet = BattleController.defenceFleet, attackAidFleet = BattleController.attackAidFleet, defenceAidFleet = BattleController.defenceAidFleet, planetId = BattleController.planetId, result = 0, noPlanetFleetType = BattleController.noPlanetFleetType, fleetKillPower = new int[4] { 0, 0, 0, 0} };
        // Passing true makes the settling step open with the counsellor's verdict on the battle.
        yield return StartCoroutine(AutoBattleCheckBattleReport(true));
    }

    /// <summary>
    /// Does nothing when no report is stored. `playerFight` only decides whether the counsellor's
    /// opening verdict is spoken; every other effect of the outcome runs either way.
    /// </summary>
    private IEnumerator AutoBattleCheckBattleReport(bool playerFight) {
        if (Informations.Instance.battleReport != null) {
            BattleReport report = Informations.Instance.battleReport;
            Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
            // This starting value is always replaced by one of the two branches below. It ends as
            // the cell the winning attacker may move onto.
            BiasPoint defencePoint = new BiasPoint(-1, -1);
            int defenceFaction = 0;
            int defenceCoId = 0;
            // The attacking factions are listed without repeats. If the attacker and its aid are
            // both faction 3, the list is just [3]. This list is passed to `IFleetDestory` when
            // defending fleets fall.
            List<int> attackFactions = new List<int>();
            attackFactions.Add(report.attackFleet.faction);
            if (report.attackAidFleet != null && !attackFactions.Contains(report.attackAidFleet.faction)) {
                attackFactions.Add(report.attackAidFleet.faction);
            }
            List<int> defenceFactions = new List<int>();
            if (report.defenceFleet != null) {
                defencePoint = report.defenceFleet.point;
                defenceFaction = report.defenceFleet.faction;
                defenceCoId = report.defenceFleet.commander;
            } else {
                defencePoint = Informations.Instance.GetPlanet(report.planetId).point;
                defenceFaction = Informations.Instance.GetPlanet(report.planetId).faction;
                defenceCoId = playFaction.officer;
            }
            defenceFactions.Add(defenceFaction);
            // Built the same way as the attacking list, for use when attacking fleets are
            // destroyed in outcome 2.
            if (report.defenceAidFleet != null && !defenceFactions.Contains(report.defenceAidFleet.faction)) {
                defenceFactions.Add(report.defenceAidFleet.faction);
            }
            // Outcome 0 destroys the defending fleets and takes the field. Outcome 1 leaves both
            // sides standing, with the attack repelled. Outcome 2 destroys the attacking fleets.
            // Any other value skips straight to the cleanup below.
            switch (report.result) {
                case 0:
                    if (playerFight) {
                        // Text 174 is filled with the attacking faction's name here, but with the
                        // defending faction's name in outcome 2.
                        string text1 = LanguageCollect.Instance.GetMenuName(174, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(report.attackFleet.faction).name));
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playFaction.GetCounsellor(), text1));
                    }
                    //攻方获胜
                    report.attackFleet.controller.Show();
                    // When the player was the defender, the camera moves to the lost cell and the
                    // counsellor names the beaten commander.
                    if (defenceFaction == Controller.playFaction) {
                        yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
                        string text2 = LanguageCollect.Instance.GetMenuName(175, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCoId).name));
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playFaction.GetCounsellor(), text2));
                    }
                    if (report.defenceFleet != null) {
                        Faction defenderF = Informations.Instance.GetFaction(report.defenceFleet.faction);
                        // A defeated rebel fleet that holds a rebel planet id has that rebellion
                        // calmed first, and only then is the fleet destroyed.
                        if (report.defenceFleet.rebelPlanet > 0 && defenderF.factionStatus == FactionStatus.Rebel) {
                            yield return StartCoroutine(owner.ICalmRebel(report.defenceFleet.rebelPlanet));
                        }
                        yield return StartCoroutine(owner.IFleetDestory(report.defenceFleet, attackFactions, false));
                    }
                    // The defending aid fleet is handled like the main defender: a line if it is
                    // the player's, calming if it is rebel, then destruction.
                    if (report.defenceAidFleet != null) {
                        if (report.defenceAidFleet.faction == Controller.playFaction) {
                            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.defenceAidFleet.point)));
                            string text2 = LanguageCollect.Instance.GetMenuName(175, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.defenceAidFleet.commander).name));
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playFaction.GetCounsellor(), text2));
                        }
                        Faction defenderF = Informations.Instance.GetFaction(report.defenceAidFleet.faction);
                        if (report.defenceAidFleet.rebelPlanet > 0 && defenderF.factionStatus == FactionStatus.Rebel) {
                            yield return StartCoroutine(owner.ICalmRebel(report.defenceAidFleet.rebelPlanet));
                        }
                        yield return StartCoroutine(owner.IFleetDestory(report.defenceAidFleet, attackFactions, false));
                    }
                    Commander winnerCo = Informations.Instance.GetCommander(report.attackFleet.commander);
                    // A commander rises only while below 10 stars and with experience reaching the
                    // table entry for the current star. For example, at star 3 it needs `exp >=
                    // commanderStarTable[3]`. Star 10 is never used as an index.
                    if (winnerCo.star < 10 && winnerCo.exp >= Informations.commanderStarTable[winnerCo.star])//升级
                    {
                        winnerCo.AIGetLevelUp();
                    }
                    //到达的支援舰队等级变动
                    if (report.attackAidFleet != null) {
                        Commander coAid = Informations.Instance.GetCommander(report.attackAidFleet.commander);
                        report.attackAidFleet.controller.Show();
                        // The player's own aid fleet speaks a line instead of being raised
                        // automatically. Only other factions' aid commanders get `AIGetLevelUp`
                        // here.
                        if (report.attackAidFleet.faction == Controller.playFaction) {
                            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
                            string text2 = LanguageCollect.Instance.GetMenuName(177);
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, text2));
                        } else if (coAid.star < 10 && coAid.exp >= Informations.commanderStarTable[coAid.star]) {
                            coAid.AIGetLevelUp();
                        }
                    }
                    //攻击有星球时占领星球
                    if (report.planetId > 0) {
                        Planet planet = Informations.Instance.GetPlanet(report.planetId);
                        // Each of the six orbital defense and mine slots of the taken planet is
                        // emptied. The planet is then redrawn so the map shows the change.
                        for (int j = 0; j < 6; j++) {
                            if (planet.orbitalDefense[j] > 0) { planet.orbitalDefense[j] = 0; }
                            if (planet.orbitalMine[j] > 0) { planet.orbitalMine[j] = 0; }
                        }
                        planet.controller.Show();
                    }
                    //胜利方行动
                    yield return StartCoroutine(owner.IWinerMatch(report.attackFleet, defencePoint));
                    //战斗胜利兵力恢复
                    AIRestFleet(report.attackFleet);
                    //玩家防守
                    if (defenceFaction == Controller.playFaction && Controller.playFaction != 12) {
                        // Only a player defence outside faction id 12 shows this prestige event.
                        // The value comes from `GetBattlePrestige(false)`, and the loss outcomes
                        // use `true`.
                        string text2 = LanguageCollect.Instance.GetMenuName(3341, playFaction.GetBattlePrestige(false).ToString());
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(text2, false));
                    }
                    // The winner's prestige rises and the defending faction's falls. This is read
                    // off the main defender, not the aid fleet.
                    Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(true);
                    Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(false);
                    break;
                case 1:
                    if (playerFight) {
                        string text1 = LanguageCollect.Instance.GetMenuName(176, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(report.attackFleet.faction).name));
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playFaction.GetCounsellor(), text1));
                    }
                    // In outcome 1 no fleet is destroyed. Each surviving fleet is shown again, and
                    // the AI commanders who reach their table value are raised.
                    Commander winnerCo1 = Informations.Instance.GetCommander(report.attackFleet.commander);
                    report.attackFleet.controller.Show();
                    if (winnerCo1.star < 10 && winnerCo1.exp >= Informations.commanderStarTable[winnerCo1.star])//升级
                    {
                        winnerCo1.AIGetLevelUp();
                    }
                    if (report.attackAidFleet != null) {
                        report.attackAidFleet.controller.Show();
                        Commander coAid = Informations.Instance.GetCommander(report.attackAidFleet.commander);
                        if (report.attackAidFleet.faction == Controller.playFaction) {
                            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
                            string text2 = LanguageCollect.Instance.GetMenuName(178);
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, text2));
                        } else if (coAid.star < 10 && coAid.exp >= Informations.commanderStarTable[coAid.star]) {
                            coAid.AIGetLevelUp();
                        }
                    }
                    // A player defender only hears its commander's line. AI defending commanders
                    // are checked for level-up instead.
                    if (defenceFaction == Controller.playFaction) {
                        yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
                        if (report.defenceFleet != null) {
                            string text2 = LanguageCollect.Instance.GetMenuName(179);
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceFleet.commander, text2));
                            report.defenceFleet.controller.Show();
                        }
                    } else {
                        if (report.defenceFleet != null) {
                            Commander winnerCo2 = Informations.Instance.GetCommander(report.defenceFleet.commander);
                            if (winnerCo2.star < 10 && winnerCo2.exp >= Informations.commanderStarTable[winnerCo2.star])//防御方升级
                            {
                                winnerCo2.AIGetLevelUp();
                            }
                            report.defenceFleet.controller.Show();
                        }
                    }
                    if (report.defenceAidFleet != null) {
                        report.defenceAidFleet.controller.Show();
                        Commander coAid = Informations.Instance.GetCommander(report.defenceAidFleet.commander);
                        if (report.defenceAidFleet.faction == Controller.playFaction) {
                            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.defenceAidFleet.point)));
                            string text2 = LanguageCollect.Instance.GetMenuName(177);
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceAidFleet.commander, text2));
                        } else if (coAid.star < 10 && coAid.exp >= Informations.commanderStarTable[coAid.star]) {
                            coAid.AIGetLevelUp();
                        }
                    }
                    AIRestFleet(report.attackFleet);
                    // The siege wrecks orbital works only when the four kill-power values together
                    // reach 10000. For example, 4000+3000+2000+1000 triggers it, and 9999 does
                    // not. A result above 0 is the id of the destroyed building, which the player
                    // is told about if the planet is theirs.
                    if (report.planetId > 0 && report.fleetKillPower[0]+report.fleetKillPower[1]+report.fleetKillPower[2]+report.fleetKillPower[3] >= 10000) {
                        Planet planet = Informations.Instance.GetPlanet(report.planetId);
                        int result = planet.OrbitDestory();
                        if (result > 0 && planet.faction == Controller.playFaction) {
                            string text2 = LanguageCollect.Instance.GetMenuName(3933, LanguageCollect.Instance.GetMenuName(planet.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(result).name));
                            yield return StartCoroutine(owner.dialogueCtrl.EventShort(text2, false));
                        }
                    }
                    //攻方失败
                    if (defenceFaction == Controller.playFaction && Controller.playFaction != 12) {
                        string text2 = LanguageCollect.Instance.GetMenuName(3340, playFaction.GetBattlePrestige(true).ToString());
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(text2, true));
                    }

                    Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(false);
                    Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(true);
                    break;
                case 2:
                    if (playerFight) {
                        // Outcome 2 destroys the attacker and its aid, listing the defending
                        // factions as the ones that beat them. Rebel attackers are calmed before
                        // destruction, as in outcome 0.
                        string text1 = LanguageCollect.Instance.GetMenuName(174, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFaction).name));
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playFaction.GetCounsellor(), text1));
                    }
                    Faction attackerF = Informations.Instance.GetFaction(report.attackFleet.faction);
                    if (report.attackFleet.rebelPlanet > 0 && attackerF.factionStatus == FactionStatus.Rebel) {
                        yield return StartCoroutine(owner.ICalmRebel(report.attackFleet.rebelPlanet));
                    }
                    yield return StartCoroutine(owner.IFleetDestory(report.attackFleet, defenceFactions, false));
                    if (report.attackAidFleet != null) {
                        if (report.attackAidFleet.faction == Controller.playFaction) {
                            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
                            string text2 = LanguageCollect.Instance.GetMenuName(175, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.attackAidFleet.commander).name));
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playFaction.GetCounsellor(), text2));
                        }
                        Faction defenderF0 = Informations.Instance.GetFaction(report.attackAidFleet.faction);
                        if (report.attackAidFleet.rebelPlanet > 0 && defenderF0.factionStatus == FactionStatus.Rebel) {
                            yield return StartCoroutine(owner.ICalmRebel(report.attackAidFleet.rebelPlanet));
                        }
                        yield return StartCoroutine(owner.IFleetDestory(report.attackAidFleet, defenceFactions, false));
                    }
                    //防守方还在
                    if (defenceFaction == Controller.playFaction) {
                        yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
                        if (report.defenceFleet != null) {
                            string text2 = LanguageCollect.Instance.GetMenuName(180, LanguageCollect.Instance.GetMenuName(playFaction.name));
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceFleet.commander, text2));
                            report.defenceFleet.controller.Show();
                        }
                    } else {
                        if (report.defenceFleet != null) {
                            report.defenceFleet.controller.Show();
                            Commander defenceCo = Informations.Instance.GetCommander(report.defenceFleet.commander);
                            if (defenceCo.star < 10 && defenceCo.exp >= Informations.commanderStarTable[defenceCo.star])//防御方升级
                            {
                                defenceCo.AIGetLevelUp();
                            }
                        }
                    }
                    if (report.defenceAidFleet != null) {
                        report.defenceAidFleet.controller.Show();
                        Commander coAid = Informations.Instance.GetCommander(report.defenceAidFleet.commander);
                        if (report.defenceAidFleet.faction == Controller.playFaction) {
                            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.defenceAidFleet.point)));
                            string text1 = LanguageCollect.Instance.GetMenuName(177);
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceAidFleet.commander, text1));
                        } else if (coAid.star < 10 && coAid.exp >= Informations.commanderStarTable[coAid.star]) {
                            coAid.AIGetLevelUp();
                        }
                    }
                    // The same kill-power threshold of 10000 as in outcome 1 decides whether the
                    // planet loses an orbital building.
                    if (report.planetId > 0 && report.fleetKillPower[0] + report.fleetKillPower[1] + report.fleetKillPower[2] + report.fleetKillPower[3] >= 10000) {
                        Planet planet = Informations.Instance.GetPlanet(report.planetId);
                        int result = planet.OrbitDestory();
                        if (result > 0 && planet.faction == Controller.playFaction) {
                            string text2 = LanguageCollect.Instance.GetMenuName(3933, LanguageCollect.Instance.GetMenuName(planet.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(result).name));
                            yield return StartCoroutine(owner.dialogueCtrl.EventShort(text2, false));
                        }
                    }
                    //防守胜利

                    if (defenceFaction == Controller.playFaction && Controller.playFaction != 12) {
                        string text2 = LanguageCollect.Instance.GetMenuName(3340, playFaction.GetBattlePrestige(true).ToString());
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(text2, true));
                    }

                    // The attacker loses prestige and the defender gains it, as in outcome 1.
                    Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(false);
                    Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(true);
                    break;
            }
            // The dialogue box is hidden before the win bonus is checked. The bonus still needs
            // the report, so the report is cleared only after it runs.
            owner.dialogueCtrl.talkUI.SetActive(false);
            yield return StartCoroutine(owner.CheckWinBonus(report));
            // Clearing the report and every attack and defence fleet and arrival turn leaves
            // `BattleController` empty for the next battle. `CreateFleets` then redraws the map's
            // fleets from the updated data.
            Informations.Instance.battleReport = null;
            BattleController.attackFleet = null;
            BattleController.defenceFleet = null;
            BattleController.attackAidFleet = null;
            BattleController.defenceAidFleet = null;
            BattleController.attackFleetArriveTurn = 0;
            BattleController.defenceFleetArriveTurn = 0;
            BattleController.attackAidFleetArriveTurn = 0;
            BattleController.defenceAidFleetArriveTurn = 0;
            owner.CreateFleets();

            yield break;
        }
    }

    /// <summary>
    /// Applies only when a computer faction is acting; the player's fleets are never touched.
    /// Status codes 3, 4, 5 and 10 are each removed once from every fleet of that faction, if
    /// present.
    /// </summary>
    private void CheckFleetStatus() {
        if (Controller.actingFaction != Controller.playFaction) {
            Faction faction = Informations.Instance.GetFaction(Controller.actingFaction);
            if (faction.fleets.Count > 0) {
                for (int i = faction.fleets.Count - 1; i >= 0; i--) {
                    // `List.Remove` takes out only the first matching entry, so a code stored
                    // twice would leave one copy behind.
                    if (faction.fleets[i].status.Contains(3)) { faction.fleets[i].status.Remove(3); }
                    if (faction.fleets[i].status.Contains(4)) { faction.fleets[i].status.Remove(4); }
                    if (faction.fleets[i].status.Contains(5)) { faction.fleets[i].status.Remove(5); }
                    if (faction.fleets[i].status.Contains(10)) { faction.fleets[i].status.Remove(10); }
                }
            }
        }
    }
}
