/*
 * Fills a fleet menu with a fleet's commander, faction, relation to the player, power and energy
 * bars, bombing and assault totals and status rows, and fills a second panel the same way for
 * another fleet. Show drives the main panel: it refreshes every label through ShowTitle, and for a
 * selected fleet it calls CheckCommand and ShowStrategy. CheckCommand shows one of seven command
 * groups, chosen by a fixed order of tests, and stores its choice in commandStatus. ShowNext fills
 * the second panel and its strategy button but never enables that button. Commanders, factions and
 * strategies come from Informations.Instance, and all visible text comes from
 * LanguageCollect.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds scene references for two status panels and every command button group. Each Show, ShowNext
/// or CheckCommand call rewrites the panels from the Fleet passed in, so no fleet is kept between
/// calls.
/// </summary>
public class FleetMenuController : MonoBehaviour
{
	/// <summary>
	/// Used by CheckCommand to find the strategy point a fleet stands on (GetStrategyPoint) and to
	/// test its move-back point (CheckPoint).
	/// </summary>
	public StrategyController sCtrl;
    //--------------------------------------------------
    // Flee Commands
    //--------------------------------------------------
	public GameObject normalCommands, alienCommands, peaceCommands, 
	restAwakeCommands, sleepingCommands, forceMoveCommands, 
	otherCommands, commandsBack;

    //--------------------------------------------------
    // Fleet Status
    //--------------------------------------------------
	public RectTransform UIback;
	/// <summary>
	/// The widgets from here to statusTitle belong to the main panel. Show and ShowStrategy fill
	/// them.
	/// </summary>
	public PortraitController portrait;
	/// <summary>
	/// Shows the faction flag, and its HoverTipController gets the faction id so hovering the flag
	/// gives a faction tip.
	/// </summary>
	public ImageController flag;
	/// <summary>
	/// The two bars take their width straight from a 0–100 percentage, so a full bar is 100 units
	/// wide and 14 high. statusBack is the parent of the generated status rows.
	/// </summary>
	public RectTransform powerBar, energyBar, statusBack;
	/// <summary>
	/// Show fills the count fields every call. The matching title fields get localized text in
	/// ShowTitle.
	/// </summary>
	public Text commanderName, fleetSide, powerText, powerCount, 
	energyText, energyCount, bombingText, bombingCount, assaultText, 
	assaultCount, statusTitle;

	/// <summary>
	/// The widgets from here to statusTitleNext mirror the main panel for the second fleet.
	/// ShowNext fills them with the same rules.
	/// </summary>
	public RectTransform UIbackNext;
	/// <summary>
	/// Filled by ShowNext from the second fleet's commander, in the same way Show fills portrait.
	/// </summary>
	public PortraitController portraitNext;
	/// <summary>
	/// Flag of the second fleet's faction, with the same faction hover tip as the main flag.
	/// </summary>
	public ImageController flagNext;
	/// <summary>
	/// Same layout as powerBar, energyBar and statusBack, but used only by ShowNext.
	/// </summary>
	public RectTransform powerBarNext, energyBarNext, statusBackNext;
	/// <summary>
	/// ShowTitle sets the title texts in this group, not ShowNext. The second panel's titles
	/// therefore stay empty until Show has run at least once.
	/// </summary>
	public Text commanderNameNext, fleetSideNext, powerTextNext, 
	powerCountNext, energyTextNext, energyCountNext, bombingTextNext, 
	bombingCountNext, assaultTextNext, assaultCountNext, statusTitleNext;

    //--------------------------------------------------
    // Strategy Button
    //--------------------------------------------------
	public Button strategyButtonNext, strategyButton;

    //--------------------------------------------------
    // Command Button
    //--------------------------------------------------
    public Button normalAttackButton, normalCaptureButton, normalInfoButton, normalRestButton,
		normalRecruitButton, normalDisbandButton, normalGarageButton, normalTrainButton, normalTransferButton, normalSleepButton;
    /// <summary>
    /// Buttons shown under alienCommands. CheckCommand shows that group only when the fleet's
    /// factionSide is 10.
    /// </summary>
    public Button alienAttackButton, alienCaptureButton, alienInfoButton, alienRestButton,
		alienBreedButton, alienTrainButton, alienTransferButton, alienSleepButton;
    /// <summary>
    /// Buttons shown under peaceCommands (commandStatus 4). In that group Recruit and Disband swap
    /// depending on who owns the planet underneath.
    /// </summary>
    public Button peaceInfoButton, peaceRestButton, peaceRecruitButton, peaceDisbandButton,
		peaceGarageButton, peaceTrainButton, peaceTransferButton, peaceSleepButton;
    /// <summary>
    /// Buttons for the rest/awake group (commandStatus 2) and the sleeping group (commandStatus 1).
    /// </summary>
    public Button restInfoButton, restSleepButton, sleepInfoButton, sleepAwakeButton;
    /// <summary>
    /// Buttons for the force-move group (commandStatus 3), which CheckCommand picks when status 9
    /// is present.
    /// </summary>
    public Button forceMoveButton, forceMoveCancelButton, forceInfoButton, forceRestButton, forceSleepButton;
    /// <summary>
    /// The only button in otherCommands, the group shown for any fleet not owned by the player.
    /// </summary>
    public Button otherInfoButton;

    //--------------------------------------------------
    // Command Title
    //--------------------------------------------------
    public Text normalAttackText, normalCaptureText, normalInfoText, normalRestText,
		normalRecruitText, normalDisbandText, normalGarageText, normalTrainText,normalTransferText, normalSleepText, 
	alienAttackText, alienCaptureText, alienInfoText, alienRestText,
	alienBreedText, alienTrainText, alienTransferText, alienSleepText, 
	peaceInfoText, peaceRestText, peaceRecruitText, peaceDisbandText,
	peaceGarageText, peaceTrainText, peaceTransferText, peaceSleepText, 
	restInfoText, restSleepText, sleepInfoText, sleepAwakeText, 
	forceInfoText, forceRestText, forceSleepText,
	otherInfoText;

	//--------------------------------------------------
    // Command status
    //--------------------------------------------------
	public int commandStatus;

	//--------------------------------------------------
    // Show command based on fleet status
    //--------------------------------------------------
	#region Check Command
    /// <summary>
    /// Show current fleet status
    /// </summary>
	public void Show(Fleet fleet, bool isSelect)
	{
		// Fills the main panel for a fleet. When isSelect is true it also sets up the command
		// groups and the strategy button. When false, the strategy button is hidden and the
		// command groups are left as they were. Both lookups must succeed, because their fields
		// are read without null checks.
		Commander FleetOwner = Informations.Instance.GetCommander(fleet.commander);
		Faction FleetFaction = Informations.Instance.GetFaction(fleet.faction);

        //----------------------------------------
        // Show basic command info
        //----------------------------------------
		UIback.gameObject.SetActive(true);

		// Text and hover tips are set again on every call, so a language change shows up the next
		// time a fleet is shown. This call also fills the second panel's titles.
		ShowTitle();

		// The portrait id comes from the commander record, not from the fleet.
		portrait.Show(FleetOwner.portrait, true);

		flag.Show(FleetFaction.factionFlag);
        // The tip is keyed by the fleet's faction id, so hovering the flag describes that faction.
        flag.GetComponent<HoverTipController>().SetData(TipType.Faction, fleet.faction);

		// The commander's name field is a menu text id, so the shown name follows the current
		// language.
		commanderName.text = LanguageCollect.Instance.GetMenuName(FleetOwner.name);

		// The relation label comes from the first test that matches, tried in this order: own
		// fleet, the player is a vassal of this faction, this faction's suzerain is the player,
		// friend or fleet came from the player's faction, enemy, faction status 2 or 7, rebel,
		// faction status 1, and any other case. A faction that is both a friend and lists the
		// player as an enemy is labelled friend, because that test comes first.
		if(fleet.faction == Controller.playFaction)
		{
			// Label for fleets of the player's own faction.
			fleetSide.text = LanguageCollect.Instance.GetMenuName(204);
		}
		else if(FleetFaction.vassals.Count > 0 && FleetFaction.vassals.Contains(Controller.playFaction))
		{
			// Applies when the player's faction appears among this faction's vassals.
			fleetSide.text = LanguageCollect.Instance.GetMenuName(205);
		}
		else if(FleetFaction.suzerain == Controller.playFaction)
		{
			// Applies when this faction's suzerain is the player's faction.
			fleetSide.text = LanguageCollect.Instance.GetMenuName(206);
		}
		else if(FleetFaction.CheckFriend(Controller.playFaction) || fleet.fromFaction == Controller.playFaction)
		{
			// The fromFaction test lets a fleet that came from the player's faction be labelled
			// like a friend even when CheckFriend is false.
			fleetSide.text = LanguageCollect.Instance.GetMenuName(207);
		}
		else if(FleetFaction.Enemies.Contains(Controller.playFaction))
		{
			// Reached only when the faction is not the player's, not linked to it by vassalage and
			// not friendly.
			fleetSide.text = LanguageCollect.Instance.GetMenuName(208);
		}
		else if(FleetFaction.factionStatus == 2 || FleetFaction.factionStatus == 7)
		{
			// Faction status 2 and status 7 both map to this label.
			fleetSide.text = LanguageCollect.Instance.GetMenuName(211);
		}
		else if(FleetFaction.factionStatus == FactionStatus.Rebel)
		{
			// Status is tested against the Rebel enum member here, while the neighbouring branches
			// compare raw numbers.
			fleetSide.text = LanguageCollect.Instance.GetMenuName(210);
		}
		else if(FleetFaction.factionStatus == 1)
		{
			// Reached only when the faction status is 1 and none of the relation tests above
			// matched.
			fleetSide.text = LanguageCollect.Instance.GetMenuName(3456);
		}
		else
		{
			// Fallback label when no relation or status test matched.
			fleetSide.text = LanguageCollect.Instance.GetMenuName(209);
		}

		// Shows current and maximum as text, for example "450 / 600".
		powerCount.text = fleet.TotalPower + " / " + fleet.TotalPowerMax;

		// Same "current / max" format as power.
		energyCount.text = fleet.TotalEnergy + " / " + fleet.TotalEnergyMax;

		// The cast to double makes the division fractional before truncation. For example, 450 of
		// 600 gives 100*450/600.0 = 75.0, so the bar is 75 wide.
		int powerSpace = (int)(100 * fleet.TotalPower / (double)(fleet.TotalPowerMax));

		// The width equals the percentage, matching the bar's full width of 100.
		powerBar.sizeDelta = new Vector2(powerSpace, 14f);

		// Same percentage as power. For example, 30 of 120 energy gives 25.
		int energySpace = (int)(100 * fleet.TotalEnergy / (double)(fleet.TotalEnergyMax));

		// Height 14 matches the power bar.
		energyBar.sizeDelta = new Vector2(energySpace, 14f);

		// The bombing total is shown as a bare number, with no maximum.
		bombingCount.text = fleet.TotalBombing.ToString();

		// The assault total is shown as a bare number.
		assaultCount.text = fleet.TotalAssault.ToString();

        // Clear original data
        for (int i = statusBack.childCount - 1; i >= 0; i--)
		{
            // Destroy only removes the objects at the end of the frame, so the old rows still
            // exist while the new ones are added below. Walking from the last index down keeps
            // every index valid.
            Object.Destroy(statusBack.GetChild(i).gameObject);
		}

		// The background grows only when more than one status row is listed. Width stays 192 and
		// height is 188 plus 20 per row, so three statuses give 3*20+188 = 248.
		if(fleet.status.Count > 1)
		{
			// With zero or one status the size is not touched here, so whatever size the panel
			// already has is kept.
			UIback.sizeDelta = new Vector2(192f, fleet.status.Count * 20 + 188);
		}

		// An empty status list still shows one row, built from status id 0.
		if(fleet.status.Count == 0)
		{
            //Instantiate prefabs
            GameObject statusName = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/statusName"));
			// Passing false keeps the prefab's local layout values rather than its world position,
			// so the row fits into statusBack's layout.
			statusName.transform.SetParent(statusBack, false);
			// Id 0 stands for the placeholder row shown when the fleet has no status.
			statusName.GetComponent<FleetStatusName>().SetName(0);
		}
		else
		{
			// One row is made for each status entry, in list order, and duplicates give duplicate
			// rows.
			for(int i = 0; i < fleet.status.Count; i++)
			{
				// Each entry in fleet.status is resolved to a FleetStatus record, and that
				// record's id is what the row shows.
				FleetStatus checkStatus = Informations.Instance.GetFleetStatus(fleet.status[i]);
                //Instantiate prefabs
                GameObject statusName = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/statusName"));
				// Parented the same way as the placeholder row.
				statusName.transform.SetParent(statusBack, false);
				// The row gets the id from the resolved record, not the raw list value.
				statusName.GetComponent<FleetStatusName>().SetName(checkStatus.id);
			}
		}

		// Only a selected fleet gets command groups and an active strategy button.
		if(isSelect)
		{
			// Runs before ShowStrategy. Both read the same fleet, but neither depends on the
			// other's output.
			CheckCommand(fleet);

			// Fills and possibly enables the main strategy button.
			ShowStrategy(fleet);
		}
		else
		{
			// The button is hidden so no stale strategy from an earlier selected fleet stays
			// visible.
			this.strategyButton.gameObject.SetActive(false);
		}

	}

    /// <summary>
    /// Show next fleet
    /// </summary>
	public void ShowNext(Fleet fleet)
	{
		// Fills the second panel with the same rules Show uses, but never calls ShowTitle or
		// CheckCommand. Titles and command groups therefore come from earlier Show calls.
		Commander FleetOwner = Informations.Instance.GetCommander(fleet.commander);
		Faction FleetFaction = Informations.Instance.GetFaction(fleet.faction);

        //----------------------------------------
        // Show basic command info
        //----------------------------------------
		UIbackNext.gameObject.SetActive(true);

		// The second panel's portrait, from the second fleet's commander.
		portraitNext.Show(FleetOwner.portrait, true);

		// The second panel's flag and its faction tip.
		flagNext.Show(FleetFaction.factionFlag);
		flagNext.GetComponent<HoverTipController>().SetData(TipType.Faction, fleet.faction);

		// Localized commander name for the second fleet.
		commanderNameNext.text = LanguageCollect.Instance.GetMenuName(FleetOwner.name);

		// Same relation order as in Show, writing to the second panel's label.
		if(fleet.faction == Controller.playFaction)
		{
			fleetSideNext.text = LanguageCollect.Instance.GetMenuName(204);
		}
		else if(FleetFaction.vassals.Count > 0 && FleetFaction.vassals.Contains(Controller.playFaction))
		{
			fleetSideNext.text = LanguageCollect.Instance.GetMenuName(205);
		}
		else if(FleetFaction.suzerain == Controller.playFaction)
		{
			fleetSideNext.text = LanguageCollect.Instance.GetMenuName(206);
		}
		else if(FleetFaction.CheckFriend(Controller.playFaction) || fleet.fromFaction == Controller.playFaction)
		{
			fleetSideNext.text = LanguageCollect.Instance.GetMenuName(207);
		}
		else if(FleetFaction.Enemies.Contains(Controller.playFaction))
		{
			fleetSideNext.text = LanguageCollect.Instance.GetMenuName(208);
		}
		else if(FleetFaction.factionStatus == 2 || FleetFaction.factionStatus == 7)
		{
			fleetSideNext.text = LanguageCollect.Instance.GetMenuName(211);
		}
		else if(FleetFaction.factionStatus == FactionStatus.Rebel)
		{
			fleetSideNext.text = LanguageCollect.Instance.GetMenuName(210);
		}
		else if(FleetFaction.factionStatus == 1)
		{
			fleetSideNext.text = LanguageCollect.Instance.GetMenuName(3456);
		}
		else
		{
			fleetSideNext.text = LanguageCollect.Instance.GetMenuName(209);
		}

		// Same "current / max" texts and percentage widths as in Show. For example, 90 of 360
		// power gives a bar 25 wide.
		powerCountNext.text = fleet.TotalPower + " / " + fleet.TotalPowerMax;

		energyCountNext.text = fleet.TotalEnergy + " / " + fleet.TotalEnergyMax;

		int powerSpace = (int)(100 * fleet.TotalPower / (double)(fleet.TotalPowerMax));

		powerBarNext.sizeDelta = new Vector2(powerSpace, 14f);

		int energySpace = (int)(100 * fleet.TotalEnergy / (double)(fleet.TotalEnergyMax));

		energyBarNext.sizeDelta = new Vector2(energySpace, 14f);

		bombingCountNext.text = fleet.TotalBombing.ToString();

		assaultCountNext.text = fleet.TotalAssault.ToString();

        //Clear original data
        for (int i = statusBackNext.childCount - 1; i >= 0; i--)
		{
            // The same backward clearing of old rows, under statusBackNext.
            Object.Destroy(statusBackNext.GetChild(i).gameObject);
		}

		if(fleet.status.Count > 1)
		{
			// Same height formula as the main panel: 188 plus 20 per status when there is more
			// than one.
			UIbackNext.sizeDelta = new Vector2(192f, fleet.status.Count * 20 + 188);
		}

		if(fleet.status.Count == 0)
		{
			//Instantiate prefabs
			GameObject statusName = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/statusName"));
			statusName.transform.SetParent(statusBackNext, false);
			// Placeholder row with id 0 for a fleet with no status.
			statusName.GetComponent<FleetStatusName>().SetName(0);
		}
		else
		{
			for(int i = 0; i < fleet.status.Count; i++)
			{
				// Each status id is resolved before its row is built, as in Show.
				FleetStatus checkStatus = Informations.Instance.GetFleetStatus(fleet.status[i]);
				//Instantiate prefabs
				GameObject statusName = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/statusName"));
				statusName.transform.SetParent(statusBackNext, false);
				statusName.GetComponent<FleetStatusName>().SetName(checkStatus.id);
			}
		}

        //------------------------------
        // Show faction strategy button
        //------------------------------

        // Check strategy button
		bool showButton = true;

		// The button is hidden unless all of these hold: the fleet is the player's, its faction's
		// side is not 10, the commander has a nonzero strategy, and that strategy's act flag is
		// set.
		if(fleet.faction != Controller.playFaction || FleetFaction.factionSide == 10 || FleetOwner.strategy == 0 || !Informations.Instance.GetCommanderStrategy(FleetOwner.strategy).act)
		{
			showButton = false;
		}

		// Visibility is set before the contents, so a hidden button keeps whatever contents it
		// last had.
		this.strategyButtonNext.gameObject.SetActive(showButton);

		if(showButton)
		{
			// Ready means at least 100 strategy points, plus either any strategy other than 18 on
			// a fleet that has not acted, or strategy 18 on a fleet that has. Strategy 18 reverses
			// the usual actOver requirement.
			bool actButton = false;

			if(fleet.strategyPoint >= 100)
			{
				// Character Special Action
				if((!fleet.actOver && FleetOwner.strategy != 18) || (fleet.actOver && FleetOwner.strategy == 18))
				{
					actButton = true;
				}
			}

			// This local CoSkillButton shares its name with the main button field. Fields on this
			// panel are reached through this.strategyButtonNext.
			CoSkillButton strategyButton = this.strategyButtonNext.GetComponent<CoSkillButton>();

			strategyButton.nameText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderStrategy(FleetOwner.strategy).name);

			// nameCN is shown for "CN" and "TC" and nameEN for every other language, so exactly
			// one of the two is visible.
			strategyButton.nameCN.SetActive(Controller.languageSelect == "CN" || Controller.languageSelect == "TC");

			strategyButton.nameEN.SetActive(Controller.languageSelect != "CN" && Controller.languageSelect != "TC");

			// The gauge is 0.8 units per point, so 100 points give a width of 80. Values above 100
			// make it wider.
			strategyButton.spLength.sizeDelta = new Vector2(fleet.strategyPoint * 0.8f, 2f);

			if(fleet.strategyPoint >= 100)
			{
				// The Animator runs only while the gauge holds 100 or more points.
				strategyButton.spLength.GetComponent<Animator>().enabled = true;
			}
			else
			{
				// With the Animator off, the color is set to white at alpha 220, so a gauge
				// animated in an earlier call returns to a fixed look.
				strategyButton.spLength.GetComponent<Animator>().enabled = false;
				strategyButton.spLength.GetComponent<Image>().color = new Color32(255, 255, 255, 220);
			}

			// Unlike ShowStrategy, this always passes false. The second panel's button therefore
			// only displays, even when actButton is true.
			strategyButton.Enable(false);

			if (actButton)
			{
				// A ready strategy gets the strategy's own tip, keyed by the commander's strategy
				// id.
				this.strategyButtonNext.GetComponent<HoverTipController>().SetData(TipType.Strategy, FleetOwner.strategy);
			}
			else
			{
				// Show strategy description for non-activated character
				if(fleet.strategyPoint < 100)
				{
					// Below 100 points the tip is a fixed help text, whatever the strategy or
					// actOver state.
					this.strategyButtonNext.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3761));
				}
				else if(FleetOwner.strategy == 18 && !fleet.actOver)
				{
					// With 100 or more points and not ready, exactly one of the next two tests
					// holds, so every case gets a help tip. This one covers strategy 18 on a fleet
					// that has not acted yet.
					this.strategyButtonNext.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3763));
				}
				else if(FleetOwner.strategy != 18 && fleet.actOver)
				{
					// This covers any other strategy on a fleet that has already acted.
					this.strategyButtonNext.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3762));
				}
			}
		}
	}

	/// <summary>
	/// Set faction character strategy when fleet selected
	/// </summary>
	private void ShowStrategy(Fleet fleet)
	{
		// Builds the main strategy button with the same visibility, gauge and tip rules as
		// ShowNext. The one difference is that the button is enabled when the strategy is ready.
		Faction FleetFaction = Informations.Instance.GetFaction(fleet.faction);
		Commander FleetOwner = Informations.Instance.GetCommander(fleet.commander);

        //------------------------------
        // Show faction strategy button
        //------------------------------

        // Check strategy button
        bool showButton = true;

		// Same four conditions as in ShowNext: player's fleet, factionSide not 10, nonzero
		// strategy, and the strategy's act flag set.
		if(fleet.faction != Controller.playFaction || FleetFaction.factionSide == 10 || FleetOwner.strategy == 0 || !Informations.Instance.GetCommanderStrategy(FleetOwner.strategy).act)
		{
			showButton = false;
		}

		// The button is shown or hidden before its contents are written.
		this.strategyButton.gameObject.SetActive(showButton);

		if(showButton)
		{
			// Ready at 100 or more points when actOver and strategy 18 disagree, as in ShowNext.
			// For example, 120 points, not acted and strategy 5 gives ready.
			bool actButton = false;

			if(fleet.strategyPoint >= 100)
			{
				// Character Special Action
				if((!fleet.actOver && FleetOwner.strategy != 18) || (fleet.actOver && FleetOwner.strategy == 18))
				{
					actButton = true;
				}
			}

			// The local name hides the field of the same name. Later lines use this.strategyButton
			// to reach the field.
			CoSkillButton strategyButton = this.strategyButton.GetComponent<CoSkillButton>();

			strategyButton.nameText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderStrategy(FleetOwner.strategy).name);

			// The CN or TC check decides which name object is shown. The two flags are always
			// opposite.
			strategyButton.nameCN.SetActive(Controller.languageSelect == "CN" || Controller.languageSelect == "TC");

			strategyButton.nameEN.SetActive(Controller.languageSelect != "CN" && Controller.languageSelect != "TC");

			// 0.8 units per point: 50 points give a width of 40.
			strategyButton.spLength.sizeDelta = new Vector2(fleet.strategyPoint * 0.8f, 2f);

			if(fleet.strategyPoint >= 100)
			{
				// The Animator runs only at full gauge.
				strategyButton.spLength.GetComponent<Animator>().enabled = true;
			}
			else
			{
				strategyButton.spLength.GetComponent<Animator>().enabled = false;
				// The same fixed color as in ShowNext when the gauge is below 100.
				strategyButton.spLength.GetComponent<Image>().color = new Color32(255, 255, 255, 220);
			}

			// The main panel's button is clickable only when actButton is true.
			strategyButton.Enable(actButton);

			if (actButton)
			{
				// Tip for a ready strategy.
				this.strategyButton.GetComponent<HoverTipController>().SetData(TipType.Strategy, FleetOwner.strategy);
			}
			else
			{
				// Show strategy description for non-activated character
				if(fleet.strategyPoint < 100)
				{
					// Tip for a gauge below 100.
					this.strategyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3761));
				}
				else if(FleetOwner.strategy == 18 && !fleet.actOver)
				{
					// Tip for strategy 18 on a fleet that has not acted.
					this.strategyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3763));
				}
				else if(FleetOwner.strategy != 18 && fleet.actOver)
				{
                    // Tip for other strategies on a fleet that has already acted.
                    this.strategyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3762));
				}
			}
		}
	}

	/// <summary>
	/// Show multi-language
	/// </summary>
	private void ShowTitle()
	{
        // Title
        powerText.text = LanguageCollect.Instance.GetMenuName(27);

		// Every label and tip id below is looked up again on each call. Shared ids such as Info,
		// Rest, Train, Transfer and Sleep give the same text in every group.
		energyText.text = LanguageCollect.Instance.GetMenuName(28);

		// Bombing column title for the main panel.
		bombingText.text = LanguageCollect.Instance.GetMenuName(212);

		// Assault column title for the main panel.
		assaultText.text = LanguageCollect.Instance.GetMenuName(213);

		// Title above the status rows.
		statusTitle.text = LanguageCollect.Instance.GetMenuName(214);

        // Normal Command
        normalAttackText.text = LanguageCollect.Instance.GetMenuName(227);

		// The Capture title. Its tip may be replaced later by CheckCommand depending on the planet
		// underneath.
		normalCaptureText.text = LanguageCollect.Instance.GetMenuName(228);

		normalInfoText.text = LanguageCollect.Instance.GetMenuName(229);

		normalRestText.text = LanguageCollect.Instance.GetMenuName(230);

		normalRecruitText.text = LanguageCollect.Instance.GetMenuName(231);

		// Disband and Garage titles use the same ids in the normal and peace groups.
		normalDisbandText.text = LanguageCollect.Instance.GetMenuName(5812);

		normalGarageText.text = LanguageCollect.Instance.GetMenuName(5530);

		normalTrainText.text = LanguageCollect.Instance.GetMenuName(232);

		normalTransferText.text = LanguageCollect.Instance.GetMenuName(233);

		normalSleepText.text = LanguageCollect.Instance.GetMenuName(235);

		// Alien Command
		alienAttackText.text = LanguageCollect.Instance.GetMenuName(227);

		alienCaptureText.text = LanguageCollect.Instance.GetMenuName(228);

		alienInfoText.text = LanguageCollect.Instance.GetMenuName(229);

		alienRestText.text = LanguageCollect.Instance.GetMenuName(230);

		// Breed appears only in the alien group and has its own text id.
		alienBreedText.text = LanguageCollect.Instance.GetMenuName(3297);

		alienTrainText.text = LanguageCollect.Instance.GetMenuName(232);

		alienTransferText.text = LanguageCollect.Instance.GetMenuName(233);

		alienSleepText.text = LanguageCollect.Instance.GetMenuName(235);

		// Peace Command
		peaceInfoText.text = LanguageCollect.Instance.GetMenuName(229);

		// The peace group reuses the normal group's text ids for the commands they share.
		peaceRestText.text = LanguageCollect.Instance.GetMenuName(230);

		peaceRecruitText.text = LanguageCollect.Instance.GetMenuName(231);

		peaceDisbandText.text = LanguageCollect.Instance.GetMenuName(5812);

		peaceGarageText.text = LanguageCollect.Instance.GetMenuName(5530);

		peaceTrainText.text = LanguageCollect.Instance.GetMenuName(232);

		peaceTransferText.text = LanguageCollect.Instance.GetMenuName(233);

		peaceSleepText.text = LanguageCollect.Instance.GetMenuName(235);

		// Resting Command
		restInfoText.text = LanguageCollect.Instance.GetMenuName(229);

		// The rest group offers only Info and Sleep.
		restSleepText.text = LanguageCollect.Instance.GetMenuName(235);

		// Sleeping Command
		sleepInfoText.text = LanguageCollect.Instance.GetMenuName(229);

		// The sleeping group offers Info and Awake.
		sleepAwakeText.text = LanguageCollect.Instance.GetMenuName(236);

		// Force Move
		forceInfoText.text = LanguageCollect.Instance.GetMenuName(229);

		// The force-move titles cover Info, Rest and Sleep. The move and cancel buttons get tips
		// below but no title here.
		forceRestText.text = LanguageCollect.Instance.GetMenuName(230);

		forceSleepText.text = LanguageCollect.Instance.GetMenuName(235);

		// Other Command
		otherInfoText.text = LanguageCollect.Instance.GetMenuName(229);

        // Show Tip
        //----------------------------------------
        // Basic Info
        //----------------------------------------
        powerText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3764));
		
		// The column titles double as hover targets that explain each value.
		energyText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3765));
		
		bombingText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3767));
		
		assaultText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3766));
		
		//----------------------------------------
        // Normal Fleet Command
        //----------------------------------------
        normalAttackButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3769));
		
		// Default Capture tip. CheckCommand overwrites it for alien and normal fleets according to
		// the planet.
		normalCaptureButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3770));
		
		normalInfoButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3771));
		
		normalRestButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3772));
		
		normalRecruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3775));
		
		normalDisbandButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3776));
		
		// Default Garage tip. CheckCommand switches the normal and peace Garage tips between two
		// texts on each call.
		normalGarageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5536));
		
		normalTrainButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3777));
		
		normalTransferButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3773));
		
		normalSleepButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3778));
		
		//----------------------------------------
        // Alien Fleet Command
        //----------------------------------------
        alienAttackButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3769));
		
		alienCaptureButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3770));
		
		alienInfoButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3771));
		
		alienRestButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3772));
		
		// The Breed button's tip.
		alienBreedButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3780));
		
		alienTrainButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3777));
		
		alienTransferButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3773));
		
		alienSleepButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3778));
		
		//----------------------------------------
        // Peace Fleet Command
        //----------------------------------------
        peaceInfoButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3771));
		
		peaceRestButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3772));
		
		peaceRecruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3775));
		
		peaceDisbandButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3776));
		
		// The peace Garage tip is also rewritten in CheckCommand's peace branch.
		peaceGarageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5536));
		
		peaceTrainButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3777));
		
		peaceTransferButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3773));
		
		peaceSleepButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3778));
		
		//----------------------------------------
        // Resting Fleet Command
        //----------------------------------------
        restInfoButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3771));
		
		// Tip for the Sleep button in the rest group.
		restSleepButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3778));
		
		//----------------------------------------
        // Sleeping Fleet Command
        //----------------------------------------
        sleepInfoButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3771));
		
		// Tip for the Awake button in the sleeping group.
		sleepAwakeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3781));
		
		//----------------------------------------
        // Force Move Command
        //----------------------------------------
        forceMoveButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3768));
		
		// Move and cancel have tips but no title texts in this method.
		forceMoveCancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3779));
		
		forceInfoButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3771));
		
		forceRestButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3772));
		
		forceSleepButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3778));
		
		//----------------------------------------
        // Other Fleet Command
        //----------------------------------------
        otherInfoButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3771));
		
		//----------------------------------------
        // Fleet Status
        //----------------------------------------
        powerTextNext.text = LanguageCollect.Instance.GetMenuName(27);

		// The second panel's titles are set here because ShowNext never calls ShowTitle.
		energyTextNext.text = LanguageCollect.Instance.GetMenuName(28);

		bombingTextNext.text = LanguageCollect.Instance.GetMenuName(212);

		assaultTextNext.text = LanguageCollect.Instance.GetMenuName(213);

		statusTitleNext.text = LanguageCollect.Instance.GetMenuName(214);
		
        // Next Fleet Status Tip
        powerTextNext.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3764));
        
        // The second panel gets the same hover help as the main panel's titles.
        energyTextNext.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3765));
        
        bombingTextNext.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3767));
        
        assaultTextNext.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3766));
    }

    /// <summary>
    /// Check current fleet
    /// </summary>
	public void CheckCommand(Fleet fleet)
	{
		// Shows exactly one of seven command groups, using the first test that matches: not the
		// player's fleet (0), sleeping (1), acted or status 3 or 10 (2), status 9 (3), status 5
		// (4), faction side 10 (5), and everything else (6). The chosen number is kept in
		// commandStatus. Because the order matters, a sleeping fleet that also has status 5 gets
		// the sleeping group.
		Faction FleetFaction = Informations.Instance.GetFaction(fleet.faction);
			
		// Set when the strategy point has a planet owned by the player's faction. It implies
		// isPlanet.
		bool isControl = false;

		bool isPlanet = false;

		// Set only for a planet flagged as wasteland. It also implies isPlanet.
		bool isWasteland = false;

		// The fleet's point is resolved through the strategy controller. A point with no planet
		// leaves all three flags false.
		StrategyPoint checkStrategyPoint = this.sCtrl.GetStrategyPoint(fleet.point);
		if(checkStrategyPoint.planet != null)
		{
			isPlanet = true;

			if(checkStrategyPoint.planet.faction == Controller.playFaction)
			{
				isControl = true;
			}

			if(checkStrategyPoint.planet.isWasteland)
			{
				isWasteland = true;
			}
		}

		// The back panel is hidden only for a player fleet that is awake, has not acted, and for
		// which CheckPoint fails on its move-back point. Any other fleet gets commandsBack shown.
		if(fleet.faction == Controller.playFaction && !this.sCtrl.CheckPoint(fleet.moveBackPoint) && !fleet.isSleep && !fleet.actOver)
        {
            this.commandsBack.SetActive(false);
        }
        else
        {
            this.commandsBack.SetActive(true);
        }

		// Every branch below switches all seven groups on or off explicitly, so no group from an
		// earlier fleet stays visible.
		if(fleet.faction != Controller.playFaction)
		{
			// Fleets of other factions get only the Info group.
			this.commandStatus = 0;
			
			this.normalCommands.SetActive(false);
			
			this.alienCommands.SetActive(false);
			
			this.peaceCommands.SetActive(false);
			
			this.restAwakeCommands.SetActive(false);
			
			this.sleepingCommands.SetActive(false);
			
			this.forceMoveCommands.SetActive(false);
			
			this.otherCommands.SetActive(true);
			
			return;
		}

		if(fleet.isSleep)
		{
			// Sleeping is tested before acted or any status, so it takes priority over them.
			this.commandStatus = 1;
			
			this.normalCommands.SetActive(false);
			
			this.alienCommands.SetActive(false);
			
			this.peaceCommands.SetActive(false);
			
			this.restAwakeCommands.SetActive(false);
			
			this.sleepingCommands.SetActive(true);
			
			this.forceMoveCommands.SetActive(false);
			
			this.otherCommands.SetActive(false);
			
			return;
		}
		else if(fleet.actOver || fleet.status.Contains(3) || fleet.status.Contains(10))
		{
			// Having acted, or carrying status 3 or 10, all lead to the rest/awake group.
			this.commandStatus = 2;
			
			this.normalCommands.SetActive(false);
			
			this.alienCommands.SetActive(false);
			
			this.peaceCommands.SetActive(false);
			
			this.restAwakeCommands.SetActive(true);
			
			this.sleepingCommands.SetActive(false);
			
			this.forceMoveCommands.SetActive(false);
			
			this.otherCommands.SetActive(false);
			
			return;
		}
		else if(fleet.status.Contains(9))
		{
			// Status 9 is tested only after the sleeping and rest cases, so status 9 together with
			// status 3 gives the rest group.
			this.commandStatus = 3;
			
			this.normalCommands.SetActive(false);
			
			this.alienCommands.SetActive(false);
			
			this.peaceCommands.SetActive(false);
			
			this.restAwakeCommands.SetActive(false);
			
			this.sleepingCommands.SetActive(false);
			
			this.forceMoveCommands.SetActive(true);
			
			this.otherCommands.SetActive(false);
			
			return;
		}
		else if(fleet.status.Contains(5))
		{
			// Status 5 gives the peace group unless one of the earlier tests already matched.
			this.commandStatus = 4;
			
			this.normalCommands.SetActive(false);
			
			this.alienCommands.SetActive(false);
			
			this.peaceCommands.SetActive(true);
			
			this.restAwakeCommands.SetActive(false);
			
			this.sleepingCommands.SetActive(false);
			
			this.forceMoveCommands.SetActive(false);
			
			this.otherCommands.SetActive(false);

			// Recruit and Disband are mutually exclusive. Over a player-owned planet Recruit is
			// shown, and anywhere else, including empty space, Disband is shown.
			this.peaceRecruitButton.gameObject.SetActive(isControl);

			this.peaceDisbandButton.gameObject.SetActive(!isControl);

			// Garage is visible for factionSide 3 and clickable only when the planet is also the
			// player's. The non-short-circuit & gives the same result as && for these bools.
			this.peaceGarageButton.gameObject.SetActive(FleetFaction.factionSide == 3);

			this.peaceGarageButton.GetComponent<CommonButton>().Enable(FleetFaction.factionSide == 3 & isControl);

			// The tip follows the same enable test, so a visible but disabled Garage explains
			// itself with the other text.
			if(FleetFaction.factionSide == 3 & isControl)
			{
				this.peaceGarageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5536));
			}
			else
			{
				this.peaceGarageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5537));
			}

			return;
		}
		else if(FleetFaction.factionSide == 10)
		{
			// Fleets whose faction side is 10 get the alien group, reached only after the status
			// tests.
			this.commandStatus = 5;
			
			this.normalCommands.SetActive(false);

			this.alienCommands.SetActive(true);
			
			this.peaceCommands.SetActive(false);
			
			this.restAwakeCommands.SetActive(false);
			
			this.sleepingCommands.SetActive(false);
			
			this.forceMoveCommands.SetActive(false);
			
			this.otherCommands.SetActive(false);

            // Alien Capture needs a planet that is not wasteland. Ownership is not checked, so a
            // planet the player already owns still counts.
            this.alienCaptureButton.GetComponent<CommonButton>().Enable(isPlanet && !isWasteland);

			// The three tip cases cover every combination, because isWasteland can only be true
			// when isPlanet is.
			if(isPlanet && !isWasteland)
			{
				this.alienCaptureButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3770));
			}
			else if (isWasteland)
			{
				// Wasteland planet: Capture is disabled with its own explanation.
				this.alienCaptureButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4706));
			}
			else if(!isPlanet)
			{
				// No planet at this point: Capture is disabled with the no-planet text.
				this.alienCaptureButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3784));
			}
			
			return;
		}
		else
		{
			// The default group for an awake player fleet of any other faction side with none of
			// the tested statuses.
			this.commandStatus = 6;
			
			this.normalCommands.SetActive(true);
			
			this.alienCommands.SetActive(false);
			
			this.peaceCommands.SetActive(false);
			
			this.restAwakeCommands.SetActive(false);
			
			this.sleepingCommands.SetActive(false);
			
			this.forceMoveCommands.SetActive(false);
			
			this.otherCommands.SetActive(false);

			// Same Recruit or Disband swap as in the peace group.
			this.normalRecruitButton.gameObject.SetActive(isControl);

			this.normalDisbandButton.gameObject.SetActive(!isControl);

			// Same Garage rule as the peace group: visible for side 3, clickable only on a
			// player-owned planet.
			this.normalGarageButton.gameObject.SetActive(FleetFaction.factionSide == 3);

			this.normalGarageButton.GetComponent<CommonButton>().Enable(FleetFaction.factionSide == 3 & isControl);

			// Normal Capture needs a planet not owned by the player. Wasteland is not checked
			// here, unlike the alien group.
			this.normalCaptureButton.GetComponent<CommonButton>().Enable(isPlanet && !isControl);

			// Garage tip: the usual help text when usable, otherwise the alternative text.
			if(FleetFaction.factionSide == 3 & isControl)
			{
				this.normalGarageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5536));
			}
			else
			{
				this.normalGarageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5537));
			}
			
			// The tests run in this order: capturable planet, own planet, then no planet. These
			// three cases cover every value of isPlanet and isControl, since isControl implies
			// isPlanet.
			if(isPlanet && !isControl)
			{
				this.normalCaptureButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3770));
			}
			else if(isControl)
			{
				// Own planet: Capture is disabled and the tip says why.
				this.normalCaptureButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3783));
			}
			else if(!isPlanet)
			{
				// Empty point: Capture is disabled with the same no-planet text the alien group
				// uses.
				this.normalCaptureButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3784));
			}

			return;
		}
	}
	#endregion
}
