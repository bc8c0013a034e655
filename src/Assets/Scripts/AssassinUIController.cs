/*
 * Runs the assassin menu. It has a star map of every planet with a marker on the current target's
 * fleet, a left panel of three bonuses upgraded with assassin reputation, and a panel for the
 * current mission. ShowMissions swaps these for a list of offered missions built from a prefab,
 * and ShowMain swaps back. Both clear the spawned panels and the missions list together. All data
 * is read from the player faction via Informations and Controller, and each accept button gets the
 * target ids plus a reference back to this controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class AssassinUIController : MonoBehaviour
{

	public RectTransform starBack;
	/// <summary>
	/// Rebuilt by ShowStars on every call; index i holds the icon for planet id i + 1.
	/// </summary>
	public PlanetIcon[] stars;
	public GameObject fleetIcon;
	public RectTransform missionsBack;
	/// <summary>
	/// Mirrors the panels spawned under missionsBack and is cleared whenever they are destroyed.
	/// </summary>
	public List<AssassinMissionController> missions;

	public Text menuText;
	public Text backText;
	public Text exitText;

	public Text bonusText;
	public Text stragteyNextCost;
	public Text stragteyUpText;
	public Text instakillNextCost;
	public Text instakillUpText;
	public Text temptNextCost;
	public Text temptUpText;
	public Text withdrawText;

	public Text currentMissionText;
	public Text targetText;
	public Text timeLimitText;
	public Text paymentText;
	public Text successText;
	public Text failureText;
	public Text noneText;
	public Text checkText;

	public Text stragteyText;
	public Text stragteyCount;
	public Text instakillText;
	public Text instakillCount;
	public Text temptText;
	public Text temptCount;
	public Text reputationCount;

	public Text currentMissionName;
	public Text targetName;
	public Text timeLimitCount;
	public Text paymentCount;
	public Text successCount;
	public Text failureCount;

	public ImageController[] stragetyLevelCtrls;
	public ImageController[] instakillLevelCtrls;
	public ImageController[] temptLevelCtrls;
	public Image stragetyReputationIcon;
	public Image instakillReputationIcon;
	public Image temptReputationIcon;
	public Image reputationIcon;
	public Image paymentIcon;
	public Image successIcon;
	public Image failureIcon;
	public ImageController paymentIconCtrl;
	public ImageController flagCtrl;

	public GameObject leftUI;
	public GameObject missionUI;
	public GameObject currentMission;
	public GameObject noneMission;

	public Button backButton;
	public Button exitButton;
	public Button stragetyUpButton;
	public Button instakillUpButton;
	public Button temptUpButton;
	public Button withdrawButton;
	public Button checkButton;

	public StrategyController sCtrl;

	public void InitShow()
	{
		ShowText();
		ShowStars();
		ShowMain();

	}
	public void ShowMain()
	{
        // Destroy is deferred until the end of the frame, so looping from the last child keeps the
        // indices stable while children are removed.
        for (var j = missionsBack.childCount - 1; j >= 0; j--)
        {
            Destroy(missionsBack.GetChild(j).gameObject);
        }
        missions.Clear();

        ShowleftUI();
		ShowMissionUI();

		sCtrl.ShowTip(5569);

		// The main view shows Back and hides Exit; ShowMissions does the reverse.
		backButton.gameObject.SetActive(true);
		exitButton.gameObject.SetActive(false);
	}

	public void ShowleftUI()
	{
		leftUI.SetActive(true);
		var faction = Informations.Instance.GetFaction(Controller.playFaction);
		// Each bonus level lives in assassinBonus[0..2] and runs up to 10. The next level costs
		// 100 + level * 50 reputation; for example, level 3 costs 250. At level 10 the cost reads
		// "--".
		stragteyText.text = LanguageCollect.Instance.GetMenuName(5571, faction.assassinBonus[0].ToString());
		if (faction.assassinBonus[0] < 10)
		{
			stragteyCount.text = (100 + faction.assassinBonus[0] * 50).ToString();
		}
		else
		{
			stragteyCount.text = "--";
		}

		instakillText.text = LanguageCollect.Instance.GetMenuName(5572, faction.assassinBonus[1].ToString());
		if (faction.assassinBonus[1] < 10)
		{
			instakillCount.text = (100 + faction.assassinBonus[1] * 50).ToString();
		}
		else
		{
			instakillCount.text = "--";
		}

		temptText.text = LanguageCollect.Instance.GetMenuName(5573, faction.assassinBonus[2].ToString());
		if (faction.assassinBonus[2] < 10)
		{
			temptCount.text = (100 + faction.assassinBonus[2] * 50).ToString();
		}
		else
		{
			temptCount.text = "--";
		}

		reputationCount.text = faction.assassinReputation.ToString();

		stragetyReputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5574));
		instakillReputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5574));
		temptReputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5574));
		reputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5574));

		// The payment tooltip is set from the current mission even when there is none.
		// ShowMissionUI sets it again when a mission exists.
		if (faction.currentAssassinMission.paymentType == 1)
		{
			paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
		}
		else
		{
			paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
		}
		paymentIconCtrl.Show(faction.currentAssassinMission.paymentType);

		// An upgrade is enabled only below level 10 and when reputation is at least the cost. For
		// example, 240 reputation at level 3 (cost 250) leaves the button disabled.
		stragetyUpButton.GetComponent<CommonButton>().Enable(faction.assassinBonus[0] < 10 && !(faction.assassinReputation < 100 + faction.assassinBonus[0] * 50));
		instakillUpButton.GetComponent<CommonButton>().Enable(faction.assassinBonus[1] < 10 && !(faction.assassinReputation < 100 + faction.assassinBonus[1] * 50));
		temptUpButton.GetComponent<CommonButton>().Enable(faction.assassinBonus[2] < 10 && !(faction.assassinReputation < 100 + faction.assassinBonus[2] * 50));

		// The cost text is white when affordable or when the bonus is maxed, and red when
		// reputation falls short of the cost.
		if (faction.assassinBonus[0] < 10 && faction.assassinReputation >= 100 + faction.assassinBonus[0] * 50)
		{
			stragteyCount.color = new Color32(254, 254, 254, 255);
		}
		else if (faction.assassinBonus[0] >= 10)
		{
			stragteyCount.color = new Color32(254, 254, 254, 255);
		}
		else
		{
			stragteyCount.color = new Color32(160, 40, 40, 255);
		}

		if (faction.assassinBonus[1] < 10 && faction.assassinReputation >= 100 + faction.assassinBonus[1] * 50)
		{
			instakillCount.color = new Color32(254, 254, 254, 255);
		}
		else if (faction.assassinBonus[1] >= 10)
		{
			instakillCount.color = new Color32(254, 254, 254, 255);
		}
		else
		{
			instakillCount.color = new Color32(160, 40, 40, 255);
		}

		if (faction.assassinBonus[2] < 10 && faction.assassinReputation >= 100 + faction.assassinBonus[2] * 50)
		{
			temptCount.color = new Color32(254, 254, 254, 255);
		}
		else if (faction.assassinBonus[2] >= 10)
		{
			temptCount.color = new Color32(254, 254, 254, 255);
		}
		else
		{
			temptCount.color = new Color32(160, 40, 40, 255);
		}

		// Each bonus has ten pips: pips below the current level show state 3 and the rest show
		// state 1. Each level array needs at least 10 entries.
		for (var i = 0; i < 10; i++)
		{
			if (i < faction.assassinBonus[0])
			{
				stragetyLevelCtrls[i].Show(3);
			}
			else
			{
				stragetyLevelCtrls[i].Show(1);
			}
			if (i < faction.assassinBonus[1])
			{
				instakillLevelCtrls[i].Show(3);
			}
			else
			{
				instakillLevelCtrls[i].Show(1);
			}
			if (i < faction.assassinBonus[2])
			{
				temptLevelCtrls[i].Show(3);
			}
			else
			{
				temptLevelCtrls[i].Show(1);
			}
		}
	}

	public void ShowMissionUI()
	{
		missionUI.SetActive(true);
		var faction = Informations.Instance.GetFaction(Controller.playFaction);
		// A targetFa of 0 means the faction has no current mission.
		if (faction.currentAssassinMission.targetFa == 0)
		{
			currentMission.SetActive(false);
			noneMission.SetActive(true);
		}
		else
		{
			currentMission.SetActive(true);
			noneMission.SetActive(false);

			var commanderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(faction.currentAssassinMission.targetCo).name);
			currentMissionName.text = LanguageCollect.Instance.GetMenuName(5580, commanderName);
			targetName.text = commanderName;
			timeLimitCount.text = LanguageCollect.Instance.GetMenuName(5460, (faction.currentAssassinMission.timelimit - Controller.month).ToString());
			paymentCount.text = faction.currentAssassinMission.payment.ToString();
			paymentIconCtrl.Show(faction.currentAssassinMission.paymentType);
			successCount.text = faction.currentAssassinMission.success.ToString();
			failureCount.text = faction.currentAssassinMission.failure.ToString();

			// The flag and its tooltip belong to the faction that offered the mission, looked up
			// by fromFaction.
			flagCtrl.Show(Informations.Instance.GetFaction(faction.currentAssassinMission.fromFaction).factionFlag);
			flagCtrl.GetComponent<HoverTipController>().SetData(TipType.Faction, faction.currentAssassinMission.fromFaction);

            if (faction.currentAssassinMission.paymentType == 1)
            {
                paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
            }
            else
            {
                paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
            }
            successIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5546));
			failureIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3710));
		}
		// The star map is redrawn so the fleet marker follows the current mission's target.
		ShowStars();
	}

	/// <summary>
	/// Coroutine that hides the main panels and spawns one panel per offered mission. The tip only
	/// shows when at least one offer exists. The final 0.1-second wait ends the coroutine and
	/// nothing runs after it.
	/// </summary>
	public IEnumerator ShowMissions()
	{
		leftUI.SetActive(false);
		missionUI.SetActive(false);

		backButton.gameObject.SetActive(false);
		exitButton.gameObject.SetActive(true);

		var faction = Informations.Instance.GetFaction(Controller.playFaction);
        for (var j = missionsBack.childCount - 1; j >= 0; j--)
        {
            Destroy(missionsBack.GetChild(j).gameObject);
        }
        missions.Clear();

		var num = faction.assassinMissions.Count;
		if (num > 0)
		{
			for (var i = 0; i < num; i++)
			{
				var task = faction.assassinMissions[i];

				var missionObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Mission/assassinTaskPanel"));
				missionObject.transform.SetParent(missionsBack, false);

				var missionController = missionObject.GetComponent<AssassinMissionController>();
				missionController.Show(task);
				var tAssassin = missionController.acceptButton.GetComponent<AcceptAssassinButton>();
				// The same three ids, faction, commander and rebel planet, that ShowFleetIcon uses
				// to find a fleet.
				tAssassin.fleetData = new int[3] { task.targetFa, task.targetCo, task.targetRebel };
				tAssassin.aCtrl = this;

				missions.Add(missionController);
			}
			sCtrl.ShowTip(5557);
		}
		yield return new WaitForSeconds(0.1f);
	}

	private void ShowText()
	{
		menuText.text = LanguageCollect.Instance.GetMenuName(5568);
		backText.text = LanguageCollect.Instance.GetMenuName(11);
		exitText.text = LanguageCollect.Instance.GetMenuName(5477);

		bonusText.text = LanguageCollect.Instance.GetMenuName(5570);
		stragteyNextCost.text = LanguageCollect.Instance.GetMenuName(5545);
		stragteyUpText.text = LanguageCollect.Instance.GetMenuName(5563);
		instakillNextCost.text = LanguageCollect.Instance.GetMenuName(5545);
		instakillUpText.text = LanguageCollect.Instance.GetMenuName(5563);
		temptNextCost.text = LanguageCollect.Instance.GetMenuName(5545);
		temptUpText.text = LanguageCollect.Instance.GetMenuName(5563);
		withdrawText.text = LanguageCollect.Instance.GetMenuName(5564);

		currentMissionText.text = LanguageCollect.Instance.GetMenuName(5562);
		targetText.text = LanguageCollect.Instance.GetMenuName(5581);
		timeLimitText.text = LanguageCollect.Instance.GetMenuName(5551);
		paymentText.text = LanguageCollect.Instance.GetMenuName(5552);
		successText.text = LanguageCollect.Instance.GetMenuName(5553);
		failureText.text = LanguageCollect.Instance.GetMenuName(5554);
		noneText.text = LanguageCollect.Instance.GetMenuName(5547);
		checkText.text = LanguageCollect.Instance.GetMenuName(5548);
	}

	private void ShowStars()
	{
        for (var j = starBack.childCount - 1; j >= 0; j--)
        {
            Destroy(starBack.GetChild(j).gameObject);
        }

		// The array is reallocated to planetNum, and the old icon objects are destroyed just
		// above.
		stars = new PlanetIcon[Informations.planetNum];

		var faction = Informations.Instance.GetFaction(Controller.playFaction);
		for (var i = 0; i < Informations.planetNum; i++)
		{
			var id = i + 1;
			var planet = Informations.Instance.GetPlanet(id);

			var strategyObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/diplomacyStarIcon"));
			strategyObject.transform.SetParent(starBack, false);
			// Planet map coordinates are converted to panel positions by PointToPos.
			strategyObject.GetComponent<RectTransform>().anchoredPosition = PointToPos(planet.point);

			var starIconController = strategyObject.GetComponent<PlanetIcon>();
			starIconController.id = id;
			starIconController.Show();

			stars[i] = starIconController;
			stars[i].Select(false);
		}
		// Places the fleet marker for the current mission's target; a targetFa of 0 hides it.
		ShowFleetIcon(faction.currentAssassinMission.targetFa, faction.currentAssassinMission.targetCo, faction.currentAssassinMission.targetRebel);
	}

	public void ShowFleetIcon(int faId, int coId, int pId)
	{
		// The search looks for a fleet that is not lost and matches both the commander and the
		// rebel planet. If several match, the lowest-index one is checked last and sets the
		// position. If none match, the marker keeps its previous active state and position.
		if (faId > 0)
		{
			var faction = Informations.Instance.GetFaction(faId);

			for (var i = faction.fleets.Count - 1; i >= 0; i--)
			{
				var eFl = faction.fleets[i];
				if (eFl.lost == 0 && eFl.commander == coId && eFl.rebelPlanet == pId)
				{
					fleetIcon.SetActive(true);
					fleetIcon.GetComponent<RectTransform>().anchoredPosition = PointToPos(eFl.point);
				}
			}
		}
		else
		{
			fleetIcon.SetActive(false);
		}
	}

	private Vector2 PointToPos(BiasPoint point)
	{
		// Scales by 3.5 and shifts to the panel origin; for example, point (100, 60) maps to (80,
		// 78).
		return new Vector2(point.x * 3.5f - 270, point.y * 3.5f - 132);
	}

}
