/*
 * Runs the policy editor. Enter shows the policy panel and attaches handlers to the tree buttons
 * and the policy buttons. OK, back or a right click returns to the faction main state. Picking a
 * tree calls SelectTree and then attaches the policy handlers again. OK commits with SetTree,
 * while back leaves without calling it. The instate flag blocks every handler from the moment one
 * starts until its 0.2 s delay ends.
 */
using UnityEngine;
using System.Collections;

// “≥√Ê£∫—°‘Óœ¬’Ø¬‘œÓ
public class StartEditChoosePolicyState : StartState
{
    private bool instate;

    public override void Enter()
    {
        base.Enter();

        owner.editSnrCtrl.PolicyShow();

        TreeAddListeners();

        PolicyAddListeners();

        instate = true;
    }

    protected override void AddListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        owner.editSnrCtrl.policyOKButton.onClick.AddListener(() => StartCoroutine(IOKButton()));

        owner.editSnrCtrl.policyBackButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
    }

    protected override void RemoveListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        owner.editSnrCtrl.policyOKButton.onClick.RemoveAllListeners();

        owner.editSnrCtrl.policyBackButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        instate = false;

        base.Exit();
    }

    private void Update()
    {
        // A right click mirrors the back button: it runs CommonButton.Click on that button and
        // starts IBackButton, whose instate check stops a second run in the same frame.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
        {
            owner.editSnrCtrl.policyBackButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

    private void TreeAddListeners()
    {
        // Uses Informations.customPolicyNum as the count, so treeButtons must hold at least that
        // many entries or the indexer throws.
        for (int i = 0; i < Informations.customPolicyNum; ++i)
        {
            int order = i;

            owner.editSnrCtrl.treeButtons[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => StartCoroutine(ISelectTree(order)));
        }
    }

    private void PolicyAddListeners()
    {
        // The same rule applies here, with Informations.policyNum as the count and policyButtons
        // as the list.
        for (int i = 0; i < Informations.policyNum; ++i)
        {
            int order = i;

            owner.editSnrCtrl.policyButtons[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => StartCoroutine(ISelectPolicy(order)));
        }
    }

    private IEnumerator ISelectTree(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            // Unlike a policy pick, the tree choice is applied before the delay.
            owner.editSnrCtrl.SelectTree(order);

            yield return new WaitForSeconds(0.2f);

            // Runs after the tree selection has been applied, and binds each policy button to its
            // index again.
            PolicyAddListeners();

            instate = true;
        }
    }

    private IEnumerator ISelectPolicy(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectPolicy(order);

            instate = true;
        }
    }

    // OK
    private IEnumerator IOKButton()
    {
        if (instate)
        {
            instate = false;

            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonH");

            yield return new WaitForSeconds(0.2f);

            // Only this path commits the tree; IBackButton returns without calling SetTree.
            owner.editSnrCtrl.SetTree();
     
            owner.ChangeState<StartEditFactionMainState>();
        }
    }

    // BACK
    private IEnumerator IBackButton()
    {
        if (instate)
        {
            instate = false;

            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

            yield return new WaitForSeconds(0.2f);

            owner.ChangeState<StartEditFactionMainState>();
        }
    }
}
