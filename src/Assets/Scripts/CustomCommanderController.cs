/*
 * Runs the custom commander screens: a list of 20 commander slots, an edit form for the selected
 * slot, and pickers for portrait, skill and flag unit. Each *Show method sets the shared title and
 * tip, fills its panel from Informations.Instance.customCommanderTable[selectSlot], and activates
 * exactly one of the five menu GameObjects. The input handlers set fields on the CustomCommander
 * read from that table entry and then recheck whether the edit can be confirmed. The pickers
 * record a candidate in selectFigure, selectSkill or selectFlagUnit and enable their OK button
 * only for an acceptable choice. Every list is rebuilt the same way: destroy the children of a
 * RectTransform, instantiate one Resources prefab per entry, then size the container from the
 * entry count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class CustomCommanderController : MonoBehaviour
{
    /// <summary>
    /// Shared heading for all five screens; every *Show method overwrites it with its own menu
    /// text.
    /// </summary>
    public Text titleText;

    /// <summary>
    /// Index of the slot being shown or edited. Every method reads
    /// customCommanderTable[selectSlot], and the slot loops treat 0 to 19 as the valid range.
    /// </summary>
    [HideInInspector]public int selectSlot;
    /// <summary>
    /// Figure id picked in the portrait picker; 0 means nothing picked, which hides the preview
    /// panel and keeps its OK button disabled.
    /// </summary>
    [HideInInspector]public int selectFigure;
    /// <summary>
    /// Chooses the list ShowSkillList builds, 0 talents, 1 strategies, 2 tactics, and is added to
    /// 6101 to pick the skill screen's tip.
    /// </summary>
    [HideInInspector]public int skillType;
    /// <summary>
    /// Skill id picked in the skill picker; only a value above 0 enables the OK button.
    /// </summary>
    [HideInInspector]public int selectSkill;
    /// <summary>
    /// Unit id picked in the flag unit picker; 0 hides the details panel and keeps OK disabled. It
    /// is not reset when the list filter changes.
    /// </summary>
    [HideInInspector]public int selectFlagUnit;
    /// <summary>
    /// Unit list filter: 0 shows every unit, any other value keeps only units whose
    /// UnitTypeData.kind equals it. ShowUnitShip sets 1 and ShowUnitArm sets 2.
    /// </summary>
    [HideInInspector]public int unitSortType;

    //main menu
    public GameObject mainMenu;
    /// <summary>
    /// mainMenu, this panel and the next three are shown one at a time; Start and each *Show method
    /// activate exactly one of them and deactivate the other four.
    /// </summary>
    public GameObject editMenu;
    public GameObject choosePortraitMenu;
    public GameObject chooseSkillMenu;
    public GameObject chooseFlagunitMenu;
    /// <summary>
    /// Used only through ShowTip, called with a message id each time a screen opens.
    /// </summary>
    public StartSceneController startController;

    //my commanders, heroPanel
    public GameObject heroPanel;
    /// <summary>
    /// The hero* fields form a read-only summary of the selected slot, filled by
    /// ShowSelectCommander and shown only when the slot holds a figure.
    /// </summary>
    public PortraitController heroPortrait;
    public Text heroNameText;
    public Text heroMilitaryCount;
    public Text heroIntellectCount;
    public Text heroAdminCount;
    public Text heroCharacterCount;
    public Text heroTalentName;
    public Text heroStrategyName;
    public Text heroTacticsName;
    public Text heroFlagunitName;
    /// <summary>
    /// Holder for the flag unit icon prefab; its children are destroyed before a new icon is added,
    /// so at most one current icon is kept.
    /// </summary>
    public RectTransform heroFlagunitBack;
    /// <summary>
    /// MainShow and SelectCommander index entries 0 to 19 directly, so this array needs at least 20
    /// entries, each carrying a CustomCommanderButton component.
    /// </summary>
    public Button[] customCommanderButtons;
    //list button
    public Button newButton;
    public Button editButton;
    public Button deleteButton;
    public Button mainBackButton;

 
    //edit menu
    public PortraitController editPortrait;
    public Button replacePortraitButton;
    /// <summary>
    /// Shows the placeholder text 6084 when the stored name is empty; OnChangeNameInput ignores
    /// that text so it is never stored as the name.
    /// </summary>
    public InputField nameInputFiled;
    /// <summary>
    /// The personality value is shown as two separate digits here, filled by EditCharacterShow.
    /// </summary>
    public Text editCharacterTens;
    public Text editCharacterOnes;
    public Button editTensUpButton;
    public Button editTensDownButton;
    public Button editOnesUpButton;
    public Button editOnesDownButton;
    /// <summary>
    /// Holder for the figure's NPC model prefab, cleared and refilled by EditCommanderShow.
    /// </summary>
    public RectTransform editNpcBack;
    public Text lvUpTypeName;
    public Button lvUpTypeLeftButton;
    public Button lvUpTypeRightButton;
    public Button editRollButton;
    public Text editMilitaryCount;
    public Text editIntellectCount;
    public Text editAdminCount;
    public Text editTalentName;
    public Text editStrategyName;
    public Text editTacticsName;
    public Button replaceTalentButton;
    public Button replaceStrategyButton;
    public Button replaceTacticsButton;
    /// <summary>
    /// These two fields edit stratgeySpeeking and tacticsSpeaking, with the same placeholder rule
    /// as the name field.
    /// </summary>
    public InputField strategyInputField;
    public InputField tacticsInputField;
    public Text editFlagunitName;
    public RectTransform editFlagunitBack;
    public Button replaceFlagunitButton;
    /// <summary>
    /// Shows menu text faveourUnitFirst + 324; the second favourite uses the same offset.
    /// </summary>
    public Text firstLikeUnitName;
    public Button firstLikeLeftButton;
    public Button firstLikeRightButton;
    public Text secondLikeUnitName;
    public Button secondLikeLeftButton;
    public Button secondLikeRightButton;
    public InputField storyInputField;
    public Button editOKButton;
    public Button editBackButton;


    //choose portrait
    public GameObject choosePortraitPanel;
    /// <summary>
    /// Preview of the picked figure in the portrait picker, refreshed by ShowChoosedPortrait.
    /// </summary>
    public PortraitController choosePortrait;
    public RectTransform choosePortraitNpcBack;
    public Button tagOriginalButton;
    public Button tagHistoricalButton;
    /// <summary>
    /// Grid of portrait buttons laid out five per row; ShowPortraitList sets its height to 150 per
    /// row.
    /// </summary>
    public RectTransform portraitsBack;
    public Button choosePortraitOKButton;
    public Button choosePortraitBackButton;
    /// <summary>
    /// Filled by ShowPortraitList and walked by SelectPortrait to mark which button matches
    /// selectFigure.
    /// </summary>
    public List<CustomPortraitButton> choosePortraitButtons = new List<CustomPortraitButton>();
    /// <summary>
    /// When true the portrait list holds figures whose historyCoId is 0; when false, only figures
    /// with a historyCoId above 0.
    /// </summary>
    [HideInInspector]
    public bool isOriginal = true;

    //choose skill
    public Button chooseSkillOKButton;
    public Button chooseSkillBackButton;
    /// <summary>
    /// List of skill rows; ShowSkillList sets its height to 40 per entry.
    /// </summary>
    public RectTransform chooseSkillBack;
    /// <summary>
    /// Filled by ShowSkillList and walked by SelectSkill to mark the matching row.
    /// </summary>
    public List<SkillLineButton> chooseSkillButtons = new List<SkillLineButton>();

    //choose unit
    public Button chooseUnitOKButton;
    public Button chooseUnitBackButton;
    /// <summary>
    /// Grid of flag unit buttons laid out six per row; ShowUnitList sets its height to 92 per row.
    /// </summary>
    public RectTransform chooseUnitBack;
    /// <summary>
    /// Filled by ShowUnitList and walked by SelectUnit to mark the matching button.
    /// </summary>
    public List<CustomFlagunitButton> chooseUnitButtons = new List<CustomFlagunitButton>();
    public Button tagAllButton;
    public Button tagShipButton;
    public Button tagArmButton;
    /// <summary>
    /// Detail panel for selectFlagUnit, filled by ShowUnit; the three filter methods hide it after
    /// rebuilding the list.
    /// </summary>
    public GameObject selectedUnitPanel;
    public Text selectedUnitName;
    public GameObject bioTagBack;
    public Text bioText;
    public Text typeText;
    /// <summary>
    /// Holder for the unit picture prefab whose material gets a faction swap texture in ShowUnit.
    /// </summary>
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
    public Text costCount;
    public Text upkeepCount;
    public Text disbandCount;
    public Text bombingCount;
    public Text assaultCount;
    /// <summary>
    /// For upkeep and disband, ShowUnit shows at most one of the supply or gene icons, chosen by
    /// the unit's organism value.
    /// </summary>
    public GameObject upkeepSupply;
    public GameObject upkeepGene;
    public GameObject disbandSupply;
    public GameObject disbandGene;
    public GameObject bombing;
    public GameObject assault;


    public CustomCommander backUp;

    /// <summary>
    /// Resets every picker selection and filter to its default and leaves only the main list panel
    /// visible; MainShow still has to run to fill it.
    /// </summary>
    void Start()
    {
        selectSlot = 0;
        selectFigure = 0;
        isOriginal = true;
        skillType = 0;
        selectSkill = 0;
        selectFlagUnit = 0;
        unitSortType = 0;

        mainMenu.SetActive(true);
        editMenu.SetActive(false);
        choosePortraitMenu.SetActive(false);
        chooseSkillMenu.SetActive(false);
        chooseFlagunitMenu.SetActive(false);


    }

    /// <summary>
    /// Opens the slot list. selectSlot keeps its previous value, so the last chosen slot stays
    /// highlighted and its summary is shown.
    /// </summary>
    public void MainShow()
    {
        titleText.text = LanguageCollect.Instance.GetMenuName(6072);
        startController.ShowTip(6098);

        // Each of the 20 slot buttons is given its index to display and is highlighted only when
        // it matches selectSlot.
        for (int i = 0; i < 20; i++)
        {
            int _i = i;
            CustomCommanderButton button = customCommanderButtons[i].GetComponent<CustomCommanderButton>();
            button.Show(_i);
            button.Select(_i == selectSlot);
        }
        ShowSelectCommander();
        mainMenu.SetActive(true);
        editMenu.SetActive(false);
        choosePortraitMenu.SetActive(false);
        chooseSkillMenu.SetActive(false);
        chooseFlagunitMenu.SetActive(false);
    }
    /// <summary>
    /// Called with a slot index from 0 to 19; moves the highlight to that slot and refreshes the
    /// summary panel.
    /// </summary>
    public void SelectCommander(int slotId)
    {
        selectSlot = slotId;
        for (int i = 0; i < 20; i++)
        {
            customCommanderButtons[i].GetComponent<CustomCommanderButton>().Select(i == selectSlot);
        }
        ShowSelectCommander();
    }
    /// <summary>
    /// Fills the summary panel for the selected slot. A figure id above 0 marks the slot as used;
    /// for an empty slot only the New button is shown and the panel stays hidden.
    /// </summary>
    public void ShowSelectCommander()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        heroPanel.SetActive(_commander.figure > 0);
        newButton.gameObject.SetActive(_commander.figure == 0);
        editButton.gameObject.SetActive(_commander.figure > 0); 
        deleteButton.gameObject.SetActive(_commander.figure > 0);
        if (_commander.figure > 0)
        {
            CustomFigure _customFigure = Informations.Instance.GetCustomFigure(_commander.figure);
            heroPortrait.Show(_customFigure.portrait, false);

            heroNameText.text = _commander.name;
            heroMilitaryCount.text = _commander.military.ToString();
            heroIntellectCount.text = _commander.intellect.ToString();
            heroAdminCount.text = _commander.admin.ToString();
            heroCharacterCount.text = _commander.personality.ToString();
            // A talent, strategy or tactics id of 0 means none: menu text 2 is shown and the hover
            // tip is cleared. Any other id is looked up for its name and drives a typed hover tip.
            if(_commander.talent == 0)
            {
                heroTalentName.text = LanguageCollect.Instance.GetMenuName(2);
                heroTalentName.GetComponent<HoverTipController>().SetData(TipType.None);
            }
            else
            {
                heroTalentName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(_commander.talent).name);
                heroTalentName.GetComponent<HoverTipController>().SetData(TipType.Talent, _commander.talent);
            }

            if (_commander.strategy == 0)
            {
                heroStrategyName.text = LanguageCollect.Instance.GetMenuName(2);
                heroStrategyName.GetComponent<HoverTipController>().SetData(TipType.None);
            }
            else
            {
                heroStrategyName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderStrategy(_commander.strategy).name);
                heroStrategyName.GetComponent<HoverTipController>().SetData(TipType.Strategy, _commander.strategy);
            }

            if (_commander.tactics == 0)
            {
                heroTacticsName.text = LanguageCollect.Instance.GetMenuName(2);
                heroTacticsName.GetComponent<HoverTipController>().SetData(TipType.None);
            }
            else
            {
                heroTacticsName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(_commander.tactics).name);
                heroTacticsName.GetComponent<HoverTipController>().SetData(TipType.Tactics, _commander.tactics);
            }

            // Unity's Destroy takes effect at the end of the frame, so children are removed by
            // index from last to first and the old icon stays until then.
            for (int i = heroFlagunitBack.childCount - 1; i >= 0; i--)
            {
                Destroy(heroFlagunitBack.GetChild(i).gameObject);
            }

            // The icon prefab path ends in the unit id, e.g. flagUnit 271 loads unitIcon271; a
            // flagUnit of 0 shows menu text 2 and adds no icon.
            if (_commander.flagUnit > 0)
            {
                GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Collection/unitIcon/unitIcon" + _commander.flagUnit));
                obj.transform.SetParent(heroFlagunitBack, false);
                heroFlagunitName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(_commander.flagUnit).name);
            }
            else
            {
                heroFlagunitName.text = LanguageCollect.Instance.GetMenuName(2);
            }
        }
    }
    /// <summary>
    /// Opens the edit form for the selected slot after filling every field from the table entry.
    /// </summary>
    public void EditShow()
    {
        titleText.text = LanguageCollect.Instance.GetMenuName(6073);
        startController.ShowTip(6099);

        EditCommanderShow();
        mainMenu.SetActive(false);
        editMenu.SetActive(true);
        choosePortraitMenu.SetActive(false);
        chooseSkillMenu.SetActive(false);
        chooseFlagunitMenu.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the whole edit form from the slot's CustomCommander: portrait and NPC model, the
    /// digit, level and attribute displays, skill names, text fields, flag unit and favourites,
    /// then the OK state.
    /// </summary>
    public void EditCommanderShow()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        // The portrait is hidden for a slot without a figure; both holders are cleared whether or
        // not a figure is set, so nothing stale is left from another slot.
        editPortrait.gameObject.SetActive(_commander.figure > 0);
        for (int i = editNpcBack.childCount - 1; i >= 0; i--)
        {
            Destroy(editNpcBack.GetChild(i).gameObject);
        }
        for (int i = editFlagunitBack.childCount - 1; i >= 0; i--)
        {
            Destroy(editFlagunitBack.GetChild(i).gameObject);
        }

        if (_commander.figure > 0)
        {
            CustomFigure _customFigure = Informations.Instance.GetCustomFigure(_commander.figure);
            editPortrait.Show(_customFigure.portrait, false);
            // The NPC model prefab path ends in the figure's model number.
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/EventShow/NPCs/npcModel" + _customFigure.model));
            obj.transform.SetParent(editNpcBack, false);
        }

        EditCharacterShow();
        EditLvUpTypeShow();
        EditAttributeShow();
        if (_commander.talent == 0)
        {
            editTalentName.text = LanguageCollect.Instance.GetMenuName(2);
            editTalentName.GetComponent<HoverTipController>().SetData(TipType.None);
        }
        else
        {
            editTalentName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(_commander.talent).name);
            editTalentName.GetComponent<HoverTipController>().SetData(TipType.Talent, _commander.talent);
        }

        if (_commander.strategy == 0)
        {
            editStrategyName.text = LanguageCollect.Instance.GetMenuName(2);
            editStrategyName.GetComponent<HoverTipController>().SetData(TipType.None);
        }
        else
        {
            editStrategyName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderStrategy(_commander.strategy).name);
            editStrategyName.GetComponent<HoverTipController>().SetData(TipType.Strategy, _commander.strategy);
        }

        if (_commander.tactics == 0)
        {
            editTacticsName.text = LanguageCollect.Instance.GetMenuName(2);
            editTacticsName.GetComponent<HoverTipController>().SetData(TipType.None);
        }
        else
        {
            editTacticsName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(_commander.tactics).name);
            editTacticsName.GetComponent<HoverTipController>().SetData(TipType.Tactics, _commander.tactics);
        }
        // Empty text fields show placeholder text 6084 instead. The OnChange handlers compare
        // against that same text, so the placeholder is not written back as a value.
        if(_commander.name == "")
        {
            nameInputFiled.text = LanguageCollect.Instance.GetMenuName(6084);
        }
        else
        {
            nameInputFiled.text = _commander.name;
        }

        if (_commander.info == "")
        {
            storyInputField.text = LanguageCollect.Instance.GetMenuName(6084);
        }
        else
        {
            storyInputField.text = _commander.info;
        }

        if (_commander.stratgeySpeeking == "")
        {
            strategyInputField.text = LanguageCollect.Instance.GetMenuName(6084);
        }
        else
        {
            strategyInputField.text = _commander.stratgeySpeeking;
        }

        if (_commander.tacticsSpeaking == "")
        {
            tacticsInputField.text = LanguageCollect.Instance.GetMenuName(6084);
        }
        else
        {
            tacticsInputField.text = _commander.tacticsSpeaking;
        }
        if (_commander.flagUnit > 0)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Collection/unitIcon/unitIcon" + _commander.flagUnit));
            obj.transform.SetParent(editFlagunitBack, false);
            editFlagunitName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(_commander.flagUnit).name);
        }
        else
        {
            editFlagunitName.text = LanguageCollect.Instance.GetMenuName(2);
        }

        EditFavoriteUnitShow();
        // Run last so the OK button reflects the values just loaded.
        CheckOKButton();
    }

    /// <summary>
    /// The edit can only be confirmed when the slot has a figure, a flag unit and a non-empty name;
    /// otherwise OK is disabled and its hover tip shows help text 6109.
    /// </summary>
    void CheckOKButton()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        bool _ok = _commander.figure > 0 && _commander.flagUnit > 0 && _commander.name != "";
        editOKButton.GetComponent<CommonButton>().Enable(_ok);
        if (_ok)
        {
            editOKButton.GetComponent<HoverTipController>().SetData(TipType.None);
        }
        else
        {
            editOKButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(6109));
        }
    }
    /// <summary>
    /// Splits personality into digits, e.g. 47 gives tens 4 and ones 7; a value of 5 gives 0 and 5.
    /// </summary>
    public void EditCharacterShow()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        int _tens = _commander.personality / 10;
        int _ones = _commander.personality - _tens * 10;
        editCharacterTens.text = _tens.ToString();
        editCharacterOnes.text = _ones.ToString();
    }
    /// <summary>
    /// Maps levelUpType 1 to 4 onto menu texts; any other value leaves the previous label text
    /// unchanged.
    /// </summary>
    public void EditLvUpTypeShow()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        switch (_commander.levelUpType)
        {
            case 1:
                lvUpTypeName.text = LanguageCollect.Instance.GetMenuName(6088);
                break;
            case 2:
                lvUpTypeName.text = LanguageCollect.Instance.GetMenuName(242);
                break;
            case 3:
                lvUpTypeName.text = LanguageCollect.Instance.GetMenuName(243);
                break;
            case 4:
                lvUpTypeName.text = LanguageCollect.Instance.GetMenuName(244);
                break;
        }
    }
    public void EditAttributeShow()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        
        editMilitaryCount.text = _commander.military.ToString();
        editIntellectCount.text = _commander.intellect.ToString();
        editAdminCount.text = _commander.admin.ToString();
    }
    /// <summary>
    /// Favourite units are shown as menu text at unit value + 324, e.g. 3 shows text 327. ShowUnit
    /// uses the same offset for unit type names.
    /// </summary>
    public void EditFavoriteUnitShow()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        int _nameId = _commander.faveourUnitFirst + 324;
        firstLikeUnitName.text = LanguageCollect.Instance.GetMenuName(_nameId);
        int _secondNameId = _commander.faveourUnitSecond + 324;
        secondLikeUnitName.text = LanguageCollect.Instance.GetMenuName(_secondNameId);
    }
    //input 
    public void DisableKeyboard()
    {
        // Turns off Rewired's keyboard controller, so key presses give no Rewired input until
        // EableKeyboard turns it back on.
        ReInput.controllers.Keyboard.enabled = false;
    }
    public void EableKeyboard()
    {
        ReInput.controllers.Keyboard.enabled = true;
    }
    /// <summary>
    /// An empty field or one still showing placeholder 6084 leaves the stored name as it was, so
    /// clearing the field does not clear the name. The OK state is rechecked either way.
    /// </summary>
    public void OnChangeNameInput()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        if (nameInputFiled.text != "" && nameInputFiled.text != LanguageCollect.Instance.GetMenuName(6084))
        {
            _commander.name = nameInputFiled.text;
        }
        CheckOKButton();
    }
    /// <summary>
    /// Same rule as the name field, applied to the commander's info text.
    /// </summary>
    public void OnChangeStoryInput()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        if (storyInputField.text != "" && storyInputField.text != LanguageCollect.Instance.GetMenuName(6084))
        {
            _commander.info = storyInputField.text;
        }
        CheckOKButton();
    }
    /// <summary>
    /// Same rule as the name field, applied to stratgeySpeeking.
    /// </summary>
    public void OnChangeStrategySpeakInput()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        if (strategyInputField.text != "" && strategyInputField.text != LanguageCollect.Instance.GetMenuName(6084))
        {
            _commander.stratgeySpeeking = strategyInputField.text;
        }
        CheckOKButton();
    }
    /// <summary>
    /// Same rule as the name field, applied to tacticsSpeaking.
    /// </summary>
    public void OnChangeTacticSpeakInput()
    {
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        if (tacticsInputField.text != "" && tacticsInputField.text != LanguageCollect.Instance.GetMenuName(6084))
        {
            _commander.tacticsSpeaking = tacticsInputField.text;
        }
        CheckOKButton();
    }

    /// <summary>
    /// Opens the portrait picker, rebuilding the list for the current isOriginal tab and the
    /// preview for the current selectFigure.
    /// </summary>
    public void ChoosePortraitShow()
    {
        titleText.text = LanguageCollect.Instance.GetMenuName(6074);
        startController.ShowTip(6100);
        ShowPortraitList();
        ShowChoosedPortrait();
        // _ok becomes true when any of the 20 slots already uses selectFigure; OK is enabled only
        // for a picked figure that no slot holds.
        bool _ok = false;
        for (int i = 0; i < 20; i++)
        {
            if (Informations.Instance.customCommanderTable[i].figure == selectFigure)
            {
                _ok = true;
                break;
            }
        }
        choosePortraitOKButton.GetComponent<CommonButton>().Enable(selectFigure > 0 && !_ok);
        mainMenu.SetActive(false);
        editMenu.SetActive(false);
        choosePortraitMenu.SetActive(true);
        chooseSkillMenu.SetActive(false);
        chooseFlagunitMenu.SetActive(false);
    }
    /// <summary>
    /// Rebuilds the portrait grid for the active tab and marks the matching tab button.
    /// </summary>
    public void ShowPortraitList()
    {
        tagOriginalButton.GetComponent<SelectTagTextButton>().Select(isOriginal);
        tagHistoricalButton.GetComponent<SelectTagTextButton>().Select(!isOriginal);
        for (int i = portraitsBack.childCount - 1; i >= 0; i--)
        {
            Destroy(portraitsBack.GetChild(i).gameObject);
        }
        choosePortraitButtons.Clear();
        int _height = 0;
        int _buttonNum = 0;
        // Figure ids run from 1 to customFigureNum; loop index i stands for figure i + 1, and the
        // button is given i.
        for (int i = 0; i < Informations.customFigureNum; i++)
        {
            int _i = i;
            int _historyId = Informations.Instance.GetCustomFigure(_i + 1).historyCoId;
            if ((isOriginal && _historyId == 0) || (!isOriginal && _historyId > 0))
            {

                GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/StartGame/CustomCommander/customPortraitButton"));
                obj.transform.SetParent(portraitsBack, false);
                obj.GetComponent<CustomPortraitButton>().Show(_i);
                choosePortraitButtons.Add(obj.GetComponent<CustomPortraitButton>());
                _buttonNum++;
            }
        }
        // Rows are the button count divided by five, rounded up, e.g. 12 buttons give 2 full rows
        // plus 1, so 3 rows and a height of 450.
        int _lineNum = _buttonNum / 5;
        if (_buttonNum % 5 > 0)
        {
            _lineNum++;
        }
        _height = _lineNum * 150;
        portraitsBack.sizeDelta = new Vector2(portraitsBack.sizeDelta.x, _height);
    }

    /// <summary>
    /// Records the picked figure, updates the button highlights and preview, and applies the same
    /// one-figure-per-slot rule as ChoosePortraitShow to the OK button.
    /// </summary>
    public void SelectPortrait(int figureId)
    {
        selectFigure = figureId;
        int _buttonCount = choosePortraitButtons.Count;
        for (int i = 0; i < _buttonCount; i++)
        {
            choosePortraitButtons[i].Select(choosePortraitButtons[i].id == selectFigure);
        }
        ShowChoosedPortrait();

        bool _ok = false;
        for (int i = 0; i < 20; i++)
        {
            if (Informations.Instance.customCommanderTable[i].figure == selectFigure)
            {
                _ok = true;
                break;
            }
        }
        choosePortraitOKButton.GetComponent<CommonButton>().Enable(selectFigure > 0 && !_ok);
    }

    /// <summary>
    /// Hides the preview when no figure is picked; otherwise replaces the NPC model and shows the
    /// figure's portrait.
    /// </summary>
    void ShowChoosedPortrait()
    {
        choosePortraitPanel.SetActive(selectFigure > 0);
        if (selectFigure > 0)
        {
            for (int i = choosePortraitNpcBack.childCount - 1; i >= 0; i--)
            {
                Destroy(choosePortraitNpcBack.GetChild(i).gameObject);
            }

            CustomFigure _customFigure = Informations.Instance.GetCustomFigure(selectFigure);
            choosePortrait.Show(_customFigure.portrait, false);
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/EventShow/NPCs/npcModel" + _customFigure.model));
            obj.transform.SetParent(choosePortraitNpcBack, false);
        }
    }

    /// <summary>
    /// The tip id depends on skillType: 6101 for talents, 6102 for strategies, 6103 for tactics.
    /// </summary>
    public void ChooseSkillShow()
    {
        titleText.text = LanguageCollect.Instance.GetMenuName(6075);
        startController.ShowTip(skillType + 6101);
        ShowSkillList();

        chooseSkillOKButton.GetComponent<CommonButton>().Enable(selectSkill > 0);
        mainMenu.SetActive(false);
        editMenu.SetActive(false);
        choosePortraitMenu.SetActive(false);
        chooseSkillMenu.SetActive(true);
        chooseFlagunitMenu.SetActive(false);
    }

    /// <summary>
    /// Builds the candidate id list for skillType and creates one row per id. The talent and
    /// tactics lists follow the same order; the strategy list is a fixed range. No duplicate check
    /// is made, so an id can appear more than once.
    /// </summary>
    void ShowSkillList()
    {
        for (int i = chooseSkillBack.childCount - 1; i >= 0; i--)
        {
            Destroy(chooseSkillBack.GetChild(i).gameObject);
        }

        List<int> _skillList = new List<int>();
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        switch (skillType)
        {
            case 0://talent
                // A figure with a historyCoId puts that id first in the list.
                if (_commander.figure > 0)
                {
                    CustomFigure _customFigure = Informations.Instance.GetCustomFigure(_commander.figure);
                    if (_customFigure.historyCoId > 0)
                    {
                        _skillList.Add(_customFigure.historyCoId);
                    }
                } 
                // Ids 109 to 118 are always offered, ten entries.
                for (int i = 109; i < 119; i++)//chara CO
                {
                    int _i = i;
                    _skillList.Add(_i);
                }

                // Only collection entries flagged in Controller.commanderCollections contribute,
                // and only when their commander's species is 2 or less; the talent list adds that
                // commander's talent.
                for (int i = 0; i < Informations.commanderCollectionCount; i++)
                {
                    CollectionCommander _collection = Informations.Instance.GetCollectionCommander(i);
                    if (Controller.commanderCollections[i])
                    {
                        Commander _commanderData = Informations.Instance.GetCommander(_collection.commander);
                        if (_commanderData.species <= 2)
                        {
                            _skillList.Add(_commanderData.talent);
                        }
                    }
                }

                break;
            case 1://strategy
                // Strategies are the fixed ids 1 to 21.
                for (int i = 1; i < 22; i++)
                {
                    int _i = i;
                    _skillList.Add(_i);
                }
                break;
            case 2://tactics
                if (_commander.figure > 0)
                {
                    CustomFigure _customFigure = Informations.Instance.GetCustomFigure(_commander.figure);
                    if (_customFigure.historyCoId > 0)
                    {
                        _skillList.Add(_customFigure.historyCoId);
                    }
                } 
                for (int i = 109; i < 119; i++)//chara CO
                {
                    int _i = i;
                    _skillList.Add(_i);
                }

                for (int i = 0; i < Informations.commanderCollectionCount; i++)
                {
                    CollectionCommander _collection = Informations.Instance.GetCollectionCommander(i);
                    if (Controller.commanderCollections[i])
                    {
                        // Same filter as the talent case, but adds the collected commander's
                        // tactics id.
                        Commander _commanderData = Informations.Instance.GetCommander(_collection.commander);
                        if (_commanderData.species <= 2)
                        {
                            _skillList.Add(_commanderData.tactics);
                        }
                    }
                }

                break;
        }

        //output
        chooseSkillButtons.Clear();
        int _count = _skillList.Count;
        // Each row is 40 high, e.g. 15 entries give a height of 600.
        chooseSkillBack.sizeDelta = new Vector2(chooseSkillBack.sizeDelta.x, 40 * _count);
        for (int i = 0; i < _count; i++)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/StartGame/CustomCommander/skillLineButton"));
            obj.transform.SetParent(chooseSkillBack, false);
            // Each row is given its id together with skillType.
            obj.GetComponent<SkillLineButton>().Show(_skillList[i], skillType);
            chooseSkillButtons.Add(obj.GetComponent<SkillLineButton>());
        }
    }

    /// <summary>
    /// Records the picked skill, highlights the matching row and enables OK only for an id above 0.
    /// </summary>
    public void SelectSkill(int skillId)
    {
        selectSkill = skillId;
        for (int i = chooseSkillButtons.Count - 1; i >= 0; i--)
        {
            chooseSkillButtons[i].Select(chooseSkillButtons[i].id == selectSkill);
        }
        chooseSkillOKButton.GetComponent<CommonButton>().Enable(selectSkill > 0);
    }

    /// <summary>
    /// Rebuilds the unit list through the method for the current unitSortType, which also resets
    /// the tab highlights and hides the details panel.
    /// </summary>
    public void ChooseUnitShow()
    {
        titleText.text = LanguageCollect.Instance.GetMenuName(6076);
        startController.ShowTip(6104);
        switch (unitSortType)
        {
            case 0:
                ShowUnitAll();
                break;
            case 1:
                ShowUnitShip();
                break;
            case 2:
                ShowUnitArm();
                break;
        }
        mainMenu.SetActive(false);
        editMenu.SetActive(false);
        choosePortraitMenu.SetActive(false);
        chooseSkillMenu.SetActive(false);
        chooseFlagunitMenu.SetActive(true);
   
    }

    /// <summary>
    /// Builds candidate flag units for the current filter, in order: the historical commander's
    /// flag unit, ids 269 to 278, then collected units. Each passes only when unitSortType is 0 or
    /// equals the unit's kind.
    /// </summary>
    void ShowUnitList()
    {
        for (int i = chooseUnitBack.childCount - 1; i >= 0; i--)
        {
            Destroy(chooseUnitBack.GetChild(i).gameObject);
        }

        List<int> _list = new List<int>();
        CustomCommander _commander = Informations.Instance.customCommanderTable[selectSlot];
        if (_commander.figure > 0)
        {
            CustomFigure _customFigure = Informations.Instance.GetCustomFigure(_commander.figure);
            if (_customFigure.historyCoId > 0)
            {
                // For a figure with a historyCoId, that commander's own flag unit is offered
                // first.
                Commander _customard = Informations.Instance.GetCommander(_customFigure.historyCoId);
                UnitTypeData _unitTypeData = Informations.Instance.GetUnitTypeData(_customard.flagUnit);
                if (unitSortType == 0 || unitSortType == _unitTypeData.kind)
                {
                    _list.Add(_customard.flagUnit);
                }
            }
        }
        for (int i = 269; i < 279; i++)
        {
            UnitTypeData _unitTypeData = Informations.Instance.GetUnitTypeData(i);
            if (unitSortType == 0 || unitSortType == _unitTypeData.kind)
            {
                _list.Add(_unitTypeData.id);
            }
        }

        for (int i = 0; i < Informations.unitCollectionCount; i++)
        {
            CollectionUnit _collection = Informations.Instance.GetCollectionUnit(i);
            if (Controller.unitCollections[i])
            {
                UnitTypeData _unitTypeData = Informations.Instance.GetUnitTypeData(_collection.unit);
                // A collected unit is offered only when its collection entry has a commander above
                // 0 and its unit type is below 8.
                if (_collection.commander > 0 && _unitTypeData.type < 8)
                {
                        if (unitSortType == 0 || unitSortType == _unitTypeData.kind)
                        {
                            _list.Add(_collection.unit);
                        } 
                }
            }
        }

        int _count = _list.Count;
        // Rows are the count divided by six, rounded up, e.g. 13 units give 2 full rows plus 1, so
        // 3 rows and a height of 276.
        int _line = _count / 6;
        if (_count % 6 > 0)
        {
            _line++;
        }
        chooseUnitButtons.Clear();
        chooseUnitBack.sizeDelta = new Vector2(chooseUnitBack.sizeDelta.x, 92 * _line);
        for (int i = 0; i < _count; i++)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/StartGame/CustomCommander/customFlagunitButton"));
            obj.transform.SetParent(chooseUnitBack, false);
            obj.GetComponent<CustomFlagunitButton>().Show(_list[i]);
            chooseUnitButtons.Add(obj.GetComponent<CustomFlagunitButton>());
        }
        // _ok becomes true when any slot already uses selectFlagUnit as its flag unit; OK needs a
        // picked unit that no slot holds. selectFlagUnit is kept from earlier, so this state can
        // still reflect an earlier pick.
        bool _ok = false;
        for (int i = 0; i < 20; i++)
        {
            if (Informations.Instance.customCommanderTable[i].flagUnit == selectFlagUnit)
            {
                _ok = true;
                break;
            }
        }
        chooseUnitOKButton.GetComponent<CommonButton>().Enable(selectFlagUnit > 0 && !_ok);
    }

    /// <summary>
    /// Shows every unit; the details panel is hidden after the list is rebuilt.
    /// </summary>
    public void ShowUnitAll()
    {
        tagAllButton.GetComponent<SelectTagTextButton>().Select(true);
        tagShipButton.GetComponent<SelectTagTextButton>().Select(false);
        tagArmButton.GetComponent<SelectTagTextButton>().Select(false);
        unitSortType = 0;
        ShowUnitList();
        selectedUnitPanel.SetActive(false);
    }

    /// <summary>
    /// Filters the list to units of kind 1.
    /// </summary>
    public void ShowUnitShip()
    {
        tagAllButton.GetComponent<SelectTagTextButton>().Select(false);
        tagShipButton.GetComponent<SelectTagTextButton>().Select(true);
        tagArmButton.GetComponent<SelectTagTextButton>().Select(false);
        unitSortType = 1;
        ShowUnitList();
        selectedUnitPanel.SetActive(false);
    }

    /// <summary>
    /// Filters the list to units of kind 2.
    /// </summary>
    public void ShowUnitArm()
    {
        tagAllButton.GetComponent<SelectTagTextButton>().Select(false);
        tagShipButton.GetComponent<SelectTagTextButton>().Select(false);
        tagArmButton.GetComponent<SelectTagTextButton>().Select(true);
        unitSortType = 2;
        ShowUnitList();
        selectedUnitPanel.SetActive(false);
    }
    /// <summary>
    /// Records the picked unit, highlights the matching button, fills the details panel and applies
    /// the one-flag-unit-per-slot rule to OK.
    /// </summary>
    public void SelectUnit(int unitId)
    {
        selectFlagUnit = unitId;
        for (int i = chooseUnitButtons.Count - 1; i >= 0; i--)
        {
            chooseUnitButtons[i].Select(chooseUnitButtons[i].id == selectFlagUnit);
        }

        ShowUnit();
        bool _ok = false;
        for (int i = 0; i < 20; i++)
        {
            if(Informations.Instance.customCommanderTable[i].flagUnit == selectFlagUnit)
            {
                _ok = true;
                break;
            }
        }
        chooseUnitOKButton.GetComponent<CommonButton>().Enable(selectFlagUnit > 0 && !_ok);
    }

    /// <summary>
    /// Fills the details panel for selectFlagUnit from its UnitTypeData; with 0 the panel is only
    /// hidden.
    /// </summary>
    void ShowUnit()
    {
        selectedUnitPanel.SetActive(selectFlagUnit > 0);
        if (selectFlagUnit > 0)
        {
            UnitTypeData _unitData = Informations.Instance.GetUnitTypeData(selectFlagUnit);
            string _name = LanguageCollect.Instance.GetMenuName(_unitData.name);

            for (int i = pictureBack.childCount - 1; i >= 0; i--)
            {
                Destroy(pictureBack.GetChild(i).gameObject);
            }

            // The picture prefab path ends in the unit id; its material gets the faction texture
            // for baseColor as _SwapTex.
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitPicture/unitPicture" + _unitData.id));
            obj.transform.SetParent(pictureBack, false);
            obj.GetComponent<Image>().material.SetTexture("_SwapTex", Informations.factionTextures[_unitData.baseColor]);

            selectedUnitName.text = _name;

            // organism 1 and 2 show the tag with menu texts 339 and 340; 0 hides it, and any other
            // value leaves the tag as it was.
            switch (_unitData.organism)//bio:1 ; tech:2 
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
            // Type names use the same +324 menu offset as the favourite unit labels.
            typeText.text = LanguageCollect.Instance.GetMenuName(_unitData.type + 324);
            // weapons[n, 0] holds the weapon id and weapons[n, 1] its count; an id of 0 hides that
            // slot. The icon is shown with id + 1, e.g. weapon 3 displays image 4.
            if (_unitData.weapons[0, 0] > 0)
            {
                weaponIcon1.gameObject.SetActive(true);
                weaponIcon1.Show(_unitData.weapons[0, 0] + 1);
                weaponCount1.text = _unitData.weapons[0, 1].ToString();
                weaponIcon1.GetComponent<HoverTipController>().SetData(TipType.Weapon, _unitData.weapons[0, 0], _unitData.weapons[0, 1]);
            }
            else
            {
                weaponIcon1.gameObject.SetActive(false);
            }
            if (_unitData.weapons[1, 0] > 0)
            {
                weaponIcon2.gameObject.SetActive(true);
                weaponIcon2.Show(_unitData.weapons[1, 0] + 1);
                weaponCount2.text = _unitData.weapons[1, 1].ToString();
                weaponIcon2.GetComponent<HoverTipController>().SetData(TipType.Weapon, _unitData.weapons[1, 0], _unitData.weapons[1, 1]);
            }
            else
            {
                weaponIcon2.gameObject.SetActive(false);
            }

            // Shield and each of the three ability slots are shown only for an id above 0, again
            // drawn with id + 1.
            shieldIcon.gameObject.SetActive(_unitData.shield > 0);
            if (_unitData.shield > 0)
            {
                shieldIcon.Show(_unitData.shield + 1);
                shieldIcon.GetComponent<HoverTipController>().SetData(TipType.Shield, _unitData.shield);
            }

            abilityIcon1.gameObject.SetActive(_unitData.ablitys[0] > 0);
            abilityIcon2.gameObject.SetActive(_unitData.ablitys[1] > 0);
            abilityIcon3.gameObject.SetActive(_unitData.ablitys[2] > 0);
            if (_unitData.ablitys[0] > 0)
            {
                abilityIcon1.Show(_unitData.ablitys[0] + 1);
                abilityIcon1.GetComponent<HoverTipController>().SetData(TipType.Ablity, _unitData.ablitys[0]);
            }
            if (_unitData.ablitys[1] > 0)
            {
                abilityIcon2.Show(_unitData.ablitys[1] + 1);
                abilityIcon2.GetComponent<HoverTipController>().SetData(TipType.Ablity, _unitData.ablitys[1]);
            }
            if (_unitData.ablitys[2] > 0)
            {
                abilityIcon3.Show(_unitData.ablitys[2] + 1);
                abilityIcon3.GetComponent<HoverTipController>().SetData(TipType.Ablity, _unitData.ablitys[2]);
            }
            powerCount.text = _unitData.power.ToString();

            // An energy of 0 shows "--" instead of a number; cost below follows the same rule.
            if(_unitData.energy == 0)
            {
                energyCount.text = "--";
            }
            else
            {
                energyCount.text = _unitData.energy.ToString();
            }
            agilityCount.text = _unitData.agile.ToString();
            moveCount.text = _unitData.move.ToString();

            if (_unitData.cost == 0)
            {
                costCount.text = "--";
            }
            else
            {
                costCount.text = _unitData.cost.ToString();
            }


            // If both upkeep values are 0, "--" is shown with no icon. Otherwise organism 1 shows
            // the gene value and icon, and any other organism shows the supply value and icon.
            if (_unitData.upkeepSupply == 0 && _unitData.upkeepGene == 0)
            {
                upkeepCount.text = "--";
                upkeepSupply.SetActive(false);
                upkeepGene.SetActive(false);
            }
            else if (_unitData.organism == 1)//bio
            {
                upkeepGene.SetActive(true);
                upkeepSupply.SetActive(false);
                upkeepCount.text = _unitData.upkeepGene.ToString();
            }
            else
            {
                upkeepGene.SetActive(false);
                upkeepSupply.SetActive(true);
                upkeepCount.text = _unitData.upkeepSupply.ToString();
            }

            // Disband uses the same rule as upkeep: "--" when both are 0, gene for organism 1,
            // supply for the rest.
            if (_unitData.disbandSupply == 0 && _unitData.disbandGene == 0)
            {
                disbandCount.text = "--";
                disbandSupply.SetActive(false);
                disbandGene.SetActive(false);
            }
            else if (_unitData.organism == 1)//bio
            {
                disbandGene.SetActive(true);
                disbandSupply.SetActive(false);
                disbandCount.text = _unitData.disbandGene.ToString();
            }
            else
            {
                disbandGene.SetActive(false);
                disbandSupply.SetActive(true);
                disbandCount.text = _unitData.disbandSupply.ToString();
            }

            // The bombing and assault icons appear only for values above 0, but their counts are
            // written either way.
            bombing.SetActive(_unitData.bombardment > 0);
            assault.SetActive(_unitData.assault > 0);
            bombingCount.text = _unitData.bombardment.ToString();
            assaultCount.text = _unitData.assault.ToString();
        }
    }
}
