/*
 * Shows the mission panel with camera control off, and returns to the main strategy state from its
 * back button or a right click.
 */
using UnityEngine;
using System.Collections;

public class StrategyMissionUIState : StrategyState
{
    /// <summary>
    /// Update reacts to a right click only while this is true. IOKButton clears it first, so
    /// another right click during the 0.2 s wait cannot start a second transition.
    /// </summary>
    bool inState = false;

    public override void Enter()
    {
        base.Enter();

        owner.missionCtrl.gameObject.SetActive(true);
        owner.missionCtrl.Show();

        owner.isCamControll = false;
        inState = true;
    }

    protected override void AddListeners()
    {
        owner.missionCtrl.backButton.onClick.AddListener(() => StartCoroutine(IOKButton()));
    }

    protected override void RemoveListeners()
    {
        owner.missionCtrl.backButton.onClick.RemoveAllListeners();
    }
    private void Update()
    {
        if (inState && Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.missionCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IOKButton());
        }
    }
    public override void Exit()
    {
        inState = false;
        base.Exit();
    }

    IEnumerator IOKButton()
    {
        inState = false;

        // Unbinding before the wait stops a back-button click from starting IOKButton again.
        RemoveListeners();

        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.2f);

        owner.missionCtrl.gameObject.SetActive(false);
        owner.ChangeState<StrategyMainState>();
    }
}
