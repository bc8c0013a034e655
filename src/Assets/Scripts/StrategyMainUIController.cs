/*
 * Drives the strategy-map HUD for the player's faction. Show refreshes everything in a fixed
 * sequence: labels, button visibility, hover tips, flag and name, resource counters with breakdown
 * tips, calendar, minimap and mission button, and finally the fleet or planet list. The flags
 * isFleetList and isPlanetList are shared state: ShowFleet and ShowPlanet change them, and
 * CheckList builds the open list and destroys the rows of the closed one. Whether the minimap is
 * expanded is kept in mapShow, so ShowMinmap can reapply it after rebuilding the icons. Every
 * method looks the faction up again from Informations by Controller.playFaction instead of caching
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StrategyMainUIController : MonoBehaviour
{
    public ImageController factionFlag;
    public Text factionName;
    public Text histroyTime;
    public Text prestigeCount, goldCount, supplyCount,
        planetCount, geneCount, essenceCount, alienPlanetCount;
    public Image prestigeIcon, goldIcon, supplyIcon, planetIcon, geneIcon, essenceIcon, alienPlanetIcon;
    public GameObject leftMenu;
    public Button systemButton,
        rankButton, tradingButton, garageButton, mercenaryButton,
        assassinButton, decodingButton, revolutionButton,
        policyButton, diplomacyButton, personnelButton, hiveMindButton, evolutionButton
        ;
    public GameObject systemButtonList;
    public Button optionButton, quickSaveButton, quickLoadButton, saveButton, loadButton, exitButton;
    public GameObject policyList;
    public Button policy2Button, AlienButton;
    public RectTransform minmapBack, minmapBox;
    public GameObject box2, box3, box4;
    public GameObject normal, alien;
    public Button endMonthButton, fleetButton, planetButton;
    public GameObject fleetList, planetList;
    public RectTransform fleetListBack;
    public List<Button> fleetButtons;
    public RectTransform planetListBack;
    public List<Button> planetButtons;
    /// <summary>
    /// ShowFleet and ShowPlanet each clear the other flag, so after either call at most one list is
    /// open. CheckList reads both flags to decide what to build and what to tear down.
    /// </summary>
    public bool isPlanetList, isFleetList;
    public Button missionButton;



    public Text systemText, rankText, tradingText, garageText, mercenaryText, assassinText, decodingText, revolutionText,
        policyText, diplomacyText, personnelText, hiveMindText, evolutionText,
        optionText, quickSaveText, quickLoadText, saveText, loadText, exitText,
        fleetText, planetText, endMonthText, policy2Text, alienText,
        selectFleetText, selectPlanetText, mapOutText;
    public StrategyController sCtrl;
    public RectTransform rightMapBack;
    public Button mapInButton, mapOutButton,arkButton;
    /// <summary>
    /// Records whether the minimap panel is expanded. Awake sets it to true and MapIn/MapOut update
    /// it, so ShowMinmap can restore the same state after rebuilding.
    /// </summary>
    bool mapShow;
    private void Awake()
    {
        mapShow = true;
    }
    /// <summary>
    /// CheckList runs last and rebuilds whichever list its flags mark as open. A list that was open
    /// before a refresh therefore reopens with current contents.
    /// </summary>
    public void Show()
    {
        SetText();
        InitButtons();
        SetTipData();
        ShowFacion();
        ShowResource();
        ShowHistroyTime();
        ShowMinmap();
        ShowMission();
        CheckList();
    }

    /// <summary>
    /// Attaches Help hover tips with fixed localized strings to the menu buttons, resource icons
    /// and map buttons. Each target object needs a HoverTipController; without one GetComponent
    /// returns null and the SetData call throws a NullReferenceException.
    /// </summary>
    void SetTipData()
    {
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);

        systemButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3719));
        rankButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3720));
        tradingButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5510));
        garageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5535));
        mercenaryButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5567));
        assassinButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5579));
        decodingButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5589));
        revolutionButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5595));
        diplomacyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4308));
        policyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3721));
        personnelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3722));
        endMonthButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3732));
        missionButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3733));
        prestigeIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3710));
        goldIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
        supplyIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
        planetIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3712));
        geneIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3715));
        essenceIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5486));
        alienPlanetIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5914));
        mapInButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3726));
        mapOutButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3727));
        policy2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3723));
        AlienButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3724));
        hiveMindButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5916));
        evolutionButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3725));
    }

    /// <summary>
    /// Closes both drop-down menus first, then sets which buttons are visible for the faction. Only
    /// the one side-specific button whose number matches factionSide (1 to 7) is shown. A side
    /// outside that range shows none of those seven.
    /// </summary>
    void InitButtons()
    {

        ButtonListBack();
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        rankButton.gameObject.SetActive(f.factionSide == 1);
        tradingButton.gameObject.SetActive(f.factionSide == 2);
        garageButton.gameObject.SetActive(f.factionSide == 3);
        mercenaryButton.gameObject.SetActive(f.factionSide == 4);
        assassinButton.gameObject.SetActive(f.factionSide == 5);
        decodingButton.gameObject.SetActive(f.factionSide == 6);
        revolutionButton.gameObject.SetActive(f.factionSide == 7);

        // The ark button appears only when all three conditions hold: an ark planet is set (id
        // above 0), faction 15 has factionStatus 4, and the player's faction owns that planet.
        if (Controller.arkPlanet > 0 && Informations.Instance.GetFaction(15).factionStatus == 4
            && f.planets.Contains(Controller.arkPlanet))
        {
            arkButton.gameObject.SetActive(true);
        }
        else
        {
            arkButton.gameObject.SetActive(false);
        }






        // Side 10 swaps the usual planet, policy, diplomacy and personnel buttons for the
        // hive-mind and evolution buttons; every other side gets the reverse.
        if (f.factionSide == 10)//alien
        {
            planetButton.gameObject.SetActive(false);
            policyButton.gameObject.SetActive(false);
            diplomacyButton.gameObject.SetActive(false);
            personnelButton.gameObject.SetActive(false);
            hiveMindButton.gameObject.SetActive(true);
            evolutionButton.gameObject.SetActive(true);

        }
        else
        {
            // AlienButton's enabled state follows alienUnlocked. It is set only in this branch, so
            // for side 10 it keeps whatever state it already had.
            AlienButton.GetComponent<CommonButton>().Enable(f.alienUnlocked);
            planetButton.gameObject.SetActive(true);
            policyButton.gameObject.SetActive(true);
            diplomacyButton.gameObject.SetActive(true);
            personnelButton.gameObject.SetActive(true);
            hiveMindButton.gameObject.SetActive(false);
            evolutionButton.gameObject.SetActive(false);
        }
        // Quick load is visible only when RecordController.CheckQuickSave reports true.
        quickLoadButton.gameObject.SetActive(RecordController.CheckQuickSave());
    }
    /// <summary>
    /// Deselects both drop-down buttons and then syncs their lists, so the system and policy lists
    /// both end up hidden.
    /// </summary>
    public void ButtonListBack()
    {
        systemButton.GetComponent<StrategyMainButton>().Select(false);
        policyButton.GetComponent<StrategyMainButton>().Select(false);
        CheckButtonList();
    }
    /// <summary>
    /// Each list's visibility mirrors its button's select flag. Call this after any change to
    /// select, or the list and the button drift apart.
    /// </summary>
    public void CheckButtonList()
    {
        systemButtonList.SetActive(systemButton.GetComponent<StrategyMainButton>().select);
        policyList.SetActive(policyButton.GetComponent<StrategyMainButton>().select);
    }
    /// <summary>
    /// Fills every static label with localized menu text by id. No faction data is read here, so
    /// the result is the same for every faction.
    /// </summary>
    public void SetText()
    {

        systemText.text = LanguageCollect.Instance.GetMenuName(115);
        rankText.text = LanguageCollect.Instance.GetMenuName(484);
        tradingText.text = LanguageCollect.Instance.GetMenuName(5443);
        garageText.text = LanguageCollect.Instance.GetMenuName(5526);
        mercenaryText.text = LanguageCollect.Instance.GetMenuName(5539);
        assassinText.text = LanguageCollect.Instance.GetMenuName(5568);
        decodingText.text = LanguageCollect.Instance.GetMenuName(364);
        revolutionText.text = LanguageCollect.Instance.GetMenuName(365);
        policyText.text = LanguageCollect.Instance.GetMenuName(110);
        diplomacyText.text = LanguageCollect.Instance.GetMenuName(113);
        personnelText.text = LanguageCollect.Instance.GetMenuName(114);

        optionText.text = LanguageCollect.Instance.GetMenuName(5797);
        quickSaveText.text = LanguageCollect.Instance.GetMenuName(5943);
        quickLoadText.text = LanguageCollect.Instance.GetMenuName(5944);
        saveText.text = LanguageCollect.Instance.GetMenuName(45);
        loadText.text= LanguageCollect.Instance.GetMenuName(46);
        exitText.text = LanguageCollect.Instance.GetMenuName(120);

        fleetText.text= LanguageCollect.Instance.GetMenuName(124);
        planetText.text= LanguageCollect.Instance.GetMenuName(125);
        endMonthText.text= LanguageCollect.Instance.GetMenuName(123);

        selectFleetText.text= LanguageCollect.Instance.GetMenuName(3474);
        selectPlanetText.text= LanguageCollect.Instance.GetMenuName(3475);
        mapOutText.text= LanguageCollect.Instance.GetMenuName(3693);

        policy2Text.text = LanguageCollect.Instance.GetMenuName(111);
        alienText.text = LanguageCollect.Instance.GetMenuName(112);
        evolutionText.text = LanguageCollect.Instance.GetMenuName(3321);
        hiveMindText.text = LanguageCollect.Instance.GetMenuName(5915);
    }
    /// <summary>
    /// The faction's name is stored as a menu-text id and resolved through GetMenuName, as the
    /// labels are.
    /// </summary>
    public void ShowFacion()
    {
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        factionFlag.Show(f.factionFlag);
        factionName.text = LanguageCollect.Instance.GetMenuName(f.name);
    }

    /// <summary>
    /// Writes the raw counters for both resource sets and shows the normal or alien panel by
    /// factionSide 10. It then builds breakdown tips: prestige, gold and supply when factionStatus
    /// is 1, and gene when it is 2. Any other status builds no tips, so the counters keep their
    /// earlier tip data.
    /// </summary>
    public void ShowResource()
    {
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        normal.SetActive(f.factionSide != 10);
        alien.SetActive(f.factionSide == 10);
        prestigeCount.text = f.prestige.ToString();
        goldCount.text = f.gold.ToString();
        supplyCount.text = f.supply.ToString();


        geneCount.text = f.lifeGene.ToString();
        essenceCount.text = f.essence.ToString();
        planetCount.text = f.planets.Count.ToString();
        // Counts wasteland planets across every id from 1 to planetNum inclusive, whoever owns
        // them. The count is shown against the literal denominator 80.
        int alienCount = 0;
        for (int i = 1; i <= Informations.planetNum; i++)
        {
            Planet p = Informations.Instance.GetPlanet(i);
            if (p.isWasteland)
            {
                alienCount++;
            }
        }
        alienPlanetCount.text = alienCount + " / 80" ;


        if (f.factionStatus == 1)
        {
            //prestige
            TextList prestigeTextList = new TextList();
            TextList goldTextList = new TextList();
            TextList supplyTextList = new TextList();


            // prestigeAdd sums three sources. Each available policy with effectType 18 adds its
            // parameter1, each fleet whose commander has talent 2 or 99 adds 1, and each owned
            // planet with feature 21 adds 1. Example: one such policy with parameter1 3, two
            // talented commanders and one feature-21 planet give "+ 6".
            int prestigeAdd = 0;
            List<Policy> poList = f.GetAvailablePolicys();
            if (poList.Count > 0)
            {
                for (int i = (poList.Count - 1); i >= 0; i--)
                {

                    if (poList[i].effectType == 18)
                    {
                        prestigeAdd += poList[i].parameter1;
                    }

                }


            }
            foreach (Fleet fleet in f.fleets)
            {
                Commander cmd = Informations.Instance.GetCommander(fleet.commander);

                if (cmd.talent == 2)
                {
                    prestigeAdd += 1;
                }
                else if (cmd.talent == 99)
                {
                    prestigeAdd += 1;
                }//for talent
            }
            foreach (int p in f.planets)
            {
                if (Informations.Instance.GetPlanet(p).feature == 21)
                {
                    prestigeAdd += 1;
                }// for planet


            }
            // The total row comes first. It is followed by one row per contributing source, in the
            // same order as the summing loops, so the rows add up to the total.
            prestigeTextList.Add(LanguageCollect.Instance.GetMenuName(3734), "+ " + prestigeAdd);
            // This second pass repeats the conditions of the summing loops. Change a condition in
            // both places, or the rows stop matching the total.
            if (poList.Count > 0)
            {
                for (int i = (poList.Count - 1); i >= 0; i--)
                {


                    if (poList[i].effectType == 18)
                    {
                        prestigeTextList.Add(LanguageCollect.Instance.GetMenuName(poList[i].name),
                            " + " + poList[i].parameter1);
                    }

                }

            }
            foreach (Fleet fleet in f.fleets)
            {
                Commander cmd = Informations.Instance.GetCommander(fleet.commander);

                if (cmd.talent == 2)
                {
                    prestigeTextList.Add(LanguageCollect.Instance.GetMenuName(
                        Informations.Instance.GetCommanderTalent(2).name), "+ 1");
                }
                else if (cmd.talent == 99)
                {
                    prestigeTextList.Add(LanguageCollect.Instance.GetMenuName(
                        Informations.Instance.GetCommanderTalent(99).name), "+ 1");
                }//for talent
            }
            foreach (int p in f.planets)
            {
                if (Informations.Instance.GetPlanet(p).feature == 21)
                {
                    prestigeTextList.Add(LanguageCollect.Instance.GetMenuName(2370),"+ 1");
                }// for planet


            }

            //gold
            int goldBase = Informations.baseGold;
            // Economics level 1 doubles the base and level 2 quadruples it; any other level keeps
            // it unscaled. Example: baseGold 100 at level 2 gives 400.
            if (Controller.playerEconomicsLevel == 1)
            {
                goldBase = Informations.baseGold * 2;
            }
            else if (Controller.playerEconomicsLevel == 2)
            {
                goldBase = Informations.baseGold * 4;
            }
            // The total starts at the base and drops by salary at once. Tax from planets not under
            // siege is then added; CheckSeige returns something other than -1 for a besieged
            // planet, and that planet's tax goes into goldSiegeCut instead. goldTax counts every
            // planet's tax, so the rows read base + tax − siege cut − salary.
            int goldTotal = goldBase;
            int goldTax = 0;
            int goldSiegeCut = 0;
            int goldSalaryCost = f.GetSalary();
            goldTotal -= goldSalaryCost;


            foreach (int pId in f.planets)
            {

                Planet p = Informations.Instance.GetPlanet(pId);
                int goldAdd = p.GetGoldTaxCount();
                goldTax += goldAdd;
                if (sCtrl.CheckSeige(p) != -1)
                {
                    goldSiegeCut += goldAdd;
                }
                else
                {
                    goldTotal += goldAdd;
                }
            }
            // A negative total is printed as " - " with its absolute value so the sign is not
            // doubled. Example: base 100, salary 30, planets taxing 20 and 15 with the second
            // besieged give a total of 90, shown next to rows +100, +35, −15 and −30.
            if (goldTotal >= 0)
            {
                goldTextList.Add(LanguageCollect.Instance.GetMenuName(3735), " + " + goldTotal);
            }
            else
            {
                goldTextList.Add(LanguageCollect.Instance.GetMenuName(3735), " - " + (-goldTotal));
            }
            goldTextList.Add(LanguageCollect.Instance.GetMenuName(3738), " + " + goldBase);
            goldTextList.Add(LanguageCollect.Instance.GetMenuName(3739), " + " + goldTax);
            // The siege row appears only when at least one owned planet's tax was withheld.
            if (goldSiegeCut > 0)
            {
                goldTextList.Add(LanguageCollect.Instance.GetMenuName(3740), " - " + goldSiegeCut);
            }
            goldTextList.Add(LanguageCollect.Instance.GetMenuName(95), " - " + goldSalaryCost);



            //supply
            int supplyBase = Informations.baseSupply;
            // Supply uses the same economics-level scaling as gold.
            if (Controller.playerEconomicsLevel == 1)
            {
                supplyBase = Informations.baseSupply * 2;
            }
            else if (Controller.playerEconomicsLevel == 2)
            {
                supplyBase = Informations.baseSupply * 4;
            }

            // Supply follows the gold pattern, except that faction upkeep is subtracted after the
            // planet loop instead of salary. Example: base 50, planets supplying 10 and 5 with
            // neither besieged, and upkeep 80 give −15, shown as " - 15".
            int supplyTotal = supplyBase;
            int supplyTax = 0;
            int supplySiegeCut = 0;
            foreach (int pId in f.planets)
            {
                Planet p = Informations.Instance.GetPlanet(pId);
                int supplyAdd = p.GetSupplyTaxCount();
                supplyTax += supplyAdd;
                if (sCtrl.CheckSeige(p) != -1)
                {
                    supplySiegeCut += supplyAdd;
                }
                else
                {
                    supplyTotal += supplyAdd;
                }
            }
            int upkeep = f.TotalUpkeep();
            supplyTotal -= upkeep;
            if (supplyTotal >= 0)
            {
                supplyTextList.Add(LanguageCollect.Instance.GetMenuName(3736), " + " + supplyTotal);
            }
            else
            {
                supplyTextList.Add(LanguageCollect.Instance.GetMenuName(3736), " - " + (-supplyTotal));
            }
            supplyTextList.Add(LanguageCollect.Instance.GetMenuName(3738), " + " + supplyBase);
            supplyTextList.Add(LanguageCollect.Instance.GetMenuName(3739), " + " + supplyTax);
            if (supplySiegeCut > 0)
            {
                supplyTextList.Add(LanguageCollect.Instance.GetMenuName(3740), " - " + supplySiegeCut);
            }

            supplyTextList.Add(LanguageCollect.Instance.GetMenuName(101), " - " + upkeep);



            // The breakdown tips go on the count Text objects. The icons keep the Help tips set in
            // SetTipData.
            prestigeCount.GetComponent<HoverTipController>().SetData(TipType.TextList, prestigeTextList);
            goldCount.GetComponent<HoverTipController>().SetData(TipType.TextList, goldTextList);
            supplyCount.GetComponent<HoverTipController>().SetData(TipType.TextList, supplyTextList);

        }
        else if (f.factionStatus == 2)
        {
            //gene

            TextList geneTextList = new TextList();
            // The gene base uses the same doubling or quadrupling by economics level.
            int geneBase = Informations.baseGene;
            if (Controller.playerEconomicsLevel == 1)
            {
                geneBase = Informations.baseGene * 2;
            }
            else if (Controller.playerEconomicsLevel == 2)
            {
                geneBase = Informations.baseGene * 4;
            }
            int geneTotal = geneBase;

            int geneSource = 0;
            int geneAdd = 0;
            // Because of the break, only one policy with effectType 30 counts: the first one found
            // while scanning from the end, which is the last matching one in list order. Its name
            // id and parameter1 are kept for the tip row.
            List<Policy> poList = f.GetAvailablePolicys();
            if (poList.Count > 0)
            {
                for (int i = (poList.Count - 1); i >= 0; i--)
                {



                    if (poList[i].effectType == 30)
                    {
                        geneSource = poList[i].name;
                        geneAdd = poList[i].parameter1;
                        geneTotal += geneAdd;
                        break;
                    }

                }


            }
            // geneTotal is base + policy bonus − upkeep. Example: base 10 at level 1 becomes 20; a
            // policy bonus of 5 and upkeep of 30 give −5, shown as " - 5".
            int upkeep = f.TotalUpkeep();
            geneTotal -= upkeep;
            if (geneTotal >= 0)
            {
                geneTextList.Add(LanguageCollect.Instance.GetMenuName(3737), " + " + geneTotal);
            }
            else
            {
                geneTextList.Add(LanguageCollect.Instance.GetMenuName(3737), " - " + (-geneTotal));
            }
            geneTextList.Add(LanguageCollect.Instance.GetMenuName(3738), " + " + geneBase);
            // The policy row appears only when geneAdd is above 0. A matching policy with a zero
            // or negative parameter1 still changes the total, but gets no row.
            if (geneAdd > 0)
            {
                geneTextList.Add(LanguageCollect.Instance.GetMenuName(geneSource), " + " + geneAdd);
            }
           
            geneTextList.Add(LanguageCollect.Instance.GetMenuName(101), " - " + upkeep);


            geneCount.GetComponent<HoverTipController>().SetData(TipType.TextList, geneTextList);
        }


    }

    /// <summary>
    /// The calendar label is just Controller.month formatted by LanguageCollect.ShowTime.
    /// </summary>
    public void ShowHistroyTime()
    {
        histroyTime.text = LanguageCollect.Instance.ShowTime(Controller.month);
    }

    /// <summary>
    /// Destroys the old icons and creates one icon per planet id from 1 to planetNum, placed at
    /// each planet's minimap position. Unity's Destroy is deferred to the end of the frame, so the
    /// old children are still under minmapBack while the new ones are added.
    /// </summary>
    public void ShowMinmap()
    {
        for (int i = minmapBack.childCount - 1; i >= 0; i--)
        {
            Destroy(minmapBack.GetChild(i).gameObject);
        }
        // The array is indexed by planet id − 1, so in the ownership pass below index i belongs to
        // planet i + 1.
        PlanetIcon[] planetIcons = new PlanetIcon[Informations.planetNum];
        for (int i = 1; i <= Informations.planetNum; i++)
        {
            Planet p = Informations.Instance.GetPlanet(i);
            GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/StartGame/startIcon"));
            go.transform.SetParent(minmapBack, false);
            go.GetComponent<RectTransform>().anchoredPosition = p.GetMinMapPos();
            PlanetIcon pico = go.GetComponent<PlanetIcon>();
            pico.id = i;
            pico.Show();
            int index = i - 1;
            planetIcons[index] = pico;

        }

        List<int> planetList = Informations.Instance.GetFaction(Controller.playFaction).planets;

        // Icons of planets the player owns are selected, and every other icon is explicitly
        // deselected.
        for (int i = 0; i < Informations.planetNum; i++)
        {

            int pId = i + 1;
            planetIcons[i].Select(planetList.Contains(pId));
        }
        // Reapplies the stored expanded or collapsed state, because the rebuild does not change
        // the panel size by itself.
        if (mapShow)
        {
            MapOut();
        }
        else
        {
            MapIn();
        }
    }



    /// <summary>
    /// Picks the view-box outline to match camera orthographic size 2, 3 or 4. Any other size
    /// leaves the boxes as they were. The box sits at the camera's x and y scaled by 5.5; a camera
    /// at (2, -1) puts it at (11, -5.5).
    /// </summary>
    public void SetMinmapBox()
    {

        if (Camera.main.orthographicSize == 2)
        {
            box2.SetActive(true);
            box3.SetActive(false);
            box4.SetActive(false);
        }
        else if (Camera.main.orthographicSize == 3)
        {
            box2.SetActive(false);
            box3.SetActive(true);
            box4.SetActive(false);
        }
        else if (Camera.main.orthographicSize == 4)
        {
            box2.SetActive(false);
            box3.SetActive(false);
            box4.SetActive(true);
        }
        minmapBox.anchoredPosition = new Vector2(Camera.main.transform.position.x * 5.5f, Camera.main.transform.position.y * 5.5f);
    }

    /// <summary>
    /// The mission button is shown and refreshed only when a strategy mission exists; otherwise it
    /// is hidden.
    /// </summary>
    public void ShowMission()
    {
        if (Informations.Instance.strategyMission != null)
        {
            missionButton.gameObject.SetActive(true);
            missionButton.GetComponent<MissionSmallController>().Show();
        }
        else
        {
            missionButton.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// With force true the fleet list opens no matter what; with force false it toggles. Either way
    /// the planet list is closed before CheckList applies both flags.
    /// </summary>
    public void ShowFleet(bool force)
    {
        isPlanetList = false;
        if (force)
        {
            isFleetList = true;
        }
        else
        {
            isFleetList = !isFleetList;
        }
        CheckList();



    }

    /// <summary>
    /// Works like ShowFleet with the roles swapped: it closes the fleet list and opens or toggles
    /// the planet list.
    /// </summary>
    public void ShowPlanet(bool force)
    {
        isFleetList = false;
        if (force)
        {
            isPlanetList = true;
        }
        else
        {
            isPlanetList = !isPlanetList;
        }

        CheckList();
    }

    /// <summary>
    /// For each list: when open, its rows are rebuilt and the button gets the "open" tip. When
    /// closed, the button gets the other tip, its button list is cleared and its row objects are
    /// destroyed.
    /// </summary>
    public void CheckList()
    {

        planetButton.GetComponent<SelectListButton>().Select(isPlanetList);
        fleetButton.GetComponent<SelectListButton>().Select(isFleetList);

        planetList.gameObject.SetActive(isPlanetList);
        fleetList.gameObject.SetActive(isFleetList);
        if (isPlanetList)
        {
            SetPlanet();
            planetButton.GetComponent<HoverTipController>().SetData(TipType.Help,
                      LanguageCollect.Instance.GetMenuName(3730));
        }
        else
        {
            planetButton.GetComponent<HoverTipController>().SetData(TipType.Help,
                      LanguageCollect.Instance.GetMenuName(3731));
            planetButtons.Clear();
            for (int i = planetListBack.childCount - 1; i >= 0; i--)
            {
                Destroy(planetListBack.GetChild(i).gameObject);
            }
        }
        if (isFleetList)
        {
            SetFleet();
            fleetButton.GetComponent<HoverTipController>().SetData(TipType.Help,
                       LanguageCollect.Instance.GetMenuName(3728));
        }
        else
        {
            fleetButton.GetComponent<HoverTipController>().SetData(TipType.Help,
                       LanguageCollect.Instance.GetMenuName(3729));
            fleetButtons.Clear();
            for (int i = fleetListBack.childCount - 1; i >= 0; i--)
            {
                Destroy(fleetListBack.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Rebuilds the fleet rows from scratch into a new button list. Rows are 36 units apart,
    /// starting at y -2 and x 48, and the container height is 36 × fleet count so every row fits.
    /// Example: three fleets give height 108 and rows at y -2, -38 and -74.
    /// </summary>
    public void SetFleet()
    {
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        fleetButtons = new List<Button>();
        for (int i = fleetListBack.childCount - 1; i >= 0; i--)
        {
            Destroy(fleetListBack.GetChild(i).gameObject);
        }

        fleetListBack.sizeDelta = new Vector2(fleetListBack.sizeDelta.x, 36 * f.fleets.Count);
        int posX = 48;
        int posY = -2;

        for (int i = 0; i < f.fleets.Count; i++)
        {
            int index = i;
            GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/fleetHeadButton"));
            go.transform.SetParent(fleetListBack, false);
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, posY);
            go.GetComponent<FleetListButton>().Show(f.fleets[index]);
            fleetButtons.Add(go.GetComponent<Button>());
            posY -= 36;
        }
    }


    /// <summary>
    /// Works like SetFleet with 38-unit spacing and x 82. PlanetListButton.Show receives the row's
    /// position in the faction's planet list, not a planet id. Example: two planets give height 76
    /// and rows at y -2 and -40.
    /// </summary>
    public void SetPlanet()
    {
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        planetButtons = new List<Button>();
        for (int i = planetListBack.childCount - 1; i >= 0; i--)
        {
            Destroy(planetListBack.GetChild(i).gameObject);
        }

        planetListBack.sizeDelta = new Vector2(planetListBack.sizeDelta.x, 38 * f.planets.Count);
        int posX = 82;
        int posY = -2;

        for (int i = 0; i < f.planets.Count; i++)
        {
            int index = i;
            GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/plaentListButton"));
            go.transform.SetParent(planetListBack, false);
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, posY);
            go.GetComponent<PlanetListButton>().Show(index);
            planetButtons.Add(go.GetComponent<Button>());
            posY -= 38;
        }
    }


    /// <summary>
    /// Collapses the map panel to a height of 1 while keeping its width, shows only the expand
    /// button, and records the collapsed state.
    /// </summary>
    public void MapIn()
    {
        rightMapBack.sizeDelta = new Vector2(rightMapBack.sizeDelta.x, 1);
        mapInButton.gameObject.SetActive(false);
        mapOutButton.gameObject.SetActive(true);
        mapShow = false;
    }
    /// <summary>
    /// Expands the map panel to a height of 136, shows only the collapse button, and records the
    /// expanded state.
    /// </summary>
    public void MapOut()
    {
        rightMapBack.sizeDelta = new Vector2(rightMapBack.sizeDelta.x, 136);
        mapInButton.gameObject.SetActive(true);
        mapOutButton.gameObject.SetActive(false);
        mapShow = true;
    }
}
