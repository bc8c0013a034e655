/*
 * Builds the faction-selection screen. Init sets the static labels and lays out the faction heads,
 * then recreates one minimap icon per planet. Show records the chosen faction, highlights its head
 * and fills the detail panel and tooltips. ShowPanel and ShowStoryData both branch on
 * selectFaction: ids up to Informations.factionSelectNum read the built-in FactionSelect table,
 * and higher ids read Informations.customFactions at index selectFaction - 38. The custom faction
 * heads and the commander, prestige, gold and supply values come from startCtrl. Init must run
 * before Show, because ShowPanel indexes planetIcons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectFactionController : MonoBehaviour {

    public FactionHeadButton[] factionHeads;
    public FactionHeadButton[] customFactionHeads;

    /// <summary>
    /// Shared by every branch. Changing it needs a Show call to refresh the heads and panel.
    /// </summary>
    public int selectFaction;
    public GameObject selectPanel;

    public GameObject dataBack;
    public GameObject storyBack;


    public Button startButton;
    public Button backButton;
    public Button storyButton;
    public Button dataButton;

    public Text selectFactionTitle;
    public Text dataName;
    public Text storyName;
    public Text storyText;
    public Text startGameText;
    public Text cancelText;
    public Text factionSpeaking;
    public Text factionName;

    public Text leaderName;
    public Text prestigeTitle;
    public Text planetTitle;
    public Text commanderTitle;
    public Text goldTitle;
    public Text supplyTitle;
    public Text factionTypeTitle;
    public Text geneTitle;
    public Text essenceTitle;
    public Text uniqueeUnitsTitle;

    public Text prestigeCount;
    public Text planetCount;
    public Text commanderCount;
    public Text goldCount;
    public Text supplyCount;
    public Text factionType;
    public Text geneCount;
    public Text essenceCount;

    public RectTransform[] uniqueUnits;
    /// <summary>
    /// Chooses between the data tab (false) and the story tab (true) in ShowStoryData.
    /// </summary>
    public bool showStory;
    public RectTransform planetIconBack;
    public PlanetIcon[] planetIcons;
    public PortraitController leaderHead;
    public ImageController facionFlag;

    public GameObject normalData;
    public GameObject alienData;

    public GameObject startCheckUI;

    public RectTransform headPanel;

    public StartSceneController startCtrl;

    /// <summary>
    /// The built-in heads need factionSelectNum entries and the custom heads three entries.
    /// </summary>
    public void Init()
    {
        selectFactionTitle.text=LanguageCollect.Instance.GetMenuName(79);
        dataName.text=LanguageCollect.Instance.GetMenuName(82);
        storyName.text=LanguageCollect.Instance.GetMenuName(83);
        startGameText.text=LanguageCollect.Instance.GetMenuName(84);
        cancelText.text=LanguageCollect.Instance.GetMenuName(11);
        
        prestigeTitle.text=LanguageCollect.Instance.GetMenuName(18);
        planetTitle.text=LanguageCollect.Instance.GetMenuName(19);
        commanderTitle.text=LanguageCollect.Instance.GetMenuName(20);
        goldTitle.text=LanguageCollect.Instance.GetMenuName(21);
        supplyTitle.text=LanguageCollect.Instance.GetMenuName(22);
        factionTypeTitle.text=LanguageCollect.Instance.GetMenuName(23);
        geneTitle.text=LanguageCollect.Instance.GetMenuName(48);
        essenceTitle.text=LanguageCollect.Instance.GetMenuName(4708);
        uniqueeUnitsTitle.text=LanguageCollect.Instance.GetMenuName(85);

        int customFactionNum=startCtrl.GetCustomFactionList().Count;
        // Shifts the head panel right by 10 per custom faction. For example, two custom factions
        // put it at x = 185.
        headPanel.localPosition=new Vector2(165+customFactionNum*10,150);

        // Clears icons from any earlier Init, iterating backward over the children. Destroy takes
        // effect at frame end, but the new array no longer refers to the old icons.
        for(int i=planetIconBack.childCount-1;i>=0;i--)
        {
            Object.Destroy(planetIconBack.GetChild(i).gameObject);
        }
        // Indexed by planet id - 1, so planet 1 is element 0.
        planetIcons=new PlanetIcon[Informations.planetNum];

        ShowFactionHead();

        for(int i=1;i<=Informations.planetNum;i++)
        {
            Planet planet=Informations.Instance.GetPlanet(i);
            GameObject icon=Instantiate(Resources.Load("Prefabs/UI/StartGame/startIcon")) as GameObject;
            icon.transform.SetParent(planetIconBack,false);
            // Each icon is placed at its planet's minimap position and starts unselected.
            icon.GetComponent<RectTransform>().anchoredPosition=planet.GetMinMapPos();
            PlanetIcon pi=icon.GetComponent<PlanetIcon>();
            pi.id=i;
            pi.CustomShow();
            pi.Select(false);

            int iNum=i-1;
            planetIcons[iNum]=pi;
        }
    }

    /// <summary>
    /// The order matters: the selection is stored first, because SelectFactionHead, ShowPanel and
    /// the start tooltip all read selectFaction.
    /// </summary>
    public void Show(int select)
    {
        selectFaction=select;
        SelectFactionHead();
        selectPanel.SetActive(true);
        ShowPanel();
        storyButton.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3708));
        dataButton.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3709));
        prestigeTitle.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3710));
        goldTitle.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3711));
        planetTitle.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3712));
        supplyTitle.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3713));
        commanderTitle.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3714));
        geneTitle.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3715));
        essenceTitle.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(5486));
        factionTypeTitle.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3716));
        uniqueeUnitsTitle.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3717));
        string stName="";
        if(selectFaction<=Informations.factionSelectNum)
        {
            FactionSelect faCre=Informations.Instance.GetFaction1Select(selectFaction);
            stName=LanguageCollect.Instance.GetMenuName(faCre.name);
        }
        else
        {
            // Custom factions are named directly, without a menu lookup.
            stName=Informations.Instance.customFactions[selectFaction-38].name;
        }
        startButton.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3718,stName));
    }

    /// <summary>
    /// Built-in heads get ids 1..factionSelectNum. The three custom heads are shown only for
    /// existing custom factions, and the rest are hidden.
    /// </summary>
    private void ShowFactionHead()
    {
        for(int i=0;i<Informations.factionSelectNum;i++)
        {
            int faId=i+1;
            factionHeads[i].Show(faId);
        }
        List<CustomFaction> cus=startCtrl.GetCustomFactionList();
        for(int i=0;i<3;i++)
        {
            if(i<cus.Count)
            {
                customFactionHeads[i].gameObject.SetActive(true);
                customFactionHeads[i].Show(cus[i].id);
            }
            else
            {
                customFactionHeads[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Highlights the head whose faId equals selectFaction. Hidden custom heads are compared too,
    /// using whatever faId they last held.
    /// </summary>
    private void SelectFactionHead()
    {
        for(int i=0;i<Informations.factionSelectNum;i++)
        {
            factionHeads[i].Select(factionHeads[i].faId==selectFaction);
        }
        for(int i=0;i<3;i++)
        {
            customFactionHeads[i].Select(customFactionHeads[i].faId==selectFaction);
        }
    }

    /// <summary>
    /// A built-in faction highlights every planet in its planets list. A custom faction highlights
    /// only its single planet.
    /// </summary>
    private void ShowPanel()
    {
        if(selectFaction<=Informations.factionSelectNum)
        {
            FactionSelect faCre=Informations.Instance.GetFaction1Select(selectFaction);
            for(int i=0;i<Informations.planetNum;i++)
            {
                int num=i+1;
                planetIcons[i].Select(faCre.planets.Contains(num));
            }

            leaderHead.Show(Informations.Instance.GetCommander(faCre.leader).portrait,false);
            facionFlag.Show(faCre.factionFlag);
            factionName.text=LanguageCollect.Instance.GetMenuName(faCre.name);
            int lead=Informations.Instance.GetCommander(faCre.leader).name;
            leaderName.text=LanguageCollect.Instance.GetMenuName(lead);
            factionSpeaking.text=LanguageCollect.Instance.GetMenuName(faCre.declaration);

            ShowStoryData();
        }
        else
        {
            CustomFaction faCre=Informations.Instance.customFactions[selectFaction-38];
            for(int i=0;i<Informations.planetNum;i++)
            {
                int num=i+1;
                planetIcons[i].Select(faCre.planet==num);
            }

            // The custom commander is looked up by index in customCommanderTable. Its figure
            // supplies the portrait.
            CustomCommander com=Informations.Instance.customCommanderTable[faCre.leader];
            CustomFigure fig=Informations.Instance.GetCustomFigure(com.figure);
            CustomFlag flag=Informations.Instance.GetCustomFlag(faCre.flag);
            leaderHead.Show(fig.portrait,false);
            facionFlag.Show(flag.flag);
            factionName.text=faCre.name;
            leaderName.text=com.name;
            CustomSide side=Informations.Instance.GetCustomSide(faCre.side);
            factionSpeaking.text=LanguageCollect.Instance.GetMenuName(side.selectText);

            ShowStoryData();
        }
    }

    /// <summary>
    /// Public so the tab buttons can call it after setting showStory. It swaps the tab highlights
    /// and backgrounds, then fills only the visible tab.
    /// </summary>
    public void ShowStoryData()
    {
        dataButton.GetComponent<LineTextButton>().Select(!showStory);
        storyButton.GetComponent<LineTextButton>().Select(showStory);


        
        dataBack.SetActive(!showStory);
        storyBack.SetActive(showStory);
        
        if(selectFaction<=Informations.factionSelectNum)
        {
            FactionSelect faCre=Informations.Instance.GetFaction1Select(selectFaction);
            if(showStory)
            {
                storyText.text=LanguageCollect.Instance.GetMenuName(faCre.info);
            }
            else
            {
                prestigeCount.text=faCre.prestige.ToString();

                planetCount.text=faCre.planets.Count.ToString();

                // The table's commander count plus every entry in startCtrl.activeCommanders with
                // isActived set and a status equal to this faction.
                int com=faCre.commanders;
                if(startCtrl.activeCommanders.Count>0)
                {
                    for(int i=startCtrl.activeCommanders.Count-1;i>=0;i--)
                    {
                        if(startCtrl.activeCommanders[i].isActived&&startCtrl.activeCommanders[i].status==selectFaction)
                        {
                            com++;
                        }
                    }
                }
                commanderCount.text=com.ToString();
                // The type label is menu id factionSide + 348. For example, side 10 uses string
                // 358.
                factionType.text=LanguageCollect.Instance.GetMenuName(faCre.factionSide+348);
                // Side 10 shows the alienData group with gene and essence. Every other side shows
                // gold and supply.
                if(faCre.factionSide==10)
                {
                    alienData.SetActive(true);
                    normalData.SetActive(false);
                    geneCount.text=faCre.lifeGene.ToString();
                    essenceCount.text=faCre.essence.ToString();
                }
                else
                {
                    alienData.SetActive(false);
                    normalData.SetActive(true);
                    goldCount.text=faCre.gold.ToString();
                    supplyCount.text=faCre.supply.ToString();
                }

                // Empties all six unit slots first so that units from the previous faction do not
                // remain.
                for(int i=0;i<6;i++)
                {
                    for(int j=uniqueUnits[i].childCount-1;j>=0;j--)
                    {
                        Object.Destroy(uniqueUnits[i].GetChild(j).gameObject);
                    }
                }
                
                // Unit i goes into slot i, so the list must hold at most six entries. The icon
                // prefab is chosen by unit id and recolored through _SwapTex with the faction's
                // colorStyle texture.
                for(int i=0;i<faCre.uniqueUnits.Count;i++)
                {
                    GameObject icon=Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon"+faCre.uniqueUnits[i])) as GameObject;
                    icon.transform.SetParent(uniqueUnits[i],false);
                    icon.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faCre.colorStyle]);
                    icon.AddComponent<HoverTipController>().SetData(TipType.UnitType,faCre.uniqueUnits[i]);
                }
            }
        }
        else
        {
            if(showStory)
            {
                // Every custom faction shows the same story string.
                storyText.text=LanguageCollect.Instance.GetMenuName(6325);
            }
            else
            {
                CustomFaction faCre=Informations.Instance.customFactions[selectFaction-38];
                CustomSide side=Informations.Instance.GetCustomSide(faCre.side);
                CustomPolicy pol=Informations.Instance.GetCustomPolicy(faCre.policy);
                CustomFlag flag=Informations.Instance.GetCustomFlag(faCre.flag);
                // Custom prestige, gold and supply are stored as indexes into startCtrl's value
                // tables, not as the values themselves.
                prestigeCount.text=startCtrl.prestiges[faCre.prestige].ToString();

                // Fixed at 1, matching the single planet highlighted in ShowPanel.
                planetCount.text="1";

                // Custom factions have no base commander count, so only active commanders are
                // counted.
                int com=0;
                for(int i=startCtrl.activeCommanders.Count-1;i>=0;i--)
                {
                    if(startCtrl.activeCommanders[i].isActived&&startCtrl.activeCommanders[i].status==selectFaction)
                    {
                        com++;
                    }
                }
                commanderCount.text=com.ToString();
                factionType.text=LanguageCollect.Instance.GetMenuName(side.side+348);
                // Custom factions always use the normal gold and supply group.
                alienData.SetActive(false);
                normalData.SetActive(true);
                goldCount.text=startCtrl.golds[faCre.gold].ToString();
                supplyCount.text=startCtrl.supplies[faCre.supply].ToString();

                for(int i=0;i<6;i++)
                {
                    for(int j=uniqueUnits[i].childCount-1;j>=0;j--)
                    {
                        Object.Destroy(uniqueUnits[i].GetChild(j).gameObject);
                    }
                }
                // The unique units come from the faction's policy, and their color comes from its
                // flag.
                for(int i=0;i<pol.uniqueUnits.Count;i++)
                {
                    GameObject icon=Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon"+pol.uniqueUnits[i])) as GameObject;
                    icon.transform.SetParent(uniqueUnits[i],false);
                    icon.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[flag.color]);
                    icon.AddComponent<HoverTipController>().SetData(TipType.UnitType,pol.uniqueUnits[i]);
                }
            }
        }
    }
}
