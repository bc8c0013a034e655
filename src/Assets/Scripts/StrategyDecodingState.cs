/*
 * Runs the strategy layer's blueprint-decoding screen. On entry it shows the decoding panel and
 * wires the unit, back, max and decode buttons to coroutines; back returns to the main strategy
 * state. A shared inState flag makes each button coroutine act only when no other action is
 * running: each clears the flag, plays a sound and waits 0.2 seconds before acting. The max action
 * opens a two-button dialogue and polls the answer field until the OK or cancel listener, or a
 * right click handled in Update, sets it. Decoding moves the selected unit type into the faction's
 * buildable units and redraws the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.SceneManagement;

public class StrategyDecodingState : StrategyState {

    /// <summary>
    /// True only while the screen accepts input; each button coroutine and Update check it, so
    /// overlapping clicks are ignored.
    /// </summary>
    bool inState;
    /// <summary>
    /// Dialogue result for IMax: -1 while waiting, 1 for OK, 0 for cancel.
    /// </summary>
    int answer;

    public override void Enter()
    {
        base.Enter();
        owner.isCamControll = false;
        owner.ShowTip(5588);
        inState = true;
        StartCoroutine(InitShow());
    }

    /// <summary>
    /// Unit buttons are wired only after the panel's own InitShow coroutine has finished.
    /// </summary>
    IEnumerator InitShow()
    {
        owner.decodingCtrl.gameObject.SetActive(true);
        yield return StartCoroutine(owner.decodingCtrl.InitShow());
        InitUnitButtons();
    }

    void InitUnitButtons()
    {
        int unitCount = owner.decodingCtrl.unitButtons.Count;
        for (int i = 0; i < unitCount; i++)
        {
            // Copies i so each delegate captures its own index; capturing the loop variable
            // directly would give every button the final value, unitCount.
            int order = i;
            owner.decodingCtrl.unitButtons[i].onClick.AddListener(delegate { 
                StartCoroutine(ISelectBluePrint(order)); 
            });
        }
    }

    protected override void AddListeners()
    {
        owner.decodingCtrl.backButton.onClick.AddListener(delegate { StartCoroutine(IBackButton()); });
        owner.decodingCtrl.maxButton.onClick.AddListener(delegate { StartCoroutine(IMax()); });
        owner.decodingCtrl.decodeButton.onClick.AddListener(delegate { StartCoroutine(IDecode()); });
    }

    protected override void RemoveListeners()
    {
        owner.decodingCtrl.backButton.onClick.RemoveAllListeners();
        owner.decodingCtrl.maxButton.onClick.RemoveAllListeners();
        owner.decodingCtrl.decodeButton.onClick.RemoveAllListeners();
    }



    public override void Exit()
    {
        inState = false;
        owner.tipBack.SetActive(false);
        base.Exit();
    }


    void Update()
    {
        // While idle with no dialogue open, a right click acts like the back button. Otherwise,
        // only while IMax waits with answer at -1, a right click acts like cancel.
        if (inState && !owner.dialogueCtrl.talkUI.activeSelf)
        {
            if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                // Click() runs the button's CommonButton feedback; the back coroutine is started
                // directly rather than through the button's listener.
                owner.decodingCtrl.backButton.GetComponent<CommonButton>().Click();
                StartCoroutine(IBackButton());
            }
        }
        else
        {
            if (answer == -1)
            {
                if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
                {
                    owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
                    answer = 0;
                }
            }
        }
    }


    IEnumerator ISelectBluePrint(int order)
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.decodingCtrl.SelectBluePrint(order);
            inState = true;
        }
    }

    IEnumerator IBackButton()
    {
        if (inState)
        {
            inState = false;
            // The panel listeners are removed before the state changes, so the buttons no longer
            // start this state's coroutines.
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.decodingCtrl.gameObject.SetActive(false);
            owner.ChangeState<StrategyMainState>();
        }
    }

    IEnumerator IDecode()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            // selectUnitOrder indexes unitButtons; the chosen button's DecodingUnitButton holds
            // the unit type id.
            int ut = owner.decodingCtrl.unitButtons[owner.decodingCtrl.selectUnitOrder].GetComponent<DecodingUnitButton>().ut;
            UnitTypeData utd = Informations.Instance.GetUnitTypeData(ut);
            string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string unitName = LanguageCollect.Instance.GetMenuName(utd.name);
            yield return StartCoroutine(owner.dialogueCtrl.ReportBlueprint(player.GetMarshal(), ut, LanguageCollect.Instance.GetMenuName(5591, leaderTitle, unitName)));
            owner.dialogueCtrl.talkUI.SetActive(false);
            // The unit becomes buildable and leaves decodingUnits. The selection is then reset to
            // -1 before the panel is redrawn and its unit buttons rewired.
            player.AddBuildableUnits(ut);
            player.decodingUnits.Remove(ut);
            owner.decodingCtrl.selectUnitOrder = -1;
            yield return StartCoroutine(owner.decodingCtrl.Show());
            InitUnitButtons();
            inState = true;
        }
    }

    private void RemoveTalkListener()
    {
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.None);
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
    }

    IEnumerator IMax()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            int ut = owner.decodingCtrl.unitButtons[owner.decodingCtrl.selectUnitOrder].GetComponent<DecodingUnitButton>().ut;
            if (player.decodingUnits.ContainsKey(ut))
            {
                UnitTypeData utd = Informations.Instance.GetUnitTypeData(ut);
                string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
                string unitName = LanguageCollect.Instance.GetMenuName(utd.name);
                int needLp = player.GetLPneedForDecoding(ut);
                string str = LanguageCollect.Instance.GetMenuName(5590, leaderTitle, unitName, needLp.ToString());
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetMarshal(), str, 10, 12));

                // The dialogue listeners are added after TalkTwoButton returns and are removed in
                // RemoveTalkListener once an answer arrives.
                owner.dialogueCtrl.okButton.onClick.AddListener(delegate { answer = 1; });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
                // OK is enabled only if learning points cover the cost. For example, with
                // learningPoint 30 and needLp 50, OK is disabled and shows the help tip, so only
                // cancel or a right click can end the wait.
                owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(player.learningPoint >= needLp);
                if(player.learningPoint < needLp)
				{
                    owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5592));
				}
				else
				{
                    owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.None);
                }
                // The answer is set to -1 after the listeners are in place. The loop yields one
                // frame per pass until a listener or Update changes it.
                answer = -1;
                while (answer == -1)
                {
                    yield return 0;
                }
                RemoveTalkListener();
                if (answer == 1)
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    yield return new WaitForSeconds(0.2f);
                    owner.dialogueCtrl.talkUI.SetActive(false);
                    // The cost is subtracted and the unit's decodingUnits value is set to 100. The
                    // panel is then redrawn and the unit buttons rewired.
                    player.learningPoint -= needLp;
                    player.decodingUnits[ut] = 100;
                    yield return StartCoroutine(owner.decodingCtrl.Show());
                    InitUnitButtons();
                    inState = true;
                }
                else
                {
                    // On cancel nothing is spent; the dialogue closes and input is re-enabled.
                    SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                    yield return new WaitForSeconds(0.2f);
                    owner.dialogueCtrl.talkUI.SetActive(false);
                    inState = true;
                }
            }
        }
    }
}
