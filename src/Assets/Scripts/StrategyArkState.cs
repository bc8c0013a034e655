/*
 * Runs the ark trading screen of the strategy map as one state of the owner's state machine. Enter
 * shows the ark panel and turns off camera control, and the four buttons start coroutines for
 * buying knowledge, a blueprint or a skill chip, or for going back. The instate flag gates every
 * button so only one action runs at a time. Each purchase clears it, refreshes both panels and
 * hands off to CheckHire, which sets it again unless the player accepts the hire offer.
 * CheckHire's yes/no prompt uses answer as a shared wait flag that Update can also settle with a
 * right-click.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Rewired;

public class StrategyArkState : StrategyState
{
    /// <summary>
    /// True while the panel accepts input; each action clears it first, so repeated clicks during
    /// the 0.2 second waits and the dialogues start nothing.
    /// </summary>
    private bool instate;
    /// <summary>
    /// Reply to the hire prompt: -1 while CheckHire waits on the two-button dialogue, 1 for yes, 0
    /// for no or when nothing is pending.
    /// </summary>
    private int answer;

    public override void Enter()
    {
        base.Enter();
        owner.arkCtrl.gameObject.SetActive(true);
        owner.isCamControll = false;
        owner.arkCtrl.InitShow();
        instate = true;
        answer = 0;
    }

    protected override void AddListeners()
    {
        owner.arkCtrl.knowledgeBuyButton.onClick.AddListener(() => { StartCoroutine(IKnowledgeButton()); });
        owner.arkCtrl.blueprintBuyButton.onClick.AddListener(() => { StartCoroutine(IBlueprintButton()); });
        owner.arkCtrl.skillchipBuyButton.onClick.AddListener(() => { StartCoroutine(ISkillchipButton()); });
        owner.arkCtrl.backButton.onClick.AddListener(() => { StartCoroutine(IBackButton()); });
    }
    protected override void RemoveListeners()
    {
        owner.arkCtrl.knowledgeBuyButton.onClick.RemoveAllListeners();
        owner.arkCtrl.blueprintBuyButton.onClick.RemoveAllListeners();
        owner.arkCtrl.skillchipBuyButton.onClick.RemoveAllListeners();
        owner.arkCtrl.backButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        owner.tipBack.SetActive(false);
        owner.arkCtrl.gameObject.SetActive(false);
        base.Exit();
    }

    void Update()
    {
        // A right-click first answers an open hire prompt with cancel; only when no prompt is
        // waiting and input is open does it act as the back button.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            if (answer == -1)
            {
                owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
                answer = 0;
            }
            else if (instate)
            {
                owner.arkCtrl.backButton.GetComponent<CommonButton>().Click();
                StartCoroutine(IBackButton());
            }
        }
    }

    private IEnumerator IKnowledgeButton()
    {
        // Nothing happens once the knowledge stock is flagged sold out.
        if (instate && !Controller.isArkKnowledgeSellOut)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Informations.Instance.GetFaction(Controller.playFaction).BuyArkKnowledge();
            owner.arkCtrl.ShowleftUI();
            owner.arkCtrl.ShowTradeUI();
            // Every purchase ends in CheckHire, which is also what restores instate.
            yield return StartCoroutine(CheckHire());
        }
    }

    private IEnumerator IBlueprintButton()
    {
        // Needs a blueprint on offer, meaning arkBlueprint above zero, and the stock not flagged
        // sold out.
        if (instate && Controller.arkBlueprint > 0 && !Controller.isArkBlueprintSellOut)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            player.BuyArkBlueprint();
            owner.arkCtrl.ShowleftUI();
            owner.arkCtrl.ShowTradeUI();
            // The unit type's name is localized first and then placed into menu text 5900 for the
            // counsellor's report.
            string _blueprint = LanguageCollect.Instance.GetMenuName(5900, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(Controller.arkBlueprint).name));
            yield return StartCoroutine(owner.dialogueCtrl.ReportBlueprint(player.GetCounsellor(), Controller.arkBlueprint, _blueprint));
            // Hides the talk panel the report leaves open before the hire check runs.
            owner.dialogueCtrl.talkUI.SetActive(false);
            yield return StartCoroutine(CheckHire());
        }
    }

    private IEnumerator ISkillchipButton()
    {
        if (instate && !Controller.isArkSkillchipSellOut)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Informations.Instance.GetFaction(Controller.playFaction).BuyArkSkillchip();
            owner.arkCtrl.ShowleftUI();
            owner.arkCtrl.ShowTradeUI();
            yield return StartCoroutine(CheckHire());
        }
    }

    private IEnumerator IBackButton()
    {
        if (instate)
        {
            instate = false;
            // Listeners go before the wait so clicks during the delay cannot start more
            // coroutines.
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.ChangeState<StrategyMainState>();
        }
    }

    private IEnumerator CheckHire()
    {
        // Clears instate for the whole check; each branch that stays in this state sets it again.
        instate = false;
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        // The offer needs an ark relationship of at least 100 and faction 15 at status 4; with
        // relationship 99 the check goes straight to the else branch and reopens input.
        if (player.arkRelationship >= 100 && Informations.Instance.GetFaction(15).factionStatus == 4)
        {
            int i = player.leader;
            int j = player.GetCounsellor();
            int k = player.GetMarshal();
            int l = player.GetTreasurer();
            string commanderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string playerName = LanguageCollect.Instance.GetMenuName(player.name);

            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(j, LanguageCollect.Instance.GetMenuName(5843, commanderTitle), 10, 12));
            // Handlers are added after TalkTwoButton returns; answer is then set to -1 and the
            // loop yields each frame until a button or Update's right-click changes it.
            owner.dialogueCtrl.okButton.onClick.AddListener(() => { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });
            answer = -1;
            while (answer == -1)
                yield return 0;
            // Both prompt buttons are cleared so a later prompt starts with no leftover handlers.
            owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
            owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
            if (answer == 1)
            {
                // Accepting leaves this screen, so the panel's buttons are unhooked at once.
                RemoveListeners();
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.okButton.gameObject.SetActive(false);
                owner.dialogueCtrl.cancelButton.gameObject.SetActive(false);
                owner.eventShow.gameObject.SetActive(true);
                yield return StartCoroutine(owner.dialogueCtrl.eventShow.Show(Controller.playFaction, i, j, k, l, 55));

                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlayBackgroundMusic("Music/Event");
                yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(i, LanguageCollect.Instance.GetMenuName(5844), false));
                yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5845, commanderTitle, playerName), false));
                yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(i, LanguageCollect.Instance.GetMenuName(5846), false));
                yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5847, commanderTitle), false));
                yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(i, LanguageCollect.Instance.GetMenuName(5848), false));
                yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(55, LanguageCollect.Instance.GetMenuName(5849, commanderTitle, playerName), false));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(5850), false));

                // Faction 15's first fleet is handed to the player and shown, and faction 15's
                // fleet list is emptied; zeroing the ark planet and leaving month and setting
                // status -1 then take faction 15 out of play.
                Faction ark = Informations.Instance.GetFaction(15);
                Fleet fleet = ark.fleets[0];
                fleet.faction = Controller.playFaction;
                player.AddSortFleet(fleet);
                fleet.controller.Show();
                ark.fleets.Clear();

                Controller.arkPlanet = 0;
                Controller.arkLeavingMonth = 0;
                ark.factionStatus = -1;

                // Grants at most one collection entry: the first uncollected one whose commander
                // is 55 and whose need is 0.
                for (int i2 = 0; i2 < Informations.commanderCollectionCount; i2++)
                {
                    CollectionCommander _data = Informations.Instance.GetCollectionCommander(i2);
                    if (!Controller.commanderCollections[i2] && _data.commander == 55 && _data.need == 0)
                    {
                        RecordController.GainCommanderCollection(i2);
                        break;
                    }
                }
                // Records history event 43 and unlocks its event collection entry.
                Controller.historyEvents[43] = true;
                RecordController.GainEventCollection(43);

                owner.eventShow.gameObject.SetActive(false);
                owner.dialogueCtrl.talkUI.SetActive(false);
                owner.ChangeState<StrategyMainState>();
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                owner.eventShow.gameObject.SetActive(false);
                owner.dialogueCtrl.talkUI.SetActive(false);
                // Declining reopens the ark panel for further purchases.
                instate = true;
            }
        }
        else
        {
            instate = true;
        }
    }
}
