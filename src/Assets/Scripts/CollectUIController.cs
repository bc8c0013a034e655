/*
 * Builds and runs the collection screen. It fills the localized labels, spawns one button for each
 * hero, unit and event collection entry, and shows the details of the selected entry. InitShow
 * runs SetText and then ISetButtons, which rebuilds every button list, waits briefly and opens the
 * hero tab. Each Choose method toggles the panels, lists and tag buttons, counts the unlocked
 * flags in Controller's collection arrays, resizes the scroll content and shows entry 0. Each Show
 * method highlights the button whose index matches the order passed in. It then shows either the
 * full data of an unlocked entry or the text saying what unlocks it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Inspector-wired view for the collection screen; every field below is assigned in the scene, and
/// the methods only read and toggle them.
/// </summary>
public class CollectUIController : MonoBehaviour
{

    //复用的组件
    public Text menuTitle;       //菜单标题
    public Text exitText;        //退出文本
    public Text tipText;         //提示文本
    public Text collectCountText;          //已收集文本

    //标签相关组件
    public Text heroText;        //武将标签文本
    public Text unitText;        //士兵标签文本
    public Text eventText;       //历史事件标签文本

    //英雄面板相关组件
    public Text storyTitle;      //武将描述标题
    public Text heroDataText;    //武将数据文本
    public Text storyText;       //故事文本
    public Text heroNeedTitle;   //武将需求标题
    public Text talentTitle;     //才干文本
    public Text strategyTitle;   //战略文本
    public Text tacticsTitle;    //战术文本
    public Text militaryTitle;   //武将武力文本
    public Text intellectTitle;  //武将智力文本
    public Text adminTitle;      //武将政治文本
    public Text characterTitle;  //武将个性文本

    //士兵面板相关组件
    public Text unitNeedTitle;   //士兵需求标题
    public Text weaponTitle;     //武器标题
    public Text shieldTitle;     //防具标题
    public Text abilityTitle;    //技能标题
    /// <summary>
    /// Caption labels for the unit attributes; the matching value texts are the *Count fields
    /// further down, written by ShowUnit.
    /// </summary>
    public Text power;           //攻击
    public Text energy;          //能量
    public Text agility;         //机动
    public Text move;            //移动
    public Text cost;            //价格
    public Text upkeep;          //保养
    public Text disband;         //解散
    public Text bombing;         //轰炸
    public Text assault;         //强袭

    //事件面板相关组件
    public Text eventNeedTitle;  //事件需求标题

    //完成度相关组件
    public Text collectPercent;    //收集完成度

    //英雄相关组件
    public PortraitController heroPortrait;
    public Text heroNameText;
    public Text storyContent;
    public Text heroNeedContet;
    public Text talentName;
    public Text strategyName;
    public Text tacticsName;
    public Text militaryCount;
    public Text intellectCount;
    public Text adminCount;
    public Text characterCount;
    public Button storyButton;
    public Button heroDataButton;
    /// <summary>
    /// heroUnlocked and heroNeed are mutually exclusive: ShowHero activates one and hides the other
    /// depending on the hero's unlock flag.
    /// </summary>
    public GameObject heroUnlocked;
    public GameObject heroNeed;
    /// <summary>
    /// storyBack and heroDataBack are likewise exclusive, switched by ShowHeroStory and
    /// ShowHeroData.
    /// </summary>
    public GameObject storyBack;
    public GameObject heroDataBack;

    //士兵相关组件
    public Text unitNeedContent;
    /// <summary>
    /// unitNeedBack and unitDataBack form an exclusive pair chosen by the unit's unlock flag.
    /// </summary>
    public GameObject unitNeedBack;
    public GameObject unitDataBack;
    public Text unitName;
    public GameObject bioTagBack;
    public Text bioText;
    public Text typeText;
    /// <summary>
    /// Parent for the single instantiated unit picture; ShowUnit destroys its children before
    /// adding a new one.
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
    /// Resource icons beside the upkeep and disband values; ShowUnit activates at most one of each
    /// pair, chosen by the unit's organism value.
    /// </summary>
    public GameObject upkeepSupply;
    public GameObject upkeepGene;
    public GameObject disbandSupply;
    public GameObject disbandGene;

    //事件相关组件
    public Text eventName;
    public Text eventContent;
    public Text eventNeedContet;
    public GameObject eventStory;
    public GameObject eventNeed;
    public GameObject eventPic;
    public RectTransform eventPicBack;


    //列表相关组件
    public GameObject heroPanel;
    public GameObject unitPanel;
    public GameObject eventPanel;
    public GameObject heroList;
    public GameObject unitList;
    public GameObject eventList;
    /// <summary>
    /// Scroll content rects that parent the spawned buttons; each Choose method sets their height
    /// to fit the rows of its list.
    /// </summary>
    public RectTransform heroButtonBack;
    public RectTransform unitButtonBack;
    public RectTransform eventButtonBack;

    //按钮相关的组件
    public List<Button> heroButtons = new List<Button>();
    public List<Button> unitButtons = new List<Button>();
    public List<Button> eventButtons = new List<Button>();
    public Button exitButton;
    public Button heroButton;
    public Button unitButton;
    public Button eventButton;

    //第一次进入后的显示
    public IEnumerator InitShow()
    {
        SetText();
        yield return StartCoroutine(ISetButtons());
    }

    //设置文本
    void SetText()
    {
        menuTitle.text = LanguageCollect.Instance.GetMenuName(5630);
        exitText.text = LanguageCollect.Instance.GetMenuName(78);
        tipText.text = LanguageCollect.Instance.GetMenuName(5770);
        collectCountText.text = LanguageCollect.Instance.GetMenuName(5637);
        heroText.text = LanguageCollect.Instance.GetMenuName(5631);
        unitText.text = LanguageCollect.Instance.GetMenuName(5632);
        eventText.text = LanguageCollect.Instance.GetMenuName(5633);
        storyTitle.text = LanguageCollect.Instance.GetMenuName(241);
        heroDataText.text = LanguageCollect.Instance.GetMenuName(229);
        storyText.text = LanguageCollect.Instance.GetMenuName(5634);
        heroNeedTitle.text = LanguageCollect.Instance.GetMenuName(5635);

        militaryTitle.text = LanguageCollect.Instance.GetMenuName(242);
        intellectTitle.text = LanguageCollect.Instance.GetMenuName(243);
        adminTitle.text = LanguageCollect.Instance.GetMenuName(244);
        talentTitle.text = LanguageCollect.Instance.GetMenuName(248);
        strategyTitle.text = LanguageCollect.Instance.GetMenuName(249);
        tacticsTitle.text = LanguageCollect.Instance.GetMenuName(250);

        unitNeedTitle.text = LanguageCollect.Instance.GetMenuName(5635);
        weaponTitle.text = LanguageCollect.Instance.GetMenuName(273);
        shieldTitle.text = LanguageCollect.Instance.GetMenuName(274);
        abilityTitle.text = LanguageCollect.Instance.GetMenuName(275);
        power.text = LanguageCollect.Instance.GetMenuName(27);
        energy.text = LanguageCollect.Instance.GetMenuName(28);
        agility.text = LanguageCollect.Instance.GetMenuName(276);
        move.text = LanguageCollect.Instance.GetMenuName(277);
        cost.text = LanguageCollect.Instance.GetMenuName(272);
        upkeep.text = LanguageCollect.Instance.GetMenuName(278);
        disband.text = LanguageCollect.Instance.GetMenuName(279);
        bombing.text = LanguageCollect.Instance.GetMenuName(258);
        assault.text = LanguageCollect.Instance.GetMenuName(259);

        eventNeedTitle.text = LanguageCollect.Instance.GetMenuName(5635);

        militaryTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3752));
        intellectTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3754));
        adminTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3753));
        characterTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(6336));
    }

    //设置按钮
    IEnumerator ISetButtons()
    {
        // Old buttons are destroyed from the last child down, which keeps each GetChild index
        // valid while the loop runs.
        for(int i = heroButtonBack.childCount - 1;i >= 0;i--)
        {
            Destroy(heroButtonBack.GetChild(i).gameObject);
        }
        for (int i = unitButtonBack.childCount - 1; i >= 0; i--)
        {
            Destroy(unitButtonBack.GetChild(i).gameObject);
        }
        for (int i = eventButtonBack.childCount - 1; i >= 0; i--)
        {
            Destroy(eventButtonBack.GetChild(i).gameObject);
        }
        // Clearing the lists keeps references to destroyed buttons from staying in front of the
        // new ones and shifting every index.
        heroButtons.Clear();
        unitButtons.Clear();
        eventButtons.Clear();
        for (int i = 0; i < Informations.commanderCollectionCount; i++)
        {
            int num = i;
            // Each button gets its collection index through Show and is added at the same position
            // in heroButtons, keeping list index and collection order aligned.
            GameObject buttonObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Collection/collectHeroButton"));
            // Passing false keeps the prefab's local layout under the content rect instead of
            // preserving its world position.
            buttonObj.transform.SetParent(heroButtonBack, false);
            buttonObj.GetComponent<CollectCommanderButton>().Show(num);
            heroButtons.Add(buttonObj.GetComponent<Button>());
        }
        for (int i = 0; i < Informations.unitCollectionCount; i++)
        {
            int num = i;
            // Same pattern as the hero loop, using the unit button prefab and the unit collection
            // count.
            GameObject buttonObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Collection/collectUnitButton"));
            buttonObj.transform.SetParent(unitButtonBack, false);
            buttonObj.GetComponent<CollectUnitButton>().Show(num);
            unitButtons.Add(buttonObj.GetComponent<Button>());
        }
        for (int i = 0; i < Informations.eventCollectionCount; i++)
        {
            int num = i;
            // Same pattern again for events, using the event button prefab.
            GameObject buttonObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Collection/collectEventButton"));
            buttonObj.transform.SetParent(eventButtonBack, false);
            buttonObj.GetComponent<CollectEventButton>().Show(num);
            eventButtons.Add(buttonObj.GetComponent<Button>());
        }
        // Waits 0.1 seconds, past the end of the current frame, so Unity's deferred Destroy of the
        // old children has finished before the default hero tab is opened.
        yield return new WaitForSeconds(0.1f);
        ChooseHero();
    }

    //选择英雄
    public void ChooseHero()
    {
        heroPanel.SetActive(true);
        unitPanel.SetActive(false);
        eventPanel.SetActive(false);
        heroList.SetActive(true);
        unitList.SetActive(false);
        eventList.SetActive(false);
        heroButton.GetComponent<SelectTagTextButton>().Select(true);
        unitButton.GetComponent<SelectTagTextButton>().Select(false);
        eventButton.GetComponent<SelectTagTextButton>().Select(false);
        int unlockedCount = 0;
        // Counts true flags among the first commanderCollectionCount entries of
        // Controller.commanderCollections; the order of the loop does not affect the count.
        for (int i = Informations.commanderCollectionCount - 1; i >= 0; i--)
        {
            if (Controller.commanderCollections[i])
            {
                unlockedCount++;
            }
        }
        // Shown as unlocked over total, e.g. 5 of 12 heroes gives "5 / 12".
        collectPercent.text = unlockedCount + " / " + Informations.commanderCollectionCount;

        // Row count at six entries per row, rounded up: 13 heroes gives 13 / 6 = 2, and the
        // remainder 1 adds a row, making 3.
        int line = Informations.commanderCollectionCount / 6;
        if (Informations.commanderCollectionCount % 6 > 0)
        {
            line += 1;
        }
        // Height is 138 per row less 8, so 3 rows gives 406; the width is kept as it is.
        heroButtonBack.sizeDelta = new Vector2(heroButtonBack.sizeDelta.x, 138 * line - 8);
        // Resets the content position so a list scrolled earlier starts again from its origin.
        heroButtonBack.anchoredPosition = new Vector2(0, 0);
        // Showing hero 0 also highlights its button and deselects the others.
        ShowHero(0);
    }

    //选择士兵
    public void ChooseUnit()
    {
        heroPanel.SetActive(false);
        unitPanel.SetActive(true);
        eventPanel.SetActive(false);
        heroList.SetActive(false);
        unitList.SetActive(true);
        eventList.SetActive(false);
        heroButton.GetComponent<SelectTagTextButton>().Select(false);
        unitButton.GetComponent<SelectTagTextButton>().Select(true);
        eventButton.GetComponent<SelectTagTextButton>().Select(false);
        int unlockedCount = 0;
        for (int i = Informations.unitCollectionCount - 1; i >= 0; i--)
        {
            if (Controller.unitCollections[i])
            {
                unlockedCount++;
            }
        }
        collectPercent.text = unlockedCount + " / " + Informations.unitCollectionCount;

        // Eight entries per row, rounded up: 20 units gives 2 rows plus 1 for the remainder 4, and
        // 92 × 3 − 8 = 268.
        int line = Informations.unitCollectionCount / 8;
        if (Informations.unitCollectionCount % 8 > 0)
        {
            line += 1;
        }
        unitButtonBack.sizeDelta = new Vector2(unitButtonBack.sizeDelta.x, 92 * line - 8);
        unitButtonBack.anchoredPosition = new Vector2(0, 0);
        ShowUnit(0);
    }

    //选择事件
    public void ChooseEvent()
    {
        heroPanel.SetActive(false);
        unitPanel.SetActive(false);
        eventPanel.SetActive(true);
        heroList.SetActive(false);
        unitList.SetActive(false);
        eventList.SetActive(true);
        heroButton.GetComponent<SelectTagTextButton>().Select(false);
        unitButton.GetComponent<SelectTagTextButton>().Select(false);
        eventButton.GetComponent<SelectTagTextButton>().Select(true);
        int unlockedCount = 0;
        for (int i = Informations.eventCollectionCount - 1; i >= 0; i--)
        {
            if (Controller.eventCollections[i])
            {
                unlockedCount++;
            }
        }
        collectPercent.text = unlockedCount + " / " + Informations.eventCollectionCount;

        // Four entries per row, rounded up: 10 events gives 2 rows plus 1 for the remainder 2, so
        // the height is 268.
        int line = Informations.eventCollectionCount / 4;
        if (Informations.eventCollectionCount % 4 > 0)
        {
            line += 1;
        }
        eventButtonBack.sizeDelta = new Vector2(eventButtonBack.sizeDelta.x, 92 * line - 8);
        eventButtonBack.anchoredPosition = new Vector2(0, 0);
        ShowEvent(0);
    }

    //显示英雄
    public void ShowHero(int order)
    {
        for (int i = 0; i < Informations.commanderCollectionCount; i++)
        {
            int num = i;
            heroButtons[i].GetComponent<CollectCommanderButton>().Select(num == order);
        }
        if (order >= 0 && order < Informations.commanderCollectionCount)
        {
            heroPanel.SetActive(true);
            CollectionCommander collectionData = Informations.Instance.GetCollectionCommander(order);
            // The collection entry holds only a commander id; the name, portrait and stats all
            // come from the commander record.
            Commander heroData = Informations.Instance.GetCommander(collectionData.commander);
            if (Controller.commanderCollections[order])
            {
                heroUnlocked.SetActive(true);
                heroNeed.SetActive(false);
                heroPortrait.Show(heroData.portrait, false);
                heroNameText.text = LanguageCollect.Instance.GetMenuName(heroData.name);
                // An unlocked hero always opens on the data view, whichever view was showing for
                // the previous hero.
                ShowHeroData();
                storyContent.text = LanguageCollect.Instance.GetMenuName(heroData.info);
                militaryCount.text = heroData.military.ToString();
                intellectCount.text = heroData.intellect.ToString();
                adminCount.text = heroData.admin.ToString();
                // A commander with positive breeding has the personality row hidden; any other
                // commander shows it with its caption and personality value.
                if (heroData.breeding > 0)
                {
                    characterTitle.gameObject.SetActive(false);
                    characterCount.gameObject.SetActive(false);
                }
                else
                {
                    characterTitle.gameObject.SetActive(true);
                    characterCount.gameObject.SetActive(true);
                    characterTitle.text = LanguageCollect.Instance.GetMenuName(5771);
                    characterCount.text = heroData.personality.ToString();
                }

                // The talent is always looked up by id, and its hover tip carries the talent id.
                talentName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(heroData.talent).name);
                talentName.GetComponent<HoverTipController>().SetData(TipType.Talent, heroData.talent);
                // A strategy of zero shows a fixed menu string and sets the tip type to None; a
                // positive one shows the strategy's name and a strategy tip.
                if (heroData.strategy > 0)
                {
                    strategyName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderStrategy(heroData.strategy).name);
                    strategyName.GetComponent<HoverTipController>().SetData(TipType.Strategy, heroData.strategy);
                }
                else
                {
                    strategyName.text = LanguageCollect.Instance.GetMenuName(2);
                    strategyName.GetComponent<HoverTipController>().SetData(TipType.None);
                }
                tacticsName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(heroData.tactics).name);
                tacticsName.GetComponent<HoverTipController>().SetData(TipType.Tactics, heroData.tactics);
            }
            else
            {
                heroUnlocked.SetActive(false);
                heroNeed.SetActive(true);
                // need values 0, 1 and 2 each pick a different message key, and each receives the
                // hero's localized name as its argument.
                if (collectionData.need == 0)
                {
                    heroNeedContet.text = LanguageCollect.Instance.GetMenuName(5639, LanguageCollect.Instance.GetMenuName(heroData.name));
                }
                else if (collectionData.need == 1)
                {
                    heroNeedContet.text = LanguageCollect.Instance.GetMenuName(5638, LanguageCollect.Instance.GetMenuName(heroData.name));
                }
                else if (collectionData.need == 2)
                {
                    heroNeedContet.text = LanguageCollect.Instance.GetMenuName(5941, LanguageCollect.Instance.GetMenuName(heroData.name));
                }
            }
        }
        else
        {
            heroPanel.SetActive(false);
        }
    }

    //显示英雄数据
    public void ShowHeroData()
    {
        heroDataBack.SetActive(true);
        storyBack.SetActive(false);
    }

    //显示英雄介绍
    public void ShowHeroStory()
    {
        heroDataBack.SetActive(false);
        storyBack.SetActive(true);
    }

    //显示士兵
    public void ShowUnit(int order)
    {
        for (int i = 0; i < Informations.unitCollectionCount; i++)
        {
            int num = i;
            unitButtons[i].GetComponent<CollectUnitButton>().Select(num == order);
        }
        if (order >= 0 && order < Informations.unitCollectionCount)
        {
            unitPanel.SetActive(true);
            CollectionUnit collectionData = Informations.Instance.GetCollectionUnit(order);
            UnitTypeData unitData = Informations.Instance.GetUnitTypeData(collectionData.unit);
            // The localized name is read before the branch because both the unlocked view and the
            // requirement messages use it.
            string unitName = LanguageCollect.Instance.GetMenuName(unitData.name);
            if (Controller.unitCollections[order])
            {
                unitDataBack.SetActive(true);
                unitNeedBack.SetActive(false);
                //加载图片
                for (int i = pictureBack.childCount - 1;i >= 0;i--)
                {
                    Destroy(pictureBack.GetChild(i).gameObject);
                }
                // The prefab path ends with the unit id, e.g. id 12 loads
                // Prefabs/UI/UnitPicture/unitPicture12.
                GameObject pictureObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitPicture/unitPicture" + unitData.id));
                pictureObj.transform.SetParent(pictureBack, false);
                // The picture's material receives the faction texture at index
                // collectionData.color under the _SwapTex property.
                pictureObj.GetComponent<Image>().material.SetTexture("_SwapTex", Informations.factionTextures[collectionData.color]);//切换纹理

                //单位基本信息
                this.unitName.text = unitName;
                // Organism 0 hides the tag, while 1 and 2 show it with different captions.
                switch(unitData.organism)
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
                // The type caption key is the type plus 324, e.g. type 3 reads key 327.
                typeText.text = LanguageCollect.Instance.GetMenuName(unitData.type + 324);

                //设置武器
                if (unitData.weapons[0, 0] > 0)
                {
                    weaponIcon1.gameObject.SetActive(true);
                    weaponIcon1.Show(unitData.weapons[0, 0] + 1);
                    weaponCount1.text = unitData.weapons[0, 1].ToString();
                    weaponIcon1.GetComponent<HoverTipController>().SetData(TipType.Weapon, unitData.weapons[0, 0], unitData.weapons[0, 1]); //增加提示
                }
                else
                {
                    weaponIcon1.gameObject.SetActive(false);
                }
                if (unitData.weapons[1, 0] > 0)
                {
                    weaponIcon2.gameObject.SetActive(true);
                    weaponIcon2.Show(unitData.weapons[1, 0] + 1);
                    weaponCount2.text = unitData.weapons[1, 1].ToString();
                    weaponIcon2.GetComponent<HoverTipController>().SetData(TipType.Weapon, unitData.weapons[1, 0], unitData.weapons[1, 1]); //增加提示
                }
                else
                {
                    weaponIcon2.gameObject.SetActive(false);
                }

                //设置防具
                shieldIcon.gameObject.SetActive(unitData.shield > 0);
                if (unitData.shield > 0)
                {
                    shieldIcon.Show(unitData.shield + 1);
                    shieldIcon.GetComponent<HoverTipController>().SetData(TipType.Shield, unitData.shield); //增加提示
                }

                //设置技能
                abilityIcon1.gameObject.SetActive(unitData.ablitys[0] > 0);
                abilityIcon2.gameObject.SetActive(unitData.ablitys[1] > 0);
                abilityIcon3.gameObject.SetActive(unitData.ablitys[2] > 0);
                if (unitData.ablitys[0] > 0)
                {
                    abilityIcon1.Show(unitData.ablitys[0] + 1);
                    abilityIcon1.GetComponent<HoverTipController>().SetData(TipType.Ablity, unitData.ablitys[0]); //增加提示
                }
                if (unitData.ablitys[1] > 0)
                {
                    abilityIcon2.Show(unitData.ablitys[1] + 1);
                    abilityIcon2.GetComponent<HoverTipController>().SetData(TipType.Ablity, unitData.ablitys[1]); //增加提示
                }
                if (unitData.ablitys[2] > 0)
                {
                    abilityIcon3.Show(unitData.ablitys[2] + 1);
                    abilityIcon3.GetComponent<HoverTipController>().SetData(TipType.Ablity, unitData.ablitys[2]); //增加提示
                }

                //设置属性
                powerCount.text = unitData.power.ToString();
                // A zero energy or zero cost shows "--" instead of a number.
                if (unitData.energy == 0)
                {
                    energyCount.text = "--";
                }
                else
                {
                    energyCount.text = unitData.energy.ToString();
                }
                agilityCount.text = unitData.agile.ToString();
                moveCount.text = unitData.move.ToString();
                if (unitData.cost == 0)
                {
                    costCount.text = "--";
                }
                else
                {
                    costCount.text = unitData.cost.ToString();
                }
                // If both upkeep amounts are zero, "--" is shown with no icon. Otherwise organism
                // 1 shows the gene amount and gene icon, and every other organism shows the supply
                // amount and supply icon.
                if(unitData.upkeepSupply == 0 && unitData.upkeepGene == 0)
                {
                    upkeepCount.text = "--";
                    upkeepSupply.SetActive(false);
                    upkeepGene.SetActive(false);
                }
                else if(unitData.organism == 1)//生物
                {
                    upkeepGene.SetActive(true);
                    upkeepSupply.SetActive(false);
                    upkeepCount.text = unitData.upkeepGene.ToString();
                }
                else
                {
                    upkeepGene.SetActive(false);
                    upkeepSupply.SetActive(true);
                    upkeepCount.text = unitData.upkeepSupply.ToString();
                }
                // Disband values follow the same rule as upkeep.
                if (unitData.disbandSupply == 0 && unitData.disbandGene == 0)
                {
                    disbandCount.text = "--";
                    disbandSupply.SetActive(false);
                    disbandGene.SetActive(false);
                }
                else if(unitData.organism == 1)
                {
                    disbandGene.SetActive(true);
                    disbandSupply.SetActive(false);
                    disbandCount.text = unitData.disbandGene.ToString();
                }
                else
                {
                    disbandGene.SetActive(false);
                    disbandSupply.SetActive(true);
                    disbandCount.text = unitData.disbandSupply.ToString();
                }
                
                // Bombing and assault captions are active only when their values are positive, and
                // both count texts are written either way.
                bombing.gameObject.SetActive(unitData.bombardment > 0);
                assault.gameObject.SetActive(unitData.assault > 0);
                bombingCount.text = unitData.bombardment.ToString();
                assaultCount.text = unitData.assault.ToString();
            }
            else
            {
                unitDataBack.SetActive(false);
                unitNeedBack.SetActive(true);
                // need 0 uses a message with the unit name, need 1 a faction message and need 2 a
                // message naming a commander together with the unit.
                if (collectionData.need == 0)
                {
                    this.unitNeedContent.text = LanguageCollect.Instance.GetMenuName(5641, unitName);
                }
                else if (collectionData.need == 1)
                {
                    string faction = LanguageCollect.Instance.GetMenuName(5727);
                    // A default faction string is used unless needFaction is positive; then the
                    // key is 348 plus needFaction, e.g. 2 gives key 350.
                    if(collectionData.needFaction > 0)
                    {
                        faction = LanguageCollect.Instance.GetMenuName(348 + collectionData.needFaction);
                    }
                    this.unitNeedContent.text = LanguageCollect.Instance.GetMenuName(5640, faction);
                }
                else if (collectionData.need == 2)
                {
                    // The entry's commander id is resolved to a localized name and passed together
                    // with the unit name.
                    Commander commander = Informations.Instance.GetCommander(collectionData.commander);
                    string heroName = LanguageCollect.Instance.GetMenuName(commander.name);
                    this.unitNeedContent.text = LanguageCollect.Instance.GetMenuName(5642, heroName, unitName);
                }
            }
        }
        else
        {
            unitPanel.SetActive(false);
        }
    }

    //显示事件
    public void ShowEvent(int order)
    {
        for (int i = 0; i < Informations.eventCollectionCount; i++)
        {
            int num = i;
            eventButtons[i].GetComponent<CollectEventButton>().Select(num == order);
        }
        if (order >= 0 && order < Informations.eventCollectionCount)
        {
            eventPanel.SetActive(true);
            CollectionEvent collectionData = Informations.Instance.GetCollectionEvent(order);
            if (Controller.eventCollections[order])
            {
                eventPic.SetActive(true);
                eventStory.SetActive(true);
                eventNeed.SetActive(false);
                //加载历史题材插画
                for (int i = eventPicBack.childCount - 1; i >= 0; i--)
                {
                    // The old illustration is cleared before the new one is added.
                    Destroy(eventPicBack.GetChild(i).gameObject);
                }
                // The path ends with the entry id, e.g. id 7 loads
                // Prefabs/UI/Collection/eventPic/event7.
                GameObject pictureObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Collection/eventPic/event" + collectionData.id));
                pictureObj.transform.SetParent(eventPicBack, false);

                //历史题材信息
                eventName.text = LanguageCollect.Instance.GetMenuName(collectionData.name);
                eventContent.text = LanguageCollect.Instance.GetMenuName(collectionData.info);
            }
            else
            {
                eventPic.SetActive(false);
                eventStory.SetActive(false);
                eventNeed.SetActive(true);
                // A locked event shows its own desc string directly rather than filling a
                // template.
                eventNeedContet.text = LanguageCollect.Instance.GetMenuName(collectionData.desc);
            }
        }
        else
        {
            eventPanel.SetActive(false);
        }
    }
}
