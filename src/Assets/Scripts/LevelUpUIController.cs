/*
 * Fills a commander level-up panel. Show looks up the commander named in the report and rebuilds
 * the star badge. It then puts each stat's old value from the report beside the commander's
 * current value, as before and after. Labels and hover tips are refreshed on every call, and the
 * species value chooses between the breeding panel and the panel with the slot line.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelUpUIController : MonoBehaviour
{
    public Text menuText;
    public Text militaryText;
    public Text intellectText;
    public Text adminText;
    public Text breedingText;
    public Text OKText;
    public Text slotAddText;
    public PortraitController portrait;
    public Text commanderName;
    public RectTransform starBack;
    public Text militaryCountOld;
    public Text intellectCountOld;
    public Text adminCountOld;
    public Text breedingCountOld;
    public Text militaryCountNew;
    public Text intellectCountNew;
    public Text adminCountNew;
    public Text breedingCountNew;
    public GameObject normalBack;
    public GameObject alienBack;
    public GameObject slot;
    public Button okButton;

    //スター、ポートレートなどを表示
    public void Show(CommanderLevelUpReport report)
    {
        // Labels and tips are written before the commander is read. SetTip expects a
        // HoverTipController on each label it touches.
        SetText();
        SetTip();
        Commander commander = Informations.Instance.GetCommander(report.commanderId);

        // Destroy only takes effect at the end of the frame, so the old badge is still a child of
        // starBack while the new one is added. Counting down from the last child keeps each index
        // valid during removal.
        for (int i = starBack.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(starBack.GetChild(i).gameObject);
        }
        // The prefab name is built from the commander's star value, so star 3 loads
        // Prefabs/UI/Star/star3.
        GameObject starPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Star/star" + commander.star));
        starPrefab.transform.SetParent(starBack, false);
        starPrefab.GetComponent<StarController>().ShowLevelUp(true);

        commanderName.text = LanguageCollect.Instance.GetMenuName(commander.name);
        portrait.Show(commander.portrait, false);
        // Old values come from the report and new ones from the commander, so the commander must
        // already carry the raised stats when Show runs. For example, oldMilitary 50 and Military
        // 53 show as 50 and 53.
        militaryCountOld.text = report.oldMilitary.ToString();
		militaryCountNew.text = commander.Military.ToString();
		intellectCountOld.text = report.oldIntellect.ToString();
		intellectCountNew.text = commander.Intellect.ToString();
		adminCountOld.text = report.oldAdmin.ToString();
		adminCountNew.text = commander.Admin.ToString();

        //異星人の表示
        if (commander.species >= 3) {
            normalBack.SetActive(false);
            alienBack.SetActive(true);
            // Breeding counts are written only in this branch.
            breedingCountOld.text = report.oldBreeding.ToString();
            breedingCountNew.text = commander.breeding.ToString();
        }
        //地球人の表示
        else {
            normalBack.SetActive(true);
            alienBack.SetActive(false);
            // isZiggurat becomes true when commander.star equals any of the first six entries of
            // Informations.commanderChipTable, and only then is the slot line shown.
            bool isZiggurat = false;
            for (int i = 0; i < 6; i++) {
                if (Informations.commanderChipTable[i] == commander.star) {
                    isZiggurat = true;
                }
            }
            slot.SetActive(isZiggurat);
        }

    }

    //テキストと翻訳を表示
    private void SetText()
    {
        // Every label goes through LanguageCollect. breedingText and slotAddText are filled even
        // when their panel is hidden.
        menuText.text = LanguageCollect.Instance.GetMenuName(408);
        militaryText.text = LanguageCollect.Instance.GetMenuName(242);
        intellectText.text = LanguageCollect.Instance.GetMenuName(243);
        adminText.text = LanguageCollect.Instance.GetMenuName(244);
        breedingText.text = LanguageCollect.Instance.GetMenuName(252);
        OKText.text = LanguageCollect.Instance.GetMenuName(10);
        slotAddText.text = LanguageCollect.Instance.GetMenuName(409);
    }

    //ツールチップを設定
    private void SetTip()
    {
        militaryText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3752));
        intellectText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3754));
        adminText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3753));
        breedingText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3806));
        slotAddText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3834));
    }
}
