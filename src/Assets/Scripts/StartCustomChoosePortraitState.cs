/*
 * Runs the portrait-picking screen for a custom commander by wiring the tag, OK, back and portrait
 * buttons to coroutines, all guarded by the shared instate flag so only one runs at a time. Tag
 * buttons switch customCoCtrl between two portrait lists and reselect entry 0, and portrait
 * buttons change its selection. OK stores the chosen figure in the current customCommanderTable
 * slot, possibly copying a linked commander's data after a confirmation prompt. Both OK and back
 * then return to StartCustomEditState.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Rewired;

public class StartCustomChoosePortraitState : StartState
{
    /// <summary>
    /// True while the screen accepts input. Each coroutine clears it on entry, so repeated clicks
    /// or right-clicks during its 0.2 s wait are ignored, and Exit clears it so input stops once
    /// the state is left.
    /// </summary>
    private bool instate ;
    /// <summary>
    /// Result of the confirmation prompt in IOKButton: -1 while waiting, 1 for OK, 0 for cancel.
    /// </summary>
    private int answer ;

    public override void Enter()
    {
        base.Enter() ;
        owner.customCoCtrl.ChoosePortraitShow() ;
        AddPortraitListeners() ;
        instate = true ;
    }

    protected override void AddListeners()
    {
        owner.customCoCtrl.tagOriginalButton.onClick.AddListener(()=>StartCoroutine( IOriginalButton())) ;
        owner.customCoCtrl.tagHistoricalButton.onClick.AddListener(()=>StartCoroutine( IHistoricalButton())) ;
        owner.customCoCtrl.choosePortraitOKButton.onClick.AddListener(()=>StartCoroutine( IOKButton())) ;
        owner.customCoCtrl.choosePortraitBackButton.onClick.AddListener(()=>StartCoroutine( IBackButton())) ;
    }

    protected override void RemoveListeners()
    {
        owner.customCoCtrl.tagOriginalButton.onClick.RemoveAllListeners() ;
        owner.customCoCtrl.tagHistoricalButton.onClick.RemoveAllListeners() ;
        owner.customCoCtrl.choosePortraitOKButton.onClick.RemoveAllListeners() ;
        owner.customCoCtrl.choosePortraitBackButton.onClick.RemoveAllListeners() ;
    }

    public override void Exit()
    {
        instate = false ;
        base.Exit() ;
    }

    // Update is called once per frame
    private void Update()
    {
        // A right-click acts as the back button while instate is true: it plays that button's
        // click feedback and runs the same coroutine.
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
        {
            owner.customCoCtrl.choosePortraitBackButton.GetComponent<CommonButton>().Click() ;
            StartCoroutine(IBackButton()) ;
        }
    }

    private void AddPortraitListeners()
    {
        int count = owner.customCoCtrl.choosePortraitButtons.Count ;

        for (int i = 0;i < count;i++)
        {
            // s is a fresh local on each iteration, so every lambda keeps its own button. s.id is
            // read when the click happens, not when the listener is added.
            CustomPortraitButton s = owner.customCoCtrl.choosePortraitButtons[i] ;
            s.GetComponent<Button>().onClick.AddListener(()=>StartCoroutine( ISelectPortrait(s.id))) ;
        }
    }

    IEnumerator ISelectPortrait(int figureId)
    {
        if (instate)
        {
            instate = false ;
            SoundController.Instance.PlaySound("Effect/UI/buttonL") ;
    
            yield return new WaitForSeconds(0.2f) ;

            // The selection changes only after the 0.2 s pause, and input stays blocked until it
            // has changed.
            owner.customCoCtrl.SelectPortrait(figureId) ;
            
            instate = true ;
        }
    }

    IEnumerator IOriginalButton()
    {
        if (instate)
        {
            instate = false ;
            SoundController.Instance.PlaySound("Effect/UI/buttonL") ;
    
            // Switches to the list chosen by the tag, redraws it and selects its first entry.
            // After the wait, portrait handlers are registered on the buttons that
            // choosePortraitButtons holds at that point.
            owner.customCoCtrl.isOriginal = true ;
            owner.customCoCtrl.ShowPortraitList() ;
            owner.customCoCtrl.SelectPortrait(0) ;

            yield return new WaitForSeconds(0.2f) ;

            AddPortraitListeners() ;
            instate = true ;
        }
    }

    IEnumerator IHistoricalButton()
    {
        if (instate)
        {
            instate = false ;
            SoundController.Instance.PlaySound("Effect/UI/buttonL") ;
    
            owner.customCoCtrl.isOriginal = false ;
            owner.customCoCtrl.ShowPortraitList() ;
            owner.customCoCtrl.SelectPortrait(0) ;

            yield return new WaitForSeconds(0.2f) ;

            AddPortraitListeners() ;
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

            CustomFigure cf = Informations.Instance.GetCustomFigure(owner.customCoCtrl.selectFigure) ;

            // A historyCoId above 0 ties the figure to a commander and triggers the prompt. With 0
            // or less, only the figure id is stored in the slot.
            if (cf.historyCoId > 0)
            {
                owner.startCheckCtrl.gameObject.SetActive(true) ;
                owner.startCheckCtrl.Ask(6093,10,12) ;
                owner.startCheckCtrl.OKButton.onClick.AddListener(()=>answer = 1);
                owner.startCheckCtrl.cancelButton.onClick.AddListener(()=>answer = 0);
                // answer is reset only after the listeners are added. The loop then yields one
                // frame at a time until OK sets 1 or cancel sets 0, and the listeners are removed
                // before the result is used.
                answer = -1 ;
                
                while (answer == -1)
                {
                    yield return 0 ;
                }
                owner.startCheckCtrl.OKButton.onClick.RemoveAllListeners() ;
                owner.startCheckCtrl.cancelButton.onClick.RemoveAllListeners() ;
                
                if (answer == 1)
                {
                    RemoveListeners() ;
                    SoundController.Instance.PlaySound("Effect/UI/buttonH") ;
                    
                    yield return new WaitForSeconds(0.2f) ;

                    // On OK the slot is filled from the linked commander. For example, historyCoId
                    // 5 copies commander 5's name, info and speech lines through LanguageCollect,
                    // along with its stats and skills. The figure and both favoured units come
                    // from the custom figure instead.
                    CustomCommander cc = Informations.Instance.customCommanderTable[owner.customCoCtrl.selectSlot] ;
                    Commander co = Informations.Instance.GetCommander(cf.historyCoId) ;

                    cc.figure = cf.id ;
                    cc.name = LanguageCollect.Instance.GetMenuName(co.name) ;
                    cc.info = LanguageCollect.Instance.GetMenuName(co.info) ;
                    cc.personality = co.personality ;
                    cc.levelUpType = co.levelUpType ;
                    cc.military = co.military ;
                    cc.intellect = co.intellect ;
                    cc.admin = co.admin ;
                    cc.talent = co.talent ;
                    cc.strategy = co.strategy ;
                    cc.tactics = co.tactics ;
                    cc.flagUnit = co.flagUnit ;
                    cc.stratgeySpeeking = LanguageCollect.Instance.GetMenuName(co.strategySpeeking) ;
                    cc.tacticsSpeaking = LanguageCollect.Instance.GetMenuName(co.tacticsSpeaking) ;
                    cc.faveourUnitFirst = cf.faveourUnitFirst ;
                    cc.faveourUnitSecond = cf.faveourUnitSecond ;
                }
                else
                {
                    // On cancel only the figure id is written, and the slot's other fields stay as
                    // they were.
                    SoundController.Instance.PlaySound("Effect/UI/buttonCancel") ;
                    yield return new WaitForSeconds(0.2f) ;
                    Informations.Instance.customCommanderTable[owner.customCoCtrl.selectSlot].figure = owner.customCoCtrl.selectFigure ;
                }
                
                owner.startCheckCtrl.gameObject.SetActive(false) ;
            }
            else
            {
                Informations.Instance.customCommanderTable[owner.customCoCtrl.selectSlot].figure = owner.customCoCtrl.selectFigure ;
            }
            
            // instate is left false here, so this screen takes no more input after the state
            // change.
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
