/*
 * Drives the diplomacy screen: it shows the player's faction and one selected rival side by side,
 * a star map with one icon per planet, a flag button for each active rival, and the diplomatic
 * actions allowed for that pair. InitShow builds the static parts and the flags. Clicking a flag
 * goes through SelectFaction, which stores the rival's position in selectFactionOrder and then
 * fills the rival panel and the action buttons. Action coroutines such as ShowAskPlanet swap the
 * flag buttons for a grid of target buttons, and BackToFaction rebuilds the flags. Shared state
 * ties this together: selectFactionOrder indexes GetDiplomacyFactionList, stars[i] stands for
 * planet i + 1, and targetButtons and selectPlanets hold the current target choice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour whose public references are assigned in the Unity inspector. No method here
/// checks them for null, so every Text, Button, container and controller must be set before
/// InitShow runs, or the first access throws.
/// </summary>
public class DiplomacyUIController : MonoBehaviour
{
    /// <summary>
    /// Static label texts. SetText fills them from LanguageCollect menu ids, and the player and
    /// faction panels use the same ids for their matching titles.
    /// </summary>
    public Text titleText;
    public Text playerPrestigeTitle;
    public Text playerPowerTitle;
    public Text playerGoldTitle;
    public Text playerSupplyTitle;
    public Text playerIntelligenceTitle;
    public Text playerTagEnemyText;
    public Text playerTagAllyText;
    public Text playerTagVassalText;
    public Text playerTagSuzerainText;
    public Text factionPrestigeTitle;
    public Text factionPowerTitle;
    public Text factionGoldTitle;
    public Text factionSupplyTitle;
    public Text factionRelationTitle;
    public Text factionTagEnemyText;
    public Text factionTagAllyText;
    public Text factionTagVassalText;
    public Text factionTagSuzerainText;
    public Text offerGoldText;
    public Text offerSupplyText;
    public Text askGoldText;
    public Text askSupplyText;
    public Text independenceText;
    public Text annexText;
    public Text liberateText;
    public Text subjugateText;
    public Text bowDownText;
    public Text breakText;
    public Text truceText;
    public Text allianceText;
    public Text askPlanetText;
    public Text askForAssistText;
    public Text offerPlanetText;
    public Text warProposalText;
    public Text alienateText;
    public Text mercenaryTaskText;
    public Text assassinationTaskText;
    public Text declareWarText;
    public Text backText;
    public Text offerText;
    public Text playerImperialFoeText;
    public Text factionImperialFoeText;
    public Text playerMissionText;
    public Text factionMissionText;

    /// <summary>
    /// Player panel widgets, refreshed by ShowPlayer. Each tag GameObject shows or hides one
    /// relation category, and its paired Button carries the SelectTagTextButton highlight that
    /// ShowPlayerRelationTag switches.
    /// </summary>
    public Text playerName;
    public PortraitController playerPortrait;
    public ImageController playerFlag;
    public Text playerPrestigeCount;
    public Text playerPowerCount;
    public Text playerGoldCount;
    public Text playerSupplyCount;
    public Text playerIntelligenceCount;
    /// <summary>
    /// Container for the small round flags of the player's current relation category; it is emptied
    /// before every redraw.
    /// </summary>
    public RectTransform playerRelationFlagBack;
    public GameObject playerTagEnmey;
    public Button playerTagEnemyButton;
    public GameObject playerTagAlly;
    public Button playerTagAllyButton;
    public GameObject playerTagVassal;
    public Button playerTagVassalButton;
    public GameObject playerTagSuzerain;
    public Button playerTagSuzerainButton;
    public GameObject playerImperialFoe;
    public GameObject playerMission;
    public ImageController playerMissionFlag;
    public Text playerMissionName;
    /// <summary>
    /// starBack holds the planet icons built by ShowStars and flagBack holds the rival flag buttons
    /// built by ShowFlags. Both place their children with PointToPos, so they share one map
    /// coordinate space.
    /// </summary>
    public RectTransform starBack;
    public RectTransform flagBack;
    /// <summary>
    /// A single marker, moved by ShowFleetIcon onto a chosen fleet. InitShow, SelectNoFleet,
    /// SelectNoFaction and BackToFaction hide it.
    /// </summary>
    public GameObject fleetIcon;
    /// <summary>
    /// Indexed by planet id minus one, so stars[0] is planet 1. ShowStars rebuilds it with
    /// Informations.planetNum entries, and every highlight loop below depends on this offset.
    /// </summary>
    public PlanetIcon[] stars;
    /// <summary>
    /// Flag buttons in the same order as GetDiplomacyFactionList, so index i here and
    /// selectFactionOrder == i refer to the same faction. The list is cleared whenever a target
    /// view replaces the flags.
    /// </summary>
    public List<Button> factionButtons;

    /// <summary>
    /// Rival panel widgets. ShowFaction turns the panel on and fills it, and SelectNoFaction and
    /// InitShow hide it.
    /// </summary>
    public RectTransform factionBack;
    public Text factionName;
    public PortraitController factionPortrait;
    public ImageController factionFlag;
    public Text factionPrestigeCount;
    public Text factionPowerCount;
    public Text factionGoldCount;
    public Text factionSupplyCount;
    public Text factionRelationCount;
    public RectTransform factionRelationFlagBack;
    public GameObject factionTagEnmey;
    public Button factionTagEnemyButton;
    public GameObject factionTagAlly;
    public Button factionTagAllyButton;
    public GameObject factionTagVassal;
    public Button factionTagVassalButton;
    public GameObject factionTagSuzerain;
    public Button factionTagSuzerainButton;
    public GameObject factionImperialFoe;
    public GameObject factionMission;
    public ImageController factionMissionFlag;
    public Text factionMissionName;

    /// <summary>
    /// Parent of all diplomatic action buttons. It is hidden while a target list is open and shown
    /// again by ShowButtons.
    /// </summary>
    public GameObject mainButtonBack;
    public Button offerGoldButton;
    public Button offerSupplyButton;
    public Button askGoldButton;
    public Button askSupplyButton;
    public Button independenceButton;
    public Button annexButton;
    public Button liberateButton;
    public Button subjugateButton;
    public Button bowDownButton;
    public Button breakButton;
    public Button truceButton;
    public Button allianceButton;
    public Button askPlanetButton;
    public Button askForAssistButton;
    public Button offerPlanetButton;
    public Button warProposalButton;
    public Button alienateButton;
    public Button mercenaryTaskButton;
    public Button assassinationTaskButton;
    public Button declareWarButton;
    public Button offerButton;

    /// <summary>
    /// Grid container for target buttons. CheckTargetBackSize sets its height from the number of
    /// buttons, and the clearing steps reset it to 0.
    /// </summary>
    public RectTransform targetButtonBack;
    /// <summary>
    /// Target buttons in creation order. The order value passed to the SelectTarget methods and to
    /// SelectTargetPlanets is an index into this list.
    /// </summary>
    public List<Button> targetButtons;

    /// <summary>
    /// Position of the selected rival in GetDiplomacyFactionList, not a faction id. The value -1
    /// means no selection; in that case ShowFaction, ShowFactionRelationTag and the target
    /// coroutines do nothing, and ShowButtons hides every action.
    /// </summary>
    public int selectFactionOrder = -1;
    /// <summary>
    /// Planet ids chosen for a planet offer. ShowOfferPlanet clears it, SelectTargetPlanets adds
    /// and removes ids, and the highlight helpers read it.
    /// </summary>
    public List<int> selectPlanets = new List<int>();

    /// <summary>
    /// Strategy controller that provides the tip line, map point checks, system lookup and
    /// neighbour lists used here.
    /// </summary>
    public StrategyController sCtrl;
    public Button backButton;

    /// <summary>
    /// Builds the whole screen with nothing selected. Labels and tips come first, then the player
    /// panel and the star icons, then the panels are hidden, and last the flag buttons are created.
    /// selectFactionOrder is not changed here; only SelectNoFaction and SelectFaction write it.
    /// </summary>
    public IEnumerator InitShow()
    {
        SetText();
        SetTip();

        ShowPlayer();

        ShowStars();

        // Only the back button stays visible. The offer button, the rival panel and the action
        // buttons wait for a selection.
        backButton.gameObject.SetActive(true);
        offerButton.gameObject.SetActive(false);
        factionBack.gameObject.SetActive(false);
        mainButtonBack.SetActive(false);
        // The loop runs from the last child to the first. Destroy is deferred to the end of the
        // frame, so children still count during the loop, but the target buttons are gone by the
        // next frame.
        for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
        {
            Destroy(targetButtonBack.GetChild(i).gameObject);
        }
        // Resets the grid height to 0 so an empty target area takes no space until
        // CheckTargetBackSize runs again.
        targetButtonBack.sizeDelta = new Vector2(targetButtonBack.sizeDelta.x, 0);

        fleetIcon.SetActive(false);

        // Shows the default tip for the no-selection state; SelectNoFaction shows the same menu
        // id.
        sCtrl.ShowTip(4297);

        // Waits for ShowFlags to finish, including its 0.2 second pause, so a caller yielding on
        // InitShow resumes only after the flags exist.
        yield return StartCoroutine(ShowFlags());
    }

    /// <summary>
    /// Writes every static label from LanguageCollect menu ids. It runs again on each InitShow
    /// call, so the labels are refreshed every time the screen opens.
    /// </summary>
    private void SetText()
    {
        titleText.text = LanguageCollect.Instance.GetMenuName(113);
        playerPrestigeTitle.text = LanguageCollect.Instance.GetMenuName(18);
        playerPowerTitle.text = LanguageCollect.Instance.GetMenuName(27);
        playerGoldTitle.text = LanguageCollect.Instance.GetMenuName(21);
        playerSupplyTitle.text = LanguageCollect.Instance.GetMenuName(22);
        playerIntelligenceTitle.text = LanguageCollect.Instance.GetMenuName(4335);
        playerTagEnemyText.text = LanguageCollect.Instance.GetMenuName(4312);
        playerTagAllyText.text = LanguageCollect.Instance.GetMenuName(4311);
        playerTagVassalText.text = LanguageCollect.Instance.GetMenuName(4310);
        playerTagSuzerainText.text = LanguageCollect.Instance.GetMenuName(4309);

        factionPrestigeTitle.text = LanguageCollect.Instance.GetMenuName(18);
        factionPowerTitle.text = LanguageCollect.Instance.GetMenuName(27);
        factionGoldTitle.text = LanguageCollect.Instance.GetMenuName(21);
        factionSupplyTitle.text = LanguageCollect.Instance.GetMenuName(22);
        factionRelationTitle.text = LanguageCollect.Instance.GetMenuName(4075);
        factionTagEnemyText.text = LanguageCollect.Instance.GetMenuName(4312);
        factionTagAllyText.text = LanguageCollect.Instance.GetMenuName(4311);
        factionTagVassalText.text = LanguageCollect.Instance.GetMenuName(4310);
        factionTagSuzerainText.text = LanguageCollect.Instance.GetMenuName(4309);

        offerGoldText.text = LanguageCollect.Instance.GetMenuName(4055);
        offerSupplyText.text = LanguageCollect.Instance.GetMenuName(4056);
        askGoldText.text = LanguageCollect.Instance.GetMenuName(4057);
        askSupplyText.text = LanguageCollect.Instance.GetMenuName(4058);
        independenceText.text = LanguageCollect.Instance.GetMenuName(4059);
        annexText.text = LanguageCollect.Instance.GetMenuName(4060);
        liberateText.text = LanguageCollect.Instance.GetMenuName(4061);
        subjugateText.text = LanguageCollect.Instance.GetMenuName(4062);
        bowDownText.text = LanguageCollect.Instance.GetMenuName(4063);
        breakText.text = LanguageCollect.Instance.GetMenuName(4064);
        truceText.text = LanguageCollect.Instance.GetMenuName(4065);
        allianceText.text = LanguageCollect.Instance.GetMenuName(4066);
        askPlanetText.text = LanguageCollect.Instance.GetMenuName(4068);
        askForAssistText.text = LanguageCollect.Instance.GetMenuName(4069);
        offerPlanetText.text = LanguageCollect.Instance.GetMenuName(4070);
        warProposalText.text = LanguageCollect.Instance.GetMenuName(4071);
        alienateText.text = LanguageCollect.Instance.GetMenuName(4072);
        mercenaryTaskText.text = LanguageCollect.Instance.GetMenuName(4073);
        assassinationTaskText.text = LanguageCollect.Instance.GetMenuName(4074);
        declareWarText.text = LanguageCollect.Instance.GetMenuName(4067);
        backText.text = LanguageCollect.Instance.GetMenuName(11);
        offerText.text = LanguageCollect.Instance.GetMenuName(4342);
        playerImperialFoeText.text = LanguageCollect.Instance.GetMenuName(4709);
        factionImperialFoeText.text = LanguageCollect.Instance.GetMenuName(4709);
        playerMissionText.text = LanguageCollect.Instance.GetMenuName(5819);
        factionMissionText.text = LanguageCollect.Instance.GetMenuName(5819);
    }

    /// <summary>
    /// Attaches Help hover tips to the stat titles, relation tags and most action buttons. The
    /// offer gold, offer supply and offer buttons are left out because ShowButtons and
    /// SelectTargetPlanets set their tips from the current state.
    /// </summary>
    private void SetTip()
    {
        playerPrestigeTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3710));
        playerPowerTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4313));
        playerGoldTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
        playerSupplyTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
        playerIntelligenceTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4341));

        factionPrestigeTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3710));
        factionPowerTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4313));
        factionGoldTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
        factionSupplyTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
        factionRelationTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4265));

        playerTagEnemyText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4317));
        playerTagAllyText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4316));
        playerTagVassalText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4315));
        playerTagSuzerainText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4314));

        factionTagEnemyText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4321));
        factionTagAllyText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4320));
        factionTagVassalText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4319));
        factionTagSuzerainText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4318));

        askGoldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4268));
        askSupplyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4269));
        independenceButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4270));
        annexButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4271));
        liberateButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4272));
        subjugateButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4273));
        bowDownButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4274));
        breakButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4275));
        truceButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4276));
        allianceButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4277));
        askPlanetButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4279));
        askForAssistButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4280));
        offerPlanetButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4281));
        warProposalButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4282));
        alienateButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4283));
        mercenaryTaskButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4284));
        assassinationTaskButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4285));
        declareWarButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4278));
        playerImperialFoeText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5442));
        factionImperialFoeText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5442));
        playerMissionText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5820));
        factionMissionText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5820));
    }

    /// <summary>
    /// Refreshes the player panel from the player's Faction record and its leader's Commander
    /// record.
    /// </summary>
    public void ShowPlayer()
    {
        // Controller.playFaction is the player's faction id. Every player-side lookup in this
        // class starts from it.
        Faction playerF = Informations.Instance.GetFaction(Controller.playFaction);
        Commander playerLeader = Informations.Instance.GetCommander(playerF.leader);

        playerFlag.Show(playerF.factionFlag);

        // The hover tip takes the faction id, not the flag, so the tip can show faction details.
        playerFlag.GetComponent<HoverTipController>().SetData(TipType.Faction, Controller.playFaction);
        playerPortrait.Show(playerLeader.portrait, false);
        playerPrestigeCount.text = playerF.prestige.ToString();
        playerPowerCount.text = playerF.TotalPower().ToString();
        playerGoldCount.text = playerF.gold.ToString();
        playerSupplyCount.text = playerF.supply.ToString();
        playerName.text = LanguageCollect.Instance.GetMenuName(playerF.name);

        // The marker appears only when the global Controller.imperialFoe id equals the player's
        // faction.
        playerImperialFoe.SetActive(Controller.imperialFoe == Controller.playFaction);

        // A mercenary mission, detected by a positive planet id, takes precedence over an
        // assassination mission. For a mercenary mission the flag is that of the planet's current
        // owner and the name is the planet's name. For an assassination mission the flag belongs
        // to the target faction and the name is the target commander's.
        if (playerF.currentMercenaryMission.planetId > 0)
        {
            playerMission.SetActive(true);
            Planet playerPlanet = Informations.Instance.GetPlanet(playerF.currentMercenaryMission.planetId);
            Faction enemyFa = Informations.Instance.GetFaction(playerPlanet.faction);
            playerMissionFlag.Show(enemyFa.factionFlag);
            playerMissionName.text = LanguageCollect.Instance.GetMenuName(playerPlanet.name);
        }
        else if (playerF.currentAssassinMission.targetFa > 0)
        {
            playerMission.SetActive(true);
            Faction enemyFa = Informations.Instance.GetFaction(playerF.currentAssassinMission.targetFa);
            Commander co = Informations.Instance.GetCommander(playerF.currentAssassinMission.targetCo);
            playerMissionFlag.Show(enemyFa.factionFlag);
            playerMissionName.text = LanguageCollect.Instance.GetMenuName(co.name);
        }
        else
        {
            playerMission.SetActive(false);
        }

        // The counsellor's Intellect selects one of five wording bands: below 20, 20–39, 40–59,
        // 60–79, and 80 or more. For example, 45 fails the first two tests and lands on menu id
        // 4338. ShowFaction uses the same bands to decide how precisely rival numbers are shown.
        int playerConIntellect = Informations.Instance.GetCommander(playerF.GetCounsellor()).Intellect;
        if (playerConIntellect < 20)
        {
            playerIntelligenceCount.text = LanguageCollect.Instance.GetMenuName(4336);
        }
        else if (playerConIntellect < 40)
        {
            playerIntelligenceCount.text = LanguageCollect.Instance.GetMenuName(4337);
        }
        else if (playerConIntellect < 60)
        {
            playerIntelligenceCount.text = LanguageCollect.Instance.GetMenuName(4338);
        }
        else if (playerConIntellect < 80)
        {
            playerIntelligenceCount.text = LanguageCollect.Instance.GetMenuName(4339);
        }
        else
        {
            playerIntelligenceCount.text = LanguageCollect.Instance.GetMenuName(4340);
        }

        // Clears the flag row here as well, so that when no relation exists and
        // ShowPlayerRelationTag is not called, no stale flags from an earlier refresh remain.
        for (int i = playerRelationFlagBack.childCount - 1; i >= 0; i--)
        {
            Destroy(playerRelationFlagBack.GetChild(i).gameObject);
        }

        // A faction with a suzerain shows only the suzerain tag and, when it has enemies, the
        // enemy tag; its ally and vassal tags are hidden. The suzerain tab opens first.
        if (playerF.suzerain > 0)
        {
            playerTagAlly.SetActive(false);
            playerTagVassal.SetActive(false);
            playerTagSuzerain.SetActive(true);
            playerTagEnmey.SetActive(playerF.Enemies.Count > 0);

            ShowPlayerRelationTag(0);
        }
        else
        {
            playerTagSuzerain.SetActive(false);
            playerTagVassal.SetActive(playerF.vassals.Count > 0);
            playerTagAlly.SetActive(playerF.allies.Count > 0);
            playerTagEnmey.SetActive(playerF.Enemies.Count > 0);

            // Without a suzerain the default tab follows the priority vassals, then allies, then
            // enemies. If all three lists are empty, no tab is selected and the flag row stays
            // empty.
            if (playerF.vassals.Count > 0)
            {
                ShowPlayerRelationTag(1);
            }
            else if (playerF.allies.Count > 0)
            {
                ShowPlayerRelationTag(2);
            }
            else if (playerF.Enemies.Count > 0)
            {
                ShowPlayerRelationTag(3);
            }
        }
    }

    /// <summary>
    /// Redraws the player's flag row for one category: 0 suzerain, 1 vassals, 2 allies, 3 enemies.
    /// Any other value, or an empty category, leaves the row cleared. Each case also updates the
    /// SelectTagTextButton highlights so the chosen tab is the only one marked among the tabs it
    /// touches.
    /// </summary>
    public void ShowPlayerRelationTag(int relationType)
    {
        for (int i = playerRelationFlagBack.childCount - 1; i >= 0; i--)
        {
            Destroy(playerRelationFlagBack.GetChild(i).gameObject);
        }

        Faction playerF = Informations.Instance.GetFaction(Controller.playFaction);
        switch (relationType)
        {
            case 0:
                // The suzerain case resets only the enemy tab, because ShowPlayer hides the vassal
                // and ally tags whenever the player has a suzerain.
                if (playerF.suzerain > 0)
                {
                    playerTagEnemyButton.GetComponent<SelectTagTextButton>().Select(false);
                    playerTagSuzerainButton.GetComponent<SelectTagTextButton>().Select(true);

                    // Each flag is a fresh instance of the flagRound prefab loaded from Resources.
                    // SetParent with false keeps the prefab's local layout values instead of its
                    // world position.
                    GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/flagRound"));
                    cf.transform.SetParent(playerRelationFlagBack, false);
                    cf.GetComponent<ImageController>().Show(Informations.Instance.GetFaction(playerF.suzerain).factionFlag);
                    cf.GetComponent<HoverTipController>().SetData(TipType.Faction, playerF.suzerain);
                }
                break;
            case 1:
                if (playerF.vassals.Count > 0)
                {
                    playerTagVassalButton.GetComponent<SelectTagTextButton>().Select(true);
                    playerTagAllyButton.GetComponent<SelectTagTextButton>().Select(false);
                    playerTagEnemyButton.GetComponent<SelectTagTextButton>().Select(false);

                    // The list is walked from the end, so flags appear in the reverse order of the
                    // vassal list. The allies and enemies cases do the same.
                    for (int i = playerF.vassals.Count - 1; i >= 0; i--)
                    {
                        Faction vf = Informations.Instance.GetFaction(playerF.vassals[i]);
                        GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/flagRound"));
                        cf.transform.SetParent(playerRelationFlagBack, false);
                        cf.GetComponent<ImageController>().Show(vf.factionFlag);
                        // The hover tip gets the vassal's faction id so hovering a flag can
                        // identify that faction.
                        cf.GetComponent<HoverTipController>().SetData(TipType.Faction, vf.id);
                    }
                }
                break;
            case 2:
                if (playerF.allies.Count > 0)
                {
                    playerTagVassalButton.GetComponent<SelectTagTextButton>().Select(false);
                    playerTagAllyButton.GetComponent<SelectTagTextButton>().Select(true);
                    playerTagEnemyButton.GetComponent<SelectTagTextButton>().Select(false);

                    for (int i = playerF.allies.Count - 1; i >= 0; i--)
                    {
                        Faction af = Informations.Instance.GetFaction(playerF.allies[i]);
                        GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/flagRound"));
                        cf.transform.SetParent(playerRelationFlagBack, false);
                        cf.GetComponent<ImageController>().Show(af.factionFlag);
                        cf.GetComponent<HoverTipController>().SetData(TipType.Faction, af.id);
                    }
                }
                break;
            case 3:
                if (playerF.Enemies.Count > 0)
                {
                    playerTagVassalButton.GetComponent<SelectTagTextButton>().Select(false);
                    playerTagAllyButton.GetComponent<SelectTagTextButton>().Select(false);
                    playerTagEnemyButton.GetComponent<SelectTagTextButton>().Select(true);
                    // The enemy case also clears the suzerain tab, because for a vassal the enemy
                    // tag can be visible next to the suzerain tag.
                    playerTagSuzerainButton.GetComponent<SelectTagTextButton>().Select(false);

                    for (int i = playerF.Enemies.Count - 1; i >= 0; i--)
                    {
                        Faction ef = Informations.Instance.GetFaction(playerF.Enemies[i]);
                        GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/flagRound"));
                        cf.transform.SetParent(playerRelationFlagBack, false);
                        cf.GetComponent<ImageController>().Show(ef.factionFlag);
                        cf.GetComponent<HoverTipController>().SetData(TipType.Faction, ef.id);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Fills the rival panel for the faction at selectFactionOrder. It reads the player's
    /// counsellor to decide how exact the rival's numbers may be shown. Nothing happens when no
    /// rival is selected.
    /// </summary>
    private void ShowFaction()
    {
        if (selectFactionOrder >= 0)
        {
            // Clears old relation flags first, so a rival with no relations does not keep the
            // previous rival's flags.
            for (int i = factionRelationFlagBack.childCount - 1; i >= 0; i--)
            {
                Destroy(factionRelationFlagBack.GetChild(i).gameObject);
            }

            // Hiding the back button while the rival panel is open means SelectNoFaction has to
            // run before the back button returns.
            backButton.gameObject.SetActive(false);
            factionBack.gameObject.SetActive(true);

            // The faction id comes from the flag button at selectFactionOrder. This matches
            // GetDiplomacyFactionList only because ShowFlags creates the buttons in that list's
            // order, so this method needs the flags to exist.
            int faId = factionButtons[selectFactionOrder].GetComponent<DiplomacyFlagButton>().faId;
            Faction enemyF = Informations.Instance.GetFaction(faId);
            Commander enemyLeader = Informations.Instance.GetCommander(enemyF.leader);

            factionFlag.Show(enemyF.factionFlag);
            factionFlag.GetComponent<HoverTipController>().SetData(TipType.Faction, faId);
            factionPortrait.Show(enemyLeader.portrait, false);
            factionName.text = LanguageCollect.Instance.GetMenuName(enemyF.name);

            // Marks the rival when it is the global imperial foe, the same test ShowPlayer uses
            // for the player.
            factionImperialFoe.SetActive(Controller.imperialFoe == faId);

            // Same mission precedence as ShowPlayer: a mercenary mission with a planet id above 0
            // is shown before an assassination mission.
            if (enemyF.currentMercenaryMission.planetId > 0)
            {
                factionMission.SetActive(true);
                Planet enemyPlanet = Informations.Instance.GetPlanet(enemyF.currentMercenaryMission.planetId);
                Faction playerFa = Informations.Instance.GetFaction(enemyPlanet.faction);
                factionMissionFlag.Show(playerFa.factionFlag);
                factionMissionName.text = LanguageCollect.Instance.GetMenuName(enemyPlanet.name);
            }
            else if (enemyF.currentAssassinMission.targetFa > 0)
            {
                factionMission.SetActive(true);
                Faction playerFa = Informations.Instance.GetFaction(enemyF.currentAssassinMission.targetFa);
                Commander co = Informations.Instance.GetCommander(enemyF.currentAssassinMission.targetCo);
                factionMissionFlag.Show(playerFa.factionFlag);
                factionMissionName.text = LanguageCollect.Instance.GetMenuName(co.name);
            }
            else
            {
                factionMission.SetActive(false);
            }

            // The player's counsellor, not the rival's, sets how precisely the rival's stats
            // appear.
            Faction playerF = Informations.Instance.GetFaction(Controller.playFaction);
            int counsellor = playerF.GetCounsellor();
            int playerConIntellect = Informations.Instance.GetCommander(counsellor).Intellect;
            int enemyPrestige = enemyF.prestige;
            int enemyPower = enemyF.TotalPower();
            int enemyGold = enemyF.gold;
            int enemySupply = enemyF.supply;
            // relationTable is indexed by faction id and read on the rival's side, so this is the
            // rival's relation value toward the player.
            int relation = enemyF.relationTable[Controller.playFaction];

            // Below 20 intellect every rival number is replaced by the same placeholder text, menu
            // id 4336 aside, menu id 605.
            if (playerConIntellect < 20)
            {
                factionPrestigeCount.text = LanguageCollect.Instance.GetMenuName(605);
                factionPowerCount.text = LanguageCollect.Instance.GetMenuName(605);
                factionGoldCount.text = LanguageCollect.Instance.GetMenuName(605);
                factionSupplyCount.text = LanguageCollect.Instance.GetMenuName(605);
                factionRelationCount.text = LanguageCollect.Instance.GetMenuName(605);
            }
            else if (playerConIntellect < 40)
            {
                factionPrestigeCount.text = ((int)((float)enemyPrestige / 200) * 200) + "-" + (Mathf.Ceil((float)enemyPrestige / 200) * 200);
                factionPowerCount.text = ((int)((float)enemyPower / 20000) * 20000) + "-" + (Mathf.Ceil((float)enemyPower / 20000) * 20000);
                factionGoldCount.text = ((int)((float)enemyGold / 20000) * 20000) + "-" + (Mathf.Ceil((float)enemyGold / 20000) * 20000);
                factionSupplyCount.text = ((int)((float)enemySupply / 20000) * 20000) + "-" + (Mathf.Ceil((float)enemySupply / 20000) * 20000);
                factionRelationCount.text = ((int)((float)relation / 20) * 20) + "-" + (Mathf.Ceil((float)relation / 20) * 20);
            }
            else if (playerConIntellect < 60)
            {
                factionPrestigeCount.text = ((int)((float)enemyPrestige / 100) * 100) + "-" + (Mathf.Ceil((float)enemyPrestige / 100) * 100);
                factionPowerCount.text = ((int)((float)enemyPower / 10000) * 10000) + "-" + (Mathf.Ceil((float)enemyPower / 10000) * 10000);
                factionGoldCount.text = ((int)((float)enemyGold / 10000) * 10000) + "-" + (Mathf.Ceil((float)enemyGold / 10000) * 10000);
                factionSupplyCount.text = ((int)((float)enemySupply / 10000) * 10000) + "-" + (Mathf.Ceil((float)enemySupply / 10000) * 10000);
                factionRelationCount.text = ((int)((float)relation / 10) * 10) + "-" + (Mathf.Ceil((float)relation / 10) * 10);
            }
            else if (playerConIntellect < 80)
            {
                factionPrestigeCount.text = ((int)((float)enemyPrestige / 50) * 50) + "-" + (Mathf.Ceil((float)enemyPrestige / 50) * 50);
                factionPowerCount.text = ((int)((float)enemyPower / 5000) * 5000) + "-" + (Mathf.Ceil((float)enemyPower / 5000) * 5000);
                factionGoldCount.text = ((int)((float)enemyGold / 5000) * 5000) + "-" + (Mathf.Ceil((float)enemyGold / 5000) * 5000);
                factionSupplyCount.text = ((int)((float)enemySupply / 5000) * 5000) + "-" + (Mathf.Ceil((float)enemySupply / 5000) * 5000);
                factionRelationCount.text = ((int)((float)relation / 5) * 5) + "-" + (Mathf.Ceil((float)relation / 5) * 5);
            }
            else
            {
                factionPrestigeCount.text = enemyPrestige.ToString();
                factionPowerCount.text = enemyPower.ToString();
                factionGoldCount.text = enemyGold.ToString();
                factionSupplyCount.text = enemySupply.ToString();
                factionRelationCount.text = relation.ToString();
            }

            // Same tag rules and default tab priority as the player panel in ShowPlayer, applied
            // to the rival.
            if (enemyF.suzerain > 0)
            {
                factionTagAlly.SetActive(false);
                factionTagVassal.SetActive(false);
                factionTagSuzerain.SetActive(true);
                factionTagEnmey.SetActive(enemyF.Enemies.Count > 0);

                ShowFactionRelationTag(0);
            }
            else
            {
                factionTagSuzerain.SetActive(false);
                factionTagVassal.SetActive(enemyF.vassals.Count > 0);
                factionTagAlly.SetActive(enemyF.allies.Count > 0);
                factionTagEnmey.SetActive(enemyF.Enemies.Count > 0);

                if (enemyF.vassals.Count > 0)
                {
                    ShowFactionRelationTag(1);
                }
                else if (enemyF.allies.Count > 0)
                {
                    ShowFactionRelationTag(2);
                }
                else if (enemyF.Enemies.Count > 0)
                {
                    ShowFactionRelationTag(3);
                }
            }
        }
    }

    /// <summary>
    /// Redraws the rival's flag row for category 0 suzerain, 1 vassals, 2 allies or 3 enemies.
    /// Unlike ShowFaction, it looks up the faction through GetDiplomacyFactionList rather than the
    /// flag buttons, so it still works after a target view has cleared factionButtons.
    /// </summary>
    public void ShowFactionRelationTag(int relationType)
    {
        for (int i = factionRelationFlagBack.childCount - 1; i >= 0; i--)
        {
            Destroy(factionRelationFlagBack.GetChild(i).gameObject);
        }

        // Without a selection the row is only cleared.
        if (selectFactionOrder >= 0)
        {
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            Faction enemyF = Informations.Instance.GetFaction(faId);
            switch (relationType)
            {
                // The suzerain case resets only the enemy tab, because ShowFaction hides the
                // vassal and ally tags for a vassal rival.
                case 0:
                    if (enemyF.suzerain > 0)
                    {
                        factionTagEnemyButton.GetComponent<SelectTagTextButton>().Select(false);
                        factionTagSuzerainButton.GetComponent<SelectTagTextButton>().Select(true);

                        GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/flagRound"));
                        cf.transform.SetParent(factionRelationFlagBack, false);
                        cf.GetComponent<ImageController>().Show(Informations.Instance.GetFaction(enemyF.suzerain).factionFlag);
                        cf.GetComponent<HoverTipController>().SetData(TipType.Faction, enemyF.suzerain);
                    }
                    break;
                case 1:
                    if (enemyF.vassals.Count > 0)
                    {
                        factionTagVassalButton.GetComponent<SelectTagTextButton>().Select(true);
                        factionTagAllyButton.GetComponent<SelectTagTextButton>().Select(false);
                        factionTagEnemyButton.GetComponent<SelectTagTextButton>().Select(false);

                        // Flags are added from the end of the vassal list, so they appear in
                        // reverse order, as in the player panel.
                        for (int i = enemyF.vassals.Count - 1; i >= 0; i--)
                        {
                            Faction vf = Informations.Instance.GetFaction(enemyF.vassals[i]);
                            GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/flagRound"));
                            cf.transform.SetParent(factionRelationFlagBack, false);
                            cf.GetComponent<ImageController>().Show(vf.factionFlag);
                            cf.GetComponent<HoverTipController>().SetData(TipType.Faction, vf.id);
                        }
                    }
                    break;
                case 2:
                    if (enemyF.allies.Count > 0)
                    {
                        factionTagVassalButton.GetComponent<SelectTagTextButton>().Select(false);
                        factionTagAllyButton.GetComponent<SelectTagTextButton>().Select(true);
                        factionTagEnemyButton.GetComponent<SelectTagTextButton>().Select(false);

                        for (int i = enemyF.allies.Count - 1; i >= 0; i--)
                        {
                            Faction af = Informations.Instance.GetFaction(enemyF.allies[i]);
                            GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/flagRound"));
                            cf.transform.SetParent(factionRelationFlagBack, false);
                            cf.GetComponent<ImageController>().Show(af.factionFlag);
                            cf.GetComponent<HoverTipController>().SetData(TipType.Faction, af.id);
                        }
                    }
                    break;
                case 3:
                    if (enemyF.Enemies.Count > 0)
                    {
                        // The enemy case deselects the suzerain, vassal and ally tabs before
                        // selecting enemies, because the enemy tag can be visible next to any of
                        // them.
                        factionTagSuzerainButton.GetComponent<SelectTagTextButton>().Select(false);
                        factionTagVassalButton.GetComponent<SelectTagTextButton>().Select(false);
                        factionTagAllyButton.GetComponent<SelectTagTextButton>().Select(false);
                        factionTagEnemyButton.GetComponent<SelectTagTextButton>().Select(true);

                        for (int i = enemyF.Enemies.Count - 1; i >= 0; i--)
                        {
                            Faction ef = Informations.Instance.GetFaction(enemyF.Enemies[i]);
                            GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/flagRound"));
                            cf.transform.SetParent(factionRelationFlagBack, false);
                            cf.GetComponent<ImageController>().Show(ef.factionFlag);
                            cf.GetComponent<HoverTipController>().SetData(TipType.Faction, ef.id);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Decides which diplomatic actions the player may take toward the selected rival and shows a
    /// matching tip. It first clears any open target grid. Then a single if/else chain picks the
    /// first rule that matches, so the order of the tests decides which rule wins.
    /// </summary>
    public void ShowButtons()
    {
        for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
        {
            Destroy(targetButtonBack.GetChild(i).gameObject);
        }
        // Collapses the target grid. Height is reset explicitly because the destroyed children
        // only disappear at the end of the frame.
        targetButtonBack.sizeDelta = new Vector2(targetButtonBack.sizeDelta.x, 0);
        if (selectFactionOrder >= 0)
        {
            mainButtonBack.SetActive(true);
            Faction playerF = Informations.Instance.GetFaction(Controller.playFaction);
            // The offer tips depend on a 1000 unit threshold for gold and supply. The matching
            // enable state is set further down.
            if (playerF.gold >= 1000)
            {
                offerGoldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4266));
            }
            else
            {
                offerGoldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3881));
            }
            if (playerF.supply >= 1000)
            {
                offerSupplyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4267));
            }
            else
            {
                offerSupplyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5513));
            }
            // ExitDo is called on every action button before visibility is decided. This runs on
            // each selection, including for buttons that will then be hidden.
            offerGoldButton.GetComponent<CommonButton>().ExitDo();
            offerSupplyButton.GetComponent<CommonButton>().ExitDo();
            askGoldButton.GetComponent<CommonButton>().ExitDo();
            askSupplyButton.GetComponent<CommonButton>().ExitDo();
            independenceButton.GetComponent<CommonButton>().ExitDo();
            annexButton.GetComponent<CommonButton>().ExitDo();
            liberateButton.GetComponent<CommonButton>().ExitDo();
            subjugateButton.GetComponent<CommonButton>().ExitDo();
            bowDownButton.GetComponent<CommonButton>().ExitDo();
            breakButton.GetComponent<CommonButton>().ExitDo();
            truceButton.GetComponent<CommonButton>().ExitDo();
            allianceButton.GetComponent<CommonButton>().ExitDo();
            askPlanetButton.GetComponent<CommonButton>().ExitDo();
            askForAssistButton.GetComponent<CommonButton>().ExitDo();
            offerPlanetButton.GetComponent<CommonButton>().ExitDo();
            warProposalButton.GetComponent<CommonButton>().ExitDo();
            alienateButton.GetComponent<CommonButton>().ExitDo();
            mercenaryTaskButton.GetComponent<CommonButton>().ExitDo();
            assassinationTaskButton.GetComponent<CommonButton>().ExitDo();
            declareWarButton.GetComponent<CommonButton>().ExitDo();

            // The faction id comes from the list index. Its localized name fills most of the tips
            // below.
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            Faction enemyF = Informations.Instance.GetFaction(faId);
            string factionName = LanguageCollect.Instance.GetMenuName(enemyF.name);

            // Offering is enabled only with at least 1000 of the resource. For example, 999 gold
            // leaves the offer gold button disabled, even when the button is visible.
            offerGoldButton.GetComponent<CommonButton>().Enable(playerF.gold >= 1000);
            offerSupplyButton.GetComponent<CommonButton>().Enable(playerF.supply >= 1000);
            // First rule: if the player is the imperial foe and the rival has factionSide 1, every
            // action is hidden and a fixed tip is shown.
            if (Controller.imperialFoe == Controller.playFaction && enemyF.factionSide == 1)
            {
                sCtrl.ShowTip(5441);
                offerGoldButton.gameObject.SetActive(false);
                offerSupplyButton.gameObject.SetActive(false);
                askGoldButton.gameObject.SetActive(false);
                askSupplyButton.gameObject.SetActive(false);
                independenceButton.gameObject.SetActive(false);
                annexButton.gameObject.SetActive(false);
                liberateButton.gameObject.SetActive(false);
                subjugateButton.gameObject.SetActive(false);
                bowDownButton.gameObject.SetActive(false);
                breakButton.gameObject.SetActive(false);
                truceButton.gameObject.SetActive(false);
                allianceButton.gameObject.SetActive(false);
                askPlanetButton.gameObject.SetActive(false);
                askForAssistButton.gameObject.SetActive(false);
                offerPlanetButton.gameObject.SetActive(false);
                warProposalButton.gameObject.SetActive(false);
                alienateButton.gameObject.SetActive(false);
                mercenaryTaskButton.gameObject.SetActive(false);
                assassinationTaskButton.gameObject.SetActive(false);
                declareWarButton.gameObject.SetActive(false);
            }
            else if (Controller.imperialFoe == faId && playerF.factionSide == 1)
            {
                sCtrl.ShowTip(5440);
                offerGoldButton.gameObject.SetActive(false);
                offerSupplyButton.gameObject.SetActive(false);
                askGoldButton.gameObject.SetActive(false);
                askSupplyButton.gameObject.SetActive(false);
                independenceButton.gameObject.SetActive(false);
                annexButton.gameObject.SetActive(false);
                liberateButton.gameObject.SetActive(false);
                subjugateButton.gameObject.SetActive(false);
                bowDownButton.gameObject.SetActive(false);
                breakButton.gameObject.SetActive(false);
                truceButton.gameObject.SetActive(false);
                allianceButton.gameObject.SetActive(false);
                askPlanetButton.gameObject.SetActive(false);
                askForAssistButton.gameObject.SetActive(false);
                offerPlanetButton.gameObject.SetActive(false);
                warProposalButton.gameObject.SetActive(false);
                alienateButton.gameObject.SetActive(false);
                mercenaryTaskButton.gameObject.SetActive(false);
                assassinationTaskButton.gameObject.SetActive(false);
                declareWarButton.gameObject.SetActive(false);
            }
            else if (playerF.diplomacyOver[faId])
            {
                sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4305, factionName));
                offerGoldButton.gameObject.SetActive(false);
                offerSupplyButton.gameObject.SetActive(false);
                askGoldButton.gameObject.SetActive(false);
                askSupplyButton.gameObject.SetActive(false);
                independenceButton.gameObject.SetActive(false);
                annexButton.gameObject.SetActive(false);
                liberateButton.gameObject.SetActive(false);
                subjugateButton.gameObject.SetActive(false);
                bowDownButton.gameObject.SetActive(false);
                breakButton.gameObject.SetActive(false);
                truceButton.gameObject.SetActive(false);
                allianceButton.gameObject.SetActive(false);
                askPlanetButton.gameObject.SetActive(false);
                askForAssistButton.gameObject.SetActive(false);
                offerPlanetButton.gameObject.SetActive(false);
                warProposalButton.gameObject.SetActive(false);
                alienateButton.gameObject.SetActive(false);
                mercenaryTaskButton.gameObject.SetActive(false);
                assassinationTaskButton.gameObject.SetActive(false);
                declareWarButton.gameObject.SetActive(false);
            }
            else if (playerF.suzerain > 0)
            {
                string playerSuzerainName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(playerF.suzerain).name);
                if (faId == playerF.suzerain)
                {
                    sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4298, playerSuzerainName));
                    offerGoldButton.gameObject.SetActive(true);
                    offerSupplyButton.gameObject.SetActive(true);
                    askGoldButton.gameObject.SetActive(true);
                    askSupplyButton.gameObject.SetActive(true);
                    independenceButton.gameObject.SetActive(true);
                    // Toward its suzerain a vassal may trade resources, seek independence, offer
                    // planets, propose a war and alienate. Annexing, alliances, truces and
                    // declaring war are not available.
                    annexButton.gameObject.SetActive(false);
                    liberateButton.gameObject.SetActive(false);
                    subjugateButton.gameObject.SetActive(false);
                    bowDownButton.gameObject.SetActive(false);
                    breakButton.gameObject.SetActive(false);
                    truceButton.gameObject.SetActive(false);
                    allianceButton.gameObject.SetActive(false);
                    askPlanetButton.gameObject.SetActive(false);
                    askForAssistButton.gameObject.SetActive(false);
                    offerPlanetButton.gameObject.SetActive(true);
                    warProposalButton.gameObject.SetActive(true);
                    alienateButton.gameObject.SetActive(true);
                    // Mercenary tasks appear only for factionSide 4 and assassination tasks only
                    // for factionSide 5. This matches the side checks inside ShowMercenaryTask and
                    // ShowAssassinationTask.
                    mercenaryTaskButton.gameObject.SetActive(enemyF.factionSide == 4);
                    assassinationTaskButton.gameObject.SetActive(enemyF.factionSide == 5);
                    declareWarButton.gameObject.SetActive(false);
                }
                else
                {
                    sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4304, playerSuzerainName));
                    offerGoldButton.gameObject.SetActive(false);
                    offerSupplyButton.gameObject.SetActive(false);
                    askGoldButton.gameObject.SetActive(false);
                    askSupplyButton.gameObject.SetActive(false);
                    independenceButton.gameObject.SetActive(false);
                    annexButton.gameObject.SetActive(false);
                    liberateButton.gameObject.SetActive(false);
                    subjugateButton.gameObject.SetActive(false);
                    bowDownButton.gameObject.SetActive(false);
                    breakButton.gameObject.SetActive(false);
                    truceButton.gameObject.SetActive(false);
                    allianceButton.gameObject.SetActive(false);
                    askPlanetButton.gameObject.SetActive(false);
                    askForAssistButton.gameObject.SetActive(false);
                    offerPlanetButton.gameObject.SetActive(false);
                    warProposalButton.gameObject.SetActive(false);
                    alienateButton.gameObject.SetActive(false);
                    mercenaryTaskButton.gameObject.SetActive(false);
                    assassinationTaskButton.gameObject.SetActive(false);
                    declareWarButton.gameObject.SetActive(false);
                }
            }
            else if (enemyF.suzerain > 0)
            {
                // When the rival is the player's own vassal, the player may trade, annex,
                // liberate, ask for a planet and alienate. It may not declare war.
                if (enemyF.suzerain == Controller.playFaction)
                {
                    sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4299, factionName));
                    offerGoldButton.gameObject.SetActive(true);
                    offerSupplyButton.gameObject.SetActive(true);
                    askGoldButton.gameObject.SetActive(true);
                    askSupplyButton.gameObject.SetActive(true);
                    independenceButton.gameObject.SetActive(false);
                    annexButton.gameObject.SetActive(true);
                    liberateButton.gameObject.SetActive(true);
                    subjugateButton.gameObject.SetActive(false);
                    bowDownButton.gameObject.SetActive(false);
                    breakButton.gameObject.SetActive(false);
                    truceButton.gameObject.SetActive(false);
                    allianceButton.gameObject.SetActive(false);
                    askPlanetButton.gameObject.SetActive(true);
                    askForAssistButton.gameObject.SetActive(false);
                    offerPlanetButton.gameObject.SetActive(false);
                    warProposalButton.gameObject.SetActive(false);
                    alienateButton.gameObject.SetActive(true);
                    mercenaryTaskButton.gameObject.SetActive(enemyF.factionSide == 4);
                    assassinationTaskButton.gameObject.SetActive(enemyF.factionSide == 5);
                    declareWarButton.gameObject.SetActive(false);
                }
                else
                {
                    string factionSuzerainName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(enemyF.suzerain).name);
                    sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4301, factionName, factionSuzerainName));
                    offerGoldButton.gameObject.SetActive(false);
                    offerSupplyButton.gameObject.SetActive(false);
                    askGoldButton.gameObject.SetActive(false);
                    askSupplyButton.gameObject.SetActive(false);
                    independenceButton.gameObject.SetActive(false);
                    annexButton.gameObject.SetActive(false);
                    liberateButton.gameObject.SetActive(false);
                    subjugateButton.gameObject.SetActive(false);
                    bowDownButton.gameObject.SetActive(false);
                    breakButton.gameObject.SetActive(false);
                    truceButton.gameObject.SetActive(false);
                    allianceButton.gameObject.SetActive(false);
                    askPlanetButton.gameObject.SetActive(false);
                    askForAssistButton.gameObject.SetActive(false);
                    offerPlanetButton.gameObject.SetActive(false);
                    warProposalButton.gameObject.SetActive(false);
                    alienateButton.gameObject.SetActive(false);
                    mercenaryTaskButton.gameObject.SetActive(enemyF.factionSide == 4 && !playerF.Enemies.Contains(enemyF.id));
                    assassinationTaskButton.gameObject.SetActive(enemyF.factionSide == 5 && !playerF.Enemies.Contains(enemyF.id));
                    declareWarButton.gameObject.SetActive(false);
                }
            }
            else if (playerF.allies.Contains(faId))
            {
                sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4300, factionName));
                offerGoldButton.gameObject.SetActive(true);
                offerSupplyButton.gameObject.SetActive(true);
                askGoldButton.gameObject.SetActive(true);
                askSupplyButton.gameObject.SetActive(true);
                independenceButton.gameObject.SetActive(false);
                annexButton.gameObject.SetActive(false);
                liberateButton.gameObject.SetActive(false);
                subjugateButton.gameObject.SetActive(true);
                bowDownButton.gameObject.SetActive(true);
                breakButton.gameObject.SetActive(true);
                truceButton.gameObject.SetActive(false);
                allianceButton.gameObject.SetActive(false);
                askPlanetButton.gameObject.SetActive(false);
                askForAssistButton.gameObject.SetActive(true);
                offerPlanetButton.gameObject.SetActive(false);
                warProposalButton.gameObject.SetActive(false);
                alienateButton.gameObject.SetActive(true);
                mercenaryTaskButton.gameObject.SetActive(enemyF.factionSide == 4);
                assassinationTaskButton.gameObject.SetActive(enemyF.factionSide == 5);
                declareWarButton.gameObject.SetActive(false);
            }
            else if (playerF.enemies.Contains(faId))
            {
                sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4302, factionName));
                offerGoldButton.gameObject.SetActive(false);
                offerSupplyButton.gameObject.SetActive(false);
                askGoldButton.gameObject.SetActive(false);
                askSupplyButton.gameObject.SetActive(false);
                independenceButton.gameObject.SetActive(false);
                annexButton.gameObject.SetActive(false);
                liberateButton.gameObject.SetActive(false);
                subjugateButton.gameObject.SetActive(true);
                bowDownButton.gameObject.SetActive(true);
                breakButton.gameObject.SetActive(false);
                truceButton.gameObject.SetActive(true);
                allianceButton.gameObject.SetActive(false);
                askPlanetButton.gameObject.SetActive(false);
                askForAssistButton.gameObject.SetActive(false);
                offerPlanetButton.gameObject.SetActive(false);
                warProposalButton.gameObject.SetActive(false);
                alienateButton.gameObject.SetActive(false);
                mercenaryTaskButton.gameObject.SetActive(false);
                assassinationTaskButton.gameObject.SetActive(false);
                declareWarButton.gameObject.SetActive(false);
            }
            else
            {
                if (playerF.peaceTime[faId] > 1)
                {
                    sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4306, factionName, playerF.peaceTime[faId].ToString()));
                }
                else if (playerF.peaceTime[faId] == 1)
                {
                    sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4307, factionName, "1"));
                }
                else
                {
                    sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4303, factionName));
                }
                offerGoldButton.gameObject.SetActive(true);
                offerSupplyButton.gameObject.SetActive(true);
                askGoldButton.gameObject.SetActive(true);
                askSupplyButton.gameObject.SetActive(true);
                independenceButton.gameObject.SetActive(false);
                annexButton.gameObject.SetActive(false);
                liberateButton.gameObject.SetActive(false);
                subjugateButton.gameObject.SetActive(true);
                bowDownButton.gameObject.SetActive(true);
                breakButton.gameObject.SetActive(false);
                truceButton.gameObject.SetActive(false);
                allianceButton.gameObject.SetActive(true);
                askPlanetButton.gameObject.SetActive(false);
                askForAssistButton.gameObject.SetActive(false);
                offerPlanetButton.gameObject.SetActive(false);
                warProposalButton.gameObject.SetActive(false);
                alienateButton.gameObject.SetActive(true);
                mercenaryTaskButton.gameObject.SetActive(enemyF.factionSide == 4);
                assassinationTaskButton.gameObject.SetActive(enemyF.factionSide == 5);
                declareWarButton.gameObject.SetActive(true);
            }
        }
        else
        {
            sCtrl.ShowTip(4297);
            offerGoldButton.gameObject.SetActive(false);
            offerSupplyButton.gameObject.SetActive(false);
            askGoldButton.gameObject.SetActive(false);
            askSupplyButton.gameObject.SetActive(false);
            independenceButton.gameObject.SetActive(false);
            annexButton.gameObject.SetActive(false);
            liberateButton.gameObject.SetActive(false);
            subjugateButton.gameObject.SetActive(false);
            bowDownButton.gameObject.SetActive(false);
            breakButton.gameObject.SetActive(false);
            truceButton.gameObject.SetActive(false);
            allianceButton.gameObject.SetActive(false);
            askPlanetButton.gameObject.SetActive(false);
            askForAssistButton.gameObject.SetActive(false);
            offerPlanetButton.gameObject.SetActive(false);
            warProposalButton.gameObject.SetActive(false);
            alienateButton.gameObject.SetActive(false);
            mercenaryTaskButton.gameObject.SetActive(false);
            assassinationTaskButton.gameObject.SetActive(false);
            declareWarButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds one star icon per planet, for ids 1 through Informations.planetNum. A new stars
    /// array replaces the old one, so indexes always line up with the current planet count.
    /// </summary>
    public void ShowStars()
    {
        for (int i = starBack.childCount - 1; i >= 0; i--)
        {
            Destroy(starBack.GetChild(i).gameObject);
        }

        stars = new PlanetIcon[Informations.planetNum];
        for (int i = 0; i < Informations.planetNum; i++)
        {
            // Planet ids start at 1 while array slots start at 0, which is where the
            // stars[planetId - 1] rule comes from.
            int j = i + 1;
            Planet planet = Informations.Instance.GetPlanet(j);

            GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/diplomacyStarIcon"));
            cf.transform.SetParent(starBack, false);
            // Places the icon at the planet's map point, converted with PointToPos.
            cf.GetComponent<RectTransform>().anchoredPosition = PointToPos(planet.point);

            PlanetIcon pi = cf.GetComponent<PlanetIcon>();
            pi.id = j;
            // Each icon starts unhighlighted before Show draws it.
            pi.Select(false);
            pi.Show();

            stars[i] = pi;
        }
    }

    /// <summary>
    /// Replaces all flag buttons with one per rival in GetDiplomacyFactionList and then waits 0.2
    /// seconds. factionButtons ends up in list order, which is what SelectFaction and ShowFaction
    /// rely on.
    /// </summary>
    public IEnumerator ShowFlags()
    {
        for (int i = flagBack.childCount - 1; i >= 0; i--)
        {
            Destroy(flagBack.GetChild(i).gameObject);
        }

        // Clears the references right away. The old button objects still exist until the end of
        // the frame, but nothing in this class indexes them any more.
        factionButtons.Clear();
        List<int> faList = GetDiplomacyFactionList();
        int faNum = faList.Count;
        if (faNum > 0)
        {
            for (int i = 0; i < faNum; i++)
            {
                int faId = faList[i];
                Faction faction = Informations.Instance.GetFaction(faId);

                GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/diplomacyFlagButton"));
                cf.transform.SetParent(flagBack, false);
                // The flag is placed on the map point of the faction's planet returned by
                // GetGreatestPlanet.
                cf.GetComponent<RectTransform>().anchoredPosition = PointToPos(Informations.Instance.GetPlanet(faction.GetGreatestPlanet()).point);
                // The button gets this controller and the faction id, which ShowFaction later
                // reads back through DiplomacyFlagButton.faId.
                cf.GetComponent<DiplomacyFlagButton>().Show(this, faId);

                Button reBuildButton = cf.GetComponent<Button>();
                factionButtons.Add(reBuildButton);
            }
        }
        // The 0.2 second wait is part of the coroutine, so callers that yield on ShowFlags, such
        // as InitShow and BackToFaction, also wait for it.
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Selects the rival at position order in GetDiplomacyFactionList. An order outside the list
    /// throws. The method highlights the rival's planets and its flag, then stores the order before
    /// ShowFaction and ShowButtons run, because both read selectFactionOrder.
    /// </summary>
    public void SelectFaction(int order)
    {
        List<int> faList = GetDiplomacyFactionList();
        int faId = faList[order];

        for (int i = 0; i < Informations.planetNum; i++)
        {
            int j = i + 1;
            Planet planet = Informations.Instance.GetPlanet(j);
            // Highlights each star whose planet is owned by the rival and clears all others.
            stars[i].Select(planet.faction == faId);
        }

        // The loop uses the faction list's count as the number of buttons, so factionButtons must
        // hold one button per listed faction, as ShowFlags builds it.
        int childCount = faList.Count;
        for (int i = 0; i < childCount; i++)
        {
            int j = i;
            factionButtons[i].GetComponent<DiplomacyFlagButton>().Select(j == order);
        }

        selectFactionOrder = order;

        ShowFaction();
        ShowButtons();
    }

    /// <summary>
    /// Recomputes the star highlights from the current selection: the rival's planets when one is
    /// selected, otherwise none. Selection state itself does not change.
    /// </summary>
    public void CheckFactionSelectd()
    {
        if (selectFactionOrder >= 0)
        {
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            for (int i = 0; i < Informations.planetNum; i++)
            {
                int j = i + 1;
                Planet planet = Informations.Instance.GetPlanet(j);
                stars[i].Select(planet.faction == faId);
            }
        }
        else
        {
            for (int i = 0; i < Informations.planetNum; i++)
            {
                stars[i].Select(false);
            }
        }
    }

    /// <summary>
    /// Highlights the planets owned by any faction id without touching selectFactionOrder. It takes
    /// a faction id, unlike SelectFaction, which takes a list position.
    /// </summary>
    public void ShowSelectdFaction(int factionId)
    {
        for (int i = 0; i < Informations.planetNum; i++)
        {
            int j = i + 1;
            Planet planet = Informations.Instance.GetPlanet(j);
            stars[i].Select(planet.faction == factionId);
        }
    }

    /// <summary>
    /// Returns to the no-selection state: clears the index, hides the rival panel, action buttons,
    /// target grid and fleet marker, clears all highlights and shows the back button again.
    /// </summary>
    public void SelectNoFaction()
    {
        selectFactionOrder = -1;
        factionBack.gameObject.SetActive(false);
        mainButtonBack.SetActive(false);
        for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
        {
            Destroy(targetButtonBack.GetChild(i).gameObject);
        }

        fleetIcon.SetActive(false);
        // The guard skips deselecting flags while a target view has emptied factionButtons.
        // Otherwise the loop walks the faction list's count and assumes that many buttons exist.
        if (factionButtons.Count > 0)
        {
            for (int i = GetDiplomacyFactionList().Count - 1; i >= 0; i--)
            {
                factionButtons[i].GetComponent<DiplomacyFlagButton>().Select(false);
            }
        }
        for (int i = 0; i < Informations.planetNum; i++)
        {
            stars[i].Select(false);
        }
        sCtrl.ShowTip(4297);

        backButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Converts a map point to UI anchored coordinates by scaling by 3.5 and shifting by a fixed
    /// offset. For example, point (100, 40) becomes (80, 8). Stars, flags and the fleet marker all
    /// use this, so they line up.
    /// </summary>
    private Vector2 PointToPos(BiasPoint point)
    {
        return new Vector2(point.x * 3.5f - 270f, point.y * 3.5f - 132f);
    }

    /// <summary>
    /// Returns a new list of ids for every faction whose factionStatus is 1, other than the
    /// player's, in faction index order from 0. Positions in this list are what selectFactionOrder
    /// and the flag buttons use. Positions stay meaningful only while no faction's status changes
    /// between calls.
    /// </summary>
    public List<int> GetDiplomacyFactionList()
    {
        List<int> factionList = new List<int>();
        for (int i = 0; i < Informations.factionNum; i++)
        {
            Faction faction = Informations.Instance.GetFaction(i);
            if (faction.factionStatus == 1 && faction.id != Controller.playFaction)
                factionList.Add(faction.id);
        }

        return factionList;
    }

    /// <summary>
    /// Ask-for-planet view: hides the action buttons and flags, then lists one target button per
    /// planet the rival owns. If the rival owns no planets, the grid simply stays empty with height
    /// 0. Nothing happens without a selection.
    /// </summary>
    public IEnumerator ShowAskPlanet()
    {
        if (selectFactionOrder >= 0)
        {
            for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
            {
                Destroy(targetButtonBack.GetChild(i).gameObject);
            }
            // targetButtons is cleared together with the destroyed children, so order values from
            // earlier grids cannot point at old buttons.
            targetButtons.Clear();
            mainButtonBack.SetActive(false);

            for (int i = flagBack.childCount - 1; i >= 0; i--)
            {
                Destroy(flagBack.GetChild(i).gameObject);
            }

            // Flag buttons are removed while a target list is open. BackToFaction rebuilds them.
            factionButtons.Clear();
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            Faction faction = Informations.Instance.GetFaction(faId);
            string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
            sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4322, factionName));

            int pNum = faction.planets.Count;
            for (int i = 0; i < pNum; i++)
            {
                GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/targetPlanetButton"));
                cf.transform.SetParent(targetButtonBack, false);
                int j = i;
                // The button gets the planet id, which SelectTargetPlanet and SelectTargetPlanets
                // read back through TargetPlanetButton.pId.
                cf.GetComponent<TargetPlanetButton>().Show(this, faction.planets[j]);
                targetButtons.Add(cf.GetComponent<Button>());
            }
            CheckTargetBackSize();

            yield return new WaitForSeconds(0.2f);
        }
    }
    /// <summary>
    /// Highlights only the star of the planet behind target button order and clears all other
    /// stars.
    /// </summary>
    public void SelectTargetPlanet(int order)
    {
        int planetId = targetButtons[order].GetComponent<TargetPlanetButton>().pId;

        for (int i = 0; i < Informations.planetNum; i++)
        {
            int j = i + 1;
            stars[i].Select(j == planetId);
        }
    }
    /// <summary>
    /// Highlights every planet in the planet list of the faction behind target button order.
    /// </summary>
    public void SelectTargetFaction(int order)
    {
        int faId = targetButtons[order].GetComponent<TargetFlactionButton>().faId;
        Faction faction = Informations.Instance.GetFaction(faId);

        for (int i = 0; i < Informations.planetNum; i++)
        {
            int j = i + 1;
            stars[i].Select(faction.planets.Contains(j));
        }
    }

    /// <summary>
    /// Offer-planet view: lists every planet the player owns as a toggle and starts with an empty
    /// selection and a disabled offer button. SelectTargetPlanets keeps the selection and the
    /// button state in step.
    /// </summary>
    public IEnumerator ShowOfferPlanet()
    {
        if (selectFactionOrder >= 0)
        {
            for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
            {
                Destroy(targetButtonBack.GetChild(i).gameObject);
            }
            targetButtons.Clear();
            // Resets the chosen planets so an earlier offer does not carry over.
            selectPlanets.Clear();
            mainButtonBack.SetActive(false);

            for (int i = flagBack.childCount - 1; i >= 0; i--)
            {
                Destroy(flagBack.GetChild(i).gameObject);
            }

            factionButtons.Clear();
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            Faction faction = Informations.Instance.GetFaction(faId);
            Faction playerF = Informations.Instance.GetFaction(Controller.playFaction);
            string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
            sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4323, factionName));

            int pNum = playerF.planets.Count;
            for (int i = 0; i < pNum; i++)
            {
                GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/targetPlanetButton"));
                cf.transform.SetParent(targetButtonBack, false);
                int j = i;
                cf.GetComponent<TargetPlanetButton>().Show(this, playerF.planets[j]);
                targetButtons.Add(cf.GetComponent<Button>());
            }
            CheckTargetBackSize();

            // The offer button becomes visible but stays disabled until SelectTargetPlanets finds
            // a valid selection.
            offerButton.gameObject.SetActive(true);
            offerButton.GetComponent<CommonButton>().Enable(false);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Sizes the target grid at four buttons per row and 35 units per row, rounding up. For
    /// example, 9 buttons make 9 / 4 = 2 full rows plus a remainder of 1, so 3 rows and a height of
    /// 105. Zero buttons give a height of 0. It counts targetButtons rather than children, so
    /// children still waiting to be destroyed do not add height.
    /// </summary>
    private void CheckTargetBackSize()
    {
        int num = targetButtons.Count;
        int line = num / 4;
        if (num % 4 > 0)
        {
            line++;
        }

        line *= 35;

        targetButtonBack.sizeDelta = new Vector2(targetButtonBack.sizeDelta.x, line);
    }

    /// <summary>
    /// Toggles the planet behind target button order. It mirrors the new state on its star, updates
    /// selectPlanets, and then re-evaluates the offer button.
    /// </summary>
    public void SelectTargetPlanets(int order)
    {
        int planetId = targetButtons[order].GetComponent<TargetPlanetButton>().pId;
        // Switch returns the button's new state, and that value drives both the star highlight and
        // the list update.
        bool isSelected = targetButtons[order].GetComponent<TargetPlanetButton>().Switch();
        stars[planetId - 1].Select(isSelected);

        if (isSelected)
        {
            selectPlanets.Add(planetId);
        }
        else
        {
            selectPlanets.Remove(planetId);
        }

        Faction playerF = Informations.Instance.GetFaction(Controller.playFaction);
        // An offer needs at least one planet and must leave the player at least one. For example,
        // with 3 owned planets, selecting 1 or 2 enables the button, while selecting all 3
        // disables it. The hover tip explains which case applies.
        offerButton.GetComponent<CommonButton>().Enable(selectPlanets.Count > 0 && selectPlanets.Count < playerF.planets.Count);
        if (selectPlanets.Count <= 0)
        {
            offerButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4343));
        }
        else if (selectPlanets.Count >= playerF.planets.Count)
        {
            offerButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4195));
        }
        else
        {
            offerButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4344));
        }
    }

    /// <summary>
    /// Preview highlight: shows the chosen planets plus the one given by planetId, without changing
    /// selectPlanets.
    /// </summary>
    public void ShowSelectdPlanets(int planetId)
    {
        for (int i = 0; i < Informations.planetNum; i++)
        {
            int j = i + 1;
            stars[i].Select(selectPlanets.Contains(j) || j == planetId);
        }
    }

    /// <summary>
    /// Restores the highlights to exactly the chosen planets, dropping any preview added by
    /// ShowSelectdPlanets.
    /// </summary>
    public void CheckSelectPlanets()
    {
        for (int i = 0; i < Informations.planetNum; i++)
        {
            int j = i + 1;
            stars[i].Select(selectPlanets.Contains(j));
        }
    }

    /// <summary>
    /// Ask-for-assistance view: lists one target faction button per entry in the player's enemies
    /// list. With no enemies only a tip is shown and the grid stays at height 0.
    /// </summary>
    public IEnumerator ShowAskForAssist()
    {
        if (selectFactionOrder >= 0)
        {
            for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
            {
                Destroy(targetButtonBack.GetChild(i).gameObject);
            }
            targetButtons.Clear();
            mainButtonBack.SetActive(false);

            for (int i = flagBack.childCount - 1; i >= 0; i--)
            {
                Destroy(flagBack.GetChild(i).gameObject);
            }

            factionButtons.Clear();
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            Faction faction = Informations.Instance.GetFaction(faId);
            Faction playerF = Informations.Instance.GetFaction(Controller.playFaction);
            string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
            int enemyNum = playerF.enemies.Count;
            if (enemyNum > 0)
            {
                sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4324, factionName));
                for (int i = 0; i < enemyNum; i++)
                {
                    GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/targetFactionButton"));
                    cf.transform.SetParent(targetButtonBack, false);
                    int j = i;
                    cf.GetComponent<TargetFlactionButton>().Show(this, playerF.enemies[j]);
                    targetButtons.Add(cf.GetComponent<Button>());
                }
                CheckTargetBackSize();
            }
            else
            {
                sCtrl.ShowTip(4330);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// War-proposal view: lists candidate factions to propose a war against.
    /// </summary>
    public IEnumerator ShowWarProposal()
    {
        if (selectFactionOrder >= 0)
        {
            for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
            {
                Destroy(targetButtonBack.GetChild(i).gameObject);
            }
            targetButtons.Clear();
            mainButtonBack.SetActive(false);

            for (int i = flagBack.childCount - 1; i >= 0; i--)
            {
                Destroy(flagBack.GetChild(i).gameObject);
            }

            factionButtons.Clear();
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            Faction faction = Informations.Instance.GetFaction(faId);
            string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
            List<int> wfaList = new List<int>();
            // Candidates have factionStatus 1, a suzerain value below 0, and are not the selected
            // rival. The scan starts at faction index 1. The player's own faction is not excluded
            // by this test.
            for (int i = 1; i < Informations.factionNum; i++)
            {
                Faction f = Informations.Instance.GetFaction(i);
                if (f.factionStatus == 1 && f.suzerain < 0 && f.id != faId)
                {
                    wfaList.Add(f.id);
                }
            }
            int dfNum = wfaList.Count;
            if (dfNum > 0)
            {
                sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4325, factionName));
                for (int i = 0; i < dfNum; i++)
                {
                    GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/targetFactionButton"));
                    cf.transform.SetParent(targetButtonBack, false);
                    int j = i;
                    cf.GetComponent<TargetFlactionButton>().Show(this, wfaList[j]);
                    targetButtons.Add(cf.GetComponent<Button>());
                }
                CheckTargetBackSize();
            }
            else
            {
                sCtrl.ShowTip(4333);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Alienation view: lists factions the selected rival could be turned against.
    /// </summary>
    public IEnumerator ShowAlienate()
    {
        if (selectFactionOrder >= 0)
        {
            for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
            {
                Destroy(targetButtonBack.GetChild(i).gameObject);
            }
            targetButtons.Clear();
            mainButtonBack.SetActive(false);

            for (int i = flagBack.childCount - 1; i >= 0; i--)
            {
                Destroy(flagBack.GetChild(i).gameObject);
            }

            factionButtons.Clear();
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            Faction faction = Informations.Instance.GetFaction(faId);
            string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
            List<int> wfaList = new List<int>();
            for (int i = 1; i < Informations.factionNum; i++)
            {
                Faction f = Informations.Instance.GetFaction(i);
                // Candidates are active (status 1) and are neither the player nor the rival. They
                // must also either have no suzerain (value 0 or below) or be a vassal of the rival
                // itself.
                if (f.factionStatus == 1 && f.id != Controller.playFaction && f.id != faId)
                {
                    if (f.suzerain <= 0 || f.suzerain == faId)
                    {
                        wfaList.Add(f.id);
                    }
                }
            }
            int dfNum = wfaList.Count;
            if (dfNum > 0)
            {
                sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4326, factionName));
                for (int i = 0; i < dfNum; i++)
                {
                    GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/targetFactionButton"));
                    cf.transform.SetParent(targetButtonBack, false);
                    int j = i;
                    cf.GetComponent<TargetFlactionButton>().Show(this, wfaList[j]);
                    targetButtons.Add(cf.GetComponent<Button>());
                }
                CheckTargetBackSize();
            }
            else
            {
                sCtrl.ShowTip(4331);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Mercenary-task view, which builds targets only for a rival with factionSide 4. For any other
    /// side, the action buttons and flags are still cleared but no targets or tip are shown.
    /// </summary>
    public IEnumerator ShowMercenaryTask()
    {
        if (selectFactionOrder >= 0)
        {
            for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
            {
                Destroy(targetButtonBack.GetChild(i).gameObject);
            }
            targetButtons.Clear();
            mainButtonBack.SetActive(false);

            for (int i = flagBack.childCount - 1; i >= 0; i--)
            {
                Destroy(flagBack.GetChild(i).gameObject);
            }

            factionButtons.Clear();
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            Faction faction = Informations.Instance.GetFaction(faId);
            if (faction.factionSide == 4)
            {
                string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
                Faction playerF = Informations.Instance.GetFaction(Controller.playFaction);
                List<int> ptList = new List<int>();
                // Planet ids here run from 1 through planetNum inclusive, matching the star
                // numbering.
                for (int i = 1; i <= Informations.planetNum; i++)
                {
                    int planetId = i;
                    Planet p = Informations.Instance.GetPlanet(planetId);
                    // A target planet must not be a wasteland, must not belong to the rival, and
                    // must be owned by a faction the player may attack.
                    if (!p.isWasteland && p.faction != faId && playerF.AttackAbleFactions.Contains(p.faction))
                    {
                        for (int j = faction.fleets.Count - 1; j >= 0; j--)
                        {
                            Fleet fleet = faction.fleets[j];
                            // Only fleets with lost == 0 and a point sCtrl accepts are used,
                            // before GetStrategyPoint is called on that point.
                            if (fleet.lost == 0 && sCtrl.CheckPoint(fleet.point))
                            {
                                int systemId = sCtrl.GetStrategyPoint(fleet.point).system;
                                // The planet qualifies when its id equals the fleet's system id or
                                // appears among that system's neighbours, so planet ids and system
                                // ids are compared directly.
                                if (sCtrl.NeighborSystems(systemId).Contains(p.id) || p.id == systemId)
                                {
                                    ptList.Add(p.id);
                                    // One qualifying fleet is enough; the break stops the fleet
                                    // loop so each planet is added only once.
                                    break;
                                }
                            }
                        }
                    }
                }
                int prNum = ptList.Count;
                if (prNum > 0)
                {
                    sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4328, factionName));
                    for (int i = 0; i < prNum; i++)
                    {
                        GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/targetPlanetButton"));
                        cf.transform.SetParent(targetButtonBack, false);
                        int j = i;
                        cf.GetComponent<TargetPlanetButton>().Show(this, ptList[j]);
                        targetButtons.Add(cf.GetComponent<Button>());
                    }
                    CheckTargetBackSize();
                }
                else
                {
                    sCtrl.ShowTip(4334);
                }
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Assassination-task view, which builds targets only for a rival with factionSide 5. It lists
    /// enemy fleets that sit in or next to a system holding one of the rival's fleets.
    /// </summary>
    public IEnumerator ShowAssassinationTask()
    {
        if (selectFactionOrder >= 0)
        {
            for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
            {
                Destroy(targetButtonBack.GetChild(i).gameObject);
            }
            targetButtons.Clear();
            mainButtonBack.SetActive(false);

            for (int i = flagBack.childCount - 1; i >= 0; i--)
            {
                Destroy(flagBack.GetChild(i).gameObject);
            }

            factionButtons.Clear();
            int faId = GetDiplomacyFactionList()[selectFactionOrder];
            Faction faction = Informations.Instance.GetFaction(faId);
            if (faction.factionSide == 5)
            {
                string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
                Faction playerF = Informations.Instance.GetFaction(Controller.playFaction);
                List<Fleet> fleetList = new List<Fleet>();
                for (int i = 1; i < Informations.factionNum; i++)
                {
                    int faId1 = i;
                    Faction faction1 = Informations.Instance.GetFaction(faId1);
                    // Candidate factions are neither the player nor the rival, have factionStatus
                    // above 0 but not 4, and are attackable by the player. The scan starts at
                    // faction index 1.
                    if (faId1 != Controller.playFaction && faId1 != faId && faction1.factionStatus > 0 && faction1.factionStatus != 4 && playerF.AttackAbleFactions.Contains(faId1))
                    {
                        for (int j = faction1.fleets.Count, l = 0; l < j; l++)
                        {
                            Fleet fleet = faction1.fleets[l];
                            if (fleet.lost == 0 && sCtrl.CheckPoint(fleet.point))
                            {
                                int systemId = sCtrl.GetStrategyPoint(fleet.point).system;
                                // Compares each candidate fleet's system with the systems of the
                                // rival's live fleets; a match in the same system or a
                                // neighbouring one qualifies it.
                                for (int k = faction.fleets.Count - 1; k >= 0; k--)
                                {
                                    Fleet playerFleet = faction.fleets[k];
                                    if (playerFleet.lost == 0 && sCtrl.CheckPoint(playerFleet.point))
                                    {
                                        int systemId1 = sCtrl.GetStrategyPoint(playerFleet.point).system;
                                        if (sCtrl.NeighborSystems(systemId1).Contains(systemId) || systemId == systemId1)
                                        {
                                            fleetList.Add(fleet);
                                            // The break ends the search over the rival's fleets,
                                            // so each candidate fleet is added once even when
                                            // several rival fleets are close by.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                int flNum = fleetList.Count;
                if (flNum > 0)
                {
                    sCtrl.ShowTip(LanguageCollect.Instance.GetMenuName(4329, factionName));
                    for (int i = 0; i < flNum; i++)
                    {
                        GameObject cf = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/targetFleetButton"));
                        cf.transform.SetParent(targetButtonBack, false);
                        int j = i;
                        // The button stores faction, commander and rebelPlanet. ShowFleetIcon
                        // later uses this combination to find the fleet again.
                        cf.GetComponent<TargetFleetButton>().Show(this, fleetList[j].faction, fleetList[j].commander, fleetList[j].rebelPlanet);
                        targetButtons.Add(cf.GetComponent<Button>());
                    }
                    CheckTargetBackSize();
                }
                else
                {
                    sCtrl.ShowTip(4332);
                }
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Reads the faction, commander and planet ids stored on target fleet button order and moves
    /// the fleet marker to that fleet.
    /// </summary>
    public void SelectTargetFleet(int order)
    {
        int faId = targetButtons[order].GetComponent<TargetFleetButton>().faId;
        int coId = targetButtons[order].GetComponent<TargetFleetButton>().coId;
        int pId = targetButtons[order].GetComponent<TargetFleetButton>().pId;
        ShowFleetIcon(faId, coId, pId);
    }

    /// <summary>
    /// Searches the faction's live fleets for one with the given commander and rebelPlanet and
    /// moves the marker onto its map point. The loop runs from the last fleet to the first without
    /// stopping, so if several match, the marker ends on the lowest-index match. If none match, the
    /// marker keeps its previous state.
    /// </summary>
    public void ShowFleetIcon(int faId, int coId, int pId)
    {
        Faction faction = Informations.Instance.GetFaction(faId);
        for (int i = faction.fleets.Count - 1; i >= 0; i--)
        {
            Fleet fleet = faction.fleets[i];
            if (fleet.lost == 0 && fleet.commander == coId && fleet.rebelPlanet == pId)
            {
                fleetIcon.SetActive(true);
                fleetIcon.GetComponent<RectTransform>().anchoredPosition = PointToPos(fleet.point);
            }
        }
    }

    /// <summary>
    /// Hides the fleet marker without changing any selection.
    /// </summary>
    public void SelectNoFleet()
    {
        fleetIcon.SetActive(false);
    }

    /// <summary>
    /// Clears every star highlight. selectFactionOrder and selectPlanets are left as they are.
    /// </summary>
    public void NoStarSelectd()
    {
        for (int i = 0; i < Informations.planetNum; i++)
        {
            stars[i].Select(false);
        }
    }

    /// <summary>
    /// Leaves a target view: clears the grid and its height, hides the fleet marker, clears star
    /// highlights and rebuilds the flag buttons. selectFactionOrder and mainButtonBack are not
    /// changed here.
    /// </summary>
    public IEnumerator BackToFaction()
    {
        for (int i = targetButtonBack.childCount - 1; i >= 0; i--)
        {
            Destroy(targetButtonBack.GetChild(i).gameObject);
        }
        targetButtonBack.sizeDelta = new Vector2(targetButtonBack.sizeDelta.x, 0);

        fleetIcon.SetActive(false);
        NoStarSelectd();
        // The flags are rebuilt after the clearing steps, and the caller resumes only when
        // ShowFlags has finished its 0.2 second wait.
        yield return StartCoroutine(ShowFlags());
    }
}
