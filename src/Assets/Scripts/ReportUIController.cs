/*
 * Fills an end-of-turn resource report for the player's faction and reveals an OK button once the
 * figures are in place. Show looks up the player's faction, toggles which resource backgrounds and
 * summary counters are visible, fills every label from LanguageCollect, and then starts two panel
 * coroutines. Which pair runs depends on factionStatus: gene and essence when it equals 2, gold
 * and supply otherwise. Each panel coroutine clears its line container, adds one reportLine prefab
 * row for each non-zero per-category field on Informations.Instance, and writes the row sum into
 * its total text. After a fixed one-second pause, Show writes the faction's current stock counts
 * and re-enables the OK button.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ReportUIController : MonoBehaviour
{
    /// <summary>
    /// Inspector-assigned text references, all filled with localized strings by Show. Every field
    /// below must be wired in the scene or Show throws a NullReferenceException when it first
    /// touches it.
    /// </summary>
    public Text title;
    public Text sumText;
    public Text OKText;
    /// <summary>
    /// Background panels for the four resource columns. Show turns on either the gold and supply
    /// pair or the gene and essence pair, never both, based on factionSide.
    /// </summary>
    public GameObject goldBack;
    public GameObject supplyBack;
    public GameObject geneBack;
    public GameObject essenceBack;
    /// <summary>
    /// Containers for the generated reportLine rows. Each Show*Panel coroutine destroys every
    /// existing child here before adding new rows, so calling Show again replaces the old rows
    /// instead of stacking new ones under them.
    /// </summary>
    public RectTransform goldLinePanel;
    public RectTransform supplyLinePanel;
    public RectTransform geneLinePanel;
    public RectTransform essenceLinePanel;
    public Text goldTitle;
    public Text goldTotal;
    public Text supplyTitle;
    public Text supplyTotal;
    public Text geneTitle;
    public Text geneTotal;
    public Text essenceTitle;
    public Text essenceTotal;
    public Button OKButton;
    /// <summary>
    /// Per-column totals, written only after all of a column's rows have been added. The value is
    /// the plain sum of the non-zero category fields, not the faction's stock.
    /// </summary>
    public Text goldTotalCount;
    public Text supplyTotalCount;
    public Text geneTotalCount;
    public Text essenceTotalCount;
    /// <summary>
    /// Faction stock figures read from the Faction object: gold, supply, lifeGene or essence. Their
    /// visibility follows the same factionSide test as the backgrounds.
    /// </summary>
    public Text sumGoldCount;
    public Text sumSupplyCount;
    public Text sumGeneCount;
    public Text sumEssenceCount;

    /// <summary>
    /// Coroutine, so the caller must run it through StartCoroutine for the waits to take effect.
    /// The OK button stays hidden until the one-second pause ends, so the player cannot dismiss the
    /// report while rows are still appearing at the start.
    /// </summary>
    public IEnumerator Show()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        // The flag is true only when factionSide is exactly 10, and it decides which column pair
        // and which summary counters are visible. The branch further down uses a different field,
        // factionStatus, to choose which panels get rows.
        bool factionIsGalacticAlliance = player.factionSide == 10;
        OKButton.gameObject.SetActive(false);
        goldBack.SetActive(!factionIsGalacticAlliance);
        supplyBack.SetActive(!factionIsGalacticAlliance);
        geneBack.SetActive(factionIsGalacticAlliance);
        essenceBack.SetActive(factionIsGalacticAlliance);
        sumGoldCount.gameObject.SetActive(!factionIsGalacticAlliance);
        sumSupplyCount.gameObject.SetActive(!factionIsGalacticAlliance);
        sumGeneCount.gameObject.SetActive(factionIsGalacticAlliance);
        sumEssenceCount.gameObject.SetActive(factionIsGalacticAlliance);
        // The integers are lookup keys passed to LanguageCollect.GetMenuName. All four column
        // totals share key 92, so they show the same caption.
        title.text = LanguageCollect.Instance.GetMenuName(88);
        sumText.text = LanguageCollect.Instance.GetMenuName(91);
        OKText.text = LanguageCollect.Instance.GetMenuName(10);
        goldTitle.text = LanguageCollect.Instance.GetMenuName(89);
        goldTotal.text = LanguageCollect.Instance.GetMenuName(92);
        supplyTitle.text = LanguageCollect.Instance.GetMenuName(90);
        supplyTotal.text = LanguageCollect.Instance.GetMenuName(92);
        geneTitle.text = LanguageCollect.Instance.GetMenuName(116);
        geneTotal.text = LanguageCollect.Instance.GetMenuName(92);
        essenceTitle.text = LanguageCollect.Instance.GetMenuName(5508);
        essenceTotal.text = LanguageCollect.Instance.GetMenuName(92);
        // The two panel coroutines start together and run side by side. Show neither yields on
        // them nor holds their Coroutine handles, so it continues independently of their progress.
        if (player.factionStatus == 2)
        {
            StartCoroutine(this.ShowGenePanel());
            StartCoroutine(this.ShowEssencePanel());
            // The pause is fixed and does not wait for the panels to finish. Gold has ten possible
            // rows at 0.1 s each, so with all ten present its rows take a full second and the
            // column total is written at about the same moment the summary counts appear.
            yield return new WaitForSeconds(1f);
            sumGeneCount.text = player.lifeGene.ToString();
            sumEssenceCount.text = player.essence.ToString();
        }
        else
        {
            StartCoroutine(this.ShowGoldPanel());
            StartCoroutine(this.ShowSupplyPanel());
            yield return new WaitForSeconds(1f);
            sumGoldCount.text = player.gold.ToString();
            sumSupplyCount.text = player.supply.ToString();
        }
        // RemoveAllListeners clears only listeners added from code, not persistent ones set in the
        // Inspector. Any handler that should close the report must be attached after this point,
        // or through the Inspector.
        OKButton.onClick.RemoveAllListeners();
        OKButton.gameObject.SetActive(true);
        yield break;
    }


    /// <summary>
    /// Gene column: at most eight rows, one for each non-zero gene field, added in a fixed order
    /// with a 0.1 s pause after each. Example: battleGene 5, planetGene 0, upkeepGene -3 and the
    /// rest 0 gives two rows, the planet one skipped, and a total of 2 written after 0.2 s.
    /// </summary>
    private IEnumerator ShowGenePanel()
    {
        // The loop runs backwards by index over the existing children. Object.Destroy is deferred
        // to the end of the frame, so the children are still counted while the loop runs and the
        // new rows added below sit beside them until then.
        for (int num = this.geneLinePanel.childCount - 1; num >= 0; num--)
        {
            UnityEngine.Object.Destroy(this.geneLinePanel.GetChild(num).gameObject);
        }
        int geneSumCount = 0;
        // Zero fields are skipped entirely: no row, no pause and no effect on the sum. The integer
        // passed as the first argument to ShowGene is handed to ReportLine unchanged.
        if (Informations.Instance.battleGene != 0)
        {
            // The prefab is loaded from Resources and cast to GameObject on every row. If the path
            // does not resolve, the cast or the GetComponent call fails and the coroutine stops
            // without writing the total.
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            // Passing false for worldPositionStays keeps the prefab's local layout values, so the
            // row sits under the panel's own layout instead of keeping its world position.
            gameObject.transform.SetParent(this.geneLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGene(100, Informations.Instance.battleGene);
            geneSumCount += Informations.Instance.battleGene;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.planetGene != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.geneLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGene(99, Informations.Instance.planetGene);
            geneSumCount += Informations.Instance.planetGene;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.policyGenen != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.geneLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGene(3321, Informations.Instance.policyGenen);
            geneSumCount += Informations.Instance.policyGenen;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.breedingGene != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.geneLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGene(103, Informations.Instance.breedingGene);
            geneSumCount += Informations.Instance.breedingGene;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.upkeepGene != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.geneLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGene(101, Informations.Instance.upkeepGene);
            geneSumCount += Informations.Instance.upkeepGene;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.disbandGene != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.geneLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGene(3323, Informations.Instance.disbandGene);
            geneSumCount += Informations.Instance.disbandGene;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.trainGene != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.geneLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGene(3324, Informations.Instance.trainGene);
            geneSumCount += Informations.Instance.trainGene;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.eventGene != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.geneLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGene(5942, Informations.Instance.eventGene);
            geneSumCount += Informations.Instance.eventGene;
            yield return new WaitForSeconds(0.1f);
        }
        // The total is the int sum of only the rows that were shown, so a column with every field
        // zero displays 0 and has no rows.
        geneTotalCount.text = geneSumCount.ToString();
        // Nothing yields on this coroutine, so this final pause only delays when the coroutine
        // ends. It has no effect on Show.
        yield return new WaitForSeconds(0.1f);
        yield break;
    }

    /// <summary>
    /// Essence column: at most two rows, gained and spent, in that order. Example: essenceGet 12
    /// and essenceSpent 0 gives one row and a total of 12 after 0.1 s.
    /// </summary>
    private IEnumerator ShowEssencePanel()
    {
        // Clears last call's rows the same way as the gene panel. Destruction happens at frame
        // end.
        for (int num = this.essenceLinePanel.childCount - 1; num >= 0; num--)
        {
            UnityEngine.Object.Destroy(this.essenceLinePanel.GetChild(num).gameObject);
        }
        int essenceSumCount = 0;
        // Each non-zero field adds one row and is added to the running sum. The first argument to
        // ShowEssence is the key for that row.
        if (Informations.Instance.essenceGet != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.essenceLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowEssence(5506, Informations.Instance.essenceGet);
            essenceSumCount += Informations.Instance.essenceGet;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.essenceSpent != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.essenceLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowEssence(5507, Informations.Instance.essenceSpent);
            essenceSumCount += Informations.Instance.essenceSpent;
            yield return new WaitForSeconds(0.1f);
        }
        // Written after both rows have been considered. With neither field set the column shows 0
        // and stays empty.
        this.essenceTotalCount.text = essenceSumCount.ToString();
        yield return new WaitForSeconds(0.1f);
        yield break;
    }

    /// <summary>
    /// Gold column: at most ten rows in a fixed order from planetGold to revolutionGold, each
    /// adding 0.1 s. Example: planetGold 40, salaryGold -15 and eventGold 5 give three rows and a
    /// total of 30 after 0.3 s.
    /// </summary>
    private IEnumerator ShowGoldPanel()
    {
        // Old rows are destroyed before new ones are added, so repeated calls to Show do not
        // duplicate lines.
        for (int num = this.goldLinePanel.childCount - 1; num >= 0; num--)
        {
            UnityEngine.Object.Destroy(this.goldLinePanel.GetChild(num).gameObject);
        }
        int goldSumCount = 0;
        // Zero-valued fields produce no row. The row order on screen therefore matches the order
        // of these checks, minus the skipped ones.
        if (Informations.Instance.planetGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGold(93, Informations.Instance.planetGold);
            goldSumCount += Informations.Instance.planetGold;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.manageGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGold(96, Informations.Instance.manageGold);
            goldSumCount += Informations.Instance.manageGold;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.recruitGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGold(97, Informations.Instance.recruitGold);
            goldSumCount += Informations.Instance.recruitGold;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.salaryGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGold(95, Informations.Instance.salaryGold);
            goldSumCount += Informations.Instance.salaryGold;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.retrieveGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            // Several gold and supply rows share a key with the other column, such as 97, 98, 3320
            // and 3326. Only the ReportLine method called differs between them.
            gameObject.GetComponent<ReportLine>().ShowGold(3322, Informations.Instance.retrieveGold);
            goldSumCount += Informations.Instance.retrieveGold;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.diplomacyGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGold(98, Informations.Instance.diplomacyGold);
            goldSumCount += Informations.Instance.diplomacyGold;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.eventGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGold(3320, Informations.Instance.eventGold);
            goldSumCount += Informations.Instance.eventGold;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.tradeGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGold(3326, Informations.Instance.tradeGold);
            goldSumCount += Informations.Instance.tradeGold;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.investGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGold(5505, Informations.Instance.investGold);
            goldSumCount += Informations.Instance.investGold;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.revolutionGold != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.goldLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowGold(5619, Informations.Instance.revolutionGold);
            goldSumCount += Informations.Instance.revolutionGold;
            yield return new WaitForSeconds(0.1f);
        }
        // Sum of the displayed gold rows only. It is separate from the player's gold stock that
        // Show writes into sumGoldCount.
        goldTotalCount.text = goldSumCount.ToString();
        // The longer 0.5 s closing pause affects only when this coroutine ends. Show does not wait
        // on it.
        yield return new WaitForSeconds(0.5f);
        yield break;
    }

    /// <summary>
    /// Supply column: at most eight rows in a fixed order, each non-zero field adding a row, its
    /// value to the sum and a 0.1 s pause. Example: planetSupply 20 and upkeepSupply -8 give two
    /// rows and a total of 12 after 0.2 s.
    /// </summary>
    private IEnumerator ShowSupplyPanel()
    {
        // Same backward clear as the other panels, with the destruction deferred to the end of the
        // frame.
        for (int num = this.supplyLinePanel.childCount - 1; num >= 0; num--)
        {
            UnityEngine.Object.Destroy(this.supplyLinePanel.GetChild(num).gameObject);
        }
        int supplySumCount = 0;
        // The key 93 passed here is the same one the gold panel passes for planetGold. Only
        // ShowSupply versus ShowGold distinguishes the two rows.
        if (Informations.Instance.planetSupply != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.supplyLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowSupply(93, Informations.Instance.planetSupply);
            supplySumCount += Informations.Instance.planetSupply;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.recruitSupply != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.supplyLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowSupply(97, Informations.Instance.recruitSupply);
            supplySumCount += Informations.Instance.recruitSupply;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.upkeepSupply != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.supplyLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowSupply(101, Informations.Instance.upkeepSupply);
            supplySumCount += Informations.Instance.upkeepSupply;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.disbandSupply != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.supplyLinePanel, false);
            // Disband uses key 102 here, while the gene panel passes 3323 for disbandGene. Keys
            // are chosen per column and per row, not per category.
            gameObject.GetComponent<ReportLine>().ShowSupply(102, Informations.Instance.disbandSupply);
            supplySumCount += Informations.Instance.disbandSupply;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.trainSupply != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.supplyLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowSupply(3324, Informations.Instance.trainSupply);
            supplySumCount += Informations.Instance.trainSupply;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.diplomacySupply != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.supplyLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowSupply(98, Informations.Instance.diplomacySupply);
            supplySumCount += Informations.Instance.diplomacySupply;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.eventSupply != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.supplyLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowSupply(3320, Informations.Instance.eventSupply);
            supplySumCount += Informations.Instance.eventSupply;
            yield return new WaitForSeconds(0.1f);
        }
        if (Informations.Instance.tradeSupply != 0)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/reportLine"));
            gameObject.transform.SetParent(this.supplyLinePanel, false);
            gameObject.GetComponent<ReportLine>().ShowSupply(3326, Informations.Instance.tradeSupply);
            supplySumCount += Informations.Instance.tradeSupply;
            yield return new WaitForSeconds(0.1f);
        }
        // Written only after all eight checks. Like the other columns, a column with every field
        // zero displays 0 and has no rows.
        supplyTotalCount.text = supplySumCount.ToString();
        yield return new WaitForSeconds(0.5f);
        yield break;
    }
}
