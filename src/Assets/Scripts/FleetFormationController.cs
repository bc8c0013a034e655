/*
 * Drives a fleet screen that lists a commander's units and shows one selected unit's stats. In two
 * of its modes it also offers a recruit list, checking each entry against the faction's resources
 * and limits. SpaceShow, ObitalShow or AlienShow must run first, because they store the fleet
 * (and, in orbital mode, the planet) that the later methods read. Each entry point fills the
 * labels and hover tips, rebuilds the unit slots through ShowFleet, then switches panels:
 * ShowSpace hides recruiting, while the two ShowRecruit overloads build the recruit list through
 * CheckTag. SelectFleetUnit and SelectRecruitUnit both use ShowUnitDetail, and each clears the
 * other list's highlight so that only one unit appears selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FleetFormationController : MonoBehaviour {
    public Text unitTitle, leadTitle, recruitText, disbandText, backText;
    public Text weaponTitle, shieldTitle, abilityTitle;
    public Text power, energy, agility, move, upkeep, disband, bombing, assault;
    public Text spaceText, breedingText, shipOutput, armOutput;
    public Text tagAll, tagShip, tagArm;
    public Text menuName;
    /// <summary>
    /// Needs at least 15 entries, because ShowFleet indexes slots 0 to 14 whatever the commander's
    /// limit is.
    /// </summary>
    public RectTransform[] unitSolts;
    public Button recruitButton, disbandButton, backButton;
    public Text commanderName, leadCount, unitName;
    public GameObject flagship;
    public UnitLevelController levelCtrl;
    public GameObject bioTagBack;
    public Text bioText;
    public Text typeText;
    public RectTransform pictureBack;

    public ImageController weaponIcon1, weaponIcon2, shieldIcon, abilityIcon1, abilityIcon2, abilityIcon3;
    public Text weaponCount1, weaponCount2;
    public Text powerCount, energyCount, agilityCount, moveCount, upkeepCount, disbandCount, bombingCount, assaultCount;
    public GameObject upkeepSupply, upkeepGene, disbandSupply, disbandGene;

    public GameObject spaceBack, alienBack, orbitBack, recruitPanel;
    public Text alienName;
    public PortraitController alienPortrait;
    public Text breedingCount;
    public GameObject goldBack, supplyBack, geneBack;
    public Text goldCount, supplyCount, geneCount;
    public Image goldIcon, supplyIcon, geneIcon;

    public Text planetName;
    public RectTransform orbitalBack;
    public Text shipOutputCount, armOutputCount;
    public Button tagAllButton, tagShipButton, tagArmButton;
    public RectTransform recruitBack;

    /// <summary>
    /// unitButtons holds one button per shown fleet unit in fleet order, so a button's index is
    /// that unit's index in fleet.units. recruitButtons holds the current recruit entries in
    /// on-screen order.
    /// </summary>
    public List<Button> unitButtons = new List<Button>(), recruitButtons = new List<Button>();

    /// <summary>
    /// Set by the three entry points and read by ShowFleet, the selection methods, the resource
    /// displays and the recruit lists.
    /// </summary>
    Fleet fleet;
    /// <summary>
    /// Set only by ObitalShow. The recruit checks and tag lists read it for factions whose
    /// factionStatus is not 2, to test the planet's ship and arm production.
    /// </summary>
    Planet currentPlanet;

    /// <summary>
    /// Both store the last index passed to the two selection methods, even when that index is out
    /// of range.
    /// </summary>
    public int selectUnitOrder, selectRecruitOrder;
    /// <summary>
    /// Recruit list filter used by CheckTag: 0 lists all units, 1 lists kind 1 units and 2 lists
    /// kind 2 units. It is not reset by the entry points, so it carries over between openings.
    /// </summary>
    public int selectTag;

    /// <summary>
    /// Opens the screen without recruiting. With needShow true, fleet.units must be non-empty,
    /// because unit 0 is selected and shown.
    /// </summary>
    public void SpaceShow(Fleet fleetIn, bool needShow)
    {
        fleet = fleetIn;
        ShowText();
        ShowTip();
        ShowFleet();
        if (needShow)
        {
            SelectFleetUnit(0);

            ShowUnitDetail(fleet.units[0]);
        }
        ShowSpace();
        // The disband stat label is set per mode rather than in ShowText; AlienShow uses a
        // different text id.
        disband.text = LanguageCollect.Instance.GetMenuName(279);
    }

    public void ObitalShow(Fleet fleetIn, Planet planet, bool needShow)
    {
        fleet = fleetIn;
        // Stored before ShowRecruit(planet) runs, because CheckTag builds the recruit list from
        // currentPlanet's production limits.
        currentPlanet = planet;
        ShowTip();
        ShowText();
        ShowFleet();
        if (needShow)
        {
            SelectFleetUnit(0);

            ShowUnitDetail(fleet.units[0]);
        }
        ShowRecruit(planet);
        // The recruit button starts disabled; only SelectRecruitUnit enables it, and only after
        // its checks pass.
        recruitButton.GetComponent<CommonButton>().Enable(false);
        disband.text = LanguageCollect.Instance.GetMenuName(279);
    }

    public void AlienShow(Fleet fleetIn, bool needShow)
    {
        fleet = fleetIn;
        ShowTip();
        ShowText();
        ShowFleet();
        if (needShow)
        {
            SelectFleetUnit(0);

            ShowUnitDetail(fleet.units[0]);
        }
        // The parameterless overload shows the alien panel with the commander's portrait instead
        // of a planet.
        ShowRecruit();
        recruitButton.GetComponent<CommonButton>().Enable(false);
        disband.text = LanguageCollect.Instance.GetMenuName(3325);
    }

    /// <summary>
    /// Attaches help hover tips to labels, icons and buttons. SelectFleetUnit and SelectRecruitUnit
    /// later replace the disband and recruit button tips as the chosen unit changes.
    /// </summary>
    void ShowTip()
    {
        leadTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3797));

        power.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3817));
        energy.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3818));
        agility.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3819));
        move.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3820));
        upkeep.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3821));
        disband.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3822));
        bombing.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3823));
        assault.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3824));
        breedingText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3811));

        shipOutput.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3809));
        armOutput.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3810));
        tagAll.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3812));
        tagShip.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3813));
        tagArm.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3814));

        goldIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
        supplyIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
        geneIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3715));

        flagship.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3815));
        levelCtrl.levelPic.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3816));

        recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3825));
        disbandButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3832));
        backButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3808));
    }

    /// <summary>
    /// Fills the fixed labels. The disband stat label is not set here; each entry point sets it.
    /// </summary>
    void ShowText()
    {
        unitTitle.text = LanguageCollect.Instance.GetMenuName(253);
        leadTitle.text = LanguageCollect.Instance.GetMenuName(254);
        recruitText.text = LanguageCollect.Instance.GetMenuName(265);
        disbandText.text = LanguageCollect.Instance.GetMenuName(279);
        backText.text = LanguageCollect.Instance.GetMenuName(11);

        weaponTitle.text = LanguageCollect.Instance.GetMenuName(273);
        shieldTitle.text = LanguageCollect.Instance.GetMenuName(274);
        abilityTitle.text = LanguageCollect.Instance.GetMenuName(275);

        power.text = LanguageCollect.Instance.GetMenuName(27);
        energy.text = LanguageCollect.Instance.GetMenuName(28);
        agility.text = LanguageCollect.Instance.GetMenuName(276);
        move.text = LanguageCollect.Instance.GetMenuName(277);
        upkeep.text = LanguageCollect.Instance.GetMenuName(278);
        bombing.text = LanguageCollect.Instance.GetMenuName(258);
        assault.text = LanguageCollect.Instance.GetMenuName(259);

        spaceText.text = LanguageCollect.Instance.GetMenuName(263);
        breedingText.text = LanguageCollect.Instance.GetMenuName(252);
        shipOutput.text = LanguageCollect.Instance.GetMenuName(266);
        armOutput.text = LanguageCollect.Instance.GetMenuName(267);
        tagAll.text = LanguageCollect.Instance.GetMenuName(268);
        tagShip.text = LanguageCollect.Instance.GetMenuName(269);
        tagArm.text = LanguageCollect.Instance.GetMenuName(270);
        menuName.text = LanguageCollect.Instance.GetMenuName(262);
    }

    /// <summary>
    /// Rebuilds the unit slots from the fleet. Slots below the commander's FleetLimit are shown and
    /// emptied, and each one holding a unit gets a fresh button; slots from FleetLimit up to 14 are
    /// hidden.
    /// </summary>
    public void ShowFleet()
    {
        Faction fac = Informations.Instance.GetFaction(fleet.faction);
        Commander com = Informations.Instance.GetCommander(fleet.commander);

        // Shows command used against the commander's Military; for example, TotalCost 12 and
        // Military 20 read as "12 / 20".
        leadCount.text = fleet.TotalCost + " / " + com.Military;
        commanderName.text = LanguageCollect.Instance.GetMenuName(com.name);

        // Rebuilt in step with the slots, so index i of this list matches fleet.units[i] while
        // units fill the slots from 0 upward.
        unitButtons = new List<Button>();
        for (int i = 0; i < 15; i++)
        {
            if (i < com.FleetLimit)
            {
                unitSolts[i].gameObject.SetActive(true);

                // Clears backwards so child indexes stay valid. Destroy takes effect only at the
                // end of the frame, so the old button remains beside the new one until then.
                for (int m = unitSolts[i].childCount - 1; m >= 0; m--)
                {
                    Destroy(unitSolts[i].GetChild(m).gameObject);
                }
                // Units at an index of FleetLimit or above get no slot and no button.
                if (fleet.units.Count > i)
                {
                    GameObject button = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitButton"));
                    button.transform.SetParent(unitSolts[i], false);

                    int num = i;
                    button.GetComponent<UnitIconButton>().Show(fleet.units[num], true);
                    button.GetComponent<HoverTipController>().SetData(TipType.UnitData, fleet.units[num]);

                    unitButtons.Add(button.GetComponent<Button>());
                }
            }
            else
            {
                unitSolts[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the detail panel for any unit, whether a fleet member or a recruit preview from
    /// fleet.GetRecruitUnit.
    /// </summary>
    void ShowUnitDetail(Unit unit)
    {
        Faction fac = Informations.Instance.GetFaction(unit.Faction);

        for (int i = pictureBack.childCount - 1; i >= 0; i--)
        {
            Destroy(pictureBack.GetChild(i).gameObject);
        }
        // The picture prefab is chosen by unit.Model (Model 3 loads unitPicture3). Its material's
        // _SwapTex is then set from the unit faction's colorStyle.
        GameObject picture = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitPicture/unitPicture" + unit.Model));
        picture.transform.SetParent(pictureBack, false);
        picture.GetComponent<Image>().material.SetTexture("_SwapTex", Informations.factionTextures[fac.colorStyle]);

        unitName.text = unit.Name;
        flagship.SetActive(unit.flagShip);
        levelCtrl.ShowLevel(unit.Level);

        // Organism values other than 0, 1 and 2 leave the tag as the previous unit left it.
        switch (unit.Organism)
        {
            case 0:
                bioTagBack.SetActive(false);
                break;
            case 1:
                bioTagBack.SetActive(true);
                bioText.text = LanguageCollect.Instance.GetMenuName(339);
                break;
            case 2:
                bioTagBack.SetActive(true);
                bioText.text = LanguageCollect.Instance.GetMenuName(340);
                break;
        }

        // Type is an offset into the menu text ids: Type 0 reads id 324 and Type 2 reads id 326.
        typeText.text = LanguageCollect.Instance.GetMenuName(unit.Type + 324);

        // Each weapon slot is shown only when set, and icons use id + 1, so weapon id 0 shows icon
        // 1. The second slot below follows the same rule.
        if (unit.Weapons[0] != null)
        {
            weaponIcon1.gameObject.SetActive(true);
            weaponIcon1.Show(unit.Weapons[0].id + 1);
            weaponCount1.text = unit.WeaponCounts[0].ToString();

            weaponIcon1.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, unit, 0);
        }
        else
        {
            weaponIcon1.gameObject.SetActive(false);
        }

        if (unit.Weapons[1] != null)
        {
            weaponIcon2.gameObject.SetActive(true);
            weaponIcon2.Show(unit.Weapons[1].id + 1);
            weaponCount2.text = unit.WeaponCounts[1].ToString();

            weaponIcon2.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, unit, 1);
        }
        else
        {
            weaponIcon2.gameObject.SetActive(false);
        }

        // The shield icon is hidden when there is no shield, so its tip is only set when one
        // exists.
        shieldIcon.gameObject.SetActive(unit.Shield != null);
        if (unit.Shield != null)
        {
            shieldIcon.Show(unit.Shield.id + 1);

            shieldIcon.GetComponent<HoverTipController>().SetData(TipType.UnitShield, unit);
        }

        // Shows up to three ability icons, one per AblityIds entry in order; any entries past the
        // third are not shown.
        abilityIcon1.gameObject.SetActive(unit.AblityIds.Count > 0);
        abilityIcon2.gameObject.SetActive(unit.AblityIds.Count > 1);
        abilityIcon3.gameObject.SetActive(unit.AblityIds.Count > 2);
        if (unit.AblityIds.Count > 0)
        {
            abilityIcon1.Show(unit.AblityIds[0] + 1);
            abilityIcon1.GetComponent<HoverTipController>().SetData(TipType.UnitAblity, unit, 0);
        }
        if (unit.AblityIds.Count > 1)
        {
            abilityIcon2.Show(unit.AblityIds[1] + 1);
            abilityIcon2.GetComponent<HoverTipController>().SetData(TipType.UnitAblity, unit, 1);
        }
        if (unit.AblityIds.Count > 2)
        {
            abilityIcon3.Show(unit.AblityIds[2] + 1);
            abilityIcon3.GetComponent<HoverTipController>().SetData(TipType.UnitAblity, unit, 2);
        }

        powerCount.text = unit.power + " / " + unit.PowerMax;

        // An EnergyMax of 0 shows "--" instead of "energy / 0".
        if (unit.EnergyMax == 0)
        {
            energyCount.text = "--";
        }
        else
        {
            energyCount.text = unit.energy + " / " + unit.EnergyMax;
        }

        agilityCount.text = unit.Agile.ToString();
        moveCount.text = unit.Move.ToString();

        // A zero upkeep shows "--" with no cost icon. Otherwise exactly one icon shows: the gene
        // icon when Organism is 1 and Mold is not 102, and the supply icon in every other case.
        // Disband below follows the same rule.
        if (unit.Upkeep == 0)
        {
            upkeepCount.text = "--";
            upkeepSupply.SetActive(false);
            upkeepGene.SetActive(false);
        }
        else
        {
            upkeepCount.text = unit.Upkeep.ToString();
            upkeepSupply.SetActive(unit.Organism != 1 || unit.Mold == 102);
            upkeepGene.SetActive(unit.Organism == 1 && unit.Mold != 102);
        }

        if (unit.Disband == 0)
        {
            disbandCount.text = "--";
            disbandSupply.SetActive(false);
            disbandGene.SetActive(false);
        }
        else
        {
            disbandCount.text = unit.Disband.ToString();
            disbandSupply.SetActive(unit.Organism != 1 || unit.Mold == 102);
            disbandGene.SetActive(unit.Organism == 1 && unit.Mold != 102);
        }

        // Bombing and assault labels are hidden at zero or below, but their counts are still
        // written.
        bombing.gameObject.SetActive(unit.Bombing > 0);
        assault.gameObject.SetActive(unit.Assault > 0);
        bombingCount.text = unit.Bombing.ToString();
        assaultCount.text = unit.Assault.ToString();
    }

    /// <summary>
    /// Space mode shows only the space panel and empties recruitButtons, so SelectFleetUnit finds
    /// no recruit entries to clear.
    /// </summary>
    void ShowSpace()
    {
        spaceBack.SetActive(true);
        alienBack.SetActive(false);
        orbitBack.SetActive(false);
        recruitPanel.SetActive(false);
        goldBack.SetActive(false);
        supplyBack.SetActive(false);
        geneBack.SetActive(false);

        recruitButtons.Clear();
    }

    /// <summary>
    /// Orbital mode shows the planet and the gold and supply totals, then builds the recruit list
    /// for the current tag.
    /// </summary>
    void ShowRecruit(Planet planet)
    {
        spaceBack.SetActive(false);
        alienBack.SetActive(false);
        orbitBack.SetActive(true);
        recruitPanel.SetActive(true);
        goldBack.SetActive(true);
        supplyBack.SetActive(true);
        geneBack.SetActive(false);

        // The planet model is colored by the player's faction from Controller.playFaction, while
        // ShowResource reads its counts from the fleet's faction.
        Faction fac = Informations.Instance.GetFaction(Controller.playFaction);

        for (int i = orbitalBack.childCount - 1; i >= 0; i--)
        {
            Destroy(orbitalBack.GetChild(i).gameObject);
        }

        GameObject orbitalPlanet = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/OrbitalPlanet/orbitalPlanet" + planet.planetType));
        orbitalPlanet.transform.SetParent(orbitalBack, false);
        orbitalPlanet.GetComponent<StrategyUIPlanetController>().SetColor(fac.colorStyle);

        planetName.text = LanguageCollect.Instance.GetMenuName(planet.name);

        CheckTag();
        ShowResource(planet);
    }

    /// <summary>
    /// Refreshes the planet's used and maximum ship and arm output, plus the fleet faction's gold
    /// and supply, without rebuilding the recruit list.
    /// </summary>
    public void ShowResource(Planet planet)
    {
        shipOutputCount.text = planet.shipProduced + " / " + planet.ShipProductionMax;
        armOutputCount.text = planet.armProduced + " / " + planet.ArmProductionMax;

        Faction fac = Informations.Instance.GetFaction(fleet.faction);
        goldCount.text = fac.gold.ToString();
        supplyCount.text = fac.supply.ToString();
    }

    /// <summary>
    /// Breeding is shown here against fleet.BreedingMax, while SelectRecruitUnit tests against
    /// com.breeding.
    /// </summary>
    public void ShowAlienResource()
    {
        Commander com = Informations.Instance.GetCommander(fleet.commander);
        breedingCount.text = fleet.breedingUsed + " / " + fleet.BreedingMax;
        Faction fac = Informations.Instance.GetFaction(fleet.faction);
        geneCount.text = fac.lifeGene.ToString();
    }

    /// <summary>
    /// Alien mode shows the commander's portrait and name and the gene total, then builds the
    /// recruit list for the current tag.
    /// </summary>
    void ShowRecruit()
    {
        spaceBack.SetActive(false);
        alienBack.SetActive(true);
        orbitBack.SetActive(false);
        recruitPanel.SetActive(true);
        goldBack.SetActive(false);
        supplyBack.SetActive(false);
        geneBack.SetActive(true);

        Commander com = Informations.Instance.GetCommander(fleet.commander);

        alienPortrait.Show(com.portrait, true);
        alienName.text = LanguageCollect.Instance.GetMenuName(com.name);

        CheckTag();
        ShowAlienResource();
    }

    /// <summary>
    /// Highlights the button at index num and shows that unit. An index outside the fleet clears
    /// all highlights and disables disband, but leaves the detail panel unchanged.
    /// </summary>
    public void SelectFleetUnit(int num)
    {
        for (int i = 0; i < unitButtons.Count; i++)
        {
            int num2 = i;
            unitButtons[i].GetComponent<UnitIconButton>().Select(num2 == num);
        }
        selectUnitOrder = num;

        if (num >= 0 && num < fleet.units.Count)
        {
            ShowUnitDetail(fleet.units[num]);

            if (recruitButtons.Count > 0)
            {
                for (int i = 0; i < recruitButtons.Count; i++)
                {
                    recruitButtons[i].GetComponent<UnitRecruitButton>().Select(false);
                }
            }
            recruitButton.gameObject.SetActive(false);
            // The unit at index 0 never shows the disband button. Other units show it, enabled
            // only when Disband is above 0, with a tip chosen to match.
            disbandButton.gameObject.SetActive(num > 0);
            disbandButton.GetComponent<CommonButton>().Enable(fleet.units[num].Disband > 0);

            if (fleet.units[num].Disband > 0)
            {
                disbandButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3832));
            }
            else
            {
                disbandButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3833));
            }
        }
        else
        {
            disbandButton.GetComponent<CommonButton>().Enable(false);
        }
    }

    /// <summary>
    /// Highlights recruit entry num, previews the unit its id would produce, and enables the
    /// recruit button only if every limit passes; otherwise the tip lists each failed reason. An
    /// out-of-range num clears the recruit highlights and returns, leaving everything else as it
    /// was.
    /// </summary>
    public void SelectRecruitUnit(int num)
    {
        selectRecruitOrder = num;
        for (int i = 0; i < recruitButtons.Count; i++)
        {
            int num2 = i;
            recruitButtons[i].GetComponent<UnitRecruitButton>().Select(num2 == num);
        }

        if (num < 0 || num >= recruitButtons.Count)
        {
            return;
        }

        int unitType = recruitButtons[num].GetComponent<UnitRecruitButton>().id;

        Unit unit = fleet.GetRecruitUnit(unitType);

        ShowUnitDetail(unit);

        for (int i = 0; i < unitButtons.Count; i++)
        {
            unitButtons[i].GetComponent<UnitIconButton>().Select(false);
        }
        recruitButton.gameObject.SetActive(true);
        disbandButton.gameObject.SetActive(false);

        Faction fac = Informations.Instance.GetFaction(fleet.faction);
        Commander com = Informations.Instance.GetCommander(fleet.commander);

        // The first line is a heading, and one line is appended after it for each failed check.
        TextList cantHint = new TextList();
        cantHint.Add(LanguageCollect.Instance.GetMenuName(3742), "");

        // Statuses 1 and 3 pay gold and supply and use planet production; status 2 pays gene and
        // uses breeding. Any other status leaves the button and its tip as they were.
        if (fac.factionStatus == 1 || fac.factionStatus == 3)
        {
            // Blocks recruiting if any cost or limit fails. Production is checked against free
            // capacity: ShipProductionMax 10 with shipProduced 7 leaves 3, so a kind 1 unit of
            // Cost 4 is refused. A Limit of 0 means there is no per-type cap.
            if (fac.gold < unit.BuildGold ||
                fac.supply < unit.BuildSupply ||
                (unit.Kind == 1 && currentPlanet.ShipProductionMax - currentPlanet.shipProduced < unit.Cost) ||
                (unit.Kind == 2 && currentPlanet.ArmProductionMax - currentPlanet.armProduced < unit.Cost) ||
                (fleet.TotalCost + unit.Cost > com.Military) ||
                fleet.units.Count >= com.FleetLimit ||
                (fleet.HasUnitTypeNum(unitType) >= unit.Limit && unit.Limit > 0))
            {
                recruitButton.GetComponent<CommonButton>().Enable(false);

                // Repeats the tests above one by one, so the tip names every reason that applies,
                // not just the first.
                if (fac.gold < unit.BuildGold || fac.supply < unit.BuildSupply)
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3826), "");
                }
                if (fleet.TotalCost + unit.Cost > com.Military)
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3827), "");
                }
                if ((fleet.HasUnitTypeNum(unitType) >= unit.Limit && unit.Limit > 0))
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3828), "");
                }
                if (fleet.units.Count >= com.FleetLimit)
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3829), "");
                }
                if ((unit.Kind == 1 && currentPlanet.ShipProductionMax - currentPlanet.shipProduced < unit.Cost) ||
                    (unit.Kind == 2 && currentPlanet.ArmProductionMax - currentPlanet.armProduced < unit.Cost))
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3830), "");
                }

                recruitButton.GetComponent<HoverTipController>().SetData(TipType.TextList, cantHint);
            }
            else
            {
                recruitButton.GetComponent<CommonButton>().Enable(true);

                recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3825));
            }
        }
        else if(fac.factionStatus == 2)
        {
            // Same checks as above, but using gene cost and the commander's breeding minus
            // fleet.breedingUsed instead of gold, supply and planet output. For example, breeding
            // 10 with 8 used leaves 2, which is too little for Cost 3.
            if (fac.lifeGene < unit.BuildGene ||
                com.breeding - fleet.breedingUsed < unit.Cost ||
                fleet.TotalCost + unit.Cost > com.Military ||
                fleet.units.Count >= com.FleetLimit ||
                (fleet.HasUnitTypeNum(unitType) >= unit.Limit && unit.Limit > 0))
            {
                recruitButton.GetComponent<CommonButton>().Enable(false);

                if(fac.lifeGene < unit.BuildGene)
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3826), "");
                }
                if (fleet.TotalCost + unit.Cost > com.Military)
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3827), "");
                }
                if ((fleet.HasUnitTypeNum(unitType) >= unit.Limit && unit.Limit > 0))
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3828), "");
                }
                if (fleet.units.Count >= com.FleetLimit)
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3829), "");
                }
                if (com.breeding - fleet.breedingUsed < unit.Cost)
                {
                    cantHint.Add(LanguageCollect.Instance.GetMenuName(3831), "");
                }

                recruitButton.GetComponent<HoverTipController>().SetData(TipType.TextList, cantHint);
            }
            else
            {
                recruitButton.GetComponent<CommonButton>().Enable(true);

                recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3825));
            }
        }
    }

    /// <summary>
    /// Lists the faction's buildable units. For factions whose status is not 2, a unit appears only
    /// if the planet can produce its kind: ship output for kind 1, arm output for kind 2. Units of
    /// any other kind are skipped for those factions.
    /// </summary>
    void SelectAllTag()
    {
        Faction fac = Informations.Instance.GetFaction(fleet.faction);

        tagAllButton.GetComponent<SelectTagTextButton>().Select(true);
        tagShipButton.GetComponent<SelectTagTextButton>().Select(false);
        tagArmButton.GetComponent<SelectTagTextButton>().Select(false);

        recruitButtons = new List<Button>();
        for (int i = recruitBack.childCount - 1; i >= 0; i--)
        {
            Destroy(recruitBack.GetChild(i).gameObject);
        }

        // The height counts every buildable unit, including ones the loop skips; 4 units give 3 +
        // 65 * 4 = 263.
        recruitBack.sizeDelta = new Vector2(recruitBack.sizeDelta.x, 3 + 65 * fac.buildableUnits.Count);

        // num2 counts only placed buttons, so skipped units leave no gap, and rows sit at y = -5,
        // -70, -135 and so on.
        int num2 = 0;
        for (int i = 0; i < fac.buildableUnits.Count; i++)
        {
            int num1 = fac.buildableUnits[i];
            UnitTypeData data1 = Informations.Instance.GetUnitTypeData(num1);
            if (fac.factionStatus != 2 && !((data1.kind == 1 && currentPlanet.ShipProductionMax > 0) || (data1.kind == 2 && currentPlanet.ArmProductionMax > 0)))
            {
                continue;
            }
            GameObject button = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitRecruitButton"));
            button.transform.SetParent(recruitBack, false);
            button.GetComponent<UnitRecruitButton>().Show(num1 , fleet);

            int y = -5 - num2 * 65;
            num2++;
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, y);

            recruitButtons.Add(button.GetComponent<Button>());
        }
    }

    /// <summary>
    /// Same as the all tag, but only for kind 1 units. The list is filtered first, so the content
    /// height matches the number of buttons placed.
    /// </summary>
    void SelectShipTag()
    {
        Faction fac = Informations.Instance.GetFaction(fleet.faction);

        tagAllButton.GetComponent<SelectTagTextButton>().Select(false);
        tagShipButton.GetComponent<SelectTagTextButton>().Select(true);
        tagArmButton.GetComponent<SelectTagTextButton>().Select(false);

        recruitButtons = new List<Button>();
        for (int i = recruitBack.childCount - 1; i >= 0; i--)
        {
            Destroy(recruitBack.GetChild(i).gameObject);
        }

        List<int> unitList = new List<int>();
        for (int i = 0; i < fac.buildableUnits.Count; i++)
        {
            int id = fac.buildableUnits[i];

            if (Informations.Instance.GetUnitTypeData(id).kind != 1)
            {
                continue;
            }
            // For factions not in status 2, the whole list is empty when the planet has no ship
            // output.
            if(fac.factionStatus != 2 && currentPlanet.ShipProductionMax <= 0)
            {
                continue;
            }

            unitList.Add(id);
        }

        recruitBack.sizeDelta = new Vector2(recruitBack.sizeDelta.x, 3 + 65 * unitList.Count);

        for (int i = 0; i < unitList.Count; i++)
        {
            GameObject button = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitRecruitButton"));
            button.transform.SetParent(recruitBack, false);

            int num1 = unitList[i];
            button.GetComponent<UnitRecruitButton>().Show(num1, fleet);

            int y = -5 - i * 65;
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, y);

            recruitButtons.Add(button.GetComponent<Button>());
        }
    }

    /// <summary>
    /// Mirrors SelectShipTag for kind 2 units and the planet's arm output.
    /// </summary>
    void SelectArmTag()
    {
        Faction fac = Informations.Instance.GetFaction(fleet.faction);

        tagAllButton.GetComponent<SelectTagTextButton>().Select(false);
        tagShipButton.GetComponent<SelectTagTextButton>().Select(false);
        tagArmButton.GetComponent<SelectTagTextButton>().Select(true);

        recruitButtons = new List<Button>();
        for (int i = recruitBack.childCount - 1; i >= 0; i--)
        {
            Destroy(recruitBack.GetChild(i).gameObject);
        }

        List<int> unitList = new List<int>();
        for (int i = 0; i < fac.buildableUnits.Count; i++)
        {
            int id = fac.buildableUnits[i];

            if (Informations.Instance.GetUnitTypeData(id).kind != 2)
            {
                continue;
            }
            if (fac.factionStatus != 2 && currentPlanet.ArmProductionMax <= 0)
            {
                continue;
            }

            unitList.Add(id);
        }

        recruitBack.sizeDelta = new Vector2(recruitBack.sizeDelta.x, 3 + 65 * unitList.Count);

        for (int i = 0; i < unitList.Count; i++)
        {
            GameObject button = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitRecruitButton"));
            button.transform.SetParent(recruitBack, false);

            int num1 = unitList[i];
            button.GetComponent<UnitRecruitButton>().Show(num1, fleet);

            int y = -5 - i * 65;
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, y);

            recruitButtons.Add(button.GetComponent<Button>());
        }
    }

    /// <summary>
    /// Stores the tag and rebuilds the list immediately.
    /// </summary>
    public void SelectTag(int num)
    {
        selectTag = num;
        CheckTag();
    }

    /// <summary>
    /// Rebuilds the recruit list for selectTag, replacing every recruit entry. Values other than 0,
    /// 1 and 2 leave the list as it was.
    /// </summary>
    public void CheckTag()
    {
        switch (selectTag)
        {
            case 0:
                SelectAllTag();
                break;
            case 1:
                SelectShipTag();
                break;
            case 2:
                SelectArmTag();
                break;
        }
    }
}
