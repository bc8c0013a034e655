/*
 * Draws the battle's main bar for one side at a time: ShowPlayer for the side that bCtrl.sideTurn
 * holds at bCtrl.currentSide, ShowAI for a side it is given. The Get helpers map a Sides value to
 * the matching bCtrl field of the four sides, so everything shown is read from bCtrl at call time.
 * The remembered playerSide and aiSide let the TP texts be redrawn later without the side being
 * passed again.
 */
using UnityEngine;
using UnityEngine.UI;

// The battle's main bar: whose turn it is, that side's commander and tactics points, and the turn commands.
public class BattleMainUIController : MonoBehaviour
{
	public BattleController bCtrl;

	public GameObject playerBack;
	public ImageController playerFlag;
	public PortraitController playerPortrait;
	public Text playerName;
	public Text playerTPCount;

	public GameObject aiBack;
	public ImageController aiFlag;
	public PortraitController aiPortrait;
	public Text aiName;
	public Text aiTPCount;

	public Button endTurnButton;
	public Button commandButton;
	public Button skillButton;
	public GameObject commandBack;
	public Button missionButton;
	public Button inforButton;
	public Button retreatButton;

	private Sides playerSide = Sides.Player;
	private Sides aiSide = Sides.Enemy;

	public void ShowPlayer()
	{
		playerSide = bCtrl.sideTurn[bCtrl.currentSide];
		playerBack.SetActive(true);
		aiBack.SetActive(false);
		// Both show methods close the command menu, so a menu left open is shut when the view
		// changes sides.
		commandBack.SetActive(false);
		ShowSide(playerSide, playerFlag, playerPortrait, playerName);
		ShowPlayerTP();
	}

	public void ShowAI(Sides side)
	{
		aiSide = side;
		playerBack.SetActive(false);
		aiBack.SetActive(true);
		commandBack.SetActive(false);
		ShowSide(aiSide, aiFlag, aiPortrait, aiName);
		ShowAITP();
	}

	public void ShowPlayerTP()
	{
		int tp = GetTP(playerSide);
		int tpMax = GetTPMax(playerSide);
		Fleet fleet = GetFleet(playerSide);
		playerTPCount.text = tp + " / " + tpMax;
		// The skill button is ready only with a full TP bar: 5 / 5 enables it, 4 / 5 or 0 / 0 does
		// not. The fleet is tested first because GetCommander reads the fleet without checking it.
		bool ready = fleet != null && HasFlagship(playerSide) && GetCommander(playerSide).tactics > 0 && tpMax > 0 && tp >= tpMax;
		skillButton.GetComponent<CommonButton>().Enable(ready);
	}

	public void ShowAITP()
	{
		// Only the text changes; the skill button belongs to the player's view.
		aiTPCount.text = GetTP(aiSide) + " / " + GetTPMax(aiSide);
	}

	// Opens or closes the command menu (mission, commanders, retreat).
	public void SelectCommand()
	{
		commandBack.SetActive(!commandBack.activeSelf);
	}

	void ShowSide(Sides side, ImageController flag, PortraitController portrait, Text nameText)
	{
		Fleet fleet = GetFleet(side);
		// A side without a fleet keeps whatever flag, portrait and name were shown before.
		if (fleet == null)
		{
			return;
		}
		flag.Show(Informations.Instance.GetFaction(fleet.faction).factionFlag);
		Commander commander = GetCommander(side);
		portrait.Show(commander.portrait, true);
		nameText.text = LanguageCollect.Instance.GetMenuName(commander.name);
	}

	// A fleet without a commander is led by its faction's officer.
	Commander GetCommander(Sides side)
	{
		Fleet fleet = GetFleet(side);
		int id = fleet.commander;
		if (id == 0)
		{
			id = Informations.Instance.GetFaction(fleet.faction).officer;
		}
		return Informations.Instance.GetCommander(id);
	}

	Fleet GetFleet(Sides side)
	{
		switch (side)
		{
			case Sides.Player:
				return bCtrl.playerFleet;
			case Sides.PlayerAid:
				return bCtrl.playerAidFleet;
			case Sides.Enemy:
				return bCtrl.enemyFleet;
			case Sides.EnemyAid:
				return bCtrl.enemyAidFleet;
		}
		// Any other Sides value has no fleet, no flagship and zero TP.
		return null;
	}

	bool HasFlagship(Sides side)
	{
		switch (side)
		{
			case Sides.Player:
				return bCtrl.playerFlagship;
			case Sides.PlayerAid:
				return bCtrl.playerAidFlagship;
			case Sides.Enemy:
				return bCtrl.enemyFlagship;
			case Sides.EnemyAid:
				return bCtrl.enemyAidFlagship;
		}
		return false;
	}

	int GetTP(Sides side)
	{
		switch (side)
		{
			case Sides.Player:
				return bCtrl.playerTP;
			case Sides.PlayerAid:
				return bCtrl.playerAidTP;
			case Sides.Enemy:
				return bCtrl.enemyTP;
			case Sides.EnemyAid:
				return bCtrl.enemyAidTP;
		}
		return 0;
	}

	int GetTPMax(Sides side)
	{
		switch (side)
		{
			case Sides.Player:
				return bCtrl.playerTPMax;
			case Sides.PlayerAid:
				return bCtrl.playerAidTPMax;
			case Sides.Enemy:
				return bCtrl.enemyTPMax;
			case Sides.EnemyAid:
				return bCtrl.enemyAidTPMax;
		}
		return 0;
	}
}
