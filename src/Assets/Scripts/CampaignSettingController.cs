/*
 * Fills the campaign options panel and marks its buttons after the choices held in Controller.
 * InitShow writes every label once and then calls the three Show methods. Those only read
 * Controller's fields, so after one of them changes, calling the matching Show again redraws that
 * part; ShowAlienInvasion also redraws the directions, which depend on it.
 */
using UnityEngine;
using UnityEngine.UI;

// The campaign options shown after a faction is chosen: alien invasion, its direction and the economy bonuses.
public class CampaignSettingController : MonoBehaviour
{
	public Text titleText;
	public Text invasionText;
	public Text directionText;
	public Text playerEBText;
	public Text aiEBText;
	public Text okText;
	public Text backText;

	public Button okButton;
	public Button backButton;
	/// <summary>
	/// Two buttons: the first is marked while the invasion is on, the second while it is off.
	/// </summary>
	public Button[] invasionButtons;
	public Button[] playerEBButtons;
	public Button[] aiEBButtons;
	public Button southButton;
	public Button eastButton;
	public Button northButton;
	public Button westButton;

	public void InitShow()
	{
		titleText.text = LanguageCollect.Instance.GetMenuName(7201);
		invasionText.text = LanguageCollect.Instance.GetMenuName(7202);
		directionText.text = LanguageCollect.Instance.GetMenuName(7203);
		playerEBText.text = LanguageCollect.Instance.GetMenuName(7208);
		aiEBText.text = LanguageCollect.Instance.GetMenuName(7209);
		okText.text = LanguageCollect.Instance.GetMenuName(84);
		backText.text = LanguageCollect.Instance.GetMenuName(11);

		invasionButtons[0].GetComponent<CommonSelectButton>().menuText.text = LanguageCollect.Instance.GetMenuName(13);
		invasionButtons[1].GetComponent<CommonSelectButton>().menuText.text = LanguageCollect.Instance.GetMenuName(14);
		// The player and AI bonus buttons share the labels 7210, 7211 and 7212, one for each level
		// 0..2.
		for (int i = 0; i < 3; i++)
		{
			playerEBButtons[i].GetComponent<CommonSelectButton>().menuText.text = LanguageCollect.Instance.GetMenuName(7210 + i);
			aiEBButtons[i].GetComponent<CommonSelectButton>().menuText.text = LanguageCollect.Instance.GetMenuName(7210 + i);
		}
		southButton.GetComponent<CommonSelectButton>().menuText.text = LanguageCollect.Instance.GetMenuName(7204);
		eastButton.GetComponent<CommonSelectButton>().menuText.text = LanguageCollect.Instance.GetMenuName(7205);
		northButton.GetComponent<CommonSelectButton>().menuText.text = LanguageCollect.Instance.GetMenuName(7206);
		westButton.GetComponent<CommonSelectButton>().menuText.text = LanguageCollect.Instance.GetMenuName(7207);

		ShowAlienInvasion();
		ShowPlayerEconBonus();
		ShowAIEconBonus();
	}

	public void ShowAlienInvasion()
	{
		invasionButtons[0].GetComponent<CommonSelectButton>().Select(Controller.isAlienInvasion);
		invasionButtons[1].GetComponent<CommonSelectButton>().Select(!Controller.isAlienInvasion);
		ShowDirection();
	}

	public void ShowPlayerEconBonus()
	{
		for (int i = 0; i < 3; i++)
		{
			// The button whose index equals the level is marked; a level outside 0..2 marks none.
			playerEBButtons[i].GetComponent<CommonSelectButton>().Select(i == Controller.playerEconomicsLevel);
		}
	}

	public void ShowAIEconBonus()
	{
		for (int i = 0; i < 3; i++)
		{
			aiEBButtons[i].GetComponent<CommonSelectButton>().Select(i == Controller.AIEconomicsLevel);
		}
	}

	// The direction only matters while the invasion is on.
	public void ShowDirection()
	{
		// The array order south, east, north, west is what alienDirection indexes: 0 marks south,
		// 3 marks west.
		Button[] directions = { southButton, eastButton, northButton, westButton };
		for (int i = 0; i < 4; i++)
		{
			CommonSelectButton button = directions[i].GetComponent<CommonSelectButton>();
			// With the invasion off all four are disabled and none is marked, whatever
			// alienDirection holds.
			button.Enable(Controller.isAlienInvasion);
			button.Select(Controller.isAlienInvasion && i == Controller.alienDirection);
		}
	}
}
