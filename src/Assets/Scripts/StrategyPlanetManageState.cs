/*
 * Runs the strategy-map panel for the planet at the selected point. When the player's faction owns
 * that planet and it is not a wasteland, the panel also lets the player build, upgrade and remove
 * surface and orbital buildings, move the capital, switch auto upgrade and step through their own
 * planets. Enter wires buttons on owner.planetCtrl, and each button starts a coroutine. Most of
 * these coroutines check and clear the shared inState flag, play a sound, wait 0.2 seconds, change
 * planet data and redraw. The answer field carries results from confirmation dialogs, and Update
 * maps the right mouse button to Back or Cancel. The previous and next planet coroutines call
 * RemoveListeners and then Enter again to rebuild the panel for a new selectPoint.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class StrategyPlanetManageState : StrategyState
{
    /// <summary>
    /// Input gate. It is true only while the panel is idle. Each gated coroutine clears it before
    /// its first wait, so repeated clicks during the 0.2 second delays or an open dialog are
    /// ignored. It also stays false during the pending tutorial step until a building is placed.
    /// </summary>
    private bool inState = false;
    /// <summary>
    /// Dialog result: -1 while a two-button confirmation is open, 1 for OK, and 0 for cancel or
    /// idle. Update reads -1 to turn a right click into Cancel.
    /// </summary>
    private int answer = 0;
    /// <summary>
    /// Set by Enter. It decides whether the slot, info, build and auto-upgrade buttons get
    /// listeners, and it is passed to ShowSurface and ShowOrbit on every redraw.
    /// </summary>
    private bool isManage = false;

    /// <summary>
    /// Also called again by IPrePlanet and INextPlanet after RemoveListeners. Every listener added
    /// here must therefore also be cleared there, or each planet switch would add another copy.
    /// </summary>
    public override void Enter()
    {
        base.Enter();

        owner.planetCtrl.gameObject.SetActive(true);

        StrategyPoint pointData = owner.GetStrategyPoint(owner.selectPoint);
        owner.planetCtrl.InitShow(pointData.planet.id);

        // Both conditions are needed. A wasteland owned by the player, or any foreign planet,
        // opens read-only with no building or info handlers.
        isManage = (pointData.planet.faction == Controller.playFaction && pointData.planet.isWasteland == false);

        // Resets any stale -1 so Update does not send a right click to the dialog cancel button
        // after re-entry.
        answer = 0;

        if (isManage == true)
        {
            owner.planetCtrl.infoButton.onClick.AddListener(()=> { StartCoroutine(IInfoButton()); });
            // The build panel button opens surface slot 0, the same path as clicking the first
            // surface slot.
            owner.planetCtrl.buildPanelButton.onClick.AddListener(()=> { StartCoroutine(ISelectSurfaceBuilding(0)); });

            InitSurfaceButtons();
            InitOrbitButtons();

            owner.planetCtrl.autoUpgrateText.gameObject.SetActive(true);
            owner.planetCtrl.CheckAutoUpgrade();
            // The lambda captures pointData from this call, so the id it passes stays fixed until
            // Enter runs again.
            owner.planetCtrl.autoUpgrateButton.onClick.AddListener(() => { StartCoroutine(IAutoUpgrade(pointData.planet.id)); });
        }
        else
        {
            owner.planetCtrl.autoUpgrateText.gameObject.SetActive(false);
        }
        // Camera control is turned off while the panel is open.
        owner.isCamControll = false;

        Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
        // The arrows get handlers only for an owned planet in a faction with at least two planets.
        // Otherwise they have no listeners and their tooltip stays TipType.None.
        if (pointData.planet.faction == Controller.playFaction && playFaction.planets.Count > 1)
        {
            owner.planetCtrl.leftArrow.onClick.AddListener(() => { StartCoroutine(IPrePlanet(pointData.planet.id)); });
            owner.planetCtrl.rightArrow.onClick.AddListener(() => { StartCoroutine(INextPlanet(pointData.planet.id)); });
            owner.planetCtrl.leftArrow.GetComponent<HoverTipController>().SetData(TipType.None);
            owner.planetCtrl.rightArrow.GetComponent<HoverTipController>().SetData(TipType.None);

            // Finds the current planet's index in the faction list, which falls back to 0 if the
            // planet is not found. For example, with planets [7, 12, 30], planet 12 gives index 1,
            // so the left tip names 7 and the right tip names 30.
            int planetOrder = 0;
            int planetCount = playFaction.planets.Count;
            for (int i = 0; i < planetCount; i++)
            {
                if (playFaction.planets[i] == pointData.planet.id)
                {
                    planetOrder = i;
                    break;
                }
            }
            // Wraps around. At index 0 the left tip names the last planet, which matches where
            // IPrePlanet will go.
            if (planetOrder == 0)
            {
                string ss = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(playFaction.planets[planetCount - 1]).name);
                owner.planetCtrl.leftArrow.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4015, ss));
            }
            else
            {
                string ss = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(playFaction.planets[planetOrder - 1]).name);
                owner.planetCtrl.leftArrow.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4015, ss));
            }
            // Wraps the other way. At the last index the right tip names planets[0], which matches
            // INextPlanet.
            if (planetOrder == planetCount - 1)
            {
                string ss = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(playFaction.planets[0]).name);
                owner.planetCtrl.rightArrow.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4015, ss));
            }
            else
            {
                string ss = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(playFaction.planets[planetOrder + 1]).name);
                owner.planetCtrl.rightArrow.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4015, ss));
            }
        }

        //TeachControl
        if (Controller.teachStep == 3 && Controller.teachStepSuccess == false)
        {
            // During tutorial step 3, inState stays false, so Back, the arrows, setting the base,
            // upgrade and remove all do nothing. InewBuilding has its own tutorial exception so
            // the player can still build.
            inState = false;
            owner.ShowTip(3178);
            StartCoroutine(owner.dialogueCtrl.Dialogue(19));
        }
        else
        {
            inState = true;
        }
    }

    /// <summary>
    /// Back and set-base work for any planet, owned or not.
    /// </summary>
    protected override void AddListeners ()
	{
		owner.planetCtrl.backButton.onClick.AddListener (() => { StartCoroutine(IBackButton()); });
        owner.planetCtrl.setBaseButton.onClick.AddListener(() => { StartCoroutine(ISetBaseButton()); });
	}

	/// <summary>
	/// Clears every button this state binds except the slot and buy buttons. RemoveAllListeners
	/// also drops any other listener on these buttons.
	/// </summary>
	protected override void RemoveListeners ()
	{
        owner.planetCtrl.backButton.onClick.RemoveAllListeners ();
        owner.planetCtrl.setBaseButton.onClick.RemoveAllListeners();
        owner.planetCtrl.infoButton.onClick.RemoveAllListeners();

        owner.planetCtrl.buildPanelButton.onClick.RemoveAllListeners();
        owner.planetCtrl.buildNewButton.onClick.RemoveAllListeners();
        owner.planetCtrl.upgradeButton.onClick.RemoveAllListeners();
        owner.planetCtrl.removeButton.onClick.RemoveAllListeners();

        owner.planetCtrl.leftArrow.onClick.RemoveAllListeners();
        owner.planetCtrl.rightArrow.onClick.RemoveAllListeners();
        owner.planetCtrl.autoUpgrateButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        // Cleared first so Update stops treating right clicks as Back once the state is left.
        inState = false;
        owner.tipBack.SetActive(false);

        owner.planetCtrl.gameObject.SetActive(false);

        base.Exit();
    }

    private void Update()
    {
        // Right click acts as Back only when idle and no dialogue is showing. During a
        // confirmation inState is false, so only the second branch can run.
        if (inState && owner.dialogueCtrl.talkUI.activeSelf == false && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            // Click plays the button's feedback, and IBackButton is started directly. Because
            // IBackButton clears inState before its first yield, only one run can proceed even if
            // another starts in the same frame.
            owner.planetCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }

        // While a confirmation waits, a right click presses Cancel and sets answer to 0. This ends
        // the wait loop in ISetBaseButton or IRemove exactly as the cancel button would.
        if (answer == -1 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
            answer = 0;
        }
    }

    private void InitSurfaceButtons()
    {
        for (int i = 0; i < owner.planetCtrl.surfaceButtons.Count; i++)
        {
            // A copy is needed because the lambda captures variables, not values. With i alone,
            // every slot would see the final count after the loop and index past the end.
            int num = i;
            owner.planetCtrl.surfaceButtons[i].onClick.AddListener(() => { StartCoroutine(ISelectSurfaceBuilding(num)); });
        }
    }

    private void InitOrbitButtons()
    {
        for (int i = 0; i < owner.planetCtrl.orbitalButtons.Count; i++)
        {
            int num = i;
            owner.planetCtrl.orbitalButtons[i].onClick.AddListener(() => { StartCoroutine(ISelectOrbitBuilding(num)); });
        }
    }

    /// <summary>
    /// isSurface and order travel with each buy button so the chosen entry is built into the slot
    /// that opened the list.
    /// </summary>
    private void InitBuyButtons(bool isSurface, int order)
    {
        if (owner.planetCtrl.buyBuildingButtons.Count > 0)
        {
            for (int i = 0; i < owner.planetCtrl.buyBuildingButtons.Count; i++)
            {
                int num = i;
                owner.planetCtrl.buyBuildingButtons[num].onClick.AddListener(() => { StartCoroutine(ISelectBuyBuilding(isSurface, order, num)); });
            }
        }
    }

    private IEnumerator IBackButton()
    {
        if (inState)
        {
            inState = false;
            // Listeners are removed before the wait so no other panel button can fire during the
            // 0.2 seconds before the state changes.
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            
            yield return new WaitForSeconds(0.2f);
            owner.SelectFleetShow(false);
            // (-1,-1) and a null fleet mark that nothing is selected on the map.
            owner.selectPoint = new BiasPoint(-1,-1);
            owner.selectFleet = null;
            // Planet list buttons are deselected only when the panel was opened for a managed
            // planet.
            if (isManage == true)
            {
                if (owner.mainCtrl.planetButtons.Count > 0)
                {
                    for (int i = 0; i < owner.mainCtrl.planetButtons.Count; i++)
                    {
                        owner.mainCtrl.planetButtons[i].GetComponent<PlanetListButton>().Select(false);
                    }
                }
            }

            owner.ChangeState<StrategyMainState>();
        }
    }

    /// <summary>
    /// Opens a confirmation naming the leader title, the planet and the cost from
    /// GetChangeCapitalCost. The capital moves only on OK.
    /// </summary>
    private IEnumerator ISetBaseButton()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            Planet planet = Informations.Instance.GetPlanet(owner.planetCtrl.planetId);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string leaderName = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
            int cost = player.GetChangeCapitalCost();
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetMarshal(), LanguageCollect.Instance.GetMenuName(5954, leaderName, planetName, cost.ToString()), 10, 12));
            // Set after TalkTwoButton returns, which is also the point from which Update's
            // right-click cancel can act.
            answer = -1;
            owner.dialogueCtrl.okButton.onClick.AddListener(() => { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });
            // Yields one frame per pass until OK, Cancel or a right click changes answer.
            while (answer == -1)
            { yield return 0; }
            // Dialog listeners are removed after every answer, so the next confirmation does not
            // also run these lambdas.
            owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
            owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();

            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);

                player.ChangeCapital(planet.id);
                owner.planetCtrl.CheckFleetBase();
                // After the capital moves, each of the faction's planets rechecks its capital
                // status so every one refreshes, not just the old and new capitals.
                for(int i = player.planets.Count-1;i >=0; i--)
                {
                    Informations.Instance.GetPlanet(player.planets[i]).controller.CheckCaptial();
                }
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
            }
            // Hides the dialog for both answers before input is re-enabled.
            owner.dialogueCtrl.talkUI.SetActive(false);

            inState = true;
        }
    }

    /// <summary>
    /// Not gated by inState, so it can run while another action is in progress.
    /// </summary>
    private IEnumerator IInfoButton ()
	{
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.2f);

        Planet planet = Informations.Instance.GetPlanet(owner.planetCtrl.planetId);

        owner.planetCtrl.ShowOverview (planet.isWasteland);
	}

    /// <summary>
    /// Highlights the surface slot and then shows either its building or a buy list. A buildingId
    /// above 0 means the slot is occupied. In that case upgrade and remove are rebound to this
    /// slot, and RemoveAllListeners keeps only the latest slot bound. An empty slot lists buildings
    /// for its type and preselects the first entry for the build button, which assumes the list has
    /// at least one entry. Other coroutines also run this to refresh the view after a change.
    /// </summary>
    private IEnumerator ISelectSurfaceBuilding(int order)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.planetCtrl.SelectSurfaceBuilding(order);
        yield return new WaitForSeconds(0.2f);

        BuildingIconButton button = owner.planetCtrl.surfaceButtons[order].GetComponent<BuildingIconButton>();

        Planet planet = Informations.Instance.GetPlanet(owner.planetCtrl.planetId);

        if (button.buildingId > 0)
        {
            owner.planetCtrl.ShowBuilding(button.buildingType, button.buildingOrder);
            owner.planetCtrl.upgradeButton.onClick.RemoveAllListeners();
            owner.planetCtrl.removeButton.onClick.RemoveAllListeners();
            owner.planetCtrl.upgradeButton.onClick.AddListener(() => { StartCoroutine(IUpgrade(true, order)); });
            owner.planetCtrl.removeButton.onClick.AddListener(() => { StartCoroutine(IRemove(true, order)); });
        }
        else
        {
            owner.planetCtrl.ShowBuyList(button.buildingType);

            InitBuyButtons(true, order);

            int id = owner.planetCtrl.buyBuildingButtons[0].GetComponent<BuildingBuyButton>().id;
            owner.planetCtrl.buildNewButton.onClick.RemoveAllListeners();
            owner.planetCtrl.buildNewButton.onClick.AddListener(() => { StartCoroutine(InewBuilding(true, order, id)); });
        }
    }

    /// <summary>
    /// Orbital version of ISelectSurfaceBuilding. It reads orbitalButtons and passes
    /// isSurface=false into every handler it binds.
    /// </summary>
    private IEnumerator ISelectOrbitBuilding(int order)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.planetCtrl.SelectOrbitBuilding(order);
        yield return new WaitForSeconds(0.2f);

        BuildingIconButton button = owner.planetCtrl.orbitalButtons[order].GetComponent<BuildingIconButton>();

        Planet planet = Informations.Instance.GetPlanet(owner.planetCtrl.planetId);

        if (button.buildingId > 0)
        {
            owner.planetCtrl.ShowBuilding(button.buildingType, button.buildingOrder);
            owner.planetCtrl.upgradeButton.onClick.RemoveAllListeners();
            owner.planetCtrl.removeButton.onClick.RemoveAllListeners();
            owner.planetCtrl.upgradeButton.onClick.AddListener(() => { StartCoroutine(IUpgrade(false, order)); });
            owner.planetCtrl.removeButton.onClick.AddListener(() => { StartCoroutine(IRemove(false, order)); });
        }
        else
        {
            owner.planetCtrl.ShowBuyList(button.buildingType);

            InitBuyButtons(false, order);

            int id = owner.planetCtrl.buyBuildingButtons[0].GetComponent<BuildingBuyButton>().id;
            owner.planetCtrl.buildNewButton.onClick.RemoveAllListeners();
            owner.planetCtrl.buildNewButton.onClick.AddListener(() => { StartCoroutine(InewBuilding(false, order, id)); });
        }
    }

    /// <summary>
    /// Retargets the build button to the buy entry at index num, replacing the first-entry default
    /// set by the slot selection.
    /// </summary>
    private IEnumerator ISelectBuyBuilding(bool isSurface,int order,int num)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.2f);
        owner.planetCtrl.SelectBuyBuilding(num);

        int id = owner.planetCtrl.buyBuildingButtons[num].GetComponent<BuildingBuyButton>().id;
        owner.planetCtrl.buildNewButton.onClick.RemoveAllListeners();
        owner.planetCtrl.buildNewButton.onClick.AddListener(() => { StartCoroutine(InewBuilding(isSurface, order, id)); });
    }

    /// <summary>
    /// The condition also lets the pending tutorial step through even though Enter left inState
    /// false there. Slot type picks the array: 1 surface building, 2 surface defense, 3 orbital
    /// building, 4 orbital defense, 5 orbital mine.
    /// </summary>
    private IEnumerator InewBuilding(bool isSurface, int order, int buildingId)
    {
        if (inState || (Controller.teachStep == 3 && Controller.teachStepSuccess == false))
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            inState = false;
            int type = 0;
            int buildOrder = 0;
            if (isSurface)
            {
                BuildingIconButton button = owner.planetCtrl.surfaceButtons[order].GetComponent<BuildingIconButton>();
                type = button.buildingType;
                buildOrder = button.buildingOrder;
            }
            else
            {
                BuildingIconButton button = owner.planetCtrl.orbitalButtons[order].GetComponent<BuildingIconButton>();
                type = button.buildingType;
                buildOrder = button.buildingOrder;
            }

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            Planet planet = Informations.Instance.GetPlanet(owner.planetCtrl.planetId);
            string leaderName = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string buildingName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(buildingId).name);
            string planetName = LanguageCollect.Instance.GetMenuName(planet.name);

            // The cost comes from GetBuildingNewCost and is subtracted from both the faction's
            // gold and Informations.manageGold.
            int changeLp = planet.GetBuildingNewCost(buildingId);

            player.gold -= changeLp;
            Informations.Instance.manageGold -= changeLp;
            owner.planetCtrl.ShowResource();

            string speaking = "";
            switch (type)
            {
                // The building types that have levels start at level 1. For example, type 1 in
                // slot 2 with id 15 sets surfaceBuilding[2]=15 and surfaceBuildingLevel[2]=1.
                // Reselecting the slot then shows the new building instead of the buy list.
                case 1:
                    planet.surfaceBuilding[buildOrder] = buildingId;
                    planet.surfaceBuildingLevel[buildOrder] = 1;
                    ShowBuildings();
                    yield return StartCoroutine(ISelectSurfaceBuilding(order));

                    speaking = LanguageCollect.Instance.GetMenuName(3476, leaderName, buildingName, planetName);
                    break;
                case 2:
                    planet.surfaceDefense[buildOrder] = buildingId;
                    ShowBuildings();
                    yield return StartCoroutine(ISelectSurfaceBuilding(order));

                    speaking = LanguageCollect.Instance.GetMenuName(3477, leaderName, buildingName, planetName);
                    break;
                case 3:
                    planet.orbitalBuilding[buildOrder] = buildingId;
                    planet.orbitalBuildingLevel[buildOrder] = 1;
                    ShowBuildings();
                    yield return StartCoroutine(ISelectOrbitBuilding(order));

                    speaking = LanguageCollect.Instance.GetMenuName(3478, leaderName, buildingName);
                    break;
                case 4:
                    planet.orbitalDefense[buildOrder] = buildingId;
                    ShowBuildings();
                    yield return StartCoroutine(ISelectOrbitBuilding(order));

                    speaking = LanguageCollect.Instance.GetMenuName(3479, leaderName, buildingName, planetName);
                    // Only orbital defense also refreshes the planet controller's display.
                    planet.controller.Show();
                    break;
                case 5:
                    // Mines have no level array and no report text, so speaking stays an empty
                    // string.
                    planet.orbitalMine[buildOrder] = buildingId;
                    ShowBuildings();
                    yield return StartCoroutine(ISelectOrbitBuilding(order));
                    break;
            }

            yield return StartCoroutine(owner.dialogueCtrl.ReportBuilding(player.GetTreasurer(), buildingId, speaking));

            //TeachControl
            if (Controller.teachStep == 3 && Controller.teachStepSuccess == false)
            {
                Controller.teachStepSuccess = true;
                planet.controller.CheckMission();
                inState = true;
            }
            else
            {
                inState = true;
            }
        }
    }

    /// <summary>
    /// Upgrades the building in the selected slot and pays in the planet's labour points, not gold.
    /// The cost depends on the current level. For example, a level 2 building costs
    /// GetBuildingUpgradeCost(id, 2) and ends at level 3.
    /// </summary>
    private IEnumerator IUpgrade(bool isSurface, int order)
    {
        if (inState)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            inState = false;

            int buildingId = 0;
            int buildLevel = 0;
            int buildOrder = 0;
            if (isSurface)
            {
                BuildingIconButton button = owner.planetCtrl.surfaceButtons[order].GetComponent<BuildingIconButton>();
                buildingId = button.buildingId;
                buildLevel = button.buildingLevel;
                buildOrder = button.buildingOrder;
            }
            else
            {
                BuildingIconButton button = owner.planetCtrl.orbitalButtons[order].GetComponent<BuildingIconButton>();
                buildingId = button.buildingId;
                buildLevel = button.buildingLevel;
                buildOrder = button.buildingOrder;
            }

            Planet planet = Informations.Instance.GetPlanet(owner.planetCtrl.planetId);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string leaderName = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string buildingName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(buildingId).name);
            string planetName = LanguageCollect.Instance.GetMenuName(planet.name);

            string speaking = "";

            //LaborCost
            int changeLp = planet.GetBuildingUpgradeCost(buildingId, buildLevel);
            planet.labourPoint -= changeLp;
            owner.planetCtrl.ShowResource();

            //Upgrade
            if (isSurface)
            {
                // The headquarters has no per-slot level, so its upgrade raises planet.HQlevel and
                // redraws the planet controller.
                if (buildingId == 4)//总部升级
                {
                    planet.HQlevel += 1;
                    planet.controller.Show();
                }
                else
                {
                    planet.surfaceBuildingLevel[buildOrder]++;
                }
                ShowBuildings();
                // The nested enumerator is yielded directly, and Unity runs it to completion
                // before the report dialog.
                yield return ISelectSurfaceBuilding(order);

                speaking = LanguageCollect.Instance.GetMenuName(3482, leaderName, buildingName, planetName);
            }
            else
            {
                // The orbital branch always increases orbitalBuildingLevel at the slot's
                // buildOrder, whatever the slot type.
                planet.orbitalBuildingLevel[buildOrder]++;
                ShowBuildings();
                yield return ISelectOrbitBuilding(order);

                speaking = LanguageCollect.Instance.GetMenuName(3481, leaderName, buildingName, planetName);
            }

            yield return StartCoroutine(owner.dialogueCtrl.ReportBuilding(player.GetTreasurer(), buildingId, speaking));

            inState = true;
        }
    }

    /// <summary>
    /// Asks for confirmation before removing anything. The labour cost from GetBuidingRemoveCost is
    /// charged only after OK. Removing writes 0 into the slot, which the selection coroutines treat
    /// as empty through their buildingId &gt; 0 test, so the reselect then shows a buy list.
    /// </summary>
    private IEnumerator IRemove(bool isSurface, int order)
    {
        if (inState)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            inState = false;

            int buildType = 0;
            int buildOrder = 0;
            int buildingId = 0;
            if (isSurface)
            {
                BuildingIconButton button = owner.planetCtrl.surfaceButtons[order].GetComponent<BuildingIconButton>();
                buildingId = button.buildingId;
                buildType = button.buildingType;
                buildOrder = button.buildingOrder;
            }
            else
            {
                BuildingIconButton button = owner.planetCtrl.orbitalButtons[order].GetComponent<BuildingIconButton>();
                buildingId = button.buildingId;
                buildType = button.buildingType;
                buildOrder = button.buildingOrder;
            }

            Planet planet = Informations.Instance.GetPlanet(owner.planetCtrl.planetId);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string leaderName = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
            string buildingName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(buildingId).name);

            string speaking = LanguageCollect.Instance.GetMenuName(3692, leaderName, buildingName);
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetTreasurer(), speaking, 10, 12));
            // Same wait protocol as ISetBaseButton: -1 until OK, Cancel or a right click through
            // Update.
            answer = -1;
            owner.dialogueCtrl.okButton.onClick.AddListener(() => { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => { answer = 0; });
            while (answer == -1)
            { yield return 0; }
            owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
            owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();

            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);

                string speaking2 = LanguageCollect.Instance.GetMenuName(3480, leaderName, buildingName);

                //LaborCost
                int changeLp = planet.GetBuidingRemoveCost(buildingId);
                planet.labourPoint -= changeLp;
                owner.planetCtrl.ShowResource();

                //Remove
                switch (buildType)
                {
                    case 1:
                        planet.surfaceBuilding[buildOrder] = 0;
                        // Level arrays are reset together with the id so a later build starts
                        // clean at level 1.
                        planet.surfaceBuildingLevel[buildOrder] = 0;
                        ShowBuildings();
                        yield return ISelectSurfaceBuilding(order);
                        break;
                    case 2:
                        planet.surfaceDefense[buildOrder] = 0;
                        ShowBuildings();
                        yield return ISelectSurfaceBuilding(order);
                        break;
                    case 3:
                        planet.orbitalBuilding[buildOrder] = 0;
                        planet.orbitalBuildingLevel[buildOrder] = 0;
                        ShowBuildings();
                        yield return ISelectOrbitBuilding(order);
                        break;
                    case 4:
                        planet.orbitalDefense[buildOrder] = 0;
                        ShowBuildings();
                        yield return ISelectOrbitBuilding(order);
                        break;
                    case 5:
                        planet.orbitalMine[buildOrder] = 0;
                        ShowBuildings();
                        yield return ISelectOrbitBuilding(order);
                        break;
                }

                yield return StartCoroutine(owner.dialogueCtrl.ReportBuilding(player.GetTreasurer(), buildingId, speaking2));

                inState = true;
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);

                // On cancel no cost is charged and no slot changes, and the dialog is just hidden.
                owner.dialogueCtrl.talkUI.SetActive(false);
                inState = true;
            }
        }
    }

    /// <summary>
    /// Redraws both rings and then binds the slot buttons again. Every building change calls this
    /// before reselecting the slot.
    /// </summary>
    private void ShowBuildings()
    {
        owner.planetCtrl.ShowSurface(isManage);
        InitSurfaceButtons();

        owner.planetCtrl.ShowOrbit(isManage);
        InitOrbitButtons();
    }

    /// <summary>
    /// Moves to the previous owned planet and wraps to the last one from index 0. For example,
    /// planets [7, 12, 30] at 7 go to 30. Listeners are removed before Enter runs again, and Enter
    /// decides whether inState becomes true again.
    /// </summary>
    private IEnumerator IPrePlanet(int planetId)
    {
        if (inState)
        {
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            inState = false;

            int planetOrder = 0;
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            int num = player.planets.Count;
            for (int i = 0; i < num; i++)
            {
                if (player.planets[i] == planetId)
                {
                    planetOrder = i;
                    break;
                }
            }
            if (planetOrder == 0)
            {
                owner.selectPoint = Informations.Instance.GetPlanet(player.planets[num-1]).point;
            }
            else
            {
                owner.selectPoint = Informations.Instance.GetPlanet(player.planets[planetOrder - 1]).point;
            }

            yield return new WaitForSeconds(0.2f);

            Enter();
        }
    }

    /// <summary>
    /// Mirror of IPrePlanet. It moves to the next planet and wraps from the last index to
    /// planets[0], so with [7, 12, 30] at 30 it goes to 7.
    /// </summary>
    private IEnumerator INextPlanet(int planetId)
    {
        if (inState)
        {
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            inState = false;

            int planetOrder = 0;
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            int num = player.planets.Count;
            for (int i = 0; i < num; i++)
            {
                if (player.planets[i] == planetId)
                {
                    planetOrder = i;
                    break;
                }
            }
            if (planetOrder == num-1)
            {
                owner.selectPoint = Informations.Instance.GetPlanet(player.planets[0]).point;
            }
            else
            {
                owner.selectPoint = Informations.Instance.GetPlanet(player.planets[planetOrder+1]).point;
            }

            yield return new WaitForSeconds(0.2f);

            Enter();
        }
    }

    /// <summary>
    /// Toggles Controller.isAutoUpgrate, a setting on Controller rather than on this planet, and
    /// refreshes the panel's display through CheckAutoUpgrade.
    /// </summary>
    private IEnumerator IAutoUpgrade(int planetId)
    {
        if (inState)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            inState = false;

            Controller.isAutoUpgrate = !Controller.isAutoUpgrate;
            owner.planetCtrl.CheckAutoUpgrade();

            yield return new WaitForSeconds(0.2f);

            inState = true;
        }
    }
}
