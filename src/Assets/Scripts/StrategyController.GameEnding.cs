/*
 * Decides whether the campaign has ended for the player's faction and, if it has, plays an ending
 * sequence and marks the game as over. ICheckGameEnding first scans the factions and planets and
 * sets four flags, then turns them into a victory code from 1 to 4, or into a defeat. For a
 * victory it plays an announcement for that code and then one epilogue. The epilogue is chosen by
 * the victory code, then the leader, then the faction id, and within some of those by side, color
 * style or history flags. Every step is a nested coroutine on dialogueCtrl or eventShow and waits
 * for the one before it. Each epilogue branch sets a history flag and records an event collection
 * entry with the same index, and every ending sets gameOver and gives fadeOut the "StartGame"
 * level name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyController : StateMachine
{

	/// <summary>
	/// Run this with StartCoroutine: the scene steps advance over several frames and are never
	/// called directly. The method reads the shared Controller and Informations state and changes
	/// nothing until it finds a victory or a defeat. If the player has neither won nor lost, it
	/// finishes right after the scans and leaves gameOver unchanged, so the caller can simply go on
	/// with the turn.
	/// </summary>
	public IEnumerator ICheckGameEnding()
	{
		// The player's faction is read once from Controller.playFaction. Its factionStatus seeds
		// the flags below and decides which outcomes are possible at all.
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		// The victory code stays 0 when nothing is won. 1 means no other faction has status 1. 2
		// means only friends remain and the player holds at least 50 planets. 3 is the suzerain
		// variant of that test. 4 means every planet is wasteland.
		int win = 0;
		bool playerDefeated = false;
		// These flags can only be cleared below, never set, so their starting values decide what
		// can happen. onlyFriendsRemain and onlyPlayerRemains start true only when the player's
		// status is 1, and allWasteland starts true only when it is 2. A status-1 player can
		// therefore reach codes 1 to 3 but never 4, a status-2 player can reach only 4, and any
		// other status can win nothing.
		bool onlyFriendsRemain = player.factionStatus == 1;
		bool onlyPlayerRemains = player.factionStatus == 1;
		bool allWasteland = player.factionStatus == 2;
		// Faction indices run from 1 to factionNum - 1, so index 0 is never checked. Only other
		// factions with status 1 count. Example: if faction 3 has status 1 and is a friend,
		// onlyPlayerRemains becomes false but onlyFriendsRemain stays true. If faction 5 also has
		// status 1 and CheckFriend fails for it, onlyFriendsRemain becomes false as well.
		for (int i = 1; i < Informations.factionNum; i++)
		{
			Faction faction = Informations.Instance.GetFaction(i);
			if (faction.id != Controller.playFaction && faction.factionStatus == 1)
			{
				onlyPlayerRemains = false;
				if (!faction.CheckFriend(Controller.playFaction))
				{
					onlyFriendsRemain = false;
				}
			}
		}
		// Planet indices run from 1 to planetNum inclusive. One planet that is not wasteland is
		// enough to clear allWasteland for good.
		for (int j = 1; j <= Informations.planetNum; j++)
		{
			if (!Informations.Instance.GetPlanet(j).isWasteland)
			{
				allWasteland = false;
			}
		}
		// The tests are checked in order: sole survivor first, then the friends-only tests, then
		// wasteland. When onlyFriendsRemain is true but neither planet test passes, win stays 0
		// and this is not an ending.
		if (onlyPlayerRemains)
		{
			win = 1;
		}
		else if (onlyFriendsRemain)
		{
			// The suzerain test comes before the player's own count. Example: the player has
			// suzerain 7, faction 7 holds 60 planets and the player holds 10, so win = 3. With no
			// suzerain (0) and 55 planets, win = 2. With no suzerain and 40 planets, win = 0.
			if (player.suzerain > 0 && (Informations.Instance.GetFaction(player.suzerain).planets.Count >= 50 || player.planets.Count >= 50))
			{
				win = 3;
			}
			else if (player.planets.Count >= 50)
			{
				win = 2;
			}
		}
		else if (allWasteland)
		{
			win = 4;
		}
		// Status -1 counts as defeat. The flag is only read when win is 0, and it cannot conflict
		// with a victory, because every victory needs status 1 or 2.
		if (player.factionStatus == -1)
		{
			playerDefeated = true;
		}
		// The officer ids and the localized title and names are read once, before the branches,
		// because several scenes share them. Faction case 2 below replaces counsellor, marshal and
		// treasurer with its own lookups.
		int leader = player.leader;
		int counsellor = player.GetCounsellor();
		int marshal = player.GetMarshal();
		int treasurer = player.GetTreasurer();
		string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
		// leaderName is the localized name of the leader's commander record, not a faction name.
		string leaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(leader).name);
		string playerName = LanguageCollect.Instance.GetMenuName(player.name);
		if (win > 0)
		{
			// Status 1 can only lead to codes 1 to 3, so "Music/Win" plays for those. The else
			// branch is only reached by a status-2 player with code 4, and that gets "Music/Boss".
			if (player.factionStatus == 1)
			{
				SoundController.Instance.PlayBackgroundMusic("Music/Win");
			}
			else
			{
				SoundController.Instance.PlayBackgroundMusic("Music/Boss");
			}
			// At most one commander collection entry is granted per ending. The entry is the first
			// index k that Controller.commanderCollections does not yet mark, whose commander
			// equals the player's leader and whose need is 1. The break stops at that entry, so a
			// second matching entry is left for a later ending.
			for (int k = 0; k < Informations.commanderCollectionCount; k++)
			{
				CollectionCommander collectionCommander = Informations.Instance.GetCollectionCommander(k);
				if (!Controller.commanderCollections[k] && leader == collectionCommander.commander && collectionCommander.need == 1)
				{
					RecordController.GainCommanderCollection(k);
					break;
				}
			}
			// The announcement for the victory code always plays before any epilogue. Each yield
			// return StartCoroutine waits for the nested talk or event to finish, so the text
			// comes up strictly in order. Codes 1 to 3 have the counsellor speak first. Code 4
			// uses only EventShort and names no speaker.
			switch (win)
			{
			case 1:
				yield return StartCoroutine(dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5423, leaderTitle), false));
				// ShowTime(Controller.month) formats the current month as the date for the event
				// text, and it is the first format argument. Cases 2, 3 and 4 pass it the same
				// way.
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5424, LanguageCollect.Instance.ShowTime(Controller.month), playerName), false));
				break;
			case 2:
				// The planet count goes into message 5421 as a string. It is the same count that
				// passed the 50-planet test above.
				yield return StartCoroutine(dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5421, leaderTitle, player.planets.Count.ToString()), false));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5422, LanguageCollect.Instance.ShowTime(Controller.month), playerName), false));
				break;
			case 3:
			{
				// Braces give this case its own scope for suzerainFaction and suzerainFactionName.
				// The suzerain is read again inside the win == 3 epilogue below.
				Faction suzerainFaction = Informations.Instance.GetFaction(player.suzerain);
				string suzerainFactionName = LanguageCollect.Instance.GetMenuName(suzerainFaction.name);
				yield return StartCoroutine(dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5426, leaderTitle, suzerainFactionName), false));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5427, LanguageCollect.Instance.ShowTime(Controller.month), suzerainFactionName), false));
				break;
			}
			case 4:
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5428), false));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5429, LanguageCollect.Instance.ShowTime(Controller.month)), false));
				break;
			}
			// The epilogue is chosen in a fixed order: code 3, then code 4, then, for codes 1 and
			// 2 only, a leader id of 2, then faction ids 38 to 40, then the faction id switch.
			// Because the leader check comes first, leader 2 overrides every faction-specific
			// scene, including those for factions 38 to 40.
			if (win == 3)
			{
				Faction suzerain = Informations.Instance.GetFaction(player.suzerain);
				string suzerainName = LanguageCollect.Instance.GetMenuName(suzerain.name);
				string suzerainTitle = LanguageCollect.Instance.GetMenuName(suzerain.leaderTitle);
				string suzerainLeaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(suzerain.leader).name);
				this.eventShow.gameObject.SetActive(true);
				// The portrait panel shows the suzerain's faction and officers. The player's
				// leader is passed as the last argument, where the other branches pass 0 (or 9 in
				// faction case 2).
				yield return StartCoroutine(this.eventShow.Show(player.suzerain, suzerain.leader, suzerain.GetCounsellor(), suzerain.GetMarshal(), suzerain.GetTreasurer(), leader));
				// A 0.1 second pause follows the panel and also comes before each teardown. Every
				// epilogue that uses the panel keeps the same pattern: activate, Show, pause,
				// talk, pause, hide.
				yield return new WaitForSeconds(0.1f);
				// The suzerain leader and the player's leader speak in turn. Message 5043 is
				// filled with the player leader's name and the suzerain faction's name, and 5044
				// with the suzerain leader's title.
				yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(suzerain.leader, LanguageCollect.Instance.GetMenuName(5043, leaderName, suzerainName), false));
				yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5044, suzerainTitle), false));
				yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(suzerain.leader, LanguageCollect.Instance.GetMenuName(5045), false));
				yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5046), false));
				// Message 5047 takes three names in this order: player faction, player leader,
				// suzerain leader.
				yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5047, playerName, leaderName, suzerainLeaderName), false));
				yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5048), false));
				yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5049), false));
				yield return new WaitForSeconds(0.1f);
				// Teardown hides both the portrait panel and dialogueCtrl.talkUI. Both must be
				// hidden before the fade so neither is left showing when the level changes.
				this.eventShow.gameObject.SetActive(false);
				this.dialogueCtrl.talkUI.SetActive(false);
				// The history flag and the event collection entry use the same index, here 15.
				// Every epilogue below keeps that pairing.
				Controller.historyEvents[15] = true;
				RecordController.GainEventCollection(15);
			}
			else if (win == 4)
			{
				// With HistoryEvents.StartBlackDragon set, dialogue script 314 plays and index 46
				// is recorded. Otherwise script 323 plays and index 48 is recorded. This branch
				// does not toggle eventShow or talkUI itself.
				if (Controller.historyEvents[HistoryEvents.StartBlackDragon])
				{
					yield return StartCoroutine(this.dialogueCtrl.Dialogue(314));
					Controller.historyEvents[46] = true;
					RecordController.GainEventCollection(46);
				}
				else
				{
					yield return StartCoroutine(this.dialogueCtrl.Dialogue(323));
					Controller.historyEvents[48] = true;
					RecordController.GainEventCollection(48);
				}
			}
			else if (leader == 2)
			{
				// Reached only for codes 1 or 2 when the player's leader id is 2, whatever the
				// faction. It records index 0.
				this.eventShow.gameObject.SetActive(true);
				// Panel activation goes through this.eventShow, but Show is called on
				// dialogueCtrl.eventShow. Teardown again hides this.eventShow.
				yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
				yield return new WaitForSeconds(0.1f);
				yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4909), false));
				yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4910), false));
				yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4911), false));
				yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4912), false));
				yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4913), false));
				yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4914), false));
				yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4915), false));
				yield return new WaitForSeconds(0.1f);
				this.eventShow.gameObject.SetActive(false);
				this.dialogueCtrl.talkUI.SetActive(false);
				Controller.historyEvents[0] = true;
				RecordController.GainEventCollection(0);
			}
			else if (Controller.playFaction >= 38 && Controller.playFaction <= 40)
			{
				// Covers faction ids 38 to 40 inclusive. The variable named suzerainLeaderName
				// holds the localized name of the planet at player.customPlanet. It fills messages
				// 6257, 6272, 6289 and 6306.
				string suzerainLeaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(player.customPlanet).name);
				this.eventShow.gameObject.SetActive(true);
				yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
				yield return new WaitForSeconds(0.1f);
				// factionSide values 1 to 7 each have their own lines. Any other value skips the
				// talk but still shows and hides the panel and records index 47.
				switch (player.factionSide)
				{
				case 1:
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(6251, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6252), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(6253, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6254), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6255), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6256), false));
					// Message 6257 takes the leader's name and then the custom planet's name.
					// Sides 3, 5 and 7 use the planet name too, in their own argument order.
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6257, leaderName, suzerainLeaderName), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6258), false));
					break;
				case 2:
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(6259, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6260), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(6261, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6262), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6263), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6264, leaderName), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6265), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6266), false));
					break;
				case 3:
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(6267, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6268), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(6269), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6270), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6271), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6272, leaderName, suzerainLeaderName), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6273), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6274), false));
					break;
				case 4:
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(6275, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6276), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(6277, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6278), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6279), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6280), false));
					// This side fills 6281 with the faction name and the leader's name, then 6282
					// with the leader's name alone.
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6281, playerName, leaderName), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6282, leaderName), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6283), false));
					break;
				case 5:
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(6284, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6285), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(6286), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6287), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6288), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6289, suzerainLeaderName, leaderName), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6290), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6291), false));
					break;
				case 6:
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(6292, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6293), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(6294, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6295), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6296), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6297, leaderName), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6298, leaderName), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6299), false));
					break;
				case 7:
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(6300, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6301), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(6302), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6303), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(6304), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6305), false));
					// Message 6306 takes three arguments: custom planet name, leader name and
					// faction name.
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6306, suzerainLeaderName, leaderName, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6307), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(6308), false));
					break;
				}
				yield return new WaitForSeconds(0.1f);
				this.eventShow.gameObject.SetActive(false);
				this.dialogueCtrl.talkUI.SetActive(false);
				// Index 47 is recorded for every side, so the history flag does not say which
				// side's scene was played.
				Controller.historyEvents[47] = true;
				RecordController.GainEventCollection(47);
			}
			else
			{
				// The fallback picks a scene by the player's faction id for codes 1 and 2. Ids 1
				// to 11, 13 and 14 have cases. Any other id, 12 for example, plays only the
				// announcement above, records no event, and still ends the game.
				switch (Controller.playFaction)
				{
				case 1:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					// A colorStyle of 1 plays the 4916–4923 scene and records index 1. Any other
					// value plays the 4924–4933 scene and records index 2.
					if (player.colorStyle == 1)
					{
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4916), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4917), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4918), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4919), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4920), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4921), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4922), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4923), false));
						yield return new WaitForSeconds(0.1f);
						this.eventShow.gameObject.SetActive(false);
						this.dialogueCtrl.talkUI.SetActive(false);
						Controller.historyEvents[1] = true;
						RecordController.GainEventCollection(1);
					}
					else
					{
						// Unlike the colorStyle 1 scene, this one puts the leader's title and the
						// faction name into the marshal's opening line.
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4924, leaderTitle, playerName), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4925), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4926), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4927, leaderTitle), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4928), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4929), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4930), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4931), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4932), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4933), false));
						yield return new WaitForSeconds(0.1f);
						this.eventShow.gameObject.SetActive(false);
						this.dialogueCtrl.talkUI.SetActive(false);
						Controller.historyEvents[2] = true;
						RecordController.GainEventCollection(2);
					}
					break;
				case 2:
					// The officer getters are called again with the argument 9, and the results
					// replace the values read earlier. The same 9 is passed as Show's last
					// argument and is used directly as a speaker id in two of the lines below.
					counsellor = player.GetCounsellor(9);
					marshal = player.GetMarshal(9);
					treasurer = player.GetTreasurer(9);
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 9));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4934, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4935), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4936, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4937), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4938), false));
					// A speaker id of 9 is passed directly instead of one of the officer ids, and
					// 9 speaks again at 308 between the leader's lines.
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(9, LanguageCollect.Instance.GetMenuName(4939), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4940), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(9, LanguageCollect.Instance.GetMenuName(4941), false));
					// The treasurer speaks only in this faction's scene. It is the value read
					// again with 9 above, not the one read at the start.
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(treasurer, LanguageCollect.Instance.GetMenuName(4942), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4943), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4944), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4945), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4946), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					// Records index 3. The faction cases from here on map ids 1 to 11 onto history
					// indices 1 to 12, with faction 1 taking both 1 and 2.
					Controller.historyEvents[3] = true;
					RecordController.GainEventCollection(3);
					break;
				case 3:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4947, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4948), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4949, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4950), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4951), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4952), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4953), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4954), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4955), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[4] = true;
					RecordController.GainEventCollection(4);
					break;
				case 4:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4956, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4957), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4958, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4959), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4960), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4961), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4962), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4963), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4964), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[5] = true;
					RecordController.GainEventCollection(5);
					break;
				case 5:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4965, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4966), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4967, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4968), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4969), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4970), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4971), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4972), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[6] = true;
					RecordController.GainEventCollection(6);
					break;
				case 6:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4973, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4974), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4975), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4976), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4977), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4978), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4979), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4980), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[7] = true;
					RecordController.GainEventCollection(7);
					break;
				case 7:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4981, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4982), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4983, leaderTitle), false));
					// Message 4984 is formatted with leaderTitle passed twice, so both of its
					// placeholders get the same title.
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4984, leaderTitle, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4985), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4986), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4987), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4988), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4989), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[8] = true;
					RecordController.GainEventCollection(8);
					break;
				case 8:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4990, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4991), false));
					// Message 4992 is filled with the faction name rather than the leader's title
					// used in most counsellor lines.
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(4992, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4993), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(4994), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4995), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4996), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4997), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4998), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[9] = true;
					RecordController.GainEventCollection(9);
					break;
				case 9:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(4999, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5000), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5001), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5002), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5003), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5004), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5005), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5006), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5007), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[10] = true;
					RecordController.GainEventCollection(10);
					break;
				case 10:
					// History flag 44 picks between two scenes. When set, the 5884–5891 lines play
					// and index 45 is recorded. Otherwise the 5008–5015 lines play and index 11 is
					// recorded.
					if (Controller.historyEvents[44])
					{
						this.eventShow.gameObject.SetActive(true);
						yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
						yield return new WaitForSeconds(0.1f);
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5884), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5885), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5886), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5887), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5888), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5889), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5890), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5891), false));
						yield return new WaitForSeconds(0.1f);
						this.eventShow.gameObject.SetActive(false);
						this.dialogueCtrl.talkUI.SetActive(false);
						Controller.historyEvents[45] = true;
						RecordController.GainEventCollection(45);
					}
					else
					{
						this.eventShow.gameObject.SetActive(true);
						yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
						yield return new WaitForSeconds(0.1f);
						// The opening lines in both of faction 10's scenes take no format
						// arguments, unlike most faction cases, which pass the leader's title and
						// faction name.
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5008), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5009), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5010), false));
						yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5011), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5012), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5013), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5014), false));
						yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5015), false));
						yield return new WaitForSeconds(0.1f);
						this.eventShow.gameObject.SetActive(false);
						this.dialogueCtrl.talkUI.SetActive(false);
						Controller.historyEvents[11] = true;
						RecordController.GainEventCollection(11);
					}
					break;
				case 11:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5016, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5017), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5018), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5019), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5020), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5021), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5022), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5023), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5024), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[12] = true;
					RecordController.GainEventCollection(12);
					break;
				// Case 13 records index 13 and case 14 records index 14. Those indices follow the
				// faction id here, while ids 2 to 11 record their id plus one.
				case 13:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5025, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5026), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5027, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5028), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5029), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5030), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5031), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5032), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5033), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[13] = true;
					RecordController.GainEventCollection(13);
					break;
				case 14:
					this.eventShow.gameObject.SetActive(true);
					yield return StartCoroutine(this.dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
					yield return new WaitForSeconds(0.1f);
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(5034, leaderTitle, playerName), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5035), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(5036, leaderTitle), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5037), false));
					yield return StartCoroutine(this.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(5038), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5039), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5040), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5041), false));
					yield return StartCoroutine(this.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5042), false));
					yield return new WaitForSeconds(0.1f);
					this.eventShow.gameObject.SetActive(false);
					this.dialogueCtrl.talkUI.SetActive(false);
					Controller.historyEvents[14] = true;
					RecordController.GainEventCollection(14);
					break;
				}
			}
			// This is reached after any victory epilogue, or straight after the announcement when
			// no epilogue case matched. Every earlier step was awaited, so gameOver is only set
			// once all the text has been shown.
			this.gameOver = true;
			// fadeOut only receives the "StartGame" level name here. This method does not start
			// the transition itself.
			this.fadeOut.SetLevelName("StartGame");
		}
		else if (playerDefeated)
		{
			// Defeat is handled only when no victory was found. It plays "Music/Fail" and shows
			// message 522 in one event.
			SoundController.Instance.PlayBackgroundMusic("Music/Fail");
			string s = LanguageCollect.Instance.GetMenuName(522);
			// This is the only EventShort call that passes true as its second argument. Every
			// victory line passes false.
			yield return StartCoroutine(this.dialogueCtrl.EventShort(s, true));
			this.gameOver = true;
			this.fadeOut.SetLevelName("StartGame");
		}
		// A call with no victory and no defeat reaches this point without setting gameOver or
		// changing any history flag, music or collection.
		yield break;
	}
}
