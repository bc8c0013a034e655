/*
 * Fills the battle-end summary panel from the battle controller and a battle report. It works out
 * victory from the report result and which side attacked, totals the power each side lost,
 * computes credit gained, and builds one report row per player troop. Show must run before
 * TroopDestroyCheckShow, because the latter walks the rows that Show collected in playerTroopShows
 * and reveals their destroy marks. Both are coroutines that end with a 0.2 second wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleEndController : MonoBehaviour {
	public Text turnText;
	public Text playerLostText;
	public Text enemyLostText;
	public Text allyLostText;
	public Text creditText;
	public Text refightText;
	public Text retreatText;
	public Text exitText;
	public BattleController bCtrl;
	public Button refightButton;
	public Button exitButton;
	public Button retreatButton;
	[Header ("Right Part")]
	public ImageController flag;
	public PortraitController portrait;
	[Header ("Left Part")]
	public Text battleName;
	public Text battleResult;
	public Text turnCount;
	public Text playerLost;
	public Text enemyLostTotal;
	public GameObject allyLostBack;
	public Text allyLost;
	public Text creditCount;
	public RectTransform troopBack;

	public Image creditIcon;

	void SetText(){
		turnText.text = LanguageCollect.Instance.GetMenuName(585);
		playerLostText.text = LanguageCollect.Instance.GetMenuName(586);
		enemyLostText.text = LanguageCollect.Instance.GetMenuName(587);
		allyLostText.text = LanguageCollect.Instance.GetMenuName(588);
		creditText.text = LanguageCollect.Instance.GetMenuName(589);
		refightText.text = LanguageCollect.Instance.GetMenuName(590);
		retreatText.text = LanguageCollect.Instance.GetMenuName(591);
		exitText.text = LanguageCollect.Instance.GetMenuName(592);
		battleName.text = bCtrl.BattleName ();
	}

	void SetTip(){
		refightButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3908));
		exitButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3909));
		retreatButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3910));
		creditIcon.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3911));
	}

	List<BattleEndTroopShow> playerTroopShows = new List<BattleEndTroopShow>();
	public IEnumerator Show(BattleReport report){
		SetText ();
		SetTip ();
		bool isVicotry = false;
		int result = 0;
		// When the player attacked, a report result of 0 is victory and the result is used as is.
		// When defending, any result above 0 is victory and the result is mirrored as 2 - result,
		// so 2 becomes 0 and 0 becomes 2. The result text is menu entry 593 plus that value.
		if (bCtrl.playerAttack) {
			if (report.result == 0)
				isVicotry = true;
			result = report.result;
		} else {
			if (report.result > 0)
				isVicotry = true;
			result = 2 - report.result;
		}
		battleResult.text = LanguageCollect.Instance.GetMenuName (593 + result);
		//show buttons
		if (isVicotry) {
			refightButton.gameObject.SetActive (false);
			exitButton.gameObject.SetActive (true);
			retreatButton.gameObject.SetActive (false);
		} else {
			refightButton.gameObject.SetActive (true);
			exitButton.gameObject.SetActive (false);
			retreatButton.gameObject.SetActive (true);
		}
		//remove all record
		playerTroopShows.Clear ();
		for (int i = troopBack.childCount - 1; i >= 0; i--) {
			Destroy(troopBack.GetChild(i).gameObject);
		}
		//count commander and faction
		int commander = 0;
		int faction = Controller.playFaction;
		if (bCtrl.playerFleet != null) {
			commander = bCtrl.playerFleet.commander;
			faction = bCtrl.playerFleet.faction;
		} else if (bCtrl.playerAidFleet != null) {
			commander = bCtrl.playerAidFleet.commander;
			faction = bCtrl.playerAidFleet.faction;
		} else {
			commander = Informations.Instance.GetFaction (faction).officer;
		}
		flag.Show (Informations.Instance.GetFaction (faction).factionFlag);
		flag.GetComponent<HoverTipController> ().SetData (TipType.Faction, faction);
		portrait.Show (Informations.Instance.GetCommander (commander).portrait, false);
		turnCount.text = bCtrl.turnCount.ToString ();
		// Each side's loss is the sum of unit.power minus currentPower, and only the total is
		// floored at 0. For example, troops of power 100 and 80 ending at 60 and 90 give 40 - 10 =
		// 30.
		int playerHurt = 0;
		if (bCtrl.playerTroops.Count > 0) {
			foreach (Troop p in bCtrl.playerTroops) {
				playerHurt += p.unit.power;
				playerHurt -= p.currentPower;
			}
			if (playerHurt < 0)
				playerHurt = 0;
		}
		int enemyHurt = 0;
		if (bCtrl.enemyTroops.Count > 0) {
			foreach (Troop p in bCtrl.enemyTroops) {
				enemyHurt += p.unit.power;
				enemyHurt -= p.currentPower;
			}
			if (enemyHurt < 0)
				enemyHurt = 0;
		}
		int enemyAidHurt = 0;
		if (bCtrl.enemyAidTroops.Count > 0) {
			foreach (Troop p in bCtrl.enemyAidTroops) {
				enemyAidHurt += p.unit.power;
				enemyAidHurt -= p.currentPower;
			}
			if (enemyAidHurt < 0)
				enemyAidHurt = 0;
		}
		int allyHurt = 0;
		if (bCtrl.playerAidTroops.Count > 0) {
			foreach (Troop p in bCtrl.playerAidTroops) {
				allyHurt += p.unit.power;
				allyHurt -= p.currentPower;
			}
			if (allyHurt < 0)
				allyHurt = 0;
		}
		// Forts count only when planetId is nonzero, use MaxPower instead of unit.power, and add
		// to the fort owner's side. Enemy aid forts go into enemyHurt, which is shown summed with
		// enemyAidHurt anyway.
		if (BattleController.planetId != 0) {
			int fortHurt = 0;
			foreach (Troop p in bCtrl.forts) {
				fortHurt += p.MaxPower;
				fortHurt -= p.currentPower;
			}
			switch (bCtrl.fortSide) {
			case Sides.Player:
				playerHurt += fortHurt;
				break;
			case Sides.PlayerAid:
				allyHurt += fortHurt;
				break;
			case Sides.Enemy:
				enemyHurt += fortHurt;
				break;
			case Sides.EnemyAid:
				enemyHurt += fortHurt;
				break;
			}
		}
		playerLost.text = playerHurt.ToString ();
		enemyLostTotal.text = (enemyHurt + enemyAidHurt).ToString ();
		if (bCtrl.playerAidFleet != null) {
			allyLostBack.SetActive (true);
			allyLost.text = allyHurt.ToString ();
		} else
			allyLostBack.SetActive (false);
		// Credit needs a player fleet with troops: 20 for victory, plus DestoryExp / 500 for each
		// own troop destroyed, plus DestoryExp / 200 for each troop it killed. Each term uses
		// integer division, so DestoryExp 1000 adds 2 or 5.
		int addExp = 0;
		if (bCtrl.playerFleet != null && bCtrl.playerTroops.Count > 0) {
			if (isVicotry)
				addExp += 20;
			for(int i=bCtrl.playerTroops.Count-1;i>=0;i--){
				if (bCtrl.playerTroops [i].isDestory)
					addExp += bCtrl.playerTroops [i].unit.DestoryExp / 500;
				if (bCtrl.playerTroops [i].killTroops.Count > 0) {
					List<Troop> killTroop = bCtrl.playerTroops [i].killTroops;
					for (int j = killTroop.Count - 1; j >= 0; j--) {
						addExp += killTroop [j].unit.DestoryExp / 200;
					}
				}
			}
		}
		creditCount.text = addExp.ToString ();
		//add all troop Report
		if (bCtrl.playerFleet != null) {
			int hitCount = bCtrl.playerTroops.Count;
			for (int i = 0; i < hitCount; i++) {
				GameObject tInfo = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Battle/troopReport"));
				tInfo.transform.SetParent (troopBack, false);
				tInfo.GetComponent<BattleEndTroopShow> ().Show (bCtrl.playerTroops [i]);
				playerTroopShows.Add(tInfo.GetComponent<BattleEndTroopShow>());
			}
		}
		yield return new WaitForSeconds (0.2f);
	}

	/// <summary>
	/// Marks rows in list order and pauses 0.2 seconds after each destroyed one, so marks and
	/// sounds appear one at a time. Without a player fleet, only the final wait runs.
	/// </summary>
	public IEnumerator TroopDestroyCheckShow(){
		int count = playerTroopShows.Count;
		if (bCtrl.playerFleet != null) {
			if(count>0){
				for(int i=0;i<count;i++){
					playerTroopShows [i].CheckDestroy ();
					if (playerTroopShows [i].isDestroy)
						yield return new WaitForSeconds (0.2f);
				}
			}
		}
		yield return new WaitForSeconds (0.2f);
	}
}
