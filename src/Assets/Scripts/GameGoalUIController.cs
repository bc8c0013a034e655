/*
 * Fills the game goal panel: a fixed heading, the button text and the how-to-win texts, then the
 * player's faction title and description chosen by its factionSide value. Side 10 shows only the
 * third how-to-win label, and every other side shows the first two.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameGoalUIController : MonoBehaviour {
	public Button okButton;
	public Text menuText;

	public Text factionTitle;
	public Text factionDesc;

	public Text howtoWinTitle;
	public Text howtoWin1Text;
	public Text howtoWin2Text;
	public Text howtoWin3Text;

	public Text howtoWin1Content;
	public Text howtoWin2Content;
	public Text howtoWin3Content;

	public Text okText;

	public void Show () {
		menuText.text = LanguageCollect.Instance.GetMenuName (5776);

		okText.text = LanguageCollect.Instance.GetMenuName (10);

		howtoWinTitle.text = LanguageCollect.Instance.GetMenuName (5793);
		howtoWin1Text.text = LanguageCollect.Instance.GetMenuName (5794);
		howtoWin2Text.text = LanguageCollect.Instance.GetMenuName (5795);
		howtoWin3Text.text = LanguageCollect.Instance.GetMenuName (5796);
		// All three content texts are filled, but only the label objects are shown or hidden
		// below, so the content texts keep their scene visibility.
		howtoWin1Content.text = LanguageCollect.Instance.GetMenuName (5804);
		howtoWin2Content.text = LanguageCollect.Instance.GetMenuName (5805);
		howtoWin3Content.text = LanguageCollect.Instance.GetMenuName (5806);

		// The faction is looked up on each Show call, so the panel matches Controller.playFaction
		// at that moment.
		Faction f = Informations.Instance.GetFaction (Controller.playFaction);

		if (f.factionSide == 10) {
			howtoWin1Text.gameObject.SetActive (false);
			howtoWin2Text.gameObject.SetActive (false);
			howtoWin3Text.gameObject.SetActive (true);
		} else {
			howtoWin1Text.gameObject.SetActive (true);
			howtoWin2Text.gameObject.SetActive (true);
			howtoWin3Text.gameObject.SetActive (false);
		}

		// Each listed side sets its own title and description pair. Sides 8 and 9 and any unlisted
		// value set neither, so both texts keep whatever they held before, such as text from an
		// earlier Show.
		switch (f.factionSide) {
		case 1:
			factionTitle.text = LanguageCollect.Instance.GetMenuName (5777);
			factionDesc.text = LanguageCollect.Instance.GetMenuName (5785);
			break;
		case 2:
			factionTitle.text = LanguageCollect.Instance.GetMenuName (5778);
			factionDesc.text = LanguageCollect.Instance.GetMenuName (5786);
			break;
		case 3:
			factionTitle.text = LanguageCollect.Instance.GetMenuName (5779);
			factionDesc.text = LanguageCollect.Instance.GetMenuName (5787);
			break;
		case 4:
			factionTitle.text = LanguageCollect.Instance.GetMenuName (5780);
			factionDesc.text = LanguageCollect.Instance.GetMenuName (5788);
			break;
		case 5:
			factionTitle.text = LanguageCollect.Instance.GetMenuName (5781);
			factionDesc.text = LanguageCollect.Instance.GetMenuName (5789);
			break;
		case 6:
			factionTitle.text = LanguageCollect.Instance.GetMenuName (5782);
			factionDesc.text = LanguageCollect.Instance.GetMenuName (5790);
			break;
		case 7:
			factionTitle.text = LanguageCollect.Instance.GetMenuName (5783);
			factionDesc.text = LanguageCollect.Instance.GetMenuName (5791);
			break;
		case 8:
		case 9:
			break;
		case 10:
			factionTitle.text = LanguageCollect.Instance.GetMenuName (5784);
			factionDesc.text = LanguageCollect.Instance.GetMenuName (5792);
			break;
			

		default:
			break;
		}
	}

}
