/*
 * Fills in an apostle's panel. The portrait is drawn at full brightness when one of the player's
 * fleets is led by the apostle, and greyed otherwise. A revive row and a reshape row are shown or
 * hidden. Show reads the player faction, scans its fleets and the alien rogue list for the apostle
 * id, then enables each button and sets its hover tip and cost-text colour from the player's
 * essence and the rogue's remaining months. Both rows stay hidden until the StartBlackDragon
 * history event is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApostleController : MonoBehaviour {

	public Image portrait;

	public GameObject reshapeBack;

	public GameObject reviveDragonBack;

	public Text reshapeButtonText;

	public Text reviveDragonButtonText;

	public Text reshapNeed;

	public Text reviveDragonNeed;

	public Button reshapeButton;

	public Button reviveDragonButton;

	public void Show(int apostleId) {
		Faction player = Informations.Instance.GetFaction (Controller.playFaction);
		Commander apostle = Informations.Instance.GetCommander (apostleId);
		string apostleName = LanguageCollect.Instance.GetMenuName (apostle.name);
		this.reviveDragonButtonText.text = LanguageCollect.Instance.GetMenuName (5921);
		this.reshapeButtonText.text = LanguageCollect.Instance.GetMenuName (5923);
		// onfield becomes true if any player fleet has this commander, and the loop never stops
		// early. rest takes the month count of the first matching rogue and stays 0 when the
		// apostle is not a rogue.
		bool onfield = false;
		bool rogueState = false;
		int rest = 0;
		foreach (Fleet fl in player.fleets) {
			if (fl.commander == apostleId) {
				onfield = true;
			}
		}
		foreach (Rogue r in Informations.Instance.alienRogueList) {
			if (r.id == apostleId) {
				rogueState = true;
				rest = r.month;
				break;
			}
		}
		if (onfield) {
			this.portrait.color = new Color (1f, 1f, 1f, 1f);
		} else {
			this.portrait.color = new Color (0.5f, 0.5f, 0.5f, 1f);
		}
		// The revive row needs the apostle on the field and the black dragon dead. With 10 or more
		// essence the button is enabled; below that the cost text turns red and the tip shows the
		// shortage message.
		if (Controller.historyEvents [HistoryEvents.StartBlackDragon] && onfield && Controller.blackDragonDead) {
			this.reviveDragonBack.gameObject.SetActive (true);
			if (player.essence >= 10) {
				this.reviveDragonNeed.color = new Color32(254, 254, 254, 255);
				this.reviveDragonButton.GetComponent<CommonButton> ().Enable (true);
				this.reviveDragonButton.GetComponent<HoverTipController>().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(5920, apostleName));
			} else {
				this.reviveDragonNeed.color = new Color32(160, 40, 40, 255);
				this.reviveDragonButton.GetComponent<CommonButton> ().Enable (false);
				this.reviveDragonButton.GetComponent<HoverTipController>().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(5929));
			}
		} else {
			this.reviveDragonBack.gameObject.SetActive (false);
		}
		if (Controller.historyEvents [HistoryEvents.StartBlackDragon] && rogueState) {
			this.reshapeBack.gameObject.SetActive (true);
			// The order of checks matters: remaining months are reported before essence. With rest
			// 3 and essence 2, the tip shows the waiting message with 3, not the shortage message.
			// Only rest 0 or less reaches the essence test at 5.
			if (rest > 1) {
				this.reshapeButton.GetComponent<CommonButton> ().Enable (false);
				this.reshapeButton.GetComponent<HoverTipController>().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(5927, rest.ToString()));
			} else if (rest == 1) {
				this.reshapeButton.GetComponent<CommonButton> ().Enable (false);
				this.reshapeButton.GetComponent<HoverTipController>().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(5928));
			} else if (player.essence < 5) {
				this.reshapeButton.GetComponent<CommonButton> ().Enable (false);
				this.reshapeButton.GetComponent<HoverTipController>().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(5929));
			} else {
				this.reshapeButton.GetComponent<CommonButton> ().Enable (true);
				this.reshapeButton.GetComponent<HoverTipController>().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(5922, apostleName));
			}
			// The cost colour depends on essence alone, so it can be white while the button is
			// disabled for waiting.
			if (player.essence >= 5) {
				this.reshapNeed.color = new Color32(254, 254, 254, 255);
			} else {
				this.reshapNeed.color = new Color32(160, 40, 40, 255);
			}
		} else {
			this.reshapeBack.gameObject.SetActive (false);
		}
	}
}
