/*
 * Runs the scenario editor's menus; ShowMenu keeps one of the eight active at a time. Each Show
 * method rebuilds its menu from startCtrl.activeCommanders and
 * Informations.Instance.customFactions, filling a cleared parent with prefab lines and a list in
 * the same order, so the order a Select method receives indexes that list. The faction being
 * edited is tempFaction; the leader, planet and policy menus keep a pending choice that SetLeader,
 * SetPlanet or SetTree copies into it. Checks for leaders, flags and planets taken by others skip
 * the slot startCtrl.editFactionOrder, so its own choices stay open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The scenario editor of the start menu: which custom commanders take part, where they stand,
// and up to three custom factions (StartSceneController.editFactionOrder is the one being edited).
// A custom faction is in use once it has a planet; its faction id is 38 + its order.
public class EditScenarioController : MonoBehaviour
{
	public StartSceneController startCtrl;

	public GameObject mainMenu;
	public GameObject activeMenu;
	public GameObject placeMenu;
	public GameObject factionMenu;
	public GameObject editMenu;
	public GameObject leaderMenu;
	public GameObject planetMenu;
	public GameObject policyMenu;

	// main
	public Text activeCount;
	public Button activeButton;
	public Button placeButton;
	public Button[] editFactionButtons;
	public Text editFactionName;
	public Button newFactionButton;
	public Button editFactionButton;
	public Button deleteFactionButton;
	public Button nextButton;
	public Button mainBackButton;

	// taking part
	public RectTransform commanderBack;
	/// <summary>
	/// One line for each entry of startCtrl.activeCommanders, activated or not, in the same order.
	/// </summary>
	public List<ActiveCommanderLineButton> commanders = new List<ActiveCommanderLineButton>();
	public Button selectAllButton;
	public Button cancelAllButton;
	public Button activeApplyButton;
	public Button activeBackButton;

	// placing
	public RectTransform placerBack;
	/// <summary>
	/// Only activated commanders get a placer, so an index here is not an index into
	/// activeCommanders.
	/// </summary>
	public List<PlaceCommanderLineButton> placers = new List<PlaceCommanderLineButton>();
	/// <summary>
	/// -1 means none; FactionShow and SelectFaction read placers at this index, so they need a
	/// placer selected.
	/// </summary>
	public int selectplacerOrder = -1;
	public Button factionButton;
	public Button wanderButton;
	public Button endButton;

	// the faction a placed commander joins
	public RectTransform flagButtonBack;
	public List<CustomFlagButton> flagButtons = new List<CustomFlagButton>();
	/// <summary>
	/// Ids 1..Informations.factionSelectNum are the selectable factions and a larger id is a custom
	/// faction; it is compared with a placer's status, the faction that commander is in.
	/// </summary>
	public int selectFactionId;
	public GameObject factionInfoBack;
	public ImageController infoFlag;
	public PortraitController infoPortrait;
	public Text infoName;
	public Text infoLeader;
	public Text infoPrestige;
	public Text infoPlanet;
	public Text infoCommander;
	public Text infoGold;
	public Text infoSupply;
	public Button joinButton;
	public Button factionBackButton;

	// editing a custom faction
	public CustomFaction tempFaction;
	public InputField nameInputField;
	public InputField leaderTitleInputField;
	public CustomFactionFlagButton[] editFlagButtons;
	public CommonSelectButton[] sideButtons;
	public PortraitController leaderPortrait;
	public Text leaderName;
	public Button changeLeaderButton;
	public Text planetName;
	public Button changePlanetButton;
	public Text policyName;
	public Button changePolicyButton;
	public Button[] prestigeButtons;
	public Button[] goldButtons;
	public Button[] supplyButtons;
	public Button[] learningPointButtons;
	public Button saveButton;
	public Button backButton;

	// choosing the leader
	public RectTransform leaderBack;
	public List<SelectLeaderLineButton> leaders = new List<SelectLeaderLineButton>();
	public Button leaderOKButton;
	public Button leaderBackButton;

	// choosing the planet
	public RectTransform planetButtonBack;
	public List<CustomPlanetButton> planetButtons = new List<CustomPlanetButton>();
	public Text planetInfoName;
	public Text orbitalBuildingCount;
	public Text orbitalFortCount;
	public Text surfaceBuildingCount;
	public Text surfaceDefenseCount;
	public Button planetOKButton;
	public Button planetCancelButton;

	// choosing the policy tree
	public CommonSelectButton[] treeButtons;
	public RectTransform policyBack;
	public List<Button> policyButtons = new List<Button>();
	public Text selectPolicyName;
	public Text policyCostCount;
	public Text policyMonthCount;
	public Button policyOKButton;
	public Button policyBackButton;

	/// <summary>
	/// Pending choices of the leader, planet and policy menus; selectLeader is a custom commander
	/// id and selectTree a 1-based custom policy id.
	/// </summary>
	private int selectLeader = -1;
	private int selectPlanet;
	private int selectTree;

	void Update()
	{
		// The name and title are polled every frame while the edit menu is open; the save button
		// is rechecked only when either differs from tempFaction, and a null text counts as empty.
		if (editMenu.activeSelf && tempFaction != null)
		{
			string name = nameInputField.text ?? "";
			string title = leaderTitleInputField.text ?? "";
			if (tempFaction.name != name || tempFaction.leaderTitle != title)
			{
				tempFaction.name = name;
				tempFaction.leaderTitle = title;
				CheckSaveButton();
			}
		}
	}

	public void MainShow()
	{
		ShowMenu(mainMenu);
		int active = 0;
		for (int i = 0; i < startCtrl.activeCommanders.Count; i++)
		{
			if (startCtrl.activeCommanders[i].isActived)
			{
				active++;
			}
		}
		// Shown as activated over all, for example 3 / 8.
		activeCount.text = active + " / " + startCtrl.activeCommanders.Count;
		// Placing needs at least one commander taking part.
		placeButton.GetComponent<CommonButton>().Enable(active > 0);
		CheckEditFaction();
		startCtrl.ShowTip(6111);
	}

	// Shows the three faction slots and what can be done with the selected one.
	public void CheckEditFaction()
	{
		int order = startCtrl.editFactionOrder;
		for (int i = 0; i < 3; i++)
		{
			CustomFaction faction = Informations.Instance.customFactions[i];
			EditFactionButton button = editFactionButtons[i].GetComponent<EditFactionButton>();
			// An unused slot shows flag 0.
			button.Show(IsUsed(i) ? Informations.Instance.GetCustomFlag(faction.flag).flag : 0);
			button.Select(i == order);
		}
		bool used = IsUsed(order);
		editFactionName.text = used ? Informations.Instance.customFactions[order].name : "";
		newFactionButton.gameObject.SetActive(!used);
		editFactionButton.gameObject.SetActive(used);
		deleteFactionButton.gameObject.SetActive(used);
		// A new faction needs a leader: some activated commander not already leading another
		// custom faction.
		bool freeLeader = false;
		for (int i = 0; i < startCtrl.activeCommanders.Count; i++)
		{
			ActiveCommander ac = startCtrl.activeCommanders[i];
			if (ac.isActived && !LeadsOtherFaction(ac.ccId))
			{
				freeLeader = true;
				break;
			}
		}
		newFactionButton.GetComponent<CommonButton>().Enable(freeLeader);
	}

	public void ActiveShow()
	{
		ShowMenu(activeMenu);
		// Rebuilt from scratch: the old lines are destroyed and the list emptied before every
		// commander gets a fresh line.
		ClearChildren(commanderBack);
		commanders.Clear();
		for (int i = 0; i < startCtrl.activeCommanders.Count; i++)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/StartGame/EditScenario/activeCommanderLine"));
			obj.transform.SetParent(commanderBack, false);
			ActiveCommanderLineButton line = obj.GetComponent<ActiveCommanderLineButton>();
			line.Show(startCtrl.activeCommanders[i]);
			commanders.Add(line);
		}
		startCtrl.ShowTip(6114);
	}

	public void SelectAll()
	{
		for (int i = 0; i < commanders.Count; i++)
		{
			commanders[i].AllSelect();
		}
	}

	public void CancelAll()
	{
		for (int i = 0; i < commanders.Count; i++)
		{
			commanders[i].AllCancel();
		}
	}

	public void PlaceShow()
	{
		ShowMenu(placeMenu);
		ClearChildren(placerBack);
		placers.Clear();
		for (int i = 0; i < startCtrl.activeCommanders.Count; i++)
		{
			ActiveCommander ac = startCtrl.activeCommanders[i];
			if (ac.isActived)
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/StartGame/EditScenario/placeCommanderLine"));
				obj.transform.SetParent(placerBack, false);
				PlaceCommanderLineButton placer = obj.GetComponent<PlaceCommanderLineButton>();
				placer.Show(ac);
				placers.Add(placer);
			}
		}
		// Starts with nothing selected, which disables the faction and wander buttons.
		SelectPlacer(-1);
		startCtrl.ShowTip(6116);
	}

	// A custom faction's leader stays with it; the others may join a faction or wander.
	public void SelectPlacer(int order)
	{
		selectplacerOrder = order;
		for (int i = 0; i < placers.Count; i++)
		{
			placers[i].Select(i == order);
		}
		// With order -1 the first test fails, so placers is not read at -1. A leader of any used
		// custom faction, the edited one included, cannot move; wandering needs a commander
		// already in a faction (status above 0).
		bool movable = order >= 0 && !LeadsFaction(placers[order].ccId);
		factionButton.GetComponent<CommonButton>().Enable(movable);
		wanderButton.GetComponent<CommonButton>().Enable(movable && placers[order].status > 0);
	}

	public void FactionShow()
	{
		ShowMenu(factionMenu);
		ClearChildren(flagButtonBack);
		flagButtons.Clear();
		// Selectable factions come first, then the custom slots in use.
		for (int i = 1; i <= Informations.factionSelectNum; i++)
		{
			AddFlagButton().Show(this, i);
		}
		for (int i = 0; i < 3; i++)
		{
			if (IsUsed(i))
			{
				AddFlagButton().CustomShow(this, i);
			}
		}
		// The placer's current faction starts marked, and join stays off until another one is
		// picked.
		selectFactionId = placers[selectplacerOrder].status;
		for (int i = 0; i < flagButtons.Count; i++)
		{
			flagButtons[i].Select(flagButtons[i].faId == selectFactionId);
		}
		joinButton.GetComponent<CommonButton>().Enable(false);
		ShowSelectdFaction(-1);
		startCtrl.ShowTip(6120);
	}

	public void SelectFaction(int order)
	{
		// The id comes from the button, since a list index is not a faction id once custom buttons
		// follow the selectable ones.
		selectFactionId = flagButtons[order].faId;
		for (int i = 0; i < flagButtons.Count; i++)
		{
			flagButtons[i].Select(i == order);
		}
		// Joining the faction the commander is already in is not offered.
		joinButton.GetComponent<CommonButton>().Enable(selectFactionId != placers[selectplacerOrder].status);
		ShowSelectdFaction(-1);
	}

	// The faction under the pointer, or the selected one (-1).
	public void ShowSelectdFaction(int faId)
	{
		if (faId < 0)
		{
			faId = selectFactionId;
		}
		// Id 0, no faction, hides the panel.
		factionInfoBack.SetActive(faId > 0);
		if (faId <= 0)
		{
			return;
		}
		int commanderCount = 0;
		// Placed commanders counted here are added to a selectable faction's own commanders; for a
		// custom faction they are its only ones.
		for (int i = 0; i < startCtrl.activeCommanders.Count; i++)
		{
			if (startCtrl.activeCommanders[i].isActived && startCtrl.activeCommanders[i].status == faId)
			{
				commanderCount++;
			}
		}
		if (faId <= Informations.factionSelectNum)
		{
			FactionSelect faction = Informations.Instance.GetFaction1Select(faId);
			Commander leader = Informations.Instance.GetCommander(faction.leader);
			infoFlag.Show(faction.factionFlag);
			infoPortrait.Show(leader.portrait, true);
			infoName.text = LanguageCollect.Instance.GetMenuName(faction.name);
			infoLeader.text = LanguageCollect.Instance.GetMenuName(leader.name);
			infoPrestige.text = faction.prestige.ToString();
			infoPlanet.text = faction.planets.Count.ToString();
			infoCommander.text = (faction.commanders + commanderCount).ToString();
			infoGold.text = faction.gold.ToString();
			infoSupply.text = faction.supply.ToString();
		}
		else
		{
			// faId minus StartEditFaction1 gives the custom slot 0..2. Its prestige, gold and
			// supply are indexes into startCtrl's option arrays, and its planet count is shown as
			// 1, the one planet chosen for it.
			CustomFaction faction = Informations.Instance.customFactions[faId - (int)GameConst.CCStatus.StartEditFaction1];
			CustomCommander leader = Informations.Instance.customCommanderTable[faction.leader];
			infoFlag.Show(Informations.Instance.GetCustomFlag(faction.flag).flag);
			infoPortrait.Show(Informations.Instance.GetCustomFigure(leader.figure).portrait, true);
			infoName.text = faction.name;
			infoLeader.text = leader.name;
			infoPrestige.text = startCtrl.prestiges[faction.prestige].ToString();
			infoPlanet.text = "1";
			infoCommander.text = commanderCount.ToString();
			infoGold.text = startCtrl.golds[faction.gold].ToString();
			infoSupply.text = startCtrl.supplies[faction.supply].ToString();
		}
	}

	public void EditFactionShow()
	{
		ShowMenu(editMenu);
		// A fresh faction gets defaults: no leader, side 1, policy 1, the middle option of each of
		// the four amounts, and the first flag no other slot uses.
		if (tempFaction.side == 0)
		{
			tempFaction.leader = -1;
			tempFaction.side = 1;
			tempFaction.policy = 1;
			tempFaction.flag = 0;
			// Stops at the first free flag: if another slot uses flag 1, the faction gets flag 2;
			// with every flag taken it stays 0, which keeps saving off.
			for (int i = 1; i <= Informations.customFlagNum && tempFaction.flag == 0; i++)
			{
				if (!FlagUsedByOther(i))
				{
					tempFaction.flag = i;
				}
			}
			tempFaction.prestige = 1;
			tempFaction.gold = 1;
			tempFaction.supply = 1;
			tempFaction.learningPoint = 1;
		}
		nameInputField.text = tempFaction.name;
		leaderTitleInputField.text = tempFaction.leaderTitle;
		for (int i = 0; i < Informations.customFlagNum; i++)
		{
			editFlagButtons[i].Show(i + 1);
			// Flags of the other slots are disabled here, so two custom factions are not offered
			// the same flag.
			editFlagButtons[i].Enable(!FlagUsedByOther(i + 1));
			editFlagButtons[i].Select(tempFaction.flag == i + 1);
		}
		// Side ids start at 1, the buttons at 0.
		ShowOptions(sideButtons, Informations.customSideNum, tempFaction.side - 1);
		for (int i = 0; i < 3; i++)
		{
			prestigeButtons[i].GetComponent<CommonSelectButton>().menuText.text = startCtrl.prestiges[i].ToString();
			goldButtons[i].GetComponent<CommonSelectButton>().menuText.text = startCtrl.golds[i].ToString();
			supplyButtons[i].GetComponent<CommonSelectButton>().menuText.text = startCtrl.supplies[i].ToString();
			learningPointButtons[i].GetComponent<CommonSelectButton>().menuText.text = startCtrl.lPs[i].ToString();
		}
		SelectPrestige(tempFaction.prestige);
		SelectGold(tempFaction.gold);
		SelectSupply(tempFaction.supply);
		SelectLP(tempFaction.learningPoint);

		if (tempFaction.leader >= 0)
		{
			CustomCommander leader = Informations.Instance.customCommanderTable[tempFaction.leader];
			leaderPortrait.Show(Informations.Instance.GetCustomFigure(leader.figure).portrait, true);
			leaderName.text = leader.name;
		}
		else
		{
			// Without a leader the portrait is hidden and menu text 2 stands in for the name.
			leaderPortrait.gameObject.SetActive(false);
			leaderName.text = LanguageCollect.Instance.GetMenuName(2);
		}
		if (tempFaction.planet > 0)
		{
			// planet 0 means none chosen; the name then falls back to menu text 2 as well.
			planetName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(tempFaction.planet).name);
		}
		else
		{
			planetName.text = LanguageCollect.Instance.GetMenuName(2);
		}
		policyName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCustomPolicy(tempFaction.policy).name);
		CheckSaveButton();
		startCtrl.ShowTip(6121);
	}

	public void SelectFlag(int order)
	{
		// Buttons are 0-based and flag ids 1-based: order 2 stores flag 3.
		tempFaction.flag = order + 1;
		for (int i = 0; i < Informations.customFlagNum; i++)
		{
			editFlagButtons[i].Select(i == order);
		}
		CheckSaveButton();
	}

	public void SelectSide(int order)
	{
		// Side is not part of the save rule, so the save button is not rechecked.
		tempFaction.side = order + 1;
		ShowOptions(sideButtons, Informations.customSideNum, order);
	}

	public void SelectPrestige(int order)
	{
		// Each amount stores an index 0..2 into startCtrl's arrays, not the amount itself.
		tempFaction.prestige = order;
		ShowOptions(prestigeButtons, order);
	}

	public void SelectGold(int order)
	{
		tempFaction.gold = order;
		ShowOptions(goldButtons, order);
	}

	public void SelectSupply(int order)
	{
		tempFaction.supply = order;
		ShowOptions(supplyButtons, order);
	}

	public void SelectLP(int order)
	{
		tempFaction.learningPoint = order;
		ShowOptions(learningPointButtons, order);
	}

	// Taking-part commanders who lead no other custom faction.
	public void LeaderShow()
	{
		ShowMenu(leaderMenu);
		ClearChildren(leaderBack);
		leaders.Clear();
		// The pending choice starts at the current leader, so OK is on from the start when one is
		// set.
		selectLeader = tempFaction.leader;
		for (int i = 0; i < startCtrl.activeCommanders.Count; i++)
		{
			ActiveCommander ac = startCtrl.activeCommanders[i];
			if (ac.isActived && !LeadsOtherFaction(ac.ccId))
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/StartGame/EditScenario/selectLeaderLine"));
				obj.transform.SetParent(leaderBack, false);
				SelectLeaderLineButton line = obj.GetComponent<SelectLeaderLineButton>();
				line.Show(ac);
				line.Select(ac.ccId == selectLeader);
				leaders.Add(line);
			}
		}
		leaderOKButton.GetComponent<CommonButton>().Enable(selectLeader >= 0);
	}

	public void SelectLeader(int order)
	{
		// Stores the commander's id, not the line's order.
		selectLeader = leaders[order].ccId;
		for (int i = 0; i < leaders.Count; i++)
		{
			leaders[i].Select(i == order);
		}
		leaderOKButton.GetComponent<CommonButton>().Enable(true);
	}

	public void SetLeader()
	{
		// Only copies the choice; the edit menu shows it and rechecks saving when EditFactionShow
		// runs again.
		tempFaction.leader = selectLeader;
	}

	// Planets that no faction holds at the start and no other custom faction has taken.
	public void PlanetShow()
	{
		ShowMenu(planetMenu);
		ClearChildren(planetButtonBack);
		planetButtons.Clear();
		selectPlanet = tempFaction.planet;
		for (int i = 1; i <= Informations.planetNum; i++)
		{
			Planet planet = Informations.Instance.GetPlanet(i);
			// Free planets only: no owner in the planet data, not a start planet of any selectable
			// faction and not another used slot's.
			if (planet.faction == 0 && !PlanetTaken(i))
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/StartGame/EditScenario/customPlanetButton"));
				obj.transform.SetParent(planetButtonBack, false);
				// Each button sits at its planet's place on the small map.
				obj.GetComponent<RectTransform>().anchoredPosition = planet.GetMinMapPos();
				CustomPlanetButton button = obj.GetComponent<CustomPlanetButton>();
				button.planetId = i;
				button.Select(i == selectPlanet);
				planetButtons.Add(button);
			}
		}
		ShowPlanetInfo();
	}

	public void SelectPlanet(int order)
	{
		// Stores the planet id; the button order does not give it, since taken planets have no
		// button.
		selectPlanet = planetButtons[order].planetId;
		for (int i = 0; i < planetButtons.Count; i++)
		{
			planetButtons[i].Select(i == order);
		}
		ShowPlanetInfo();
	}

	public void SetPlanet()
	{
		tempFaction.planet = selectPlanet;
	}

	public void PolicyShow()
	{
		ShowMenu(policyMenu);
		for (int i = 0; i < Informations.customPolicyNum; i++)
		{
			treeButtons[i].GetComponent<Button>().onClick.RemoveAllListeners();
		}
		// The faction's 1-based policy id becomes the 0-based tree button order.
		SelectTree(tempFaction.policy - 1);
	}

	// Shows the policies of a tree on new buttons (the state adds their listeners).
	public void SelectTree(int order)
	{
		selectTree = order + 1;
		ShowOptions(treeButtons, Informations.customPolicyNum, order);
		// selectTree is a custom policy id; its policy field is the tree that GetPolicy reads,
		// with policies 1..policyNum.
		int tree = Informations.Instance.GetCustomPolicy(selectTree).policy;
		ClearChildren(policyBack);
		policyButtons.Clear();
		for (int i = 0; i < Informations.policyNum; i++)
		{
			Policy policy = Informations.Instance.GetPolicy(tree, i + 1);
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Policy/policyButton"));
			obj.transform.SetParent(policyBack, false);
			Button button = obj.GetComponent<Button>();
			policyButtons.Add(button);
			// Grid positions are 100 by 80 pixels with y growing downward: pos (2, 1) lands at
			// (200, -80).
			button.GetComponent<RectTransform>().anchoredPosition = new Vector2(policy.pos.x * 100f, -policy.pos.y * 80f);
			button.GetComponent<ImageController>().Show(policy.icon);
			button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(policy.name));
		}
		// The first policy is shown after each tree change.
		SelectPolicy(0);
	}

	public void SelectPolicy(int order)
	{
		// Only shows a policy's name, cost and time; the faction keeps the tree, not a policy.
		Policy policy = Informations.Instance.GetPolicy(Informations.Instance.GetCustomPolicy(selectTree).policy, order + 1);
		for (int i = 0; i < Informations.policyNum; i++)
		{
			policyButtons[i].GetComponent<SelectBorderButton>().Select(i == order);
		}
		selectPolicyName.text = LanguageCollect.Instance.GetMenuName(policy.name);
		policyCostCount.text = policy.cost.ToString();
		policyMonthCount.text = policy.needTime.ToString();
	}

	public void SetTree()
	{
		tempFaction.policy = selectTree;
	}

	void ShowPlanetInfo()
	{
		planetOKButton.GetComponent<CommonButton>().Enable(selectPlanet > 0);
		// With no planet chosen OK is off and the fields are blanked.
		if (selectPlanet <= 0)
		{
			planetInfoName.text = "";
			orbitalBuildingCount.text = "";
			orbitalFortCount.text = "";
			surfaceBuildingCount.text = "";
			surfaceDefenseCount.text = "";
			return;
		}
		Planet planet = Informations.Instance.GetPlanet(selectPlanet);
		planetInfoName.text = LanguageCollect.Instance.GetMenuName(planet.name);
		orbitalBuildingCount.text = planet.OrbitBuildingMax.ToString();
		orbitalFortCount.text = planet.OrbitDefenseMax.ToString();
		surfaceBuildingCount.text = planet.SurfaceBuildingMax.ToString();
		surfaceDefenseCount.text = planet.SurfaceDefenseMax.ToString();
	}

	// A faction can be saved once it has a name, a leader title, a flag, a leader and a planet.
	void CheckSaveButton()
	{
		// Side, policy and the four amounts are not part of the test.
		bool complete = tempFaction.name != "" && tempFaction.leaderTitle != "" && tempFaction.flag > 0 && tempFaction.leader >= 0 && tempFaction.planet > 0;
		saveButton.GetComponent<CommonButton>().Enable(complete);
	}

	void ShowMenu(GameObject menu)
	{
		// Exactly one of the eight ends active when it is passed; any other object hides all of
		// them.
		mainMenu.SetActive(menu == mainMenu);
		activeMenu.SetActive(menu == activeMenu);
		placeMenu.SetActive(menu == placeMenu);
		factionMenu.SetActive(menu == factionMenu);
		editMenu.SetActive(menu == editMenu);
		leaderMenu.SetActive(menu == leaderMenu);
		planetMenu.SetActive(menu == planetMenu);
		policyMenu.SetActive(menu == policyMenu);
	}

	// The three starting amounts of prestige, gold, supply or learning points.
	void ShowOptions(Button[] buttons, int order)
	{
		// Always the first three buttons, the three options of an amount.
		for (int i = 0; i < 3; i++)
		{
			buttons[i].GetComponent<CommonSelectButton>().Select(i == order);
		}
	}

	void ShowOptions(CommonSelectButton[] buttons, int count, int order)
	{
		// Marks the button at order among the first count; -1 or an order at or past count marks
		// none.
		for (int i = 0; i < count; i++)
		{
			buttons[i].Select(i == order);
		}
	}

	CustomFlagButton AddFlagButton()
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/StartGame/EditScenario/customFlagButton"));
		obj.transform.SetParent(flagButtonBack, false);
		CustomFlagButton button = obj.GetComponent<CustomFlagButton>();
		// Adding to flagButtons here keeps the list in the same order as the buttons, which
		// SelectFaction's order relies on.
		flagButtons.Add(button);
		return button;
	}

	void ClearChildren(Transform back)
	{
		for (int i = back.childCount - 1; i >= 0; i--)
		{
			Destroy(back.GetChild(i).gameObject);
		}
	}

	bool IsUsed(int order)
	{
		return Informations.Instance.customFactions[order].planet > 0;
	}

	bool LeadsFaction(int ccId)
	{
		// Unlike LeadsOtherFaction, this counts the slot being edited too.
		for (int i = 0; i < 3; i++)
		{
			if (IsUsed(i) && Informations.Instance.customFactions[i].leader == ccId)
			{
				return true;
			}
		}
		return false;
	}

	// Leads a custom faction other than the one being edited.
	bool LeadsOtherFaction(int ccId)
	{
		for (int i = 0; i < 3; i++)
		{
			if (i != startCtrl.editFactionOrder && IsUsed(i) && Informations.Instance.customFactions[i].leader == ccId)
			{
				return true;
			}
		}
		return false;
	}

	bool FlagUsedByOther(int flag)
	{
		for (int i = 0; i < 3; i++)
		{
			if (i != startCtrl.editFactionOrder && IsUsed(i) && Informations.Instance.customFactions[i].flag == flag)
			{
				return true;
			}
		}
		return false;
	}

	bool PlanetTaken(int planetId)
	{
		// Start planets of every selectable faction count as taken, as does the planet of another
		// used slot.
		for (int i = 1; i <= Informations.factionSelectNum; i++)
		{
			if (Informations.Instance.GetFaction1Select(i).planets.Contains(planetId))
			{
				return true;
			}
		}
		for (int i = 0; i < 3; i++)
		{
			if (i != startCtrl.editFactionOrder && IsUsed(i) && Informations.Instance.customFactions[i].planet == planetId)
			{
				return true;
			}
		}
		return false;
	}
}
