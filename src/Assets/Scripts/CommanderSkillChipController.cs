/*
 * Drives the commander chip screen for one fleet. Show records the fleet's commander and faction,
 * resets both selections and the chip filter, fills the six chip slots, and then picks a full
 * editable layout for the player's own faction or a reduced read-only one for any other. The full
 * layout works out production caps, resource balances and monthly income tips, then rebuilds the
 * owned-chip list through CheckTag and the tag methods, which share chipTag and the factionChips
 * list. Slot and chip clicks arrive through SelectSlot and SelectChip. Both funnel into
 * ShowSelectInfo, where the pair slotSelected/chipSelected decides which of implant, remove and
 * recycle are shown and enabled. Prices, removal costs and the chip inventory are read from the
 * player's faction (Controller.playFaction), not from the fleet's faction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class CommanderSkillChipController : MonoBehaviour
{
    /// <summary>
    /// Label holders. SetText fills them from localized menu names and SetTip attaches their help
    /// tips, and Show calls both every time the screen opens.
    /// </summary>
    public Text menuTitle;
    public Text researchCenter;
    public Text alienLab;
    public Text skillChipProducedText;
    public Text bioChipProducedText;
    public Text makeSkillChipText;
    public Text makeBioChipText;
    public Text tagAllText;
    public Text tagLeve1Text;
    public Text tagLevel2Text;
    public Text tagLevel3Text;
    public Text tagBioChipText;
    public Text implantText;
    public Text removeText;
    public Text recycleText;
    public Text backText;

    /// <summary>
    /// Prices for making chips. The skill chip price comes from the player's faction through
    /// GetSkillChipCost, while the bio chip price is the fixed Informations.makeBioChipCost.
    /// </summary>
    public Text makeSkillChipPriceText;
    public Text makeBioChipPriceText;

    public Text recycleTitle;
    /// <summary>
    /// Set in ShowSelectInfo to the selected chip's retrieve value whenever recycle is offered.
    /// </summary>
    public Text recycleCount;
    public Text removeTitle;
    /// <summary>
    /// Holds the fixed removeChipCost written by SetText. ShowSelectInfo only recolors it, white
    /// when the player can pay and red when not.
    /// </summary>
    public Text removeCount;

    /// <summary>
    /// ShowSelectInfo switches this between Show(0) for chips paid with learning points (ids up to
    /// 60) and Show(1) for chips paid with alien knowledge (ids above 60).
    /// </summary>
    public ImageController removeIcon;

    public Text commanderName;
    public Text researchCenterCount;
    public Text alienLabCount;
    public Text skillChipProducedCount;
    public Text bioChipProducedCount;
    public Text learningPointCount;
    public Text alienKonwledgeCount;

    public Text selectChipName;
    public Text selectChipInfo;

    public Text tipText;
    
    public Image learningPointPrice;
    public Image alienKnowledgePrice;
    public Image learningPointIcon;
    public Image alienKnowledgeIcon;
    public Image recycleGoldIcon;
    

    /// <summary>
    /// Parent for chip gain pop-ups added by MakeChipShow. Show destroys all of them each time the
    /// screen opens.
    /// </summary>
    public RectTransform chipShowPanel;

    public Button makeSkillChipButton;
    public Button makeBioChipButton;
    /// <summary>
    /// Must hold at least six slot buttons, because Show and ShowSelectInfo index entries 0 to 5
    /// directly.
    /// </summary>
    public Button[] chipSlots;
    /// <summary>
    /// Buttons for the owned chips currently listed, in creation order. chipSelected is an index
    /// into this list, not a chip id, and every tag method clears and refills it.
    /// </summary>
    public List<Button> factionChips = new List<Button>();
    public Button tagAllButton;
    public Button tagLevel1Button;
    public Button tagLevel2Button;
    public Button tagLevel3Button;
    public Button tagBioChipButton;

    /// <summary>
    /// Container for the owned-chip buttons. The tag methods resize its height to fit two chips per
    /// row.
    /// </summary>
    public RectTransform factionChipPanel;

    public ImageController selectChipImage;

    public Button implantButton;
    public Button removeButton;
    public Button recycleButton;
    public Button backButton;

    /// <summary>
    /// Only one of brain and CPU is active: CPU when the commander's species is 2, brain otherwise.
    /// </summary>
    public GameObject brain;
    public GameObject CPU;

    /// <summary>
    /// Index 0 to 5 of the selected chip slot, or -1 when no slot is selected.
    /// </summary>
    public int slotSelected = -1;
    /// <summary>
    /// Index into factionChips of the selected owned chip, or -1 when none. CheckTag resets it
    /// whenever the list is rebuilt.
    /// </summary>
    public int chipSelected = -1;
    /// <summary>
    /// Status 0 is also set when a slot is selected but is empty or locked. Status 2 is also set
    /// when a chip is selected together with a locked slot.
    /// </summary>
    public int selectStatus;//0：slot未选择；1：slot已选择；2：chip已选择；3：slot和chip都已选择
    /// <summary>
    /// Ids of the shown fleet's commander and faction. Show copies them from the fleet, and later
    /// calls look them up again through Informations.
    /// </summary>
    private int commander;
    private int faction;
    /// <summary>
    /// Current chip filter. 0 lists every owned chip, and 1 to 4 list only chips whose chipType
    /// equals the tag. CheckTag maps it back to the matching tag method.
    /// </summary>
    public int chipTag = 0;

    public GameObject selectChipBack;
    public GameObject labBack;
    public GameObject resourceBack;
    public GameObject chipPanel;
    public GameObject recycleBack;
    public GameObject removeBack;
    public GameObject makeSkillChipBack;
    public GameObject makeBioChipBack;

    /// <summary>
    /// True when the shown fleet belongs to the player's faction. ShowSelectInfo uses it to decide
    /// whether the remove button appears.
    /// </summary>
    private bool isPlayer;

    /// <summary>
    /// Entry point for opening the screen on a fleet. Texts and tips are set first, then both
    /// selections and the filter are reset so nothing from the previous commander carries over. The
    /// branch at the end chooses the editable or the read-only layout.
    /// </summary>
    public void Show(Fleet fleet)
    {
        SetText();
        SetTip();
        commander = fleet.commander;
        faction = fleet.faction;
        slotSelected = -1;
        chipSelected = -1;
        chipTag = 0;
        Commander selectCommander = Informations.Instance.GetCommander(commander);

        brain.SetActive(selectCommander.species != 2);
        CPU.SetActive(selectCommander.species == 2);

        commanderName.text = LanguageCollect.Instance.GetMenuName(selectCommander.name);
        // Each slot button draws itself from the commander and its own slot index, whether that
        // slot is filled, empty or locked.
        for (int i = 0; i < 6; i++)
        {
            int slot = i;
            chipSlots[i].GetComponent<ChipSlotButton>().Show(selectCommander, slot);
        }

        // Clears every chip gain pop-up left over from an earlier visit, starting from the last
        // child.
        for (int i= chipShowPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(chipShowPanel.GetChild(i).gameObject);
        }

        // Only the player's own fleets get the lab, resources and chip inventory. Any other
        // faction sees just the slots and the selected slot's info.
        if (faction == Controller.playFaction)
        {
            isPlayer = true;
            ShowPlayer();
        }
        else
        {
            isPlayer = false;
            ShowOtherFaction();
        }


    }

    /// <summary>
    /// Fills the editable layout. Action buttons start hidden, and ShowSelectInfo at the end turns
    /// them on once the selection state is known.
    /// </summary>
    public void ShowPlayer()
    {
        labBack.SetActive(true);
        resourceBack.SetActive(true);
        chipPanel.SetActive(true);
        makeSkillChipBack.SetActive(true);
        makeBioChipBack.SetActive(true);
        implantButton.gameObject.SetActive(false);
        removeButton.gameObject.SetActive(false);
        recycleButton.gameObject.SetActive(false);
        tipText.text = LanguageCollect.Instance.GetMenuName(310);



        Commander commanderTem = Informations.Instance.GetCommander(commander);
        Faction factionTem = Informations.Instance.GetFaction(faction);

        // Building type 11 is counted for researchCenterCount and type 12 for alienLabCount. The
        // same counts serve as the production caps below.
        researchCenterCount.text = factionTem.GetBuildingCount(11).ToString();
        alienLabCount.text = factionTem.GetBuildingCount(12).ToString();

        // Shown as produced / cap. For example, one skill chip made with three type 11 buildings
        // reads "1 / 3".
        skillChipProducedCount.text = factionTem.skillChipProduced + " / " + factionTem.GetBuildingCount(11);
        bioChipProducedCount.text = factionTem.bioChipProduced + " / " + factionTem.GetBuildingCount(12);
        // The cap is checked before the cost, so a faction at its cap gets the cap tip even if it
        // also lacks learning points. For example, 3 made with 3 buildings disables the button
        // with tip 3850 whatever learningPoint is. 2 made with 3 buildings, but with fewer points
        // than GetSkillChipCost, disables it with tip 3744.
        if (factionTem.skillChipProduced >= factionTem.GetBuildingCount(11))
        {
            makeSkillChipButton.GetComponent<CommonButton>().Enable(false);
            makeSkillChipButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3850));
        }
        else if (factionTem.learningPoint < factionTem.GetSkillChipCost())
        {
            makeSkillChipButton.GetComponent<CommonButton>().Enable(false);
            makeSkillChipButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3744));
        }
        else
        {
            makeSkillChipButton.GetComponent<CommonButton>().Enable(true);
            makeSkillChipButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3848));
        }

        // Same order for bio chips: first the cap from type 12 buildings, then alienKnowledge
        // compared with the fixed makeBioChipCost.
        if (factionTem.bioChipProduced >= factionTem.GetBuildingCount(12))
        {
            makeBioChipButton.GetComponent<CommonButton>().Enable(false);
            makeBioChipButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3851));
        }
        else if (factionTem.alienKnowledge < Informations.makeBioChipCost)
        {
            makeBioChipButton.GetComponent<CommonButton>().Enable(false);
            makeBioChipButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3745));
        }
        else
        {
            makeBioChipButton.GetComponent<CommonButton>().Enable(true);
            makeBioChipButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3849));
        }

        learningPointCount.text = factionTem.learningPoint.ToString();
        alienKonwledgeCount.text = factionTem.alienKnowledge.ToString();

        // Builds the hover breakdown of monthly learning income: a total row, a planet base row,
        // and a talent row only when a bonus applies.
        TextList learningTextList = new TextList();
        int learningBase = 0;
        int learningBonus = 0;
        foreach (int planetID in factionTem.planets)
        {
            Planet p = Informations.Instance.GetPlanet(planetID);
            learningBase += p.GetLearningMonthlyCount();
        }
        // The bonus is assigned, not added, so it is 100 whether one or several of the faction's
        // fleets have a commander with talent 7. For example, a planet base of 40 with two such
        // commanders gives total 140, base 40 and bonus 100.
        foreach (Fleet f in factionTem.fleets)
        {
            if(Informations.Instance.GetCommander(f.commander).talent == 7)
            {
                learningBonus = 100;
            }
        }
        int learningTotal = learningBonus + learningBase;
        learningTextList.Add(LanguageCollect.Instance.GetMenuName(3883), " +" + learningTotal);
        learningTextList.Add(LanguageCollect.Instance.GetMenuName(2361), " +" + learningBase);
        if (learningBonus > 0)
        {
            // The bonus row is labeled with the localized name of commander talent 7.
            learningTextList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(7).name), " +" + learningBonus);
        }
        learningPointCount.GetComponent<HoverTipController>().SetData(TipType.TextList, learningTextList);

        // Alien knowledge income has only the planet base, so its total row and base row carry the
        // same number.
        TextList alienTextList = new TextList();
        int alienBase = 0;
        foreach (int planetID in factionTem.planets)
        {
            Planet p = Informations.Instance.GetPlanet(planetID);
            alienBase += p.GetAlienKnowledgeMonthlyCount();
        }
        int alienTotal = alienBase;
        alienTextList.Add(LanguageCollect.Instance.GetMenuName(3883), " +" + alienTotal);
        alienTextList.Add(LanguageCollect.Instance.GetMenuName(2362), " +" + alienBase);
        alienKonwledgeCount.GetComponent<HoverTipController>().SetData(TipType.TextList, alienTextList); 

        // Rebuilds the owned-chip list for the current filter (0 right after Show) and clears
        // chipSelected. Any chip index from the old list is therefore dropped before
        // ShowSelectInfo runs.
        CheckTag();

        ShowSelectInfo(true);
    }

    /// <summary>
    /// Read-only layout. The inventory, lab and resource panels are hidden, so only slots can be
    /// picked. In the slot branches, isPlayer being false keeps the remove button hidden.
    /// </summary>
    public void ShowOtherFaction()
    {
        labBack.SetActive(false);
        resourceBack.SetActive(false);
        chipPanel.SetActive(false);
        makeSkillChipBack.SetActive(false);
        makeBioChipBack.SetActive(false);
        implantButton.gameObject.SetActive(false);
        removeButton.gameObject.SetActive(false);
        recycleButton.gameObject.SetActive(false);
        tipText.text = LanguageCollect.Instance.GetMenuName(311);

        ShowSelectInfo(true);
    }

    /// <summary>
    /// Slot click handler. Passing true tells ShowSelectInfo that the slot is the newer choice if
    /// one of the two has to be dropped.
    /// </summary>
    public void SelectSlot(int num)
    {
        slotSelected = num;
        ShowSelectInfo(true);
    }
    /// <summary>
    /// Chip click handler. Passing false marks the chip as the newer choice.
    /// </summary>
    public void SelectChip(int num)
    {
        chipSelected = num;
        ShowSelectInfo(false);
    }

    /// <summary>
    /// Redraws the highlights and the info panel from slotSelected and chipSelected. isSlot matters
    /// only when both are set and the slot already holds a chip: the older choice is then cleared
    /// and the method calls itself once, which lands in a single-selection branch.
    /// </summary>
    private void ShowSelectInfo(bool isSlot)
    {
        Commander commanderTem = Informations.Instance.GetCommander(commander);


        // Highlights only the slot whose index equals slotSelected. With -1, no slot is
        // highlighted.
        for (int i = 0; i < 6; i++)
        {
            int n = i;
            chipSlots[i].GetComponent<ChipSlotButton>().Select(n == slotSelected);
        }
        // Same highlighting for the listed chips, matched by list index against chipSelected.
        if (factionChips.Count > 0)
        {
            for (int i = 0; i < factionChips.Count; i++)
            {
                int n = i;
                factionChips[i].GetComponent<ChipButton>().Select(n == chipSelected);
            }
        }
        // Slot only. A positive skills entry is an implanted chip id. Otherwise the slot is locked
        // when its commanderChipTable value exceeds the commander's star, and open when it does
        // not.
        if (slotSelected >= 0 && chipSelected < 0)
        {
            selectChipBack.SetActive(true);
            if (commanderTem.skills[slotSelected] > 0)
            {
                selectStatus = 1;
                implantButton.gameObject.SetActive(false);
                // Removal is offered only on the player's own commanders.
                removeButton.gameObject.SetActive(isPlayer);
                recycleButton.gameObject.SetActive(false);
                selectChipImage.gameObject.SetActive(true);
                recycleBack.gameObject.SetActive(false);
                removeBack.gameObject.SetActive(true);
                ChipSkill currentChipSkill = Informations.Instance.GetChipSkill(commanderTem.skills[slotSelected]);
                selectChipName.text = LanguageCollect.Instance.GetMenuName(currentChipSkill.name);
                selectChipInfo.text = LanguageCollect.Instance.GetMenuName(currentChipSkill.info);
                selectChipImage.Show(currentChipSkill.chipType);
                
                // Removal is paid from the player's faction, and which resource is charged depends
                // on the implanted chip id.
                Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
                // Chip ids up to 60 are removed with learning points and higher ids with alien
                // knowledge, both at the same removeChipCost. For example, id 60 checks
                // learningPoint and id 61 checks alienKnowledge.
                if (commanderTem.skills[slotSelected] <= 60)
                {
                    removeButton.GetComponent<CommonButton>().Enable(playerFaction.learningPoint >= Informations.removeChipCost);
                    removeIcon.Show(0);
                    removeIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3750));
                    // The same comparison drives the enabled state above, the tip, and the count
                    // color: white when the player can pay, red when not.
                    if (playerFaction.learningPoint >= Informations.removeChipCost)
                    {
                        removeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3859));
                        removeCount.color = new Color32(254, 254, 254, 255);
                    }
                    else
                    {
                        removeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3744));
                        removeCount.color = new Color32(160, 40, 40, 255);
                    }
                    
                }
                else
                {

                    // Alien knowledge branch. It mirrors the learning branch with icon 1 and tips
                    // 3751 and 3745.
                    removeButton.GetComponent<CommonButton>().Enable(playerFaction.alienKnowledge >= Informations.removeChipCost);
                    removeIcon.Show(1);
                    removeIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3751));
                    if (playerFaction.alienKnowledge >= Informations.removeChipCost)
                    {
                        removeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3859));
                        removeCount.color = new Color32(254, 254, 254, 255);
                    }
                    else
                    {
                        removeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3745));
                        removeCount.color = new Color32(160, 40, 40, 255);
                    }
                }
                

            }
            else if (Informations.commanderChipTable[slotSelected] > commanderTem.star)
            {
                // Locked slot. For example, a table value of 3 with star 2 lands here, and 3 is
                // inserted into the info text.
                selectStatus = 0;
                implantButton.gameObject.SetActive(false);
                removeButton.gameObject.SetActive(false);
                recycleButton.gameObject.SetActive(false);
                selectChipImage.gameObject.SetActive(false);
                recycleBack.gameObject.SetActive(false);
                removeBack.gameObject.SetActive(false);
                selectChipName.text = LanguageCollect.Instance.GetMenuName(3312);
                selectChipInfo.text = LanguageCollect.Instance.GetMenuName(3313, Informations.commanderChipTable[slotSelected].ToString());
            }
            else
            {
                // Open, empty slot. Nothing can be done until a chip is also chosen.
                selectStatus = 0;
                implantButton.gameObject.SetActive(false);
                removeButton.gameObject.SetActive(false);
                recycleButton.gameObject.SetActive(false);
                selectChipImage.gameObject.SetActive(false);
                recycleBack.gameObject.SetActive(false);
                removeBack.gameObject.SetActive(false);

                selectChipName.text = LanguageCollect.Instance.GetMenuName(3310);
                selectChipInfo.text = LanguageCollect.Instance.GetMenuName(3311);
            }
        }
        else if (slotSelected < 0 && chipSelected >= 0)
        {
            // Chip only. Recycle is offered, and the chip's retrieve value is shown as the recycle
            // amount.
            selectStatus = 2;
            selectChipBack.SetActive(true);
            implantButton.gameObject.SetActive(false);
            removeButton.gameObject.SetActive(false);
            recycleButton.gameObject.SetActive(true);
            selectChipImage.gameObject.SetActive(true);
            recycleBack.gameObject.SetActive(true);
            removeBack.gameObject.SetActive(false);
            // chipSelected is a list index, so the chip id itself is read from the ChipButton on
            // that button.
            ChipSkill currentChipSkill = Informations.Instance.GetChipSkill(factionChips[chipSelected].GetComponentInChildren<ChipButton>().id);
            selectChipName.text = LanguageCollect.Instance.GetMenuName(currentChipSkill.name);
            selectChipInfo.text = LanguageCollect.Instance.GetMenuName(currentChipSkill.info);
            selectChipImage.Show(currentChipSkill.chipType);
            recycleCount.text = currentChipSkill.retrieve.ToString();

        }
        else if (slotSelected >= 0 && chipSelected >= 0)
        {
            // Both a slot and a chip are selected. The outcome depends on the slot's state, as in
            // the slot-only branch.
            selectChipBack.SetActive(true);
            if (commanderTem.skills[slotSelected] > 0)
            {
                // Filled slot. The older choice is dropped. For example, with a chip selected,
                // clicking a filled slot (isSlot true) sets chipSelected to -1, and the slot-only
                // branch shows the implanted chip. Clicking a chip after that (isSlot false)
                // clears the slot instead.
                if (isSlot == true)
                {
                    chipSelected = -1;
                    ShowSelectInfo(true);
                }
                else
                {
                    slotSelected = -1;
                    ShowSelectInfo(false);
                }
            }
            else if (Informations.commanderChipTable[slotSelected] > commanderTem.star)
            {
                // Locked slot with a chip chosen. It is shown exactly like the chip-only case,
                // with status 2 and implant hidden.
                selectStatus = 2;
                selectChipBack.SetActive(true);
                implantButton.gameObject.SetActive(false);
                removeButton.gameObject.SetActive(false);
                recycleButton.gameObject.SetActive(true);
                selectChipImage.gameObject.SetActive(true);
                recycleBack.gameObject.SetActive(true);
                removeBack.gameObject.SetActive(false);
                ChipSkill currentChipSkill = Informations.Instance.GetChipSkill(factionChips[chipSelected].GetComponentInChildren<ChipButton>().id);
                selectChipName.text = LanguageCollect.Instance.GetMenuName(currentChipSkill.name);
                selectChipInfo.text = LanguageCollect.Instance.GetMenuName(currentChipSkill.info);
                selectChipImage.Show(currentChipSkill.chipType);
                recycleCount.text = currentChipSkill.retrieve.ToString();

            }
            else
            {
                // Open slot and a chip. Implant and recycle are both visible.
                selectStatus = 3;
                implantButton.gameObject.SetActive(true);
                removeButton.gameObject.SetActive(false);
                recycleButton.gameObject.SetActive(true);
                selectChipImage.gameObject.SetActive(true);
                recycleBack.gameObject.SetActive(true);
                removeBack.gameObject.SetActive(false);
                ChipSkill currentChipSkill = Informations.Instance.GetChipSkill(factionChips[chipSelected].GetComponentInChildren<ChipButton>().id);
                selectChipName.text = LanguageCollect.Instance.GetMenuName(currentChipSkill.name);
                selectChipInfo.text = LanguageCollect.Instance.GetMenuName(currentChipSkill.info);
                selectChipImage.Show(currentChipSkill.chipType);
                recycleCount.text = currentChipSkill.retrieve.ToString();

                // Implant stays visible but is disabled, with tip 4054, when the commander's
                // skills already contain this chip id.
                if(commanderTem.SkillsContain(currentChipSkill.id) == true)
                {
                    implantButton.GetComponent<CommonButton>().Enable(false);
                    implantButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4054));
                }
                else
                {
                    implantButton.GetComponent<CommonButton>().Enable(true);
                    implantButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3858));
                }
                
            }

        }
        else
        {
            // Nothing selected. The info back panel and all action buttons are hidden.
            selectStatus = 0;
            selectChipBack.SetActive(false);

            implantButton.gameObject.SetActive(false);
            removeButton.gameObject.SetActive(false);
            recycleButton.gameObject.SetActive(false);
            recycleBack.gameObject.SetActive(false);
            removeBack.gameObject.SetActive(false);
        }

    }


    /// <summary>
    /// Attaches help tips that do not depend on the shown fleet, on each Show. The remove button
    /// tip set here is replaced by ShowSelectInfo whenever a filled slot is shown.
    /// </summary>
    private void SetTip()
    {
        researchCenter.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3842));
        alienLab.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3843));
        skillChipProducedText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3844));
        bioChipProducedText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3845));

        makeSkillChipPriceText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3846));
        makeBioChipPriceText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3847));
        learningPointPrice.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3750));
        alienKnowledgePrice.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3751));
        learningPointIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3750));
        alienKnowledgeIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3751));
        recycleGoldIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));


        tagAllButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3853));
        tagLevel1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3854));
        tagLevel2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3855));
        tagLevel3Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3856));
        tagBioChipButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3857));

        removeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3859));
        recycleButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3860));
        backButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3808));
    }

    /// <summary>
    /// Fills the localized labels and prices. Prices come from the player's faction whichever fleet
    /// is shown. removeCount gets the fixed cost, which ShowSelectInfo later only recolors.
    /// </summary>
    private void SetText()
    {
        Faction factionTem = Informations.Instance.GetFaction(Controller.playFaction);
        makeSkillChipPriceText.text = factionTem.GetSkillChipCost().ToString();
        makeBioChipPriceText.text = Informations.makeBioChipCost.ToString();


        menuTitle.text = LanguageCollect.Instance.GetMenuName(309);
        researchCenter.text = LanguageCollect.Instance.GetMenuName(315);
        alienLab.text = LanguageCollect.Instance.GetMenuName(316);
        skillChipProducedText.text = LanguageCollect.Instance.GetMenuName(317);
        bioChipProducedText.text = LanguageCollect.Instance.GetMenuName(318);
        makeSkillChipText.text = LanguageCollect.Instance.GetMenuName(319);
        makeBioChipText.text = LanguageCollect.Instance.GetMenuName(320);
        tagAllText.text = LanguageCollect.Instance.GetMenuName(268);
        tagLeve1Text.text = LanguageCollect.Instance.GetMenuName(321);
        tagLevel2Text.text = LanguageCollect.Instance.GetMenuName(322);
        tagLevel3Text.text = LanguageCollect.Instance.GetMenuName(323);
        tagBioChipText.text = LanguageCollect.Instance.GetMenuName(324);
        implantText.text = LanguageCollect.Instance.GetMenuName(312);
        removeText.text = LanguageCollect.Instance.GetMenuName(313);
        recycleText.text = LanguageCollect.Instance.GetMenuName(314);
        backText.text = LanguageCollect.Instance.GetMenuName(11);

        recycleTitle.text = LanguageCollect.Instance.GetMenuName(314);
        removeTitle.text = LanguageCollect.Instance.GetMenuName(313);
        removeCount.text = Informations.removeChipCost.ToString();
    }

    /// <summary>
    /// Rebuilds the owned-chip list without a type filter. The four other tag methods repeat these
    /// steps and differ only in the chipTag they store and the chipType they require.
    /// </summary>
    public void SelectAllTag()
    {
        Faction factionTem = Informations.Instance.GetFaction(Controller.playFaction);
        chipTag = 0;

        // Exactly one tag button is highlighted, the one matching chipTag.
        tagAllButton.GetComponent<CommonSelectButton>().Select(true);
        tagLevel1Button.GetComponent<CommonSelectButton>().Select(false);
        tagLevel2Button.GetComponent<CommonSelectButton>().Select(false);
        tagLevel3Button.GetComponent<CommonSelectButton>().Select(false);
        tagBioChipButton.GetComponent<CommonSelectButton>().Select(false);

        // The list is cleared together with the child buttons, so factionChips indices refer only
        // to the new buttons.
        factionChips.Clear();
        for (int i = factionChipPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(factionChipPanel.GetChild(i).gameObject);
        }

        // Maps chip id to owned count. Entry i of the chips array holds the count for id i + 1,
        // zero counts are skipped, and ids are added in ascending order.
        Dictionary<int, int> chipTemDICTIONRAY = new Dictionary<int, int>();

        for (int i = 0; i < Informations.chipSkillNum; i++)
        {
            int chipId = i + 1;
            if (factionTem.chips[i] > 0)
            {
                chipTemDICTIONRAY.Add(chipId, factionTem.chips[i]);
            }
        }

        // Two chips per row, rounded up. 5 chips give 3 rows and a panel height of 2 + 32 * 3 =
        // 98, and no chips give a height of 2.
        int row = chipTemDICTIONRAY.Count / 2;
        if(chipTemDICTIONRAY.Count % 2 > 0)
        {
            row++;
        }
        factionChipPanel.sizeDelta = new Vector2(factionChipPanel.sizeDelta.x, 2 + 32 * row);

        foreach(int chipId in chipTemDICTIONRAY.Keys)
        {
            // Each button is loaded from Resources, parented without keeping its world position,
            // and shown with its id and count. It gets a skill hover tip, and its Button is
            // appended, so its list index matches its creation order.
            GameObject o = Instantiate(Resources.Load("Prefabs/UI/Strategy/chipButton") as GameObject);
            o.transform.SetParent(factionChipPanel, false);
            int id = chipId;
            int count = chipTemDICTIONRAY[chipId];
            o.GetComponentInChildren<ChipButton>().Show(id, count);
            o.GetComponentInChildren<HoverTipController>().SetData(TipType.Skill, id);
            factionChips.Add(o.GetComponentInChildren<Button>());
        }
    }

    /// <summary>
    /// Same rebuild as SelectAllTag, keeping only owned chips whose chipType is 1.
    /// </summary>
    public void SelectLevel1Tag()
    {
        Faction factionTem = Informations.Instance.GetFaction(Controller.playFaction);
        chipTag = 1;

        tagAllButton.GetComponent<CommonSelectButton>().Select(false);
        tagLevel1Button.GetComponent<CommonSelectButton>().Select(true);
        tagLevel2Button.GetComponent<CommonSelectButton>().Select(false);
        tagLevel3Button.GetComponent<CommonSelectButton>().Select(false);
        tagBioChipButton.GetComponent<CommonSelectButton>().Select(false);

        factionChips.Clear();
        for (int i = factionChipPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(factionChipPanel.GetChild(i).gameObject);
        }


        Dictionary<int, int> chipTemDICTIONRAY = new Dictionary<int, int>();


        for (int i = 0; i < Informations.chipSkillNum; i++)
        {
            int chipId = i + 1;
            // The ownership check comes first, so the chip skill is looked up only for owned ids.
            if (factionTem.chips[i] > 0 && Informations.Instance.GetChipSkill(chipId).chipType == 1)
            {
                chipTemDICTIONRAY.Add(chipId, factionTem.chips[i]);
            }
        }

        int row = chipTemDICTIONRAY.Count / 2;
        if (chipTemDICTIONRAY.Count % 2 > 0)
        {
            row++;
        }
        factionChipPanel.sizeDelta = new Vector2(factionChipPanel.sizeDelta.x, 2 + 32 * row);

        foreach (int chipId in chipTemDICTIONRAY.Keys)
        {
            GameObject o = Instantiate(Resources.Load("Prefabs/UI/Strategy/chipButton") as GameObject);
            o.transform.SetParent(factionChipPanel, false);
            int id = chipId;
            int count = chipTemDICTIONRAY[chipId];
            o.GetComponentInChildren<ChipButton>().Show(id, count);
            o.GetComponentInChildren<HoverTipController>().SetData(TipType.Skill, id);
            factionChips.Add(o.GetComponentInChildren<Button>());
        }
    }

    /// <summary>
    /// Same rebuild, keeping only owned chips whose chipType is 2.
    /// </summary>
    public void SelectLevel2Tag()
    {
        Faction factionTem = Informations.Instance.GetFaction(Controller.playFaction);
        chipTag = 2;

        tagAllButton.GetComponent<CommonSelectButton>().Select(false);
        tagLevel1Button.GetComponent<CommonSelectButton>().Select(false);
        tagLevel2Button.GetComponent<CommonSelectButton>().Select(true);
        tagLevel3Button.GetComponent<CommonSelectButton>().Select(false);
        tagBioChipButton.GetComponent<CommonSelectButton>().Select(false);

        factionChips.Clear();
        for (int i = factionChipPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(factionChipPanel.GetChild(i).gameObject);
        }


        Dictionary<int, int> chipTemDICTIONRAY = new Dictionary<int, int>();


        for (int i = 0; i < Informations.chipSkillNum; i++)
        {
            int chipId = i + 1;
            if (factionTem.chips[i] > 0 && Informations.Instance.GetChipSkill(chipId).chipType == 2)
            {
                chipTemDICTIONRAY.Add(chipId, factionTem.chips[i]);
            }
        }

        int row = chipTemDICTIONRAY.Count / 2;
        if (chipTemDICTIONRAY.Count % 2 > 0)
        {
            row++;
        }
        factionChipPanel.sizeDelta = new Vector2(factionChipPanel.sizeDelta.x, 2 + 32 * row);

        foreach (int chipId in chipTemDICTIONRAY.Keys)
        {
            GameObject o = Instantiate(Resources.Load("Prefabs/UI/Strategy/chipButton") as GameObject);
            o.transform.SetParent(factionChipPanel, false);
            int id = chipId;
            int count = chipTemDICTIONRAY[chipId];
            o.GetComponentInChildren<ChipButton>().Show(id, count);
            o.GetComponentInChildren<HoverTipController>().SetData(TipType.Skill, id);
            factionChips.Add(o.GetComponentInChildren<Button>());
        }
    }

    /// <summary>
    /// Same rebuild, keeping only owned chips whose chipType is 3.
    /// </summary>
    public void SelectLevel3Tag()
    {
        Faction factionTem = Informations.Instance.GetFaction(Controller.playFaction);
        chipTag = 3;

        tagAllButton.GetComponent<CommonSelectButton>().Select(false);
        tagLevel1Button.GetComponent<CommonSelectButton>().Select(false);
        tagLevel2Button.GetComponent<CommonSelectButton>().Select(false);
        tagLevel3Button.GetComponent<CommonSelectButton>().Select(true);
        tagBioChipButton.GetComponent<CommonSelectButton>().Select(false);

        factionChips.Clear();
        for (int i = factionChipPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(factionChipPanel.GetChild(i).gameObject);
        }

        Dictionary<int, int> chipTemDICTIONRAY = new Dictionary<int, int>();

        for (int i = 0; i < Informations.chipSkillNum; i++)
        {
            int chipId = i + 1;
            if (factionTem.chips[i] > 0 && Informations.Instance.GetChipSkill(chipId).chipType == 3)
            {
                chipTemDICTIONRAY.Add(chipId, factionTem.chips[i]);
            }
        }

        int row = chipTemDICTIONRAY.Count / 2;
        if (chipTemDICTIONRAY.Count % 2 > 0)
        {
            row++;
        }
        factionChipPanel.sizeDelta = new Vector2(factionChipPanel.sizeDelta.x, 2 + 32 * row);

        foreach (int chipId in chipTemDICTIONRAY.Keys)
        {
            GameObject o = Instantiate(Resources.Load("Prefabs/UI/Strategy/chipButton") as GameObject);
            o.transform.SetParent(factionChipPanel, false);
            int id = chipId;
            int count = chipTemDICTIONRAY[chipId];
            o.GetComponentInChildren<ChipButton>().Show(id, count);
            o.GetComponentInChildren<HoverTipController>().SetData(TipType.Skill, id);
            factionChips.Add(o.GetComponentInChildren<Button>());
        }
    }

    /// <summary>
    /// Same rebuild, keeping only owned chips whose chipType is 4.
    /// </summary>
    public void SelectBioChipTag()
    {
        Faction factionTem = Informations.Instance.GetFaction(Controller.playFaction);
        chipTag = 4;

        tagAllButton.GetComponent<CommonSelectButton>().Select(false);
        tagLevel1Button.GetComponent<CommonSelectButton>().Select(false);
        tagLevel2Button.GetComponent<CommonSelectButton>().Select(false);
        tagLevel3Button.GetComponent<CommonSelectButton>().Select(false);
        tagBioChipButton.GetComponent<CommonSelectButton>().Select(true);

        factionChips.Clear();
        for (int i = factionChipPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(factionChipPanel.GetChild(i).gameObject);
        }

        Dictionary<int, int> chipTemDICTIONRAY = new Dictionary<int, int>();

        for (int i = 0; i < Informations.chipSkillNum; i++)
        {
            int chipId = i + 1;
            if (factionTem.chips[i] > 0 && Informations.Instance.GetChipSkill(chipId).chipType == 4)
            {
                chipTemDICTIONRAY.Add(chipId, factionTem.chips[i]);
            }
        }

        int row = chipTemDICTIONRAY.Count / 2;
        if (chipTemDICTIONRAY.Count % 2 > 0)
        {
            row++;
        }
        factionChipPanel.sizeDelta = new Vector2(factionChipPanel.sizeDelta.x, 2 + 32 * row);

        foreach (int chipId in chipTemDICTIONRAY.Keys)
        {
            GameObject o = Instantiate(Resources.Load("Prefabs/UI/Strategy/chipButton") as GameObject);
            o.transform.SetParent(factionChipPanel, false);
            int id = chipId;
            int count = chipTemDICTIONRAY[chipId];
            o.GetComponentInChildren<ChipButton>().Show(id, count);
            o.GetComponentInChildren<HoverTipController>().SetData(TipType.Skill, id);
            factionChips.Add(o.GetComponentInChildren<Button>());
        }
    }

    /// <summary>
    /// Reapplies the current filter after the inventory may have changed. chipSelected is cleared
    /// first because it indexes the list about to be rebuilt. A chipTag outside 0 to 4 leaves the
    /// list untouched.
    /// </summary>
    public void CheckTag()
    {
        chipSelected = -1;
        switch (chipTag)
        {
            case 0:
                SelectAllTag();
                break;
            case 1:
                SelectLevel1Tag();
                break;
            case 2:
                SelectLevel2Tag();
                break;
            case 3:
                SelectLevel3Tag();
                break;
            case 4:
                SelectBioChipTag();
                break;
        }
    }

    /// <summary>
    /// Adds a pop-up for a gained chip under chipShowPanel. Pop-ups accumulate there until the next
    /// Show clears the panel.
    /// </summary>
    public void MakeChipShow(int chipId)
    {
        GameObject o = Instantiate(Resources.Load("Prefabs/UI/Strategy/chipGainShow") as GameObject);
        o.transform.SetParent(chipShowPanel, false);
        o.GetComponent<ChipGainShow>().Show(chipId);
    }
}
