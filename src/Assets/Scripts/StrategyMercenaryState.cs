/*
 * Runs the mercenary screen of the strategy map. Entering shows the mercenary panel and turns off
 * camera control; button clicks start coroutines, and a right click goes to the cancel, exit or
 * back action depending on which sub-screen is open. Two flags gate input: onMainState is true
 * while the main panel accepts commands and is cleared for the length of each action, and
 * onMission is true while the mission list is shown. Upgrades spend the player faction's mercenary
 * reputation, and accepting a mission moves payment from the issuing faction. Withdrawing waits on
 * a two-button dialogue through the answer field.
 */
using System.Collections;
using UnityEngine;

public class StrategyMercenaryState : StrategyState
{
    /// <summary>
    /// Cleared at the start of each main-panel coroutine before its first yield, so clicks made
    /// during the 0.2 s wait or a dialogue are ignored. Restored when the action ends.
    /// </summary>
    bool onMainState;
    /// <summary>
    /// True only while the mission list from ICheckButton is shown. It gates IAccept and
    /// IExitButton and makes a right click mean exit.
    /// </summary>
    bool onMission;
    /// <summary>
    /// Holds -1 while the withdraw dialogue waits, 1 after ok and 0 after cancel.
    /// </summary>
    int answer;

    public override void Enter()
    {
        base.Enter();

        owner.mercenaryCtrl.gameObject.SetActive(true);
        owner.mercenaryCtrl.InitShow();

        owner.isCamControll = false;

        onMainState = true;
        onMission = false;
    }

    protected override void AddListeners()
    {
        // Each handler starts a coroutine so the click sound plays and a short wait passes before
        // any game state changes.
        owner.mercenaryCtrl.powerUpButton.onClick.AddListener(() => StartCoroutine(IPowerUp()));
        owner.mercenaryCtrl.energyUpButton.onClick.AddListener(() => StartCoroutine(IEnergyUp()));
        owner.mercenaryCtrl.aglityUpButton.onClick.AddListener(() => StartCoroutine(IAglityUp()));

        owner.mercenaryCtrl.checkButton.onClick.AddListener(() => StartCoroutine(ICheckButton()));
        owner.mercenaryCtrl.withdrawButton.onClick.AddListener(() => StartCoroutine(IWithdrawButton()));
        owner.mercenaryCtrl.backButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
        owner.mercenaryCtrl.exitButton.onClick.AddListener(() => StartCoroutine(IExitButton()));
    }

