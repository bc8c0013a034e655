/*
 * Drives the main custom-commander menu. Twenty slot buttons choose the selected commander, and
 * new and edit both store a copy of the slot's entry before opening StartCustomEditState. Delete
 * asks for confirmation before clearing and saving the slot, and back closes the menu and returns
 * to StartMainState. A shared instate flag blocks input during each action, and answer carries the
 * delete prompt's result, which a right-click can also set to cancel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Rewired;

public class StartCustomCoMainState : StartState
{
    private bool instate ;
    /// <summary>
    /// Delete prompt result: -1 while waiting, 1 for OK, 0 for cancel. It starts at 0, so the
    /// right-click cancel in Update fires only while a prompt is open.
    /// </summary>
    private int answer ;

    public override void Enter()
    {
        base.Enter() ;
        owner.customCoCtrl.gameObject.SetActive(true) ;
        owner.customCoCtrl.MainShow() ;
        instate = true ;
    }

    protected override void AddListeners()
    {
        owner.customCoCtrl.newButton.onClick.AddListener(()=>StartCoroutine( IEditButton())) ;
        owner.customCoCtrl.editButton.onClick.AddListener(()=>StartCoroutine( IEditButton())) ;
        owner.customCoCtrl.deleteButton.onClick.AddListener(()=>StartCoroutine( IDeleteButton())) ;
        owner.customCoCtrl.mainBackButton.onClick.AddListener(()=>StartCoroutine( IBackButton())) ;

        // Exactly 20 slot buttons get handlers, so customCommanderButtons needs at least 20
        // entries. temp copies i because the for-loop variable is shared by every lambda;
        // capturing i directly would pass 20 to all of them.
        for (int i = 0 ; i < 20 ; i++)
        {
            int temp = i ;
            owner.customCoCtrl.customCommanderButtons[i].onClick.AddListener(()=>StartCoroutine( ISelectCommanderButton(temp))) ;
        }
    }

    protected override void RemoveListeners()
    {
        owner.customCoCtrl.newButton.onClick.RemoveAllListeners() ;
        owner.customCoCtrl.editButton.onClick.RemoveAllListeners() ;
        owner.customCoCtrl.deleteButton.onClick.RemoveAllListeners() ;
        owner.customCoCtrl.mainBackButton.onClick.RemoveAllListeners() ;

        for (int i = 0 ; i < 20 ; i++)
        {
            owner.customCoCtrl.customCommanderButtons[i].onClick.RemoveAllListeners() ;
        }
    }

    public override void Exit()
    {
        instate = false ;
        base.Exit() ;
    }

    // Update is called once per frame
    private void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            if (instate)
            {
                owner.customCoCtrl.mainBackButton.GetComponent<CommonButton>().Click() ;
                StartCoroutine(IBackButton()) ;
            }
            else
            {
                // While input is blocked, a right-click cancels only a waiting delete prompt
                // (answer -1). It plays the cancel button's feedback and sets answer to 0, which
                // ends the wait loop in IDeleteButton.
                if (answer == -1)
                {
                    owner.startCheckCtrl.cancelButton.GetComponent<CommonButton>().Click() ;
                    answer = 0 ;
                }
            }
        }
    }

    IEnumerator ISelectCommanderButton(int order)
    {
        if (instate)
        {
            instate = false ;
            SoundController.Instance.PlaySound("Effect/UI/buttonL") ;
    
            yield return new WaitForSeconds(0.2f) ;

            owner.customCoCtrl.SelectCommander(order) ;
            
            instate = true ;
        }
    }

    IEnumerator IEditButton()
    {
        if (instate)
        {
            instate = false ;
            SoundController.Instance.PlaySound("Effect/UI/buttonH") ;
            
            yield return new WaitForSeconds(0.2f) ;

            CustomCommander cc = Informations.Instance.customCommanderTable[owner.customCoCtrl.selectSlot] ;
            // Stores a CustomCommander built from the slot's current entry in backUp before
            // editing starts; new and edit both take this path.
            owner.customCoCtrl.backUp = new CustomCommander(cc) ;

            owner.ChangeState<StartCustomEditState>() ;
        }
    }

    IEnumerator IDeleteButton()
    {
        if (instate)
        {
            instate = false ;
            SoundController.Instance.PlaySound("Effect/UI/buttonH") ;
            
            yield return new WaitForSeconds(0.2f) ;

            owner.startCheckCtrl.gameObject.SetActive(true) ;
            owner.startCheckCtrl.Ask(6080,6079,12) ;
            owner.startCheckCtrl.OKButton.onClick.AddListener(()=>answer = 1);
            owner.startCheckCtrl.cancelButton.onClick.AddListener(()=>answer = 0);
            answer = -1 ;
            
            while (answer == -1)
            {
                yield return 0 ;
            }
            owner.startCheckCtrl.OKButton.onClick.RemoveAllListeners() ;
            owner.startCheckCtrl.cancelButton.onClick.RemoveAllListeners() ;
            
            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH") ;
                yield return new WaitForSeconds(0.2f) ;

                owner.startCheckCtrl.gameObject.SetActive(false) ;

                // On OK the slot is replaced by a fresh CustomCommander, saved through
                // RecordController, and the list is redrawn. Both branches hide the prompt and
                // re-enable input.
                Informations.Instance.customCommanderTable[owner.customCoCtrl.selectSlot] = new CustomCommander() ;
                RecordController.SaveCustomCommander() ;
                owner.customCoCtrl.MainShow() ;
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel") ;
                
                yield return new WaitForSeconds(0.2f) ;

                owner.startCheckCtrl.gameObject.SetActive(false) ;
            }

            instate = true ;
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

            // Hides the custom-commander panel and tipBack before switching to StartMainState.
            owner.customCoCtrl.gameObject.SetActive(false) ;
            owner.tipBack.SetActive(false) ;
            owner.ChangeState<StartMainState>() ;
        }
    }
}
