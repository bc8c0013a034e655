/*
 * Fills a troop detail panel from one Troop: ShowUnitDetail sets the localized labels and help
 * tips, swaps in the unit's picture prefab tinted by its faction's color style, then shows name,
 * flagship mark, level, organism tag, type, weapons, shield, abilities and current-over-max stats.
 * ShowEffect then rebuilds the list of active effects, one prefab row each. The picture and the
 * effect rows are cleared before new ones are added, so calling ShowUnitDetail for another troop
 * replaces the previous content.
 */
using UnityEngine;
using UnityEngine.UI;

public class TroopDataUICtroller : MonoBehaviour
{
    public Text menuName;
    public Text backText, weaponTitle, shieldTitle, abilityTitle, power, energy, morale, agility, move;
    public Button backButton;

    public Text unitName;
    public GameObject flagship;

    public UnitLevelController levelCtrl;
    public GameObject bioTagBack;
    public Text bioText, typeText;

    public RectTransform pictureBack;
    public ImageController weaponIcon1, weaponIcon2, shieldIcon, abilityIcon1, abilityIcon2, abilityIcon3;
    public Text weaponCount1, weaponCount2, powerCount, energyCount, moraleCount, agilityCount, moveCount;
    public RectTransform effectPanel;

    /// <summary>
    /// Labels are set from LanguageCollect menu ids on every call, so they follow the current
    /// language whenever the panel is filled.
    /// </summary>
    private void ShowText()
    {
        backText.text = LanguageCollect.Instance.GetMenuName(11);
        weaponTitle.text = LanguageCollect.Instance.GetMenuName(273);
        shieldTitle.text = LanguageCollect.Instance.GetMenuName(274);
        abilityTitle.text = LanguageCollect.Instance.GetMenuName(275);
        power.text = LanguageCollect.Instance.GetMenuName(27);
        energy.text = LanguageCollect.Instance.GetMenuName(28);
        agility.text = LanguageCollect.Instance.GetMenuName(276);
        move.text = LanguageCollect.Instance.GetMenuName(277);
        morale.text = LanguageCollect.Instance.GetMenuName(29);

        menuName.text = LanguageCollect.Instance.GetMenuName(3436);
    }

