/*
 * Shows a commander detail panel during battle, with one selector button for each fleet present:
 * player, player aid, enemy and enemy aid. Show sets labels and tooltips, then selects a fleet and
 * sets up the buttons. Selecting a fleet fills the detail area through ShowCommander, which in
 * turn calls ShowChips. The panel reads fleets from bCtrl and all commander, faction, rank and
 * skill data from the Informations singleton. Every text comes from LanguageCollect menu ids.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleInfoController : MonoBehaviour {
	public Text menuTitle;
	public Text storyTitle;
	public Text level;
	public Text next;
	public Text need;
	public Text militaryText;
	public Text intellectText;
	public Text adminText;
	public Text talentText;
	public Text strategyText;
	public Text tacticsText;
	public Text backText;
	public Text chipMenuText;
	public Text ourForce;
	public Text hostileForce;

	public GameObject rank;
	public Text rankName;
	public ImageController flag;
	public PortraitController portrait;
	public Text storyText;
	public Text commanderName;
	public RectTransform starBack;
	public Text needCount;
	public Text militaryCount;
	public Text intellectCount;
	public Text adminCount;
	public Text talentName;
	public Text strategyName;
	public Text tacticsName;
	public Button backButton;
	public GameObject chipBack;
	public RectTransform chipsPanel;
	//new menu
	public BattleController bCtrl;
	public Button playerButton;
	public Button playerAidButton;
	public Button enemyButton;
	public Button enemyAidButton;
	public ImageController playerFlag;
	public ImageController playerAidFlag;
	public ImageController enemyFlag;
	public ImageController enemyAidFlag;
	public Text playerText;
	public Text playerAidText;
	public Text enemyText;
	public Text enemyAidText;

	public Image creditIcon;
	/// <summary>
	/// SelectFleet runs before InitButton, and InitButton then calls Select(false) on each button
	/// whose fleet exists.
	/// </summary>
	public void Show(){
		SetText ();
		SetTip ();
		SelectFleet (Sides.Player);
		InitButton ();
	}

	/// <summary>
	/// A button is shown only when its fleet is non-null. Its flag comes from the fleet's faction
	/// and its label from the commander's name id.
	/// </summary>
	void InitButton(){
		bool hasPlayer = bCtrl.playerFleet != null;
		bool hasPlayerAid = bCtrl.playerAidFleet != null;
		bool hasEnemy = bCtrl.enemyFleet != null;
		bool hasEnemyAid = bCtrl.enemyAidFleet != null;
		if (hasPlayer) {
			playerButton.gameObject.SetActive (true);
			playerButton.GetComponent<SelectBorderButton> ().Select (false);
			Faction faction = Informations.Instance.GetFaction (bCtrl.playerFleet.faction);
			Commander commander = Informations.Instance.GetCommander (bCtrl.playerFleet.commander);
			playerFlag.Show (faction.factionFlag);
			playerText.text = LanguageCollect.Instance.GetMenuName (commander.name);
		} else {
			playerButton.gameObject.SetActive (false);
		}
		if (hasPlayerAid) {
			playerAidButton.gameObject.SetActive (true);
			playerAidButton.GetComponent<SelectBorderButton> ().Select (false);
			Faction faction = Informations.Instance.GetFaction (bCtrl.playerAidFleet.faction);
			Commander commander = Informations.Instance.GetCommander (bCtrl.playerAidFleet.commander);
			playerAidFlag.Show (faction.factionFlag);
			playerAidText.text = LanguageCollect.Instance.GetMenuName (commander.name);
		} else {
			playerAidButton.gameObject.SetActive (false);
		}
		if(hasEnemy){
			enemyButton.gameObject.SetActive (true);
			enemyButton.GetComponent<SelectBorderButton> ().Select (false);
			Faction faction = Informations.Instance.GetFaction (bCtrl.enemyFleet.faction);
			Commander commander = Informations.Instance.GetCommander (bCtrl.enemyFleet.commander);
			enemyFlag.Show (faction.factionFlag);
			enemyText.text = LanguageCollect.Instance.GetMenuName (commander.name);
		}else {
			enemyButton.gameObject.SetActive (false);
		}
		if (hasEnemyAid) {
			enemyAidButton.gameObject.SetActive (true);
			enemyAidButton.GetComponent<SelectBorderButton> ().Select (false);
			Faction faction = Informations.Instance.GetFaction (bCtrl.enemyAidFleet.faction);
			Commander commander = Informations.Instance.GetCommander (bCtrl.enemyAidFleet.commander);
			enemyAidFlag.Show (faction.factionFlag);
			enemyAidText.text = LanguageCollect.Instance.GetMenuName (commander.name);
		} else {
			enemyAidButton.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Only buttons of fleets that exist are touched. Player falls back to Enemy when there is no
	/// player fleet. The other sides do nothing when their fleet is absent, so the detail area
	/// keeps its previous content. Enemy has no fallback, so the recursion stops after one step.
	/// </summary>
	public void SelectFleet(Sides side){
		bool hasPlayer = bCtrl.playerFleet != null;
		bool hasPlayerAid = bCtrl.playerAidFleet != null;
		bool hasEnemy = bCtrl.enemyFleet != null;
		bool hasEnemyAid = bCtrl.enemyAidFleet != null;
		switch (side) {
		case Sides.Player:
			if (hasPlayer) {
				ShowCommander (bCtrl.playerFleet);
				playerButton.GetComponent<SelectBorderButton> ().Select(true);
				if (hasPlayerAid)
					playerAidButton.GetComponent<SelectBorderButton> ().Select(false);
				if (hasEnemy)
					enemyButton.GetComponent<SelectBorderButton> ().Select(false);
				if (hasEnemyAid)
					enemyAidButton.GetComponent<SelectBorderButton> ().Select(false);
			} else
				SelectFleet (Sides.Enemy);
			break;
		case Sides.PlayerAid:
			if (hasPlayerAid) {
				ShowCommander (bCtrl.playerAidFleet);
				playerAidButton.GetComponent<SelectBorderButton> ().Select(true);
				if (hasPlayer)
					playerButton.GetComponent<SelectBorderButton> ().Select(false);
				if (hasEnemy)
					enemyButton.GetComponent<SelectBorderButton> ().Select(false);
				if (hasEnemyAid)
					enemyAidButton.GetComponent<SelectBorderButton> ().Select(false);
			}
			break;
		case Sides.Enemy:
			if (hasEnemy) {
				ShowCommander (bCtrl.enemyFleet);
				enemyButton.GetComponent<SelectBorderButton> ().Select(true);
				if (hasPlayer)
					playerButton.GetComponent<SelectBorderButton> ().Select(false);
				if (hasPlayerAid)
					playerAidButton.GetComponent<SelectBorderButton> ().Select(false);
				if (hasEnemyAid)
					enemyAidButton.GetComponent<SelectBorderButton> ().Select(false);
			}
			break;
		case Sides.EnemyAid:
			if (hasEnemyAid) {
				ShowCommander (bCtrl.enemyAidFleet);
				enemyAidButton.GetComponent<SelectBorderButton> ().Select(true);
				if (hasPlayer)
					playerButton.GetComponent<SelectBorderButton> ().Select(false);
				if (hasPlayerAid)
					playerAidButton.GetComponent<SelectBorderButton> ().Select(false);
				if (hasEnemy)
					enemyButton.GetComponent<SelectBorderButton> ().Select(false);
			}
			break;
		}
	}

	/// <summary>
	/// Each referenced label and button needs a HoverTipController component, or GetComponent
	/// returns null here.
	/// </summary>
	void SetTip(){
		level.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3755));
		militaryText.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3752));
		intellectText.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3754));
		adminText.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3753));
		playerButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3902));
		playerAidButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3904));
		enemyButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3903));
		enemyAidButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3905));
		backButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3906));
		creditIcon.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3911));

	}
	void SetText(){
		menuTitle.text = LanguageCollect.Instance.GetMenuName (546);
		storyTitle.text = LanguageCollect.Instance.GetMenuName (241);
		level.text = LanguageCollect.Instance.GetMenuName (245);
		next.text = LanguageCollect.Instance.GetMenuName (246);
		need.text = LanguageCollect.Instance.GetMenuName (247);
		militaryText.text = LanguageCollect.Instance.GetMenuName (242);
		intellectText.text = LanguageCollect.Instance.GetMenuName (243);
		adminText.text = LanguageCollect.Instance.GetMenuName (244);
		talentText.text = LanguageCollect.Instance.GetMenuName (248);
		strategyText.text = LanguageCollect.Instance.GetMenuName (249);
		tacticsText.text = LanguageCollect.Instance.GetMenuName (250);
		backText.text = LanguageCollect.Instance.GetMenuName (11);
		chipMenuText.text = LanguageCollect.Instance.GetMenuName (3327);
		ourForce.text = LanguageCollect.Instance.GetMenuName (3434);
		hostileForce.text = LanguageCollect.Instance.GetMenuName (3435);
	}

	/// <summary>
	/// Every field of the detail area is rewritten on each call, so switching fleets leaves nothing
	/// stale, apart from the chip panel, which is left as it was when the commander's species is 3
	/// or more.
	/// </summary>
	void ShowCommander(Fleet fleet){
		Commander commander = Informations.Instance.GetCommander (fleet.commander);
		Faction faction = Informations.Instance.GetFaction (fleet.faction);
		// A negative rank hides the rank row. Otherwise the rank id drives both the name and the
		// tooltip.
		if (commander.GetRank() >= 0) {
			rank.SetActive(true);
			int rankId = commander.GetRank ();
			rankName.text = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetRank (rankId).name);
			rankName.GetComponent<HoverTipController> ().SetData (TipType.Rank, rankId);
		}else {
			rank.SetActive (false);
		}
		flag.Show (faction.factionFlag);
		flag.GetComponent<HoverTipController> ().SetData (TipType.Faction, fleet.faction);
		portrait.Show (commander.portrait, false);
		// An info id of 0 falls back to menu text 1.
		if (commander.info == 0)
			storyText.text = LanguageCollect.Instance.GetMenuName (1);
		else
			storyText.text = LanguageCollect.Instance.GetMenuName (commander.info);
		commanderName.text = LanguageCollect.Instance.GetMenuName (commander.name);
		//remove all star
		for (int i = starBack.childCount - 1; i >= 0; i--) {
			Destroy (starBack.GetChild (i).gameObject);
		}
		GameObject star = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Star/star" + commander.star));
		star.transform.SetParent (starBack, false);
		// Below 10 stars, the needed experience is commanderStarTable[star] - exp. For example, a
		// table value of 500 with exp 320 shows 180. So the table needs entries for 0 to 9, and 10
		// or more stars shows "--".
		if (commander.star < 10) {
			needCount.text = (Informations.commanderStarTable [commander.star] - commander.exp).ToString ();
		} else {
			needCount.text = "--";
		}
		militaryCount.text = commander.Military.ToString ();
		intellectCount.text = commander.Intellect.ToString ();
		adminCount.text = commander.Admin.ToString ();
		// For talent, strategy and tactics, an id of 0 means none: it shows menu text 2 and clears
		// the tooltip type.
		if (commander.talent == 0) {
			talentName.text = LanguageCollect.Instance.GetMenuName (2);
			talentName.GetComponent<HoverTipController> ().SetData(TipType.None);
		} else {
			talentName.text = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetCommanderTalent (commander.talent).name).ToString ();
			talentName.GetComponent<HoverTipController> ().SetData(TipType.Talent, commander.talent);
		}
		if (commander.strategy == 0) {
			strategyName.text = LanguageCollect.Instance.GetMenuName (2);
			strategyName.GetComponent<HoverTipController> ().SetData(TipType.None);
		} else {
			strategyName.text = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetCommanderStrategy (commander.strategy).name).ToString ();
			strategyName.GetComponent<HoverTipController> ().SetData(TipType.Strategy, commander.strategy);
		}
		if (commander.tactics == 0) {
			tacticsName.text = LanguageCollect.Instance.GetMenuName (2);
			tacticsName.GetComponent<HoverTipController> ().SetData(TipType.None);
		} else {
			tacticsName.text = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetCommanderTactics (commander.tactics).name).ToString ();
			tacticsName.GetComponent<HoverTipController> ().SetData(TipType.Tactics, commander.tactics);
		}
		// Chips are shown only for species below 3. Otherwise the whole chip area is hidden.
		if (commander.species < 3) {
			chipBack.SetActive (true);
			ShowChips (fleet.commander);
		} else {
			chipBack.SetActive (false);
		}
	}

	/// <summary>
	/// The commander is looked up again by id, and only the first six skill slots are read, so
	/// skills must have at least six entries. Each positive id produces one chip with a skill
	/// tooltip, and zero or negative slots are skipped. Chips from a previous commander are cleared
	/// first.
	/// </summary>
	void ShowChips(int commander){
		for (int i = chipsPanel.childCount - 1; i >= 0; i--) {
			Destroy (chipsPanel.GetChild (i).gameObject);
		}
		Commander dataCommander = Informations.Instance.GetCommander (commander);
		for (int i = 0; i < 6; i++) {
			if (dataCommander.skills [i] > 0) {
				int skillID = dataCommander.skills [i];
				GameObject item = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/chipName"));
				item.transform.SetParent (chipsPanel,false);
				item.GetComponent<ChipName> ().Show (skillID);
				item.GetComponentInChildren<HoverTipController> ().SetData (TipType.Skill, skillID);
			}
		}
	}

}
