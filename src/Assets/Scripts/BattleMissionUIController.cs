/*
 * Fills the mission panel from bCtrl: the battle's name, fixed win and lose texts, and a turn line
 * built from the current turn and the turn limit.
 */
using UnityEngine;
using UnityEngine.UI;

// The objectives of the running battle.
public class BattleMissionUIController : MonoBehaviour
{
	public BattleController bCtrl;

	public Text titleText;
	public Text battleNameText;
	public Text winText;
	public Text loseText;
	public Text turnText;
	public Text backText;
	public Button backButton;

	public void Show()
	{
		titleText.text = LanguageCollect.Instance.GetMenuName(7220);
		battleNameText.text = bCtrl.BattleName();
		winText.text = LanguageCollect.Instance.GetMenuName(7217);
		loseText.text = LanguageCollect.Instance.GetMenuName(7218);
		// Menu text 7219 takes the current turn and the limit as its two arguments.
		turnText.text = LanguageCollect.Instance.GetMenuName(7219, bCtrl.turnCount.ToString(), Informations.battleTurnLimit.ToString());
		backText.text = LanguageCollect.Instance.GetMenuName(11);
	}
}
