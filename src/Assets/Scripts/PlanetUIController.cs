/*
 * Fills the planet screen for the planet with id planetId, reading the planet anew from
 * Informations in every Show method. InitShow sets planetId and isManage first, then shows
 * resources, the capital state, the overview and both slot lists; the later Show and Select
 * methods read those two fields, so InitShow must run before them. The overview, one building's
 * details and the buy list share one area: each Show method turns its own panel on and the other
 * two off. Slot and buy buttons are instantiated from prefabs into their containers and kept in
 * lists whose indexes the Select methods use, and ClearButtons empties both container and list
 * before each refill. Editing controls can only be enabled while isManage holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The planet screen: overview, the surface and orbital building slots, one building's details and the list of
// buildings that can be built in an empty slot.
// Slot types as the planet stores them: 1 surface building (the HQ is order -1), 2 surface defense,
// 3 orbital building, 4 orbital defense, 5 orbital mine. A slot holding -1 is locked, 0 is empty.
public class PlanetUIController : MonoBehaviour
{
	/// <summary>
	/// Asked for a faction's capital planet id in CheckFleetBase.
	/// </summary>
	public StrategyController sCtrl;
	/// <summary>
	/// Id of the shown planet; set by InitShow and read by every other method here.
	/// </summary>
	public int planetId;

	public Text planetName;
	public ImageController flag;
	public GameObject capitalMark;
	public Text goldTitle;
	public Text goldCount;
	public Text labourTitle;
	public Text labourCount;
	public Button infoButton;
	public Button buildPanelButton;
	public Button setBaseButton;
	public Button leftArrow;
	public Button rightArrow;
	public Button backButton;
	public Text autoUpgrateText;
	public Button autoUpgrateButton;

	public GameObject overviewBack;
	public Text defenseText;
	public Text defenseCount;
	public Text resistanceText;
	public Text resistanceCount;
	public Text labourMonthText;
	public Text labourMonthCount;
	public Text goldTaxText;
	public Text goldTaxCount;
	public Text supplyTaxText;
	public Text supplyTaxCount;
	public Text shipText;
	public Text shipCount;
	public Text armText;
	public Text armCount;
	public Text valueText;
	public Text valueCount;
	public GameObject wastelandBack;
	public Text wastelandText;

	public Text surfaceTitle;
	public Text orbitTitle;
	public RectTransform surfaceBack;
	public RectTransform orbitBack;
	public List<Button> surfaceButtons = new List<Button>();
	public List<Button> orbitalButtons = new List<Button>();

	public GameObject buildingBack;
	public ImageController buildingPicture;
	public Text buildingName;
	public Text buildingInfo;
	public Text buildingLevel;
	public Text upgradeCost;
	public Text removeCost;
	public Button upgradeButton;
	public Button removeButton;

	public GameObject buyBack;
	public RectTransform buyListBack;
	public List<Button> buyBuildingButtons = new List<Button>();
	public Text buyName;
	public Text buyInfo;
	public Text buyCost;
	public Button buildNewButton;

	/// <summary>
	/// True when the player's faction owns the planet and it is not wasteland; set in InitShow, and
	/// required before the upgrade, remove, build and capital buttons can be enabled.
	/// </summary>
	private bool isManage;

	public void InitShow(int id)
	{
		planetId = id;
		Planet planet = Informations.Instance.GetPlanet(planetId);
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		isManage = planet.faction == Controller.playFaction && !planet.isWasteland;

		planetName.text = LanguageCollect.Instance.GetMenuName(planet.name);
		// Planets with faction 0 or below have no owner, so the flag object is hidden.
		if (planet.faction > 0)
		{
			flag.Show(Informations.Instance.GetFaction(planet.faction).factionFlag);
		}
		else
		{
			flag.gameObject.SetActive(false);
		}
		goldTitle.text = LanguageCollect.Instance.GetMenuName(21);
		labourTitle.text = LanguageCollect.Instance.GetMenuName(390);
		surfaceTitle.text = LanguageCollect.Instance.GetMenuName(393);
		orbitTitle.text = LanguageCollect.Instance.GetMenuName(395);
		infoButton.gameObject.SetActive(isManage);
		buildPanelButton.gameObject.SetActive(isManage);
		// The browse arrows need the player's own planet and a second planet to go to; unlike
		// isManage, wasteland does not hide them.
		bool browse = planet.faction == Controller.playFaction && player.planets.Count > 1;
		leftArrow.gameObject.SetActive(browse);
		rightArrow.gameObject.SetActive(browse);

		ShowResource();
		CheckFleetBase();
		ShowOverview(planet.isWasteland);
		ShowSurface(isManage);
		ShowOrbit(isManage);
	}

	public void ShowResource()
	{
		Planet planet = Informations.Instance.GetPlanet(planetId);
		// Gold is the player faction's treasury while labour belongs to the planet: building new
		// spends gold, upgrading and removing spend labour.
		goldCount.text = Informations.Instance.GetFaction(Controller.playFaction).gold.ToString();
		labourCount.text = planet.labourPoint.ToString();
	}

	public void ShowOverview(bool wasteland)
	{
		Planet planet = Informations.Instance.GetPlanet(planetId);
		overviewBack.SetActive(true);
		buildingBack.SetActive(false);
		buyBack.SetActive(false);
		// -1 matches no button index, so every slot icon is deselected.
		SelectSurfaceBuilding(-1);

		defenseText.text = LanguageCollect.Instance.GetMenuName(388);
		resistanceText.text = LanguageCollect.Instance.GetMenuName(389);
		labourMonthText.text = LanguageCollect.Instance.GetMenuName(391);
		goldTaxText.text = LanguageCollect.Instance.GetMenuName(380);
		supplyTaxText.text = LanguageCollect.Instance.GetMenuName(381);
		shipText.text = LanguageCollect.Instance.GetMenuName(382);
		armText.text = LanguageCollect.Instance.GetMenuName(383);
		valueText.text = LanguageCollect.Instance.GetMenuName(392);

		// Shown as current / maximum, e.g. "12 / 30".
		defenseCount.text = planet.defense + " / " + planet.DefenseMax;
		resistanceCount.text = planet.resistance.ToString();
		labourMonthCount.text = "+" + planet.GetLaoborMonthlyCount();
		goldTaxCount.text = "+" + planet.GetGoldTaxCount();
		supplyTaxCount.text = "+" + planet.GetSupplyTaxCount();
		shipCount.text = planet.shipProduced + " / " + planet.ShipProductionMax;
		armCount.text = planet.armProduced + " / " + planet.ArmProductionMax;
		valueCount.text = planet.Value.ToString();

		wastelandBack.SetActive(wasteland);
		if (wasteland)
		{
			// Text 384 gets the ecological restore cost filled in.
			wastelandText.text = LanguageCollect.Instance.GetMenuName(384, planet.GetEcologicalRestoreCost().ToString());
		}
	}

	public void ShowSurface(bool manage)
	{
		Planet planet = Informations.Instance.GetPlanet(planetId);
		ClearButtons(surfaceBack, surfaceButtons);
		// The HQ always comes first: index 0 of surfaceButtons, type 1, building id 4, order -1.
		AddBuildingButton(surfaceBack, surfaceButtons, 1, 4, planet.HQlevel, -1, manage, planet);
		// Locked slots (-1) get no button but empty ones (0) do, so button indexes differ from
		// slot orders: with slot 1 locked, the HQ is index 0, slot 0 index 1 and slot 2 index 2.
		for (int i = 0; i < 9; i++)
		{
			if (planet.surfaceBuilding[i] >= 0)
			{
				AddBuildingButton(surfaceBack, surfaceButtons, 1, planet.surfaceBuilding[i], planet.surfaceBuildingLevel[i], i, manage, planet);
			}
		}
		for (int i = 0; i < 6; i++)
		{
			if (planet.surfaceDefense[i] >= 0)
			{
				// Defense slots have no level, so 0 is passed.
				AddBuildingButton(surfaceBack, surfaceButtons, 2, planet.surfaceDefense[i], 0, i, manage, planet);
			}
		}
	}

	public void ShowOrbit(bool manage)
	{
		Planet planet = Informations.Instance.GetPlanet(planetId);
		ClearButtons(orbitBack, orbitalButtons);
		// Orbital buildings, then defenses, then mines go into the one orbitalButtons list, so its
		// indexes count across all three.
		for (int i = 0; i < 6; i++)
		{
			if (planet.orbitalBuilding[i] >= 0)
			{
				AddBuildingButton(orbitBack, orbitalButtons, 3, planet.orbitalBuilding[i], planet.orbitalBuildingLevel[i], i, manage, planet);
			}
		}
		for (int i = 0; i < 6; i++)
		{
			if (planet.orbitalDefense[i] >= 0)
			{
				AddBuildingButton(orbitBack, orbitalButtons, 4, planet.orbitalDefense[i], 0, i, manage, planet);
			}
		}
		for (int i = 0; i < 6; i++)
		{
			if (planet.orbitalMine[i] >= 0)
			{
				AddBuildingButton(orbitBack, orbitalButtons, 5, planet.orbitalMine[i], 0, i, manage, planet);
			}
		}
	}

	/// <summary>
	/// order is an index into surfaceButtons, not a slot number, with the HQ at 0; all orbital
	/// icons are deselected so only one icon is highlighted across both lists.
	/// </summary>
	public void SelectSurfaceBuilding(int order)
	{
		for (int i = 0; i < surfaceButtons.Count; i++)
		{
			surfaceButtons[i].GetComponent<BuildingIconButton>().Select(i == order);
		}
		for (int i = 0; i < orbitalButtons.Count; i++)
		{
			orbitalButtons[i].GetComponent<BuildingIconButton>().Select(false);
		}
	}

	/// <summary>
	/// The mirror of SelectSurfaceBuilding: order indexes orbitalButtons and every surface icon is
	/// deselected.
	/// </summary>
	public void SelectOrbitBuilding(int order)
	{
		for (int i = 0; i < surfaceButtons.Count; i++)
		{
			surfaceButtons[i].GetComponent<BuildingIconButton>().Select(false);
		}
		for (int i = 0; i < orbitalButtons.Count; i++)
		{
			orbitalButtons[i].GetComponent<BuildingIconButton>().Select(i == order);
		}
	}

	// The building in the slot: its level and what upgrading or removing it costs in labour.
	public void ShowBuilding(int type, int order)
	{
		Planet planet = Informations.Instance.GetPlanet(planetId);
		int id = 0;
		int level = 0;
		// Reads id and level from the array of the slot type; types 2, 4 and 5 keep level 0, and
		// the HQ (type 1, order -1) reads HQlevel with id 4.
		switch (type)
		{
			case 1:
				if (order < 0)
				{
					id = 4;
					level = planet.HQlevel;
				}
				else
				{
					id = planet.surfaceBuilding[order];
					level = planet.surfaceBuildingLevel[order];
				}
				break;
			case 2:
				id = planet.surfaceDefense[order];
				break;
			case 3:
				id = planet.orbitalBuilding[order];
				level = planet.orbitalBuildingLevel[order];
				break;
			case 4:
				id = planet.orbitalDefense[order];
				break;
			case 5:
				id = planet.orbitalMine[order];
				break;
		}
		Building building = Informations.Instance.GetBuilding(id);
		overviewBack.SetActive(false);
		buyBack.SetActive(false);
		buildingBack.SetActive(true);
		buildingPicture.Show(building.picture);
		buildingName.text = LanguageCollect.Instance.GetMenuName(building.name);
		buildingInfo.text = LanguageCollect.Instance.GetMenuName(building.info);

		// Only types 1 and 3 have levels, and upgrading stops at 3: level 2 shows the upgrade
		// priced by GetBuildingUpgradeCost(id, 2), level 3 hides it.
		bool leveled = type == 1 || type == 3;
		buildingLevel.gameObject.SetActive(leveled);
		if (leveled)
		{
			buildingLevel.text = LanguageCollect.Instance.GetMenuName(401, level.ToString());
		}
		bool upgradable = leveled && level < 3;
		upgradeButton.gameObject.SetActive(upgradable);
		upgradeCost.gameObject.SetActive(upgradable);
		if (upgradable)
		{
			int cost = planet.GetBuildingUpgradeCost(id, level);
			upgradeCost.text = LanguageCollect.Instance.GetMenuName(402, cost.ToString());
			// Upgrading needs a managed planet, labour at least the cost and
			// CheckForbiddenBuilding(id) returning true.
			upgradeButton.GetComponent<CommonButton>().Enable(isManage && planet.labourPoint >= cost && planet.CheckForbiddenBuilding(id));
		}
		// The HQ has no remove button; every other slot has one.
		bool removable = !(type == 1 && order < 0);
		removeButton.gameObject.SetActive(removable);
		removeCost.gameObject.SetActive(removable);
		if (removable)
		{
			int cost = planet.GetBuidingRemoveCost(id);
			removeCost.text = LanguageCollect.Instance.GetMenuName(403, cost.ToString());
			removeButton.GetComponent<CommonButton>().Enable(isManage && planet.labourPoint >= cost);
		}
	}

	// Every building of the slot's type that the faction may put on this planet; the first one is selected.
	public void ShowBuyList(int type)
	{
		Planet planet = Informations.Instance.GetPlanet(planetId);
		// Side and alien checks use the owner's faction, while the build button later checks the
		// player's gold.
		Faction faction = Informations.Instance.GetFaction(planet.faction);
		overviewBack.SetActive(false);
		buildingBack.SetActive(false);
		buyBack.SetActive(true);
		ClearButtons(buyListBack, buyBuildingButtons);
		// Building ids run from 1 to buildingNum inclusive.
		for (int i = 1; i <= Informations.buildingNum; i++)
		{
			Building building = Informations.Instance.GetBuilding(i);
			// A building is offered when its type matches, its factionSide is 0 or the faction's,
			// id 12 only once alienUnlocked is set, and a building with limit 1 only while the
			// planet has none of it.
			if (building.buildingType == type
				&& (building.factionSide == 0 || building.factionSide == faction.factionSide)
				&& (building.id != 12 || faction.alienUnlocked)
				&& (building.limit != 1 || planet.GetBuildingCount(i) <= 0))
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Building/buildingBuyButton"));
				obj.transform.SetParent(buyListBack, false);
				obj.GetComponent<BuildingBuyButton>().Show(i);
				buyBuildingButtons.Add(obj.GetComponent<Button>());
			}
		}
		// With an empty list SelectBuyBuilding is not called, since it indexes
		// buyBuildingButtons[num].
		if (buyBuildingButtons.Count > 0)
		{
			SelectBuyBuilding(0);
		}
	}

	/// <summary>
	/// num is an index into buyBuildingButtons and must be below its Count.
	/// </summary>
	public void SelectBuyBuilding(int num)
	{
		Planet planet = Informations.Instance.GetPlanet(planetId);
		for (int i = 0; i < buyBuildingButtons.Count; i++)
		{
			buyBuildingButtons[i].GetComponent<BuildingBuyButton>().Select(i == num);
		}
		int id = buyBuildingButtons[num].GetComponent<BuildingBuyButton>().id;
		Building building = Informations.Instance.GetBuilding(id);
		int cost = planet.GetBuildingNewCost(id);
		buyName.text = LanguageCollect.Instance.GetMenuName(building.name);
		buyInfo.text = LanguageCollect.Instance.GetMenuName(building.info);
		buyCost.text = LanguageCollect.Instance.GetMenuName(404, cost.ToString());
		// Building new costs the player's gold, not the planet's labour.
		buildNewButton.GetComponent<CommonButton>().Enable(isManage && Informations.Instance.GetFaction(Controller.playFaction).gold >= cost);
	}

	public void CheckAutoUpgrade()
	{
		// Text 387 gets text 13 or 14 inserted, chosen by Controller.isAutoUpgrate.
		autoUpgrateText.text = LanguageCollect.Instance.GetMenuName(387, LanguageCollect.Instance.GetMenuName(Controller.isAutoUpgrate ? 13 : 14));
	}

	// Marks the capital; another planet of the player can be made the capital when the gold allows.
	public void CheckFleetBase()
	{
		Planet planet = Informations.Instance.GetPlanet(planetId);
		// faction > 0 is checked first, so ownerless planets never ask sCtrl for a capital.
		bool isCapital = planet.faction > 0 && sCtrl.GetCapital(planet.faction) == planetId;
		capitalMark.SetActive(isCapital);
		setBaseButton.gameObject.SetActive(isManage && !isCapital);
		// The capital button shows on any managed planet but the capital; it is enabled when gold
		// covers GetChangeCapitalCost, and its tip (text 406) shows that cost.
		if (isManage && !isCapital)
		{
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			int cost = player.GetChangeCapitalCost();
			setBaseButton.GetComponent<CommonButton>().Enable(player.gold >= cost);
			setBaseButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(406, cost.ToString()));
		}
	}

	void ClearButtons(RectTransform back, List<Button> buttons)
	{
		// Children go from the last index down; Unity's Destroy takes effect at the end of the
		// frame, so clearing the list at once keeps later index lookups on the new buttons only.
		for (int i = back.childCount - 1; i >= 0; i--)
		{
			Destroy(back.GetChild(i).gameObject);
		}
		buttons.Clear();
	}

	void AddBuildingButton(RectTransform back, List<Button> buttons, int type, int id, int level, int order, bool manage, Planet planet)
	{
		// Every slot type uses the same icon prefab; BuildingIconButton receives type, id, level
		// and order.
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Building/surfaceBuildingIconBack"));
		obj.transform.SetParent(back, false);
		// The forbidden mark needs a building (id > 0) that CheckForbiddenBuilding rejects, so
		// empty slots are never marked.
		obj.GetComponent<BuildingIconButton>().Show(type, id, level, order, id > 0 && !planet.CheckForbiddenBuilding(id));
		Button button = obj.GetComponent<Button>();
		// Disabling only the Button component leaves the icon visible but unclickable on planets
		// the player does not manage.
		button.enabled = manage;
		buttons.Add(button);
	}
}