    /// <summary>
    /// Attaches help text to the stat labels, flagship mark, level picture and back button; each of
    /// these objects needs a HoverTipController component.
    /// </summary>
    private void ShowTip()
    {
        power.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3817));
        energy.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3818));
        agility.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3819));
        move.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3820));
        morale.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3907));

        flagship.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3815));

        levelCtrl.levelPic.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3816));

        backButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3899));
    }


    public void ShowUnitDetail(Troop troop)
    {
        ShowText();
        ShowTip();

        Faction f = Informations.Instance.GetFaction(troop.Faction);

        // Children are removed from last to first; Destroy takes effect at the end of the frame,
        // so the old picture still sits beside the new one until then.
        for (int i = pictureBack.childCount - 1; i >= 0; i--)
            Destroy(pictureBack.GetChild(i).gameObject);

        // Example: Model 5 with reload set loads Prefabs/UI/UnitPicture/unitPicture5R; without
        // reload it loads unitPicture5.
        string path = "Prefabs/UI/UnitPicture/unitPicture" + troop.unit.Model;
        if (troop.reload)
            path += "R";
        GameObject picture = (GameObject)Instantiate(Resources.Load(path));
        picture.transform.SetParent(pictureBack, false);
        // The picture's material gets the faction's texture, picked by colorStyle, on its _SwapTex
        // property.
        picture.GetComponent<Image>().material.SetTexture("_SwapTex", Informations.factionTextures[f.colorStyle]);

        unitName.text = troop.Name;
        flagship.SetActive(troop.unit.flagShip);
        levelCtrl.ShowLevel(troop.unit.Level);

        // Organism values other than 0, 1 and 2 leave the tag's visibility and text as they were
        // for the last troop shown.
        switch (troop.unit.Organism)
        {
            case 0: bioTagBack.SetActive(false); break;
            case 1:
                bioTagBack.SetActive(true);
                bioText.text = LanguageCollect.Instance.GetMenuName(339);
                break;
            case 2:
                bioTagBack.SetActive(true);
                bioText.text = LanguageCollect.Instance.GetMenuName(340);
                break;
        }
        // Type text ids start at 324, so a unit Type of 2 reads menu id 326.
        typeText.text = LanguageCollect.Instance.GetMenuName(troop.unit.Type + 324);

        // Two weapon slots are read by index, so Weapons needs at least two entries; a null slot
        // hides its icon.
        if (troop.Weapons[0] != null)
        {
            weaponIcon1.gameObject.SetActive(true);
            // Icons are shown with the ability id plus one, so ability id 0 shows icon 1; the
            // shield and ability icons use the same offset.
            weaponIcon1.Show(troop.Weapons[0].ability.id + 1);
            weaponCount1.text = troop.Weapons[0].count.ToString();
            weaponIcon1.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, troop.unit, 0);
        }
        else
        {
            weaponIcon1.gameObject.SetActive(false);
        }

        if (troop.Weapons[1] != null)
        {
            weaponIcon2.gameObject.SetActive(true);
            weaponIcon2.Show(troop.Weapons[1].ability.id + 1);
            weaponCount2.text = troop.Weapons[1].count.ToString();
            weaponIcon2.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, troop.unit, 1);
        }
        else
        {
            weaponIcon2.gameObject.SetActive(false);
        }

        // The shield tip receives the troop's current shield durability instead of a slot index.
        shieldIcon.gameObject.SetActive(troop.Shield != null);
        if (troop.Shield != null)
        {
            shieldIcon.Show(troop.Shield.id + 1);
            shieldIcon.GetComponent<HoverTipController>().SetData(TipType.TroopShield, troop.unit, troop.currentShieldDurability);
        }

        // At most three abilities are displayed; each icon is active only when the list reaches
        // its slot, so a troop with two abilities hides the third icon.
        abilityIcon1.gameObject.SetActive(troop.Ablitys.Count > 0);
        abilityIcon2.gameObject.SetActive(troop.Ablitys.Count > 1);
        abilityIcon3.gameObject.SetActive(troop.Ablitys.Count > 2);

        if (troop.Ablitys.Count > 0)
        {
            abilityIcon1.Show(troop.Ablitys[0].id + 1);
            abilityIcon1.GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, 0);
        }
        if (troop.Ablitys.Count > 1)
        {
            abilityIcon2.Show(troop.Ablitys[1].id + 1);
            abilityIcon2.GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, 1);
        }
        if (troop.Ablitys.Count > 2)
        {
            abilityIcon3.Show(troop.Ablitys[2].id + 1);
            abilityIcon3.GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, 2);
        }

        // Example: 80 of 100 power shows "80 / 100".
        powerCount.text = troop.currentPower + " / " + troop.MaxPower;
        // A troop with no energy capacity shows "--" instead of "0 / 0".
        if (troop.MaxEnergy == 0)
            energyCount.text = "--";
        else
            energyCount.text = troop.currentEnergy + " / " + troop.MaxEnergy;
        moraleCount.text = troop.currentMorale + " / " + troop.MaxMorale;
        agilityCount.text = troop.Agile.ToString();
        moveCount.text = troop.MaxMove.ToString();

        ShowEffect(troop);
    }

    /// <summary>
    /// Removes the previous rows, then instantiates one troopEffectShow prefab per entry of
    /// effectList, in list order, and lets each row fill itself.
    /// </summary>
    private void ShowEffect(Troop troop)
    {
        for (int i = effectPanel.childCount - 1; i >= 0; i--)
            Destroy(effectPanel.GetChild(i).gameObject);
        if (troop.effectList.Count > 0)
        {
            for (int i = 0; i < troop.effectList.Count; i++)
            {
                GameObject effectObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Battle/troopEffectShow"));
                effectObject.transform.SetParent(effectPanel, false);
                effectObject.GetComponent<TroopEffectShow>().Show(troop.effectList[i]);
            }
        }
    }
}
