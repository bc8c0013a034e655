/*
 * Builds the revolution screen for the player's faction: a star map of every planet, one action
 * button on each neighbouring planet, the counsellor panel, and a detail panel for the selected
 * neighbour with agent, sabotage and revolt buttons. InitShow runs first: it clears the selection,
 * fills the fixed labels, rebuilds the stars and the counsellor panel, then runs Show. Show
 * refreshes the gold total and rebuilds the action buttons before ShowSelectPlanetUI reads them.
 * selectPlanetOrder is a position in actionButtons, so it only means something against the current
 * button list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RevolutionUIController : MonoBehaviour
{
    public RectTransform starBack;
    public RectTransform actionBack;
    /// <summary>
    /// One icon per planet, rebuilt by ShowStars; slot i holds the planet whose id is i + 1.
    /// </summary>
    public PlanetIcon[] stars;
    /// <summary>
    /// One button per neighbouring planet, in the order GetNeighborPlanets returns them;
    /// selectPlanetOrder indexes into this list.
    /// </summary>
    public List<Button> actionButtons;

    public RectTransform planetPicBack;

    public Text menuText;
    public Text backText;
    public Text counsellorText;
    public Text lurkingText;
    public Text resistanceText;
    public Text defenseText;
    public Text valueText;
    public Text agentText;
    public Text agentActText;
    public Text sabotageText;
    public Text sabotageActText;
    public Text revoltText;
    public Text revoltActText;
    public Text nameText;
    public Text successRateText;
    public Text totalGoldCount;
    public Text planetName;
    public Text resistanceCount;
    public Text defenseCount;
    public Text valueCount;
    public Text agentGoldCount;
    public Text sabotageGoldCount;
    public Text revoltGoldCount;
    public GameObject planetUI;
    public ImageController factionFlag;
    public PortraitController portrait;
    public ImageController planetFlag;
    public Image totalGoldIcon;
    public Image agentGoldIcon;
    public Image sabotageGoldIcon;
    public Image revoltGoldIcon;
    public Button backButton;
    public Button agentButton;
    public Button sabotageButton;
    public Button revoltButton;

    /// <summary>
    /// A position in actionButtons, not a planet id; -1 or any out-of-range value hides the detail
    /// panel.
    /// </summary>
    public int selectPlanetOrder = -1;

    public StrategyController sCtrl;

    public IEnumerator InitShow()
    {
        // Resetting the selection first means the Show at the end draws no detail panel until a
        // planet is picked.
        selectPlanetOrder = -1;
        ShowText();
        ShowStars();
        ShowleftUI();
        yield return StartCoroutine(Show());
    }

    public IEnumerator Show()
    {
        // The gold total is refreshed on every Show, so re-running Show after a purchase updates
        // it.
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        totalGoldCount.text = f.gold.ToString();
        yield return StartCoroutine(ShowActionPlanets());
        ShowSelectPlanetUI();
    }

    public void ShowleftUI()
    {
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        Commander counsellor = Informations.Instance.GetCommander(f.GetCounsellor());
        factionFlag.Show(f.factionFlag);
        portrait.Show(counsellor.portrait, true);
        nameText.text = LanguageCollect.Instance.GetMenuName(counsellor.name);
        //成功率=(副帅智力-10)/5(取整)
        int suc = (counsellor.Intellect - 10) / 5;
        // The rate is passed as the argument of menu text 5594 rather than shown on its own.
        successRateText.text = LanguageCollect.Instance.GetMenuName(5594, suc.ToString());
    }

    public IEnumerator ShowActionPlanets()
    {
        // Counting down while destroying keeps the child indices still to be visited valid;
        // without this, each call would stack a new set of buttons on the old ones.
        for (int i = actionBack.childCount - 1; i >= 0; i--)
        {
            Destroy(actionBack.GetChild(i).gameObject);
        }
        // Clearing the list restarts indices at 0 to match the new buttons; selectPlanetOrder is
        // kept, so it now refers to whichever button sits at that position.
        actionButtons.Clear();

        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        // The order of this list fixes each button's index, and with it what selectPlanetOrder
        // refers to.
        List<int> planets = sCtrl.GetNeighborPlanets(Controller.playFaction);
        int num = planets.Count;
        for (int i = 0; i < num; i++)
        {
            Planet planet = Informations.Instance.GetPlanet(planets[i]);
            GameObject b = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/planetActionButton"));
            b.transform.SetParent(actionBack, false);
            // Uses the same mapping as the stars, so each button lands on its planet's star.
            b.GetComponent<RectTransform>().anchoredPosition = PointToPos(planet.point);
            SelecPlanetActionButton sb = b.GetComponent<SelecPlanetActionButton>();
            sb.planetId = planet.id;
            sb.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(planet.name));
            actionButtons.Add(b.GetComponent<Button>());
        }
        // Destroy only takes effect at the end of a frame; waiting lets the old buttons go before
        // Show continues.
        yield return new WaitForSeconds(0.1f);
    }

    public void SelectPlanet(int id)
    {
        // id here is a button position, matching selectPlanetOrder, not a planet id.
        selectPlanetOrder = id;
        for (int i = actionButtons.Count - 1; i >= 0; i--)
        {
            int thisId = i;
            // Every button is told whether it is the chosen one, so only one stays highlighted; an
            // out-of-range id deselects all of them.
            actionButtons[i].GetComponent<SelecPlanetActionButton>().Select(thisId == selectPlanetOrder);
        }
        ShowSelectPlanetUI();
    }

    public void ShowSelectPlanetUI()
    {
        int num = actionButtons.Count;
        // Rejects -1 and any index left over from an earlier, longer button list.
        if (selectPlanetOrder >= 0 && selectPlanetOrder < num)
        {
            planetUI.SetActive(true);
            Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
            // The planet id comes from the button itself, since the index only gives its position.
            int planetId = actionButtons[selectPlanetOrder].GetComponent<SelecPlanetActionButton>().planetId;
            Planet planet = Informations.Instance.GetPlanet(planetId);
            Faction pFaction = Informations.Instance.GetFaction(planet.faction);
            // Removes the previous planet picture so only one is ever shown.
            for (int i = planetPicBack.childCount - 1; i >= 0; i--)
            {
                Destroy(planetPicBack.GetChild(i).gameObject);
            }
            // The prefab name is built from the planet type, e.g. type 3 loads strategyUIPlanet3.
            GameObject b = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/strategyUIPlanet/strategyUIPlanet" + planet.planetType));
            int sabCost = planet.GetSabotageCost();
            int revCost = planet.GetRevoltCost();
            bool someoneRebelling = false;
            // Scans faction 35's fleets for one whose rebelPlanet is this planet; finding one
            // blocks the revolt button.
            Faction expFaction = Informations.Instance.GetFaction(35);
            if (expFaction.fleets.Count > 0)
            {
                for (int i = expFaction.fleets.Count - 1; i >= 0; i--)
                {
                    if (expFaction.fleets[i].rebelPlanet == planet.id)
                    {
                        someoneRebelling = true;
                        break;
                    }
                }
            }


            b.transform.SetParent(planetPicBack, false);
            b.GetComponent<StrategyUIPlanetController>().SetColor(pFaction.colorStyle);
            planetFlag.Show(pFaction.factionFlag);
            planetName.text = LanguageCollect.Instance.GetMenuName(planet.name);
            resistanceCount.text = planet.resistance.ToString();
            defenseCount.text = planet.defense.ToString();
            valueCount.text = planet.Value.ToString();
            // The agent action is priced with the sabotage cost, so both labels and both gold
            // checks use sabCost.
            agentGoldCount.text = sabCost.ToString();
            sabotageGoldCount.text = sabCost.ToString();
            revoltGoldCount.text = revCost.ToString();
            // Per-planet arrays are indexed by planet id - 1, since planet ids start at 1.
            lurkingText.gameObject.SetActive(faction.planetAgents[planet.id - 1]);
            // An agent can be placed only with enough gold, no agent already there, and the
            // planet's actions not used up.
            agentButton.GetComponent<CommonButton>().Enable(faction.gold >= sabCost && !faction.planetAgents[planet.id - 1] && !faction.revolutionActionsOver[planet.id - 1]);
            // Sabotage also needs defense above 0.
            sabotageButton.GetComponent<CommonButton>().Enable(faction.gold >= sabCost && planet.defense > 0 && !faction.revolutionActionsOver[planet.id - 1]);
            // Revolt needs resistance of at least 50 and no rebel fleet already there; resistance
            // 49 keeps it disabled even with enough gold.
            revoltButton.GetComponent<CommonButton>().Enable(faction.gold >= revCost && planet.resistance >= 50 && !faction.revolutionActionsOver[planet.id - 1] && !someoneRebelling);
            // The tooltip shows the first failing condition in this order; e.g. an agent already
            // present with too little gold shows text 5605, not the gold message 3881.
            if (faction.revolutionActionsOver[planet.id - 1])
            {
                agentButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5606));
            }
            else if (faction.planetAgents[planet.id - 1])
            {
                agentButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5605));
            }
            else if (faction.gold < sabCost)
            {
                agentButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3881));
            }
            else
            {
                agentButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5600));
            }
            // Red marks costs the faction cannot pay and near-white marks affordable ones; both
            // are set each time, so a colour never stays from an earlier planet.
            if (faction.gold < sabCost)
            {
                sabotageGoldCount.color = new Color32(160, 40, 40, 255);
                agentGoldCount.color = new Color32(160, 40, 40, 255);
            }
            else
            {
                sabotageGoldCount.color = new Color32(254, 254, 254, 255);
                agentGoldCount.color = new Color32(254, 254, 254, 255);
            }
            // Sabotage tips are checked as used-up actions, then gold, then zero defense.
            if (faction.revolutionActionsOver[planet.id - 1])
            {
                sabotageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5606));
            }
            else if (faction.gold < sabCost)
            {
                sabotageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3881));
            }
            else if (planet.defense <= 0)
            {
                sabotageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5618));
            }
            else
            {
                sabotageButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5601));
            }

            // Revolt has its own cost, so its colour is judged separately from the other two.
            if (faction.gold < revCost)
            {
                revoltGoldCount.color = new Color32(160, 40, 40, 255);
            }
            else
            {
                revoltGoldCount.color = new Color32(254, 254, 254, 255);
            }
            // Revolt tips are checked as used-up actions, then an active rebellion, then gold,
            // then resistance below 50.
            if (faction.revolutionActionsOver[planet.id - 1])
            {
                revoltButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5606));
            }
            else if (someoneRebelling)
            {
                revoltButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5810));
            }
            else if (faction.gold < revCost)
            {
                revoltButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3881));
            }
            else if (planet.resistance < 50)
            {
                revoltButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5607));
            }
            else
            {
                revoltButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5602));
            }
        }
        else
        {
            // With no valid selection the whole detail panel is hidden rather than left showing
            // stale values.
            planetUI.SetActive(false);
        }
    }

    //成功率解释：成功率=(副帅智力-10)/5(取整)；如副帅智力50，成功率=8%
    private void ShowText()
    {
        // Fills only fixed labels, so InitShow runs it once and Show does not repeat it; all three
        // action labels share text 5599.
        menuText.text = LanguageCollect.Instance.GetMenuName(365);
        backText.text = LanguageCollect.Instance.GetMenuName(11);
        counsellorText.text = LanguageCollect.Instance.GetMenuName(412);
        lurkingText.text = LanguageCollect.Instance.GetMenuName(5608);
        resistanceText.text = LanguageCollect.Instance.GetMenuName(389);
        defenseText.text = LanguageCollect.Instance.GetMenuName(388);
        valueText.text = LanguageCollect.Instance.GetMenuName(392);

        agentText.text = LanguageCollect.Instance.GetMenuName(5596);
        agentActText.text = LanguageCollect.Instance.GetMenuName(5599);
        sabotageText.text = LanguageCollect.Instance.GetMenuName(5597);
        sabotageActText.text = LanguageCollect.Instance.GetMenuName(5599);
        revoltText.text = LanguageCollect.Instance.GetMenuName(5598);
        revoltActText.text = LanguageCollect.Instance.GetMenuName(5599);

        totalGoldIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
    }

    private void ShowStars()
    {
        for (int i = starBack.childCount - 1; i >= 0; i--)
        {
            Destroy(starBack.GetChild(i).gameObject);
        }

        // The array is replaced on every call, so it always matches the icons just created.
        stars = new PlanetIcon[Informations.planetNum];
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        for (int i = 0; i < Informations.planetNum; i++)
        {
            int planetId = i + 1;
            Planet planet = Informations.Instance.GetPlanet(planetId);
            GameObject b = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/diplomacyStarIcon"));
            b.transform.SetParent(starBack, false);
            b.GetComponent<RectTransform>().anchoredPosition = PointToPos(planet.point);
            PlanetIcon p = b.GetComponent<PlanetIcon>();
            p.id = planetId;
            p.Show();
            stars[i] = p;
            // Highlights the planets the player's faction owns.
            stars[i].Select(planet.faction == Controller.playFaction);
        }
    }

    private Vector2 PointToPos(BiasPoint point)
    {
        // Scales map coordinates by 3.5 and shifts them; e.g. point (100, 50) becomes (80, 43).
        return new Vector2(point.x * 3.5f - 270, point.y * 3.5f - 132);
    }
}
