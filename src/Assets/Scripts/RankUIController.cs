/*
 * Runs the rank panel for the player's faction. Show fills the labels, the rank buttons and the
 * influence readout, then reselects the stored selectOrder. SelectRank and ShowSelectInfo then
 * decide which of claim, appoint and remove are visible and enabled. They go by the faction's
 * influence, by whether the slot in imperialRanks is 0, and by the rank the faction leader holds.
 * AppointShow swaps the claim panel for the appoint panel and rebuilds one line button per fleet
 * commander other than the leader. SelectCommander then highlights one of those lines.
 */
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RankUIController : MonoBehaviour {

    public Text menuText;
    public Text claimText;
    public Text backText;
    public Text appointText;
    public Text removeText;
    public Text appointNextText;
    public Text cancelText;
    public Text nameText;
    public Text militayText;
    public Text intellectText;
    public Text adminText;
    public Text rankText;

    public GameObject claim;
    public GameObject appoint;

    public Button[] rankButtons;

    public Text selectRankName;
    public Text selectRankData;
    public Text selectRankInfo;

    public GameObject needBack;
    public Text needCount;

    public Button claimButton;
    public Button removeButton;
    public Button backButton;
    public Button appointButton;
    public Button appointNextButton;
    public Button CancelButton;

    public RectTransform commanderBack;
    /// <summary>
    /// Holds only the rows built by the latest AppointShow, so an index here counts non-leader
    /// fleets and can differ from the index in f.fleets.
    /// </summary>
    public List<Button> commanderButtons;

    public Text influenceCount;
    public Image influlenceIcon1;
    public Image influlenceIcon2;

    /// <summary>
    /// The selected index into the rank table and imperialRanks. It is kept between calls so that
    /// Show reopens on the same rank.
    /// </summary>
    public int selectOrder;

    public StrategyController sCtrl;

    public void Show() {
        SetText();
        claim.SetActive(true);
        appoint.SetActive(false);

        // Assumes rankButtons has at least Informations.rankNum entries; the same holds in
        // SelectRank.
        for (int i = 0; i < Informations.rankNum; i++) {
            int j = i;
            rankButtons[i].GetComponent<ImerialRankButton>().Show(j);
        }
        // Runs after the buttons are shown, so the highlight and the detail area match the
        // remembered selection.
        SelectRank(selectOrder);

        ShowInfluence();

        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        int leaderRank = Informations.Instance.GetCommander(f.leader).GetRank();
        // A leader with no rank gets its own tip and skips the rank-type tips below.
        if (leaderRank == -1) {
            sCtrl.ShowTip(3332);
            return;
        }
        Rank r = Informations.Instance.GetRank(leaderRank);
        // Each rankType from 0 to 4 picks one tip; any other value shows none.
        switch (r.rankType) {
            case 0:
                sCtrl.ShowTip(503);
                break;
            case 1:
                sCtrl.ShowTip(504);
                break;
            case 2:
                sCtrl.ShowTip(505);
                break;
            case 3:
                sCtrl.ShowTip(507);
                break;
            case 4:
                sCtrl.ShowTip(506);
                break;
        }

    }

    public void SetText() {
        menuText.text = LanguageCollect.Instance.GetMenuName(359);
        claimText.text = LanguageCollect.Instance.GetMenuName(478);
        backText.text = LanguageCollect.Instance.GetMenuName(11);
        appointText.text = LanguageCollect.Instance.GetMenuName(479);
        appointNextText.text = LanguageCollect.Instance.GetMenuName(479);
        cancelText.text = LanguageCollect.Instance.GetMenuName(12);
        nameText.text = LanguageCollect.Instance.GetMenuName(480);
        militayText.text = LanguageCollect.Instance.GetMenuName(242);
        intellectText.text = LanguageCollect.Instance.GetMenuName(243);
        adminText.text = LanguageCollect.Instance.GetMenuName(244);
        rankText.text = LanguageCollect.Instance.GetMenuName(484);
        removeText.text = LanguageCollect.Instance.GetMenuName(3343);
    }

    /// <summary>
    /// Writes the current influence and attaches a hover breakdown of where the monthly gain comes
    /// from.
    /// </summary>
    public void ShowInfluence() {
        influenceCount.text = Informations.Instance.GetFaction(Controller.playFaction).influence.ToString();

        influlenceIcon1.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3938));
        influlenceIcon2.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3938));

        Faction f = Informations.Instance.GetFaction(Controller.playFaction);

        TextList tl = new TextList();
        tl.Add(LanguageCollect.Instance.GetMenuName(3939), " +" + f.GetMonthInfluence());

        // Only factions with factionSide 1 get the extra entries; any other side shows just the
        // monthly line.
        if (f.factionSide == 1) {
            int rank = -1;
            // A linear scan that stops at the first slot holding the leader's ID, so rank stays -1
            // when the leader holds no slot.
            for (int i = 0; i < Informations.rankNum; i++) {
                if (Informations.Instance.imperialRanks[i] == f.leader) {
                    rank = i;
                    break;
                }
            }
            if (rank >= 0) {
                Rank r = Informations.Instance.GetRank(rank);
                // Rank types 0 to 3 add +6, +8, +10 and +15. For example, a leader in a type 2
                // slot adds " +10", while type 4 adds no line.
                switch (r.rankType) {
                    case 0:
                        tl.Add(LanguageCollect.Instance.GetMenuName(r.name), " +6");
                        break;
                    case 1:
                        tl.Add(LanguageCollect.Instance.GetMenuName(r.name), " +8");
                        break;
                    case 2:
                        tl.Add(LanguageCollect.Instance.GetMenuName(r.name), " +10");
                        break;
                    case 3:
                        tl.Add(LanguageCollect.Instance.GetMenuName(r.name), " +15");
                        break;
                    default:
                        break;
                }
            }

            // Adds +5 once if any fleet is led by the commander in imperialRanks[1]. The break
            // keeps it to a single entry.
            for (int i = f.fleets.Count - 1; i >= 0; i--) {
                int commanderID = f.fleets[i].commander;
                if (Informations.Instance.imperialRanks[1] == commanderID) {
                    tl.Add(LanguageCollect.Instance.GetMenuName(3940), " +5");
                    break;
                }
            }

            List<Policy> po = f.GetAvailablePolicys();
            if (po.Count > 0) {
                // Every available policy with effectType 149 adds its own line, showing parameter1
                // as the amount.
                for (int i = po.Count - 1; i >= 0; i--) {
                    if (po[i].effectType == 149) {
                        tl.Add(LanguageCollect.Instance.GetMenuName(po[i].name), " +" + po[i].parameter1);
                    }
                }
            }

            // Counts one per owned planet; with 12 planets the line reads " +12".
            tl.Add(LanguageCollect.Instance.GetMenuName(3941), " +" + f.planets.Count);

        }
        influenceCount.GetComponent<HoverTipController>().SetData(TipType.TextList, tl);
    }

    /// <summary>
    /// Stores the new index, highlights only the matching button, and redraws the details and the
    /// action buttons.
    /// </summary>
    public void SelectRank(int order) {
        selectOrder = order;
        for (int i = 0; i < Informations.rankNum; i++) {
            int j = i;
            rankButtons[i].GetComponent<ImerialRankButton>().Select(j == selectOrder);
        }
        ShowSelectInfo();
    }

    /// <summary>
    /// Builds the detail text and then sets the action buttons. Enabling is decided first; the
    /// branches below only decide visibility and the displayed cost.
    /// </summary>
    private void ShowSelectInfo() {
        Rank o = Informations.Instance.GetRank(selectOrder);

        selectRankName.text = LanguageCollect.Instance.GetMenuName(o.name);

        string rankData = "";
        // Each stat line appears only when its value is above 0 and ends with a newline, so the
        // rank-type line comes last without one.
        if (o.fleetLimit > 0) {
            rankData += (LanguageCollect.Instance.GetMenuName(477, o.fleetLimit.ToString()) + System.Environment.NewLine);
        }

        if (o.military > 0) {
            rankData += (LanguageCollect.Instance.GetMenuName(3333, o.military.ToString()) + System.Environment.NewLine);
        }

        if (o.intellect > 0) {
            rankData += (LanguageCollect.Instance.GetMenuName(3334, o.intellect.ToString()) + System.Environment.NewLine);
        }

        if (o.admin > 0) {
            rankData += (LanguageCollect.Instance.GetMenuName(3335, o.admin.ToString()) + System.Environment.NewLine);
        }

        // The amounts 6, 8, 10 and 15 match those ShowInfluence adds for rank types 0 to 3, and
        // type 4's 5 matches its +5 fleet-commander entry.
        switch (o.rankType) {
            case 0:
                rankData += LanguageCollect.Instance.GetMenuName(3942, "6");
                break;
            case 1:
                rankData += LanguageCollect.Instance.GetMenuName(3942, "8");
                break;
            case 2:
                rankData += LanguageCollect.Instance.GetMenuName(3942, "10");
                break;
            case 3:
                rankData += LanguageCollect.Instance.GetMenuName(3943, "15");
                break;
            case 4:
                rankData += LanguageCollect.Instance.GetMenuName(3944, "5");
                break;
        }

        selectRankData.text = rankData;

        selectRankInfo.text = LanguageCollect.Instance.GetMenuName(o.info);

        Faction f = Informations.Instance.GetFaction(Controller.playFaction);

        // Claim and appoint need enough influence and an empty slot (entry 0), while remove only
        // checks dismissCost. For example, influence 20 against a claimCost of 25 leaves claim
        // disabled even when it is shown.
        claimButton.GetComponent<CommonButton>().Enable(f.influence >= o.claimCost && Informations.Instance.imperialRanks[selectOrder] == 0);
        appointButton.GetComponent<CommonButton>().Enable(f.influence >= o.appointCost && Informations.Instance.imperialRanks[selectOrder] == 0);
        removeButton.GetComponent<CommonButton>().Enable(f.influence >= o.dismissCost);

        int leaderRank = Informations.Instance.GetCommander(f.leader).GetRank();

        // 帝国首领行动
        removeButton.gameObject.SetActive(leaderRank == 0 && selectOrder != 0 && Informations.Instance.imperialRanks[selectOrder] > 0);

        // A leader without a rank can only be offered ranks of type 0. needCount shows the claim
        // cost, and nothing further is evaluated.
        if (leaderRank == -1) {
            if (o.rankType == 0) {
                claimButton.gameObject.SetActive(true);
                appointButton.gameObject.SetActive(false);
                needBack.SetActive(true);
                needCount.text = o.claimCost.ToString();
                if (f.influence < o.claimCost) {
                    // Dim red marks an unaffordable cost and near-white an affordable one; the
                    // same pair is used by every branch below.
                    needCount.color = new Color32(160, 40, 40, 255);
                } else {
                    needCount.color = new Color32(254, 254, 254, 255);
                }
            } else {
                claimButton.gameObject.SetActive(false);
                appointButton.gameObject.SetActive(false);
                needBack.SetActive(false);
            }
            return;
        }

        Rank lo = Informations.Instance.GetRank(leaderRank);

        // A leader at index 1 gets neither claim nor appoint. Remove is already hidden because
        // leaderRank is not 0.
        if (leaderRank == 1) {
            claimButton.gameObject.SetActive(false);
            appointButton.gameObject.SetActive(false);
            needBack.SetActive(false);
            return;
        }

        // Same condition as the remove button. The appoint button is shown here, but the cost
        // displayed is dismissCost.
        if (leaderRank == 0 && selectOrder != 0 && Informations.Instance.imperialRanks[selectOrder] > 0) {
            claimButton.gameObject.SetActive(false);
            appointButton.gameObject.SetActive(true);
            needBack.SetActive(true);
            needCount.text = o.dismissCost.ToString();
            if (f.influence < o.dismissCost) {
                needCount.color = new Color32(160, 40, 40, 255);
            } else {
                needCount.color = new Color32(254, 254, 254, 255);
            }
            return;
        }
        
        // Claim applies when the selected type is exactly one above the leader's and below 4. For
        // example, a leader of type 1 selecting a type 2 rank sees claim. For index 0, claim also
        // needs slots 0 and 1 to be empty.
        if (o.rankType - lo.rankType == 1 && o.rankType < 4) {
            if (selectOrder == 0) {
                claimButton.gameObject.SetActive(Informations.Instance.imperialRanks[0] == 0 && Informations.Instance.imperialRanks[1] == 0);
            } else {
                claimButton.gameObject.SetActive(true);
            }
            appointButton.gameObject.SetActive(false);
            needBack.SetActive(true);
            needCount.text = o.claimCost.ToString();
            if (f.influence < o.claimCost) {
                needCount.color = new Color32(160, 40, 40, 255);
            } else {
                needCount.color = new Color32(254, 254, 254, 255);
            }
        } else if (lo.rankType > o.rankType || (o.rankType == 4 && lo.rankType == 3)) {
            claimButton.gameObject.SetActive(false);
            appointButton.gameObject.SetActive(true);
            needBack.SetActive(true);
            needCount.text = o.appointCost.ToString();
            if (f.influence < o.appointCost) {
                needCount.color = new Color32(160, 40, 40, 255);
            } else {
                needCount.color = new Color32(254, 254, 254, 255);
            }
        } else {
            claimButton.gameObject.SetActive(false);
            appointButton.gameObject.SetActive(false);
            needBack.SetActive(false);
        }

    }

    /// <summary>
    /// Swaps panels, shows a tip naming the selected rank, and rebuilds the commander list from
    /// scratch each time.
    /// </summary>
    public void AppointShow() {
        claim.SetActive(false);
        appoint.SetActive(true);

        Rank o = Informations.Instance.GetRank(selectOrder);
        sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(483, LanguageCollect.Instance.GetMenuName(o.name)));

        Faction f = Informations.Instance.GetFaction(Controller.playFaction);

        // Clears the rows from the previous call. The loop runs backwards so child indices stay
        // valid while destroying.
        for (int i = commanderBack.childCount - 1; i >= 0; i--) {
            Destroy(commanderBack.GetChild(i).gameObject);
        }

        commanderButtons = new List<Button>();

        // Sizes the list at 30 units per fleet, minus one fleet, to allow for the leader's fleet
        // that is skipped below. For example, 4 fleets give a height of 90.
        int totalHeight = 30 * (f.fleets.Count - 1);
        commanderBack.sizeDelta = new Vector2(commanderBack.sizeDelta.x, totalHeight);
        int firstHeight = 0;
        // Rows are placed at y = 0, -30, -60 and so on, one step per added row, so skipped leader
        // fleets leave no gap.
        for (int i = 0; i < f.fleets.Count; i++) {
            int k = i;
            if (f.fleets[k].commander != f.leader) {
                GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/commanderLineButton"));
                go.transform.SetParent(commanderBack, false);
                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, firstHeight);
                firstHeight -= 30;
                go.GetComponent<CommanderLineButton>().Show(f.fleets[k].commander);
                commanderButtons.Add(go.GetComponent<Button>());
            }
        }
    }

    /// <summary>
    /// Highlights the row whose position in commanderButtons equals order. An index outside the
    /// list highlights none.
    /// </summary>
    public void SelectCommander(int order) {
        for (int i = 0; i < commanderButtons.Count; i++) {
            int j = i;
            commanderButtons[i].GetComponent<CommanderLineButton>().Select(j == order);
        }
    }

}
