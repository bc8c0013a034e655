/*
 * Builds the strategy map's lanes, fleets and planets behind a fade-in and centres the camera on a
 * start point for the player's faction. After 0.1 s it chooses the first active state from the
 * last battle report.
 */
using System.Collections;
using UnityEngine;

public class StrategyInitState : StrategyState
{
	public override void Enter()
	{
		base.Enter();
		owner.fadeIn.SetActive(true);
		StartCoroutine(Init());
	}

	private IEnumerator Init()
	{
		owner.CreateLanes();
		owner.CreateFleets();
		owner.CreatePlanets();
		BiasPoint pos = new BiasPoint(0, 0);
		Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
		// Camera target order: the faction's greatest planet if its index is positive, then its
		// strongest fleet with lost == 0, then the alien invasion point for the current direction.
		int greatPlanetIdx = playFaction.GetGreatestPlanet();
		if (greatPlanetIdx > 0)
		{
			pos = Informations.Instance.GetPlanet(greatPlanetIdx).point;
		}
		else
		{
			int power = 0;
			// Walking backwards with a strict > means that on a tie the later fleet wins. For
			// powers [5, 5], i = 1 sets power to 5, and at i = 0 the test 5 > 5 fails.
			for (int i = playFaction.fleets.Count - 1; i >= 0; i--)
			{
				if (playFaction.fleets[i].lost == 0 && playFaction.fleets[i].TotalPower > power)
				{
					power = playFaction.fleets[i].TotalPower;
					pos = playFaction.fleets[i].point;
				}
			}
			if (power == 0)
			{
				pos = new BiasPoint((int)Informations.alienInvadePoint[Controller.alienDirection].x, (int)Informations.alienInvadePoint[Controller.alienDirection].y);
			}
		}
		owner.SetCam(owner.PointtoPos(pos));
		yield return new WaitForSeconds(0.1f);
		owner.isCamControll = false;
		owner.selectPoint = new BiasPoint(-1, -1);
		// An enemy attacker in the report starts the enemy month state. A player attacker, or no
		// report, starts the main state.
		if (Informations.Instance.battleReport != null)
		{
			if (Informations.Instance.battleReport.attackFleet.faction == Controller.playFaction)
			{
				owner.ChangeState<StrategyMainState>();
			}
			else
			{
				owner.ChangeState<StrategyEnemyMonthState>();
			}
		}
		else
		{
			owner.ChangeState<StrategyMainState>();
		}
	}
}
