/*
 * Lets the faction editor pick a leader. Enter shows the leader list and binds each leader button
 * to its index. SelectLeader applies a pick after a 0.2 s delay. Apply, back or a right click
 * returns to the faction main state. Only the apply path calls SetLeader, after its delay and
 * before the state change. While any of these coroutines runs, instate stays false and further
 * clicks are ignored.
 */
using UnityEngine;

// “≥√Ê£∫—°‘Ò◊¥Ã¨
public class StartEditFactionLeaderState : StartState
{
    /// <summary>
    /// Input gate. It is false outside the state and during every coroutine; the selection handler
    /// sets it back to true when it is done.
    /// </summary>
    private bool instate;

    public override void Enter()
    {
        base.Enter();

        owner.editSnrCtrl.LeaderShow();

        LeaderAddListeners();

        // ¥Ú»Îæ´¡È 

        instate = true;
    }

    protected override void AddListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        owner.editSnrCtrl.leaderOKButton.onClick.AddListener(() => StartCoroutine(IApplyButton()));

        owner.editSnrCtrl.leaderBackButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
    }

    protected override void RemoveListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        owner.editSnrCtrl.leaderOKButton.onClick.RemoveAllListeners();

        owner.editSnrCtrl.leaderBackButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        instate = false;

        base.Exit();
    }

    private void Update()
    {
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
        {
            owner.editSnrCtrl.leaderBackButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

    private void LeaderAddListeners()
    {
        for (int i = owner.editSnrCtrl.leaders.Count, _i = 0; _i < i; ++_i)
        {
            // A local copy, so each lambda keeps its own index instead of the shared loop
            // variable.
            int order = _i;

            owner.editSnrCtrl.leaders[_i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => StartCoroutine(ISelectLeader(order)));
        }
    }

    private System.Collections.IEnumerator ISelectLeader(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new UnityEngine.WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectLeader(order);

            instate = true;
        }
    }

    // APPLY
    private System.Collections.IEnumerator IApplyButton()
    {
        if (instate)
        {
            instate = false;

            // Clears only the OK and back buttons; the leader button handlers are left in place.
            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonH");

            yield return new UnityEngine.WaitForSeconds(0.2f);

            owner.editSnrCtrl.SetLeader();

            owner.ChangeState<StartEditFactionMainState>();
        }
    }

    // BACK
    private System.Collections.IEnumerator IBackButton()
    {
        if (instate)
        {
            instate = false;

            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

            yield return new UnityEngine.WaitForSeconds(0.2f);

            owner.ChangeState<StartEditFactionMainState>();
        }
    }
}
