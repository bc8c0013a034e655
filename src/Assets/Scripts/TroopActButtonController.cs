/*
 * Builds the action button panel for one selected troop in battle and records which actions it
 * offers. ShowActions resets every button and both lists, then runs exactly one branch. The branch
 * is picked from the troop's faction, whose turn it is, its unit type, whether its action is over
 * and which effects it carries. Each branch shows or hides the rest, data, reload, weapon and
 * ability buttons, and CheckWeapon and CheckAbility fill the weapon and ability slots for branches
 * that allow them. Each button left visible goes into actButtons at the same moment its action
 * code goes into actionList, so the two lists stay index-aligned.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// The loops here index fixed slots, so the arrays need at least two entries in weaponButtons and
/// weaponTexts and at least three in abilityButtons and abilityTexts.
/// </summary>
public class TroopActButtonController : MonoBehaviour
{
    /// <summary>
    /// Labels for the rest, data and reload buttons. ShowText refills them at the start of every
    /// ShowActions call, not once.
    /// </summary>
    public Text restText;
    public Text dataText;
    public Text reloadText;

    public GameObject buttonPanel;
    public Button restButton;
    public Button dataButton;
    public Button[] weaponButtons;
    public Button[] abilityButtons;
    public Button reloadButton;

    /// <summary>
    /// weaponTexts[i] gets the name of troop.Weapons[i]. abilityTexts[i] gets a menu string picked
    /// by the ability type in slot i.
    /// </summary>
    public Text[] weaponTexts;
    public Text[] abilityTexts;

    /// <summary>
    /// Supplies sideTurn and currentSide, which decide whether the troop may act now. Also shows
    /// the panel tip chosen by id in each branch.
    /// </summary>
    public BattleController bCtrl;

    [HideInInspector]
    public List<int> actionList = new List<int>();
    [HideInInspector]
    public List<Button> actButtons = new List<Button>();

    void ShowText()
    {
        restText.text = LanguageCollect.Instance.GetMenuName(574);
        dataText.text = LanguageCollect.Instance.GetMenuName(229);
        reloadText.text = LanguageCollect.Instance.GetMenuName(556);
    }
    /// <summary>
    /// Sets only the fixed hover help for reload, data and rest. Weapon and ability tips are set
    /// per troop in CheckWeapon and CheckAbility.
    /// </summary>
    void ShowTip()
    {
        reloadButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3892));
        dataButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3894));
        restButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3895));

    }
    /// <summary>
    /// Branches are tested in order and only the first match runs: non-controllable troop, unit
    /// types 9, 10 and 11, actionOver, effects 5, 3, 4 and 12, then the default. Example: a
    /// controllable troop carrying effects 3 and 4 takes the effect-3 branch and gets only rest and
    /// data.
    /// </summary>
    public void ShowActions(Troop troop)
    {
        buttonPanel.SetActive(true);
        ShowText();
        ShowTip();
        // Both lists are cleared together, so no entries remain from the previous troop and the
        // indexes start aligned.
        actionList.Clear();
        actButtons.Clear();
        // Removes every click listener on the buttons this method manages, so nothing attached for
        // an earlier troop stays on them.
        restButton.onClick.RemoveAllListeners();
        dataButton.onClick.RemoveAllListeners();
        reloadButton.onClick.RemoveAllListeners();
        for (int i = 0; i < 3; i++)
        {
            abilityButtons[i].onClick.RemoveAllListeners();
        }
        for (int i = 0; i < 2; i++)
        {
            weaponButtons[i].onClick.RemoveAllListeners();
        }

        // The troop is not controllable if it belongs to a faction other than
        // Controller.playFaction, or if the side whose turn it is (sideTurn indexed by
        // currentSide) is not its own. Then only the data button is offered, with code 6.
        if (troop.Faction != Controller.playFaction || bCtrl.sideTurn[bCtrl.currentSide] != troop.Side)
        {
            //non player control
            restButton.gameObject.SetActive(false);
            dataButton.gameObject.SetActive(true);
            dataButton.GetComponent<CommonButton>().Enable(true);
            dataButton.GetComponent<CommonButton>().ExitDo();
            for (int i = 0; i < 3; i++)
            {
                abilityButtons[i].gameObject.SetActive(false);

            }
            for (int i = 0; i < 2; i++)
            {
                weaponButtons[i].gameObject.SetActive(false);

            }
            reloadButton.gameObject.SetActive(false);
            actButtons.Add(dataButton);
            actionList.Add(6);
            // The tip id depends on the branch: 3448 here and for finished or effect-5 troops,
            // 3445 to 3447 for unit types 9 to 11, and 3444 for troops that can still act.
            bCtrl.ShowTip(3448);
        }
        else
        {
            //player control 
            if (troop.unit.Type == 9)
            {
                restButton.gameObject.SetActive(false);
                dataButton.GetComponent<CommonButton>().Enable(true);
                dataButton.GetComponent<CommonButton>().ExitDo();
                dataButton.gameObject.SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    abilityButtons[i].gameObject.SetActive(false);

                }
                for (int i = 0; i < 2; i++)
                {
                    weaponButtons[i].gameObject.SetActive(false);

                }

                reloadButton.gameObject.SetActive(false);
                actButtons.Add(dataButton);
                actionList.Add(6);

                bCtrl.ShowTip(3445);
            }
            else if (troop.unit.Type == 10)
            {
                restButton.gameObject.SetActive(false);

                dataButton.GetComponent<CommonButton>().Enable(true);
                dataButton.GetComponent<CommonButton>().ExitDo();
                dataButton.gameObject.SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    abilityButtons[i].gameObject.SetActive(false);

                }
                for (int i = 0; i < 2; i++)
                {
                    weaponButtons[i].gameObject.SetActive(false);

                }
                reloadButton.gameObject.SetActive(false);
                actButtons.Add(dataButton);
                actionList.Add(6);

                bCtrl.ShowTip(3446);
            }
            else if (troop.unit.Type == 11)
            {
                restButton.gameObject.SetActive(false);
                dataButton.GetComponent<CommonButton>().Enable(true);
                dataButton.GetComponent<CommonButton>().ExitDo();
                dataButton.gameObject.SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    abilityButtons[i].gameObject.SetActive(false);

                }
                for (int i = 0; i < 2; i++)
                {
                    weaponButtons[i].gameObject.SetActive(false);

                }

                reloadButton.gameObject.SetActive(false);
                actButtons.Add(dataButton);
                actionList.Add(6);
                bCtrl.ShowTip(3447);
            }
            else if (troop.actionOver)
            {
                if (troop.hitAndRun)
                {
                    restButton.gameObject.SetActive(true);
                    restButton.GetComponent<CommonButton>().Enable(true);
                    restButton.GetComponent<CommonButton>().ExitDo();
                    actButtons.Add(restButton);
                    actionList.Add(7);
                }
                else
                {
                    restButton.gameObject.SetActive(false);
                }
                dataButton.gameObject.SetActive(true);
                dataButton.GetComponent<CommonButton>().Enable(true);
                dataButton.GetComponent<CommonButton>().ExitDo();
                for (int i = 0; i < 3; i++)
                {
                    abilityButtons[i].gameObject.SetActive(false);

                }
                for (int i = 0; i < 2; i++)
                {
                    weaponButtons[i].gameObject.SetActive(false);

                }
                reloadButton.gameObject.SetActive(false);
                actButtons.Add(dataButton);
                actionList.Add(6);

                bCtrl.ShowTip(3448);
            }
            else if (troop.EffectListContain(5))
            {
                restButton.gameObject.SetActive(false);
                dataButton.gameObject.SetActive(true);
                dataButton.GetComponent<CommonButton>().Enable(true);
                dataButton.GetComponent<CommonButton>().ExitDo();
                for (int i = 0; i < 3; i++)
                {
                    abilityButtons[i].gameObject.SetActive(false);

                }
                for (int i = 0; i < 2; i++)
                {
                    weaponButtons[i].gameObject.SetActive(false);

                }
                reloadButton.gameObject.SetActive(false);
                actButtons.Add(dataButton);
                actionList.Add(6);

                bCtrl.ShowTip(3448);
            }
            else if (troop.EffectListContain(3))
            {
                restButton.gameObject.SetActive(true);
                restButton.GetComponent<CommonButton>().Enable(true);
                restButton.GetComponent<CommonButton>().ExitDo();
                dataButton.gameObject.SetActive(true);
                dataButton.GetComponent<CommonButton>().Enable(true);
                dataButton.GetComponent<CommonButton>().ExitDo();
                actButtons.Add(restButton);
                actButtons.Add(dataButton);
                actionList.Add(7);
                actionList.Add(6);
                for (int i = 0; i < 3; i++)
                {
                    abilityButtons[i].gameObject.SetActive(false);

                }
                for (int i = 0; i < 2; i++)
                {
                    weaponButtons[i].gameObject.SetActive(false);

                }
                reloadButton.gameObject.SetActive(false);

                bCtrl.ShowTip(3444);
            }
            else if (troop.EffectListContain(4))
            {
                restButton.gameObject.SetActive(true);
                dataButton.gameObject.SetActive(true);

                restButton.GetComponent<CommonButton>().Enable(true);
                dataButton.GetComponent<CommonButton>().Enable(true);

                restButton.GetComponent<CommonButton>().ExitDo();
                dataButton.GetComponent<CommonButton>().ExitDo();
                CheckAbility(troop);
                actButtons.Add(restButton);
                actionList.Add(7);
                actButtons.Add(dataButton);
                actionList.Add(6);
                // Reload is offered only when troop.reload is set. In that case CheckWeapon also
                // disables any weapon whose ability rangeType is 5.
                if (troop.reload)
                {
                    reloadButton.gameObject.SetActive(true);
                    reloadButton.GetComponent<CommonButton>().Enable(true);
                    reloadButton.GetComponent<CommonButton>().ExitDo();
                    actionList.Add(5);
                    actButtons.Add(reloadButton);
                }
                else
                {
                    reloadButton.gameObject.SetActive(false);
                }
                // Effects 3 and 5 cannot be present here because their branches come earlier.
                // CheckWeapon still tests 12 and the slot-specific effects for each weapon.
                CheckWeapon(troop);
                bCtrl.ShowTip(3444);
            }
            else if (troop.EffectListContain(12))
            {
                restButton.gameObject.SetActive(true);
                restButton.GetComponent<CommonButton>().Enable(true);
                restButton.GetComponent<CommonButton>().ExitDo();
                dataButton.gameObject.SetActive(true);
                dataButton.GetComponent<CommonButton>().Enable(true);
                dataButton.GetComponent<CommonButton>().ExitDo();
                actButtons.Add(restButton);
                actionList.Add(7);
                actButtons.Add(dataButton);
                actionList.Add(6);
                CheckAbility(troop);

                reloadButton.gameObject.SetActive(false);
                for (int i = 0; i < 2; i++)
                    weaponButtons[i].gameObject.SetActive(false);
                bCtrl.ShowTip(3444);
            }
            else
            {
                restButton.gameObject.SetActive(true);
                restButton.GetComponent<CommonButton>().Enable(true);
                restButton.GetComponent<CommonButton>().ExitDo();
                dataButton.gameObject.SetActive(true);
                dataButton.GetComponent<CommonButton>().Enable(true);
                dataButton.GetComponent<CommonButton>().ExitDo();
                actButtons.Add(restButton);
                actionList.Add(7);
                actButtons.Add(dataButton);
                actionList.Add(6);
                CheckAbility(troop);
                if (troop.reload)
                {
                    reloadButton.gameObject.SetActive(true);
                    reloadButton.GetComponent<CommonButton>().Enable(true);
                    reloadButton.GetComponent<CommonButton>().ExitDo();
                    actionList.Add(5);
                    actButtons.Add(reloadButton);
                }
                else
                {
                    reloadButton.gameObject.SetActive(false);
                }
                // For a General whose currentMove is below MaxMove, weapons appear only if its
                // faction has an available policy with effectType 9; otherwise both slots are
                // hidden and nothing is appended. Example: currentMove 2, MaxMove 3 and policies
                // with effectTypes 1 and 4 leave cando true, so weapons are hidden.
                if (troop.unit.Type == (int)UnitTypeId.General && troop.currentMove < troop.MaxMove)
                {
                    List<Policy> list = Informations.Instance.GetFaction(troop.Faction).GetAvailablePolicys();
                    bool cando = true;
                    // An empty policy list leaves cando true. The reverse scan stops at the first
                    // effectType 9 it meets, and the scan order does not change the result.
                    if (list.Count > 0)
                    {
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            if (list[i].effectType == 9)
                            {
                                cando = false;
                                break;
                            }
                        }
                    }
                    if (cando == true)
                    {
                        for (int i = 0; i < 2; i++)
                            weaponButtons[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        CheckWeapon(troop);
                    }
                }
                else
                {
                    CheckWeapon(troop);
                }
                bCtrl.ShowTip(3444);
            }
        }
    }
    /// <summary>
    /// Fills weapon slots 0 and 1 from troop.Weapons. A null slot is hidden and adds nothing. A
    /// non-null slot is shown, labelled with the weapon name and appended with code 3 or 4, whether
    /// or not it is enabled.
    /// </summary>
    void CheckWeapon(Troop troop)
    {
        UnitTypeData currentType = Informations.Instance.GetUnitTypeData(troop.unit.Mold);
        for (int i = 0; i < 2; i++)
        {
            //show weapon button and trigger
            if (troop.Weapons[i] != null)
            {

                weaponButtons[i].gameObject.SetActive(true);
                weaponTexts[i].text = troop.Weapons[i].Name;
                // Enabled only if energy covers the weapon cost and nothing blocks it. Effects 3,
                // 5 or 12 block both slots, 6 blocks slot 0, 7 blocks slot 1, 13 blocks weapons
                // whose ability target is 1, and a pending reload blocks rangeType 5. Example:
                // energy 5 with costs 3 and 8 and no effects enables slot 0 and disables slot 1.
                if (troop.currentEnergy >= troop.Weapons[i].Energy
                    && !troop.EffectListContain(3) && !troop.EffectListContain(5) && !troop.EffectListContain(12)
                    && !(troop.EffectListContain(6) && i == 0)
                    && !(troop.EffectListContain(7) && i == 1)
                    && !(troop.EffectListContain(13) && troop.Weapons[i].ability.target == 1)
                    && !(troop.reload && troop.Weapons[i].ability.rangeType == 5))
                {
                    // An enabled slot shows the weapon tip built from the unit and this slot
                    // index.
                    int id = i;
                    weaponButtons[i].GetComponent<CommonButton>().Enable(true);
                    weaponButtons[i].GetComponent<CommonButton>().ExitDo(); weaponButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, troop.unit, id);
                }
                else
                {
                    weaponButtons[i].GetComponent<CommonButton>().Enable(false);
                    // A disabled slot shows tip 3900 when energy is short and 3901 for any other
                    // block. Energy is checked first, so a slot that is both short of energy and
                    // blocked by an effect gets 3900.
                    if (troop.currentEnergy < troop.Weapons[i].Energy)
                    {
                        weaponButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                    }
                    else
                    {
                        weaponButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3901));
                    }
                }
                if (i == 0)
                {
                    actionList.Add(3);

                }
                else
                {
                    actionList.Add(4);

                }

                actButtons.Add(weaponButtons[i]);
            }
            else
            {
                weaponButtons[i].gameObject.SetActive(false);

            }
        }
    }
    /// <summary>
    /// For each of the three slots, reads the ability type from the unit type data for
    /// troop.unit.Mold, then sets the label, enabled state, tip and action code. flag records
    /// whether the slot is shown; a type with no case leaves it false, so the button is hidden and
    /// no code is appended.
    /// </summary>
    void CheckAbility(Troop troop)
    {
        UnitTypeData currentType = Informations.Instance.GetUnitTypeData(troop.unit.Mold);
        for (int i = 0; i < 3; i++)
        {
            bool flag = false;
            int id = i;
            // The type comes from the unit type data, but cost checks read troop.Ablitys[i]. Both
            // are indexed by the same slot i.
            switch (currentType.ablitys[i])
            {
                // 普攻
                case (int)AblityType.Attack:
                    flag = true;
                    // With effect 15 the attack slot uses code 9, another label and a fixed help
                    // tip. Otherwise it uses code 8 with the unit ability tip. Both forms are
                    // always enabled.
                    if (troop.EffectListContain(15))
                    {
                        actionList.Add(9);
                        abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(555);
                        abilityButtons[i].GetComponent<CommonButton>().Enable(true);
                        abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3893));
                    }
                    else
                    {
                        actionList.Add(8);
                        abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2109);
                        abilityButtons[i].GetComponent<CommonButton>().Enable(true);
                        abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    }
                    break;
                // 回能
                case (int)AblityType.Energize:
                    flag = true;
                    actionList.Add(10);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2110);
                    // Energize has no cost comparison and is enabled whenever energy is above
                    // zero: energy 1 enables it, energy 0 disables it.
                    abilityButtons[i].GetComponent<CommonButton>().Enable(troop.currentEnergy > 0);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    break;
                // 攻击类型技能
                // 强袭，张飞技能
                case (int)AblityType.StrKill:
                    flag = true;
                    actionList.Add(11);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2111);
                    // Shown even when unaffordable, so code 11 is still appended. Example: energy
                    // 4 against cost 6 gives a visible, disabled button with the 3900 tip.
                    abilityButtons[i].GetComponent<CommonButton>().Enable(troop.currentEnergy >= troop.Ablitys[i].energy);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    if (troop.currentEnergy >= troop.Ablitys[i].energy)
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    }
                    else
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                    }
                    break;
                // 强袭，尉迟恭技能 
                case (int)AblityType.SweepAttack:
                    flag = true;
                    actionList.Add(12);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2115);
                    abilityButtons[i].GetComponent<CommonButton>().Enable(troop.currentEnergy >= troop.Ablitys[i].energy);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    if (troop.currentEnergy >= troop.Ablitys[i].energy)
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    }
                    else
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                    }
                    break;
                // 强袭，黄月英技能
                case (int)AblityType.StrKillYH:
                    flag = true;
                    actionList.Add(13);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2116);
                    abilityButtons[i].GetComponent<CommonButton>().Enable(troop.currentEnergy >= troop.Ablitys[i].energy);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    if (troop.currentEnergy >= troop.Ablitys[i].energy)
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    }
                    else
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                    }
                    break;

                case (int)AblityType.JqfAttack:
                    flag = true;
                    actionList.Add(14);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2122);
                    abilityButtons[i].GetComponent<CommonButton>().Enable(troop.currentEnergy >= troop.Ablitys[i].energy);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    if (troop.currentEnergy >= troop.Ablitys[i].energy)
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    }
                    else
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                    }
                    break;
                case (int)AblityType.LianNu:
                    // LianNu is the only type whose visibility depends on movement. It is shown
                    // with code 15 only when currentMove is at least MaxMove, else hidden with
                    // nothing appended. Example: currentMove 3 and MaxMove 3 show it; currentMove
                    // 2 hides it.
                    if (troop.currentMove >= troop.MaxMove)
                    {
                        flag = true;
                        actionList.Add(15);
                        abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2124);
                        abilityButtons[i].GetComponent<CommonButton>().Enable(true);
                        abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);

                    }
                    else
                    {
                        flag = false;
                    }
                    break;
                // 强袭，太史慈技能
                case (int)AblityType.StrTCLH:
                    flag = true;
                    actionList.Add(16);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2127);
                    abilityButtons[i].GetComponent<CommonButton>().Enable(troop.currentEnergy >= troop.Ablitys[i].energy);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    if (troop.currentEnergy >= troop.Ablitys[i].energy)
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    }
                    else
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                    }
                    break;
                case (int)AblityType.JqfDLL:
                    flag = true;
                    actionList.Add(17);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2129);
                    abilityButtons[i].GetComponent<CommonButton>().Enable(troop.currentEnergy >= troop.Ablitys[i].energy);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    if (troop.currentEnergy >= troop.Ablitys[i].energy)
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    }
                    else
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                    }
                    break;
                // 强袭， 随机四状态技能
                case (int)AblityType.JqfGH:
                    // No energy check: code 18 is always enabled.
                    flag = true;
                    actionList.Add(18);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2130);
                    abilityButtons[i].GetComponent<CommonButton>().Enable(true);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    break;
                // 强袭，CalistaLX monkL技能
                case (int)AblityType.JqfCLLL:
                    flag = true;
                    actionList.Add(19);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2132);
                    abilityButtons[i].GetComponent<CommonButton>().Enable(troop.currentEnergy >= troop.Ablitys[i].energy);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    if (troop.currentEnergy >= troop.Ablitys[i].energy)
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    }
                    else
                    {
                        abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                    }
                    break;
                // 无限制技能 质子剑奥托
                case (int)AblityType.JqfZZAOT:
                    flag = true;
                    actionList.Add(20);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2138);
                    // Like Energize, this only needs energy above zero and ignores the cost in
                    // troop.Ablitys.
                    abilityButtons[i].GetComponent<CommonButton>().Enable(troop.currentEnergy > 0);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    break;
                // 强袭， 赵云技能
                case (int)AblityType.JqfZYYB:
                    // Codes 21 and 22 are always enabled regardless of energy.
                    flag = true;
                    actionList.Add(21);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2140);
                    abilityButtons[i].GetComponent<CommonButton>().Enable(true);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    break;
                case (int)AblityType.JqfCLLY:
                    flag = true;
                    actionList.Add(22);
                    abilityTexts[i].text = LanguageCollect.Instance.GetMenuName(2141);
                    abilityButtons[i].GetComponent<CommonButton>().Enable(true);
                    abilityButtons[i].GetComponent<CommonButton>().ExitDo();
                    abilityButtons[i].GetComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, id);
                    break;
            }
            //show ability button here
            if (flag == true)
            {
                actButtons.Add(abilityButtons[i]);
            }
            // id equals i here. Every slot gets SetActive, so a slot shown for an earlier troop is
            // hidden when its new type has no case.
            abilityButtons[id].gameObject.SetActive(flag);
        }

    }

}
