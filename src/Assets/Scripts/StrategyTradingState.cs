/*
 * Runs the trading screen of the strategy map as a state. Enter shows and initialises the trading
 * panel and turns off camera control, AddListeners ties six panel buttons to coroutines, and Exit
 * hides the panel. Two flags gate input: onMainState for the main buttons and onProposal for the
 * proposal list. Each coroutine clears its flag at once, so repeat clicks during a dialogue are
 * ignored, and sets the right flag again when it ends. The answer field links the shared dialogue
 * buttons, Update's right-click handling and the coroutines waiting for a yes-or-no reply.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

public class StrategyTradingState : StrategyState
{
    /// <summary>
    /// False during any dialogue and while the proposal list is open.
    /// </summary>
    bool onMainState;
    /// <summary>
    /// True only while the proposal list waits for accept or exit.
    /// </summary>
    bool onProposal;
    /// <summary>
    /// -1 while a two-button prompt waits, 1 for OK, 0 for cancel. Update reads -1 as a pending
    /// reply.
    /// </summary>
    int answer;
    public override void Enter()
    {
        base.Enter();
        owner.tradingCtrl.gameObject.SetActive(true);
        owner.tradingCtrl.InitShow();
        owner.isCamControll = false;
        onMainState = true;
        onProposal = false;
    }
    /// <summary>
    /// Clicks always start a coroutine; the flag checks inside decide whether anything happens.
    /// </summary>
    protected override void AddListeners()
    {

        owner.tradingCtrl.buyButton.onClick.AddListener(()=>StartCoroutine(IBuyButton()));
        owner.tradingCtrl.sellButton.onClick.AddListener(()=>StartCoroutine(ISellButton()));
        owner.tradingCtrl.proposalButton.onClick.AddListener(()=>StartCoroutine(IProposalButton()));
        owner.tradingCtrl.withdrawButton.onClick.AddListener(()=>StartCoroutine(IWithdrawButton()));
        owner.tradingCtrl.backButton.onClick.AddListener(()=>StartCoroutine(IBackButton()));
        owner.tradingCtrl.exitButton.onClick.AddListener(()=>StartCoroutine(IExitButton()));
    }
    protected override void RemoveListeners() 
    {
        owner.tradingCtrl.buyButton.onClick.RemoveAllListeners();
        owner.tradingCtrl.sellButton.onClick.RemoveAllListeners();
        owner.tradingCtrl.proposalButton.onClick.RemoveAllListeners();
        owner.tradingCtrl.withdrawButton.onClick.RemoveAllListeners();
        owner.tradingCtrl.backButton.onClick.RemoveAllListeners();
        owner.tradingCtrl.exitButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Every prompt shares the dialogue's OK and cancel buttons. After each reply their listeners
    /// and hover tips are cleared, or the next prompt would also fire the old answer setters and
    /// keep a stale tip.
    /// </summary>
    void RemoveTalkListener()
    {
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.None);
        owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.None);
    }

    /// <summary>
    /// Hides the tip backdrop and the panel before base.Exit runs.
    /// </summary>
    public override void Exit()
    {
        owner.tipBack.SetActive(false);
        owner.tradingCtrl.gameObject.SetActive(false);
        base.Exit();
    }

	/// <summary>
	/// The right mouse button acts as back, checked in order: a pending reply is cancelled, then an
	/// open proposal list is closed, then the main menu is left. During a one-line talk none of
	/// these hold and the press is ignored.
	/// </summary>
	private void Update ()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {    
            if (answer == -1)
            {
                // Shows the cancel click and sets answer to 0 directly, which ends the waiting
                // loop as a cancel.
                owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
                answer = 0;
            }else if (onProposal)
            {
                owner.tradingCtrl.exitButton.GetComponent<CommonButton>().Click();
                StartCoroutine(IExitButton());
            }else if (onMainState)
            { 
                owner.tradingCtrl.backButton.GetComponent<CommonButton>().Click();
                StartCoroutine(IBackButton());
                return;
            }
        }
	}
    /// <summary>
    /// Confirms buying supplies with the treasurer. Message 5451 gets the leader title, amount and
    /// result in that order. OK is enabled only when gold covers the amount; for example, gold 80
    /// against an amount of 100 disables it and adds help tip 3881.
    /// </summary>
    IEnumerator IBuyButton()
    {
        if (onMainState)
        {
            onMainState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string leader = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            int amount = player.GetTradingAmount();
            int result = player.GetBuyResult();
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(5451,leader,amount.ToString(),result.ToString()),10,12));

            owner.dialogueCtrl.okButton.onClick.AddListener(()=> { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });

            owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(player.gold >= amount);
            if (player.gold < amount)
            {
                owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3881));
            }
            // Set after the listeners are attached. The loop then checks once per frame until a
            // button click or a right-click changes the value.
            answer = -1;
            while(answer == -1)
            { yield return 0;}
            RemoveTalkListener();
            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(5453),true));
                // Supplies change only after the confirmation line. The left panel and resource
                // bar are redrawn afterwards so they show the new totals.
                player.BuySupplies();
                owner.tradingCtrl.ShowleftUI();
                owner.mainCtrl.ShowResource();
                onMainState = true;
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                // Cancel only closes the talk window; the faction is left unchanged.
                owner.dialogueCtrl.talkUI.SetActive(false);
                onMainState = true;
            }
           
        }
    }
    /// <summary>
    /// Mirrors the buy flow. Message 5452 takes result before amount, the reverse of buy, and OK
    /// needs supply of at least the amount, showing tip 5513 otherwise.
    /// </summary>
    IEnumerator ISellButton()
    {
        if (onMainState)
        {
            onMainState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string leader = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            int amount = player.GetTradingAmount();
            int result = player.GetSellResult();
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetTreasurer(),LanguageCollect.Instance.GetMenuName(5452,leader,result.ToString(),amount.ToString()),10,12));

            owner.dialogueCtrl.okButton.onClick.AddListener(()=> { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });

            owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(player.supply >= amount);
            if (player.supply < amount)
            {
                owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5513));
            }
            answer = -1;
            while(answer == -1)
            { yield return 0;}
            RemoveTalkListener();
            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(5454),true));
                player.SellSupplies();
                owner.tradingCtrl.ShowleftUI();
                owner.mainCtrl.ShowResource();
                onMainState = true;
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(false);
                onMainState = true;
            }
        }
    }
    IEnumerator IProposalButton()
    {
        if (onMainState)
        {
            onMainState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string leader = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            if (player.proposals.Count == 0)
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(5509,leader),true));
                onMainState = true;
            }
            else
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(5462,leader),true));
                yield return StartCoroutine(owner.tradingCtrl.ShowProposals());
                for (int i = 0; i < owner.tradingCtrl.proposals.Count; i++)
			    {
                    // The lambda gets its own copy each pass; capturing the single loop variable
                    // would make every button pass the final count.
                    int order = i;
				    owner.tradingCtrl.proposals[i].acceptButton.onClick.AddListener(()=> StartCoroutine(IAccept(order)));
			    }
                onProposal= true;
            } 
        }
    }
    /// <summary>
    /// On OK, the faction's currentProposal is replaced by a new Proposal, the investment panel is
    /// redrawn and exchange 0 is selected.
    /// </summary>
    IEnumerator IWithdrawButton()
    {
        if (onMainState)
        {
            onMainState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string talk = LanguageCollect.Instance.GetMenuName(5511,leaderTitle);
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetTreasurer(), talk,10,12));

            owner.dialogueCtrl.okButton.onClick.AddListener(() => { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });
            
            answer = -1;
            while(answer == -1)
            { yield return 0;}
            RemoveTalkListener();
            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(5512,leaderTitle),true));
                player.currentProposal = new Proposal();
                owner.tradingCtrl.ShowInvestMentUI();

                owner.tradingCtrl.SelectExchange(0);
                
                onMainState = true;
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(false);
                onMainState = true;
            }
        }
    }
    /// <summary>
    /// Listeners are removed before the 0.2 second delay, so clicks in that gap start nothing.
    /// </summary>
    IEnumerator IBackButton()
    {
        if (onMainState)
        {
            onMainState = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.ChangeState<StrategyMainState>();
        }
    }
    IEnumerator IExitButton()
    {
        if (onProposal)
        {
            onProposal = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.leader, LanguageCollect.Instance.GetMenuName(5479), true));
            owner.tradingCtrl.ShowMain();
            onMainState = true;
        }
    }
    /// <summary>
    /// Invests in the proposal at the index captured when the list was built. The message reads
    /// currentProposal after Invest. Type and goods texts are offsets into the menu table: typeId 1
    /// gives entry 5464, and goods 2 gives 5468.
    /// </summary>
    IEnumerator IAccept(int order)
    {
        if (onProposal)
        {
            onProposal = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            player.Invest(order);
            Planet planet = Informations.Instance.GetPlanet(player.currentProposal.location);
            string type = LanguageCollect.Instance.GetMenuName(player.currentProposal.typeId + 5463);
            string goods = LanguageCollect.Instance.GetMenuName(player.currentProposal.goods + 5466);
            string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string talk = LanguageCollect.Instance.GetMenuName(5478,LanguageCollect.Instance.GetMenuName(planet.name),type,goods,leaderTitle);
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.currentProposal.commanderId, talk, true));
            owner.mainCtrl.ShowResource();
            owner.tradingCtrl.ShowMain();
            // Points the exchange view at the proposal's location before the main menu is live
            // again.
            owner.tradingCtrl.SelectExchange(player.currentProposal.location);
            onMainState = true;
        }
    }
}
