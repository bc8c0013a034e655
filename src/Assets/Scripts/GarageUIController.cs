/*
 * Builds the garage screen, which lists the player faction's captured units in a grid of slots and
 * shows the details of the selected one. InitShow must run first: it resets the selection to -1,
 * fills the fixed labels and hover tips, then runs Show. Show rebuilds the grid through ShowGarage
 * and then reapplies the stored selectUnitOrder through SelectKeepingUnit. The unitButtons list,
 * rebuilt by each ShowGarage, is the state both methods share; button index i stands for
 * faction.capturedUnits[i]. SelectKeepingUnit fills the detail panel through ShowUnitDetail when
 * the index is in range, and hides it otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageUIController : MonoBehaviour
{

    #region ui data

    public Text menuTitle;
    public Text keepingUnitsText;
    public Text disbandText;
    public Text backText;
    public Text upgradeText;

    public Text weaponTitle;
    public Text shieldTitle;
    public Text abilityTitle;

    public Text power;
    public Text energy;
    public Text agility;
    public Text move;
    public Text upkeep;
    public Text disband;
    public Text bombing;
    public Text assault;
    public Text essential;
    public Text essentialText;

    public Text garageTitle;
    public Text keeingUnitsCount;
    public GameObject unitDataUI;
    public RectTransform unitPanel;

    public Button upgradeButton;
    public Button disbandButton;
    public Button backButton;

    public Text unitName;
    public UnitLevelController levelCtrl;
    public GameObject bioTagBack;
    public Text bioText;
    public Text typeText;
    public RectTransform pictureBack;
    public ImageController weaponIcon1;
    public ImageController weaponIcon2;
    public ImageController shieldIcon;
    public ImageController abilityIcon1;
    public ImageController abilityIcon2;
    public ImageController abilityIcon3;

    public Text weaponCount1;
    public Text weaponCount2;
    public Text powerCount;
    public Text energyCount;
    public Text agilityCount;
    public Text moveCount;
    public Text upkeepCount;
    public Text disbandCount;
    public Text bombingCount;
    public Text assaultCount;

    /// <summary>
    /// Filled by ShowGarage with one button per captured unit, in capturedUnits order, so an index
    /// here is also an index into faction.capturedUnits.
    /// </summary>
    public List<Button> unitButtons = new List<Button>();
    /// <summary>
    /// Index of the selected captured unit. It is -1 after InitShow, which means no selection, and
    /// any value outside the button range hides the detail panel.
    /// </summary>
    public int selectUnitOrder;
    #endregion

    #region Show
    public IEnumerator InitShow()
    {
        selectUnitOrder = -1;
        ShowText();
        ShowTip();
        // Show is waited on here, so InitShow finishes only once the grid is rebuilt and the
        // selection has been applied.
        yield return StartCoroutine(Show());
    }

    public IEnumerator Show()
    {
        yield return StartCoroutine(ShowGarage());
        // The stored index is reapplied to the new buttons. If the unit count drops, for example
        // from 4 units to 3 with index 3 selected, the index is out of range and the detail panel
        // and disband button are hidden.
        SelectKeepingUnit(selectUnitOrder);
    }

    private void ShowTip()
    {
        power.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3817));
        energy.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3818));
        agility.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3819));
        move.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3820));
        upkeep.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3821));
        disband.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3822));
        bombing.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3823));
        assault.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3824));
        levelCtrl.levelPic.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3816));
        upgradeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5533));
        disbandButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3832));
    }

    private void ShowText()
    {
        menuTitle.text = LanguageCollect.Instance.GetMenuName(5526);
        keepingUnitsText.text = LanguageCollect.Instance.GetMenuName(5527);
        upgradeText.text = LanguageCollect.Instance.GetMenuName(5528);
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
        disband.text = LanguageCollect.Instance.GetMenuName(279);
        bombing.text = LanguageCollect.Instance.GetMenuName(258);
        assault.text = LanguageCollect.Instance.GetMenuName(259);

        essential.text = LanguageCollect.Instance.GetMenuName(6334);
        essentialText.text = LanguageCollect.Instance.GetMenuName(6335);
    }

    public IEnumerator ShowGarage()
    {
        // Children are removed in reverse so that removing one does not shift the indexes still to
        // be visited.
        for (int n = unitPanel.childCount - 1; n >= 0; n--)
        {
            Destroy(unitPanel.GetChild(n).gameObject);
        }
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        Planet hPlanet = Informations.Instance.GetPlanet(faction.planets[0]);
        Fleet hFleet = new Fleet(hPlanet);
        // The slot count comes from the garage level. Both the grid size and the "count / max"
        // text use it.
        int slotMax = Informations.garageUnitCountTable[faction.garageLevel];
        int count = faction.capturedUnits.Count;

        garageTitle.text = LanguageCollect.Instance.GetMenuName(5519, (faction.garageLevel + 1).ToString());
        keeingUnitsCount.text = count + " / " + slotMax;
        unitButtons = new List<Button>();


        // Rows are counted as slotMax divided by five, rounded up. For example, 12 slots give 12 /
        // 5 = 2 with a remainder of 2, so 3 rows and a panel height of 70 * 3 = 210.
        int line = slotMax / 5;
        if (slotMax % 5 > 0)
        {
            line++;
        }
        unitPanel.sizeDelta = new Vector2(unitPanel.sizeDelta.x, 70 * line);

        // One slot is made for every allowed place. Only the first count slots get a unit button,
        // so empty slots stay bare.
        for (int i = 0; i < slotMax; i++)
        {
            int n = i;
            GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/capturedUnitSolt"));
            go.transform.SetParent(unitPanel, false);
            RectTransform rect = go.GetComponent<RectTransform>();
            // Whatever the slot prefab holds is cleared, so an occupied slot ends up with only the
            // unit button as its child.
            for (int m = rect.childCount - 1; m >= 0; m--)
            {
                Destroy(rect.GetChild(m).gameObject);
            }

            if (i < count)
            {
                GameObject goButton = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/capturedUnitButton"));
                goButton.transform.SetParent(rect, false);
                goButton.GetComponent<CapturedUnitIconButton>().Show(faction.capturedUnits[n], true);
                // Buttons are added in the same order as capturedUnits, which keeps the list index
                // equal to the unit index used by SelectKeepingUnit.
                unitButtons.Add(goButton.GetComponent<Button>());
            }
        }

        // The upgrade button is shown only while garageLevel is below 8.
        upgradeButton.gameObject.SetActive(faction.garageLevel < 8);

        // The coroutine waits 0.1 seconds before it ends, so Show reapplies the selection only
        // after this pause.
        yield return new WaitForSeconds(0.1f);
    }

    private void ShowUnitDetail(CapturedUnit cu)
    {
        Faction hFaction = Informations.Instance.GetFaction(Controller.playFaction);
        Planet hPlanet = Informations.Instance.GetPlanet(hFaction.planets[0]);
        Fleet hFleet = new Fleet(hPlanet);
        // A temporary Unit is built from the captured unit's id and exp, with a fleet at the
        // faction's first planet, so that its derived stats and equipment can be read for display.
        Unit hu = new Unit(cu.id, cu.exp, hFleet, false);

        for (int n = pictureBack.childCount - 1; n >= 0; n--)
        {
            GameObject.Destroy(pictureBack.GetChild(n).gameObject);
        }
        // The picture prefab is picked by the unit's Model value. Its material gets the faction's
        // colour texture under _SwapTex.
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitPicture/unitPicture" + hu.Model));
        go.transform.SetParent(pictureBack, false);
        go.GetComponent<Image>().material.SetTexture("_SwapTex", Informations.factionTextures[hFaction.colorStyle]);

        unitName.text = hu.Name;
        levelCtrl.ShowLevel(hu.Level);

        // Organism 0 hides the bio tag. Values 1 and 2 show it with different labels, and any
        // other value leaves the tag as it was.
        switch (hu.Organism)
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
        // The type label id is offset from the unit type. For example, Type 2 reads menu entry
        // 326.
        typeText.text = LanguageCollect.Instance.GetMenuName(hu.Type + 324);


        // Each weapon slot is shown only when filled. The icon id is the weapon id plus one, and
        // the count comes from the matching WeaponCounts entry.
        if (hu.Weapons[0] != null)
        {
            weaponIcon1.gameObject.SetActive(true);
            weaponIcon1.Show(hu.Weapons[0].id + 1);
            weaponCount1.text = hu.WeaponCounts[0].ToString();
            weaponIcon1.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, hu, 0);
        }
        else
        {
            weaponIcon1.gameObject.SetActive(false);
        }

        if (hu.Weapons[1] != null)
        {
            weaponIcon2.gameObject.SetActive(true);
            weaponIcon2.Show(hu.Weapons[1].id + 1);
            weaponCount2.text = hu.WeaponCounts[1].ToString();
            weaponIcon2.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, hu, 1);
        }
        else
        {
            weaponIcon2.gameObject.SetActive(false);
        }

        shieldIcon.gameObject.SetActive(hu.Shield != null);
        if (hu.Shield != null)
        {
            shieldIcon.Show(hu.Shield.id + 1);
            shieldIcon.GetComponent<HoverTipController>().SetData(TipType.UnitShield, hu);
        }

        // Up to three ability icons are shown, one per entry in AblityIds, and each uses the
        // ability id plus one.
        abilityIcon1.gameObject.SetActive(hu.AblityIds.Count > 0);
        abilityIcon2.gameObject.SetActive(hu.AblityIds.Count > 1);
        abilityIcon3.gameObject.SetActive(hu.AblityIds.Count > 2);

        if (hu.AblityIds.Count > 0)
        {
            abilityIcon1.Show(hu.AblityIds[0] + 1);
            abilityIcon1.GetComponent<HoverTipController>().SetData(TipType.UnitAblity, hu, 0);
        }

        if (hu.AblityIds.Count > 1)
        {
            abilityIcon2.Show(hu.AblityIds[1] + 1);
            abilityIcon2.GetComponent<HoverTipController>().SetData(TipType.UnitAblity, hu, 1);
        }

        if (hu.AblityIds.Count > 2)
        {
            abilityIcon3.Show(hu.AblityIds[2] + 1);
            abilityIcon3.GetComponent<HoverTipController>().SetData(TipType.UnitAblity, hu, 2);
        }

        powerCount.text = hu.power + " / " + hu.PowerMax;
        // A unit with an EnergyMax of 0 shows "--" rather than "0 / 0".
        if (hu.EnergyMax == 0)
        {
            energyCount.text = "--";
        }
        else
        {
            energyCount.text = hu.energy + " / " + hu.EnergyMax;
        }
        agilityCount.text = hu.Agile.ToString();
        moveCount.text = hu.Move.ToString();
        upkeepCount.text = hu.Upkeep.ToString();
        disbandCount.text = hu.Disband.ToString();
        // The bombing and assault labels are hidden when their value is 0, but their count texts
        // are still written.
        bombing.gameObject.SetActive(hu.Bombing > 0);
        assault.gameObject.SetActive(hu.Assault > 0);
        bombingCount.text = hu.Bombing.ToString();
        assaultCount.text = hu.Assault.ToString();
    }
    #endregion

    /// <summary>
    /// Marks only the button whose index equals num, stores num as the selection, and shows that
    /// unit's details. A negative or too-large num clears all button highlights and hides the
    /// detail panel and disband button.
    /// </summary>
    public void SelectKeepingUnit(int num)
    {
        int unitCount = unitButtons.Count;
        for (int i = 0; i < unitCount; i++)
        {
            int n = i;
            unitButtons[i].GetComponent<CapturedUnitIconButton>().Select(n == num);
        }

        selectUnitOrder = num;
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        // The bound is unitButtons.Count rather than capturedUnits.Count, so this relies on
        // ShowGarage having made one button per captured unit.
        if (num >= 0 && num < unitCount)
        {
            unitDataUI.SetActive(true);
            ShowUnitDetail(faction.capturedUnits[num]);
            disbandButton.gameObject.SetActive(true);

        }
        else
        {
            unitDataUI.SetActive(false);
            disbandButton.gameObject.SetActive(false);
        }
    }
}
