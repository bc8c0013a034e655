/*
 * Offers a choice between managing the planet and commanding the fleet at owner.selectPoint, then
 * switches to the matching state; a right-click cancels back to the main state. inState lets only
 * one choice run.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class StrategyChooseFleetPlaentState : StrategyState
{
    private bool inState;

    public override void Enter()
    {
        base.Enter();
        inState = true;
        // The camera moves to the point only when CheckPoint accepts it.
        if (owner.CheckPoint(owner.selectPoint))
        {
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
        }
        owner.isCamControll = false;
        owner.tileSelectBack.gameObject.SetActive(true);
        StrategyPoint _strategyPoint = owner.GetStrategyPoint(owner.selectPoint);
        // The fleet option appears only when the point holds a fleet.
        owner.tileSelectFleetButton.gameObject.SetActive(_strategyPoint.fleet != null);
        owner.tileSelectPlanetButton.GetComponent<CommonButton>().ExitDo();
        owner.tileSelectFleetButton.GetComponent<CommonButton>().ExitDo();
        owner.ShowTip(4027);
    }

    protected override void AddListeners()
    {
        owner.tileSelectPlanetButton.onClick.AddListener(() => { StartCoroutine(ISelectPlanet()); });
        owner.tileSelectFleetButton.onClick.AddListener(() => { StartCoroutine(ISelectFleet()); });
    }
    protected override void RemoveListeners()
    {
        owner.tileSelectPlanetButton.onClick.RemoveAllListeners();
        owner.tileSelectFleetButton.onClick.RemoveAllListeners();
    }

    void Update()
    {
        // Right-click cancels only while the selection panel is visible.
        if (inState && owner.tileSelectBack.gameObject.activeSelf && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            StartCoroutine(INoSelect());
        }
    }
    public override void Exit()
    {
        inState = false;
        owner.tipBack.SetActive(false);
        owner.tileSelectBack.gameObject.SetActive(false);
        base.Exit();
    }

    private IEnumerator INoSelect()
    {
        if (inState)
        {
            inState = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.SelectFleetShow(false);
            // (-1, -1) clears the selected point on cancel.
            owner.selectPoint = new BiasPoint(-1, -1);
            owner.ChangeState<StrategyMainState>();
        }
    }

    private IEnumerator ISelectPlanet()
    {
        if (inState)
        {
            inState = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.ChangeState<StrategyPlanetManageState>();
        }
    }

    private IEnumerator ISelectFleet()
    {
        if (inState)
        {
            inState = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            StrategyPoint _strategyPoint = owner.GetStrategyPoint(owner.selectPoint);
            // Stores the point's fleet in owner.selectFleet before switching to the fleet state.
            owner.selectFleet = _strategyPoint.fleet;
            owner.ChangeState<StrategyFleetMainState>();
        }
    }
}
