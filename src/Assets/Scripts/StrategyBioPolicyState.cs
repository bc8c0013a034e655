/*
 * Shows the policy panel and lets the player pick a policy and apply it. InitButtons wires the
 * policy buttons and the back button on entry and preselects the first learned entry of
 * alienStudyStatus. The apply button is rebound on every selection, so it starts whichever policy
 * was chosen last. inState blocks clicks while a step's 0.2 second wait runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StrategyBioPolicyState : StrategyState
{
    private bool inState;

    public override void Enter()
    {
        base.Enter();
        inState = true;
        owner.policyCtrl.gameObject.SetActive(true);
        owner.policyCtrl.ShowPolicy(true);
        owner.isCamControll = false;
        InitButtons();
    }

    protected override void AddListeners()
    {
    }
    protected override void RemoveListeners()
    {
        owner.policyCtrl.backButton.onClick.RemoveAllListeners();
        owner.policyCtrl.applyButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        inState = false;
        owner.tipBack.SetActive(false);
        owner.policyCtrl.gameObject.SetActive(false);
        base.Exit();
    }

    void Update()
    {
        if (inState && Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.policyCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

    private void InitButtons()
    {
        for (int i = 0; i < Informations.policyNum; i++)
        {
            int order = i;
            owner.policyCtrl.policyButtons[i].onClick.AddListener(() => { StartCoroutine(ISelectButton(order)); });
        }
        owner.policyCtrl.backButton.onClick.AddListener(() => { StartCoroutine(IBackButton()); });
        // Falls back to 0 when none of the 24 entries is learned; if only entry 5 has learned ==
        // 1, policy 5 starts selected.
        int selectNum = 0;
        Faction _player = Informations.Instance.GetFaction(Controller.playFaction);
        for (int i = 0; i < 24; i++)
        {
            if (_player.alienStudyStatus[i].learned == 1)
            {
                selectNum = i;
                break;
            }
        }
        owner.policyCtrl.Select(selectNum);
        // Cleared first so apply holds a single handler for the current choice.
        owner.policyCtrl.applyButton.onClick.RemoveAllListeners();
        owner.policyCtrl.applyButton.onClick.AddListener(() => { StartCoroutine(IPolicyAct(selectNum)); });
    }

    private IEnumerator IBackButton()
    {
        inState = false;
        RemoveListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.2f);
        owner.ChangeState<StrategyMainState>();
    }

    private IEnumerator ISelectButton(int order)
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            owner.policyCtrl.Select(order);
            owner.policyCtrl.applyButton.onClick.RemoveAllListeners();
            owner.policyCtrl.applyButton.onClick.AddListener(() => { StartCoroutine(IPolicyAct(order)); });
            yield return new WaitForSeconds(0.2f);
            inState = true;
        }
    }

    private IEnumerator IPolicyAct(int order)
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            yield return new WaitForSeconds(0.2f);
            // Button indices start at zero while StartPolicy takes order + 1, so the first button
            // starts policy 1.
            player.StartPolicy(true, order + 1);
            owner.mainCtrl.ShowResource();
            // After ShowPolicy redraws the panel, the select handlers are added again and the
            // applied policy is reselected.
            owner.policyCtrl.ShowPolicy(true);
            for (int i = 0; i < Informations.policyNum; i++)
            {
                int _order = i;
                owner.policyCtrl.policyButtons[i].onClick.AddListener(() => { StartCoroutine(ISelectButton(_order)); });
            }
            owner.policyCtrl.Select(order);
            inState = true;
        }
    }
}
