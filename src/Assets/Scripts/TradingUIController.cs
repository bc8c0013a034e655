/*
 * Runs the trading screen of the strategy view for the player's faction, reading all of its data
 * through Informations.Instance. InitShow must run first: it sets the fixed labels, builds the
 * star map and exchange markers that SelectExchange later walks, then opens the main view.
 * ShowMain and ShowProposals switch between two views. Each first clears the proposal panels under
 * proposalBack along with the proposals list. ShowMain shows the left summary and the current
 * investment with the back button, while ShowProposals hides both panels, lists the faction's
 * proposals and swaps in the exit button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TradingUIController : MonoBehaviour
{
    public RectTransform starBack;
    public RectTransform exchangeBack;
    /// <summary>
    /// Indexed by planet id minus one; ShowStars reallocates it to Informations.planetNum entries
    /// each time it runs.
    /// </summary>
    public PlanetIcon[] stars;
    /// <summary>
    /// Holds at most one marker per player-owned planet that has surface building 14, in planet-id
    /// order.
    /// </summary>
    public List<ExchangeIcon> exchanges;

    public RectTransform proposalBack;
    /// <summary>
    /// Controllers of the proposal panels now under proposalBack; it is emptied together with those
    /// panels.
    /// </summary>
    public List<ProposalController> proposals;

    public Text menuText;
    public Text backText;
    public Text exitText;
    public Text exchangTotalText;
    public Text buyingRateText;
    public Text sellingRateText;
    public Text buyText;
    public Text sellText;
    public Text withdrawText;
    public Text currentInvestmentText;
    public Text locationText;
    public Text paybackTimeText;
    public Text amountText;
    public Text profitRateText;
    public Text failRateText;
    public Text noneText;
    public Text proposalText;

    // Left UI
    public Text exchangLv1Count;
    public Text exchangLv2Count;
    public Text exchangLv3Count;
    public Text tradingCommandCount;
    public Text buyintRateCount;
    public Text sellingRateCount;

    // Investment UI
    public Text currentInvestmentName;
    public Text locationName;
    public Text paybackTimeCount;
    public Text amountCount;
    public Text profitRateCount;
    public Text failRateCount;
    public Text goldCount;
    public Text supplyCount;

    public GameObject leftUI;
    public GameObject investMentUI;
    public GameObject currentInvest;
    public GameObject noneInvest;

    public Button backButton;
    public Button exitButton;

    public Button buyButton;
    public Button sellButton;
    public Button withdrawButton;
    public Button proposalButton;
    
    public Image goldIcon;
    public Image supplyIcon;

    public StrategyController sCtrl;

    public void InitShow()
    {
        // ShowStars runs before ShowMain so that the exchange matching the current proposal's
        // location is already highlighted when the main view opens.
        ShowText();
        ShowStars();
        ShowMain();
    }

    public void ShowMain()
    {
        // Unity's Destroy is deferred until the end of the frame, so childCount stays fixed while
        // this loop runs; the loop only removes old panels so that reopening the view does not
        // stack them.
        for (int i = proposalBack.childCount - 1; i >= 0; i--)
        {
            Destroy(proposalBack.GetChild(i).gameObject);
        }
        proposals.Clear();

        ShowleftUI();
        ShowInvestMentUI();

        backButton.gameObject.SetActive(true);
        exitButton.gameObject.SetActive(false);
    }

    public void ShowleftUI()
    {
        leftUI.SetActive(true);

        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);

        int tradingCommandMax = faction.GetMaxTradingTimes();
        exchangLv1Count.text = faction.GetExchangeCount(1).ToString();
        exchangLv2Count.text = faction.GetExchangeCount(2).ToString();
        exchangLv3Count.text = faction.GetExchangeCount(3).ToString();
        tradingCommandCount.text = faction.tradingTimeUsed + " / " + tradingCommandMax;
        // The buying rate is shown as the selling rate times 1.1, truncated toward zero; for
        // example, 45 becomes 49.5 and then 49.
        buyintRateCount.text = ((int)(Controller.suppliesSellingRate * 1.1)).ToString();
        sellingRateCount.text = Controller.suppliesSellingRate.ToString();

        // Buy and sell are enabled only while used trading commands are below the maximum, so a
        // maximum of zero disables both.
        buyButton.GetComponent<CommonButton>().Enable(faction.tradingTimeUsed < tradingCommandMax);
        sellButton.GetComponent<CommonButton>().Enable(faction.tradingTimeUsed < tradingCommandMax);
        // There are three tip cases: no trading commands at all, all commands used, or some
        // remaining. The first two give the buttons the same hover text (5481) and differ only in
        // the screen tip.
        if (tradingCommandMax == 0)
        {
            sCtrl.ShowTip(5444);
            buyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5481));
            sellButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5481));
        }
        else if (faction.tradingTimeUsed >= tradingCommandMax)
        {
            sCtrl.ShowTip(5481);
            buyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5481));
            sellButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5481));
        }
        else
        {
            sCtrl.ShowTip(5445);
            buyButton.GetComponent<HoverTipController>().SetData(TipType.None);
            sellButton.GetComponent<HoverTipController>().SetData(TipType.None);
        }

        goldCount.text = faction.gold.ToString();
        supplyCount.text = faction.supply.ToString();
    }

    public void ShowInvestMentUI()
    {
        investMentUI.SetActive(true);

        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);

        // A commanderId of 0 is treated as having no running investment, so the placeholder panel
        // is shown instead of the details.
        if(faction.currentProposal.commanderId == 0)
        {
            currentInvest.SetActive(false);
            noneInvest.SetActive(true);
        }
        else
        {
            currentInvest.SetActive(true);
            noneInvest.SetActive(false);
            // Menu name ids are offsets from the proposal fields; a typeId of 1 reads name 5464,
            // and a goods value of 2 reads name 5468.
            string nature = LanguageCollect.Instance.GetMenuName(faction.currentProposal.typeId + 5463);
            string goods = LanguageCollect.Instance.GetMenuName(faction.currentProposal.goods + 5466);
            currentInvestmentName.text = LanguageCollect.Instance.GetMenuName(5458, nature, goods);
            locationName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(faction.currentProposal.location).name);
            // Months left is paybackTime minus the current month. Exactly 1 uses the singular text
            // 5461, and every other value, including 0 or a negative one, is formatted into 5460.
            int leftPayback = faction.currentProposal.paybackTime - Controller.month;
            if (leftPayback == 1)
            {
                paybackTimeCount.text = LanguageCollect.Instance.GetMenuName(5461);
            }
            else
            {
                paybackTimeCount.text = LanguageCollect.Instance.GetMenuName(5460,leftPayback.ToString());
            }
            amountCount.text = faction.currentProposal.amount.ToString();
            profitRateCount.text = faction.currentProposal.profitRate + "%";
            failRateCount.text = faction.currentProposal.failRate + "%";
        }
    }

    /// <summary>
    /// Runs as a coroutine; all UI work happens before the single 0.1 second wait, which has
    /// nothing after it.
    /// </summary>
    public IEnumerator ShowProposals()
    {
        leftUI.SetActive(false);
        investMentUI.SetActive(false);

        backButton.gameObject.SetActive(false);
        exitButton.gameObject.SetActive(true);

        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);

        for (int i = proposalBack.childCount - 1; i >= 0; i--)
        {
            Destroy(proposalBack.GetChild(i).gameObject);
        }
        proposals.Clear();

        int count = faction.proposals.Count;
        for (int i = 0; i < count; i++)
        {
            Proposal pro = faction.proposals[i];
            // One panel is built per entry in faction.proposals, in list order, from a prefab
            // loaded by its Resources path.
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Trading/proposalPanel"));
            obj.transform.SetParent(proposalBack,false);
            ProposalController ctrl = obj.GetComponent<ProposalController>();
            ctrl.Show(pro);
            AcceptProposalButton cb = ctrl.acceptButton.GetComponent<AcceptProposalButton>();
            // The accept button is keyed by the proposal's planet location rather than its list
            // index, and it keeps a reference back to this controller.
            cb.pId = pro.location;
            cb.tCtrl = this;
            // A proposal can be accepted only if the faction's gold covers its full amount; equal
            // gold is enough.
            cb.Enable(faction.gold >= pro.amount);
            proposals.Add(ctrl);
        }

        sCtrl.ShowTip(5480);

        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Only fixed menu name ids are filled in here, so it needs to run once per opening and not on
    /// every view switch.
    /// </summary>
    private void ShowText()
    {
        menuText.text = LanguageCollect.Instance.GetMenuName(5443);
        backText.text = LanguageCollect.Instance.GetMenuName(11);
        exitText.text = LanguageCollect.Instance.GetMenuName(5477);
        exchangTotalText.text = LanguageCollect.Instance.GetMenuName(5446);
        buyingRateText.text = LanguageCollect.Instance.GetMenuName(5447);
        sellingRateText.text = LanguageCollect.Instance.GetMenuName(5449);
        buyText.text = LanguageCollect.Instance.GetMenuName(5448);
        sellText.text = LanguageCollect.Instance.GetMenuName(5450);
        withdrawText.text = LanguageCollect.Instance.GetMenuName(5489);
        currentInvestmentText.text = LanguageCollect.Instance.GetMenuName(5457);
        locationText.text = LanguageCollect.Instance.GetMenuName(5487);
        paybackTimeText.text = LanguageCollect.Instance.GetMenuName(5459);
        amountText.text = LanguageCollect.Instance.GetMenuName(5488);
        profitRateText.text = LanguageCollect.Instance.GetMenuName(5490);
        failRateText.text = LanguageCollect.Instance.GetMenuName(5491);
        noneText.text = LanguageCollect.Instance.GetMenuName(5455);
        proposalText.text = LanguageCollect.Instance.GetMenuName(5456);

        goldIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
        supplyIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
    }


    /// <summary>
    /// Rebuilds both icon layers from scratch. Planet ids run from 1 to planetNum and map to index
    /// id minus one in stars.
    /// </summary>
    private void ShowStars()
    {
        for (int i = starBack.childCount - 1; i >= 0; i--)
        {
            Destroy(starBack.GetChild(i).gameObject);
        }
        for (int i = exchangeBack.childCount - 1; i >= 0; i--)
        {
            Destroy(exchangeBack.GetChild(i).gameObject);
        }
        stars = new PlanetIcon[Informations.planetNum];
        exchanges = new List<ExchangeIcon>();
        
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        for (int i = 0;i < Informations.planetNum; i++)
        {
            int planetID = i + 1;
            Planet planet = Informations.Instance.GetPlanet(planetID);
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/diplomacyStarIcon"));
            obj.transform.SetParent(starBack,false);
            obj.GetComponent<RectTransform>().anchoredPosition = PointToPos(planet.point);
            PlanetIcon icon = obj.GetComponent<PlanetIcon>();
            icon.id = planetID;
            icon.Show();
            stars[i] = icon;

            // Planets owned by the player's faction are drawn selected; all others are drawn
            // unselected.
            stars[i].Select(planet.faction == Controller.playFaction);
            if (planet.faction == Controller.playFaction)
            {
                // Scans the nine surface slots for building type 14. The break keeps it to one
                // exchange marker per planet even when several slots hold that building.
                for (int j = 0; j < 9; j++)
                {
                    if (planet.surfaceBuilding[j] == 14)
                    {
                        GameObject exchangeObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Trading/exchangeIcon"));
                        exchangeObj.transform.SetParent(exchangeBack, false);
                        // The marker uses the same PointToPos mapping as the star icon, so it sits
                        // on top of its planet.
                        exchangeObj.GetComponent<RectTransform>().anchoredPosition = PointToPos(planet.point);
                        ExchangeIcon exchangeIcon = exchangeObj.GetComponent<ExchangeIcon>();
                        exchangeIcon.Show(planetID);
                        exchanges.Add(exchangeIcon);
                        // Highlights the exchange on the planet where the current proposal is
                        // located. With no current proposal, location is likely 0, which matches
                        // no planet id, so nothing is highlighted.
                        exchangeIcon.Select(faction.currentProposal.location == planetID);
                        break;
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Highlights only the exchange whose planetId equals id and clears every other one; an id that
    /// matches no marker clears them all.
    /// </summary>
    public void SelectExchange(int id)
    {
        for (int i = exchanges.Count - 1;i >=0; i--)
        {
            exchanges[i].Select(exchanges[i].planetId == id);
        }
    }

    /// <summary>
    /// Maps map coordinates to anchored UI positions with a scale of 3.5 and a fixed offset; for
    /// example, point (100, 40) becomes (350 - 270, 140 - 132) = (80, 8).
    /// </summary>
    private Vector2 PointToPos(BiasPoint point)
    {
        return new Vector2(point.x * 3.5f - 270, point.y * 3.5f - 132);
    }
}
