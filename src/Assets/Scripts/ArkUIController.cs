/*
 * Fills the ark trading panel for the player's faction with static labels and hover tips, a left
 * column (relationship bar, months until the ark leaves, gold and supply), and three offers:
 * knowledge, a unit blueprint and a skill chip. InitShow runs the three fillers once and then
 * shows a tip. ShowleftUI and ShowTradeUI are public and read everything fresh from the static
 * Controller state and the faction from Informations, so they can be called again to refresh the
 * panel. Knowledge is paid with supply; blueprint and skill chip are paid with gold.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class ArkUIController : MonoBehaviour
{
	public Text menuText;
	public Text backText;
	public Text relationshipText;
	public Text leavingTimeText;

	public Text knowledgeTitle;
	public Text blueprintTitle;
	public Text skillchipTitle;

	public Text knowledgeSellOut;
	public Text blueprintSellOut;
	public Text skillchipSellOut;

	public Text knowledgeBuy;
	public Text blueprintBuy;
	public Text skillchipBuy;

	public Text knowledgeNeed;
	public Text blueprintNeed;
	public Text skillchipNeed;

	public RectTransform relationshipBar;
	public Animator relationshipAnim;
	public Text leavingTimeCount;
	public Text goldCount;
	public Text supplyCount;

	public Text knowledgeCount;
	public Text knowledgeCost;

	public RectTransform blueprintBack;

	public Text blueprintCost;

    public ImageController chipIcon;
    public Text chipName;
    public Text chipCost;

    public Image knowledgeIcon;
    public Image factionGoldIcon;
    public Image factionSupplyIcon;
    public Image knowledgeSupplyIcon;
    public Image blueprintGoldIcon;
    public Image skillchipGoldIcon;

    public Button backButton;
    public Button knowledgeBuyButton;
    public Button blueprintBuyButton;
    public Button skillchipBuyButton;

    public StrategyController sCtrl;

    public void InitShow()
    {
        ShowText();
        ShowleftUI();
        ShowTradeUI();
        sCtrl.ShowTip(5827);
    }

    public void ShowleftUI()
    {
        var faction = Informations.Instance.GetFaction(Controller.playFaction);

        // The bar width equals the relationship value in UI units and its height is fixed at 10;
        // for example, relationship 60 gives a 60-wide bar. Nothing clamps the value, so anything
        // above 100 keeps widening the bar.
        relationshipBar.sizeDelta = new Vector2(faction.arkRelationship, 10);
        // From 100 up, the bar's look is handed to the animator. Below 100, the animator is
        // switched off and a fixed color is assigned, so the bar gets that color back on the next
        // refresh.
        if (faction.arkRelationship >= 100)
        {
            relationshipAnim.enabled = true;
        }
        else
        {
            relationshipAnim.enabled = false;
            relationshipBar.GetComponent<Image>().color = new Color32(62, 152, 180, 240);
        }

        // Months left is the leaving month minus the current month; for example, 12 minus 9 shows
        // text 5460 with "3". A result of 1, 0 or a negative number falls to text 5461, which
        // takes no number.
        int leavingTime = Controller.arkLeavingMonth - Controller.month;
        if (leavingTime > 1)
        {
            leavingTimeCount.text = LanguageCollect.Instance.GetMenuName(5460, leavingTime.ToString());
        }
        else
        {
            leavingTimeCount.text = LanguageCollect.Instance.GetMenuName(5461);
        }

        goldCount.text = faction.gold.ToString();
        supplyCount.text = faction.supply.ToString();
    }

    public void ShowTradeUI()
    {
        var faction = Informations.Instance.GetFaction(Controller.playFaction);

        knowledgeCount.text = Controller.arkKnowledge.ToString();
        knowledgeCost.text = faction.GetArkKnowledgeCost().ToString();

        // A sold-out offer hides the requirement text and the buy button. Otherwise the button is
        // shown but only enabled when the faction's supply covers the current knowledge cost.
        if (Controller.isArkKnowledgeSellOut)
        {
            knowledgeSellOut.gameObject.SetActive(true);
            knowledgeNeed.gameObject.SetActive(false);
            knowledgeBuyButton.gameObject.SetActive(false);
        }
        else
        {
            knowledgeSellOut.gameObject.SetActive(false);
            knowledgeNeed.gameObject.SetActive(true);
            knowledgeBuyButton.gameObject.SetActive(true);
            knowledgeBuyButton.GetComponent<CommonButton>().Enable(faction.supply >= faction.GetArkKnowledgeCost());
        }


        // Old blueprint icons are destroyed before a new one is made, so repeated refreshes don't
        // stack icons. Looping from the last child keeps the indices valid.
        for (var j = blueprintBack.childCount - 1; j >= 0; j--)
        {
            Destroy(blueprintBack.GetChild(j).gameObject);
        }

        // Blueprint id 0 means nothing is offered and is shown like sold out. In this case
        // blueprintCost keeps whatever text it had before.
        if (Controller.arkBlueprint == 0)
        {
            blueprintSellOut.gameObject.SetActive(true);
            blueprintNeed.gameObject.SetActive(false);
            blueprintBuyButton.gameObject.SetActive(false);
        }
        else
        {
            // The prefab path is built from the unit id; for example, blueprint 7 loads
            // "Prefabs/UI/UnitIcon/unitIcon7". Its material's _SwapTex is then set to
            // factionTextures[20].
            var unitIcon1 = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + Controller.arkBlueprint));
            unitIcon1.transform.SetParent(blueprintBack, false);
            unitIcon1.GetComponent<Image>().material.SetTexture("_SwapTex", Informations.factionTextures[20]);
            // The hover tip is added here at runtime, because the icon is created fresh on each
            // refresh.
            unitIcon1.AddComponent<HoverTipController>().SetData (TipType.UnitType, Controller.arkBlueprint);
            blueprintCost.text = faction.GetArkBlueprintCost().ToString();
            if (Controller.isArkBlueprintSellOut)
            {
                blueprintSellOut.gameObject.SetActive(true);
                blueprintNeed.gameObject.SetActive(false);
                blueprintBuyButton.gameObject.SetActive(false);
            }
            else
            {
                blueprintSellOut.gameObject.SetActive(false);
                blueprintNeed.gameObject.SetActive(true);
                blueprintBuyButton.gameObject.SetActive(true);
                blueprintBuyButton.GetComponent<CommonButton>().Enable(faction.gold >= faction.GetArkBlueprintCost());
            }
        }

        // The chip id picks one of three icon states: above 40 gives 3, 21 to 40 gives 2, and
        // anything else gives 1. For example, chip 25 shows state 2.
        var skillchip = Controller.arkSkillchip;
        if (skillchip > 40)
        {
            chipIcon.Show(3);
        }
        else if (skillchip > 20)
        {
            chipIcon.Show(2);
        }
        else
        {
            chipIcon.Show(1);
        }

        chipName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(skillchip).name);
        chipCost.text = faction.GetArkSkillchipCost().ToString();

        if (Controller.isArkSkillchipSellOut)
        {
            skillchipSellOut.gameObject.SetActive(true);
            skillchipNeed.gameObject.SetActive(false);
            skillchipBuyButton.gameObject.SetActive(false);
        }
        else
        {
            skillchipSellOut.gameObject.SetActive(false);
            skillchipNeed.gameObject.SetActive(true);
            skillchipBuyButton.gameObject.SetActive(true);
            skillchipBuyButton.GetComponent<CommonButton>().Enable(faction.gold >= faction.GetArkSkillchipCost());
        }
    }

    /// <summary>
    /// Assigns the fixed localized labels and help tips, and is called only from InitShow. The gold
    /// icons all share help text 3711 and the supply icons share 3713. These icons must already
    /// carry a HoverTipController.
    /// </summary>
    private void ShowText()
    {
        menuText.text = LanguageCollect.Instance.GetMenuName(5821);
        backText.text = LanguageCollect.Instance.GetMenuName(11);
        relationshipText.text = LanguageCollect.Instance.GetMenuName(5822);
        leavingTimeText.text = LanguageCollect.Instance.GetMenuName(5826);
        knowledgeTitle.text = LanguageCollect.Instance.GetMenuName(5823);
        blueprintTitle.text = LanguageCollect.Instance.GetMenuName(5824);
        skillchipTitle.text = LanguageCollect.Instance.GetMenuName(5825);
        knowledgeSellOut.text = LanguageCollect.Instance.GetMenuName(5828);
        blueprintSellOut.text = LanguageCollect.Instance.GetMenuName(5828);
        skillchipSellOut.text = LanguageCollect.Instance.GetMenuName(5828);
        knowledgeBuy.text = LanguageCollect.Instance.GetMenuName(5448);
        blueprintBuy.text = LanguageCollect.Instance.GetMenuName(5448);
        skillchipBuy.text = LanguageCollect.Instance.GetMenuName(5448);
        knowledgeNeed.text = LanguageCollect.Instance.GetMenuName(5899);
        blueprintNeed.text = LanguageCollect.Instance.GetMenuName(5899);
        skillchipNeed.text = LanguageCollect.Instance.GetMenuName(5899);

        knowledgeIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3750));
        factionGoldIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
        factionSupplyIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
        knowledgeSupplyIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
        blueprintGoldIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
        skillchipGoldIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
    }
}
