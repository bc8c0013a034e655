/*
 * Runs the skill-chip screen for the commander of the fleet on owner.selectPoint: fitting chips
 * into six slots, removing them, making new chips and recycling spare ones for gold. Enter caches
 * that fleet and shows the panel. AddListeners binds the back and slot buttons, while InitButton
 * binds making, tag filters and chip buttons only for the player's fleet. Each handler is a
 * coroutine that clears inState, plays a sound, waits 0.2 s, works, then sets inState again, so
 * clicks are handled one at a time. Picking a chip or slot reads the controller's selectStatus to
 * rebind remove, recycle and implant, and recycling waits on a confirm dialog through answer.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

using Rewired;

public class StrategyFleetSkillState : StrategyState
{
    /// <summary>
    /// Fleet on the tile at owner.selectPoint when the state was entered; IImplant and IRemove edit
    /// the skills of this fleet's commander.
    /// </summary>
    private Fleet currentfleet;

    /// <summary>
    /// Recycle dialog result: -1 while waiting, 1 for OK, 0 for cancel or right click; it starts at
    /// 0, so Update's dialog check stays idle until IRecycle sets -1.
    /// </summary>
    private int answer;
    /// <summary>
    /// True when no handler is running; each coroutine clears it on entry and restores it at its
    /// end, except IBackButton, which leaves it false while the state is left.
    /// </summary>
    private bool inState;

    public override void Enter()
    {
        base.Enter();

        inState = true;
        //艦隊重製備份
        currentfleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
        //顯示指揮官頁面
        owner.CommanderSkillChipCtrl.gameObject.SetActive(true);
        owner.CommanderSkillChipCtrl.Show(currentfleet);

        // Must run after currentfleet is set, since it checks that fleet's faction.
        InitButton();

        owner.isCamControll = false;
    }

    /// <summary>
    /// Back and slot buttons are bound whatever the fleet's faction; the chip, make and tag buttons
    /// come from InitButton.
    /// </summary>
    protected override void AddListeners()
    {
        owner.CommanderSkillChipCtrl.backButton.onClick.AddListener(() =>
        {
            this.StartCoroutine(IBackButton());
        });

        // The slot count is fixed at six here and in RemoveListeners, so chipSlots needs at least
        // six entries; order is a per-iteration copy so each lambda keeps its own slot index.
        for (int i = 0; i < 6; ++i)
        {
            int order = i;

            owner.CommanderSkillChipCtrl.chipSlots[i].onClick.AddListener(() =>
            {
                this.StartCoroutine(ISelectSlot(order));
            });
        }
    }

    /// <summary>
    /// Clears the buttons bound by AddListeners, InitButton and the chip and slot selections.
    /// </summary>
    protected override void RemoveListeners()
    {
        owner.CommanderSkillChipCtrl.backButton.onClick.RemoveAllListeners();

        owner.CommanderSkillChipCtrl.makeBioChipButton.onClick.RemoveAllListeners();

        owner.CommanderSkillChipCtrl.makeSkillChipButton.onClick.RemoveAllListeners();

        owner.CommanderSkillChipCtrl.implantButton.onClick.RemoveAllListeners();

        owner.CommanderSkillChipCtrl.recycleButton.onClick.RemoveAllListeners();

        owner.CommanderSkillChipCtrl.removeButton.onClick.RemoveAllListeners();

        owner.CommanderSkillChipCtrl.tagAllButton.onClick.RemoveAllListeners();
        owner.CommanderSkillChipCtrl.tagLevel1Button.onClick.RemoveAllListeners();
        owner.CommanderSkillChipCtrl.tagLevel2Button.onClick.RemoveAllListeners();
        owner.CommanderSkillChipCtrl.tagLevel3Button.onClick.RemoveAllListeners();
        owner.CommanderSkillChipCtrl.tagBioChipButton.onClick.RemoveAllListeners();

        for (int i = 0; i < 6; ++i)
        {
            owner.CommanderSkillChipCtrl.chipSlots[i].onClick.RemoveAllListeners();
        }
    }

    public override void Exit()
    {
        inState = false;

        base.Exit();
    }

    // Update is called once per frame
    void Update()
    {
        // Right click mirrors the back button: the button's CommonButton is clicked and
        // IBackButton is started.
        if (inState)
        {
            if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") == true)
            {
                owner.CommanderSkillChipCtrl.backButton.GetComponent<CommonButton>().Click();
                this.StartCoroutine(IBackButton());
            }
        }

        //answer為選項，-1代表詢問宣告用視窗
        if (answer == -1)
        {
            // answer is -1 only while IRecycle waits on its dialog, when inState is false, so a
            // right click counts as cancel and setting 0 ends IRecycle's wait loop.
            if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") == true)
            {
                owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
                answer = 0;
            }
        }
    }

    /// <summary>
    /// For another faction's fleet nothing here is bound, so making chips, filtering and picking
    /// chips do nothing.
    /// </summary>
    private void InitButton()
    {
        //只有玩家操控的指揮官可操作
        if (currentfleet.faction == Controller.playFaction)
        {
            owner.CommanderSkillChipCtrl.makeBioChipButton.onClick.AddListener(() =>
            {
                this.StartCoroutine(IMakeBioChipButton());
            });

            owner.CommanderSkillChipCtrl.makeSkillChipButton.onClick.AddListener(() =>
            {
                this.StartCoroutine(IMakeSkillChipButton());
            });

            // Tag buttons pass 0 for all chips, 1 to 3 for the level buttons and 4 for bio chips;
            // ITagButton stores the value as chipTag.
            owner.CommanderSkillChipCtrl.tagAllButton.onClick.AddListener(() =>
            {
                this.StartCoroutine(ITagButton(0));
            });

            owner.CommanderSkillChipCtrl.tagLevel1Button.onClick.AddListener(() =>
            {
                this.StartCoroutine(ITagButton(1));
            });

            owner.CommanderSkillChipCtrl.tagLevel2Button.onClick.AddListener(() =>
            {
                this.StartCoroutine(ITagButton(2));
            });

            owner.CommanderSkillChipCtrl.tagLevel3Button.onClick.AddListener(() =>
            {
                this.StartCoroutine(ITagButton(3));
            });

            owner.CommanderSkillChipCtrl.tagBioChipButton.onClick.AddListener(() =>
            {
                this.StartCoroutine(ITagButton(4));
            });

            // Chip buttons are bound by list position, and ISelectChip receives that position, not
            // the chip id.
            int count = owner.CommanderSkillChipCtrl.factionChips.Count;
            for (int i = 0; i < count; ++i)
            {
                int order = i;

                owner.CommanderSkillChipCtrl.factionChips[i].onClick.AddListener(() =>
                {
                    this.StartCoroutine(ISelectChip(order));
                });
            }
        }
    }

    /// <summary>
    /// 返回按鈕
    /// </summary>
    /// <returns></returns>
    private IEnumerator IBackButton()
    {
        // inState stays false from here on, so no more input is taken. The next state is
        // StrategyFleetMainState with its point reselected when a fleet is still selected,
        // otherwise StrategyMainState.
        if (inState)
        {
            inState = false;

            RemoveListeners();

            //按下取消按鈕音效
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

            yield return new WaitForSeconds(0.2f);

            owner.CommanderSkillChipCtrl.gameObject.SetActive(false);

            if (owner.selectFleet != null)
            {
                owner.selectPoint = owner.selectFleet.point;

                owner.SelectFleetShow(true);

                owner.ChangeState<StrategyFleetMainState>();
            }
            else
            {
                owner.ChangeState<StrategyMainState>();
            }
        }
    }

    /// <summary>
    /// 製作人工技能晶片按鈕
    /// </summary>
    /// <returns></returns>
    private IEnumerator IMakeSkillChipButton()
    {
        // A makeId above 0 shows the made chip, refreshes the player panel and rebinds the chip
        // buttons by position; otherwise only inState is restored.
        if (inState)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            int makeId = Informations.Instance.GetFaction(Controller.playFaction).MakeSkillChip();

            if (makeId > 0)
            {
                owner.CommanderSkillChipCtrl.MakeChipShow(makeId);
                owner.CommanderSkillChipCtrl.ShowPlayer();

                int count = owner.CommanderSkillChipCtrl.factionChips.Count;
                for (int i = 0; i < count; ++i)
                {
                    int order = i;

                    owner.CommanderSkillChipCtrl.factionChips[i].onClick.AddListener(() =>
                    {
                        this.StartCoroutine(ISelectChip(order));
                    });
                }
            }

            inState = true;
        }
    }

    /// <summary>
    /// 製作生物晶片按鈕
    /// </summary>
    /// <returns></returns>
    private IEnumerator IMakeBioChipButton()
    {
        // Same flow as IMakeSkillChipButton, using MakeBioChip.
        if (inState)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            int makeId = Informations.Instance.GetFaction(Controller.playFaction).MakeBioChip();

            if (makeId > 0)
            {
                owner.CommanderSkillChipCtrl.MakeChipShow(makeId);
                owner.CommanderSkillChipCtrl.ShowPlayer();

                int count = owner.CommanderSkillChipCtrl.factionChips.Count;
                for (int i = 0; i < count; ++i)
                {
                    int order = i;

                    owner.CommanderSkillChipCtrl.factionChips[i].onClick.AddListener(() =>
                    {
                        this.StartCoroutine(ISelectChip(order));
                    });
                }
            }

            inState = true;
        }
    }

    /// <summary>
    /// 標記晶片按鈕
    /// </summary>
    /// <param name="order">順序[0.全]</param>
    /// <returns></returns>
    private IEnumerator ITagButton(int order)
    {
        // chipTag is set before CheckTag so the list is refiltered by the new tag, and the chip
        // buttons are then bound again by position.
        if (inState)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            owner.CommanderSkillChipCtrl.chipTag = order;

            owner.CommanderSkillChipCtrl.CheckTag();

            yield return new WaitForSeconds(0.2f);

            int count = owner.CommanderSkillChipCtrl.factionChips.Count;
            for (int i = 0; i < count; ++i)
            {
                int chipOrder = i;

                owner.CommanderSkillChipCtrl.factionChips[i].onClick.AddListener(() =>
                {
                    this.StartCoroutine(ISelectChip(chipOrder));
                });
            }

            inState = true;
        }
    }

    /// <summary>
    /// 選擇任一晶片
    /// </summary>
    /// <param name="order">順序</param>
    /// <returns></returns>
    private IEnumerator ISelectChip(int order)
    {
        // SelectChip updates the controller's selection and selectStatus, which picks the action
        // buttons: 1 binds remove for the selected slot, 2 binds recycle, and 3 binds recycle and
        // implant.
        if (inState)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.CommanderSkillChipCtrl.SelectChip(order);

            int id = owner.CommanderSkillChipCtrl.factionChips[order].GetComponent<ChipButton>().id;

            // slotOrder is captured now, so remove and implant act on the slot selected at this
            // moment; recycle and implant read chipSelected only when clicked.
            int slotOrder = owner.CommanderSkillChipCtrl.slotSelected;

            //填充
            if (owner.CommanderSkillChipCtrl.selectStatus == 1)
            {
                owner.CommanderSkillChipCtrl.removeButton.onClick.RemoveAllListeners();
                owner.CommanderSkillChipCtrl.removeButton.onClick.AddListener(() =>
                {
                    this.StartCoroutine(IRemove(slotOrder));
                });
            }
            //回收
            else if (owner.CommanderSkillChipCtrl.selectStatus == 2)
            {
                owner.CommanderSkillChipCtrl.recycleButton.onClick.RemoveAllListeners();
                owner.CommanderSkillChipCtrl.recycleButton.onClick.AddListener(() =>
                {
                    this.StartCoroutine(IRecycle(owner.CommanderSkillChipCtrl.chipSelected));
                });
            }
            else if (owner.CommanderSkillChipCtrl.selectStatus == 3)
            {
                owner.CommanderSkillChipCtrl.recycleButton.onClick.RemoveAllListeners();
                owner.CommanderSkillChipCtrl.recycleButton.onClick.AddListener(() =>
                {
                    this.StartCoroutine(IRecycle(owner.CommanderSkillChipCtrl.chipSelected));
                });

                owner.CommanderSkillChipCtrl.implantButton.onClick.RemoveAllListeners();
                owner.CommanderSkillChipCtrl.implantButton.onClick.AddListener(() =>
                {
                    this.StartCoroutine(IImplant(owner.CommanderSkillChipCtrl.chipSelected, slotOrder));
                });
            }

            inState = true;
        }
    }

    /// <summary>
    /// 選擇任一槽
    /// </summary>
    /// <param name="order">順序</param>
    /// <returns></returns>
    private IEnumerator ISelectSlot(int order)
    {
        if (inState)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            SelectSlot(order);

            inState = true;
        }
    }

    /// <summary>
    /// 選擇任一槽
    /// </summary>
    /// <param name="order">順序</param>
    private void SelectSlot(int order)
    {
        // Called by ISelectSlot and again after IImplant and IRemove change a slot, so the action
        // buttons match its new content. chipId stays -1 when chipSelected is below 0, and recycle
        // and implant are rebound only for a chip id above 0.
        owner.CommanderSkillChipCtrl.SelectSlot(order);

        int chipId = -1;
        if (owner.CommanderSkillChipCtrl.chipSelected >= 0)
        {
            chipId = owner.CommanderSkillChipCtrl.factionChips[owner.CommanderSkillChipCtrl.chipSelected].GetComponent<ChipButton>().id;
        }

        int slotOrder = owner.CommanderSkillChipCtrl.slotSelected;

        if (owner.CommanderSkillChipCtrl.selectStatus == 1)
        {
            owner.CommanderSkillChipCtrl.removeButton.onClick.RemoveAllListeners();
            owner.CommanderSkillChipCtrl.removeButton.onClick.AddListener(() =>
            {
                this.StartCoroutine(IRemove(slotOrder));
            });
        }
        else if (owner.CommanderSkillChipCtrl.selectStatus == 2 && chipId > 0)
        {
            owner.CommanderSkillChipCtrl.recycleButton.onClick.RemoveAllListeners();
            owner.CommanderSkillChipCtrl.recycleButton.onClick.AddListener(() =>
            {
                this.StartCoroutine(IRecycle(owner.CommanderSkillChipCtrl.chipSelected));
            });
        }
        else if (owner.CommanderSkillChipCtrl.selectStatus == 3 && chipId > 0)
        {
            owner.CommanderSkillChipCtrl.recycleButton.onClick.RemoveAllListeners();
            owner.CommanderSkillChipCtrl.recycleButton.onClick.AddListener(() =>
            {
                this.StartCoroutine(IRecycle(owner.CommanderSkillChipCtrl.chipSelected));
            });

            owner.CommanderSkillChipCtrl.implantButton.onClick.RemoveAllListeners();
            owner.CommanderSkillChipCtrl.implantButton.onClick.AddListener(() =>
            {
                this.StartCoroutine(IImplant(owner.CommanderSkillChipCtrl.chipSelected, slotOrder));
            });
        }
    }

    /// <summary>
    /// 植入技能晶片
    /// </summary>
    /// <param name="slotOrder"></param>
    /// <returns></returns>
    private IEnumerator IImplant(int chipOrder, int slotOrder)
    {
        // Stocks are indexed by chipId - 1. Implanting id 5 into slot 2 lowers player.chips[4] by
        // one and sets commander.skills[2] to 5.
        if (inState)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            Commander commander = Informations.Instance.GetCommander(currentfleet.commander);

            int chipId = owner.CommanderSkillChipCtrl.factionChips[chipOrder].GetComponent<ChipButton>().id;

            player.chips[chipId - 1]--;
            commander.skills[slotOrder] = chipId;

            owner.CommanderSkillChipCtrl.chipSlots[slotOrder].GetComponent<ChipSlotButton>().Show(commander, slotOrder);
            owner.CommanderSkillChipCtrl.CheckTag();

            int count = owner.CommanderSkillChipCtrl.factionChips.Count;
            for (int i = 0; i < count; ++i)
            {
                int order = i;

                owner.CommanderSkillChipCtrl.factionChips[i].onClick.AddListener(() =>
                {
                    this.StartCoroutine(ISelectChip(order));
                });
            }

            // The chip selection is reset to -1 before SelectSlot rebinds the action buttons for
            // the filled slot.
            owner.CommanderSkillChipCtrl.chipSelected = -1;

            SelectSlot(slotOrder);

            inState = true;
        }
    }

    /// <summary>
    /// 移除技能晶片
    /// </summary>
    /// <param name="slotOrder"></param>
    /// <returns></returns>
    private IEnumerator IRemove(int slotOrder)
    {
        // A slot value of 0 marks it empty, and the removed chip returns to the player's stock at
        // chipId - 1.
        if (inState)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            Commander commander = Informations.Instance.GetCommander(currentfleet.commander);

            int chipId = commander.skills[slotOrder];

            player.chips[chipId - 1]++;
            commander.skills[slotOrder] = 0;

            owner.CommanderSkillChipCtrl.chipSlots[slotOrder].GetComponent<ChipSlotButton>().Show(commander, slotOrder);
            owner.CommanderSkillChipCtrl.CheckTag();

            //去除技能晶片的資源消耗
            if (chipId <= 60)
            {
                // Removal costs removeChipCost: from learningPoint for chip ids up to 60, from
                // alienKnowledge above that. For example, removing id 61 lowers alienKnowledge.
                player.learningPoint -= Informations.removeChipCost;
            }
            else
            {
                player.alienKnowledge -= Informations.removeChipCost;
            }

            // ShowPlayer refreshes the player panel before the chip buttons are rebound and
            // SelectSlot resets the action buttons for the now empty slot.
            owner.CommanderSkillChipCtrl.ShowPlayer();

            int count = owner.CommanderSkillChipCtrl.factionChips.Count;
            for (int i = 0; i < count; ++i)
            {
                int order = i;

                owner.CommanderSkillChipCtrl.factionChips[i].onClick.AddListener(() =>
                {
                    this.StartCoroutine(ISelectChip(order));
                });
            }

            SelectSlot(slotOrder);

            inState = true;
        }
    }

    /// <summary>
    /// 回收晶片
    /// </summary>
    /// <returns></returns>
    private IEnumerator IRecycle(int chipOrder)
    {
        // Asks for confirmation first: the dialog coroutine is awaited, OK and cancel are bound to
        // set answer, and answer is set to -1 so the loop below polls every frame until a button
        // or Update's right click sets it.
        if (inState)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);

            int chipId = owner.CommanderSkillChipCtrl.factionChips[chipOrder].GetComponent<ChipButton>().id;

            string chipName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(chipId).name);

            string retrieveText = LanguageCollect.Instance.GetMenuName(4052,
                LanguageCollect.Instance.GetMenuName(player.leaderTitle), chipName);

            yield return this.StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), retrieveText, 10, 12));

            owner.dialogueCtrl.okButton.onClick.AddListener(() =>
            {
                answer = 1;
            });
            //關閉視窗
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
            {
                answer = 0;
            });

            answer = -1;

            while (answer == -1)
            {
                yield return 0;
            }
            //刪除所有監聽事件
            owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
            // Both dialog buttons lose their listeners as soon as an answer arrives, so they
            // cannot fire into a later dialog.
            owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();

            if (answer == 1)
            {
                //回收晶片音效
                SoundController.Instance.PlaySound("Effect/UI/buttonH");

                yield return new WaitForSeconds(0.2f);

                owner.dialogueCtrl.talkUI.SetActive(false);

                // The chip's retrieve value goes to the player's gold and to the
                // Informations.retrieveGold total, and one chip leaves the stock.
                int gold = Informations.Instance.GetChipSkill(chipId).retrieve;

                player.gold += gold;
                Informations.Instance.retrieveGold += gold;

                player.chips[chipId - 1]--;

                owner.CommanderSkillChipCtrl.CheckTag();

                //顯示剩餘金額
                owner.mainCtrl.ShowResource();

                int count = owner.CommanderSkillChipCtrl.factionChips.Count;
                for (int i = 0; i < count; ++i)
                {
                    int order = i;

                    owner.CommanderSkillChipCtrl.factionChips[i].onClick.AddListener(() =>
                    {
                        this.StartCoroutine(ISelectChip(order));
                    });
                }

                // If the list shrank past the recycled position, the previous one is selected.
                // With 3 chips, recycling position 2 of its last copy leaves count 2, so position
                // 1 is selected; if stock remains, the same position stays.
                if (count <= chipOrder)
                {
                    owner.CommanderSkillChipCtrl.SelectChip(chipOrder - 1);
                }
                else
                {
                    owner.CommanderSkillChipCtrl.SelectChip(chipOrder);
                }
            }
            else
            {
                //按下取消按鈕音效
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

                yield return new WaitForSeconds(0.2f);

                // Cancel only closes the dialog; stock and gold are unchanged.
                owner.dialogueCtrl.talkUI.SetActive(false);
            }

            inState = true;
        }
    }
}
