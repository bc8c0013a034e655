/*
 * Runs the strategy map's save screen. Enter shows the save/load panel and wires every slot button
 * to SelectSlot, AddListeners wires the quick-slot, save and back buttons, and RemoveListeners
 * clears all of them. ISaveGame writes straight to an empty manual slot but asks for confirmation
 * in the dialogue panel before it overwrites an existing file. instate lets only one handler run
 * at a time, and answer carries the overwrite reply between the dialogue buttons, the waiting
 * coroutine and the right-click handling in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StrategySaveState : StrategyState
{
    private bool instate;       //当前状态正执行时的输入反馈标记
    /// <summary>
    /// Holds -1 while the overwrite prompt waits; Update treats that value as a request to cancel
    /// the prompt.
    /// </summary>
    private int answer;      //特殊情况的多面对话回应标记（存档覆盖，删除存档）


    public override void Enter()
    {
        base.Enter();
        instate = true;
        owner.saveLoadCtrl.gameObject.SetActive(true);
        owner.saveLoadCtrl.Show(true);
        // Slots run from 0 through saveSoltNum inclusive, so there are saveSoltNum + 1 slot
        // buttons; num is copied so that each lambda keeps its own index.
        for (int i = 0; i <= Informations.saveSoltNum; i++) 
        {
            int num = i;
            owner.saveLoadCtrl.slots[i].GetComponent<Button>().onClick.AddListener(() => 
            {
                SelectSlot(num);
            });
        }
    }
       
    protected override void AddListeners()
    {
        owner.saveLoadCtrl.setQuickButton.onClick.AddListener(SetQuick);
        owner.saveLoadCtrl.saveLoadButton.onClick.AddListener(() =>
        {
            StartCoroutine(ISaveGame());
        });
        owner.saveLoadCtrl.backButton.onClick.AddListener(() =>
        {
            StartCoroutine(IBackButton());
        });
    }

    protected override void RemoveListeners()
    {
        // Skipped when saveLoadCtrl is missing; the slot listeners added in Enter are cleared here
        // as well.
        if (owner.saveLoadCtrl != null)
        {
            owner.saveLoadCtrl.setQuickButton.onClick.RemoveAllListeners();
            owner.saveLoadCtrl.saveLoadButton.onClick.RemoveAllListeners();
            owner.saveLoadCtrl.backButton.onClick.RemoveAllListeners();
            for (int i = 0; i <= Informations.saveSoltNum; i++)
            {
                int num = i;
                owner.saveLoadCtrl.slots[num].GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }
    }

    public override void Exit()
    {
        owner.saveLoadCtrl.gameObject.SetActive(false);
        base.Exit();
    }
    private void Update()
    {
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            // A right click cancels a pending overwrite prompt; otherwise it acts as back, but
            // only when no handler is running.
            if (answer == -1)
            {
                owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
                answer = 0;
            }
            //界面存在的情况下才能执行相应右键功能
            else
            {
                if (instate)
                {
                    owner.saveLoadCtrl.backButton.GetComponent<CommonButton>().Click();
                    StartCoroutine(IBackButton());
                }
            }
        }
    }

    private void SetQuick()
    {
        // Does nothing if the selected slot is already the quick slot; otherwise it records and
        // saves the choice, puts the quick marker on that one slot, and shows the quick-load
        // button only if RecordController reports a quick save.
        if (Controller.quickSaveSlot != owner.saveLoadCtrl.selectOrder)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            Controller.quickSaveSlot = owner.saveLoadCtrl.selectOrder;
            RecordController.SaveConfig();
            for (int i = 0; i <= Informations.saveSoltNum; i++)
            {
                int num = i;
                owner.saveLoadCtrl.slots[i].quick.gameObject.SetActive(num == Controller.quickSaveSlot);
            }
            owner.mainCtrl.quickLoadButton.gameObject.SetActive(RecordController.CheckQuickSave());
        }
    }

   

    private IEnumerator IBackButton()
    {
        if (instate)
        {
            instate = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.ChangeState<StrategyMainState>();
        }
    }

    private IEnumerator ISaveGame()
    {
        int slotOrder = owner.saveLoadCtrl.selectOrder;
        //当前是有效的手动存档位，且状态为正常
        if (slotOrder > 0 && slotOrder <= Informations.saveSoltNum && instate)
        {
            // Slot 0, slots above saveSoltNum and clicks made while another handler runs are all
            // rejected.
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            // The file name comes from the slot number: slot 3 checks
            // persistentDataPath/savedata3.cg2, and whether that file exists decides whether a
            // prompt is needed.
            string fileName = "savedata" + slotOrder + ".cg2";
            string path = Application.persistentDataPath + "/" + fileName;
            //当前存档为空档
            if (!System.IO.File.Exists(path))
            {
                RecordController.SaveGame(slotOrder);
                owner.saveLoadCtrl.slots[slotOrder].Show(slotOrder);
            }
            //当前存档有内容
            else
            {
                //弹出提示
                string saveName = LanguageCollect.Instance.GetMenuName(59) + slotOrder;
                // The prompt names the slot with menu text 59 followed by the slot number.
                string tipMsg = LanguageCollect.Instance.GetMenuName(3981, saveName);
                Faction player = Informations.Instance.GetFaction(Controller.playFaction);
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), tipMsg, 612, 12));

                answer = -1;

                owner.dialogueCtrl.okButton.onClick.AddListener(() =>
                {
                    answer = 1;
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
                {
                    answer = 0;
                });
                // Yields one frame at a time until OK, cancel or a right click sets answer.
                while (answer == -1)
                {
                    yield return 0;
                }
                owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
                owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                if (answer == 1)
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    RecordController.SaveGame(slotOrder);
                    owner.saveLoadCtrl.slots[slotOrder].Show(slotOrder);
                }
                else
                {
                    // On cancel nothing is written; the selection is cleared through
                    // SelectSlot(-1) and the tip text is reset.
                    SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                    owner.saveLoadCtrl.saveLoadButton.GetComponent<CommonButton>().Enable(false);
                    SelectSlot(-1);
                    owner.saveLoadCtrl.tipText.text = LanguageCollect.Instance.GetMenuName(53);
                }
            }
            // Both the direct-save path and the prompt path end here, closing the dialogue panel
            // and accepting input again.
            yield return new WaitForSeconds(0.2f);
            owner.dialogueCtrl.talkUI.SetActive(false);
            instate = true;
        }
    }

    private void SelectSlot(int num)
    {
        // The select sound plays only when the choice changes, and the save button is enabled for
        // any num except 0, which matches ISaveGame's rejection of slot 0.
        if (owner.saveLoadCtrl.selectOrder != num)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            owner.saveLoadCtrl.SelectSlot(num, true);
        }
        owner.saveLoadCtrl.saveLoadButton.GetComponent<CommonButton>().Enable(num != 0);
    }
}
