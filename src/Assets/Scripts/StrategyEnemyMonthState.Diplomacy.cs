/*
 * Runs one AI faction's monthly diplomacy as a coroutine: it walks every other active faction and,
 * through weighted random rolls, carries out at most one proposal toward each. Proposals include
 * granting or stripping imperial ranks, gifts or requests of gold and supply, demands for land,
 * annexation or submission, peace, alliance, discord, independence and war. When the target is the
 * player, the proposal plays as a scripted scene with OK and Cancel buttons, and the coroutine
 * polls the shared answer field until a click sets it. Between two AIs, random rolls or the acting
 * faction's Check methods decide, and the player's counsellor reports the result. Which family of
 * proposals is tried depends on the suzerain link between the two factions, after a rank check
 * that can end the turn for that target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Rewired;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Coroutine running all diplomacy for the AI faction factionId against the other factions in
	/// one pass. It has to be started with StartCoroutine, because it yields to nested dialogue
	/// coroutines and waits frame by frame for button clicks. It ends when the faction loop
	/// finishes, or early through yield break when the player accepts annexation and the game ends.
	/// </summary>
	IEnumerator ICheckAIDiplomacy(int factionId) {
		Faction faction = Informations.Instance.GetFaction(factionId);
		// leader is the Commander object of the acting faction's leader. Besides its name, it
		// supplies PersonalityDValue toward a target's leader, which feeds the independence,
		// peace, break-up and alliance tests below.
		Commander leader = Informations.Instance.GetCommander(faction.leader);
		// Commander ids of the acting faction's officers. They serve only as the speaking
		// character in the player-facing scenes: the counsellor for rank, ally and neutral
		// matters, the treasurer when dealing with its vassals, and the marshal for land,
		// annexation, submission and war.
		int marshal = faction.GetMarshal();
		int counsellor = faction.GetCounsellor();
		int treasurer = faction.GetTreasurer();
		// Display names of the acting side are resolved once here and reused as format arguments
		// in the text lookups below; names of the target side are resolved per target inside the
		// loop.
		string leaderName = LanguageCollect.Instance.GetMenuName(leader.name);
		string leaderTitle = LanguageCollect.Instance.GetMenuName(faction.leaderTitle);
		string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
		// The player's faction is needed even when two AIs deal with each other, because those
		// outcomes are announced with TalkShort, spoken by the player's counsellor, with the
		// player's title as the first format argument.
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		string playerTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
		// answer is a field shared with the button lambdas below. It is reset here and set to -1
		// before each prompt, so any value of 0 or more means a click has arrived.
		answer = 0;
		// Faction ids start at 1 in this loop, so faction 0 is never a target. Targets are handled
		// one after another, and a player prompt blocks the loop until it is answered, so later
		// targets wait on earlier scenes.
		for (int i = 1; i < Informations.factionNum; i++) {
			Faction targetFaction = Informations.Instance.GetFaction(i);
			// Only active factions (factionStatus 1) other than the acting one are considered.
			if (targetFaction.id != factionId && targetFaction.factionStatus == 1) {
				// These two tests skip the pair entirely in two cases: when the acting faction is
				// Controller.imperialFoe and the target is on factionSide 1, or when the target is
				// imperialFoe and the acting faction is on side 1.
				if (Controller.imperialFoe != factionId || targetFaction.factionSide != 1) {
					if (Controller.imperialFoe != targetFaction.id || faction.factionSide != 1) {
						// Relation entries are created the first time a pair meets, in both
						// directions at once, because the rest of the loop indexes relationTable
						// on either side without checking. Dictionary.Add throws if the key
						// already exists, so the two tables are expected to gain these keys
						// together.
						if (!faction.relationTable.ContainsKey(targetFaction.id)) {
							faction.relationTable.Add(targetFaction.id, faction.InitRelation(targetFaction.id));
							targetFaction.relationTable.Add(factionId, targetFaction.InitRelation(factionId));
						}
						// The target's officers speak in the player-facing scenes, where the
						// target is always the player's faction. Their ids are looked up for every
						// target, even when no scene runs.
						Commander targetLeader = Informations.Instance.GetCommander(targetFaction.leader);
						int targetMarshal = targetFaction.GetMarshal();
						int targetCounsellor = targetFaction.GetCounsellor();
						int targetTreasurer = targetFaction.GetTreasurer();
						string targetLeaderName = LanguageCollect.Instance.GetMenuName(targetLeader.name);
						string targetLeaderTitle = LanguageCollect.Instance.GetMenuName(targetFaction.leaderTitle);
						string targetName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
						// 授予官职
						if (targetFaction.factionSide == 1 && Informations.Instance.imperialRanks[0] == faction.leader) {
							// The flags record which group of slots the target's leader holds, and
							// oldRankId records that slot so it can be emptied when the leader
							// moves or is stripped. oldRankId stays 0 when the leader holds none
							// of slots 2 to 10.
							bool hasThreeStar = false;
							bool hasTwoStar = false;
							bool hasOneStar = false;
							int oldRankId = 0;
							int rankId = 0;
							// Vacant slots are gathered by group: indexes 2 to 4 go into
							// sanguojiang and 5 to 10 into zuozhongjun. The hasTwoStar promotion
							// draws from sanguojiang, and the hasThreeStar promotion draws from
							// zuozhongjun.
							List<int> zuozhongjun = new List<int>();
							List<int> sanguojiang = new List<int>();
							// The scan stops at the target leader's slot, so only vacancies with a
							// lower index than that slot are collected. Example: slots 2 and 4
							// empty, slot 3 held by someone else and slot 5 held by the target
							// leader gives sanguojiang [2, 4], an empty zuozhongjun, oldRankId 5
							// and hasTwoStar.
							for (int j = 2; j < 11; j++) {
								if (Informations.Instance.imperialRanks[j] == 0) {
									int index = j;
									if (j < 5) {
										sanguojiang.Add(index);
									} else {
										zuozhongjun.Add(index);
									}
								}
								// A match at an index below 5 sets hasOneStar, and a match from 5
								// to 10 sets hasTwoStar. Example: a leader found in slot 3 gives
								// oldRankId 3 and hasOneStar, which can only be stripped, never
								// promoted, in the branches below.
								if (Informations.Instance.imperialRanks[j] == targetFaction.leader) {
									if (j < 5) {
										oldRankId = j;
										hasOneStar = true;
										break;
									} else if (j < 11) {
										oldRankId = j;
										hasTwoStar = true;
										break;
									} else {
										oldRankId = j;
										hasThreeStar = true;
										break;
									}
								}
							}
							// Influence costs depend on the current group. With hasThreeStar,
							// promoting and stripping both cost 150; with hasTwoStar, both cost
							// 300; with hasOneStar, stripping costs 400 while appointCost stays at
							// 1000. Example: a leader in slot 7 costs 300 influence to promote or
							// strip.
							int appointCost = 1000;
							int editCost = 1000;
							if (hasThreeStar) {
								appointCost = 150;
								editCost = 150;
							} else if (hasTwoStar) {
								appointCost = 300;
								editCost = 300;
							} else if (hasOneStar) {
								editCost = 400;
							}
							// Promotion offer for a hasThreeStar holder. It needs at least
							// appointCost influence, the acting faction's relation toward the
							// target at 60 or more, a vacancy in zuozhongjun, 10000 gold on the
							// target side and a 5% roll. Whatever the answer, the branch ends with
							// continue.
							if (hasThreeStar && faction.influence >= appointCost && faction.relationTable[targetFaction.id] >= 60 && 
								zuozhongjun.Count > 0 && targetFaction.gold >= 10000 && Random.Range(0, 100) < 5) {
								// Random.Range with int arguments excludes the upper bound, so
								// this picks an index from 0 to Count - 1 of the vacancy list.
								rankId = zuozhongjun[Random.Range(0, zuozhongjun.Count)];
								string rankName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetRank(rankId).name);
								// When the target is the player, the offer plays as a scene and
								// the player decides. For an AI target, a random roll decides
								// without any scene.
								if (targetFaction.id == Controller.playFaction) {
									owner.eventShow.gameObject.SetActive(true);
									yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4659, 
										targetLeaderTitle), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4660), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4661, 
										targetLeaderTitle), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4662), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4663, 
										targetLeaderTitle, rankName), false));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetCounsellor, LanguageCollect.Instance.GetMenuName(4664, 
										targetLeaderTitle, rankName), 16, 17));
									// OK is enabled according to whether the player holds the
									// 10000 gold the promotion costs, so a player short of gold
									// can only cancel.
									owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(targetFaction.gold >= 10000);
									// The lambdas write the shared answer field. The coroutine has
									// no other way to see a button result, so it polls answer in
									// the loop below.
									owner.dialogueCtrl.okButton.onClick.AddListener(() => {
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
										answer = 0;
									});
									// answer is set to -1 after the listeners are attached. The
									// loop then waits one frame per pass until OK writes 1 or
									// Cancel writes 0.
									answer = -1;
									while (answer < 0) {
										yield return 0;
									}
									// The listeners are added anew for every prompt in this
									// method. This call runs as soon as an answer arrives, before
									// any later prompt adds its own.
									RemoveTalkListeners();
									if (answer > 0) {
										SoundController.Instance.PlaySound("Effect/UI/buttonH");
										yield return new WaitForSeconds(0.2f);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4665), false));
										// The figures passed as text, 20 and 10000, are the
										// prestige and gold changes applied just below. If the
										// amounts change, these strings must change with them.
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4666, rankName, "20", "10000"), false));
										// The old slot is emptied before the new one is filled, so
										// the leader does not stay listed in two slots. oldRankId
										// and rankId differ here, because rankId came from the
										// vacancy list and oldRankId was occupied.
										Informations.Instance.imperialRanks[oldRankId] = 0;
										Informations.Instance.imperialRanks[rankId] = targetFaction.leader;
										targetFaction.ModifyPrestige(20);
										targetFaction.gold -= 10000;
										// On the player path, Informations.diplomacyGold is
										// lowered by the same 10000 as the player's own gold.
										Informations.Instance.diplomacyGold -= 10000;
										faction.influence -= appointCost;
										// ShowResource runs after the gold and influence changes,
										// so it sees the new totals.
										owner.mainCtrl.ShowResource();
									} else {
										SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
										yield return new WaitForSeconds(0.2f);
										// Refusing calls ModifyRelation on the target with the
										// acting faction's id and -10, the 10 shown in the event
										// text below.
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4667), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4668, 
											targetLeaderTitle), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4669, factionName, "10"), false));
									}
									// The scene is torn down only after its last line: after a
									// short pause, eventShow and the talk panel are hidden.
									yield return new WaitForSeconds(0.2f);
									owner.eventShow.gameObject.SetActive(false);
									owner.dialogueCtrl.talkUI.SetActive(false);
								} else if (targetFaction.gold > 12000 && Random.Range(0, 100) < 50) {
									Informations.Instance.imperialRanks[oldRankId] = 0;
									Informations.Instance.imperialRanks[rankId] = targetFaction.leader;
									targetFaction.ModifyPrestige(20);
									targetFaction.gold -= 10000;
									faction.influence -= appointCost;
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4670, 
										playerTitle, targetName, targetLeaderName, rankName), true));
								} else {
									// An AI refusal costs the same 10 relation points as a player
									// refusal, and the player is told the outcome either way.
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4671, 
										playerTitle, targetName, targetLeaderName, rankName), true));
								}
								// continue skips the suzerain and other checks for this target, so
								// a promotion offer uses up the pair's diplomacy for this pass.
								continue;
							} else if (hasTwoStar && faction.influence >= appointCost && faction.relationTable[targetFaction.id] >= 60 && 
								sanguojiang.Count > 0 && targetFaction.gold >= 30000 && Random.Range(0, 100) < 5) {
								// Promotion offer for a hasTwoStar holder. It uses the same tests
								// as the offer above but draws a vacancy from sanguojiang, slots 2
								// to 4, and needs 30000 gold on the target side. An accepted
								// promotion grants 30 prestige for 30000 gold.
								rankId = sanguojiang[Random.Range(0, sanguojiang.Count)];
								string rankName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetRank(rankId).name);
								if (targetFaction.id == Controller.playFaction) {
									owner.eventShow.gameObject.SetActive(true);
									yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4672, targetLeaderTitle), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4673), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4674, targetLeaderTitle), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4675), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4676, targetLeaderTitle, rankName), false));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetCounsellor, LanguageCollect.Instance.GetMenuName(4677, 
										targetLeaderTitle, rankName), 16, 17));
									owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(targetFaction.gold >= 10000);
									owner.dialogueCtrl.okButton.onClick.AddListener(() => {
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
										answer = 0;
									});
									answer = -1;
									while (answer < 0) {
										yield return 0;
									}
									RemoveTalkListeners();
									if (answer > 0) {
										SoundController.Instance.PlaySound("Effect/UI/buttonH");
										yield return new WaitForSeconds(0.2f);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4678), false));
										// The figures 30 and 30000 in the event text match the
										// prestige and gold changes applied below.
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4679, rankName, "30", "30000"), false));
										Informations.Instance.imperialRanks[oldRankId] = 0;
										Informations.Instance.imperialRanks[rankId] = targetFaction.leader;
										targetFaction.ModifyPrestige(30);
										targetFaction.gold -= 30000;
										Informations.Instance.diplomacyGold -= 30000;
										faction.influence -= appointCost;
										owner.mainCtrl.ShowResource();
									} else {
										SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
										yield return new WaitForSeconds(0.2f);
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4680), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4681, targetLeaderTitle), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4682, factionName, "10"), false));
									}
									yield return new WaitForSeconds(0.2f);
									owner.eventShow.gameObject.SetActive(false);
									owner.dialogueCtrl.talkUI.SetActive(false);
								} else if (targetFaction.gold > 35000 && Random.Range(0, 100) < 50) {
									Informations.Instance.imperialRanks[oldRankId] = 0;
									Informations.Instance.imperialRanks[rankId] = targetFaction.leader;
									targetFaction.ModifyPrestige(30);
									targetFaction.gold -= 30000;
									faction.influence -= appointCost;
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4683, 
										playerTitle, targetName, targetLeaderName, rankName), true));
								} else {
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4684, 
										playerTitle, targetName, targetLeaderName, rankName), true));
								}
								// As with the other promotion offer, this ends the target's turn
								// whether it was accepted or not.
								continue;
							} else if ((hasThreeStar || hasTwoStar || hasOneStar) && faction.influence >= editCost) {
								// The target must be disliked, with the acting faction's relation
								// toward it at 30 or less, or already be in the acting faction's
								// enemies list.
								if (faction.relationTable[targetFaction.id] <= 30 || faction.enemies.Contains(targetFaction.id)) {
									// Only a 3% roll lets the strip happen. If it fails, no
									// continue is reached and control falls through to the
									// suzerain checks below.
									if (Random.Range(0, 100) < 3) {
										string oldRankName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetRank(oldRankId).name);
										// Stripping is applied before any dialogue and offers no
										// choice: the slot is emptied, the target loses 30
										// prestige and the acting faction pays editCost. The
										// player only watches the scene.
										Informations.Instance.imperialRanks[oldRankId] = 0;
										targetFaction.ModifyPrestige(-30);
										faction.influence -= editCost;
										if (targetFaction.id == Controller.playFaction) {
											owner.eventShow.gameObject.SetActive(true);
											yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4685, targetLeaderTitle), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4686), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4687, targetName, 
												targetLeaderTitle), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4688), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4689, 
												targetLeaderTitle, oldRankName), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4690), false));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4691, oldRankName, "30"), false));
											yield return new WaitForSeconds(0.2f);
											owner.eventShow.gameObject.SetActive(false);
											owner.dialogueCtrl.talkUI.SetActive(false);
										} else {
											// For an AI target, the player's counsellor reports
											// which faction lost which rank.
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4692, 
												playerTitle, factionName, targetName, oldRankName), true));
										}
										// continue is reached only after a successful strip. A
										// failed roll or a friendly relation lets the pair go on
										// to the suzerain checks.
										continue;
									}
								}
							}
						}
						// The target is a vassal of the acting faction. The checks run in order:
						// gold gift, supply gift, then one of asking for gold, asking for supply,
						// or pressing for land or annexation. Because the rolls sit inside the
						// conditions, a failed roll lets a later option be tried.
						if (targetFaction.suzerain > 0 && targetFaction.suzerain == factionId) {
							// Gold gift to a poor vassal: the acting faction needs more than 20000
							// gold and the vassal less than 3000.
							if (faction.gold > 20000 && targetFaction.gold < 3000) {
								// The chance doubles when the vassal likes its suzerain less.
								// Example: a vassal relation of 95 gives a 5% roll, and 80 gives
								// 10%.
								int randomKey = 5;
								if (targetFaction.relationTable[factionId] < 90) {
									randomKey = 10;
								}
								if (Random.Range(0, 100) < randomKey) {
									// offerGold is read before OfferGoldModifyRelation runs, so
									// the amount shown comes from the state before that call. The
									// call's return value is shown as the relation change.
									int offerGold = faction.GetOfferGold();
									int changeRelation = faction.OfferGoldModifyRelation(targetFaction.id);
									// The gift is applied before the scene starts. The player gets
									// no choice and only sees the dialogue and the resource
									// refresh.
									if (targetFaction.id == Controller.playFaction) {
										owner.eventShow.gameObject.SetActive(true);
										yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, treasurer));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4347, 
											targetLeaderTitle, factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4348), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(treasurer, LanguageCollect.Instance.GetMenuName(4349, targetName, 
											targetLeaderTitle, offerGold.ToString(), targetName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4350, factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4351, factionName, 
											offerGold.ToString(), changeRelation.ToString()), false));
										owner.mainCtrl.ShowResource();
										yield return new WaitForSeconds(0.2f);
										owner.eventShow.gameObject.SetActive(false);
										owner.dialogueCtrl.talkUI.SetActive(false);
									} else {
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4352, 
											playerTitle, factionName, targetName), true));
									}
									// A gift, whether shown or reported, ends this target's turn.
									continue;
								}
							}
							// Supply gift, with the same thresholds and chances as the gold gift
							// but using supply and the supply versions of the offer methods.
							if (faction.supply > 20000 && targetFaction.supply < 3000) {
								int randomKey = 5;
								if (targetFaction.relationTable[factionId] < 90) {
									randomKey = 10;
								}
								if (Random.Range(0, 100) < randomKey) {
									int offerSupply = faction.GetOfferSupply();
									int changeRelation = faction.OfferSupplyModifyRelation(targetFaction.id);
									if (targetFaction.id == Controller.playFaction) {
										owner.eventShow.gameObject.SetActive(true);
										yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, treasurer));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4353, 
											targetLeaderTitle, factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4354), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(treasurer, LanguageCollect.Instance.GetMenuName(4355, targetName, 
											targetLeaderTitle, offerSupply.ToString(), targetName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4356, factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4357, factionName, 
											offerSupply.ToString(), changeRelation.ToString()), false));
										owner.mainCtrl.ShowResource();
										yield return new WaitForSeconds(0.2f);
										owner.eventShow.gameObject.SetActive(false);
										owner.dialogueCtrl.talkUI.SetActive(false);
									} else {
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4358, 
											playerTitle, factionName, targetName), true));
									}
									continue;
								}
							}
							// Asking the vassal for gold: the suzerain holds less than 20000 gold,
							// the vassal more than 10000, and a 10% roll passes. If any part
							// fails, the supply request and then the land pressure are tried.
							if (faction.gold < 20000 && targetFaction.gold > 10000 && Random.Range(0, 100) < 10) {
								if (targetFaction.id == Controller.playFaction) {
									// changeRelation holds the result of the vassal's
									// GetOfferGold. It is shown as the amount in the request, and
									// the relation change comes later from
									// OfferGoldModifyRelation.
									int changeRelation = targetFaction.GetOfferGold();
									owner.eventShow.gameObject.SetActive(true);
									yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, treasurer));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4383, 
										targetLeaderTitle, factionName), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4384), false));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(treasurer, LanguageCollect.Instance.GetMenuName(4385, 
										factionName, targetLeaderTitle, targetName, changeRelation.ToString()), 16, 17));
									owner.dialogueCtrl.okButton.onClick.AddListener(() => {
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
										answer = 0;
									});
									answer = -1;
									while (answer < 0) {
										yield return 0;
									}
									RemoveTalkListeners();
									// On OK, the player's faction runs OfferGoldModifyRelation
									// toward the suzerain. The amount and the returned figure both
									// go into the event text.
									if (answer > 0) {
										SoundController.Instance.PlaySound("Effect/UI/buttonH");
										yield return new WaitForSeconds(0.2f);
										int addRelation = targetFaction.OfferGoldModifyRelation(factionId);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4386), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4387, factionName, 
											changeRelation.ToString(), addRelation.ToString()), false));
										owner.mainCtrl.ShowResource();
									} else {
										SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
										yield return new WaitForSeconds(0.2f);
										// Turning the suzerain down costs 10 relation, applied
										// through the vassal's ModifyRelation toward the suzerain.
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4388), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4389, factionName, "10"), false));
									}
									yield return new WaitForSeconds(0.2f);
									owner.eventShow.gameObject.SetActive(false);
									owner.dialogueCtrl.talkUI.SetActive(false);
								} else if (faction.CheckAskGold(targetFaction.id) == 1) {
									targetFaction.OfferGoldModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4390, playerTitle, factionName, targetName), true));
								} else {
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4391, playerTitle, factionName, targetName), true));
								}
							} else if (faction.supply < 20000 && targetFaction.supply > 10000 && Random.Range(0, 100) < 10) {
								// The supply request mirrors the gold request, with thresholds of
								// 20000 and 10000 supply and a 10% roll.
								if (targetFaction.id == Controller.playFaction) {
									int changeRelation = targetFaction.GetOfferSupply();
									owner.eventShow.gameObject.SetActive(true);
									yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, treasurer));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4392, 
										targetLeaderTitle, factionName), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4393), false));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(treasurer, LanguageCollect.Instance.GetMenuName(4394, factionName, 
										targetLeaderTitle, targetName, changeRelation.ToString()), 16, 17));
									owner.dialogueCtrl.okButton.onClick.AddListener(() => {
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
										answer = 0;
									});
									answer = -1;
									while (answer < 0) {
										yield return 0;
									}
									RemoveTalkListeners();
									if (answer > 0) {
										SoundController.Instance.PlaySound("Effect/UI/buttonH");
										yield return new WaitForSeconds(0.2f);
										int addRelation = targetFaction.OfferSupplyModifyRelation(factionId);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4395), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4396, factionName, 
											changeRelation.ToString(), addRelation.ToString()), false));
										owner.mainCtrl.ShowResource();
									} else {
										SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
										yield return new WaitForSeconds(0.2f);
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4397), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4398, factionName, "10"), false));
									}
									yield return new WaitForSeconds(0.2f);
									owner.eventShow.gameObject.SetActive(false);
									owner.dialogueCtrl.talkUI.SetActive(false);
								} else if (faction.CheckAskSupply(targetFaction.id) == 1) {
									targetFaction.OfferSupplyModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4399, playerTitle, factionName, targetName), true));
								} else {
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4400, playerTitle, factionName, targetName), true));
								}
							} else if (faction.TotalAlliancePower() > 50000 && faction.planets.Count * 3000 + faction.TotalAlliancePower() > 
								(targetFaction.planets.Count * 3000 + targetFaction.TotalPower()) * 3) {
								// Land and annexation pressure needs the acting alliance power
								// above 50000 and its planets times 3000 plus alliance power above
								// three times the vassal's planets times 3000 plus TotalPower.
								// Example: 5 planets and 60000 gives 75000, against 3 planets and
								// 10000 giving 57000, so it passes. A vassal with more than one
								// planet is first asked for a planet on a 3% roll.
								if (targetFaction.planets.Count > 1 && Random.Range(0, 100) < 3) {
									// GetNeighborPlanetToAsk receives the acting faction first and
									// the vassal second. The peace-for-land case further down
									// passes them the other way round, so the order of the two ids
									// matters.
									int planetId = owner.GetNeighborPlanetToAsk(faction.id, targetFaction.id);
									Planet tPlanet = Informations.Instance.GetPlanet(planetId);
									string planetName = LanguageCollect.Instance.GetMenuName(tPlanet.name);
									if (targetFaction.id == Controller.playFaction) {
										owner.eventShow.gameObject.SetActive(true);
										yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, marshal));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4437, 
											targetLeaderTitle, factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4438), false));
										yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(marshal, LanguageCollect.Instance.GetMenuName(4439, 
											targetName, planetName, targetName, planetName, targetName), 16, 17));
										owner.dialogueCtrl.okButton.onClick.AddListener(() => {
											answer = 1;
										});
										owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
											answer = 0;
										});
										answer = -1;
										while (answer < 0) {
											yield return 0;
										}
										RemoveTalkListeners();
										if (answer > 0) {
											SoundController.Instance.PlaySound("Effect/UI/buttonH");
											yield return new WaitForSeconds(0.2f);
											// On OK, the planet is handed over with GiveUpPlanet,
											// and the vassal's relation toward the suzerain rises
											// by 20, matching the 20 in the event text.
											targetFaction.GiveUpPlanet(planetId, factionId);
											targetFaction.ModifyRelation(factionId, 20);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4440, planetName), false));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4441, factionName, planetName, "20"), false));
											// ICheckPlanetMission is awaited for the transferred
											// planet before the fleets and planets are rebuilt.
											yield return StartCoroutine(owner.ICheckPlanetMission(planetId));
											owner.ClearFocusFleet();
											owner.FactionFleetOut(targetFaction.id);
											owner.FactionFleetOut(factionId);
											owner.CreatePlanets();
											owner.CreateFleets();
										} else {
											SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
											yield return new WaitForSeconds(0.2f);
											targetFaction.ModifyRelation(factionId, -10);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4442, planetName), false));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4443, factionName, planetName, "10"), false));
										}
										yield return new WaitForSeconds(0.2f);
										owner.eventShow.gameObject.SetActive(false);
										owner.dialogueCtrl.talkUI.SetActive(false);
									} else if (faction.CheckAskPlanet(planetId, targetFaction.id) == 1) {
										targetFaction.GiveUpPlanet(planetId, factionId);
										targetFaction.ModifyRelation(factionId, 20);
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4444, 
											playerTitle, factionName, targetName, planetName), true));
										yield return StartCoroutine(owner.ICheckPlanetMission(planetId));
										owner.ClearFocusFleet();
										owner.FactionFleetOut(targetFaction.id);
										owner.FactionFleetOut(factionId);
										owner.CreatePlanets();
										owner.CreateFleets();
									} else {
										// A refused planet demand costs 10 relation.
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4445, 
											playerTitle, factionName, targetName, planetName), true));
									}
								} else if (Random.Range(0, 100) < 2) {
									int planetId = targetFaction.planets[Random.Range(0, targetFaction.planets.Count)];
									Planet tPlanet = Informations.Instance.GetPlanet(planetId);
									string planetName = LanguageCollect.Instance.GetMenuName(tPlanet.name);
									// The annexation demand is reached when the vassal has at most
									// one planet or the planet roll failed, and it fires on a 2%
									// roll. For the player, the choice is final: OK ends the game,
									// and Cancel costs 20 relation.
									if (targetFaction.id == Controller.playFaction) {
										owner.eventShow.gameObject.SetActive(true);
										yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, marshal));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4507, 
											targetLeaderTitle, factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4508), false));
										yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(marshal, LanguageCollect.Instance.GetMenuName(4509, 
											targetLeaderTitle, factionName, targetName, factionName), 16, 17));
										owner.dialogueCtrl.okButton.onClick.AddListener(() => {
											answer = 1;
										});
										owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
											answer = 0;
										});
										answer = -1;
										while (answer < 0) {
											yield return 0;
										}
										RemoveTalkListeners();
										if (answer > 0) {
											SoundController.Instance.PlaySound("Effect/UI/buttonH");
											yield return new WaitForSeconds(0.2f);
											// Accepting annexation is a loss for the player:
											// failure music plays, owner.gameOver is set,
											// StartGame is handed to fadeOut, and yield break ends
											// this coroutine at once, so the remaining targets are
											// not processed.
											SoundController.Instance.PlayBackgroundMusic("Music/Fail");
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4510, 
												targetName, factionName), false));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4511, factionName), false));
											owner.gameOver = true;
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2208), true));
											owner.fadeOut.SetLevelName("StartGame");
											yield break;
										} else {
											SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
											yield return new WaitForSeconds(0.2f);
											// Refusing annexation costs 20 relation, twice the
											// usual penalty, shown as 20 in the event text.
											targetFaction.ModifyRelation(factionId, -20);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4512, targetName), false));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4513, factionName, "20"), false));
											yield return new WaitForSeconds(0.2f);
											owner.eventShow.gameObject.SetActive(false);
											owner.dialogueCtrl.talkUI.SetActive(false);
										}
									} else if (faction.CheckAnnex(targetFaction.id) == 1) {
										yield return StartCoroutine(owner.IFactionFallResult(factionId, targetFaction.id, true));
										yield return StartCoroutine(owner.IAIPrisonerDeal(Informations.Instance.GetFaction(factionId), true));
										owner.FactionFleetOut(factionId);
										owner.CreatePlanets();
										owner.CreateFleets();
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4514, 
											playerTitle, factionName, targetName), true));
									} else {
										// A refused annexation between AIs costs 20 relation, the
										// same as a player refusal.
										targetFaction.ModifyRelation(factionId, -20);
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4515, 
											playerTitle, factionName, targetName, targetName), true));
									}
								}
							}
						} else if (faction.suzerain == targetFaction.id) {
							// The acting faction is the target's vassal. It first offers tribute
							// to a poor suzerain under the same thresholds and chances as a
							// suzerain's gifts. It may then ask for gold or supply, propose a war,
							// break away, or sow discord.
							if (faction.gold > 20000 && targetFaction.gold < 3000) {
								int randomKey = 5;
								if (targetFaction.relationTable[factionId] < 90) {
									randomKey = 10;
								}
								if (Random.Range(0, 100) < randomKey) {
									int offerGold = faction.GetOfferGold();
									int changeRelation = faction.OfferGoldModifyRelation(targetFaction.id);
									if (targetFaction.id == Controller.playFaction) {
										owner.eventShow.gameObject.SetActive(true);
										// In this group, the acting faction's leader speaks in the
										// scenes, rather than one of its officers.
										yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4525, 
											targetLeaderTitle, factionName, leaderName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4526), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4527, 
											targetName, offerGold.ToString(), factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4528, factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4529, factionName, 
											offerGold.ToString(), changeRelation.ToString()), false));
										yield return new WaitForSeconds(0.2f);
										owner.eventShow.gameObject.SetActive(false);
										owner.dialogueCtrl.talkUI.SetActive(false);
									} else {
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4530, 
											playerTitle, factionName, targetName), true));
									}
									// Tribute ends this target's turn.
									continue;
								}
							}
							// Supply tribute, matching the gold tribute above.
							if (faction.supply > 20000 && targetFaction.supply < 3000) {
								int randomKey = 5;
								if (targetFaction.relationTable[factionId] < 90) {
									randomKey = 10;
								}
								if (Random.Range(0, 100) < randomKey) {
									int offerSupply = faction.GetOfferSupply();
									int changeRelation = faction.OfferSupplyModifyRelation(targetFaction.id);
									if (targetFaction.id == Controller.playFaction) {
										owner.eventShow.gameObject.SetActive(true);
										yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4531, 
											targetLeaderTitle, factionName, leaderName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4532), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4533, 
											targetName, offerSupply.ToString(), factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4534, factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4535, factionName, 
											offerSupply.ToString(), changeRelation.ToString()), false));
										yield return new WaitForSeconds(0.2f);
										owner.eventShow.gameObject.SetActive(false);
										owner.dialogueCtrl.talkUI.SetActive(false);
									} else {
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4536, 
											playerTitle, factionName, targetName), true));
									}
									continue;
								}
							}
							// A vassal asks its suzerain for gold only when nearly broke: less
							// than 3000 gold against the suzerain's 10000, on a 5% roll. The
							// exchange and the refusal penalty match the suzerain's request above.
							if (faction.gold < 3000 && targetFaction.gold > 10000 && Random.Range(0, 100) < 5) {
								if (targetFaction.id == Controller.playFaction) {
									int changeRelation = targetFaction.GetOfferGold();
									owner.eventShow.gameObject.SetActive(true);
									yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4537, 
										targetLeaderTitle, factionName, leaderName), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4538), false));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4539, 
										factionName, targetLeaderTitle, changeRelation.ToString()), 16, 17));
									owner.dialogueCtrl.okButton.onClick.AddListener(() => {
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
										answer = 0;
									});
									answer = -1;
									while (answer < 0) {
										yield return 0;
									}
									RemoveTalkListeners();
									if (answer > 0) {
										SoundController.Instance.PlaySound("Effect/UI/buttonH");
										yield return new WaitForSeconds(0.2f);
										int addRelation = targetFaction.OfferGoldModifyRelation(factionId);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4540), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4541, factionName, 
											changeRelation.ToString(), addRelation.ToString()), false));
										owner.mainCtrl.ShowResource();
									} else {
										SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
										yield return new WaitForSeconds(0.2f);
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4542, leaderName), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4543, factionName, "10"), false));
									}
									yield return new WaitForSeconds(0.2f);
									owner.eventShow.gameObject.SetActive(false);
									owner.dialogueCtrl.talkUI.SetActive(false);
								} else if (faction.CheckAskGold(targetFaction.id) == 1) {
									targetFaction.OfferGoldModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4544, playerTitle, factionName, targetName), true));
								} else {
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4545, playerTitle, factionName, targetName), true));
								}
							} else if (faction.supply < 3000 && targetFaction.supply > 10000 && Random.Range(0, 100) < 5) {
								if (targetFaction.id == Controller.playFaction) {
									int changeRelation = targetFaction.GetOfferSupply();
									owner.eventShow.gameObject.SetActive(true);
									yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4546, 
										targetLeaderTitle, factionName, leaderName), false));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4547), false));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4548, 
										factionName, targetLeaderTitle, changeRelation.ToString()), 16, 17));
									owner.dialogueCtrl.okButton.onClick.AddListener(() => {
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
										answer = 0;
									});
									answer = -1;
									while (answer < 0) {
										// yield return null waits one frame, the same as the yield
										// return 0 used in the other waits.
										yield return null;
									}
									RemoveTalkListeners();
									if (answer > 0) {
										SoundController.Instance.PlaySound("Effect/UI/buttonH");
										yield return new WaitForSeconds(0.2f);
										int addRelation = targetFaction.OfferSupplyModifyRelation(factionId);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4549), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4550, factionName, 
											changeRelation.ToString(), addRelation.ToString()), false));
										owner.mainCtrl.ShowResource();
									} else {
										SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
										yield return new WaitForSeconds(0.2f);
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4551, leaderName), false));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4552, factionName, "10"), false));
									}
									yield return new WaitForSeconds(0.2f);
									owner.eventShow.gameObject.SetActive(false);
									owner.dialogueCtrl.talkUI.SetActive(false);
								} else if (faction.CheckAskSupply(targetFaction.id) == 1) {
									targetFaction.OfferSupplyModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4553, playerTitle, factionName, targetName), true));
								} else {
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4554, playerTitle, factionName, targetName), true));
								}
							} else {
								// War proposal: the vassal suggests that its suzerain attack
								// someone, tried only while the suzerain has fewer than 3 entries
								// in Enemies.
								if (targetFaction.Enemies.Count < 3) {
									List<int> enemyIds = new List<int>();
									// This candidate loop starts at id 0. A candidate must be
									// active, free of any suzerain, not the suzerain itself,
									// neither an ally nor an enemy of the suzerain, and have a
									// peaceTime entry of 0 or less with it. The acting vassal has
									// a suzerain, so it is never a candidate.
									for (int j = 0; j < Informations.factionNum; j++) {
										Faction tFaction = Informations.Instance.GetFaction(j);
										if (tFaction.factionStatus == 1 && tFaction.suzerain <= 0 && tFaction.id != faction.suzerain && 
											!targetFaction.allies.Contains(tFaction.id) && !targetFaction.enemies.Contains(tFaction.id) && 
												targetFaction.peaceTime[tFaction.id] <= 0) {
											enemyIds.Add(tFaction.id);
										}
									}
									if (enemyIds.Count > 0 && Random.Range(0, 100) < 3) {
										// rankId here holds the id of the faction proposed as the
										// new enemy, not a rank slot.
										int rankId = enemyIds[Random.Range(0, enemyIds.Count)];
										Faction proposedFaction = Informations.Instance.GetFaction(rankId);
										string rankName = LanguageCollect.Instance.GetMenuName(proposedFaction.name);
										if (targetFaction.id == Controller.playFaction) {
											owner.eventShow.gameObject.SetActive(true);
											yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4582, 
												targetLeaderTitle, factionName, leaderName), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4583), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4584, 
												targetLeaderTitle, rankName, targetName, rankName), false));
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetMarshal, LanguageCollect.Instance.GetMenuName(4585, 
												targetLeaderTitle, factionName, rankName), 16, 17));
											owner.dialogueCtrl.okButton.onClick.AddListener(() => {
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
												answer = 0;
											});
											answer = -1;
											while (answer < 0) {
												yield return 0;
											}
											RemoveTalkListeners();
											if (answer > 0) {
												SoundController.Instance.PlaySound("Effect/UI/buttonH");
												yield return new WaitForSeconds(0.2f);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4586, factionName, 
													rankName), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4587, rankName, 
													factionName, "20", rankName, "50"), false));
												// On OK, the vassal's relation toward its suzerain
												// rises by 20 and the suzerain declares war on the
												// chosen faction. The map is then rebuilt for the
												// suzerain and the new enemy.
												faction.ModifyRelation(targetFaction.id, 20);
												targetFaction.DeclareWar(rankId);
												owner.ClearFocusFleet();
												owner.FactionFleetOut(rankId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											} else {
												SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
												yield return new WaitForSeconds(0.2f);
												targetFaction.ModifyRelation(factionId, -10);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4588, leaderName), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4589, 
													factionName, factionName, "10"), false));
											}
											yield return new WaitForSeconds(0.2f);
											owner.eventShow.gameObject.SetActive(false);
											owner.dialogueCtrl.talkUI.SetActive(false);
										} else if (faction.CheckProposalForWar(targetFaction.id, rankId) == 1) {
											if (Controller.playFaction != rankId) {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4590, 
													playerTitle, targetName, factionName, rankName), true));
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4592, 
													playerTitle, targetName, factionName, targetName), true));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4593, targetName, targetName, 
													"50"), false));
											}
											faction.ModifyRelation(targetFaction.id, 20);
											targetFaction.DeclareWar(rankId);
											owner.ClearFocusFleet();
											owner.FactionFleetOut(rankId);
											owner.FactionFleetOut(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
										} else {
											if (Controller.playFaction != rankId) {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4591, playerTitle, factionName, targetName, rankName), true));
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4594, 
													playerTitle, factionName, targetName), true));
											}
											// A rejected proposal calls ModifyRelation on the
											// vassal with the suzerain's id and -10. This is the
											// reverse direction of the player's Cancel above,
											// which calls it on the suzerain.
											faction.ModifyRelation(targetFaction.id, -10);
										}
										// A proposal ends this target's turn whatever its outcome.
										// A failed roll or an empty candidate list goes on to the
										// independence check.
										continue;
									}
								}
								// Breaking away needs three things. The vassal's relation toward
								// the suzerain must be below 30 plus its leader's
								// PersonalityDValue toward the suzerain's leader. Its planets
								// times 3000 plus TotalPower, times 1.5, must exceed the
								// suzerain's same measure. A 15% roll must pass. Example: 4
								// planets and 8000 gives 30000, against 6 planets and 10000 giving
								// 28000, so it passes.
								if (faction.relationTable[targetFaction.id] < 30 + leader.PersonalityDValue(targetFaction.leader) && 
									(faction.planets.Count * 3000 + faction.TotalPower()) * 1.5 > targetFaction.planets.Count * 3000 + targetFaction.TotalPower() && Random.Range(0, 100) < 15) {
									// The player's choice only decides how the vassal leaves: OK
									// runs IndependencePeace and Cancel runs IndependenceWar.
									// Neither option keeps the vassal from acting.
									if (targetFaction.id == Controller.playFaction) {
										owner.eventShow.gameObject.SetActive(true);
										yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4555, 
											targetLeaderTitle, factionName, leaderName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4556), false));
										yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4557, 
											targetLeaderTitle, factionName, factionName, targetName, targetName), 16, 17));
										owner.dialogueCtrl.okButton.onClick.AddListener(() => {
											answer = 1;
										});
										owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
											answer = 0;
										});
										answer = -1;
										while (answer < 0) {
											yield return 0;
										}
										RemoveTalkListeners();
										if (answer > 0) {
											SoundController.Instance.PlaySound("Effect/UI/buttonH");
											yield return new WaitForSeconds(0.2f);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4558, 
												leaderTitle, factionName), false));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4559, factionName, "20"), false));
											faction.IndependencePeace();
											owner.ClearFocusFleet();
											owner.FactionFleetOut(targetFaction.id);
											owner.FactionFleetOut(factionId);
											owner.CreatePlanets();
											owner.CreateFleets();
										} else {
											SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
											yield return new WaitForSeconds(0.2f);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4560, 
												leaderTitle), false));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4561, factionName, "50"), false));
											faction.IndependenceWar();
											owner.ClearFocusFleet();
											owner.FactionFleetOut(targetFaction.id);
											owner.FactionFleetOut(factionId);
											owner.CreatePlanets();
											owner.CreateFleets();
										}
										yield return new WaitForSeconds(0.2f);
										owner.eventShow.gameObject.SetActive(false);
										owner.dialogueCtrl.talkUI.SetActive(false);
									} else if (faction.CheckIndependence()) {
										if (player.suzerain == targetFaction.id) {
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4564, playerTitle, factionName, targetName), true));
										} else {
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4562, playerTitle, factionName, targetName), true));
										}
										faction.IndependencePeace();
										owner.ClearFocusFleet();
										owner.FactionFleetOut(targetFaction.id);
										owner.FactionFleetOut(factionId);
										owner.CreatePlanets();
										owner.CreateFleets();
									} else {
										if (player.suzerain == targetFaction.id) {
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4565, 
												playerTitle, factionName, targetName, factionName), true));
										} else {
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4563, 
												playerTitle, factionName, targetName), true));
										}
										faction.IndependenceWar();
										owner.ClearFocusFleet();
										owner.FactionFleetOut(targetFaction.id);
										owner.FactionFleetOut(factionId);
										owner.CreatePlanets();
										owner.CreateFleets();
									}
								} else {
									// 主公挑拨宗主与其他势力的敌对关系
									List<int> enemyIds = new List<int>();
									// Discord candidates are active factions other than the pair,
									// toward which the acting faction's relation is under 60, and
									// which are either independent or its own vassals.
									for (int j = 1; j < Informations.factionNum; j++) {
										Faction tFaction = Informations.Instance.GetFaction(j);
										if (tFaction.factionStatus == 1 && targetFaction.id != j && factionId != j && faction.relationTable[j] < 60) {
											if (tFaction.suzerain <= 0 || tFaction.suzerain == factionId) {
												enemyIds.Add(tFaction.id);
											}
										}
									}
									// A 1% roll starts the scheme. success comes from
									// CheckAlienate up front; the AI paths use it, but when the
									// suzerain is the player, the player's answer decides instead.
									if (enemyIds.Count > 0 && Random.Range(0, 100) < 1) {
										int rankId = enemyIds[Random.Range(0, enemyIds.Count)];
										Faction defameFaction = Informations.Instance.GetFaction(rankId);
										string rankName = LanguageCollect.Instance.GetMenuName(defameFaction.name);
										bool success = faction.CheckAlienate(targetFaction.id, rankId);
										if (targetFaction.id == Controller.playFaction) {
											owner.eventShow.gameObject.SetActive(true);
											yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4595, 
												targetLeaderTitle, factionName, leaderName), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4596), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4597, 
												targetLeaderTitle, rankName, rankName), false));
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetCounsellor, LanguageCollect.Instance.GetMenuName(4598, targetLeaderTitle,
												factionName, rankName), 16, 17));
											owner.dialogueCtrl.okButton.onClick.AddListener(() => {
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
												answer = 0;
											});
											answer = -1;
											while (answer < 0) {
												yield return 0;
											}
											RemoveTalkListeners();
											if (answer > 0) {
												SoundController.Instance.PlaySound("Effect/UI/buttonH");
												yield return new WaitForSeconds(0.2f);
												// After OK, CheckAlienateEvent picks the outcome.
												// Case 1 adds nothing here, 2 is war on the defamed
												// faction, 3 or 4 opens a second prompt, and 5 is
												// BreakUp with it.
												int eventId = targetFaction.CheckAlienateEvent(rankId);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4599, factionName, 
													rankName, rankName), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4600, rankName, "20"), false));
												switch (eventId) {
												case 1:
													break;
												case 2:
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetMarshal, LanguageCollect.Instance.GetMenuName(4609,
														rankName, targetLeaderTitle), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4610, rankName), false));
													targetFaction.DeclareWar(rankId);
													break;
												case 3:
												case 4:
													// The nested prompt reuses the shared answer field;
													// the first answer has already been acted on by this
													// point. OK makes the defamed faction run
													// IndependenceWar and gain 100 prestige, while
													// Cancel runs IndependencePeace with 50.
													yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetMarshal, LanguageCollect.Instance.GetMenuName(4601, 
														rankName, targetLeaderTitle), 10, 12));
													owner.dialogueCtrl.okButton.onClick.AddListener(() => {
														answer = 1;
													});
													owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
														answer = 0;
													});
													answer = -1;
													while (answer < 0) {
														yield return 0;
													}
													RemoveTalkListeners();
													if (answer > 0) {
														SoundController.Instance.PlaySound("Effect/UI/buttonH");
														yield return new WaitForSeconds(0.2f);
														yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4602), false));
														yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4603, rankName), false));
														defameFaction.IndependenceWar();
														defameFaction.ModifyPrestige(100);
													} else {
														SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
														yield return new WaitForSeconds(0.2f);
														yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4604), false));
														yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4605, rankName), false));
														defameFaction.IndependencePeace();
														defameFaction.ModifyPrestige(50);
													}
													break;
												case 5:
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4606, rankName), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4607), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4608, rankName), false));
													targetFaction.BreakUp(rankId);
													break;
												}
												// The fleets of the defamed faction and the target
												// are cleared out and the map rebuilt after every
												// case of the switch.
												owner.ClearFocusFleet();
												owner.FactionFleetOut(rankId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											} else {
												SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
												yield return new WaitForSeconds(0.2f);
												// Refusing to listen costs 10 relation, applied
												// through the suzerain's ModifyRelation toward the
												// schemer.
												targetFaction.ModifyRelation(factionId, -10);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4611, leaderName), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4612, 
													factionName, factionName, "10"), false));
											}
											yield return new WaitForSeconds(0.2f);
											owner.eventShow.gameObject.SetActive(false);
											owner.dialogueCtrl.talkUI.SetActive(false);
										} else if (rankId == Controller.playFaction) {
											if (success) {
												// CheckAlienateEvent is only called once
												// CheckAlienate has reported success; a failure
												// skips straight to the report.
												int eventId = targetFaction.CheckAlienateEvent(rankId);
												switch (eventId) {
												case 1:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4618, 
														playerTitle, targetName, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4619, targetName, "20"), true));
													break;
												case 2:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4620, 
														playerTitle, targetName, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4621, targetName, targetName, "70"), true));
													targetFaction.DeclareWar(rankId);
													break;
												case 3:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4622, 
														playerTitle, targetName, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4623, targetName, targetName, "40"), true));
													defameFaction.IndependencePeace();
													defameFaction.ModifyPrestige(50);
													break;
												case 4:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4620, 
														playerTitle, targetName, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4621, targetName, targetName, "70"), true));
													defameFaction.IndependenceWar();
													defameFaction.ModifyPrestige(100);
													break;
												case 5:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4624, 
														playerTitle, targetName, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4625, targetName, targetName, "40"), true));
													targetFaction.BreakUp(rankId);
													break;
												}
												owner.ClearFocusFleet();
												owner.FactionFleetOut(rankId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											} else {
												// A failed scheme against the player is only
												// reported; no relation changes on this path.
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4626, 
													playerTitle, factionName, targetName), true));
											}
										} else {
											// Both sides are AI, so only a report is shown. Cases
											// 3 and 4 share one message but run different
											// Independence methods.
											if (success) {
												int eventId = targetFaction.CheckAlienateEvent(rankId);
												switch (eventId) {
												case 1:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4613, 
														playerTitle, targetName, factionName, rankName), true));
													break;
												case 2:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4614, 
														playerTitle, targetName, factionName, rankName), true));
													targetFaction.DeclareWar(rankId);
													break;
												case 3:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4615, 
														playerTitle, targetName, factionName, rankName, rankName), true));
													defameFaction.IndependencePeace();
													defameFaction.ModifyPrestige(50);
													break;
												case 4:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4615, 
														playerTitle, targetName, factionName, rankName, rankName), true));
													defameFaction.IndependenceWar();
													defameFaction.ModifyPrestige(100);
													break;
												case 5:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4616, 
														playerTitle, targetName, factionName, rankName), true));
													targetFaction.BreakUp(rankId);
													break;
												}
												owner.ClearFocusFleet();
												owner.FactionFleetOut(rankId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											} else {
												// A failed scheme between two AIs costs 10 relation,
												// applied through the target's ModifyRelation toward
												// the schemer.
												targetFaction.ModifyRelation(factionId, -10);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4617, 
													playerTitle, factionName, targetName, rankName), true));
											}
										}
									}
								}
							}
						} else if (faction.suzerain <= 0 && targetFaction.suzerain <= 0) {
							// Both factions are independent. If the target lists the acting
							// faction among its enemies, only a peace offer can follow. Otherwise
							// submission, vassalage, discord, and ally or neutral dealings are
							// tried.
							if (targetFaction.enemies.Contains(factionId)) {
								// Suing for peace needs TotalPower under 10000, twice the acting
								// side's planets times 3000 plus alliance power still below the
								// target's same measure, no HasTaskTo in either direction, and a
								// 10% roll. Example: 2 planets and 9000 doubles to 30000, against
								// 5 planets and 20000 giving 35000, so it passes.
								if (faction.TotalPower() < 10000 && (faction.planets.Count * 3000 + faction.TotalAlliancePower()) * 2 <
									targetFaction.planets.Count * 3000 + targetFaction.TotalAlliancePower() && !faction.HasTaskTo(targetFaction.id) &&
									!targetFaction.HasTaskTo(faction.id) && Random.Range(0, 100) < 10) {
									// AICheckMakePeace picks the kind of offer used below: 1 is
									// gold, 2 is supply, 3 is a planet, and 4 is submission
									// through BowDown. Any other value matches no case, so no
									// offer is made.
									int clickId = faction.AICheckMakePeace();
									if (targetFaction.id == Controller.playFaction) {
										owner.eventShow.gameObject.SetActive(true);
										yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4446, 
											targetLeaderTitle, factionName, leaderName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4447), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4448, 
											targetLeaderTitle, targetName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4449, 
											leaderTitle), false));
										switch (clickId) {
										case 1:
											// rankId holds the gold amount here: half the acting
											// faction's gold, clamped to 3000..10000 and
											// truncated. Example: 14000 gives 7000, 4000 gives
											// 3000, and 30000 gives 10000.
											int rankId = (int)Mathf.Clamp(faction.gold * 0.5f, 3000, 10000);
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4450, 
												targetName, rankId.ToString(), targetName), 16, 17));
											owner.dialogueCtrl.okButton.onClick.AddListener(() => {
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
												answer = 0;
											});
											answer = -1;
											while (answer < 0) {
												yield return 0;
											}
											RemoveTalkListeners();
											if (answer > 0) {
												SoundController.Instance.PlaySound("Effect/UI/buttonH");
												yield return new WaitForSeconds(0.2f);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4451, leaderTitle), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4452, factionName, rankId.ToString()), false));
												// MakePeace receives type 2 for gold, 3 for supply
												// and 4 for land. Its last argument is 0 unless a
												// planet changes hands.
												faction.MakePeace(targetFaction.id, 2, 0);
												owner.FactionFleetOut(factionId);
												owner.ClearFocusFleet();
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												owner.mainCtrl.ShowResource();
											} else {
												// Cancelling a peace offer costs nothing; none of
												// the four Cancel branches in this switch changes
												// relation.
												SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
												yield return new WaitForSeconds(0.2f);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4453, leaderTitle), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4454, factionName), false));
											}
											break;
										case 2:
											// cPrisonerId holds the supply amount, clamped the
											// same way as the gold amount.
											int cPrisonerId = (int)Mathf.Clamp(faction.supply * 0.5f, 3000, 10000);
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4455, 
												targetName, cPrisonerId.ToString(), targetName), 16, 17));
											owner.dialogueCtrl.okButton.onClick.AddListener(() => {
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
												answer = 0;
											});
											answer = -1;
											while (answer < 0) {
												yield return 0;
											}
											RemoveTalkListeners();
											if (answer > 0) {
												SoundController.Instance.PlaySound("Effect/UI/buttonH");
												yield return new WaitForSeconds(0.2f);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4456, 
													leaderTitle), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4457, factionName, 
													cPrisonerId.ToString()), false));
												faction.MakePeace(targetFaction.id, 3, 0);
												owner.ClearFocusFleet();
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												owner.mainCtrl.ShowResource();
											} else {
												SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
												yield return new WaitForSeconds(0.2f);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4458, 
													leaderTitle), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4459, factionName), false));
											}
											break;
										case 3:
											// The planet is picked with the target's id first and
											// the acting faction's second, the reverse of the land
											// demand on a vassal.
											int pPlanetId = owner.GetNeighborPlanetToAsk(targetFaction.id, faction.id);
											string pName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(pPlanetId).name);
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(leader.id, LanguageCollect.Instance.GetMenuName(4460, 
												targetName, pName, targetName), 16, 17));
											owner.dialogueCtrl.okButton.onClick.AddListener(() => {
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
												answer = 0;
											});
											answer = -1;
											while (answer < 0) {
												yield return 0;
											}
											RemoveTalkListeners();
											if (answer > 0) {
												SoundController.Instance.PlaySound("Effect/UI/buttonH");
												yield return new WaitForSeconds(0.2f);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4461, leaderTitle), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4462, factionName, pName), false));
												faction.MakePeace(targetFaction.id, 4, pPlanetId);
												// ICheckPlanetMission is awaited for the ceded
												// planet before the map is rebuilt.
												yield return StartCoroutine(owner.ICheckPlanetMission(pPlanetId));
												owner.ClearFocusFleet();
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												owner.mainCtrl.ShowResource();
											} else {
												SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
												yield return new WaitForSeconds(0.2f);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4463, 
													leaderTitle), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4464, factionName), false));
											}
											break;
										case 4:
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4465, 
												targetName, targetName), 16, 17));
											owner.dialogueCtrl.okButton.onClick.AddListener(() => {
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
												answer = 0;
											});
											answer = -1;
											while (answer < 0) {
												yield return 0;
											}
											RemoveTalkListeners();
											if (answer > 0) {
												SoundController.Instance.PlaySound("Effect/UI/buttonH");
												yield return new WaitForSeconds(0.2f);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4466, leaderTitle), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4467, factionName), false));
												// OK in case 4 makes the acting faction run BowDown
												// toward the player's faction, followed by a full
												// map rebuild.
												faction.BowDown(targetFaction.id);
												owner.ClearFocusFleet();
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreatePlanets();
												owner.CreateFleets();
											} else {
												SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
												yield return new WaitForSeconds(0.2f);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4468, 
													factionName, leaderTitle), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4469, factionName), false));
											}
											break;
										}
										// The scene closes after whichever case ran, including a
										// clickId that matched none.
										yield return new WaitForSeconds(0.2f);
										owner.eventShow.gameObject.SetActive(false);
										owner.dialogueCtrl.talkUI.SetActive(false);
									} else {
										// Between AIs, the acting faction's CheckMakePeace
										// decides. Peace goes through only when it returns the
										// same kind of offer that AICheckMakePeace picked.
										switch (clickId) {
										case 1:
											if (faction.CheckMakePeace(targetFaction.id) == clickId) {
												// The amount is recomputed only for the report;
												// MakePeace receives the type, not this figure.
												int gold = (int)Mathf.Clamp(faction.gold * 0.5f, 3000, 10000);
												faction.MakePeace(targetFaction.id, 2, 0);
												owner.ClearFocusFleet();
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4470, 
													playerTitle, factionName, targetName, gold.ToString()), true));
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4474, 
													playerTitle, factionName, targetName, targetName), true));
											}
											break;
										case 2:
											if (faction.CheckMakePeace(targetFaction.id) == clickId) {
												int prisonerId = (int)Mathf.Clamp(faction.supply * 0.5f, 3000, 10000);
												faction.MakePeace(targetFaction.id, 3, 0);
												owner.ClearFocusFleet();
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4471, 
													playerTitle, factionName, targetName, prisonerId.ToString()), true));
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4474, 
													playerTitle, factionName, targetName, targetName), true));
											}
											break;
										case 3:
											if (faction.CheckMakePeace(targetFaction.id) == clickId) {
												int planetId = owner.GetNeighborPlanetToAsk(targetFaction.id, faction.id);
												string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(planetId).name);
												faction.MakePeace(targetFaction.id, 4, planetId);
												yield return StartCoroutine(owner.ICheckPlanetMission(planetId));
												owner.ClearFocusFleet();
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4472, 
													playerTitle, factionName, targetName, planetName), true));
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4474, 
													playerTitle, factionName, targetName, targetName), true));
											}
											break;
										case 4:
											// Submission to an AI is accepted when the acting
											// leader's PersonalityDValue toward the target's
											// leader is 20 or less. The report depends on the
											// player's tie to the acting faction, and then BowDown
											// runs.
											if (leader.PersonalityDValue(targetFaction.leader) <= 20) {
												if (player.suzerain == factionId) {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4566, 
														playerTitle, factionName, targetName), true));
												} else if (player.enemies.Contains(factionId)) {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4567, 
														playerTitle, factionName, targetName), true));
												} else if (player.allies.Contains(factionId)) {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4568, 
														playerTitle, factionName, targetName), true));
												} else {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4473, 
													playerTitle, factionName, targetName), true));
												}
												faction.BowDown(targetFaction.id);
												owner.ClearFocusFleet();
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreatePlanets();
												owner.CreateFleets();
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4474, 
													playerTitle, factionName, targetName, targetName), true));
											}
											break;
										}
									}
								}
							} else {
								// Demanding submission from an independent target that is not at
								// war with the acting faction. It needs alliance power over 50000,
								// no HasTaskTo either way, the acting measure above twice the
								// target's, and a 3% roll. Example: 6 planets and 70000 gives
								// 88000, against 3 planets and 30000 doubled to 78000, so it
								// passes.
								if (faction.TotalAlliancePower() > 50000 && !faction.HasTaskTo(targetFaction.id) && !targetFaction.HasTaskTo(faction.id) && 
									faction.planets.Count * 3000 + faction.TotalAlliancePower() > (targetFaction.planets.Count * 3000 + targetFaction.TotalAlliancePower()) * 2 &&
									Random.Range(0, 100) < 3) {
									if (targetFaction.id == Controller.playFaction) {
										owner.eventShow.gameObject.SetActive(true);
										yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, marshal));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4498, 
											targetLeaderTitle, factionName), false));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4499), false));
										yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(marshal, LanguageCollect.Instance.GetMenuName(4500, 
											targetLeaderTitle, factionName, targetName, factionName), 16, 17));
										owner.dialogueCtrl.okButton.onClick.AddListener(() => {
											answer = 1;
										});
										owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
											answer = 0;
										});
										answer = -1;
										while (answer < 0) {
											yield return 0;
										}
										RemoveTalkListeners();
										if (answer > 0) {
											SoundController.Instance.PlaySound("Effect/UI/buttonH");
											yield return new WaitForSeconds(0.2f);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4501, targetName, 
												factionName), false));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4502, factionName, "50"), false));
											// OK runs AskSubmitPeace and rebuilds the map for both
											// sides. Cancel instead costs 20 relation, the 20
											// shown in the event text.
											faction.AskSubmitPeace(targetFaction.id);
											owner.ClearFocusFleet();
											owner.FactionFleetOut(factionId);
											owner.FactionFleetOut(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
										} else {
											SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
											yield return new WaitForSeconds(0.2f);
											targetFaction.ModifyRelation(factionId, -20);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4503, 
												targetName), false));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4504, factionName, "20"), false));
										}
										yield return new WaitForSeconds(0.2f);
										owner.eventShow.gameObject.SetActive(false);
										owner.dialogueCtrl.talkUI.SetActive(false);
									} else if (faction.CheckAskSubmitPeace(targetFaction.id) == 1) {
										if (player.suzerain == targetFaction.id) {
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4566, playerTitle, targetName, factionName), true));
										} else if (player.enemies.Contains(targetFaction.id)) {
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4567, playerTitle, targetName, factionName), true));
										} else if (player.allies.Contains(targetFaction.id)) {
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4568, playerTitle, targetName, factionName), true));
										} else {
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4505, 
												playerTitle, factionName, targetName), true));
										}
										faction.AskSubmitPeace(targetFaction.id);
										owner.ClearFocusFleet();
										owner.FactionFleetOut(factionId);
										owner.FactionFleetOut(targetFaction.id);
										owner.CreateFleets();
										owner.CreatePlanets();
									} else {
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4506, 
											playerTitle, factionName, targetName, targetName), true));
									}
								} else {
									// Offering to become the target's vassal: the target's
									// alliance power tops 50000, there is no HasTaskTo either way,
									// and the target's measure is more than three times the acting
									// side's.
									if (targetFaction.TotalAlliancePower() > 50000 && !faction.HasTaskTo(targetFaction.id) && !targetFaction.HasTaskTo(faction.id) 
										&& targetFaction.planets.Count * 3000 + targetFaction.TotalAlliancePower() > (faction.planets.Count * 3000 + faction.TotalAlliancePower()) * 3) {
										// The chance is 2%, raised to 5% when the acting faction
										// has enemies and a TotalPower under 10000.
										int wKey = 2;
										if (faction.enemies.Count > 0 && faction.TotalPower() < 10000) {
											wKey = 5;
										} 
										if (Random.Range(0, 100) < wKey) {
											if (targetFaction.id == Controller.playFaction) {
												owner.eventShow.gameObject.SetActive(true);
												yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4516, 
													targetLeaderTitle, factionName, leaderName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4517), false));
												yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4518, 
													targetLeaderTitle, targetName), 16, 17));
												owner.dialogueCtrl.okButton.onClick.AddListener(() => {
													answer = 1;
												});
												owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
													answer = 0;
												});
												answer = -1;
												while (answer < 0) {
													yield return 0;
												}
												RemoveTalkListeners();
												if (answer > 0) {
													SoundController.Instance.PlaySound("Effect/UI/buttonH");
													yield return new WaitForSeconds(0.2f);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4519, leaderTitle, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4520, factionName), false));
													faction.BowDown(targetFaction.id);
													owner.ClearFocusFleet();
													owner.FactionFleetOut(factionId);
													owner.FactionFleetOut(targetFaction.id);
													owner.CreateFleets();
													owner.CreatePlanets();
												} else {
													// Declining the vassalage offer has no cost; no
													// relation change is made.
													SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
													yield return new WaitForSeconds(0.2f);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4521, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4522, factionName), false));
												}
												yield return new WaitForSeconds(0.2f);
												owner.eventShow.gameObject.SetActive(false);
												owner.dialogueCtrl.talkUI.SetActive(false);
											} else if (faction.CheckBowDown(targetFaction.id)) {
												if (player.suzerain == factionId) {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4566, playerTitle, factionName, targetName), true));
												} else if (player.enemies.Contains(factionId)) {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4567, playerTitle, factionName, targetName), true));
												} else if (player.allies.Contains(factionId)) {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4568, playerTitle, factionName, targetName), true));
												} else {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4523, 
														playerTitle, factionName, targetName), true));
												}
												faction.BowDown(targetFaction.id);
												owner.ClearFocusFleet();
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4524, 
													playerTitle, factionName, targetName, targetName), true));
											}
											// continue ends the turn only when the roll passed;
											// otherwise control goes on to the discord check.
											continue;
										}
									}
									// The same candidate rules as the vassal's discord scheme,
									// built here for two independent factions.
									List<int> enemyIds = new List<int>();
									for (int j = 1; j < Informations.factionNum; j++) {
										Faction tFaction = Informations.Instance.GetFaction(j);
										if (tFaction.factionStatus == 1 && targetFaction.id != tFaction.id && factionId != tFaction.id && faction.relationTable[tFaction.id] < 60) {
											if (tFaction.suzerain <= 0 || tFaction.suzerain == factionId) {
												enemyIds.Add(tFaction.id);
											}
										}
									}
									// The roll is out of 1000 here, a 0.2% chance, far rarer than
									// the 1% roll in the vassal's version.
									if (enemyIds.Count > 0 && Random.Range(0, 1000) < 2) {
										int rankId = enemyIds[Random.Range(0, enemyIds.Count)];
										Faction defameFaction = Informations.Instance.GetFaction(rankId);
										string rankName = LanguageCollect.Instance.GetMenuName(defameFaction.name);
										// As in the vassal's scheme, success is settled before the
										// scene and is used only on the AI paths.
										bool success = faction.CheckAlienate(targetFaction.id, rankId);
										if (targetFaction.id == Controller.playFaction) {
											owner.eventShow.gameObject.SetActive(true);
											yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4627, 
												targetLeaderTitle, factionName), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4628), false));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4629, 
												targetLeaderTitle, rankName, rankName), false));
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetCounsellor, LanguageCollect.Instance.GetMenuName(4630, targetLeaderTitle,
												factionName, rankName), 16, 17));
											owner.dialogueCtrl.okButton.onClick.AddListener(() => {
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
												answer = 0;
											});
											answer = -1;
											while (answer < 0) {
												yield return 0;
											}
											RemoveTalkListeners();
											if (answer > 0) {
												SoundController.Instance.PlaySound("Effect/UI/buttonH");
												yield return new WaitForSeconds(0.2f);
												int eventId = targetFaction.CheckAlienateEvent(rankId);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4631, factionName, 
													rankName, rankName), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4632, rankName, "20"), false));
												switch (eventId) {
												case 1:
													break;
												case 2:
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetMarshal, LanguageCollect.Instance.GetMenuName(4641,
														rankName, targetLeaderTitle), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4642, rankName), false));
													targetFaction.DeclareWar(rankId);
													break;
												case 3:
												case 4:
													// Second prompt for cases 3 and 4: OK leads the
													// defamed faction to IndependenceWar with 100
													// prestige, and Cancel to IndependencePeace with 50.
													yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetMarshal, LanguageCollect.Instance.GetMenuName(4633, 
														rankName, targetLeaderTitle), 16, 17));
													owner.dialogueCtrl.okButton.onClick.AddListener(() => {
														answer = 1;
													});
													owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
														answer = 0;
													});
													answer = -1;
													while (answer < 0) {
														yield return 0;
													}
													RemoveTalkListeners();
													if (answer > 0) {
														SoundController.Instance.PlaySound("Effect/UI/buttonH");
														yield return new WaitForSeconds(0.2f);
														yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4634), false));
														yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4635, rankName), false));
														defameFaction.IndependenceWar();
														defameFaction.ModifyPrestige(100);
													} else {
														SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
														yield return new WaitForSeconds(0.2f);
														yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4636), false));
														yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4637, rankName), false));
														defameFaction.IndependencePeace();
														defameFaction.ModifyPrestige(50);
													}
													break;
												case 5:
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4638, rankName), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4639), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4640, rankName), false));
													targetFaction.BreakUp(rankId);
													break;
												}
												owner.ClearFocusFleet();
												owner.FactionFleetOut(rankId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											} else {
												SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
												yield return new WaitForSeconds(0.2f);
												targetFaction.ModifyRelation(factionId, -10);
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4643, leaderName), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4644, 
													factionName, factionName, "10"), false));
											}
											yield return new WaitForSeconds(0.2f);
											owner.eventShow.gameObject.SetActive(false);
											owner.dialogueCtrl.talkUI.SetActive(false);
										} else if (rankId == Controller.playFaction) {
											if (success) {
												int eventId = targetFaction.CheckAlienateEvent(rankId);
												switch (eventId) {
												case 1:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4650, 
														playerTitle, targetName, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4651, targetName, "20"), true));
													break;
												case 2:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4652, 
														playerTitle, targetName, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4653, targetName, targetName, "70"), true));
													targetFaction.DeclareWar(rankId);
													break;
												case 3:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4654, 
														playerTitle, targetName, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4655, targetName, targetName, "40"), true));
													defameFaction.IndependencePeace();
													defameFaction.ModifyPrestige(50);
													break;
												case 4:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4652, 
														playerTitle, targetName, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4653, targetName, targetName, "70"), true));
													defameFaction.IndependenceWar();
													defameFaction.ModifyPrestige(100);
													break;
												case 5:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4656, 
														playerTitle, targetName, factionName), true));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4657, targetName, targetName, "40"), false));
													targetFaction.BreakUp(rankId);
													break;
												}
												owner.ClearFocusFleet();
												owner.FactionFleetOut(rankId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4658, 
													playerTitle, factionName, targetName), true));
											}
										} else {
											if (success) {
												int eventId = targetFaction.CheckAlienateEvent(rankId);
												switch (eventId) {
												case 1:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4645, 
														playerTitle, targetName, factionName, rankName), true));
													break;
												case 2:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4646, 
														playerTitle, targetName, factionName, rankName), true));
													targetFaction.DeclareWar(rankId);
													break;
												case 3:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4647, 
														playerTitle, targetName, factionName, rankName, rankName), true));
													defameFaction.IndependencePeace();
													defameFaction.ModifyPrestige(50);
													break;
												case 4:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4647, 
														playerTitle, targetName, factionName, rankName, rankName), true));
													defameFaction.IndependenceWar();
													defameFaction.ModifyPrestige(100);
													break;
												case 5:
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4648, 
														playerTitle, targetName, factionName, rankName), true));
													targetFaction.BreakUp(rankId);
													break;
												}
												owner.ClearFocusFleet();
												owner.FactionFleetOut(rankId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											} else {
												// A failed scheme between AIs costs 10 relation
												// through the target's ModifyRelation.
												targetFaction.ModifyRelation(factionId, -10);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4649, 
													playerTitle, targetName, factionName, rankName), true));
											}
										}
									} else if (targetFaction.allies.Contains(factionId)) {
										if (faction.gold > 20000 && targetFaction.gold < 3000) {
											int randomKey = 5;
											if (targetFaction.relationTable[factionId] < 90) {
												randomKey = 10;
											}
											if (Random.Range(0, 100) < randomKey) {
												int offerGold = faction.GetOfferGold();
												int changeRelation = faction.OfferGoldModifyRelation(targetFaction.id);
												if (targetFaction.id == Controller.playFaction) {
													owner.eventShow.gameObject.SetActive(true);
													yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4359, 
														targetLeaderTitle, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4360), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4361, targetName, 
														offerGold.ToString(), targetName), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4362, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4363, factionName, 
														offerGold.ToString(), changeRelation.ToString()), false));
													owner.mainCtrl.ShowResource();
													yield return new WaitForSeconds(0.2f);
													owner.eventShow.gameObject.SetActive(false);
													owner.dialogueCtrl.talkUI.SetActive(false);
												} else {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4364, 
														playerTitle, factionName, targetName), true));
												}
												continue;
											}
										}
										if (faction.supply > 20000 && targetFaction.supply < 3000) {
											int randomKey = 5;
											if (targetFaction.relationTable[factionId] < 90) {
												randomKey = 10;
											}
											if (Random.Range(0, 100) < randomKey) {
												int offerSupply = faction.GetOfferSupply();
												int changeRelation = faction.OfferSupplyModifyRelation(targetFaction.id);
												if (targetFaction.id == Controller.playFaction) {
													owner.eventShow.gameObject.SetActive(true);
													yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4365, 
														targetLeaderTitle, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4366), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4367, targetName, 
														offerSupply.ToString(), targetName), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4368, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4369, factionName, 
														offerSupply.ToString(), changeRelation.ToString()), false));
													owner.mainCtrl.ShowResource();
													yield return new WaitForSeconds(0.2f);
													owner.eventShow.gameObject.SetActive(false);
													owner.dialogueCtrl.talkUI.SetActive(false);
												} else {
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4370, 
														playerTitle, factionName, targetName), true));
												}
												continue;
											}
										}
										// An ally asks for gold when it holds less than 5000
										// against the target's 10000, on a 5% roll.
										if (faction.gold < 5000 && targetFaction.gold > 10000 && Random.Range(0, 100) < 5) {
											if (targetFaction.id == Controller.playFaction) {
												int changeRelation = targetFaction.GetOfferGold();
												owner.eventShow.gameObject.SetActive(true);
												yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4401, 
													targetLeaderTitle, factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4402), false));
												yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(4403, 
													factionName, targetLeaderTitle, targetName, changeRelation.ToString()), 16, 17));
												owner.dialogueCtrl.okButton.onClick.AddListener(() => {
													answer = 1;
												});
												owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
													answer = 0;
												});
												answer = -1;
												while (answer < 0) {
													yield return 0;
												}
												RemoveTalkListeners();
												if (answer > 0) {
													SoundController.Instance.PlaySound("Effect/UI/buttonH");
													yield return new WaitForSeconds(0.2f);
													int addRelation = targetFaction.OfferGoldModifyRelation(factionId);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4404), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4405, factionName, 
														changeRelation.ToString(), addRelation.ToString()), false));
													owner.mainCtrl.ShowResource();
												} else {
													SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
													yield return new WaitForSeconds(0.2f);
													targetFaction.ModifyRelation(factionId, -10);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4406), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4407, factionName, "10"), false));
												}
												yield return new WaitForSeconds(0.2f);
												owner.eventShow.gameObject.SetActive(false);
												owner.dialogueCtrl.talkUI.SetActive(false);
											} else if (faction.CheckAskGold(targetFaction.id) == 1) {
												targetFaction.OfferGoldModifyRelation(factionId);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4408, 
													playerTitle, factionName, targetName), true));
											} else {
												targetFaction.ModifyRelation(factionId, -10);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4409, 
													playerTitle, factionName, targetName), true));
											}
										} else if (faction.supply < 5000 && targetFaction.supply > 10000 && Random.Range(0, 100) < 5) {
											if (targetFaction.id == Controller.playFaction) {
												int changeRelation = targetFaction.GetOfferSupply();
												owner.eventShow.gameObject.SetActive(true);
												yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4410, 
													targetLeaderTitle, factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4411), false));
												yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(4412, 
													factionName, targetLeaderTitle, targetName, changeRelation.ToString()), 16, 17));
												owner.dialogueCtrl.okButton.onClick.AddListener(() => {
													answer = 1;
												});
												owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
													answer = 0;
												});
												answer = -1;
												while (answer < 0) {
													yield return 0;
												}
												RemoveTalkListeners();
												if (answer > 0) {
													SoundController.Instance.PlaySound("Effect/UI/buttonH");
													yield return new WaitForSeconds(0.2f);
													int addRelation = targetFaction.OfferSupplyModifyRelation(factionId);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4413), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4414, factionName, 
														changeRelation.ToString(), addRelation.ToString()), false));
													owner.mainCtrl.ShowResource();
												} else {
													SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
													yield return new WaitForSeconds(0.2f);
													targetFaction.ModifyRelation(factionId, -10);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4415), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4416, factionName, "10"), false));
												}
												yield return new WaitForSeconds(0.2f);
												owner.eventShow.gameObject.SetActive(false);
												owner.dialogueCtrl.talkUI.SetActive(false);
											} else if (faction.CheckAskSupply(targetFaction.id) == 1) {
												targetFaction.OfferSupplyModifyRelation(factionId);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4417, 
													playerTitle, factionName, targetName), true));
											} else {
												targetFaction.ModifyRelation(factionId, -10);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4418, 
													playerTitle, factionName, targetName), true));
											}
										} else if (faction.Enemies.Count == 0 && faction.relationTable[targetFaction.id] < leader.PersonalityDValue(targetFaction.leader) + 20 && 
											faction.planets.Count * 3000 + faction.TotalAlliancePower() > targetFaction.planets.Count * 3000 + targetFaction.TotalAlliancePower() &&
											 Random.Range(0, 100) < 10) {
											// The player has no choice here. BreakUp runs during
											// the scene, and the scene only announces it.
											if (targetFaction.id == Controller.playFaction) {
												owner.eventShow.gameObject.SetActive(true);
												yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4492, 
													targetLeaderTitle, factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4493), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4494, 
													targetLeaderTitle, targetName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4495, 
													factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4496, factionName, "30"), false));
												faction.BreakUp(targetFaction.id);
												yield return new WaitForSeconds(0.2f);
												owner.eventShow.gameObject.SetActive(false);
												owner.dialogueCtrl.talkUI.SetActive(false);
											} else {
												faction.BreakUp(targetFaction.id);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4497, 
													playerTitle, factionName, targetName), true));
											}
										} else if (faction.enemies.Count > 0) {
											// 主公挑拨盟国与其他势力的敌对关系
											List<int> proposedIds = new List<int>();
											foreach (int k1 in faction.enemies) {
												if (!targetFaction.enemies.Contains(k1) && !targetFaction.allies.Contains(k1) && !targetFaction.vassals.Contains(k1) && 
													targetFaction.peaceTime[k1] <= 0) {
													proposedIds.Add(k1);
												}
											}
											// A 5% roll picks one candidate at random.
											if (proposedIds.Count > 0 && Random.Range(0, 100) < 5) {
												int tempFactionId = proposedIds[Random.Range(0, proposedIds.Count)];
												Faction tempFaction = Informations.Instance.GetFaction(tempFactionId);
												string tempName = LanguageCollect.Instance.GetMenuName(tempFaction.name);
												if (targetFaction.id == Controller.playFaction) {
													owner.eventShow.gameObject.SetActive(true);
													yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, marshal));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4569, 
														targetLeaderTitle, factionName), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4570), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4571, 
														targetLeaderTitle, tempName, targetName, tempName), false));
													yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetMarshal, LanguageCollect.Instance.GetMenuName(4572, 
														targetLeaderTitle, factionName, tempName), 16, 17));
													owner.dialogueCtrl.okButton.onClick.AddListener(() => {
														answer = 1;
													});
													owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
														answer = 0;
													});
													answer = -1;
													while (answer < 0) {
														yield return 0;
													}
													RemoveTalkListeners();
													if (answer > 0) {
														SoundController.Instance.PlaySound("Effect/UI/buttonH");
														yield return new WaitForSeconds(0.2f);
														yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4573, tempName), false));
														yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4574, tempName, factionName, "30", tempName, "50"), false));
														// An accepted war raises the acting faction's
														// relation toward the target by 30, the 30 in the
														// event text, before the target declares war.
														faction.ModifyRelation(targetFaction.id, 30);
														targetFaction.DeclareWar(tempFactionId);
														owner.ClearFocusFleet();
														owner.FactionFleetOut(tempFactionId);
														owner.FactionFleetOut(targetFaction.id);
														owner.CreateFleets();
														owner.CreatePlanets();
													} else {
														SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
														yield return new WaitForSeconds(0.2f);
														targetFaction.ModifyRelation(factionId, -10);
														yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4575), false));
														yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4576, factionName, factionName, "10"), false));
													}
													yield return new WaitForSeconds(0.2f);
													owner.eventShow.gameObject.SetActive(false);
													owner.dialogueCtrl.talkUI.SetActive(false);
												} else if (faction.CheckAskForWar(targetFaction.id, tempFactionId) == 1) {
													if (Controller.playFaction != tempFactionId) {
														yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4577, 
															playerTitle, targetName, factionName, tempName), true));
													} else {
														yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4579, 
															playerTitle, factionName, targetName, targetName), true));
														yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4580, targetName, targetName, "50"), false));
													}
													faction.ModifyRelation(targetFaction.id, 30);
													targetFaction.DeclareWar(tempFactionId);
													owner.ClearFocusFleet();
													owner.FactionFleetOut(tempFactionId);
													owner.FactionFleetOut(targetFaction.id);
													owner.CreateFleets();
													owner.CreatePlanets();
												} else {
													if (Controller.playFaction != tempFactionId) {
														yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4578, 
															playerTitle, factionName, targetName, tempName), true));
													} else {
														yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4581, 
															playerTitle, factionName, targetName), true));
													}
													// A rejected request calls ModifyRelation on the
													// acting faction with the target's id and -10.
													faction.ModifyRelation(targetFaction.id, -10);
												}
											}
										}
									} else {
										// Neutral pair: isEnemy becomes true when the two share at
										// least one id in their enemies lists. The nested loops
										// stop at the first shared id.
										bool isEnemy = false;
										foreach (int fEnemyId in faction.enemies) {
											foreach (int tEnemyId in targetFaction.enemies) {
												if (fEnemyId == tEnemyId) {
													isEnemy = true;
													break;
												}
											}
											if (isEnemy) {
												break;
											}
										}
										// A gift to a poor neutral is tried only if the two share
										// an enemy. It uses the same thresholds as other gifts but
										// a flat 5% roll and no continue, since the else-if chain
										// already ends the turn.
										if (isEnemy && faction.gold > 20000 && targetFaction.gold < 3000 && Random.Range(0, 100) < 5) {
											int offerGold = faction.GetOfferGold();
											int changeRelation = faction.OfferGoldModifyRelation(targetFaction.id);
											if (targetFaction.id == Controller.playFaction) {
												owner.eventShow.gameObject.SetActive(true);
												yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4371, 
													targetLeaderTitle, factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4372), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4373, targetName, 
													offerGold.ToString(), targetName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4374, factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4375, factionName, 
													offerGold.ToString(), changeRelation.ToString()), false));
												owner.mainCtrl.ShowResource();
												yield return new WaitForSeconds(0.2f);
												owner.eventShow.gameObject.SetActive(false);
												owner.dialogueCtrl.talkUI.SetActive(false);
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4376, 
													playerTitle, factionName, targetName), true));
											}
										} else if (isEnemy && faction.supply > 20000 && targetFaction.supply < 3000 && Random.Range(0, 100) < 5) {
											int offerSupply = faction.GetOfferSupply();
											int changeRelation = faction.OfferSupplyModifyRelation(targetFaction.id);
											if (targetFaction.id == Controller.playFaction) {
												owner.eventShow.gameObject.SetActive(true);
												yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4377, 
													targetLeaderTitle, factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4378), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4379, targetName, 
													offerSupply.ToString(), targetName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4380, factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4381, factionName, 
													offerSupply.ToString(), changeRelation.ToString()), false));
												owner.mainCtrl.ShowResource();
												yield return new WaitForSeconds(0.2f);
												owner.eventShow.gameObject.SetActive(false);
												owner.dialogueCtrl.talkUI.SetActive(false);
											} else {
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4382, 
													playerTitle, factionName, targetName), true));
											}
										} else if (faction.gold < 5000 && targetFaction.gold > 10000 && Random.Range(0, 100) < 3) {
											if (targetFaction.id == Controller.playFaction) {
												int changeRelation = targetFaction.GetOfferGold();
												owner.eventShow.gameObject.SetActive(true);
												yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4419, 
													targetLeaderTitle, factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4420), false));
												yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(4421, 
													factionName, targetLeaderTitle, targetName, changeRelation.ToString()), 16, 17));
												owner.dialogueCtrl.okButton.onClick.AddListener(() => {
													answer = 1;
												});
												owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
													answer = 0;
												});
												answer = -1;
												while (answer < 0) {
													yield return 0;
												}
												RemoveTalkListeners();
												if (answer > 0) {
													SoundController.Instance.PlaySound("Effect/UI/buttonH");
													yield return new WaitForSeconds(0.2f);
													int addRelation = targetFaction.OfferGoldModifyRelation(factionId);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4422), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4423, factionName, 
														changeRelation.ToString(), addRelation.ToString()), false));
													owner.mainCtrl.ShowResource();
												} else {
													SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
													yield return new WaitForSeconds(0.2f);
													targetFaction.ModifyRelation(factionId, -10);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4424), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4425, factionName, "10"), false));
												}
												yield return new WaitForSeconds(0.2f);
												owner.eventShow.gameObject.SetActive(false);
												owner.dialogueCtrl.talkUI.SetActive(false);
											} else if (faction.CheckAskGold(targetFaction.id) == 0) {
												targetFaction.OfferGoldModifyRelation(factionId);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4426, 
													playerTitle, factionName, targetName), true));
											} else {
												targetFaction.ModifyRelation(factionId, -10);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4427, 
													playerTitle, factionName, targetName), true));
											}
										} else if (faction.supply < 5000 && targetFaction.supply > 10000 && Random.Range(0, 100) < 3) {
											if (targetFaction.id == Controller.playFaction) {
												int changeRelation = targetFaction.GetOfferSupply();
												owner.eventShow.gameObject.SetActive(true);
												yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, counsellor));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4428, 
													targetLeaderTitle, factionName), false));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4429), false));
												yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(4430, 
													factionName, targetLeaderTitle, targetName, changeRelation.ToString()), 16, 17));
												owner.dialogueCtrl.okButton.onClick.AddListener(() => {
													answer = 1;
												});
												owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
													answer = 0;
												});
												answer = -1;
												while (answer < 0) {
													yield return 0;
												}
												RemoveTalkListeners();
												if (answer > 0) {
													SoundController.Instance.PlaySound("Effect/UI/buttonH");
													yield return new WaitForSeconds(0.2f);
													int addRelation = targetFaction.OfferSupplyModifyRelation(factionId);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4431), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4432, factionName, 
														changeRelation.ToString(), addRelation.ToString()), false));
													owner.mainCtrl.ShowResource();
												} else {
													SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
													yield return new WaitForSeconds(0.2f);
													targetFaction.ModifyRelation(factionId, -10);
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4433), false));
													yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4434, factionName, "10"), false));
												}
												yield return new WaitForSeconds(0.2f);
												owner.eventShow.gameObject.SetActive(false);
												owner.dialogueCtrl.talkUI.SetActive(false);
											} else if (faction.CheckAskSupply(targetFaction.id) == 0) {
												targetFaction.OfferSupplyModifyRelation(factionId);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4435, 
													playerTitle, factionName, targetName), true));
											} else {
												targetFaction.ModifyRelation(factionId, -10);
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4436, 
													playerTitle, factionName, targetName), true));
											}
										} else {
											// War is considered when the acting alliance outweighs
											// the target's, the acting faction has fewer than 3
											// Enemies, the target's relation toward it is under
											// 70, and the target's peaceTime entry for it is
											// exactly 0.
											if (faction.TotalAlliancePower() > targetFaction.TotalAlliancePower() && faction.Enemies.Count < 3 &&
												targetFaction.relationTable[factionId] < 70 && targetFaction.peaceTime[factionId] == 0) {
												bool hasAction = false;
												// Lane ids run from 1 to spaceLaneNum inclusive. War
												// needs a lane joining a planet of each side, and
												// the scan stops at the first such lane.
												for (int i1 = 1; i1 <= Informations.spaceLaneNum; i1++) {
													Lane lane = Informations.Instance.GetLane(i1);
													Planet p1 = Informations.Instance.GetPlanet(lane.planet1);
													Planet p2 = Informations.Instance.GetPlanet(lane.planet2);
													if ((p1.faction == factionId && p2.faction == targetFaction.id) || 
														(p2.faction == factionId && p1.faction == targetFaction.id)) {
														hasAction = true;
														break;
													}
												}
												if (hasAction) {
													// The chance falls as enemies grow: 40% with none,
													// 20% with one, 10% with two, and 5% with more.
													// Example: two enemies gives a 10% roll.
													int wKey = 40;
													if (faction.Enemies.Count == 1) {
														wKey = 20;
													} else if (faction.Enemies.Count == 2) {
														wKey = 10;
													} else if (faction.Enemies.Count > 2) {
														wKey = 5;
													}
													if (Random.Range(0, 100) < wKey) {
														if (targetFaction.id == Controller.playFaction) {
															owner.eventShow.gameObject.SetActive(true);
															yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, marshal));
															yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4475, 
																targetLeaderTitle, factionName), false));
															yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4476), false));
															yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4477, targetLeaderTitle, 
																factionName), false));
															yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4478, factionName, 
																targetName), false));
															yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4479, factionName, "50"), false));
															// The declaration is not a choice for the player;
															// DeclareWar runs during the scene, and the scene
															// only announces it.
															faction.DeclareWar(targetFaction.id);
															owner.ClearFocusFleet();
															owner.FactionFleetOut(factionId);
															owner.FactionFleetOut(targetFaction.id);
															owner.CreatePlanets();
															owner.CreateFleets();
															yield return new WaitForSeconds(0.2f);
															owner.eventShow.gameObject.SetActive(false);
															owner.dialogueCtrl.talkUI.SetActive(false);
														} else {
															faction.DeclareWar(targetFaction.id);
															owner.ClearFocusFleet();
															owner.FactionFleetOut(factionId);
															owner.FactionFleetOut(targetFaction.id);
															owner.CreatePlanets();
															owner.CreateFleets();
															// The report depends on whether the player is a
															// vassal of the aggressor, of the victim, or of
															// neither.
															if (player.suzerain == factionId) {
																yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4481,
														playerTitle, factionName, targetName, targetName), true));
															} else if (player.suzerain == targetFaction.id) {
																yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4482,
														playerTitle, factionName, targetName), true));
															} else {
																yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4480,
														playerTitle, factionName, targetName), true));
															}
														}
														// A declared war ends this target's turn, so the
														// alliance offer below is tried only when no war
														// starts.
														continue;
													}
												}
											}
											// Alliance offer: the target's relation toward the
											// acting faction is at least 70, the acting leader's
											// PersonalityDValue toward the target's leader is 30
											// or less, and there is no HasTaskTo either way. The
											// acting measure times 1.5 must still be below the
											// target's, and a 5% roll must pass, so the weaker
											// side asks the stronger.
											if (targetFaction.relationTable[factionId] >= 70 && leader.PersonalityDValue(targetFaction.leader) <= 30 &&
												!faction.HasTaskTo(targetFaction.id) && !targetFaction.HasTaskTo(faction.id) && 
												(faction.planets.Count * 3000 + faction.TotalAlliancePower()) * 1.5f < targetFaction.planets.Count * 3000 + targetFaction.TotalAlliancePower() && 
													Random.Range(0, 100) < 5) {
												if (targetFaction.id == Controller.playFaction) {
													owner.eventShow.gameObject.SetActive(true);
													yield return StartCoroutine(owner.eventShow.Show(Controller.playFaction, targetFaction.leader, targetCounsellor, targetMarshal, targetTreasurer, faction.leader));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4483, 
														targetLeaderTitle, factionName, leaderName), false));
													yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4484), false));
													yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4485, 
														targetLeaderTitle, targetName), 16, 17));
													owner.dialogueCtrl.okButton.onClick.AddListener(() => {
														answer = 1;
													});
													owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
														answer = 0;
													});
													answer = -1;
													while (answer < 0) {
														yield return 0;
													}
													RemoveTalkListeners();
													if (answer > 0) {
														SoundController.Instance.PlaySound("Effect/UI/buttonH");
														yield return new WaitForSeconds(0.2f);
														yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4486, 
															leaderTitle, targetName, factionName), false));
														yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4487, factionName, "20"), false));
														// After an alliance, only the focus is cleared and
														// the fleets and planets are rebuilt; no
														// FactionFleetOut call is made.
														faction.Alliance(targetFaction.id);
														owner.ClearFocusFleet();
														owner.CreateFleets();
														owner.CreatePlanets();
													} else {
														// Declining the alliance costs nothing; no relation
														// change is made.
														SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
														yield return new WaitForSeconds(0.2f);
														yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4488, 
															leaderTitle, factionName), false));
														yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4489, factionName), false));
													}
													yield return new WaitForSeconds(0.2f);
													owner.eventShow.gameObject.SetActive(false);
													owner.dialogueCtrl.talkUI.SetActive(false);
												} else if (faction.CheckAlliance(targetFaction.id) == 0) {
													faction.Alliance(targetFaction.id);
													owner.ClearFocusFleet();
													owner.CreateFleets();
													owner.CreatePlanets();
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4490, playerTitle, factionName, targetName), true));
												} else {
													// A declined alliance between AIs is only reported
													// to the player, with no relation change.
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4491, 
														playerTitle, factionName, targetName, targetName), true));
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
