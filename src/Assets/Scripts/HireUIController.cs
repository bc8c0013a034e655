/*
 * Fills the commander dialog that is opened either for a captured prisoner or for a hiring
 * candidate. ShowPrisoner and ShowCandidate follow the same path: they set the fixed labels and
 * stat tips, show the commander's rank, portrait, story, stars, stats, talent, strategy, tactics
 * and chips through ShowCommander, then set the mode-specific title, tip text and button tips.
 * Each mode activates one button group, prisoner or candidate, and hides the other. Everything is
 * read from Informations by commander id.
 */
using UnityEngine;
using UnityEngine.UI;

public class HireUIController : MonoBehaviour
{
    #region ui data

    public Text menuTitle;
    public Text storyTitle;
    public Text level;
    public Text militaryText;
    public Text intellectText;
    public Text adminText;
    public Text talentText;
    public Text strategyText;
    public Text tacticsText;
    public Text chipMenuText;
    public Text prisonerHireText;

    public Text executeText;
    public Text releaseText;
    public Text candidateHirText;
    public Text refuseText;

    public GameObject rank;
    public Text rankName;
    public PortraitController portrait;
    public Text storyText;
    public Text commanderName;

    public RectTransform starBack;
    public Text militaryCount;
    public Text intellectCount;
    public Text adminCount;
    public Text talentName;
    public Text strategyName;
    public Text tacticsName;
    public Text tipText;
    public GameObject chipBack;
    public RectTransform chipsPanel;

    public GameObject prisoner;
    public GameObject candidate;
    public Button prisonerHireButton;
    public Button executeButton;
    public Button releaseButton;
    public Button candidateHireButton;
    public Button refuseButton;



    #endregion

