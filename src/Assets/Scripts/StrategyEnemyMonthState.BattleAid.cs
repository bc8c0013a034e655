/*
 * Runs the dialogue and setup for battles where the player's faction joins, refuses, or asks for
 * help in a fight between an attacking fleet and a defending fleet or planet. Every coroutine
 * reads and writes the shared static BattleController fields, so the attacking fleet, the defence
 * fleet or planet, and the aid fleet must be set before any of them runs. Dialogue goes through
 * owner.dialogueCtrl, and relation changes are applied to the player's Faction. GoHelpBattle ends
 * by handing over to the interactive "Battle" scene. The other paths resolve the fight through
 * owner.autoCtrl, store Informations.Instance.battleReport, and then pass control to
 * AutoBattleCheckBattleReport.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Plays the player's acceptance of a call to join a battle on the attacking side (isAttack
	/// true) or the defending side, applies relation changes, then prepares the switch to the
	/// interactive battle scene. The player's aid fleet must already be stored in
	/// BattleController.attackAidFleet when isAttack is true, or in defenceAidFleet otherwise,
	/// because that fleet's commander speaks the last line.
	/// </summary>
	private IEnumerator GoHelpBattle(bool isAttack)
	{
		string speak = "";
		string speak2 = "";
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		int defenceFa = 0;
		int defenceCo = 0;
		// A battle with no defending fleet is a planet defence, so the planet's owner and that
		// faction's leader act as the defender; this needs BattleController.planetId to name an
		// existing planet.
		if (BattleController.defenceFleet != null)
		{
			defenceFa = BattleController.defenceFleet.faction;
			defenceCo = BattleController.defenceFleet.commander;
		}
		else
		{
			defenceFa = Informations.Instance.GetPlanet(BattleController.planetId).faction;
			defenceCo = Informations.Instance.GetFaction(defenceFa).leader;
		}
		if (isAttack)
		{
			Faction attackFaction2 = Informations.Instance.GetFaction(BattleController.attackFleet.faction);
			if (BattleController.attackFleet.fromFaction == Controller.playFaction)
			{
				speak = LanguageCollect.Instance.GetMenuName(170, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
			}
			else if (player.suzerain == BattleController.attackFleet.faction)
			{
				speak = LanguageCollect.Instance.GetMenuName(168);
				// Text 3356 is filled with the faction name and the literal "5", which matches the
				// +5 passed to ModifyRelation; changing one amount means changing the other.
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(attackFaction2.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(BattleController.attackFleet.faction, 5);
			}
			else if (player.vassals.Contains(BattleController.attackFleet.faction))
			{
				speak = LanguageCollect.Instance.GetMenuName(170, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(attackFaction2.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(BattleController.attackFleet.faction, 5);
			}
			else
			{
				speak = LanguageCollect.Instance.GetMenuName(172, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(attackFaction2.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
				if (attackFaction2.factionStatus == Faction.FactionStatus.IMMORTAL)
				{
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
					player.ModifyRelation(BattleController.attackFleet.faction, 5);
				}
			}
			if (BattleController.defenceFleet != null)
			{
				BattleController.noPlanetFleetType = 0;
			}
			else
			{
				BattleController.noPlanetFleetType = 1;
			}
			// When joining the attack, the aid commander's battle line (158) names the defending
			// commander found above.
			speak = LanguageCollect.Instance.GetMenuName(158, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCo).name));
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, speak, battleSpeak: true));
		}
		else
		{
			// attackFaction holds the defending faction here, since it is looked up from
			// defenceFa.
			Faction attackFaction = Informations.Instance.GetFaction(defenceFa);
			// The null check comes first because a planet defence has no defence fleet whose
			// fromFaction could be read.
			if (BattleController.defenceFleet != null && BattleController.defenceFleet.fromFaction == Controller.playFaction)
			{
				speak = LanguageCollect.Instance.GetMenuName(170, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
			}
			else if (player.suzerain == defenceFa)
			{
				speak = LanguageCollect.Instance.GetMenuName(168);
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(defenceFa, 5);
			}
			else if (player.vassals.Contains(defenceFa))
			{
				speak = LanguageCollect.Instance.GetMenuName(170, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(defenceFa, 5);
			}
			else
			{
				speak = LanguageCollect.Instance.GetMenuName(172, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
				if (attackFaction.factionStatus == Faction.FactionStatus.IMMORTAL)
				{
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
					player.ModifyRelation(defenceFa, 5);
				}
			}
			// Mirror of the attacking case: the player's defence aid commander names the attacking
			// fleet's commander.
			speak = LanguageCollect.Instance.GetMenuName(158, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.attackFleet.commander).name));
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, speak, battleSpeak: true));
		}
		BiasPoint targetPos = BattleController.attackFleet.point;
		// The camera target and system id follow the defender. A fleet's point is turned into a
		// system through GetSystem. A planet's id is reused as the system id. noPlanetFleetType
		// becomes 0 for a fleet battle, or, for a planet, 1 when the player joined the attack and
		// 3 when the player joined the defence.
		if (BattleController.defenceFleet != null)
		{
			BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
			BattleController.noPlanetFleetType = 0;
			targetPos = BattleController.defenceFleet.point;
		}
		else
		{
			BattleController.systemId = BattleController.planetId;
			BattleController.noPlanetFleetType = isAttack ? 1 : 3;
			targetPos = Informations.Instance.GetPlanet(BattleController.planetId).point;
		}
		// Ids are 1-based while the counter arrays are 0-based, so planetId 4 increments
		// planetWarCount[3]. With planetId 0 the space counter is used instead, which needs
		// systemId of at least 1.
		if (BattleController.planetId > 0)
		{
			Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
		}
		else
		{
			Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
		}
		owner.SetCam(owner.PointtoPos(targetPos));
        yield return StartCoroutine(owner.CheckBattleConversation());
		// Marks the attacker's action as done and sets isBreak before leaving for the battle. The
		// pause of 0.2 seconds comes first; ICameraGoToWar is started without waiting, so the
		// fade-out receives the scene name "Battle" while the camera move is still running.
		BattleController.attackFleet.actOver = true;
		isBreak = true;
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(owner.ICameraGoToWar());
		owner.fadeOut.SetLevelName("Battle");
	}

	/// <summary>
	/// Same acceptance dialogue and relation effects as GoHelpBattle, but the battle is resolved
	/// automatically through AutoBattle with playerFight true instead of loading the battle scene.
	/// It does not set systemId, so a space battle counts against whatever
	/// BattleController.systemId already holds.
	/// </summary>
	private IEnumerator GoHelpBattleAuto(bool isAttack)
	{
		string speak = "";
		string speak2 = "";
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		int defenceFa = 0;
		int defenceCo = 0;
		if (BattleController.defenceFleet != null)
		{
			defenceFa = BattleController.defenceFleet.faction;
			defenceCo = BattleController.defenceFleet.commander;
		}
		else
		{
			defenceFa = Informations.Instance.GetPlanet(BattleController.planetId).faction;
			defenceCo = Informations.Instance.GetFaction(defenceFa).leader;
		}
		if (isAttack)
		{
			Faction attackFaction2 = Informations.Instance.GetFaction(BattleController.attackFleet.faction);
			if (BattleController.attackFleet.fromFaction == Controller.playFaction)
			{
				speak = LanguageCollect.Instance.GetMenuName(170, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
			}
			else if (player.suzerain == BattleController.attackFleet.faction)
			{
				speak = LanguageCollect.Instance.GetMenuName(168);
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(attackFaction2.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(BattleController.attackFleet.faction, 5);
			}
			else if (player.vassals.Contains(BattleController.attackFleet.faction))
			{
				speak = LanguageCollect.Instance.GetMenuName(170, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(attackFaction2.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(BattleController.attackFleet.faction, 5);
			}
			else
			{
				speak = LanguageCollect.Instance.GetMenuName(172, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(attackFaction2.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
				if (attackFaction2.factionStatus == Faction.FactionStatus.IMMORTAL)
				{
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
					player.ModifyRelation(BattleController.attackFleet.faction, 5);
				}
			}
			// AutoBattle computes noPlanetFleetType again from the fleets and planet, so the value
			// set here is replaced before the battle is resolved.
			if (BattleController.defenceFleet != null)
			{
				BattleController.noPlanetFleetType = 0;
			}
			else
			{
				BattleController.noPlanetFleetType = 1;
			}
			speak = LanguageCollect.Instance.GetMenuName(158, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCo).name));
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, speak, battleSpeak: true));
		}
		else
		{
			Faction attackFaction = Informations.Instance.GetFaction(defenceFa);
			if (BattleController.defenceFleet != null && BattleController.defenceFleet.fromFaction == Controller.playFaction)
			{
				speak = LanguageCollect.Instance.GetMenuName(170, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
			}
			else if (player.suzerain == defenceFa)
			{
				speak = LanguageCollect.Instance.GetMenuName(168);
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(attackFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(defenceFa, 5);
			}
			else if (player.vassals.Contains(defenceFa))
			{
				speak = LanguageCollect.Instance.GetMenuName(170, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(attackFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(defenceFa, 5);
			}
			else
			{
				speak = LanguageCollect.Instance.GetMenuName(172, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(attackFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
				if (attackFaction.factionStatus == Faction.FactionStatus.IMMORTAL)
				{
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
					player.ModifyRelation(defenceFa, 5);
				}
			}
			speak = LanguageCollect.Instance.GetMenuName(158, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.attackFleet.commander).name));
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, speak, battleSpeak: true));
		}
		// Waiting here makes this coroutine finish only after the automatic battle and its report
		// check are done.
		yield return StartCoroutine(AutoBattle(playerFight: true));
	}

	private IEnumerator NoHelpBattle(bool isAttack)
	{
		string speak = "";
		string speak2 = "";
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		if (isAttack)
		{
			Faction attackFaction2 = Informations.Instance.GetFaction(BattleController.attackFleet.faction);
			// Same branch order as the acceptance path: own-origin fleet first, then suzerain,
			// vassal, and finally any other faction, which is penalised only when IMMORTAL.
			if (BattleController.attackFleet.fromFaction == Controller.playFaction)
			{
				speak = LanguageCollect.Instance.GetMenuName(171, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
			}
			else if (player.suzerain == BattleController.attackFleet.faction)
			{
				speak = LanguageCollect.Instance.GetMenuName(169, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				// The event text still receives "5" while the relation drops by 5, so the sign
				// comes from the text entry and not from the argument.
				speak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(attackFaction2.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(BattleController.attackFleet.faction, -5);
			}
			else if (player.vassals.Contains(BattleController.attackFleet.faction))
			{
				speak = LanguageCollect.Instance.GetMenuName(171, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(attackFaction2.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(BattleController.attackFleet.faction, -5);
			}
			else
			{
				speak = LanguageCollect.Instance.GetMenuName(173, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(attackFaction2.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, speak));
				if (attackFaction2.factionStatus == Faction.FactionStatus.IMMORTAL)
				{
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
					player.ModifyRelation(BattleController.attackFleet.faction, -5);
				}
			}
		}
		else
		{
			// The defender is looked up only in this branch, because the attacking branch speaks
			// through the attacking fleet's commander alone.
			int defenceFa = 0;
			int defenceCo = 0;
			if (BattleController.defenceFleet != null)
			{
				defenceFa = BattleController.defenceFleet.faction;
				defenceCo = BattleController.defenceFleet.commander;
			}
			else
			{
				defenceFa = Informations.Instance.GetPlanet(BattleController.planetId).faction;
				defenceCo = Informations.Instance.GetFaction(defenceFa).leader;
			}
			Faction attackFaction = Informations.Instance.GetFaction(defenceFa);
			if (BattleController.defenceFleet != null && BattleController.defenceFleet.fromFaction == Controller.playFaction)
			{
				speak = LanguageCollect.Instance.GetMenuName(171, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
			}
			else if (player.suzerain == defenceFa)
			{
				speak = LanguageCollect.Instance.GetMenuName(169, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(attackFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(defenceFa, -5);
			}
			else if (player.vassals.Contains(defenceFa))
			{
				speak = LanguageCollect.Instance.GetMenuName(171, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(attackFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				player.ModifyRelation(defenceFa, -5);
			}
			else
			{
				speak = LanguageCollect.Instance.GetMenuName(173, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(attackFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak));
				if (attackFaction.factionStatus == Faction.FactionStatus.IMMORTAL)
				{
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
					player.ModifyRelation(defenceFa, -5);
				}
			}
		}
		// The short pause keeps the last line on screen before the talk panel is hidden.
		yield return new WaitForSeconds(0.2f);
		owner.dialogueCtrl.talkUI.SetActive(value: false);
	}

	/// <summary>
	/// Resolves the current battle without the battle scene. It sets the fleet type and war
	/// counter, asks owner.autoCtrl for the outcome, has the player's involved commander react, and
	/// stores a BattleReport for AutoBattleCheckBattleReport. playerFight is passed on unchanged.
	/// </summary>
	private IEnumerator AutoBattle(bool playerFight)
	{
		Planet p = null;
		int defenceFaction = 0;
		int defenceCo = 0;
		// p stays null for a space battle. The no-fleet branch below reads p.faction, so a battle
		// without a defence fleet must have planetId above 0.
		if (BattleController.planetId > 0)
		{
			p = Informations.Instance.GetPlanet(BattleController.planetId);
		}
		if (BattleController.defenceFleet != null)
		{
			BattleController.noPlanetFleetType = 0;
			defenceFaction = BattleController.defenceFleet.faction;
			defenceCo = BattleController.defenceFleet.commander;
		}
		else
		{
			defenceFaction = p.faction;
			// In an automatic planet defence the defending faction's counsellor speaks, while
			// GoHelpBattle uses the leader and AutoBattleWithAid uses the officer.
			defenceCo = Informations.Instance.GetFaction(defenceFaction).GetCounsellor();
			// Planet battle types: 1 when the player's fleet is the attack aid, 2 when the player
			// owns the planet, and 3 for anything else.
			if (BattleController.attackAidFleet != null && BattleController.attackAidFleet.faction == Controller.playFaction)
			{
				BattleController.noPlanetFleetType = 1;
			}
			else if (p.faction == Controller.playFaction)
			{
				BattleController.noPlanetFleetType = 2;
			}
			else
			{
				BattleController.noPlanetFleetType = 3;
			}
		}
		if (BattleController.planetId > 0)
		{
			Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
		}
		else
		{
			Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
		}
        yield return StartCoroutine(owner.CheckBattleConversation());
		// The returned array must hold at least five values. result[0] is the outcome code, and
		// result[1] to result[4] are copied into the report's fleetKillPower.
		int[] result = owner.autoCtrl.AutoBattle(BattleController.attackFleet, BattleController.defenceFleet, BattleController.attackAidFleet, BattleController.defenceAidFleet, p);
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		string speak = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
		// The player's own unit in the fight reacts to the outcome. As attack aid, code 0 gives
		// 191, 2 gives 194 and 1 gives 192. For the defender or defence aid, 0 gives 194, 2 gives
		// 191 and 1 gives 193, so 191 and 194 swap with the side the player is on. Any other code,
		// or a battle without the player, gives no line.
		if (BattleController.attackAidFleet != null && BattleController.attackAidFleet.faction == Controller.playFaction)
		{
			if (result[0] == 0)
			{
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(191, speak)));
			}
			else if (result[0] == 2)
			{
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(194, speak)));
			}
			else if (result[0] == 1)
			{
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(192, speak)));
			}
		}
		else if (defenceFaction == Controller.playFaction)
		{
			if (result[0] == 0)
			{
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(194, speak)));
			}
			else if (result[0] == 2)
			{
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(191, speak)));
			}
			else if (result[0] == 1)
			{
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(193, speak)));
			}
		}
		else if (BattleController.defenceAidFleet != null && BattleController.defenceAidFleet.faction == Controller.playFaction)
		{
			if (result[0] == 0)
			{
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(194, speak)));
			}
			else if (result[0] == 2)
			{
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(191, speak)));
			}
			else if (result[0] == 1)
			{
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(193, speak)));
			}
		}
		owner.dialogueCtrl.talkUI.SetActive(value: false);
		// The report stores references to the current BattleController fleets together with the
		// outcome. AutoBattleCheckBattleReport reads this report right after.
		Informations.Instance.battleReport = new BattleReport
		{
			attackFleet = BattleController.attackFleet,
			defenceFleet = BattleController.defenceFleet,
			attackAidFleet = BattleController.attackAidFleet,
			defenceAidFleet = BattleController.defenceAidFleet,
			planetId = BattleController.planetId,
			result = result[0],
			noPlanetFleetType = BattleController.noPlanetFleetType,
			fleetKillPower = new int[4] { result[1], result[2], result[3], result[4] }
		};
		yield return StartCoroutine(AutoBattleCheckBattleReport(playerFight));
	}

	/// <summary>
	/// Handles the player's request for help in defending, then resolves the battle automatically.
	/// An order of 0 or less skips the request. Order n picks aidFleets[n - 1], and the fleet's
	/// answer decides whether it becomes BattleController.defenceAidFleet. The defender then
	/// speaks, the battle is resolved, and the report is stored and checked with playerFight true.
	/// </summary>
	private IEnumerator AutoBattleWithAid(int order)
	{
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		if (order > 0)
		{
			string speak = "";
			string speak2 = "";
			// Example: order 2 reads aidFleets[1]. With aidDistance[1] equal to 3, turn is 2, so
			// an accepting fleet uses the "several turns" text with "2" and arrives on turn 2. A
			// distance of 1 gives turn 0 and the "arrives now" text.
			int num = order - 1;
			Fleet selectFleet = aidFleets[num];
			int turn = aidDistance[num] - 1;
			Faction selectFaction = Informations.Instance.GetFaction(selectFleet.faction);
			// The answers are tried in this order: the player's own fleet; a fleet friendly to the
			// attacker or coming from the attacking fleet; the player's suzerain; a vassal of the
			// player; an IMMORTAL faction that likes the player enough; a fleet from the player's
			// faction; and finally a refusal.
			if (selectFleet.faction == Controller.playFaction)
			{
				if (turn == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(166);
				}
				else if (turn == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(292, turn.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(293, turn.ToString());
				}
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speak));
				BattleController.defenceAidFleet = selectFleet;
				BattleController.defenceAidFleetArriveTurn = turn;
			}
			else if (selectFaction.CheckFriend(BattleController.attackFleet.faction) || selectFleet.CheckFromFleet(BattleController.attackFleet))
			{
				speak = LanguageCollect.Instance.GetMenuName(161);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speak));
			}
			else if (player.suzerain == selectFleet.faction)
			{
				if (turn == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(162);
				}
				else if (turn == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(294, turn.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(295, turn.ToString());
				}
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				BattleController.defenceAidFleet = selectFleet;
				BattleController.defenceAidFleetArriveTurn = turn;
				player.ModifyRelation(selectFleet.faction, 5);
			}
			else if (selectFaction.suzerain == Controller.playFaction)
			{
				if (turn == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(163, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				}
				else if (turn == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(296, LanguageCollect.Instance.GetMenuName(player.leaderTitle), turn.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(297, LanguageCollect.Instance.GetMenuName(player.leaderTitle), turn.ToString());
				}
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				BattleController.defenceAidFleet = selectFleet;
				BattleController.defenceAidFleetArriveTurn = turn;
				player.ModifyRelation(selectFleet.faction, 5);
			}
			else if (selectFaction.factionStatus == Faction.FactionStatus.IMMORTAL && player.prestige * 0.1f + player.relationTable[selectFleet.faction] >= 100f)
			{
				if (turn == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(164);
				}
				else if (turn == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(3358, turn.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(3359, turn.ToString());
				}
				speak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speak));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
				BattleController.defenceAidFleet = selectFleet;
				BattleController.defenceAidFleetArriveTurn = turn;
				player.ModifyRelation(selectFleet.faction, 5);
			}
			else if (selectFleet.fromFaction == Controller.playFaction)
			{
				if (turn == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(166);
				}
				else if (turn == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(292, turn.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(293, turn.ToString());
				}
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speak));
				BattleController.defenceAidFleet = selectFleet;
				BattleController.defenceAidFleetArriveTurn = turn;
			}
			else
			{
				// Final refusal. The relation penalty and its event apply only to IMMORTAL
				// factions, and defenceAidFleet is cleared so that no aid fleet takes part.
				speak = LanguageCollect.Instance.GetMenuName(165, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				speak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speak));
				if (selectFaction.factionStatus == Faction.FactionStatus.IMMORTAL)
				{
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2));
					player.ModifyRelation(selectFleet.faction, -5);
				}
				BattleController.defenceAidFleet = null;
			}
		}
		// The defender's closing line (167) is spoken whether or not aid was granted. A planet's
		// owner speaks through that faction's officer, and noPlanetFleetType 2 marks the player's
		// own planet being defended.
		string speak3 = LanguageCollect.Instance.GetMenuName(167);
		int defenceCo = 0;
		Planet p = null;
		if (BattleController.defenceFleet != null)
		{
			defenceCo = BattleController.defenceFleet.commander;
			BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
			BattleController.noPlanetFleetType = 0;
		}
		else
		{
			p = Informations.Instance.GetPlanet(BattleController.planetId);
			defenceCo = Informations.Instance.GetFaction(p.faction).officer;
			BattleController.systemId = BattleController.planetId;
			BattleController.noPlanetFleetType = 2;
		}
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, speak3));
		// Same 1-based counter rule as above. A fleet battle with planetId 0 counts against the
		// system found from the defence fleet's position.
		if (BattleController.planetId > 0)
		{
			Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
		}
		else
		{
			Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
		}
        yield return StartCoroutine(owner.CheckBattleConversation());
		int[] result = owner.autoCtrl.AutoBattle(BattleController.attackFleet, BattleController.defenceFleet, BattleController.attackAidFleet, BattleController.defenceAidFleet, p);
		string leaderName = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
		// The outcome is read from the defending side, as in AutoBattle: 0 gives 194, 2 gives 191
		// and 1 gives 193. Any other code gives no line.
		if (result[0] == 0)
		{
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(194, leaderName)));
		}
		else if (result[0] == 2)
		{
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(191, leaderName)));
		}
		else if (result[0] == 1)
		{
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(193, leaderName)));
		}
		// The report includes whichever defenceAidFleet the answer above left in place, or null
		// after a final refusal.
		Informations.Instance.battleReport = new BattleReport
		{
			attackFleet = BattleController.attackFleet,
			defenceFleet = BattleController.defenceFleet,
			attackAidFleet = BattleController.attackAidFleet,
			defenceAidFleet = BattleController.defenceAidFleet,
			planetId = BattleController.planetId,
			result = result[0],
			noPlanetFleetType = BattleController.noPlanetFleetType,
			fleetKillPower = new int[4] { result[1], result[2], result[3], result[4] }
		};
		owner.dialogueCtrl.talkUI.SetActive(value: false);
		// The report check always runs with playerFight true here, because the player's faction is
		// the one defending.
		yield return StartCoroutine(AutoBattleCheckBattleReport(true));
	}
}
