/*
 * Sets up a battle on entry: fog, a turn counter starting at 1, empty TP pools, and the camera
 * fixed on the first player position, then a delayed fade-in that hands control to the owner's
 * side check.
 */
using System.Collections;
using UnityEngine;

public class BattleInitState : BattleState {
    public override void Enter() {
        base.Enter();
        owner.CreateFog();
        owner.turnCount = 1;
        ResetTP();
        owner.SetCam(owner.playerPos[0]);
        owner.isCamControll = false;
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn() {
        yield return new WaitForSeconds(0.1f);
        owner.fadeIn.gameObject.SetActive(true);
        yield return StartCoroutine(owner.CheckSide());
    }

    /// <summary>
    /// Each of the four sides gets the same cap, taken from the shared tactics cost, and starts
    /// with no TP.
    /// </summary>
    public void ResetTP() {
        owner.playerTPMax = Informations.tacticsCost;
        owner.playerTP = 0;
        owner.enemyTPMax = Informations.tacticsCost; ;
        owner.enemyTP = 0;
        owner.playerAidTPMax = Informations.tacticsCost; ;
        owner.playerAidTP = 0;
        owner.enemyAidTPMax = Informations.tacticsCost; ;
        owner.enemyAidTP = 0;
    }
}