    protected override void RemoveListeners()
    {
        owner.mercenaryCtrl.powerUpButton.onClick.RemoveAllListeners();
        owner.mercenaryCtrl.energyUpButton.onClick.RemoveAllListeners();
        owner.mercenaryCtrl.aglityUpButton.onClick.RemoveAllListeners();

        owner.mercenaryCtrl.checkButton.onClick.RemoveAllListeners();
        owner.mercenaryCtrl.withdrawButton.onClick.RemoveAllListeners();
        owner.mercenaryCtrl.backButton.onClick.RemoveAllListeners();
        owner.mercenaryCtrl.exitButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Clears the ok/cancel handlers that IWithdrawButton added. Without this, a later dialogue
    /// would still write to answer.
    /// </summary>
    void RemoveTalkListener()
    {
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();

        owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.None);
        owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.None);
    }

    public override void Exit()
    {
        owner.tipBack.SetActive(false);

        owner.mercenaryCtrl.gameObject.SetActive(false);

        base.Exit();
    }

    private void Update()
    {
        // Right-click priority: a pending withdraw dialogue first, then the mission list, then the
        // idle main panel. While an action is running outside the mission list, a right click does
        // nothing.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            if (answer == -1)
            {
                // Setting answer to 0 here ends the wait loop in IWithdrawButton on the cancel
                // branch.
                owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();

                answer = 0;
            }
            else
            {
                if (onMission)
                {
                    // If the click also fires the button's listener, the second IExitButton finds
                    // onMission already false and returns at once.
                    owner.mercenaryCtrl.exitButton.GetComponent<CommonButton>().Click();
                    StartCoroutine(IExitButton());
                }
                else
                {
                    if (onMainState)
                    {
                        owner.mercenaryCtrl.backButton.GetComponent<CommonButton>().Click();
                        StartCoroutine(IBackButton());
                    }
                }
            }
        }
    }

    IEnumerator IPowerUp()
    {
        if (onMainState)
        {
            onMainState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);

            // Each stat is capped at 10 levels, and a level costs 100 + level × 50 reputation. For
            // example, level 0 costs 100, level 3 costs 250, and the last step from 9 costs 550.
            // If reputation falls short, nothing changes, but the panel is still refreshed.
            if (player.mercenaryBonus[0] < 10)
            {
                if (player.mercenaryReputation >= 100 + player.mercenaryBonus[0] * 50)
                {
                    player.mercenaryReputation -= 100 + player.mercenaryBonus[0] * 50;
                    player.mercenaryBonus[0]++;
                }
            }

            owner.mercenaryCtrl.ShowleftUI();
            onMainState = true;
        }
    }

    IEnumerator IEnergyUp()
    {
        if (onMainState)
        {
            onMainState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);

            // Same cap and cost rule as IPowerUp, applied to bonus slot 1.
            if (player.mercenaryBonus[1] < 10)
            {
                if (player.mercenaryReputation >= 100 + player.mercenaryBonus[1] * 50)
                {
                    player.mercenaryReputation -= 100 + player.mercenaryBonus[1] * 50;
                    player.mercenaryBonus[1]++;
                }
            }

            owner.mercenaryCtrl.ShowleftUI();
            onMainState = true;
        }
    }

    IEnumerator IAglityUp()
    {
        if (onMainState)
        {
            onMainState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);

            // Same cap and cost rule as IPowerUp, applied to bonus slot 2.
            if (player.mercenaryBonus[2] < 10)
            {
                if (player.mercenaryReputation >= 100 + player.mercenaryBonus[2] * 50)
                {
                    player.mercenaryReputation -= 100 + player.mercenaryBonus[2] * 50;
                    player.mercenaryBonus[2]++;

                }
            }

            owner.mercenaryCtrl.ShowleftUI();
            onMainState = true;
        }
    }

    IEnumerator ICheckButton()
    {
        if (onMainState)
        {
            onMainState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string stitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            // With no offers, the screen shows only a message and returns to the main panel.
            // Otherwise it lists the missions and binds their accept buttons.
            if (player.mercenaryMissions.Count == 0)
            {
                string title = LanguageCollect.Instance.GetMenuName(5556, stitle);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetMarshal(), title, true));

                onMainState = true;
            }
            else
            {
                string title = LanguageCollect.Instance.GetMenuName(5555, stitle);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetMarshal(), title, true));
                yield return StartCoroutine(owner.mercenaryCtrl.ShowMissions());

                for (int i = 0; i < owner.mercenaryCtrl.missions.Count; i++)
                {
                    // Each lambda captures its own copy. Capturing the shared loop variable i
                    // would give every button the final count as its index.
                    int order = i;
                    owner.mercenaryCtrl.missions[i].acceptButton.onClick.AddListener(() => StartCoroutine(IAccept(order)));
                }

                // onMainState stays false while the list is open, so main-panel buttons are
                // ignored until IExitButton or IAccept restores it.
                onMission = true;
            }
        }
    }

    IEnumerator IWithdrawButton()
    {
        if (onMainState)
        {
            onMainState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            Faction from = Informations.Instance.GetFaction(player.currentMercenaryMission.fromFaction);

            string name = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string fromName = LanguageCollect.Instance.GetMenuName(from.name);
            // The failure value is negated for display: a failure of -30 would show as 30. The
            // same value is later passed unchanged to ModifyPrestige.
            string cancel = LanguageCollect.Instance.GetMenuName(5561, name, (-player.currentMercenaryMission.failure).ToString(), fromName);

            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(
                player.GetMarshal(),
                cancel,
                10,
                12));

            // These handlers are added after TalkTwoButton returns, and answer is then set to -1
            // and polled once per frame.
            owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

            answer = -1;

            while (answer == -1)
                yield return 0;

            RemoveTalkListener();

            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);

                // The literal "20" in the message matches the -20 relation change applied below.
                // The two are not linked in code, so change both together.
                string message = LanguageCollect.Instance.GetMenuName(5565,
                    (-player.currentMercenaryMission.failure).ToString(),
                    fromName,
                    "20");

                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetMarshal(), message, true));

                player.ModifyPrestige(player.currentMercenaryMission.failure);
                player.ModifyRelation(from.id, -20);

                // Replacing the mission with a new instance is how the active contract is cleared
                // before the mission UI and target selection are reset.
                player.currentMercenaryMission = new MercenaryMission();

                owner.mercenaryCtrl.ShowMissionUI();
                owner.mercenaryCtrl.SelectTarget(-1);
                owner.mainCtrl.ShowResource();

                onMainState = true;
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);

                // Cancel only hides the dialogue; no prestige or relation change happens.
                owner.dialogueCtrl.talkUI.SetActive(false);
                onMainState = true;
            }
        }
    }

    IEnumerator IBackButton()
    {
        if (onMainState)
        {
            onMainState = false;

            // Listeners are removed before the wait so no other button can start a coroutine
            // during the state change.
            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);

            owner.ChangeState<StrategyMainState>();
        }
    }

    IEnumerator IExitButton()
    {
        if (onMission)
        {
            onMission = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.leader, LanguageCollect.Instance.GetMenuName(5566), true));
            owner.mercenaryCtrl.ShowMain();

            onMainState = true;
        }
    }

    IEnumerator IAccept(int order)
    {
        if (onMission)
        {
            onMission = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            // order is the position in mercenaryCtrl.missions when the accept buttons were bound.
            // It is used directly as the index into player.mercenaryMissions.
            player.currentMercenaryMission = player.mercenaryMissions[order];

            Faction from = Informations.Instance.GetFaction(player.currentMercenaryMission.fromFaction);

            int value = player.currentMercenaryMission.payment;
            // Payment type 1 is gold and any other value is supply. The amount leaves the issuer,
            // goes to the player and is added to the diplomacy totals. For example, a gold payment
            // of 200 gives the player +200, the issuer -200 and diplomacyGold +200.
            if (player.currentMercenaryMission.paymentType == 1)
            {
                player.gold += value;
                from.gold -= value;

                Informations.Instance.diplomacyGold += value;
            }
            else
            {
                player.supply += value;
                from.supply -= value;

                Informations.Instance.diplomacySupply += value;
            }

            Planet to = Informations.Instance.GetPlanet(player.currentMercenaryMission.planetId);

            // The message id is offset by payment type: type 1 uses 5559.
            string title = LanguageCollect.Instance.GetMenuName(
                5558 + player.currentMercenaryMission.paymentType,
                LanguageCollect.Instance.GetMenuName(from.name),
                player.currentMercenaryMission.payment.ToString(),
                LanguageCollect.Instance.GetMenuName(to.name));

            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetMarshal(), title, true));

            // The remaining offers are cleared once one is accepted, so the list cannot be
            // accepted from again.
            player.mercenaryMissions.Clear();

            owner.mercenaryCtrl.ShowMain();
            owner.mercenaryCtrl.SelectTarget(player.currentMercenaryMission.planetId);
            owner.mainCtrl.ShowResource();
            owner.CreatePlanets();

            onMainState = true;
        }
    }
}
