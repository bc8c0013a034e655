/*
 * Runs the non-player factions' share of a month and first settles any battle that was just
 * fought. On entry, a coroutine reads the pending battle report from the shared Informations
 * singleton. It plays dialogue, destroys or shows fleets, levels up commanders, changes planets
 * and prestige, then clears the static BattleController battle slots. It then walks
 * Controller.actingFaction upward one faction at a time, running the AI month for each live enemy
 * faction and checking for game end after each. When the index passes the faction count, the state
 * hands control to StrategyMonthInitState.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Set to true when Enter found and settled a battle report, and to false when there was none.
	/// </summary>
	private bool battleBack;

	/// <summary>
	/// When true, the faction loop stops after the current faction, with no game-ending check and
	/// no move to the next faction.
	/// </summary>
	private bool isBreak;

	/// <summary>
	/// Camera control is enabled and the fleet menu is hidden before the report coroutine starts,
	/// because the rest of this state runs as a chain of coroutines launched from here.
	/// </summary>
	public override void Enter()//Called when state engaged
	{
		base.Enter();
		owner.isCamControll = true;
		owner.FleetMenuCtrl.gameObject.SetActive(false);
		StartCoroutine(ICheckBattleReport());
	}

	public override void Exit()
	{
		base.Exit();
	}

	/// <summary>
	/// Update acts only while this is -1; it is reset to 0 after one click, so a held or repeated
	/// right press cancels the dialogue only once.
	/// </summary>
	int answer = 0;

	void Update()
    {
        // Reads the right mouse button through Rewired player 0 and presses the dialogue's cancel
        // button as if it had been clicked.
        if (answer == -1 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
			owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
			answer = 0;
		}
    }

    /// <summary>
    /// Settles Informations.Instance.battleReport when one is present, choosing a branch by
    /// report.result. Any other result value skips straight to the shared cleanup. Either way it
    /// ends by starting the faction loop.
    /// </summary>
    IEnumerator ICheckBattleReport()
	{
		if (Informations.Instance.battleReport != null)
		{
			BattleReport report = Informations.Instance.battleReport;
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			// The placeholder (-1, -1) is always replaced by one of the two branches below.
			BiasPoint defencePoint = new BiasPoint(-1, -1);
			int defenceFaction = 0, defenceCoId = 0;
			// Each side's factions are kept without duplicates. If the attacker and its aid are
			// both faction 3, the list is just [3]. The opposing side's list is what IFleetDestory
			// receives when a fleet is destroyed.
			List<int> attackFactions = new List<int>(), defenceFactions = new List<int>();
			attackFactions.Add(report.attackFleet.faction);
			if (report.attackAidFleet != null && !attackFactions.Contains(report.attackAidFleet.faction))
				attackFactions.Add(report.attackAidFleet.faction);
			if (report.defenceFleet != null)
			{
				defencePoint = report.defenceFleet.point;
				defenceFaction = report.defenceFleet.faction;
				defenceCoId = report.defenceFleet.commander;
			}
			else
			{
				// With no defending fleet, the planet itself was the defender, so its position and
				// owner are used, and the named commander falls back to the player's officer.
				defencePoint = Informations.Instance.GetPlanet(report.planetId).point;
				defenceFaction = Informations.Instance.GetPlanet(report.planetId).faction;
				defenceCoId = player.officer;
			}
			defenceFactions.Add(defenceFaction);
			if (report.defenceAidFleet != null && !defenceFactions.Contains(report.defenceAidFleet.faction))
				defenceFactions.Add(report.defenceAidFleet.faction);
			switch (report.result)
			{
				case 0: //进攻胜利
					string scrA = LanguageCollect.Instance.GetMenuName(174, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(report.attackFleet.faction).name));
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), scrA));
					report.attackFleet.controller.Show();
					// The camera move and loss message happen only when the player owned the
					// defending side.
					if (defenceFaction == Controller.playFaction)
					{
						yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
						string scrB = LanguageCollect.Instance.GetMenuName(175, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCoId).name));
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), scrB));
					}
					if (report.defenceFleet != null)
					{
						Faction defenceFaction_2 = Informations.Instance.GetFaction(report.defenceFleet.faction);
						// A rebel planet is calmed only when the fleet came from one and its
						// faction still has Rebel status. This happens before the fleet is
						// destroyed, while the fleet's rebelPlanet can still be read.
						if (report.defenceFleet.rebelPlanet > 0 && defenceFaction_2.factionStatus == FactionStatus.Rebel)
						{
							yield return StartCoroutine(owner.ICalmRebel(report.defenceFleet.rebelPlanet));
						}
						yield return StartCoroutine(owner.IFleetDestory(report.defenceFleet, attackFactions));
					}
					if (report.defenceAidFleet != null)
					{
						if (report.defenceAidFleet.faction == Controller.playFaction)
						{
							yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.defenceAidFleet.point)));
							string scrC = LanguageCollect.Instance.GetMenuName(175, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.defenceAidFleet.commander).name));
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), scrC));
						}
						Faction defenceAidFaction_2 = Informations.Instance.GetFaction(report.defenceAidFleet.faction);
						if (report.defenceAidFleet.rebelPlanet > 0 && defenceAidFaction_2.factionStatus == FactionStatus.Rebel)
						{
							yield return StartCoroutine(owner.ICalmRebel(report.defenceAidFleet.rebelPlanet));
						}
						yield return StartCoroutine(owner.IFleetDestory(report.defenceAidFleet, attackFactions));
					}
					Commander winner = Informations.Instance.GetCommander(report.attackFleet.commander);
					// Levels up only below 10 stars, when exp has reached the threshold stored in
					// commanderStarTable at the current star. For example, a 3-star commander
					// levels when exp >= commanderStarTable[3].
					if (winner.star < 10 && winner.exp >= Informations.commanderStarTable[winner.star])
					{
						winner.AIGetLevelUp();
					}
					if (report.attackAidFleet != null)
					{
						Commander winAide = Informations.Instance.GetCommander(report.attackAidFleet.commander);
						// A player-owned aid commander only speaks a message here; an AI aid
						// commander gets the automatic level-up check instead.
						if (report.attackAidFleet.faction == Controller.playFaction)
						{
							yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
							string scrD = LanguageCollect.Instance.GetMenuName(177);
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, scrD));
						}
						else
						{
							if (winAide.star < 10 && winAide.exp >= Informations.commanderStarTable[winAide.star])
							{
								winAide.AIGetLevelUp();
							}
						}
						report.attackAidFleet.controller.Show();
					}
					// A positive planetId means the fight was at a planet. The winning attacker
					// zeroes every positive entry in the six orbital defence and mine slots.
					if (report.planetId > 0)
					{
						Planet planet0 = Informations.Instance.GetPlanet(report.planetId);
						for (int i = 0; i < 6; i++)
						{
							if (planet0.orbitalDefense[i] > 0)
							{
								planet0.orbitalDefense[i] = 0;
							}
							if (planet0.orbitalMine[i] > 0)
							{
								planet0.orbitalMine[i] = 0;
							}
						}
						planet0.controller.Show();
					}
					// The winner's follow-up runs only after the losing fleets and planet defences
					// have been cleared; after that, the attack fleet goes to AIRestFleet.
					yield return StartCoroutine(owner.IWinerMatch(report.attackFleet, defencePoint));
					AIRestFleet(report.attackFleet);
					// The prestige message is shown only when the player was the defender and the
					// play faction is not 12. The prestige values themselves change for both sides
					// just below.
					if (defenceFaction == Controller.playFaction && Controller.playFaction != 12)
					{
						string scr = LanguageCollect.Instance.GetMenuName(3341, player.GetBattlePrestige(false).ToString());
						yield return StartCoroutine(owner.dialogueCtrl.EventShort(scr));
					}
					// Prestige goes up (true) for the attacking faction and down (false) for the
					// defending faction. The defence-win and retreat branches reverse this.
					Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(true);
					Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(false);
					break;
				case 1: //防守胜利
					string scrD3 = LanguageCollect.Instance.GetMenuName(176, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(report.attackFleet.faction).name));
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), scrD3));
					// On a defence win the attacker survives, so its fleet is shown again and its
					// commander can still level up.
					Commander defeated = Informations.Instance.GetCommander(report.attackFleet.commander);
					report.attackFleet.controller.Show();
					if (defeated.star < 10 && defeated.exp >= Informations.commanderStarTable[defeated.star])
					{
						defeated.AIGetLevelUp();
					}
					if (report.attackAidFleet != null)
					{
						Commander defeatAide = Informations.Instance.GetCommander(report.attackAidFleet.commander);
						if (report.attackAidFleet.faction == Controller.playFaction)
						{
							yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
							string scrD = LanguageCollect.Instance.GetMenuName(178);
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, scrD));
						}
						else
						{
							if (defeatAide.star < 10 && defeatAide.exp >= Informations.commanderStarTable[defeatAide.star])
							{
								defeatAide.AIGetLevelUp();
							}
						}
						report.attackAidFleet.controller.Show();
					}
					// When the player defended, the defending commander speaks. Otherwise an AI
					// defender gets the level-up check, and in both cases its fleet is shown
					// again.
					if (defenceFaction == Controller.playFaction)
					{
						yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
						if (report.defenceFleet != null)
						{
							string scrC = LanguageCollect.Instance.GetMenuName(179);
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceFleet.commander, scrC));
							report.defenceFleet.controller.Show();
						}
					}
					else
					{
						if (report.defenceFleet != null)
						{
							Commander defence = Informations.Instance.GetCommander(report.defenceFleet.commander);
							if (defence.star < 10 && defence.exp >= Informations.commanderStarTable[defence.star])
							{
								defence.AIGetLevelUp();
							}
							report.defenceFleet.controller.Show();
						}
					}
					if (report.defenceAidFleet != null)
					{
						Commander defenceAide = Informations.Instance.GetCommander(report.defenceAidFleet.commander);
						report.defenceAidFleet.controller.Show();
						if (report.defenceAidFleet.faction == Controller.playFaction)
						{
							yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.defenceAidFleet.point)));
							string scrD = LanguageCollect.Instance.GetMenuName(177);
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceAidFleet.commander, scrD));
						}
						else
						{
							if (defenceAide.star < 10 && defenceAide.exp >= Informations.commanderStarTable[defenceAide.star])
							{
								defenceAide.AIGetLevelUp();
							}
						}
					}
					AIRestFleet(report.attackFleet);
					// A repelled attack damages the planet's orbit when the four kill-power
					// entries add up to at least 10000. For example, 4000+3000+2000+1000 reaches
					// the limit. OrbitDestory returns a building id, and only a positive id on a
					// player-owned planet produces a message.
					if (report.planetId > 0 && (report.fleetKillPower[0] + report.fleetKillPower[1] + report.fleetKillPower[2] + report.fleetKillPower[3]) >= 10000) 
					{
						Planet destoryPlanet = Informations.Instance.GetPlanet(report.planetId);
						int destoryBuild = destoryPlanet.OrbitDestory();
						if (destoryBuild > 0 && destoryPlanet.faction == Controller.playFaction)
						{
							string scr2 = LanguageCollect.Instance.GetMenuName(3933, LanguageCollect.Instance.GetMenuName(destoryPlanet.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(destoryBuild).name));
							yield return StartCoroutine(owner.dialogueCtrl.EventShort(scr2, false));
						}
					}
					if (defenceFaction == Controller.playFaction && Controller.playFaction != 12)
					{
						string scr = LanguageCollect.Instance.GetMenuName(3340, player.GetBattlePrestige(true).ToString());
						yield return StartCoroutine(owner.dialogueCtrl.EventShort(scr));
					}
					Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(false);
					Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(true);
					break;
				case 2: //撤退结束
					// On a retreat the attacking fleet and any attack aid are destroyed, with the
					// defending factions credited. The opening line reuses text 174 with the
					// defender's faction name.
					string scrE = LanguageCollect.Instance.GetMenuName(174, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFaction).name));
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), scrE));
					Faction atkFaction = Informations.Instance.GetFaction(report.attackFleet.faction);
					if (report.attackFleet.rebelPlanet > 0 && atkFaction.factionStatus == FactionStatus.Rebel)
					{
						yield return StartCoroutine(owner.ICalmRebel(report.attackFleet.rebelPlanet));
					}
					// This happens after the rebel check, the same order as in the attack-win
					// branch.
					yield return StartCoroutine(owner.IFleetDestory(report.attackFleet, defenceFactions));
					if (report.attackAidFleet != null)
					{
						if (report.attackAidFleet.faction == Controller.playFaction)
						{
							yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
							string scrD = LanguageCollect.Instance.GetMenuName(175, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.attackAidFleet.commander).name));
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), scrD));
						}
						Faction atkAidFaction = Informations.Instance.GetFaction(report.attackAidFleet.faction);
						if (report.attackAidFleet.rebelPlanet > 0 && atkAidFaction.factionStatus == FactionStatus.Rebel)
						{
							yield return StartCoroutine(owner.ICalmRebel(report.attackAidFleet.rebelPlanet));
						}
						yield return StartCoroutine(owner.IFleetDestory(report.attackAidFleet, defenceFactions));
					}
					// The defending side is handled as in a defence win, but the player's
					// defending commander speaks text 180 with the player's faction name.
					if (defenceFaction == Controller.playFaction)
					{
						yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
						if (report.defenceFleet != null)
						{
							string scrC = LanguageCollect.Instance.GetMenuName(180, LanguageCollect.Instance.GetMenuName(player.name));
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceFleet.commander, scrC));
							report.defenceFleet.controller.Show();
						}
					}
					else
					{
						if (report.defenceFleet != null)
						{
							Commander defence = Informations.Instance.GetCommander(report.defenceFleet.commander);
							if (defence.star < 10 && defence.exp >= Informations.commanderStarTable[defence.star])
							{
								defence.AIGetLevelUp();
							}
							report.defenceFleet.controller.Show();
						}
					}
					if (report.defenceAidFleet != null)
					{
						report.defenceAidFleet.controller.Show();
						Commander defenceAide = Informations.Instance.GetCommander(report.defenceAidFleet.commander);
						if (report.defenceAidFleet.faction == Controller.playFaction)
						{
							yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.defenceAidFleet.point)));
							string scrD = LanguageCollect.Instance.GetMenuName(177);
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceAidFleet.commander, scrD));
						}
						else
						{
							if (defenceAide.star < 10 && defenceAide.exp >= Informations.commanderStarTable[defenceAide.star])
							{
								defenceAide.AIGetLevelUp();
							}
						}
					}
					// This is the same orbital damage rule as a defence win: at least 10000 total
					// kill power at a planet.
					if (report.planetId > 0 && (report.fleetKillPower[0] + report.fleetKillPower[1] + report.fleetKillPower[2] + report.fleetKillPower[3]) >= 10000) 
					{
						Planet destoryPlanet = Informations.Instance.GetPlanet(report.planetId);
						int destoryBuild = destoryPlanet.OrbitDestory();
						if (destoryBuild > 0 && destoryPlanet.faction == Controller.playFaction)
						{
							string scr2 = LanguageCollect.Instance.GetMenuName(3933, LanguageCollect.Instance.GetMenuName(destoryPlanet.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(destoryBuild).name));
							yield return StartCoroutine(owner.dialogueCtrl.EventShort(scr2, false));
						}
					}
					if (defenceFaction == Controller.playFaction && Controller.playFaction != 12)
					{
						string scr = LanguageCollect.Instance.GetMenuName(3340, player.GetBattlePrestige(true).ToString());
						yield return StartCoroutine(owner.dialogueCtrl.EventShort(scr));
					}
					Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(false);
					Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(true);
					break;
			}
			// Every settled report ends here. The win bonus is checked, and the talk UI is hidden.
			// The report and all four fleet and arrival-turn slots in BattleController are
			// cleared, so the same battle is not settled again on a later Enter. After that, the
			// fleets are rebuilt.
			yield return StartCoroutine(owner.CheckWinBonus(report));
			owner.dialogueCtrl.talkUI.SetActive(false);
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
			battleBack = true;
		} else{
			battleBack = false;
		}
		// This starts with or without a report, so the faction loop always follows report
		// handling.
		StartCoroutine(ICheckActingFaction());
	}

	/// <summary>
	/// Handles one faction per call: the one at Controller.actingFaction. It then increments that
	/// index and starts itself again, so the loop is a chain of coroutines, not a for loop.
	/// </summary>
	IEnumerator ICheckActingFaction()
	{
		int acting_id = Controller.actingFaction;
		// Valid faction ids run from 0 to factionNum - 1. Any other value ends the enemy phase and
		// switches state.
		if (acting_id >= 0 && acting_id < Informations.factionNum)
		{
			// The player's faction and factions whose factionStatus is not above 0 get no AI
			// month. They still go through the game-ending check and the index step below.
			if (acting_id != Controller.playFaction && Informations.Instance.GetFaction(acting_id).factionStatus > 0)
			{
				owner.enemyMonthCtrl.gameObject.SetActive(true);
				owner.enemyMonthCtrl.Show(acting_id);
				yield return StartCoroutine(IAIMonth(acting_id));
				// When the game ends during an AI month, the chain stops without advancing the
				// index.
				if (owner.gameOver)
				{
					yield break;
				}
				// Planets are numbered from 1 to planetNum inclusive, and each one rechecks its
				// siege after the faction has acted.
				for (int i = 1; i <= Informations.planetNum; i++)
				{
					Informations.Instance.GetPlanet(i).controller.CheckSeige();
				}
			}
			if (!isBreak)
			{
				yield return StartCoroutine (owner.ICheckGameEnding ());
				if (!owner.gameOver)
				{
					CheckFleetStatus();
					// For example, with factionNum 5 and actingFaction 4, the index becomes 5, and
					// the next call takes the else branch.
					Controller.actingFaction++;
					StartCoroutine(ICheckActingFaction());
				}
			}
		} 
		else
		{
			// The enemy month panel is hidden before switching, so it does not stay visible in the
			// next state.
			owner.enemyMonthCtrl.gameObject.SetActive(false);
			owner.ChangeState<StrategyMonthInitState> ();
		}
	}
}
