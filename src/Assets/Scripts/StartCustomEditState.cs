/*
 * Runs the edit screen for one custom commander slot as a start-menu state. Enter caches the
 * commander at owner.customCoCtrl.selectSlot in Informations.Instance.customCommanderTable. Each
 * button starts a coroutine that edits that commander and asks customCoCtrl to redraw the matching
 * panel. The instate flag acts as a lock: every coroutine checks and clears it, plays a sound,
 * waits 0.2 seconds, then either sets it again or changes state. OK saves through
 * RecordController. Back asks for confirmation and, if accepted, rebuilds the slot from
 * customCoCtrl.backUp before returning to StartCustomCoMainState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class StartCustomEditState : StartState
{
	
	/// <summary>
	/// True from the end of Enter until Exit, and cleared at the start of each handled click. While
	/// it is false, further clicks and right-clicks are ignored until the handler finishes or the
	/// state changes.
	/// </summary>
	private bool instate;

	/// <summary>
	/// Result of the confirm dialog in IBackButton: -1 while waiting, 1 for OK, 0 for cancel.
	/// </summary>
	private int answer;
    
    /// <summary>
    /// Commander of the selected slot, cached in Enter and edited by most handlers below.
    /// </summary>
    private CustomCommander cc;
    
    public override void Enter()
    {
        base.Enter();
        // cc is fetched only here, so selectSlot must already be set when this state is entered.
        cc = Informations.Instance.customCommanderTable[owner.customCoCtrl.selectSlot];
        owner.customCoCtrl.EditShow();
        instate = true;
    }

    protected override void AddListeners()
    {
        // Each listener starts a coroutine rather than acting at once, so the sound and the 0.2
        // second delay come first. The instate check inside each coroutine keeps overlapping
        // clicks from running two handlers.
        owner.customCoCtrl.replacePortraitButton.onClick.AddListener(() => StartCoroutine(IReplacePortraitButton()));
        owner.customCoCtrl.editTensUpButton.onClick.AddListener(() => StartCoroutine(IEditTensUpButton()));
        owner.customCoCtrl.editTensDownButton.onClick.AddListener(() => StartCoroutine(IEditTensDownButton()));
        owner.customCoCtrl.editOnesUpButton.onClick.AddListener(() => StartCoroutine(IEditOnesUpButton()));
        owner.customCoCtrl.editOnesDownButton.onClick.AddListener(() => StartCoroutine(IEditOnesDownButton()));
        owner.customCoCtrl.lvUpTypeLeftButton.onClick.AddListener(() => StartCoroutine(ILvUpTypeLeftButton()));
        owner.customCoCtrl.lvUpTypeRightButton.onClick.AddListener(() => StartCoroutine(ILvUpTypeRightButton()));
        owner.customCoCtrl.editRollButton.onClick.AddListener(() => StartCoroutine(IEditRollButton()));
        owner.customCoCtrl.replaceTalentButton.onClick.AddListener(() => StartCoroutine(IReplaceTalentButton()));
        owner.customCoCtrl.replaceStrategyButton.onClick.AddListener(() => StartCoroutine(IReplacEStrategyButton()));
        owner.customCoCtrl.replaceTacticsButton.onClick.AddListener(() => StartCoroutine(IReplaceTacticsButton()));
        owner.customCoCtrl.replaceFlagunitButton.onClick.AddListener(() => StartCoroutine(IReplaceFlagunitButtonn()));
        owner.customCoCtrl.firstLikeLeftButton.onClick.AddListener(() => StartCoroutine(IFirstLikeLeftButton()));
        owner.customCoCtrl.firstLikeRightButton.onClick.AddListener(() => StartCoroutine(IFirstLikeRightButton()));
        owner.customCoCtrl.secondLikeLeftButton.onClick.AddListener(() => StartCoroutine(ISecondLikeLeftButton()));
        owner.customCoCtrl.secondLikeRightButton.onClick.AddListener(() => StartCoroutine(ISecondLikeRightButton()));
        owner.customCoCtrl.editOKButton.onClick.AddListener(() => StartCoroutine(IOkButton()));
        owner.customCoCtrl.editBackButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
    }

    protected override void RemoveListeners()
    {
        // RemoveAllListeners clears every listener on these buttons, not only the ones added
        // above. It is called before moving to a sub-screen, so this screen's buttons cannot start
        // handlers in the meantime.
        owner.customCoCtrl.replacePortraitButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.editTensUpButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.editTensDownButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.editOnesUpButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.editOnesDownButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.lvUpTypeLeftButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.lvUpTypeRightButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.editRollButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.replaceTalentButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.replaceStrategyButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.replaceTacticsButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.replaceFlagunitButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.firstLikeLeftButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.firstLikeRightButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.secondLikeLeftButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.secondLikeRightButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.editOKButton.onClick.RemoveAllListeners();
        owner.customCoCtrl.editBackButton.onClick.RemoveAllListeners();

    }

    public override void Exit()
    {
        // Update keeps running while this component is enabled, so clearing instate is what stops
        // the right mouse button from triggering Back after the state is left.
        instate = false;
        base.Exit();
    }

    private void Update()
    {
        // Player 0's right mouse button acts as Back. If CommonButton.Click also raises onClick,
        // the second IBackButton finds instate already cleared, because a coroutine runs up to its
        // first yield inside StartCoroutine, and does nothing.
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")&&instate)
        {
            owner.customCoCtrl.editBackButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

    /// <summary>
    /// Opens the portrait picker without setting instate again. Listeners are removed first so no
    /// other button here can act during the delay.
    /// </summary>
    IEnumerator IReplacePortraitButton()
    {
        if (instate)
        {
            instate = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            owner.ChangeState<StartCustomChoosePortraitState>();
        }
    }


    /// <summary>
    /// Splits personality into tens a and ones b and cycles only the tens digit through 0–9, e.g.
    /// 93 gives a=9, b=3, a becomes 10 and wraps to 0, result 3. This handler reads the commander
    /// from the table rather than from cc.
    /// </summary>
    IEnumerator IEditTensUpButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            var c = Informations.Instance.customCommanderTable[owner.customCoCtrl.selectSlot];
            var a = c.personality / 10;
            var b = c.personality % 10;
            a++;
            if (a >= 10) { a = 0; }
            c.personality = a * 10 + b;
            owner.customCoCtrl.EditCharacterShow();
            instate = true;
        }
    }

    /// <summary>
    /// Tens digit down, wrapping 0 to 9 with the ones digit unchanged, e.g. 5 gives a=-1, then 9,
    /// result 95.
    /// </summary>
    IEnumerator IEditTensDownButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            var a = cc.personality / 10;
            var b = cc.personality % 10;
            a--;
            if (a < 0) { a = 9; }
            cc.personality = a * 10 + b;
            owner.customCoCtrl.EditCharacterShow();
            instate = true;
        }
    }

    /// <summary>
    /// Ones digit up with carry into tens, so the value steps through 0–99 as one counter, e.g. 49
    /// becomes 50 and 99 becomes 0.
    /// </summary>
    IEnumerator IEditOnesUpButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            var a = cc.personality / 10;
            var b = cc.personality % 10;
            b++;
            if(b >= 10)
            {
                b = 0;
                a++;
                if (a >= 10) { a = 0; }
            }
            cc.personality = a * 10 + b;
            owner.customCoCtrl.EditCharacterShow();
            instate = true;
        }
    }

    /// <summary>
    /// Ones digit down with borrow from tens, e.g. 50 becomes 49 and 0 becomes 99.
    /// </summary>
    IEnumerator IEditOnesDownButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            var a = cc.personality / 10;
            var b = cc.personality % 10;
            b--;
            if (b < 0)
            {
                b = 9;
                a--;
                if (a < 0) { a = 9; }
            }
            cc.personality = a * 10 + b;
            owner.customCoCtrl.EditCharacterShow();
            instate = true;
        }
    }

    /// <summary>
    /// Cycles levelUpType upward through 1–4, with 4 wrapping to 1. SetAttribute is then called,
    /// and both the type panel and the attribute panel are redrawn.
    /// </summary>
    IEnumerator ILvUpTypeRightButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            cc.levelUpType++;
            if (cc.levelUpType > 4) { cc.levelUpType = 1; }
            cc.SetAttribute();
            owner.customCoCtrl.EditLvUpTypeShow();
            owner.customCoCtrl.EditAttributeShow();
            instate = true;
        }
    }

    /// <summary>
    /// Same cycle as the right button but downward, with 1 wrapping to 4.
    /// </summary>
    IEnumerator ILvUpTypeLeftButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            cc.levelUpType--;
            if (cc.levelUpType < 1) { cc.levelUpType = 4; }
            cc.SetAttribute();
            owner.customCoCtrl.EditLvUpTypeShow();
            owner.customCoCtrl.EditAttributeShow();
            instate = true;
        }
    }

    /// <summary>
    /// Calls SetAttribute again with nothing else changed, then redraws only the attribute panel.
    /// </summary>
    IEnumerator IEditRollButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            cc.SetAttribute();
            owner.customCoCtrl.EditAttributeShow();
            instate = true;
        }
    }

    IEnumerator IReplaceTalentButton()
    {
        if (instate)
        {
            instate = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            // skillType is written to the shared customCoCtrl before ChangeState, so
            // StartCustomChooseSkillState can read which kind was requested. Talent uses 0,
            // strategy 1 and tactics 2.
            owner.customCoCtrl.skillType = 0;
            owner.ChangeState<StartCustomChooseSkillState>();
        }
    }

    IEnumerator IReplacEStrategyButton()
    {
        if (instate)
        {
            instate = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            // Same path as the talent button, with skillType 1.
            owner.customCoCtrl.skillType = 1;
            owner.ChangeState<StartCustomChooseSkillState>();
        }
    }

    IEnumerator IReplaceTacticsButton()
    {
        if (instate)
        {
            instate = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            // Same path again, with skillType 2.
            owner.customCoCtrl.skillType = 2;
            owner.ChangeState<StartCustomChooseSkillState>();
        }
    }

    /// <summary>
    /// Opens the flag unit picker, following the same pattern as the portrait button.
    /// </summary>
    IEnumerator IReplaceFlagunitButtonn()
    {
        if (instate)
        {
            instate = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            owner.ChangeState<StartCustomChooseFlagUnitState>();
        }
    }

    /// <summary>
    /// Steps faveourUnitFirst upward through 1–7, skipping 3 and the value of faveourUnitSecond.
    /// For example, with First=2 and Second=4, the step skips 3 and 4 and lands on 5.
    /// </summary>
    IEnumerator IFirstLikeRightButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            cc.faveourUnitFirst++;
            if (cc.faveourUnitFirst > 7) { cc.faveourUnitFirst = 1; }
            // The loop always ends, because at most two of the seven values are excluded.
            while (cc.faveourUnitFirst == 3 || cc.faveourUnitFirst == cc.faveourUnitSecond)
            {
                cc.faveourUnitFirst++;
                if (cc.faveourUnitFirst > 7) { cc.faveourUnitFirst = 1; }
            }
            owner.customCoCtrl.EditFavoriteUnitShow();
            instate = true;
        }
    }

    /// <summary>
    /// Downward version of the step. For example, with First=1 and Second=7, it wraps to 7, skips
    /// it because it equals Second, and lands on 6.
    /// </summary>
    IEnumerator IFirstLikeLeftButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            cc.faveourUnitFirst--;
            if (cc.faveourUnitFirst < 1) { cc.faveourUnitFirst = 7; }
            while (cc.faveourUnitFirst == 3 || cc.faveourUnitFirst == cc.faveourUnitSecond)
            {
                cc.faveourUnitFirst--;
                if (cc.faveourUnitFirst < 1) { cc.faveourUnitFirst = 7; }
            }
            owner.customCoCtrl.EditFavoriteUnitShow();
            instate = true;
        }
    }

    /// <summary>
    /// Steps faveourUnitSecond upward with the same rules, skipping 3 and the value of
    /// faveourUnitFirst.
    /// </summary>
    IEnumerator ISecondLikeRightButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            cc.faveourUnitSecond++;
            if (cc.faveourUnitSecond > 7) { cc.faveourUnitSecond = 1; }
            while (cc.faveourUnitSecond == 3 || cc.faveourUnitFirst == cc.faveourUnitSecond)
            {
                cc.faveourUnitSecond++;
                if (cc.faveourUnitSecond > 7) { cc.faveourUnitSecond = 1; }
            }
            owner.customCoCtrl.EditFavoriteUnitShow();
            instate = true;
        }
    }

    /// <summary>
    /// Steps faveourUnitSecond downward, wrapping 1 to 7 and skipping 3 and the value of
    /// faveourUnitFirst.
    /// </summary>
    IEnumerator ISecondLikeLeftButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            cc.faveourUnitSecond--;
            if (cc.faveourUnitSecond < 1) { cc.faveourUnitSecond = 7; }
            while (cc.faveourUnitSecond == 3 || cc.faveourUnitFirst == cc.faveourUnitSecond)
            {
                cc.faveourUnitSecond--;
                if (cc.faveourUnitSecond < 1) { cc.faveourUnitSecond = 7; }
            }
            owner.customCoCtrl.EditFavoriteUnitShow();
            instate = true;
        }
    }

    /// <summary>
    /// Keeps the edits as they are, calls RecordController.SaveCustomCommander, and returns to the
    /// main custom commander state. backUp is not used on this path.
    /// </summary>
    IEnumerator IOkButton()
    {
        if(instate)
        {
            instate = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            RecordController.SaveCustomCommander();
            owner.ChangeState<StartCustomCoMainState>();
        }
    }

    /// <summary>
    /// Opens startCheckCtrl with the three values passed to Ask, then waits one frame at a time
    /// until a dialog button sets answer.
    /// </summary>
    IEnumerator IBackButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.startCheckCtrl.gameObject.SetActive(true);
            owner.startCheckCtrl.Ask(6108,6107,12);
            // These listeners write the result into answer.
            owner.startCheckCtrl.OKButton.onClick.AddListener(() => answer = 1);
            owner.startCheckCtrl.cancelButton.onClick.AddListener(() => answer = 0);
            // Resetting answer here is safe, because the dialog listeners cannot fire before the
            // coroutine yields.
            answer = -1;
            while (answer == -1) yield return 0;
            // The dialog listeners are removed on both paths, so a later use of startCheckCtrl
            // does not write into this state's field.
            owner.startCheckCtrl.OKButton.onClick.RemoveAllListeners();
            owner.startCheckCtrl.cancelButton.onClick.RemoveAllListeners();
            if (answer == 1)
            {
                RemoveListeners();
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);
                owner.startCheckCtrl.gameObject.SetActive(false);
                // Discarding edits replaces the slot with a new CustomCommander built from
                // customCoCtrl.backUp, rather than undoing each field.
                Informations.Instance.customCommanderTable[owner.customCoCtrl.selectSlot] = new CustomCommander(owner.customCoCtrl.backUp);
                owner.ChangeState<StartCustomCoMainState>();
            }
            else
            {
                // On cancel, the dialog closes and instate is restored. This screen's listeners
                // were never removed on this path, so editing can continue.
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                owner.startCheckCtrl.gameObject.SetActive(false);
                instate = true;
            }
        }
    }
}
