/*
 * Runs the map-screen step in which the player's selected fleet uses its commander's strategy.
 * Enter looks up the strategy id, and InitStrategy either runs a target-less strategy at once or
 * shows a tip and a target grid. Update then polls Rewired mouse input: hovering previews tiles,
 * left-clicks go to SelectPoint and right-clicks go to ICancel. SelectPoint checks range and
 * target type, then starts one of three IStrategy coroutines, which confirm through a dialogue,
 * roll for success, apply the effect and change state. The fields inState, answer and isCheck are
 * shared by Update and these coroutines, and they hand input back and forth between map, dialogue
 * and level-up panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;

/// <summary>
/// A StrategyState whose owner supplies the grid, the selected fleet and point, the dialogue and
/// level-up controllers, and ChangeState. A strategy that is used ends by switching to
/// StrategyMainState or StrategyFleetMainState. A strategy cancelled at its confirmation dialogue
/// restarts InitStrategy, so the player can pick another target without leaving the state.
/// </summary>
public class StrategyFleetStrategyState : StrategyState
{
    /// <summary>
    /// True while map clicks are handled. Enter sets it. IStrategy clears it before opening its
    /// dialogue so that Update stops selecting or cancelling on the map, and a dialogue cancel sets
    /// it back. ICancel and Exit clear it for good.
    /// </summary>
    bool inState = false;
    /// <summary>
    /// Id of the selected fleet's commander strategy, read in Enter. It drives InitStrategy's
    /// target type, SelectPoint's range and target test, and the switch in each IStrategy overload.
    /// If Enter finds no selected fleet, it keeps the value from the previous visit.
    /// </summary>
    int strategyId = 0;
    /// <summary>
    /// Dialogue result shared with button listeners: -1 while a confirmation waits, 1 after OK and
    /// 0 after cancel. Each case's wait loop spins while it is -1, and Update turns a right-click
    /// during that wait into a cancel-button click.
    /// </summary>
    int answer = 0;
    /// <summary>
    /// True while the level-up panel from ILevelUpUI waits for OK. Update presses that OK button on
    /// a right-click, and the OK listener clears the flag to end the wait.
    /// </summary>
    bool isCheck = false;

    /// <summary>
    /// Turns on camera control, clears any grid left by the previous state and resets isCheck so
    /// that a stray right-click does not press a level-up button. Only when a fleet is selected
    /// does it load the strategy and start InitStrategy; with none, Update's first left-click sends
    /// the player back to the main state.
    /// </summary>
    public override void Enter()
    {
        base.Enter();

        owner.isCamControll = true;
        inState = true;
        isCheck = false;

        owner.ClearGrid();

        if (owner.selectFleet != null)
        {
            // The commander is looked up from the fleet's commander id. The strategy id taken from
            // that commander decides both the targeting rule in SelectPoint and the effect case in
            // IStrategy.
            strategyId = Informations.Instance.GetCommander(owner.selectFleet.commander).strategy;
            StartCoroutine(InitStrategy());
        }
    }
    /// <summary>
    /// Centres the camera on the selected point, then branches on the strategy's targetType. Type 0
    /// needs no target and goes straight into the parameterless IStrategy. Any other type shows the
    /// strategy's info text as a tip and marks the tiles it may reach, leaving the choice to Update
    /// and SelectPoint. A dialogue cancel also restarts this coroutine, to show the tip and grid
    /// again.
    /// </summary>
    IEnumerator InitStrategy()
    {
        CommanderStrategy strategy = Informations.Instance.GetCommanderStrategy(strategyId);
        // PointtoPos turns the selected grid point into the position SetCam centres on, so the
        // camera move comes before any tip or dialogue.
        owner.SetCam(owner.PointtoPos(owner.selectPoint));

        if (strategy.targetType == 0)
        {
            // This is awaited, so InitStrategy ends only after the target-less strategy has
            // finished or been cancelled.
            yield return StartCoroutine(IStrategy());
        }
        else
        {
            //설명: 이 마우스 좌측 버튼을 눌렀을 때 받는 대상을 선택해주세요
            owner.ShowTip(strategy.info);

			// 식지로 가능한 곳에 이펙트를 넣는다.
			owner.ShowStrategyGrid ();
        }
    }
    /// <summary>
    /// No UI listeners are registered for this state as a whole; input is polled in Update, and the
    /// dialogue buttons get their listeners inside each strategy case.
    /// </summary>
    protected override void AddListeners()
    {

    }

    protected override void RemoveListeners()
    {

    }
    /// <summary>
    /// Called every frame. While inState is set, it handles map left-clicks (select a target),
    /// pointer movement (preview a tile), left-clicks over UI (possibly move the minimap box) and
    /// right-clicks (cancel). The last two checks run whatever inState is, because they serve the
    /// confirmation dialogue and the level-up panel, which appear after inState has been cleared.
    /// </summary>
    void Update()
    {
        if (inState)
        {
            //마우스 위치에 있는 점을 표기해서 플레이어가 지금 어떤 타일에 마우스가 있는지 보여준다.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                // This branch handles a left-click that did not land on a UI element, so it is a
                // click on the map itself.
                if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
                {
                    // The mouse position goes from screen to world through the main camera, then
                    // to a grid BiasPoint through owner.PostoPoint.
                    BiasPoint point = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));

                    // Without a selected fleet no strategy can run. The click resets the selection
                    // to (-1, -1), clears the grid, hides the fleet menu and returns to the main
                    // strategy state.
                    if (owner.selectFleet == null)
                    {
                        inState = false;
                        owner.selectPoint = new BiasPoint(-1, -1);
                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else
                    {
                        // SelectPoint runs as a coroutine because a valid target leads into a
                        // dialogue that waits on the player over several frames.
                        StartCoroutine(SelectPoint(point));
                    }
                }
                else if (ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0 || ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0
            || Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
                {
                    // The hover preview runs only on frames where either the Rewired or the legacy
                    // mouse axes report movement, so the highlight is not rebuilt while the
                    // pointer is still.
                    BiasPoint point = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                    ShowPoint(point);
                }
            }
            else if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
            {
                // A left-click over UI: a PointerEventData at the mouse position is raycast
                // against all UI, to see whether the minimap was hit.
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                pointer.position = owner.mousePosition;

                List<RaycastResult> hits = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointer, hits);
                var isMinmap = false;

                // Stops at the first hit whose layer is the one named "minmap"; hits on other
                // layers are ignored, and with no such hit nothing happens.
                for (var i = 0; i < hits.Count; i++)
                {
                    if (hits[i].gameObject.layer == LayerMask.NameToLayer("minmap"))
                    {
                        isMinmap = true;
                        break;
                    }
                }

                if (isMinmap == true)
                {
                    // Moves the minimap box to the clicked screen position, then lets
                    // owner.SetMinmapBox act on the new box position.
                    owner.mainCtrl.minmapBox.position = new Vector2(owner.mousePosition.x, owner.mousePosition.y);
                    owner.SetMinmapBox();
                }
            }

            // A right-click while the state is active cancels strategy use. ICancel checks and
            // clears inState itself, so more right-clicks during its 0.2 second delay start no
            // second cancel.
            if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                StartCoroutine(ICancel());
            }
        }

        // answer is -1 only while a confirmation dialogue waits, so a right-click then acts as the
        // cancel button. answer is set to 0 before the click so this fires once, and the click
        // also runs the listener that sets answer to 0.
        if (answer == -1 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            answer = 0;
            owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
        }

        // While the level-up panel waits, a right-click presses its OK button, whose listener ends
        // the wait in ILevelUpUI.
        if (isCheck && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.commanderLevelUpCtrl.okButton.GetComponent<CommonButton>().Click();
            isCheck = false;
        }

    }


    /// <summary>
    /// Clearing inState stops Update from handling map clicks once the state is left. The tip shown
    /// by InitStrategy is hidden before the base Exit runs.
    /// </summary>
    public override void Exit()
    {
        inState = false;

        owner.tipBack.SetActive(false);

        base.Exit();
    }

    //마우스 포인터의 바로 아래 지점을 표시해준다.
    void ShowPoint(BiasPoint point)
    {
        // Previews only points that owner.CheckPoint accepts and that are not the selected fleet's
        // own tile. For these it draws the selection grid and shows the fleet menu when a fleet
        // stands there, or hides the menu when none does. Points that fail the check leave the
        // previous preview in place.
        if (owner.CheckPoint(point) && owner.selectFleet.point != point)
        {
            StrategyPoint stratgeyPoint = owner.GetStrategyPoint(point);

            owner.CreateSelectGrid(point);

            //해당 타일에 StrategyFleet가 있다면 이 StrategyFleet의 함대 정보 창을 띄워준다.
            if (stratgeyPoint.fleet != null)
            {
                owner.FleetMenuCtrl.gameObject.SetActive(true);
                // The false argument is passed as is on every hover; the menu is reused for
                // whichever fleet is under the pointer.
                owner.FleetMenuCtrl.Show(stratgeyPoint.fleet, false);
            }
            else
                owner.FleetMenuCtrl.gameObject.SetActive(false);
        }
    }
    //왼쪽 클릭한 지점이 전략 대상이면 전략을 실행한다.
    IEnumerator SelectPoint(BiasPoint point)
    {
        // The strategy is looked up again on each click rather than kept from InitStrategy, so it
        // always matches the current strategyId.
        CommanderStrategy strategy = Informations.Instance.GetCommanderStrategy(strategyId);
        var targetType = strategy.targetType; //0:전략(장소지정없음), 1:아군행성, 2:아군함대, 3:적군함대, 4:적군함대(몬스터 제외), 5:적군함대(몬스터만), 6:적군함대(주변 적 함대 필요), 7:적행성, 8:요새가 있는 적행성
        var strategyRange = strategy.range;

        // Valid targets are the points that GetCircle returns around the selected fleet for the
        // strategy's range. The third argument is true for target types 0 and 1 and false for type
        // 2 and above. A click outside that set is ignored, and the state keeps waiting.
        List<BiasPoint> biasList = owner.GetCircle(owner.selectFleet.point, strategyRange, (targetType >= 2 ? false : true));

        // Nothing happens unless the state is still active and the clicked point is in range. The
        // switch below then applies each target type's own test.
        if (inState && biasList.Contains(point))
        {
            StrategyPoint stratgeyPoint = owner.GetStrategyPoint(point);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);

            // The clicked point becomes the selection, and its grid is drawn before the target
            // type is tested. A click on an unsuitable tile in range therefore moves the highlight
            // but starts no strategy, and inState stays set for another try.
            owner.selectPoint = point;
            owner.SelectFleetShow(true);

            owner.CreateSelectGrid(owner.selectPoint);

            // Each case checks what sits on the tile and starts the matching IStrategy overload,
            // waiting for it to finish. Target types outside 1 to 8 do nothing here.
            switch (targetType)
            {
                case 1: //아군행성
                    {
                        // Type 1 accepts a planet that is not wasteland and is owned by the
                        // player's faction, or by a faction that the player's faction reports as a
                        // friend through CheckFriend.
                        if (stratgeyPoint.planet != null && !stratgeyPoint.planet.isWasteland)
                        {
                            if ((Controller.playFaction == stratgeyPoint.planet.faction || player.CheckFriend(stratgeyPoint.planet.faction)))
                            {
                                yield return StartCoroutine(IStrategy(stratgeyPoint.planet));
                            }
                        }
                    }
                    break;
                case 2: //아군함대
                    {
                        if (stratgeyPoint.fleet != null)
                        {
                            // Type 2 accepts a fleet owned by the player's faction or a friend of
                            // it. It also accepts a fleet whose fromFaction is the player's
                            // faction, whatever its current faction.
                            if ((Controller.playFaction == stratgeyPoint.fleet.faction || player.CheckFriend(stratgeyPoint.fleet.faction))
                                 || stratgeyPoint.fleet.fromFaction == Controller.playFaction)
                            {
                                yield return StartCoroutine(IStrategy(stratgeyPoint.fleet));
                            }
                        }
                    }
                    break;
                case 3: //적군함대
                    {
                        if (stratgeyPoint.fleet != null)
                        {
                            // Type 3 accepts any fleet that the selected fleet's CheckEnemyFleet
                            // reports as an enemy, with no further condition.
                            if (owner.selectFleet.CheckEnemyFleet(stratgeyPoint.fleet))
                            {
                                yield return StartCoroutine(IStrategy(stratgeyPoint.fleet));
                            }
                        }
                    }
                    break;
                case 4: //적군함대, 몬스터 제외
                    {
                        if (stratgeyPoint.fleet != null)
                        {
                            // Type 4 accepts an enemy fleet only if its faction's factionSide is
                            // not 10. Type 5 requires exactly 10, and type 6 repeats this type 4
                            // test. The case comments call side 10 monsters.
                            if (owner.selectFleet.CheckEnemyFleet(stratgeyPoint.fleet) && Informations.Instance.GetFaction(stratgeyPoint.fleet.faction).factionSide != 10)
                            {
                                yield return StartCoroutine(IStrategy(stratgeyPoint.fleet));
                            }
                        }
                    }
                    break;
                case 5: //적군함대, 몬스터만
                    {
                        if (stratgeyPoint.fleet != null)
                        {
                            // The reverse of type 4: the enemy fleet's faction must have
                            // factionSide 10.
                            if (owner.selectFleet.CheckEnemyFleet(stratgeyPoint.fleet) && Informations.Instance.GetFaction(stratgeyPoint.fleet.faction).factionSide == 10)
                            {
                                yield return StartCoroutine(IStrategy(stratgeyPoint.fleet));
                            }
                        }
                    }
                    break;
                case 6: //적군함대, 몬스터 제외
                    {
                        //주변에 다른 함대가 있는지 판단한다. 없으면 추적이 불가능하다.
                        if (stratgeyPoint.fleet != null)
                        {
                            if (owner.selectFleet.CheckEnemyFleet(stratgeyPoint.fleet) && Informations.Instance.GetFaction(stratgeyPoint.fleet.faction).factionSide != 10)
                            {
                                //적 주위 1칸만 판단한다.
                                bool check = false;

                                // Besides the type 4 test, at least one fleet hostile to the
                                // selected fleet must stand within one tile of the target.
                                // Strategy 9 in IStrategy(Fleet) draws its second fleet from the
                                // same kind of neighbour scan.
                                List<BiasPoint> list = owner.GetCircle(point, 1, false);
                                if (list.Count > 0)
                                {
                                    // Scans the neighbours from the end of the list and stops at
                                    // the first hostile fleet found; the direction does not change
                                    // the yes-or-no result.
                                    for (int i = list.Count - 1; i >= 0; i--)
                                    {
                                        StrategyPoint stratgeyPoint2 = owner.GetStrategyPoint(list[i]);

                                        if (stratgeyPoint2.fleet != null && owner.selectFleet.CheckEnemyFleet(stratgeyPoint2.fleet))
                                        {
                                            check = true;
                                            break;
                                        }
                                    }
                                }

                                if (check)
                                {
                                    yield return StartCoroutine(IStrategy(stratgeyPoint.fleet));
                                }
                            }
                        }
                    }
                    break;

                case 7: //공격가능한 적군 행성
                    {
                        // Type 7 accepts a non-wasteland planet that the selected fleet's
                        // CheckEnemyPlanet reports as an enemy.
                        if (stratgeyPoint.planet != null && !stratgeyPoint.planet.isWasteland)
                        {
                            if (owner.selectFleet.CheckEnemyPlanet(stratgeyPoint.planet))
                            {
                                yield return StartCoroutine(IStrategy(stratgeyPoint.planet));
                            }
                        }
                    }
                    break;
                case 8: //공격가능한 적군 행성. 그 행성에 요새가 있어야한다.
                    {
                        if (stratgeyPoint.planet != null && !stratgeyPoint.planet.isWasteland)
                        {
                            if (owner.selectFleet.CheckEnemyPlanet(stratgeyPoint.planet))
                            {
                                // Type 8 adds to the type 7 test that the planet must report
                                // HasFort.
                                if (stratgeyPoint.planet.HasFort())
                                {
                                    yield return StartCoroutine(IStrategy(stratgeyPoint.planet));
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }
    //전략을 사용하지 않고 취소하면 그리드를 없애고 이전 상태로 돌아간다.
    IEnumerator ICancel()
    {
        // Runs only if the state is active. Clearing inState at once stops Update from starting
        // another cancel or a selection during the 0.2 second delay after the cancel sound.
        if (inState)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

            yield return new WaitForSeconds(0.2f);

            // With a fleet still selected, control returns to that fleet's menu state, with the
            // selection moved back onto its tile. Otherwise the selection is reset to (-1, -1),
            // the fleet menu is hidden and the main strategy state takes over.
            if (owner.selectFleet != null)
            {
                owner.selectPoint = owner.selectFleet.point;
                owner.SelectFleetShow(true);

                owner.ClearGrid();

                owner.ChangeState<StrategyFleetMainState>();
            }
            else
            {
                owner.selectPoint = new BiasPoint(-1, -1);
                owner.ClearGrid();

                owner.FleetMenuCtrl.gameObject.SetActive(false);

                owner.ChangeState<StrategyMainState>();
            }
        }
    }

    #region 함대전략 - 자기
    //계약통과
    IEnumerator IStrategy()
    {
        // Clearing inState first hands input over to the dialogue. Map clicks no longer select or
        // cancel; only Update's answer and isCheck checks still react to the right button.
        inState = false;
        yield return new WaitForSeconds(0.2f);

        Commander commander = Informations.Instance.GetCommander(owner.selectFleet.commander);
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);

        string speak = "";
        string speak2 = "";

        // Dispatches on strategyId. Only ids 18 and 20 have target-less effects here; any other id
        // skips the switch, and the coroutine only refreshes the resource display.
        switch (strategyId)
        {
            case 18: //계약통과
                {
                    // The pending marker is set before the dialogue opens, so the wait loop below
                    // and Update's right-click handler both see -1.
                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(304);
                    // TalkTwoButton is awaited before the listeners are attached, so answer can
                    // only change once the two-button dialogue is up.
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    // OK sets answer to 1 and cancel sets it to 0; either one ends the wait loop
                    // below.
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    // Yields one frame per pass until a button press, or a right-click through
                    // Update, changes answer.
                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        // A fleet that already has contract status cannot use this strategy.
                        // Message 305 is shown, and control returns to the fleet menu with no
                        // status change, no experience and no level-up check.
                        if (owner.selectFleet.status.Contains((int)FleetStatusKind.contract))
                        {
                            speak2 = LanguageCollect.Instance.GetMenuName(305);
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, true));

                            owner.SelectFleetShow(false);
                            owner.selectPoint = owner.selectFleet.point;
                            owner.SelectFleetShow(true);

                            owner.ClearGrid();
                            owner.ChangeState<StrategyFleetMainState>();
                        }
                        else
                        {
                            //해당 함대가 다시 행동할 수 있게 만든다.
                            speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, true));

                            // Status builds up over repeated uses: the first use adds stun, and a
                            // use while stunned swaps stun for contract. Contract then blocks
                            // further use, as checked above.
                            if (owner.selectFleet.status.Contains((int)FleetStatusKind.stun))
                            {
                                owner.selectFleet.status.Add((int)FleetStatusKind.contract);
                                owner.selectFleet.status.Remove((int)FleetStatusKind.stun);
                            }
                            else
                            {
                                owner.selectFleet.status.Add((int)FleetStatusKind.stun);
                            }

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            // beforeTurnActOverFalse is added at most once. status is a list of
                            // ints and would otherwise collect duplicates.
                            if (owner.selectFleet.status.Contains((int)FleetStatusKind.beforeTurnActOverFalse) == false)
                            {
                                owner.selectFleet.status.Add((int)FleetStatusKind.beforeTurnActOverFalse);
                            }

                            // Unlike the other effects here, actOver is set to false, so the fleet
                            // can act again this turn. The move-back point and strategy points are
                            // reset as in the other strategies.
                            owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                            owner.selectFleet.strategyPoint = 0;
                            owner.selectFleet.actOver = false;

                            owner.selectFleet.controller.Show();

                            // The highlight is hidden, moved back onto the fleet's tile and shown
                            // again, so it follows the fleet once the dialogue closes.
                            owner.SelectFleetShow(false);
                            owner.selectPoint = owner.selectFleet.point;
                            owner.SelectFleetShow(true);

                            // This case grants only strategySkillExp. The strategies that roll for
                            // success grant strategySkillSuccessExp on success instead.
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            // The level-up check is awaited before the state change, so any
                            // level-up panels appear while this state still owns input.
                            yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                            owner.ClearGrid();
                            owner.ChangeState<StrategyFleetMainState>();
                        }
                    }
                    else//cancelButton
                    {
                        // Cancelling leaves the fleet unchanged, hides the dialogue and returns to
                        // the fleet menu state. It does not return to target selection, because
                        // there is no target to pick again.
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        owner.ClearGrid();
                        owner.ChangeState<StrategyFleetMainState>();
                    }
                }
                break;

            case 20: //수성
                {
                    answer = -1;

                    // The strategy record is fetched here only for its name, which is put into
                    // menu text 308 for the confirmation line.
                    var strategy = Informations.Instance.GetCommanderStrategy(strategyId);

                    speak = LanguageCollect.Instance.GetMenuName(308, LanguageCollect.Instance.GetMenuName(strategy.name));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);


                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, true));

                        SoundController.Instance.PlaySound("Effect/UI/success");

                        // Adds actDone once and ends the fleet's action with actOver true. The
                        // fleet-targeted strategies below drop their rate to 0 against a fleet
                        // that carries actDone.
                        if (owner.selectFleet.status.Contains((int)FleetStatusKind.actDone) == false)
                        {
                            owner.selectFleet.status.Add((int)FleetStatusKind.actDone);
                        }

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;

                        owner.selectFleet.controller.Show();

                        // Only the base strategySkillExp is granted, since there is no success
                        // roll.
                        commander.GetCommanderExp(Informations.strategySkillExp);

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        // After this strategy the fleet menu closes, the selection is reset to
                        // (-1, -1) and control goes to the main strategy state, not back to the
                        // fleet menu as in strategy 18.
                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton                
                    {
                        // A cancel here returns to the fleet menu state with the selection on the
                        // fleet's tile, as in strategy 18.
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        owner.ClearGrid();
                        owner.ChangeState<StrategyFleetMainState>();
                    }
                }
                break;
        }

        //지원함대를 고려하여 자원을 체크
        owner.mainCtrl.ShowResource();
    }
    #endregion

    #region 함대전략 - 적
    //함대 암살
    IEnumerator IStrategy(Fleet targetFleet)
    {
        // Same start as the other overloads: map input is switched off, and a 0.2 second pause
        // comes before any dialogue.
        inState = false;
        yield return new WaitForSeconds(0.2f);

        // Both commanders are resolved up front. The user's supplies stats, speech and experience;
        // the target's supplies its name and the Intellect, and in some cases the Military, used
        // in the rate formulas.
        Commander commander = Informations.Instance.GetCommander(owner.selectFleet.commander);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        CommanderStrategy strategy = Informations.Instance.GetCommanderStrategy(strategyId);
        Commander target = Informations.Instance.GetCommander(targetFleet.commander);

        string speak = "";
        string speak2 = "";
        string speak3 = "";
        // rate is a percent chance. Random.Range(0, 100) returns 0 to 99, so a rate of 0 never
        // succeeds and a rate of 100 or more always succeeds.
        int rate = 0;

        // Each case computes rate, shows it in menu text 306 together with the target commander's
        // name and the strategy's name, waits for the answer, then on OK rolls and applies the
        // effect. Ids without a case do nothing but refresh resources.
        switch (strategyId)
        {
            case 1: //함대암살
                {
                    // Base 15: Intellect 60, target Intellect 40 and bonus 5 give (15 + 60) - 20 +
                    // 5 = 60, which is then clamped to 0..100. assassinBonus[0] is read directly,
                    // so the player's faction must have that element.
                    rate = Mathf.Clamp((15 + commander.Intellect) - (int)(target.Intellect * 0.5) + player.assassinBonus[0], 0, 100);

                    // reconnais halves the clamped rate with integer division, so 61 becomes 30.
                    // The actDone test comes after it and forces 0 whatever the earlier value.
                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    // The commander speaks the confirmation line with the rate in it; the player
                    // decides with the chance already shown.
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    // Waits frame by frame for the OK or cancel listener, or for Update's
                    // right-click, to change answer from -1.
                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        // Before the roll, the commander says its strategy line, taken from the
                        // commander's strategySpeeking menu id.
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        // On success the commander gets strategySkillSuccessExp and disorder is
                        // added to the target fleet. On failure strategySkillExp is granted and
                        // message 3360 is shown.
                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            targetFleet.status.Add((int)FleetStatusKind.disorder);

                            speak3 = LanguageCollect.Instance.GetMenuName(3362);
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        // Whatever the roll, the user's fleet spends its action: strategy points
                        // go to 0, the move-back point is cleared, actOver is set and its
                        // controller is redrawn.
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);

                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        // The closing sequence used by the fleet strategies: level-up check, grid
                        // clear, fleet menu hidden, selection reset to (-1, -1), then back to the
                        // main strategy state.
                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        // Cancel spends nothing. It hides the dialogue, restores inState and the
                        // selection on the user's fleet, and restarts InitStrategy, so the player
                        // is back at target selection.
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        // InitStrategy is started, not awaited, so this coroutine goes on to the
                        // resource refresh at its end while the tip and grid come back.
                        StartCoroutine(InitStrategy());
                    }
                }
                break;

            case 2: //지연전술
                {
                    // Base 20: Intellect 60, target Intellect 45 and bonus 0 give 80 - (int)22.5 =
                    // 80 - 22 = 58, before the reconnais and actDone adjustments.
                    rate = Mathf.Clamp((20 + commander.Intellect) - (int)(target.Intellect * 0.5) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            // A success builds on the target's current status. A fleet under
                            // contract is destroyed, a stunned fleet has stun replaced by
                            // contract, and any other fleet is stunned. Message 3363 is replaced
                            // by 3364 only in the destruction branch.
                            speak3 = LanguageCollect.Instance.GetMenuName(3363);

                            if (targetFleet.status.Contains((int)FleetStatusKind.contract))
                            {
                                var c = Informations.Instance.GetFaction(targetFleet.faction);

                                speak3 = LanguageCollect.Instance.GetMenuName(3364);

                                // Non-flagship units are removed walking from the end, so indexes
                                // still to be visited do not shift; only flagships are left when
                                // IFleetDestory runs.
                                for (int j = targetFleet.units.Count - 1; j >= 0; j--)
                                {
                                    Unit unit = targetFleet.units[j];

                                    if (unit.flagShip == false)
                                    {
                                        targetFleet.units.Remove(unit);
                                    }
                                }

                                // The fleet is destroyed with the player's faction listed and
                                // false as the last argument; strategy 3 passes true in its own
                                // destruction call.
                                yield return StartCoroutine(owner.IFleetDestory(targetFleet, new List<int>() { Controller.playFaction }, false));
                            }
                            else if (targetFleet.status.Contains((int)FleetStatusKind.stun))
                            {
                                // Swapping stun for contract, rather than adding both, keeps the
                                // stage readable from a single status value on the next attempt.
                                targetFleet.status.Add((int)FleetStatusKind.contract);
                                targetFleet.status.Remove((int)FleetStatusKind.stun);
                            }
                            else
                            {
                                targetFleet.status.Add((int)FleetStatusKind.stun);
                            }
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }

                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        // The user's fleet ends its action whatever the roll, including when the
                        // target was just destroyed above.
                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        // As in the other fleet strategies, cancelling sends the player back to
                        // choosing a target for the same strategy.
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;

            case 3: //강제전향
                {
                    // Each term is truncated: (10 + Intellect) - target Intellect / 2 + Military /
                    // 2 - target Military / 4 + bonus. Intellect 60, target Intellect 40, Military
                    // 50 and target Military 30 give 70 - 20 + 25 - 7 = 68.
                    rate = Mathf.Clamp((10 + commander.Intellect) - (int)(target.Intellect * 0.5) + (int)(commander.Military * 0.5) - (int)(target.Military * 0.25) + player.assassinBonus[0], 0, 100);

                    // Each available policy with effectType 38 adds its parameter1 after the
                    // clamp, so the rate can go above 100 here. If it still exceeds 100 after the
                    // halving below, success is certain.
                    List<Policy> list = player.GetAvailablePolicys();

                    if (list.Count > 0)
                    {
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            if (list[i].effectType == 38) //취약성 분석
                            {
                                rate += list[i].parameter1;
                            }
                        }
                    }

                    // Halving and zeroing follow the policy bonus, so reconnais halves the boosted
                    // figure: 68 plus 20 makes 88, which becomes 44.
                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    var target2 = Informations.Instance.GetCommander(targetFleet.commander);
                    // Target commanders with species 3 or above, or with ids 48, 61 or 87, have
                    // their rate forced to 0, so this strategy cannot succeed against them.
                    if (target2.species >= 3 || target2.id == 48 || target2.id == 61 || target2.id == 87)
                    {
                        rate = 0;
                    }

                    answer = -1;
                    // isFail marks the backfire outcome chosen in the failure branch. It decides
                    // which closing path runs below.
                    bool isFail = false;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            speak3 = LanguageCollect.Instance.GetMenuName(3365);

                            // Success destroys the target fleet through IFleetDestory with the
                            // player's faction listed and true as the last argument. Afterwards,
                            // if the target's faction has factionStatus 7 or more, the fleet is
                            // also removed from that faction's fleets list.
                            yield return StartCoroutine(owner.IFleetDestory(targetFleet, new List<int>() { Controller.playFaction }, true));

                            var o = Informations.Instance.GetFaction(targetFleet.faction);
                            if (o.factionStatus >= 7)
                            {
                                o.fleets.Remove(targetFleet);
                            }
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            // A failure is a plain miss 70 times in 100. Otherwise the strategy
                            // backfires: message 3366 names the user's commander, and isFail is
                            // set.
                            if (Random.Range(0, 100) < 70)
                            {
                                speak3 = LanguageCollect.Instance.GetMenuName(3360);
                            }
                            else
                            {
                                speak3 = LanguageCollect.Instance.GetMenuName(3366, LanguageCollect.Instance.GetMenuName(commander.name));
                                isFail = true;
                            }
                        }

                        // Strategy points are reset here, before the branch, because the backfire
                        // path clears owner.selectFleet and could not reach the fleet afterwards.
                        owner.selectFleet.strategyPoint = 0;


                        // On backfire the player's counsellor speaks instead of the commander, and
                        // the selection and fleet menu are cleared. The user's own fleet is then
                        // destroyed with the target's faction listed.
                        if (isFail)
                        {
                            //실패한 경우 자신의 함대가 사라진다.
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak3, true));

                            owner.SelectFleetShow(false);
                            owner.selectPoint = new BiasPoint(-1, -1);

                            owner.FleetMenuCtrl.gameObject.SetActive(false);

                            yield return StartCoroutine(owner.IFleetDestory(owner.selectFleet, new List<int>() { targetFleet.faction }, false));
                            // After its own fleet is destroyed, selectFleet is set to null. This
                            // path skips the level-up check, and the experience granted above
                            // simply stays with the commander.
                            owner.selectFleet = null;

                            owner.ClearGrid();

                            owner.ChangeState<StrategyMainState>();
                        }
                        else
                        {
                            // The normal closing: the commander speaks the result, the fleet ends
                            // its action, levels are checked and the state returns to main.
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                            owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                            owner.selectFleet.actOver = true;
                            owner.selectFleet.controller.Show();

                            yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                            owner.ClearGrid();

                            owner.FleetMenuCtrl.gameObject.SetActive(false);
                            owner.SelectFleetShow(false);
                            owner.selectPoint = new BiasPoint(-1, -1);

                            owner.ChangeState<StrategyMainState>();
                        }

                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;

            case 4: //기계제어
                {
                    // Built like strategy 3 but with base 20 and no policy bonus: Intellect 60,
                    // target Intellect 40, Military 50 and target Military 30 give 80 - 20 + 25 -
                    // 7 = 78.
                    rate = Mathf.Clamp((20 + commander.Intellect) - (int)(target.Intellect * 0.5) + (int)(commander.Military * 0.5) - (int)(target.Military * 0.25) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            speak3 = LanguageCollect.Instance.GetMenuName(3367);

                            // power = 5 * (20 + Military + Intellect): Military 50 and Intellect
                            // 60 give 650 power removed per hit.
                            int power = 5 * (20 + commander.Military + commander.Intellect);

                            // Each of the ten hits picks a random unit, so one unit can be hit
                            // more than once. A unit at or below 0 power is removed, unless it is
                            // a flagship, which is left at 1. Removal shrinks the list before the
                            // next pick.
                            for (int i = 0; i < 10; i++)
                            {
                                int a = Random.Range(0, targetFleet.units.Count);
                                targetFleet.units[a].power = targetFleet.units[a].power - power;
                                if (targetFleet.units[a].power <= 0)
                                {
                                    if (targetFleet.units[a].flagShip)
                                    {
                                        targetFleet.units[a].power = 1;
                                    }
                                    else
                                    {
                                        targetFleet.units.RemoveAt(a);
                                    }
                                }
                            }

                            // The target's controller is redrawn once, after all ten hits.
                            targetFleet.controller.Show();
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;

                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 5: //전파교란
                {
                    // Base 20 with Intellect only: Intellect 50, target Intellect 30 and bonus 10
                    // give 70 - 15 + 10 = 65.
                    rate = Mathf.Clamp((20 + commander.Intellect) - (int)(target.Intellect * 0.5) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            // Success shows message 3368 and adds blockSupport to the target, at
                            // most once.
                            speak3 = LanguageCollect.Instance.GetMenuName(3368);

                            //지원이 끊겨 연계불가
                            if (targetFleet.status.Contains((int)FleetStatusKind.blockSupport) == false)
                            {
                                targetFleet.status.Add((int)FleetStatusKind.blockSupport);
                            }
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        // This case hides the selection highlight before resetting the fleet's
                        // flags rather than at the end; either order leaves the highlight hidden
                        // before the state change.
                        owner.SelectFleetShow(false);
                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 6: //자원약탈
                {
                    // Same formula as strategy 1: base 15 plus Intellect, minus half the target's
                    // Intellect, plus the faction bonus, clamped to 0..100.
                    rate = Mathf.Clamp((15 + commander.Intellect) - (int)(target.Intellect * 0.5) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            speak3 = LanguageCollect.Instance.GetMenuName(3369);

                            //에너지 이동
                            int power = 4 * (30 + commander.Intellect);

                            // power = 4 * (30 + Intellect), so Intellect 60 moves 360 energy per
                            // pass. Each of ten passes drains a random target unit, floored at 0,
                            // and gives the full power to a random unit of the user's fleet,
                            // capped at its EnergyMax. The amount given does not depend on how
                            // much was drained.
                            for (int i = 0; i < 10; i++)
                            {
                                int a = Random.Range(0, targetFleet.units.Count);

                                //타겟에서 에너지를 감소
                                targetFleet.units[a].energy = targetFleet.units[a].energy - power;
                                if (targetFleet.units[a].energy < 0)
                                {
                                    targetFleet.units[a].energy = 0;
                                }

                                //에너지 증가
                                int b = Random.Range(0, owner.selectFleet.units.Count);
                                owner.selectFleet.units[b].energy = owner.selectFleet.units[b].energy + power;
                                // Energy is capped through the EnergyMax property of the receiving
                                // unit, so a full unit gains nothing from its pass.
                                if (owner.selectFleet.units[b].energy > owner.selectFleet.units[b].EnergyMax)
                                {
                                    owner.selectFleet.units[b].energy = owner.selectFleet.units[b].EnergyMax;
                                }
                            }
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.SelectFleetShow(false);
                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 7: //유인
                {
                    // Base 20 with Intellect only, the same formula as strategy 2.
                    rate = Mathf.Clamp((20 + commander.Intellect) - (int)(target.Intellect * 0.5) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        // Success runs owner.RunPath to move the target fleet toward the user's
                        // fleet's point, and waits for that move to finish before the result line.
                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            speak3 = LanguageCollect.Instance.GetMenuName(3370);

                            //유인
                            yield return StartCoroutine(owner.RunPath(targetFleet, owner.selectFleet.point));
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        //유인시도 이후, 지원 다시 체크
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        // Resources are refreshed here, before the fleet's flags are reset, so the
                        // display reflects the lured fleet's new position straight away.
                        owner.mainCtrl.ShowResource();

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 8: //부동성지연
                {
                    // Base 15, the same formula as strategy 1.
                    rate = Mathf.Clamp((15 + commander.Intellect) - (int)(target.Intellect * 0.5) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            // Success shows message 3371 and adds hold to the target, at most
                            // once.
                            speak3 = LanguageCollect.Instance.GetMenuName(3371);

                            //부동
                            if (targetFleet.status.Contains((int)FleetStatusKind.hold) == false)
                            {
                                targetFleet.status.Add((int)FleetStatusKind.hold);
                            }
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 9: //함대동정
                {
                    // Collects every fleet within one tile of the target that the user's fleet
                    // regards as hostile. One of them is drawn at random as target2, and its
                    // commander's Intellect lowers the rate.
                    List<Fleet> fleetList3 = new List<Fleet>();
                    List<BiasPoint> list3 = owner.GetCircle(targetFleet.point, 1, false);
                    if (list3.Count > 0)
                    {
                        for (int i = list3.Count - 1; i >= 0; i--)
                        {
                            StrategyPoint stratgeyPoint2 = owner.GetStrategyPoint(list3[i]);

                            if (stratgeyPoint2.fleet != null && owner.selectFleet.CheckEnemyFleet(stratgeyPoint2.fleet))
                            {
                                fleetList3.Add(stratgeyPoint2.fleet);
                            }
                        }
                    }

                    var target2 = fleetList3[Random.Range(0, fleetList3.Count)];
                    var target3 = Informations.Instance.GetCommander(target2.commander);

                    // (30 + Intellect) - target Intellect / 2 - target2 commander Intellect / 4 +
                    // bonus: Intellect 60 against 40 and 40 gives 90 - 20 - 10 = 60 before
                    // clamping.
                    rate = Mathf.Clamp((30 + commander.Intellect) - (int)(target.Intellect * 0.5) - (int)(target3.Intellect * 0.25) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            speak3 = LanguageCollect.Instance.GetMenuName(3372);

                            //상호 동정.. 두 함대가 서로 공격한다.
                            for (int i = targetFleet.units.Count - 1; i >= 0; i--)
                            {
                                // Each target unit whose first weapon slot holds a weapon with id
                                // above 0 strikes a random unit of target2. Unarmed units deal
                                // nothing. Destroyed non-flagships leave the list, and flagships
                                // stay at 1.
                                if (targetFleet.units[i].Weapons[0] != null && targetFleet.units[i].Weapons[0].id > 0)
                                {
                                    // Damage is the first weapon's damage times WeaponCounts[0]:
                                    // damage 30 with 4 mounts removes 120 power.
                                    int dmg = targetFleet.units[i].Weapons[0].damage * targetFleet.units[i].WeaponCounts[0];

                                    int a = Random.Range(0, target2.units.Count);

                                    target2.units[a].power = target2.units[a].power - dmg;
                                    if (target2.units[a].power <= 0)
                                    {
                                        if (target2.units[a].flagShip)
                                        {
                                            target2.units[a].power = 1;
                                        }
                                        else
                                        {
                                            target2.units.RemoveAt(a);
                                        }
                                    }
                                }
                            }

                            // target2 then strikes back at the target fleet's units in the same
                            // way, using the units it still has after the first volley.
                            for (int i = target2.units.Count - 1; i >= 0; i--)
                            {
                                if (target2.units[i].Weapons[0] != null && target2.units[i].Weapons[0].id > 0)
                                {
                                    int dmg = target2.units[i].Weapons[0].damage * target2.units[i].WeaponCounts[0];

                                    int a = Random.Range(0, targetFleet.units.Count);

                                    targetFleet.units[a].power = targetFleet.units[a].power - dmg;
                                    if (targetFleet.units[a].power <= 0)
                                    {
                                        if (targetFleet.units[a].flagShip)
                                        {
                                            targetFleet.units[a].power = 1;
                                        }
                                        else
                                        {
                                            targetFleet.units.RemoveAt(a);
                                        }
                                    }
                                }

                                // Within this return loop, each pass also adds disorder to both
                                // fleets if they lack it and redraws both controllers.
                                if (targetFleet.status.Contains((int)FleetStatusKind.disorder) == false)
                                {
                                    targetFleet.status.Add((int)FleetStatusKind.disorder);
                                }
                                if (target2.status.Contains((int)FleetStatusKind.disorder) == false)
                                {
                                    target2.status.Add((int)FleetStatusKind.disorder);
                                }

                                targetFleet.controller.Show();
                                target2.controller.Show();
                            }
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            // Base 25 with Intellect only: Intellect 60, target Intellect 40 and bonus 0 give 85 -
            // 20 = 65, before the reconnais and actDone adjustments.
            case 10: //보복선언
                {
                    //보복대상으로 지정.
                    rate = Mathf.Clamp((25 + commander.Intellect) - (int)(target.Intellect * 0.5) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            speak3 = LanguageCollect.Instance.GetMenuName(3373);

                            //보복으로 체크되어 보복의 대상이 됨.
                            if (targetFleet.status.Contains((int)FleetStatusKind.revenge) == false)
                            {
                                targetFleet.status.Add((int)FleetStatusKind.revenge);
                            }

                            // Besides the revenge status, the target stores the user's commander
                            // id in hateFleet, recording who it is set against.
                            targetFleet.hateFleet = owner.selectFleet.commander;
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.SelectFleetShow(false);
                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));
                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 11: //외계정보수집
                {
                    // Base 25, the same formula as strategy 10.
                    rate = Mathf.Clamp((25 + commander.Intellect) - (int)(target.Intellect * 0.5) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            // Knowledge gained is (int)(TotalPower * 0.01) + Intellect * 5: a
                            // fleet of total power 12000 and Intellect 60 give 120 + 300 = 420.
                            int alienKnowledge = ((int)(targetFleet.TotalPower * 0.01)) + (commander.Intellect * 5);

                            speak3 = LanguageCollect.Instance.GetMenuName(3374, alienKnowledge.ToString());

                            // The gain is added straight to the player's faction total and is also
                            // shown in message 3374; ShowResource after the result line refreshes
                            // the display.
                            player.alienKnowledge = player.alienKnowledge + alienKnowledge;
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.mainCtrl.ShowResource();

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;

            case 19: //무분별한 항복
                {
                    //일단 성공
                    rate = 100;

                    // The rate is fixed at 100, and there is no roll. OK always adds reconnais to
                    // the target, which halves the rate of later strategies aimed at that fleet,
                    // and grants only strategySkillExp.
                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        SoundController.Instance.PlaySound("Effect/UI/success");

                        speak3 = LanguageCollect.Instance.GetMenuName(3383, LanguageCollect.Instance.GetMenuName(target.name));

                        if (targetFleet.status.Contains((int)FleetStatusKind.reconnais) == false)
                        {
                            targetFleet.status.Add((int)FleetStatusKind.reconnais);
                        }

                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.mainCtrl.ShowResource();

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;

                        commander.GetCommanderExp(Informations.strategySkillExp);

                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 21: //화해의 손길
                {
                    // Base 15, the same formula as strategy 1.
                    rate = Mathf.Clamp((15 + commander.Intellect) - (int)(target.Intellect * 0.5) + player.assassinBonus[0], 0, 100);

                    if (targetFleet.status.Contains((int)FleetStatusKind.reconnais))
                    {
                        rate = rate / 2;
                    }

                    if (targetFleet.status.Contains((int)FleetStatusKind.actDone))
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(306, LanguageCollect.Instance.GetMenuName(target.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            // Success shows message 3384 and adds peace to the target, at most
                            // once.
                            speak3 = LanguageCollect.Instance.GetMenuName(3384);

                            //화해의 손길
                            if (targetFleet.status.Contains((int)FleetStatusKind.peace) == false)
                            {
                                targetFleet.status.Add((int)FleetStatusKind.peace);
                            }
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3360);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
        }

        // Runs after any case, including a cancel that restarted InitStrategy and the backfire of
        // strategy 3, so the resource panel is refreshed whatever the outcome.
        owner.mainCtrl.ShowResource();
    }
    #endregion

    #region 함대전략 - 행성
    /// <summary>
    /// Planet-targeted strategies. The flow matches the fleet overload, but the confirmation uses
    /// menu text 307 with the planet's name, failures show message 3361, and the rates depend only
    /// on the user's Intellect and the faction bonus, never on the defender.
    /// </summary>
    IEnumerator IStrategy(Planet planet)
    {
        inState = false;
        yield return new WaitForSeconds(0.2f);

        Commander commander = Informations.Instance.GetCommander(owner.selectFleet.commander);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction target = Informations.Instance.GetFaction(planet.faction);
        CommanderStrategy strategy = Informations.Instance.GetCommanderStrategy(strategyId);

        // planetName is resolved once for the result messages of strategies 15, 16 and 17.
        string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
        string speak = "";
        string speak2 = "";
        string speak3 = "";
        int rate = 0;

        switch (strategyId)
        {
            case 12: //타겟행성 방어력 감소
                {
                    // Integer division comes before the bonus: Intellect 61 gives 91 / 2 = 45,
                    // plus assassinBonus[0], clamped to 0..100.
                    rate = Mathf.Clamp((((30 + commander.Intellect)) / 2) + player.assassinBonus[0], 0, 100);

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(307, LanguageCollect.Instance.GetMenuName(planet.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());

                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            // value = 4 * (20 + Intellect): Intellect 60 lowers defense by 320,
                            // but not below 1. Message 3375 reports the full value even when the
                            // floor cuts the drop short.
                            int value = 4 * (20 + commander.Intellect);

                            planet.defense = planet.defense - value;
                            if (planet.defense < 1)
                            {
                                planet.defense = 1;
                            }

                            // The planet's controller is redrawn only on success, because only the
                            // success path changes its defense.
                            planet.controller.Show();

                            speak3 = LanguageCollect.Instance.GetMenuName(3375, value.ToString());
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3361);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;

                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 13: //행성 궤도 지상 요격포 파괴
                {
                    // Same rate as strategy 12: (30 + Intellect) / 2 plus the faction bonus.
                    rate = Mathf.Clamp((((30 + commander.Intellect)) / 2) + player.assassinBonus[0], 0, 100);

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(307, LanguageCollect.Instance.GetMenuName(planet.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());

                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            // death = Intellect / 20 + 1 is the number of slots to clear:
                            // Intellect 60 gives 4. The six orbitalDefense slots holding a value
                            // above 0 are gathered, and death is capped at their count.
                            int death = (commander.Intellect / 20) + 1;

                            List<int> list = new List<int>();
                            for (int i = 0; i < 6; i++)
                            {
                                int m = i;
                                if (planet.orbitalDefense[m] > 0)
                                {
                                    list.Add(m);
                                }
                            }

                            if (death > list.Count)
                            {
                                death = list.Count;
                            }

                            // With exactly one slot to hit, the building in that slot is named in
                            // message 3376, and surfaceDefense at that slot index is set to 0.
                            if (death == 1)
                            {
                                var b = Informations.Instance.GetBuilding(planet.orbitalDefense[list[0]]);
                                speak3 = LanguageCollect.Instance.GetMenuName(3376, LanguageCollect.Instance.GetMenuName(b.name));
                                //경로가 1개인경우 지상군을 죽인다.
                                planet.surfaceDefense[list[0]] = 0;
                            }
                            else
                            {
                                // Otherwise, death distinct occupied slots are picked at random
                                // and their orbitalDefense set to 0; removing each picked index
                                // from list prevents repeats. With no occupied slots death is 0,
                                // nothing changes and message 3377 reports 0.
                                for (int i = 0; i < death; i++)
                                {
                                    int a = Random.Range(0, list.Count);

                                    planet.orbitalDefense[list[a]] = 0;

                                    list.RemoveAt(a);
                                }

                                speak3 = LanguageCollect.Instance.GetMenuName(3377, death.ToString());
                            }
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3361);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));
                        // The planet is redrawn after the result line, on success and failure
                        // alike.
                        planet.controller.Show();

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;

                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 14: //특정행성 예하 행성의 반역
                {
                    // (25 + Intellect) / 2 + bonus, clamped: Intellect 55 and bonus 0 give 40.
                    rate = Mathf.Clamp((((25 + commander.Intellect)) / 2) + player.assassinBonus[0], 0, 100);
                    // Commander talent 54 adds 20 after the clamp, so the rate shown and rolled
                    // can exceed 100, which makes success certain.
                    if (commander.talent == 54) //전투중독자
                    {
                        rate += 20;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(307, LanguageCollect.Instance.GetMenuName(planet.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());

                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            // value = (int)(0.5 * (20 + Intellect)): Intellect 60 raises
                            // resistance by 40, capped at 100.
                            int value = (int)(0.5f * (20 + commander.Intellect));
                            planet.resistance = planet.resistance + value;
                            if (planet.resistance > 100)
                            {
                                planet.resistance = 100;
                            }

                            speak3 = LanguageCollect.Instance.GetMenuName(3378, value.ToString());
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            speak3 = LanguageCollect.Instance.GetMenuName(3361);
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;

                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 15: //행성을 내 영토로 합병
                {
                    // (30 + Intellect) / 3 + bonus: Intellect 60 gives 30.
                    rate = Mathf.Clamp((((30 + commander.Intellect)) / 3) + player.assassinBonus[0], 0, 100);
                    // The rate drops to 0 when the owning faction holds one planet or none, so a
                    // faction's last planet cannot be taken this way.
                    if (Informations.Instance.GetFaction(planet.faction).planets.Count <= 1)
                    {
                        rate = 0;
                    }

                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(307, LanguageCollect.Instance.GetMenuName(planet.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());

                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        if (Random.Range(0, 100) < rate)
                        {
                            commander.GetCommanderExp(Informations.strategySkillSuccessExp);

                            SoundController.Instance.PlaySound("Effect/UI/success");

                            speak3 = LanguageCollect.Instance.GetMenuName(3379, planetName);

                            // The planet id moves from the old owner's planets to the player's.
                            // planet.faction is set to the user's fleet's faction before
                            // CaptureDiscontent runs with that fleet.
                            int factionId = planet.faction;
                            Faction faction = Informations.Instance.GetFaction(factionId);

                            faction.planets.Remove(planet.id);
                            player.planets.Add(planet.id);

                            planet.faction = owner.selectFleet.faction;

                            planet.CaptureDiscontent(owner.selectFleet);

                            // Planet missions are checked and awaited. Because they can force
                            // fleets out, FactionFleetOut runs next, and then the planets, fleets
                            // and minimap are rebuilt to show the new owner.
                            yield return StartCoroutine(owner.ICheckPlanetMission(planet.id));

                            //미션 때문에 상대 함대 강제 출항할 수 있다.
                            owner.FactionFleetOut(Controller.playFaction);

                            owner.CreatePlanets();
                            owner.CreateFleets();

                            owner.mainCtrl.ShowMinmap();
                        }
                        else
                        {
                            commander.GetCommanderExp(Informations.strategySkillExp);

                            SoundController.Instance.PlaySound("Effect/UI/fail");

                            // A failure is a plain miss half the time. Otherwise resistance rises
                            // by (int)(0.15 * (20 + Intellect)), 12 for Intellect 60, capped at
                            // 100.
                            if (Random.Range(0, 100) < 50)
                            {
                                speak3 = LanguageCollect.Instance.GetMenuName(3361);
                            }
                            else
                            {
                                int value = (int)(0.15 * (20 + commander.Intellect));
                                planet.resistance = planet.resistance + value;
                                if (planet.resistance > 100)
                                {
                                    planet.resistance = 100;
                                }

                                speak3 = LanguageCollect.Instance.GetMenuName(3380, value.ToString());
                            }
                        }
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;
                        owner.selectFleet.actOver = true;

                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 16: //행성사기 하락
                {
                    //일단 성공
                    rate = 100;

                    // There is no roll: the rate is fixed at 100, and OK always lowers resistance
                    // by (int)(0.5 * (20 + Intellect)), 40 for Intellect 60, floored at 0. Only
                    // strategySkillExp is granted.
                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(307, LanguageCollect.Instance.GetMenuName(planet.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());

                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        SoundController.Instance.PlaySound("Effect/UI/success");

                        int value = (int)(0.5f * (20 + commander.Intellect));
                        planet.resistance = planet.resistance - value;
                        if (planet.resistance < 0)
                        {
                            planet.resistance = 0;
                        }

                        // Message 3381 reports the full value even when the floor at 0 cut the
                        // drop short.
                        speak3 = LanguageCollect.Instance.GetMenuName(3381, planetName, value.ToString());
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;

                        commander.GetCommanderExp(Informations.strategySkillExp);

                        owner.selectFleet.actOver = true;
                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
            case 17: //행성방어도 증가
                {
                    //일단 성공
                    rate = 100;

                    // There is no roll: OK always raises defense by (int)(2.5 * (20 + Intellect)),
                    // 200 for Intellect 60, capped at planet.DefenseMax.
                    answer = -1;
                    speak = LanguageCollect.Instance.GetMenuName(307, LanguageCollect.Instance.GetMenuName(planet.name), LanguageCollect.Instance.GetMenuName(strategy.name), rate.ToString());

                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, speak, 10, 12));

                    //액션 적용
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);

                    while (answer == -1)
                    {
                        yield return 0;
                    }

                    if (answer == 1)//okButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return new WaitForSeconds(0.2f);

                        speak2 = LanguageCollect.Instance.GetMenuName(commander.strategySpeeking);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak2, false));

                        SoundController.Instance.PlaySound("Effect/UI/success");

                        int value = (int)(2.5f * (20 + commander.Intellect));
                        planet.defense = planet.defense + value;
                        if (planet.defense > planet.DefenseMax)
                        {
                            planet.defense = planet.DefenseMax;
                        }

                        speak3 = LanguageCollect.Instance.GetMenuName(3382, planetName, value.ToString());
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, speak3, true));

                        // The planet is redrawn after the result line so that the raised defense
                        // shows.
                        planet.controller.Show();

                        owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
                        owner.selectFleet.strategyPoint = 0;

                        commander.GetCommanderExp(Informations.strategySkillExp);

                        owner.selectFleet.actOver = true;

                        owner.selectFleet.controller.Show();

                        yield return StartCoroutine(CheckCommanderLevelUp(owner.selectFleet.commander));

                        owner.ClearGrid();

                        owner.FleetMenuCtrl.gameObject.SetActive(false);
                        owner.SelectFleetShow(false);
                        owner.selectPoint = new BiasPoint(-1, -1);

                        owner.ChangeState<StrategyMainState>();
                    }
                    else//cancelButton
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return new WaitForSeconds(0.2f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        inState = true;

                        owner.SelectFleetShow(false);
                        owner.selectPoint = owner.selectFleet.point;
                        owner.SelectFleetShow(true);

                        StartCoroutine(InitStrategy());
                    }
                }
                break;
        }

        owner.mainCtrl.ShowResource();
    }
    #endregion


    /// <summary>
    /// Levels the commander up while star is below 10 and NextExp reads 0. Each round applies
    /// CommanderLevelUp, has the faction's counsellor announce it, shows the report panel and
    /// waits, then calls itself again. Experience worth several levels therefore gives one
    /// announcement and one panel per level.
    /// </summary>
    IEnumerator CheckCommanderLevelUp(int co)
    {
        var commander = Informations.Instance.GetCommander(co);
        var faction = Informations.Instance.GetFaction(Controller.playFaction);

        //레벨업 보고
        if (commander.star < 10 && commander.NextExp == 0)
        {
            // The level-up is applied before any message, so the report passed to the panel
            // describes the change that has already happened.
            CommanderLevelUpReport report = commander.CommanderLevelUp();

            var dai = LanguageCollect.Instance.GetMenuName(3342, LanguageCollect.Instance.GetMenuName(commander.name));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.GetCounsellor(), dai, true));

            yield return StartCoroutine(ILevelUpUI(report));

            //혹시 모를 연쇄 레벨업
            yield return StartCoroutine(CheckCommanderLevelUp(co));
        }
    }



    /// <summary>
    /// Shows the level-up report and blocks until OK. Listeners are cleared before the one that
    /// resets isCheck is added, so only that listener runs; Update also presses OK on a
    /// right-click. Afterwards the listener is removed, and the panel is hidden after the cancel
    /// sound and a 0.2 second pause.
    /// </summary>
    IEnumerator ILevelUpUI(CommanderLevelUpReport report)
    {
        owner.commanderLevelUpCtrl.gameObject.SetActive(true);
        owner.commanderLevelUpCtrl.Show(report);
        // isCheck is set before the listener is attached so that Update's right-click handling is
        // active for the whole time the panel is open.
        isCheck = true;

        owner.commanderLevelUpCtrl.okButton.onClick.RemoveAllListeners();
        owner.commanderLevelUpCtrl.okButton.onClick.AddListener(() =>
        {
            isCheck = false;
        });

        // Yields one frame per pass until the OK listener, or Update's right-click, clears
        // isCheck.
        while (isCheck)
        {
            yield return 0;
        }

        // The listener is removed again so that a later panel starts with none attached.
        owner.commanderLevelUpCtrl.okButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.2f);
        owner.commanderLevelUpCtrl.gameObject.SetActive(false);
    }

}
