/*
 * Runs the imperial rank screen of the strategy map, where the player spends faction influence to
 * claim a rank for their own leader, appoint a commander to a rank, or remove whoever holds one.
 * Enter shows the panel and binds the rank, claim, appoint and remove buttons. Each click starts a
 * coroutine that checks and clears inState, waits or plays dialogue, then sets it again, so clicks
 * that arrive mid-sequence are ignored. inList marks the open commander list, and the right mouse
 * button cancels that list or leaves the screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StrategyRankState : StrategyState
{
	/// <summary>
	/// Input lock shared by every coroutine here; false while a sequence is running or after
	/// leaving, so both Update and the button handlers do nothing.
	/// </summary>
	private bool inState;

	/// <summary>
	/// True only while the appoint commander list is shown; it makes right-click cancel the list
	/// instead of leaving the screen.
	/// </summary>
	private bool inList;

	public override void Enter()
	{
		base.Enter();
		inState = true;
		inList = false;
		owner.imperialRankCtrl.gameObject.SetActive(true);
		owner.imperialRankCtrl.Show();
		InitButtons();
		// Camera control stays off for as long as the panel is open.
		owner.isCamControll = false;
	}

	protected override void AddListeners()
	{
		owner.imperialRankCtrl.backButton.onClick.AddListener(delegate
		{
			StartCoroutine(IBackButton());
		});
		owner.imperialRankCtrl.CancelButton.onClick.AddListener(delegate
		{
			StartCoroutine(ICancelButton());
		});
	}

	/// <summary>
	/// Clears every button bound in this state, including the per-rank buttons from InitButtons, so
	/// the shared panel keeps no stale handlers after leaving.
	/// </summary>
	protected override void RemoveListeners()
	{
		owner.imperialRankCtrl.backButton.onClick.RemoveAllListeners();
		owner.imperialRankCtrl.CancelButton.onClick.RemoveAllListeners();
		owner.imperialRankCtrl.claimButton.onClick.RemoveAllListeners();
		owner.imperialRankCtrl.appointButton.onClick.RemoveAllListeners();
		owner.imperialRankCtrl.appointNextButton.onClick.RemoveAllListeners();
		owner.imperialRankCtrl.removeButton.onClick.RemoveAllListeners();
		for (int i = 0; i < Informations.rankNum; i++)
		{
			owner.imperialRankCtrl.rankButtons[i].onClick.RemoveAllListeners();
		}
	}

	public override void Exit()
	{
		inState = false;
		// The player's fleets are re-sorted on exit because removing a rank holder can destroy one
		// of them.
		Informations.Instance.GetFaction(Controller.playFaction).SortFleet();
		owner.tipBack.SetActive(false);
		base.Exit();
	}

	private void Update()
	{
		// Right-click plays the matching button's click effect and then starts the same coroutine
		// the button's listener would start.
		if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			if (inList)
			{
				owner.imperialRankCtrl.CancelButton.GetComponent<CommonButton>().Click();
				StartCoroutine(ICancelButton());
			}
			else
			{
				owner.imperialRankCtrl.backButton.GetComponent<CommonButton>().Click();
				StartCoroutine(IBackButton());
			}
		}
	}

	private void InitButtons()
	{
		for (int i = 0; i < Informations.rankNum; i++)
		{
			// Each closure needs its own copy of the index: C# for-loop variables are shared, so
			// capturing i would make every button pass rankNum.
			int o = i;
			owner.imperialRankCtrl.rankButtons[i].onClick.AddListener(delegate
			{
				StartCoroutine(ISelectRankButton(o));
			});
		}
		// The first rank is selected by default whenever the screen opens.
		owner.imperialRankCtrl.SelectRank(0);
		// Old claim, appoint and remove handlers are removed before new ones are added, so
		// re-entering the state does not stack duplicate listeners.
		owner.imperialRankCtrl.claimButton.onClick.RemoveAllListeners();
		owner.imperialRankCtrl.appointButton.onClick.RemoveAllListeners();
		owner.imperialRankCtrl.removeButton.onClick.RemoveAllListeners();
		owner.imperialRankCtrl.claimButton.onClick.AddListener(delegate
		{
			StartCoroutine(IClaimButton());
		});
		owner.imperialRankCtrl.appointButton.onClick.AddListener(delegate
		{
			StartCoroutine(IAppointButton());
		});
		owner.imperialRankCtrl.removeButton.onClick.AddListener(delegate
		{
			StartCoroutine(IRemoveButton());
		});
	}

	private IEnumerator ICancelButton()
	{
		if (inList)
		{
			inList = false;
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			// The short wait lets the cancel sound and button effect play before the panel
			// switches back from the appoint list to the claim view.
			yield return new WaitForSeconds(0.2f);
			owner.imperialRankCtrl.appoint.SetActive(false);
			owner.imperialRankCtrl.claim.SetActive(true);
			inState = true;
		}
	}

	private IEnumerator IBackButton()
	{
		if (inState)
		{
			inState = false;
			// Listeners are removed before the delay, so no click can reach this state while it is
			// being left.
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.imperialRankCtrl.gameObject.SetActive(false);
			owner.ChangeState<StrategyMainState>();
		}
	}

	private IEnumerator ISelectRankButton(int order)
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			owner.imperialRankCtrl.SelectRank(order);
			yield return new WaitForSeconds(0.2f);
			// Claim and appoint are bound again after a rank change; their coroutines read
			// selectOrder when they run, so they act on the newly selected rank.
			owner.imperialRankCtrl.claimButton.onClick.RemoveAllListeners();
			owner.imperialRankCtrl.appointButton.onClick.RemoveAllListeners();
			owner.imperialRankCtrl.claimButton.onClick.AddListener(delegate
			{
				StartCoroutine(IClaimButton());
			});
			owner.imperialRankCtrl.appointButton.onClick.AddListener(delegate
			{
				StartCoroutine(IAppointButton());
			});
			inState = true;
		}
	}

	private IEnumerator IClaimButton()
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			// A value of 0 in imperialRanks marks an empty slot; nonzero values are commander ids.
			int selectOrder = owner.imperialRankCtrl.selectOrder;
			Rank rank = Informations.Instance.GetRank(selectOrder);
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			if (player.influence >= rank.claimCost)
			{
				// The leader leaves any rank already held (the first match found), so one leader
				// holds at most one slot.
				for (int i = 0; i < Informations.rankNum; i++)
				{
					if (Informations.Instance.imperialRanks[i] == player.leader)
					{
						Informations.Instance.imperialRanks[i] = 0;
						break;
					}
				}
				Informations.Instance.imperialRanks[selectOrder] = player.leader;
				player.influence -= rank.claimCost;
				// Slot 0 runs the emperor proclamation instead of the counsellor's line. Other
				// slots set the leader title: slots 2, 3 and 4 by position, then by rankType 1 or
				// 0. If none match, the title is kept.
				if (selectOrder == 0)
				{
					yield return StartCoroutine(owner.IProclaimEmperor(Controller.playFaction));
				}
				else
				{
					if (selectOrder == 2)
					{
						player.leaderTitle = 741;
					}
					else if (selectOrder == 3)
					{
						player.leaderTitle = 740;
					}
					else if (selectOrder == 4)
					{
						player.leaderTitle = 739;
					}
					else if (rank.rankType == 1)
					{
						player.leaderTitle = 746;
					}
					else if (rank.rankType == 0)
					{
						player.leaderTitle = 744;
					}
					string text = LanguageCollect.Instance.GetMenuName(490, LanguageCollect.Instance.GetMenuName(rank.name));
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), text, false));
				}
				string text2 = LanguageCollect.Instance.GetMenuName(3937, rank.claimCost.ToString());
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(text2, true));
				owner.imperialRankCtrl.Show();
			}
			// If influence is too low nothing changes, and the lock is simply released.
			inState = true;
		}
	}

	private IEnumerator IRemoveButton()
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			// The holder's id is read before the slot is cleared, so it can still be used to find
			// the holder's faction.
			int commander = Informations.Instance.imperialRanks[owner.imperialRankCtrl.selectOrder];
			int faction = 0;
			Rank rank = Informations.Instance.GetRank(owner.imperialRankCtrl.selectOrder);
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			if (player.influence >= rank.dismissCost)
			{
				Informations.Instance.imperialRanks[owner.imperialRankCtrl.selectOrder] = 0;
				// Factions from id 1 upward are searched for a fleet commanded by the holder. The
				// break leaves only the inner loop, so a later match overwrites an earlier one. If
				// no fleet is found, faction stays 0.
				for (int i = 1; i < Informations.factionNum; i++)
				{
					Faction faction2 = Informations.Instance.GetFaction(i);
					if (faction2.fleets.Count <= 0)
					{
						continue;
					}
					for (int j = 0; j < faction2.fleets.Count; j++)
					{
						if (commander == faction2.fleets[j].commander)
						{
							faction = faction2.id;
							break;
						}
					}
				}
				player.influence -= rank.dismissCost;
				Commander commander2 = Informations.Instance.GetCommander(commander);
				string coName = LanguageCollect.Instance.GetMenuName(commander2.name);
				string rankName = LanguageCollect.Instance.GetMenuName(rank.name);
				string factionName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(faction).name);
				// A holder from the player's own faction loses at most one of the counsellor,
				// marshal or treasurer posts, checked in that order.
				if (faction == Controller.playFaction)
				{
					if (player.counsellor == commander)
					{
						player.counsellor = 0;
					}
					else if (player.marshal == commander)
					{
						player.marshal = 0;
					}
					else if (player.treasurer == commander)
					{
						player.treasurer = 0;
					}
					// The loop runs backwards because a fleet is removed from the list inside it.
					// The holder becomes a rogue, and their first fleet found is destroyed and
					// dropped.
					for (int k = player.fleets.Count - 1; k >= 0; k--)
					{
						if (player.fleets[k].commander == commander)
						{
							Informations.Instance.rogueList.Add(new Rogue(commander, 1));
							yield return StartCoroutine(owner.IFleetDestory(player.fleets[k], new List<int>(), false));
							player.fleets.Remove(player.fleets[k]);
							break;
						}
					}
					string str = LanguageCollect.Instance.GetMenuName(497);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(commander, str, false));
					string text = LanguageCollect.Instance.GetMenuName(499, coName, rankName);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), text, false));
				}
				else
				{
					string text2 = LanguageCollect.Instance.GetMenuName(498);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(commander, text2, false));
					// The relation penalty of -30 and the counsellor's comment apply only when the
					// holder's faction has factionStatus 1.
					if (Informations.Instance.GetFaction(faction).factionStatus == 1)
					{
						player.ModifyRelation(faction, -30);
						string text3 = LanguageCollect.Instance.GetMenuName(500, coName, rankName, factionName);
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), text3, false));
					}
				}
				string text4 = LanguageCollect.Instance.GetMenuName(3937, rank.dismissCost.ToString());
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(text4, true));
				owner.imperialRankCtrl.Show();
			}
			inState = true;
		}
	}

	private IEnumerator IAppointButton()
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			owner.imperialRankCtrl.AppointShow();
			// Each commander button starts ISelectCommander with its own copied index. The next
			// button defaults to index 0, to match SelectCommander(0).
			int num = owner.imperialRankCtrl.commanderButtons.Count;
			if (num > 0)
			{
				for (int i = 0; i < num; i++)
				{
					int o = i;
					owner.imperialRankCtrl.commanderButtons[i].onClick.AddListener(delegate
					{
						StartCoroutine(ISelectCommander(o));
					});
				}
				owner.imperialRankCtrl.appointNextButton.GetComponent<CommonButton>().Enable(true);
				owner.imperialRankCtrl.appointNextButton.onClick.RemoveAllListeners();
				owner.imperialRankCtrl.SelectCommander(0);
				owner.imperialRankCtrl.appointNextButton.onClick.AddListener(delegate
				{
					StartCoroutine(IAppointNextButton(0));
				});
			}
			else
			{
				// With an empty list the next button is disabled, but inList is still set, so
				// right-click or cancel can close the list.
				owner.imperialRankCtrl.appointNextButton.GetComponent<CommonButton>().Enable(false);
			}
			inList = true;
			inState = true;
		}
	}

	private IEnumerator ISelectCommander(int order)
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.imperialRankCtrl.SelectCommander(order);
			owner.imperialRankCtrl.appointNextButton.onClick.RemoveAllListeners();
			int o = order;
			owner.imperialRankCtrl.appointNextButton.onClick.AddListener(delegate
			{
				StartCoroutine(IAppointNextButton(o));
			});
			int id = owner.imperialRankCtrl.commanderButtons[order].GetComponent<CommanderLineButton>().id;
			// The next button is disabled, with a help tip, when the chosen commander already
			// holds slot 1. Any other choice enables it again and clears the tip.
			if (Informations.Instance.imperialRanks[1] == id)
			{
				owner.imperialRankCtrl.appointNextButton.GetComponent<CommonButton>().Enable(false);
				owner.imperialRankCtrl.appointNextButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5438));
			}
			else
			{
				owner.imperialRankCtrl.appointNextButton.GetComponent<CommonButton>().Enable(true);
				owner.imperialRankCtrl.appointNextButton.GetComponent<HoverTipController>().SetData(TipType.None);
			}
			inState = true;
		}
	}

	private IEnumerator IAppointNextButton(int order)
	{
		// This step checks inList rather than inState, and clears both before the cost check, so
		// it runs at most once for each time the list is opened.
		if (inList)
		{
			inList = false;
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			int commander = owner.imperialRankCtrl.commanderButtons[order].GetComponent<CommanderLineButton>().id;
			int selectOrder = owner.imperialRankCtrl.selectOrder;
			Rank rank = Informations.Instance.GetRank(selectOrder);
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			if (player.influence >= rank.appointCost)
			{
				string rankName = LanguageCollect.Instance.GetMenuName(rank.name);
				Commander commander2 = Informations.Instance.GetCommander(commander);
				string coName = LanguageCollect.Instance.GetMenuName(commander2.name);
				// The commander leaves any slot already held (the first match) before being placed
				// in the selected one. Example: moving a holder from slot 3 to slot 5 leaves slot
				// 3 at 0.
				for (int i = 0; i < Informations.rankNum; i++)
				{
					if (Informations.Instance.imperialRanks[i] == commander)
					{
						Informations.Instance.imperialRanks[i] = 0;
						break;
					}
				}
				Informations.Instance.imperialRanks[selectOrder] = commander;
				player.influence -= rank.appointCost;
				// The list is redrawn right after the change so the panel shows the new holder
				// before the dialogue plays.
				owner.imperialRankCtrl.AppointShow();
				yield return new WaitForSeconds(0.2f);
				string str = LanguageCollect.Instance.GetMenuName(494, rankName);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(commander, str, false));
				string text = LanguageCollect.Instance.GetMenuName(495, coName, rankName, rank.appointCost.ToString());
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(text, true));
				owner.imperialRankCtrl.Show();
			}
			inState = true;
		}
	}
}
