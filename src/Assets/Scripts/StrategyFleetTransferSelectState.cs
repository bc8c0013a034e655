/*
 * A strategy-map state in which the player, with a fleet already selected, picks a neighbouring
 * friendly fleet to exchange with. Enter centres the camera on the selected fleet, opens its menu
 * and draws the friendly grid. Each frame Update polls Rewired input while inState is set: mouse
 * movement previews the hovered cell, a left click selects a cell, and a right click cancels. The
 * transfer and cancel coroutines clear inState, play a sound, wait 0.2 s and then change state,
 * and ITransfer stores both commanders in owner first.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class StrategyFleetTransferSelectState : StrategyState
{
	/// <summary>
	/// Gates Update and both coroutines. It is cleared before any delayed state change, so clicks
	/// during the 0.2 s sound delay are ignored and only one transition starts.
	/// </summary>
	private bool inState;

	public override void Enter()
	{
		base.Enter();
		owner.isCamControll = true;
		inState = true;
		owner.ClearGrid();
		// With no selected fleet nothing is set up, and the first left click off the UI returns to
		// the main state.
		if (owner.selectFleet != null)
		{
			owner.SetCam(owner.PointtoPos(owner.selectFleet.point));
			owner.FleetMenuCtrl.gameObject.SetActive(true);
			owner.FleetMenuCtrl.commandsBack.SetActive(false);
			owner.FleetMenuCtrl.Show(owner.selectFleet, false);
			owner.CreateFriendGrid();
			owner.ShowTip(4029);
		}
	}

	protected override void AddListeners()
	{
	}

	protected override void RemoveListeners()
	{
	}

	private void Update()
	{
		if (inState)
		{
			if (!EventSystem.current.IsPointerOverGameObject())
			{
				if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
				{
					// Converts the mouse position to world space and then to a grid cell.
					BiasPoint point = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
					if (owner.selectFleet == null)
					{
						inState = false;
						owner.SelectFleetShow(false);
						owner.selectPoint = new BiasPoint(-1, -1);
						owner.ClearGrid();
						owner.FleetMenuCtrl.gameObject.SetActive(false);
						owner.ChangeState<StrategyMainState>();
					}
					else
					{
						StartCoroutine(SelectPoint(point));
					}
				}
				else if (ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0f || ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0f || Input.GetAxis("Mouse X") != 0f || Input.GetAxis("Mouse Y") != 0f)
				{
					// Raw movement on either the Rewired or the legacy Input mouse axes refreshes
					// the hover preview.
					BiasPoint point2 = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
					ShowPoint(point2);
				}
			}
			else if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
			{
				// Over UI, clicks are raycast against every UI element, and only a hit on the
				// "minmap" layer moves the minimap box to the cursor.
				PointerEventData ped = new PointerEventData(EventSystem.current);
				ped.position = owner.mousePosition;
				List<RaycastResult> results = new List<RaycastResult>();
				EventSystem.current.RaycastAll(ped, results);
				bool flag = false;
				for (int i = 0; i < results.Count; i++)
				{
					if (results[i].gameObject.layer == LayerMask.NameToLayer("minmap"))
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					owner.mainCtrl.minmapBox.position = new Vector2(owner.mousePosition.x, owner.mousePosition.y);
					owner.SetMinmapBox();
				}
			}
			// Right click is checked whether or not the pointer is over UI.
			if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
			{
				StartCoroutine(ICancel());
			}
		}
	}

	public override void Exit()
	{
		inState = false;
		// Hides the second-fleet panel that ShowPoint may have opened and the tip shown on Enter.
		owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(false);
		owner.tipBack.SetActive(false);
		base.Exit();
	}

	private void ShowPoint(BiasPoint point)
	{
		// Invalid cells and the selected fleet's own cell are skipped. Any fleet on another valid
		// cell is previewed, even if it is hostile or not adjacent.
		if (owner.CheckPoint(point) && owner.selectFleet.point != point)
		{
			StrategyPoint strategyPoint = owner.GetStrategyPoint(point);
			owner.CreateSelectGrid(point);
			if (strategyPoint.fleet != null)
			{
				owner.FleetMenuCtrl.commandsBack.SetActive(false);
				owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(true);
				owner.FleetMenuCtrl.ShowNext(strategyPoint.fleet);
			}
			else
			{
				owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(false);
			}
		}
	}

	private IEnumerator SelectPoint(BiasPoint point)
	{
		// The !(a != b) test stops a click on the cell that is already selected.
		if (!inState || !owner.CheckPoint(point) || !(owner.selectPoint != point))
		{
			yield break;
		}
		StrategyPoint targetPoint = owner.GetStrategyPoint(point);
		Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
		owner.selectPoint = point;
		owner.CreateSelectGrid(owner.selectPoint);
		// A transfer needs a fleet on the cell, that cell in GetCircle's radius-1 set around the
		// selected fleet, and the player's faction as owner. Otherwise only the selection grid
		// moves.
		if (targetPoint.fleet != null && owner.GetCircle(owner.selectFleet.point, 1, false).Contains(point) && targetPoint.fleet.faction == Controller.playFaction)
		{
			owner.SelectFleetShow(true);
			yield return StartCoroutine(ITransfer(targetPoint.fleet));
		}
	}

	private IEnumerator ITransfer(Fleet targetFleet)
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			// The selected fleet's commander goes to the right side and the target's to the left,
			// both set before ChangeState.
			owner.rightFleetId = owner.selectFleet.commander;
			owner.leftFleetId = targetFleet.commander;
			owner.ClearGrid();
			owner.ChangeState<StrategyFleetTransferState>();
		}
	}

	private IEnumerator ICancel()
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			// With a fleet selected, the highlight is hidden, selectPoint is moved back to that
			// fleet's cell and the highlight is shown there again before returning to the fleet
			// menu state.
			if (owner.selectFleet != null)
			{
				owner.SelectFleetShow(false);
				owner.selectPoint = owner.selectFleet.point;
				owner.SelectFleetShow(true);
				owner.ClearGrid();
				owner.ChangeState<StrategyFleetMainState>();
			}
			else
			{
				owner.SelectFleetShow(false);
				// (-1, -1) is the value this code uses for no selected cell.
				owner.selectPoint = new BiasPoint(-1, -1);
				owner.ClearGrid();
				owner.FleetMenuCtrl.gameObject.SetActive(false);
				owner.ChangeState<StrategyMainState>();
			}
		}
	}
}
