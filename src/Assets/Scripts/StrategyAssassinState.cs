/*
 * Runs the assassin screen of the strategy map. Upgrade buttons spend assassin reputation on three
 * bonus levels, the check button lists offered missions, accepting one pays the player and makes
 * it the current mission, and withdraw abandons the current mission after a confirmation. Two
 * flags split input: onMainState gates the main panel buttons and onMission gates the mission
 * list. Each coroutine clears its flag before its 0.2 second wait and sets the next one when done.
 * The answer field is the wait flag for the withdraw confirmation, which Update can also settle
 * with a right-click.
 */
using UnityEngine;
using System.Collections;

public class StrategyAssassinState : StrategyState
{
    /// <summary>
    /// True while the main panel accepts clicks.
    /// </summary>
    private bool onMainState;
    /// <summary>
    /// True while the offered missions are listed and can be accepted or closed.
    /// </summary>
    private bool onMission;
    /// <summary>
    /// Reply to the withdraw prompt: -1 while it waits, 1 for confirm, 0 otherwise.
    /// </summary>
    private int answer;

    public override void Enter()
    {
        base.Enter();
        owner.assassinCtrl.gameObject.SetActive(true);
        owner.assassinCtrl.InitShow();
        owner.isCamControll = false;
        onMainState = true;
        onMission = false;
    }

