/*
 * Runs the decoding menu for the player's faction. InitShow sets the labels and hover tips, clears
 * the selection and then calls Show, which can be called again on its own to refresh. Show
 * rebuilds one button per entry in the faction's decodingUnits and then re-applies the stored
 * selection index through SelectBluePrint. A valid index fills the unit detail panel from a
 * temporary Unit and the knowledge bar from the faction's decoding progress. An out-of-range index
 * hides the detail panel, the knowledge panel and the decode button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Rewired;

public class DecodingUIController : MonoBehaviour
{
    public Text menuTitle;
    public Text decodeText;
    public Text backText;
    public Text maxText;

    public Text blueprintsText;
    public Text knowledgeText;
    public Text costText;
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

    public GameObject knowledgeBack;
    public Image needLPIcon;
    public Image totalLPIcon;
    public RectTransform knowledgeImage;
    public Text knowledgePercent;
    public Text needLPCount;
    public Text totalLPCount;
    public GameObject unitDataUI;
    public RectTransform unitPanel;
    public Button maxButton;
    public Button decodeButton;
    public Button backButton;

    public Text unitName;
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
    /// Holds the buttons ShowBlueprints creates, in the order that fac.decodingUnits enumerates its
    /// keys; SelectBluePrint indexes into it by position, not by unit type.
    /// </summary>
    public List<Button> unitButtons = new List<Button>();

    /// <summary>
    /// Position in unitButtons of the selected blueprint; -1 (set by InitShow) means none. It is
    /// kept even when out of range, so Show can re-apply it after a rebuild.
    /// </summary>
    public int selectUnitOrder;

    public IEnumerator InitShow()
    {
        // Selection is cleared before Show, so the first SelectBluePrint call takes the
        // out-of-range branch and starts with the detail and knowledge panels hidden.
        selectUnitOrder = -1;
        ShowText();
        ShowTip();
        yield return StartCoroutine(Show());
    }

    public IEnumerator Show()
    {
        yield return StartCoroutine(ShowBlueprints());
        // Re-selects by index after the list is rebuilt; if the dictionary now enumerates
        // differently or has fewer entries, the same index may land on another unit or fall out of
        // range and hide the panel.
        SelectBluePrint(selectUnitOrder);
    }

    void ShowTip()
    {
        // Both learning-point icons use the same help key, so they show the same tip.
        totalLPIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3750));
        needLPIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3750));
        maxText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5587));

        power.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3817));
        energy.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3818));
        agility.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3819));
        move.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3820));
        upkeep.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3821));
        disband.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3822));
        bombing.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3823));
        assault.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3824));
    }


    void ShowText()
    {
        menuTitle.text = LanguageCollect.Instance.GetMenuName(364);
        blueprintsText.text = LanguageCollect.Instance.GetMenuName(5582);
        backText.text = LanguageCollect.Instance.GetMenuName(11);
        decodeText.text = LanguageCollect.Instance.GetMenuName(5586);
        maxText.text = LanguageCollect.Instance.GetMenuName(5584);

        knowledgeText.text = LanguageCollect.Instance.GetMenuName(5583);
        costText.text = LanguageCollect.Instance.GetMenuName(5585);
        abilityTitle.text = LanguageCollect.Instance.GetMenuName(275);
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

    }

    /// <summary>
    /// Rebuilds the blueprint list from scratch on every call and refreshes the total learning
    /// points, then yields briefly so that Show's selection runs after that pause.
    /// </summary>
    public IEnumerator ShowBlueprints()
    {
        //clear all
        for (int i = unitPanel.childCount - 1; i >= 0; i--)
        {
            // Iterates from the last child down so removals do not shift the indices still to be
            // visited.
            Destroy(unitPanel.GetChild(i).gameObject);
        }

        Faction fac = Informations.Instance.GetFaction(Controller.playFaction);

        unitButtons = new List<Button>();
        foreach(int unit in fac.decodingUnits.Keys) {
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/decodingUnitButton"));
            obj.transform.SetParent(unitPanel, false);
            // Each button gets the unit type and its current knowledge value; SelectBluePrint
            // later reads the type back through DecodingUnitButton.ut.
            obj.GetComponent<DecodingUnitButton>().Show(unit, fac.decodingUnits[unit]);
            unitButtons.Add(obj.GetComponent<Button>());
        }
        totalLPCount.text = fac.learningPoint.ToString();
        yield return new WaitForSeconds(0.1f);
    }



    /// <summary>
    /// Builds a throwaway Fleet on the faction's first planet and a Unit of type ut, only to read
    /// its stats for display; this needs fac.planets to hold at least one entry.
    /// </summary>
    void ShowUnitDetail(int ut)
    {
        Faction fac = Informations.Instance.GetFaction(Controller.playFaction);
        Fleet fleet = new Fleet(Informations.Instance.GetPlanet(fac.planets[0]));
        Unit unit = new Unit(ut, 0, fleet, false);

        for (int i = pictureBack.childCount - 1; i >= 0; i--)
        {
            Destroy(pictureBack.GetChild(i).gameObject);
        }
        // The picture prefab is chosen by the unit's model number, e.g. Model 3 loads
        // "unitPicture3". It replaces any previous picture, which was destroyed above.
        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitPicture/unitPicture" + unit.Model));
        obj.transform.SetParent(pictureBack, false);
        // Sets the faction's texture, picked by colorStyle, on the picture's material under the
        // "_SwapTex" property.
        obj.GetComponent<Image>().material.SetTexture("_SwapTex", Informations.factionTextures[fac.colorStyle]);

        unitName.text = unit.Name;
        // Organism 0 hides the bio tag, while 1 and 2 show it with different labels. Any other
        // value leaves the tag as the previous unit set it.
        switch (unit.Organism)
        {
            case 0:
                {
                    bioTagBack.SetActive(false);
                }
                break;
            case 1:
                {
                    bioTagBack.SetActive(true);
                    bioText.text = LanguageCollect.Instance.GetMenuName(339);
                }
                break;
            case 2:
                {
                    bioTagBack.SetActive(true);
                    bioText.text = LanguageCollect.Instance.GetMenuName(340);
                }
                break;
        }
        // Type labels are consecutive menu keys starting at 324, e.g. Type 2 reads key 326.
        typeText.text = LanguageCollect.Instance.GetMenuName(unit.Type + 324);


        if (unit.Weapons[0] != null)
        {
            weaponIcon1.gameObject.SetActive(true);
            // ImageController.Show takes id + 1, so weapon id 0 shows image 1; shield and ability
            // icons use the same offset.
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

        shieldIcon.gameObject.SetActive((unit.Shield != null));
        if (unit.Shield != null)
        {
            shieldIcon.Show(unit.Shield.id + 1);
            shieldIcon.GetComponent<HoverTipController>().SetData(TipType.UnitShield, unit);
        }

        // At most three ability icons exist; abilities beyond the third are not shown.
        abilityIcon1.gameObject.SetActive((unit.AblityIds.Count > 0));
        abilityIcon2.gameObject.SetActive((unit.AblityIds.Count > 1));
        abilityIcon3.gameObject.SetActive((unit.AblityIds.Count > 2));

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
        // A unit with no energy capacity shows "--" instead of "0 / 0".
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
        upkeepCount.text = unit.Upkeep.ToString();
        disbandCount.text = unit.Disband.ToString();

        // The bombing and assault labels are hidden when their value is 0, but the count texts are
        // still written every time.
        bombing.gameObject.SetActive((unit.Bombing > 0));
        assault.gameObject.SetActive((unit.Assault > 0));
        bombingCount.text = unit.Bombing.ToString();
        assaultCount.text = unit.Assault.ToString();

    }

    /// <summary>
    /// Highlights only the button whose index equals num and records num as the selection, then
    /// either fills the detail panels for that button's unit type or hides them when num is outside
    /// 0..count-1 (e.g. -1).
    /// </summary>
    public void SelectBluePrint(int num)
    {
        int count = unitButtons.Count;
        for (int i = 0; i < count; i++)
        {
            // Copies i to a local before comparing, so the value used is the one for this pass of
            // the loop.
            int order = i;
            unitButtons[i].GetComponent<DecodingUnitButton>().Select(order == num);
        }
        selectUnitOrder = num;

        if (num >= 0 && num < count)
        {
            int ut = unitButtons[num].GetComponent<DecodingUnitButton>().ut;
            unitDataUI.SetActive(true);
            ShowUnitDetail(ut);
            ShowKnowledge(ut);
        }
        else
        {
            knowledgeBack.SetActive(false);
            unitDataUI.SetActive(false);
            decodeButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing when ut is 0 or below, leaving the knowledge panel and decode button as they
    /// were.
    /// </summary>
    void ShowKnowledge(int ut)
    {
        if (ut > 0)
        {
            Faction fac = Informations.Instance.GetFaction(Controller.playFaction);
            knowledgeBack.SetActive(true);
            // Knowledge is read as a percentage and used directly as the bar width, e.g. 45 gives
            // a 45-unit-wide bar and "45%".
            int knowledge = fac.decodingUnits[ut];
            knowledgeImage.sizeDelta = new Vector2(knowledge, 10);
            knowledgePercent.text = knowledge + "%";
            int needLP = fac.GetLPneedForDecoding(ut);
            // When needLP is 0 or less, neither needLPCount nor the max button is changed here, so
            // they keep their previous state unless the 100% branch below sets them.
            if (needLP > 0)
            {
                needLPCount.text = needLP.ToString();
                // White means the faction's current learning points cover the cost; red means they
                // fall short, e.g. 30 points against a cost of 50.
                if (fac.learningPoint >= needLP)
                {
                    needLPCount.color = new Color32(254, 254, 254, 255);
                }
                else
                {
                    needLPCount.color = new Color32(160, 40, 40, 255);
                }
                maxButton.gameObject.SetActive(true);
            }
            decodeButton.gameObject.SetActive(true);
            // At 100% or more, decoding is allowed: the cost shows "--", the max button is hidden,
            // and the decode button is enabled with its tip cleared. Below 100% the button stays
            // visible but disabled, with a help tip.
            if (knowledge >= 100)
            {
                needLPCount.text = "--";
                maxButton.gameObject.SetActive(false);
                decodeButton.GetComponent<CommonButton>().Enable(true);
                decodeButton.GetComponent<HoverTipController>().SetData(TipType.None);
            }
            else
            {
                decodeButton.GetComponent<CommonButton>().Enable(false);
                decodeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5593));
            }
        }
    }
}
