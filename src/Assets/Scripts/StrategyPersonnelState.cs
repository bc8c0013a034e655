/*
 * Runs the personnel screen of the strategy map. Enter opens the personnel panel, turns off map
 * camera control and wires each commander button to a selection coroutine, and AddListeners hooks
 * the back, banish, counsellor, marshal and treasurer buttons. Each action is a coroutine that
 * clears inState while it plays a sound, waits 0.2 seconds and may ask a yes/no question through
 * the shared answer field. It then sets inState back, so clicks and the right mouse button are
 * honoured again. Appointing a commander to one post clears that commander from the other two
 * posts, and banishing costs 20 prestige.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class StrategyPersonnelState : StrategyState
{
    /// <summary>
    /// True only while the panel accepts input; every action coroutine clears it for its duration,
    /// so repeated clicks and the right mouse button are ignored until it is restored.
    /// </summary>
    bool inState =  false;
    /// <summary>
    /// Dialogue result shared by the coroutines and Update: -1 while a yes/no dialogue waits, 1 for
    /// ok, 0 for cancel; it starts at the default 0.
    /// </summary>
    int answer;
    public override void Enter ()
	{
		base.Enter ();
        inState = true;
        // The panel object is activated here and is deactivated again only in IBackButton.
        owner.personnelCtrl.gameObject.SetActive(true);
        owner.personnelCtrl.Show();
        owner.isCamControll = false;
        // Each call adds one listener per commander button; RemoveListeners does not touch these
        // buttons.
        InitButtons();
    }

    protected override void AddListeners()
    {
        // Each listener only starts a coroutine on this component, so the click handler returns at
        // once and the action plays out over later frames.
        owner.personnelCtrl.backButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
        owner.personnelCtrl.banishButton.onClick.AddListener(() => StartCoroutine(IBanishButton()));
        owner.personnelCtrl.counselorButton.onClick.AddListener(() => StartCoroutine(ICounsellorButton()));
        owner.personnelCtrl.marshalButton.onClick.AddListener(() => StartCoroutine(IMarshalButton()));
        owner.personnelCtrl.treasurerButton.onClick.AddListener(() => StartCoroutine(ITreasurerButton()));
    }

    protected override void RemoveListeners()
    {
        // RemoveAllListeners clears every listener on these five buttons, including any not added
        // by AddListeners.
        owner.personnelCtrl.backButton.onClick.RemoveAllListeners();
        owner.personnelCtrl.banishButton.onClick.RemoveAllListeners();
        owner.personnelCtrl.counselorButton.onClick.RemoveAllListeners();
        owner.personnelCtrl.marshalButton.onClick.RemoveAllListeners();
        owner.personnelCtrl.treasurerButton.onClick.RemoveAllListeners();
    }


    public override void Exit ()
	{
        // Cleared before base.Exit so Update stops treating the right mouse button as back.
        inState = false;
        base.Exit ();
	}

	private void Update ()
	{
        // The right mouse button acts as back: it plays the back button's click feedback and
        // starts the same coroutine a click would. This branch is skipped while a coroutine holds
        // inState false.
        if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.personnelCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
        // While a dialogue waits (answer is -1), the right mouse button shows the cancel click and
        // sets answer to 0, which ends the action's wait loop as a cancel. During dialogues
        // inState is false, so only this branch fires.
        if (answer == -1 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
            answer = 0;
        }
    }

    IEnumerator IBanishButton()
    {
        // Needs a selected row (selectOrder -1 means none). Clearing inState at once makes a
        // second click during the 0.2 s delay do nothing.
        if (inState &&  owner.personnelCtrl.selectOrder >= 0)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);

            Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
            int targetId = owner.personnelCtrl.pensonnelButtons[owner.personnelCtrl.selectOrder].GetComponent<PersonnelButton>().id;
            Commander commander = Informations.Instance.GetCommander(targetId);
            string target = LanguageCollect.Instance.GetMenuName(commander.name);

            // Message 415 receives the leader title, then the commander name twice.
            string str = LanguageCollect.Instance.GetMenuName(415, LanguageCollect.Instance.GetMenuName(faction.leaderTitle), target, target);
            // Here answer is set before the dialogue coroutine runs, so a right-mouse press while
            // TalkTwoButton is still running already sets answer to 0 and the loop below exits at
            // once as a cancel.
            answer = -1;
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.GetCounsellor(), str, 16, 17));
            // The listeners are attached only after TalkTwoButton returns; the loop then polls
            // answer once per frame until one of them changes it.
            owner.dialogueCtrl.okButton.onClick.AddListener(() => { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });
            while (answer == -1)
            {
                yield return 0;
            }
            // Clearing these listeners stops the lambdas from changing answer during later
            // dialogues.
            owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
            owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
            if (answer == 1)
            {
                // On confirmation IBanish runs to its end before inState is restored below; on
                // cancel the talk UI is hidden here.
                yield return StartCoroutine(IBanish());
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(false);
            }
            inState = true;
        }
    }

    IEnumerator ICounsellorButton()
    {
        // targetId comes from the currently selected row and is read before the inState check.
        int targetId = owner.personnelCtrl.pensonnelButtons[owner.personnelCtrl.selectOrder].GetComponent<PersonnelButton>().id;
        Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
        // Choosing the commander who already holds the post does nothing.
        if (inState && targetId != playerFaction.counsellor)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);

            Commander targetCommander = Informations.Instance.GetCommander(targetId);
            bool check = true;
            // A positive id means the post is filled, so replacing its holder first asks for
            // confirmation with message 417 (leader title, new commander, current holder). A
            // vacant post skips straight to the appointment.
            if (playerFaction.counsellor > 0)
            {
                Commander counsellor = Informations.Instance.GetCommander(playerFaction.counsellor);
                string str = LanguageCollect.Instance.GetMenuName(417, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(targetCommander.name), LanguageCollect.Instance.GetMenuName(counsellor.name));
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerFaction.GetCounsellor(), str, 16, 17));
                answer = -1;
                owner.dialogueCtrl.okButton.onClick.AddListener(() => { answer = 1; });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });
                while (answer == -1)
                {
                    yield return 0;
                }
                if (answer == 0)
                {
                    check = false;
                    SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                    yield return new WaitForSeconds(0.2f);
                    owner.dialogueCtrl.talkUI.SetActive(false);
                }
                else
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    yield return new WaitForSeconds(0.2f);
                }
            }
            if (check)
            {
                // Moving a commander vacates their old post: if commander 7 was treasurer and is
                // made counsellor, treasurer becomes 0 and id 7 is not left in two posts.
                playerFaction.counsellor = targetId;
                if (playerFaction.treasurer == targetId)
                {
                    playerFaction.treasurer = 0;
                }
                if (playerFaction.marshal == targetId)
                {
                    playerFaction.marshal = 0;
                }
                // After the announcement (message 423), Show and InitButtons rebuild the list so
                // it reflects the new posts.
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetId, LanguageCollect.Instance.GetMenuName(423), true));
                owner.personnelCtrl.Show();
                InitButtons();
            }
            inState = true;
        }
    }

    void InitButtons()
    {
        // order is copied into a new local each iteration so every lambda captures its own index;
        // capturing i would give every button the final loop value.
        for (int i = 0; i < owner.personnelCtrl.pensonnelButtons.Count; i++)
        {
            int order = i;
            owner.personnelCtrl.pensonnelButtons[i].onClick.AddListener(() => StartCoroutine(ISelectButton(order)));
        }
    }

    /// <summary>
    /// Same flow as ICounsellorButton for the marshal post: message 416 to confirm a replacement,
    /// 422 to announce, and the treasurer and counsellor posts are cleared for the target.
    /// </summary>
    IEnumerator IMarshalButton()
    {
        int targetId = owner.personnelCtrl.pensonnelButtons[owner.personnelCtrl.selectOrder].GetComponent<PersonnelButton>().id;
        Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
        if (inState && targetId != playerFaction.marshal)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Commander targetCommander = Informations.Instance.GetCommander(targetId);
            bool check = true;
            if (playerFaction.marshal > 0)
            {
                Commander marshal = Informations.Instance.GetCommander(playerFaction.marshal);
                string str = LanguageCollect.Instance.GetMenuName(416, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(targetCommander.name), LanguageCollect.Instance.GetMenuName(marshal.name));
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerFaction.GetCounsellor(), str, 16, 17));
                answer = -1;
                owner.dialogueCtrl.okButton.onClick.AddListener(() => { answer = 1; });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });
                while (answer == -1)
                {
                    yield return 0;
                }
                if (answer == 0)
                {
                    check = false;
                    SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                    yield return new WaitForSeconds(0.2f);
                    owner.dialogueCtrl.talkUI.SetActive(false);
                }
                else
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    yield return new WaitForSeconds(0.2f);
                }
            }
            if (check)
            {
                playerFaction.marshal = targetId;
                if (playerFaction.treasurer == targetId)
                {
                    playerFaction.treasurer = 0;
                }
                if (playerFaction.counsellor == targetId)
                {
                    playerFaction.counsellor = 0;
                }
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetId, LanguageCollect.Instance.GetMenuName(422), true));
                owner.personnelCtrl.Show();
                InitButtons();
            }
            inState = true;
        }
    }

    /// <summary>
    /// Same flow for the treasurer post: message 418 to confirm a replacement, 424 to announce, and
    /// the marshal and counsellor posts are cleared for the target.
    /// </summary>
    IEnumerator ITreasurerButton()
    {
        int targetId = owner.personnelCtrl.pensonnelButtons[owner.personnelCtrl.selectOrder].GetComponent<PersonnelButton>().id;
        Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
        if (inState && targetId != playerFaction.treasurer)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Commander targetCommander = Informations.Instance.GetCommander(targetId);
            bool check = true;
            if (playerFaction.treasurer > 0)
            {
                Commander treasurer = Informations.Instance.GetCommander(playerFaction.treasurer);
                string str = LanguageCollect.Instance.GetMenuName(418, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(targetCommander.name), LanguageCollect.Instance.GetMenuName(treasurer.name));
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerFaction.GetCounsellor(), str, 16, 17));
                answer = -1;
                owner.dialogueCtrl.okButton.onClick.AddListener(() => { answer = 1; });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });
                while (answer == -1)
                {
                    yield return 0;
                }
                if (answer == 0)
                {
                    check = false;
                    SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                    yield return new WaitForSeconds(0.2f);
                    owner.dialogueCtrl.talkUI.SetActive(false);
                }
                else
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    yield return new WaitForSeconds(0.2f);
                }
            }
            if (check)
            {
                playerFaction.treasurer = targetId;
                if (playerFaction.marshal == targetId)
                {
                    playerFaction.marshal = 0;
                }
                if (playerFaction.counsellor == targetId)
                {
                    playerFaction.counsellor = 0;
                }
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetId, LanguageCollect.Instance.GetMenuName(424), true));
                owner.personnelCtrl.Show();
                InitButtons();
            }
            inState = true;
        }
    }

    /// <summary>
    /// Performs a banishment the player has already confirmed in IBanishButton, using the row that
    /// was selected then.
    /// </summary>
    IEnumerator IBanish()
    {
        if (owner.personnelCtrl.selectOrder >= 0)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);

            Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
            int targetId = owner.personnelCtrl.pensonnelButtons[owner.personnelCtrl.selectOrder].GetComponent<PersonnelButton>().id;
            Commander commander = Informations.Instance.GetCommander(targetId);
            string target = LanguageCollect.Instance.GetMenuName(commander.name);

            // The difference value picks the reply. Above 30 gives message 419, 11 to 30 gives
            // 420, and 10 or less gives 421 with the leader title; for example 25 and exactly 30
            // both give 420.
            int personality = commander.PersonalityDValue(faction.leader);

            if (personality > 30)
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetId, LanguageCollect.Instance.GetMenuName(419), false));
            }
            else if (personality > 10)
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetId, LanguageCollect.Instance.GetMenuName(420), false));
            }
            else
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetId, LanguageCollect.Instance.GetMenuName(421, LanguageCollect.Instance.GetMenuName(faction.leaderTitle)), false));
            }

            // Message 3341 is filled with "20" to announce the prestige loss applied on the next
            // line, so the text and the ModifyPrestige amount must change together.
            yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3341, "20"), true));
            faction.ModifyPrestige(-20);
            // The chain clears only the first post found holding the id.
            if (faction.counsellor == targetId)
            {
                faction.counsellor = 0;
            }
            else if (faction.marshal == targetId)
            {
                faction.marshal = 0;
            }
            else if (faction.treasurer == targetId)
            {
                faction.treasurer = 0;
            }
            // Scans from the end and stops at the first fleet led by the commander, so at most one
            // fleet is handled. The commander is added to rogueList, the fleet is destroyed
            // through owner.IFleetDestory with an empty list, and only then is it removed from
            // faction.fleets.
            for (int i = faction.fleets.Count - 1; i >= 0; i--)
            {
                if (faction.fleets[i].commander == targetId) // 当前所选将领带领的舰队
                {
                    Informations.Instance.rogueList.Add(new Rogue(targetId, 1));
                    yield return StartCoroutine(owner.IFleetDestory(faction.fleets[i], new List<int>(), false));
                    faction.fleets.Remove(faction.fleets[i]);
                    break;
                }
            }
            // The selection steps back one row; from row 0 it becomes -1, which IBanishButton
            // treats as no selection.
            owner.personnelCtrl.selectOrder--;
            owner.personnelCtrl.Show();
            InitButtons();
            // The main panel is refreshed as well as the personnel panel.
            owner.mainCtrl.Show();
        }
    }

    /// <summary>
    /// SelectCommander runs at once, and inState stays false for 0.2 s so rapid clicks cannot start
    /// overlapping actions.
    /// </summary>
    IEnumerator ISelectButton(int order)
    {
        inState = false;
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.personnelCtrl.SelectCommander(order);
        yield return new WaitForSeconds(0.2f);
        inState = true;
    }

    /// <summary>
    /// RemoveListeners runs before the delay so no panel button can start another action while the
    /// back sound plays. After the delay the panel is hidden and control passes to
    /// StrategyMainState.
    /// </summary>
    IEnumerator IBackButton()
    {
        inState = false;
        RemoveListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.2f);
        owner.personnelCtrl.gameObject.SetActive(false);
        owner.ChangeState<StrategyMainState>();
    }
}