    /// <summary>
    /// Prisoner mode. The execute and release tips both include the commander's localized name.
    /// </summary>
    public void ShowPrisoner(int commander)
    {
        SetText();
        SetTipData();
        ShowCommander(commander);
        string name = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(commander).name);
        executeButton.GetComponent<HoverTipController>().SetData(TipType.Help,LanguageCollect.Instance.GetMenuName(3836, name));
        releaseButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3837, name));

        menuTitle.text = LanguageCollect.Instance.GetMenuName(425);
        tipText.text = LanguageCollect.Instance.GetMenuName(429);

        prisoner.SetActive(true);
        candidate.SetActive(false);
    }

    /// <summary>
    /// Candidate mode. Only the refuse button gets a name-specific tip here.
    /// </summary>
    public void ShowCandidate(int commander)
    {
        SetText();
        SetTipData();
        ShowCommander(commander);

        string name = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(commander).name);
        refuseButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3835, name));

        menuTitle.text = LanguageCollect.Instance.GetMenuName(430);
        tipText.text = LanguageCollect.Instance.GetMenuName(431);

        prisoner.SetActive(false);
        candidate.SetActive(true);
    }

    private void SetTipData()
    {
        level.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3755));
        militaryText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3752));
        intellectText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3754));
        adminText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3753));
    }

    private void SetText()
    {
        storyTitle.text = LanguageCollect.Instance.GetMenuName(241);
        level.text = LanguageCollect.Instance.GetMenuName(245);
        militaryText.text = LanguageCollect.Instance.GetMenuName(242);
        intellectText.text = LanguageCollect.Instance.GetMenuName(243);
        adminText.text = LanguageCollect.Instance.GetMenuName(244);
        talentText.text = LanguageCollect.Instance.GetMenuName(248);
        strategyText.text = LanguageCollect.Instance.GetMenuName(249);
        tacticsText.text = LanguageCollect.Instance.GetMenuName(250);
        chipMenuText.text = LanguageCollect.Instance.GetMenuName(3327);
        prisonerHireText.text = LanguageCollect.Instance.GetMenuName(426);
        executeText.text = LanguageCollect.Instance.GetMenuName(427);
        releaseText.text = LanguageCollect.Instance.GetMenuName(428);
        candidateHirText.text = LanguageCollect.Instance.GetMenuName(432);
        refuseText.text = LanguageCollect.Instance.GetMenuName(17);
    }

    /// <summary>
    /// Looks up the commander and fills every shared field of the dialog, except the mode-specific
    /// title, tip text and button tips.
    /// </summary>
    private void ShowCommander(int commander)
    {
        Commander hComander = Informations.Instance.GetCommander(commander);

        bool isRank = false;
        // The rank badge is shown only if the commander's id appears in an imperialRanks entry.
        // The shown rank then comes from the commander's own GetRank rather than from the matching
        // index.
        for (int i = 0; i < Informations.rankNum; i++)
        {
            if (Informations.Instance.imperialRanks[i] == hComander.id)
            {
                isRank = true;
                int hRank = hComander.GetRank();
                rankName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetRank(hRank).name);
                rankName.GetComponent<HoverTipController>().SetData(TipType.Rank, hRank);
            }
        }
        rank.SetActive(isRank);

        portrait.Show(hComander.portrait, false);
        storyText.text = LanguageCollect.Instance.GetMenuName(hComander.info);
        commanderName.text = LanguageCollect.Instance.GetMenuName(hComander.name);
        // Old star objects are cleared first, so repeated calls do not stack star prefabs. The
        // prefab is chosen by the commander's star value.
        for (int i = starBack.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(starBack.GetChild(i).gameObject);
        }
        GameObject star = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Star/star" + hComander.star));
        star.transform.SetParent(starBack, false);

        militaryCount.text = hComander.Military.ToString();
        intellectCount.text = hComander.Intellect.ToString();
        adminCount.text = hComander.Admin.ToString();

        // A talent, strategy or tactics value of 0 means none. The label shows menu entry 2 and
        // the hover tip is cleared with TipType.None. Otherwise the name and tip come from the
        // matching table.
        if (hComander.talent == 0)
        {
            talentName.text = LanguageCollect.Instance.GetMenuName(2);
            talentName.GetComponent<HoverTipController>().SetData(TipType.None);
        }
        else
        {
            talentName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(hComander.talent).name).ToString();
            talentName.GetComponent<HoverTipController>().SetData(TipType.Talent, hComander.talent);
        }

        if (hComander.strategy == 0)
        {
            strategyName.text = LanguageCollect.Instance.GetMenuName(2);
            strategyName.GetComponent<HoverTipController>().SetData(TipType.None);
        }
        else
        {
            strategyName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderStrategy(hComander.strategy).name).ToString();
            strategyName.GetComponent<HoverTipController>().SetData(TipType.Strategy, hComander.strategy);
        }

        if (hComander.tactics == 0)
        {
            tacticsName.text = LanguageCollect.Instance.GetMenuName(2);
            tacticsName.GetComponent<HoverTipController>().SetData(TipType.None);
        }
        else
        {
            tacticsName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(hComander.tactics).name).ToString();
            tacticsName.GetComponent<HoverTipController>().SetData(TipType.Tactics, hComander.tactics);
        }

        // The chip area is shown, and filled, only for species values below 3.
        chipBack.SetActive(hComander.species < 3);
        if (hComander.species < 3)
        {
            ShowChips(commander);
        }
    }

    /// <summary>
    /// Rebuilds the chip list from the commander's first six skill entries. It adds one chipName
    /// prefab for each positive skill id and skips entries of 0 or below.
    /// </summary>
    private void ShowChips(int commander)
    {
        for (int n = chipsPanel.childCount - 1; n >= 0; n--)
        {
            Destroy(chipsPanel.GetChild(n).gameObject);
        }
        Commander hc = Informations.Instance.GetCommander(commander);

        for (int i = 0; i < 6; i++)
        {
            if (hc.skills[i] > 0)
            {
                int skillId = hc.skills[i];
                GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/chipName"));
                go.transform.SetParent(chipsPanel, false);
                go.GetComponent<ChipName>().Show(skillId);
                go.GetComponentInChildren<HoverTipController>().SetData(TipType.Skill, skillId);
            }
        }
    }
}
