/*
 * Runs the skill-picking screen. Skill buttons set customCoCtrl's selection, OK writes that
 * selection into one field of the current customCommanderTable slot, and back leaves the slot
 * unchanged; both then return to StartCustomEditState. The instate flag blocks all input while any
 * coroutine is in its wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Rewired;

public class StartCustomChooseSkillState : StartState
{
    /// <summary>
    /// True while input is accepted. It is cleared during each coroutine's 0.2 s wait and on Exit.
    /// </summary>
    private bool instate ;

    public override void Enter()
    {
        base.Enter() ;
        instate = true ;
        owner.customCoCtrl.ChooseSkillShow() ;
        SkillAddListeners() ;
    }

    protected override void AddListeners()
    {
        owner.customCoCtrl.chooseSkillOKButton.onClick.AddListener(()=>StartCoroutine( IOKButton())) ;
        owner.customCoCtrl.chooseSkillBackButton.onClick.AddListener(()=>StartCoroutine( IBackButton())) ;
    }

    protected override void RemoveListeners()
    {
        owner.customCoCtrl.chooseSkillOKButton.onClick.RemoveAllListeners() ;
        owner.customCoCtrl.chooseSkillBackButton.onClick.RemoveAllListeners() ;
    }

    public override void Exit()
    {
        instate = false ;
        base.Exit() ;
    }

    // Update is called once per frame
    private void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
        {
            owner.customCoCtrl.chooseSkillBackButton.GetComponent<CommonButton>().Click() ;
            StartCoroutine(IBackButton()) ;
        }
    }

    private void SkillAddListeners()
    {
        int count = owner.customCoCtrl.chooseSkillButtons.Count ;

        for (int i = 0;i < count;i++)
        {
            // skillId is copied into a per-iteration local, so each listener keeps the id its
            // button had when the listener was added.
            int skillId = owner.customCoCtrl.chooseSkillButtons[i].id ;
            owner.customCoCtrl.chooseSkillButtons[i].GetComponent<Button>().onClick.AddListener(()=>StartCoroutine( IChooseSkill(skillId))) ;
        }
    }

    IEnumerator IChooseSkill(int skillId)
    {
        if (instate)
        {
            instate = false ;
            SoundController.Instance.PlaySound("Effect/UI/buttonL") ;

            // The selection changes at once, and the following wait only blocks further input.
            owner.customCoCtrl.SelectSkill(skillId) ;
    
            yield return new WaitForSeconds(0.2f) ;
            
            instate = true ;
        }
    }

    IEnumerator IOKButton()
    {
        if (instate)
        {
            instate = false ;
            RemoveListeners() ;
            SoundController.Instance.PlaySound("Effect/UI/buttonH") ;
            
            yield return new WaitForSeconds(0.2f) ;

            CustomCommander cc = Informations.Instance.customCommanderTable[owner.customCoCtrl.selectSlot] ;

            // skillType picks the field to write: 0 talent, 1 strategy, 2 tactics. Any other value
            // writes nothing but still leaves the screen.
            switch (owner.customCoCtrl.skillType)
            {
            case 0:
                cc.talent = owner.customCoCtrl.selectSkill ;
                break;
            case 1:
                cc.strategy = owner.customCoCtrl.selectSkill ;
                break;
            case 2:
                cc.tactics = owner.customCoCtrl.selectSkill ;
                break;
            }
            
            owner.ChangeState<StartCustomEditState>() ;
        }
    }

    IEnumerator IBackButton()
    {
        if (instate)
        {
            instate = false ;
            RemoveListeners() ;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel") ;
            
            yield return new WaitForSeconds(0.2f) ;

            owner.ChangeState<StartCustomEditState>() ;
        }
    }
}
