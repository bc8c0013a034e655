/*
 * Runs the facing step for the active troop after it acts: the troop turns toward the tile under
 * the mouse whenever the mouse moves. A left click keeps the new facing, rests the troop and
 * returns to the turn state. A right click restores the facing it had on entry and returns to the
 * troop control state. The inState flag gates all input, and it is cleared before any wait so one
 * click is handled only once.
 */
using System.Collections;
using Rewired;
using UnityEngine;

public class BattlePlayerTroopDirectState : BattleState { 
    private bool inState;
    
    /// <summary>
    /// Facing recorded on entry, written back when the player cancels.
    /// </summary>
    private Directions beginDir;

    public override void Enter()
    {
        base.Enter();
        // Runs as a coroutine so the null-troop branch can wait 0.1 s before changing state.
        StartCoroutine(ICheckTroop());
    }

    private IEnumerator ICheckTroop()
    { 
        if (owner.actTroop != null)
        {
            inState = true;
            owner.isCamControll = false;
            owner.selectPoint = owner.actTroop.point;
            owner.tileInfoCtrl.gameObject.SetActive(true);
            owner.tileInfoCtrl.tileBackNext.SetActive(false);
            owner.tileInfoCtrl.troopBackNext.SetActive(false);
            owner.tileInfoCtrl.Show(owner.selectPoint); 
            owner.SetCam(owner.selectPoint);
            owner.ShowTile(owner.selectPoint, true);
            owner.troopActCtrl.gameObject.SetActive(false); 
            owner.SetFaceSelectColor(owner.actTroop);
            // Captured before any mouse movement can change dir, so a cancel restores the facing
            // the troop had on entry.
            beginDir = owner.actTroop.dir;
            owner.ShowTip(4040); 
        } 
        else
        {
            yield return new WaitForSeconds(0.1f);
            owner.ChangeState<BattlePlayerTurnState>(); 
        }
    }

    void Update()
    {
        if (inState)
        {
            // Any raw mouse delta, from Rewired or the legacy input axes, re-aims the troop toward
            // the tile under the cursor.
            if(ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0 ||
               ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0 ||
               Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
            {
                Point point = BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                owner.actTroop.dir = owner.actTroop.point.GetDirection(point);
                owner.SetFaceSelectColor(owner.actTroop);
                StartCoroutine(owner.actTroop.ShowDirect());
            }
            if(ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")){
                StartCoroutine(ICancel());
                // Returning here keeps a left click in the same frame from also confirming the
                // direction.
                return;
            }
            if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
            {
                StartCoroutine(IChooseDir(owner.actTroop.dir));
            }
        }
    }
    
    public override void Exit()
    {
        // Clearing the flag stops Update from steering a troop that this state no longer owns.
        inState = false;
        if (owner.actTroop != null)
        {
            owner.actTroop.faceSelect.gameObject.SetActive(false);
        }
        owner.tipBack.SetActive(false);
        base.Exit();
    }
    
    private void RemoveButtonsListeners()
    { 
    }

    private void RemoveTalkListener()
    { 
    }
     
    private IEnumerator ICancel()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(.2f);
            // The facing is written back before ShowDirect runs, so the animation shows the
            // restored direction.
            owner.actTroop.dir = beginDir;
            yield return StartCoroutine(owner.actTroop.ShowDirect());
            owner.ChangeState<BattlePlayerTroopControlState>();
        }
    }

    private IEnumerator IChooseDir(Directions dir)
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(.2f); 
            yield return StartCoroutine(owner.actTroop.ShowDirect());
            // The troop rests only after the facing animation has finished, and then control goes
            // back to the player's turn.
            owner.actTroop.Rest();
            owner.ChangeState<BattlePlayerTurnState>();
        }
    }
}