    protected override void AddListeners()
    {
        owner.assassinCtrl.stragetyUpButton.onClick.AddListener(() => { StartCoroutine(IStrategyUp()); });
        owner.assassinCtrl.instakillUpButton.onClick.AddListener(() => { StartCoroutine(IInstakillUp()); });
        owner.assassinCtrl.temptUpButton.onClick.AddListener(() => { StartCoroutine(ITemptUp()); });
        owner.assassinCtrl.checkButton.onClick.AddListener(() => { StartCoroutine(ICheckButton()); });
        owner.assassinCtrl.withdrawButton.onClick.AddListener(() => { StartCoroutine(IWithdrawButton()); });
        owner.assassinCtrl.backButton.onClick.AddListener(() => { StartCoroutine(IBackButton()); });
        owner.assassinCtrl.exitButton.onClick.AddListener(() => { StartCoroutine(IExitButton()); });
    }
    protected override void RemoveListeners()
    {
        owner.assassinCtrl.stragetyUpButton.onClick.RemoveAllListeners();
        owner.assassinCtrl.instakillUpButton.onClick.RemoveAllListeners();
        owner.assassinCtrl.temptUpButton.onClick.RemoveAllListeners();
        owner.assassinCtrl.checkButton.onClick.RemoveAllListeners();
        owner.assassinCtrl.withdrawButton.onClick.RemoveAllListeners();
        owner.assassinCtrl.backButton.onClick.RemoveAllListeners();
        owner.assassinCtrl.exitButton.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// Clears the prompt's click handlers and their hover tips once a reply is in.
    /// </summary>
    private void RemoveTalkListener()
    {
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();

        owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.None);
        owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.None);
    }

    public override void Exit()
    {
        owner.tipBack.SetActive(false);
        owner.assassinCtrl.gameObject.SetActive(false);
        base.Exit();
    }

    void Update()
    {
        // Right-click is checked in order: an open prompt is cancelled, an open mission list is
        // closed, otherwise the panel goes back.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            if (answer == -1)
            {
                owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
                answer = 0;
            }
            else if (onMission)
            {
                owner.assassinCtrl.exitButton.GetComponent<CommonButton>().Click();
                StartCoroutine(IExitButton());
            }
            else if (onMainState)
            {
                owner.assassinCtrl.backButton.GetComponent<CommonButton>().Click();
                StartCoroutine(IBackButton());
            }
        }
    }

    private IEnumerator IStrategyUp()
    {
        if (onMainState)
        {
            onMainState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            // Level n costs 100 + 50n reputation and upgrades stop at level 10; from level 3 the
            // step costs 250, and with only 240 reputation nothing changes but the panel is still
            // redrawn.
            if (player.assassinBonus[0] < 10 && player.assassinReputation >= 100 + player.assassinBonus[0] * 50)
            {
                player.assassinReputation -= 100 + player.assassinBonus[0] * 50;
                player.assassinBonus[0]++;
            }
            owner.assassinCtrl.ShowleftUI();
            onMainState = true;
        }
    }
    private IEnumerator IInstakillUp()
    {
        if (onMainState)
        {
            onMainState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            // Same cost rule as the first upgrade, applied to bonus slot 1.
            if (player.assassinBonus[1] < 10 && player.assassinReputation >= 100 + player.assassinBonus[1] * 50)
            {
                player.assassinReputation -= 100 + player.assassinBonus[1] * 50;
                player.assassinBonus[1]++;
            }
            owner.assassinCtrl.ShowleftUI();
            onMainState = true;
        }
    }
    private IEnumerator ITemptUp()
    {
        if (onMainState)
        {
            onMainState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            // Same cost rule again, for bonus slot 2.
            if (player.assassinBonus[2] < 10 && player.assassinReputation >= 100 + player.assassinBonus[2] * 50)
            {
                player.assassinReputation -= 100 + player.assassinBonus[2] * 50;
                player.assassinBonus[2]++;
            }
            owner.assassinCtrl.ShowleftUI();
            onMainState = true;
        }
    }
    private IEnumerator ICheckButton()
    {
        if (onMainState)
        {
            onMainState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string _playerTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            // With no offers the counsellor says so and the main panel reopens; otherwise the list
            // is shown and onMission, not onMainState, is set.
            if (player.assassinMissions.Count == 0)
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5576, _playerTitle), true));
                onMainState = true;
            }
            else
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5575, _playerTitle), true));
                yield return StartCoroutine(owner.assassinCtrl.ShowMissions());
                for (int i = 0; i < owner.assassinCtrl.missions.Count; i++)
                {
                    // A copy of the index is needed because a lambda capturing the for variable
                    // itself would see its final value.
                    int _order = i;
                    owner.assassinCtrl.missions[i].acceptButton.onClick.AddListener(() => { StartCoroutine(IAccept(_order)); });
                }
                onMission = true;
            }
        }
    }
    private IEnumerator IWithdrawButton()
    {
        if (onMainState)
        {
            onMainState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            // Uses the current mission's issuing faction; the confirmation text shows the failure
            // value negated along with the issuer's name.
            Faction from = Informations.Instance.GetFaction(player.currentAssassinMission.fromFaction);
            string playerTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string fromName = LanguageCollect.Instance.GetMenuName(from.name);
            string _sure = LanguageCollect.Instance.GetMenuName(5561, playerTitle, (-player.currentAssassinMission.failure).ToString(), fromName);
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), _sure, 10, 12));
            owner.dialogueCtrl.okButton.onClick.AddListener(() => { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });
            answer = -1;
            // Polls each frame until a button handler or Update sets answer.
            while (answer == -1)
                yield return 0;
            RemoveTalkListener();
            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);
                // On confirm, the failure value is applied to prestige, relation with the issuer
                // drops by 20 (the same number shown in the text), and the mission is replaced by
                // a new empty one.
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5565, (-player.currentAssassinMission.failure).ToString(), fromName, "20"), true));
                player.ModifyPrestige(player.currentAssassinMission.failure);
                player.ModifyRelation(from.id, -20);
                player.currentAssassinMission = new AssassinMission();
                owner.assassinCtrl.ShowMissionUI();
                // Zeros clear the target marker.
                owner.assassinCtrl.ShowFleetIcon(0, 0, 0);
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
    private IEnumerator IBackButton()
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
    private IEnumerator IExitButton()
    {
        if (onMission)
        {
            onMission = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            // The leader speaks before the main panel returns.
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.leader, LanguageCollect.Instance.GetMenuName(5566), true));
            owner.assassinCtrl.ShowMain();
            onMainState = true;
        }
    }

    private IEnumerator IAccept(int order)
    {
        if (onMission)
        {
            onMission = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            // order is the index captured when the accept buttons were wired, taken into the
            // mission list as it stood then.
            player.currentAssassinMission = player.assassinMissions[order];
            Faction from = Informations.Instance.GetFaction(player.currentAssassinMission.fromFaction);
            int _payment = player.currentAssassinMission.payment;

            // paymentType 1 moves gold and any other value moves supply; the amount leaves the
            // issuer, goes to the player and is added to the matching diplomacy total.
            if (player.currentAssassinMission.paymentType == 1)
            {
                player.gold += _payment;
                from.gold -= _payment;
                Informations.Instance.diplomacyGold += _payment;
            }
            else
            {
                player.supply += _payment;
                from.supply -= _payment;
                Informations.Instance.diplomacySupply += _payment;
            }

            string _targetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(player.currentAssassinMission.targetCo).name);
            // The text id is offset by paymentType, so type 1 reads text 5577.
            string _text = LanguageCollect.Instance.GetMenuName(5576 + player.currentAssassinMission.paymentType, LanguageCollect.Instance.GetMenuName(from.name), player.currentAssassinMission.payment.ToString(), _targetName);
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), _text, true));

            // The remaining offers are discarded once one is accepted.
            player.assassinMissions.Clear();
            owner.assassinCtrl.ShowMain();
            owner.assassinCtrl.ShowFleetIcon(player.currentAssassinMission.targetFa, player.currentAssassinMission.targetCo, player.currentAssassinMission.targetRebel);
            owner.mainCtrl.ShowResource();
            // Fleets are rebuilt only after the new mission's target is set.
            owner.CreateFleets();
            onMainState = true;
        }
    }
}
