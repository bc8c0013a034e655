/*
 * Lets the player pick a destination for the selected fleet on the strategy map. Enter centres the
 * camera, opens the fleet menu and move grid, and rebinds each fleet list button: the selected
 * commander's button confirms the fleet and any other button switches to that fleet. While inState
 * is true, Update polls Rewired input each frame. A left click off the UI picks a tile, mouse
 * motion previews the hovered tile, a left click on the minimap moves its box, and a right click
 * cancels. Each action clears inState before it yields, then hands over through owner.ChangeState
 * to StrategyFleetMainState or StrategyMainState.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Rewired;

public class StrategyFleetMoveState : StrategyState
{
    //當前是否狀態
    bool inState;

    /// <summary>
    /// Camera control goes back to the player and old grid markers are cleared; with no selected
    /// fleet nothing else is set up, and the next map left click in Update returns to
    /// StrategyMainState.
    /// </summary>
    public override void Enter()
    {
        base.Enter();

        owner.isCamControll = true;

        inState = true;
        owner.ClearGrid();

        if (owner.selectFleet != null)
        {
            //攝影機移到選擇中艦隊位置
            owner.SetCam(owner.PointtoPos(owner.selectFleet.point));

            owner.FleetMenuCtrl.gameObject.SetActive(true);
            owner.FleetMenuCtrl.commandsBack.SetActive(false);
            owner.FleetMenuCtrl.Show(owner.selectFleet, false);

            owner.ShowTip(4020);

            owner.ShowMoveGrid(true);

            //設定按鈕邊框啟用及功能
            if (owner.mainCtrl.fleetButtons.Count > 0)
            {
                // The button whose id matches the selected fleet's commander is highlighted and
                // confirms that fleet; every other button switches selection to its list position.
                for (int i = 0; i < owner.mainCtrl.fleetButtons.Count; ++i)
                {
                    //當選中指揮官
                    if (owner.mainCtrl.fleetButtons[i].GetComponent<FleetListButton>().id == owner.selectFleet.commander)
                    {
                        owner.mainCtrl.fleetButtons[i].GetComponent<FleetListButton>().Select(true);

                        // Listeners are cleared before binding so re-entering this state does not
                        // stack handlers on the same button.
                        owner.mainCtrl.fleetButtons[i].onClick.RemoveAllListeners();
                        owner.mainCtrl.fleetButtons[i].onClick.AddListener(() =>
                        {
                            this.StartCoroutine(ICommandFleet());
                        });
                    }
                    else
                    {
                        owner.mainCtrl.fleetButtons[i].GetComponent<FleetListButton>().Select(false);

                        //選擇該艦隊
                        int order = i;

                        // The lambda captures order, a per-iteration copy; capturing i directly
                        // would give every button the loop's final value.
                        owner.mainCtrl.fleetButtons[i].onClick.RemoveAllListeners();
                        owner.mainCtrl.fleetButtons[i].onClick.AddListener(() =>
                        {
                            this.StartCoroutine(ISelectFleet(order));
                        });
                    }
                }
            }
        }
    }

    protected override void AddListeners()
    {

    }

    protected override void RemoveListeners()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (inState)
        {
            //不是在上方ui時
            if (EventSystem.current.IsPointerOverGameObject() == false)
            {
                //點左鍵
                if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton") == true)
                {
                    //將座標轉成點
                    BiasPoint checkPoint = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));

                    // With no fleet selected, a map click leaves the state; selectPoint (-1, -1)
                    // is the value this code uses for no tile selected.
                    if (owner.selectFleet == null)
                    {
                        inState = false;
                        owner.SelectFleetShow(false);

                        owner.selectPoint = new BiasPoint(-1, -1);
                        owner.ClearGrid();

                        owner.ChangeState<StrategyMainState>();
                    }
                    else
                    {
                        // Runs as a coroutine because a move awaits IMovePath before the state
                        // changes.
                        this.StartCoroutine(ISelectPoint(checkPoint));
                    }
                }
                //當滑鼠有移動過
                else if (ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0 || ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0
                    || Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
                {
                    //將座標轉成點
                    BiasPoint checkPoint = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));

                    // Preview runs only on frames where the pointer moved, by Rewired raw delta or
                    // Unity's legacy mouse axes, so the grid is not rebuilt while idle.
                    ShowPoint(checkPoint);
                }
            }
            //在方上方時
            else if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton") == true)
            {
                //檢查小地圖上
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                // Over UI, a left click is tested against every UI hit under the pointer; any hit
                // on the minmap layer moves the minimap box to the pointer and SetMinmapBox
                // applies it.
                pointer.position = owner.mousePosition;

                List<RaycastResult> results = new List<RaycastResult>();

                EventSystem.current.RaycastAll(pointer, results);

                bool inMinmap = false;

                for (int i = 0; i < results.Count; ++i)
                {
                    if (results[i].gameObject.layer == LayerMask.NameToLayer("minmap"))
                    {
                        inMinmap = true;
                        break;
                    }
                }

                if (inMinmap)
                {
                    //改變小地圖方框位置
                    owner.mainCtrl.minmapBox.position = new Vector2(owner.mousePosition.x, owner.mousePosition.y);
                    //設定方框
                    owner.SetMinmapBox();
                }
            }

            // Right click cancels even over UI; it is tested after the left-click branch, so if
            // both start coroutines in one frame, whichever clears inState first wins.
            if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") == true)
            {
                this.StartCoroutine(ICancel());
            }
        }
    }

    /// <summary>
    /// Hides the hover panel for another fleet and the tip shown on entry.
    /// </summary>
    public override void Exit()
    {
        inState = false;

        owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(false);
        owner.tipBack.SetActive(false);

        base.Exit();
    }

    /// <summary>
    /// 顯示點與相關資訊
    /// </summary>
    /// <param name="point"></param>
    private void ShowPoint(BiasPoint point)
    {
        //檢查點有無超過界線
        if (owner.CheckPoint(point))
        {
            // An in-bounds hovered tile holding a fleet other than the selected one opens the
            // secondary panel for that fleet; the selected fleet's tile or a tile without a fleet
            // hides it.
            StrategyPoint tilePoint = owner.GetStrategyPoint(point);

            //產生選取座標的網格
            owner.CreateSelectGrid(point);

            {
                //檢查有無艦隊
                if (tilePoint.fleet != null && tilePoint.fleet != owner.selectFleet)
                {
                    //將指令移到最下邊
                    owner.FleetMenuCtrl.commandsBack.SetActive(false);
                    //艦隊菜單依螢幕開啟
                    owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(true);
                    owner.FleetMenuCtrl.ShowNext(tilePoint.fleet);
                }
                else
                {
                    owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 選中點後相關移動控制
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private IEnumerator ISelectPoint(BiasPoint point)
    {
        // The selection marker moves to the clicked tile first. Clicking the fleet's own tile
        // confirms it in place, and an empty tile or an enterable planet tile moves the fleet. A
        // tile holding another fleet, or any failed check, leaves inState true so another click is
        // taken.
        if (inState == true && owner.CheckPoint(point))
        {
            StrategyPoint tilePoint = owner.GetStrategyPoint(point);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);

            //隱藏艦隊選取顯示
            owner.SelectFleetShow(false);
            //移動選艦隊位置
            owner.selectPoint = point;
            //重新顯示艦隊選取顯示
            owner.SelectFleetShow(true);

            //設定選到的格子
            owner.CreateSelectGrid(owner.selectPoint);
            //檢查目標位置
            if (owner.selectFleet.point == point)
            {
                inState = false;
                // Confirming in place stores the current point as moveBackPoint before handing
                // over to StrategyFleetMainState.
                owner.selectFleet.moveBackPoint = owner.selectFleet.point;
                owner.ChangeState<StrategyFleetMainState>();
            }
            //沒有行星也沒有艦隊時
            else if (tilePoint.planet == null && tilePoint.fleet == null)
            {
                //當是我方艦隊且移動目標不是原來的位置、艦隊沒行動過、可移動範圍裡有此點時
                if (owner.selectFleet.faction == Controller.playFaction
                    && owner.CheckPoint(owner.selectFleet.moveBackPoint) == false
                    && owner.selectFleet.actOver == false
                    && owner.GetMovePoints(owner.selectFleet, true).Contains(point)
                    && owner.selectFleet.isSleep == false)
                {
                    // A move needs the player's faction, CheckPoint(moveBackPoint) false, actOver
                    // and isSleep false, and the tile in GetMovePoints. selectPoint is then read
                    // from the fleet after IMovePath ends, not from the clicked tile.
                    inState = false;
                    //移動艦隊
                    yield return this.StartCoroutine(owner.IMovePath(owner.selectFleet, point));

                    owner.selectPoint = owner.selectFleet.point;

                    owner.ChangeState<StrategyFleetMainState>();
                }
            }
            //沒有艦隊且有行星時
            else if (tilePoint.planet != null && tilePoint.fleet == null
                && owner.selectFleet.faction == Controller.playFaction
                && owner.CheckPoint(owner.selectFleet.moveBackPoint) == false
                && owner.selectFleet.actOver == false)
            {
                //當有行星時看行星是我方的或是盟友中立的但沒有要塞時才能移動到該點
                if (tilePoint.planet.faction == Controller.playFaction ||
                    player.CheckFriend(tilePoint.planet.faction) ||
                    tilePoint.planet.HasFort() == false)
                {
                    // A planet tile is entered only when the planet is the player's, passes
                    // CheckFriend, or has no fort; for example, a hostile planet with a fort is
                    // refused. Range and sleep are then checked as for empty tiles.
                    if (owner.GetMovePoints(owner.selectFleet, true).Contains(point)
                        && owner.selectFleet.isSleep == false)
                    {
                        inState = false;
                        //移動艦隊
                        yield return this.StartCoroutine(owner.IMovePath(owner.selectFleet, point));

                        owner.selectPoint = owner.selectFleet.point;

                        owner.ChangeState<StrategyFleetMainState>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 點指揮官頭像時
    /// </summary>
    /// <returns></returns>
    private IEnumerator ICommandFleet()
    {
        //點指揮官頭像時
        if (inState == true
            && owner.selectFleet != null
            && owner.CheckPoint(owner.selectFleet.moveBackPoint) == false)
        {
            // Clearing inState before the 0.2 s wait lets the button sound play and blocks repeat
            // clicks until the state changes.
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.selectFleet.moveBackPoint = owner.selectFleet.point;

            owner.ChangeState<StrategyFleetMainState>();
        }
    }

    /// <summary>
    /// 轉換艦隊時
    /// </summary>
    /// <param name="order">艦隊列表位置</param>
    /// <returns></returns>
    private IEnumerator ISelectFleet(int order)
    {
        //選擇艦隊
        if (inState == true
            && owner.selectFleet != null
            && owner.CheckPoint(owner.selectFleet.moveBackPoint) == false)
        {
            // Each button's list index is used directly as an index into player.fleets, so
            // fleetButtons must follow the same order as the player's fleets.
            inState = false;
            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);

            owner.selectPoint = player.fleets[order].point;
            owner.selectFleet = player.fleets[order];

            owner.SelectFleetShow(true);

            //設定選到的格子
            owner.CreateSelectGrid(owner.selectPoint);

            //設定按鈕邊框啟用
            if (owner.mainCtrl.fleetButtons.Count > 0)
            {
                for (int i = 0; i < owner.mainCtrl.fleetButtons.Count; ++i)
                {
                    // Only the clicked button stays highlighted; the new fleet is handed to
                    // StrategyFleetMainState with camera control off.
                    owner.mainCtrl.fleetButtons[i].GetComponent<FleetListButton>().Select(i == order);
                }
            }

            owner.isCamControll = false;

            yield return new WaitForSeconds(0.2f);

            owner.ChangeState<StrategyFleetMainState>();
        }
    }

    /// <summary>
    /// 取消動作時
    /// </summary>
    /// <returns></returns>
    private IEnumerator ICancel()
    {
        // Drops the fleet selection, clears the grid and hides the fleet menu before returning to
        // StrategyMainState.
        if (inState == true)
        {
            inState = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

            yield return new WaitForSeconds(0.2f);

            owner.SelectFleetShow(false);
            owner.selectFleet = null;
            owner.selectPoint = new BiasPoint(-1, -1);
            owner.ClearGrid();

            owner.FleetMenuCtrl.gameObject.SetActive(false);

            owner.ChangeState<StrategyMainState>();
        }
    }
}
