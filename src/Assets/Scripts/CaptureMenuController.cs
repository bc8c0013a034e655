/*
 * Fills the panel shown when a fleet moves to capture a planet. Show clears the planet and
 * building containers and writes every label and help tip through SetText. It then spawns the
 * planet model tinted with the owner faction's colour, lists the planet's surface defence
 * buildings, and shows the fleet's assault and bombing totals with a predicted result for each.
 * Which capture options appear depends on the fleet: assault and bombing buttons need a positive
 * total, and nuclear and plague need the matching flag. Show can be called again for another fleet
 * or planet, since it first destroys every child it spawned before.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptureMenuController : MonoBehaviour
{
	public RectTransform planetBack;
	public PortraitController portrait;
	public ImageController flag;

	public Text defenceText;
	public Text buildingText;
	public Text assaultTitle;
	public Text bombingTitle;
	public Text plagueTitle;
	public Text nuclearTitle;
	public Text assaultText;
	public Text bombingText;
	public Text plagueText;
	public Text nuclearText;
	public Text cancelText;
	public Text defenceCount;
	public RectTransform buildingBack;
	public Text planetName;
	public Text commanderName;
	public Text assaultCount;
	public Text bombingCount;


	public Button assaultButton;
	public Button bombingButton;
	public Button plagueButton;
	public Button nuclearButton;
	public Button cancelButton;

	public Text assaultTipEffect;
	public Text assaultTipResult;
	public Text bombingTipEffect;
	public Text bombingTipResult;
	public Text plagueTipEffect;
	public Text plagueTipResult;
	public Text nuclearTipEffect;
	public Text nuclearTipResult;
	public Text noneText;

	public void Show(Fleet fleet, Planet planet)
	{
		// The faction is looked up by the planet's owner and the commander by the fleet's
		// commander; both are used below without checks, so both lookups must succeed.
		Faction fac = Informations.Instance.GetFaction(planet.faction);
		Commander commander = Informations.Instance.GetCommander(fleet.commander);
		
		//星球
		for (int i = planetBack.childCount - 1; i >= 0; i--)
		{
			Destroy(planetBack.GetChild(i).gameObject);
		}
		for (int i = buildingBack.childCount - 1; i >= 0; i--)
		{
			Destroy(buildingBack.GetChild(i).gameObject);
		}
		SetText();

		// The planet prefab is chosen by appending planetType to the path, e.g. type 3 loads
		// strategyUIPlanet3.
		GameObject ui = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/StrategyUIPlanet/strategyUIPlanet" + planet.planetType));
		ui.transform.SetParent(planetBack, false);
		ui.GetComponent<StrategyUIPlanetController>().SetColor(fac.colorStyle);
		portrait.Show(commander.portrait, true);
		flag.Show(fac.factionFlag);
		bool anyBulding = false;
		// Six surface defence slots are scanned; ids of zero or below are empty and get no icon.
		for (int i = 0; i < 6; i++)
		{
			int buildingId = planet.surfaceDefense[i];
			if (buildingId > 0)
			{
				// Both branches build the same defence-framed icon at level 0. They differ only in
				// the forbidden flag passed to the icon, which is false when
				// CheckForbiddenBuilding returns true and true otherwise, and only the first
				// branch sets anyBulding.
				if (planet.CheckForbiddenBuilding(buildingId))
				{
					anyBulding = true;
					GameObject icon = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Building/surfaceBuildingIconBack"));
					icon.transform.SetParent(buildingBack, false);
					// The frame sprite is set directly instead of through BuildingIconButton.Show,
					// so that component's type, id and hover tip are not filled for these icons.
					icon.GetComponent<BuildingIconButton>().box.sprite = icon.GetComponent<BuildingIconButton>().defenceBox;
					icon.GetComponent<BuildingIconButton>().iconCtrl.Show(buildingId, 0, false);
				}
				else
				{
					GameObject icon = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Building/surfaceBuildingIconBack"));
					icon.transform.SetParent(buildingBack, false);
					icon.GetComponent<BuildingIconButton>().box.sprite = icon.GetComponent<BuildingIconButton>().defenceBox;
					icon.GetComponent<BuildingIconButton>().iconCtrl.Show(buildingId, 0 , true);
				}				
			}
		}
		// The none label appears when no slot set anyBulding, which includes the case where all
		// six slots are empty.
		noneText.gameObject.SetActive(!anyBulding);

		defenceCount.text = planet.defense.ToString();
		planetName.text = LanguageCollect.Instance.GetMenuName(planet.name);
		commanderName.text = LanguageCollect.Instance.GetMenuName(commander.name);
		assaultCount.text = fleet.TotalAssault.ToString();
		bombingCount.text = fleet.TotalBombing.ToString();

		// Assault and bombing hide only their buttons and keep their titles; nuclear and plague
		// hide the title and the button together.
		assaultButton.gameObject.SetActive(fleet.TotalAssault > 0);
		bombingButton.gameObject.SetActive(fleet.TotalBombing > 0);
		nuclearTitle.gameObject.SetActive(fleet.Nuclear);
		nuclearButton.gameObject.SetActive(fleet.Nuclear);
		plagueTitle.gameObject.SetActive(fleet.Plague);
		plagueButton.gameObject.SetActive(fleet.Plague);

		// Each result tip puts the planet's predicted number for this fleet into a localized
		// template; the plague and nuclear results use fixed text from SetText.
		assaultTipResult.text = LanguageCollect.Instance.GetMenuName(3299, planet.GetAssaultResult(fleet).ToString());
		bombingTipResult.text = LanguageCollect.Instance.GetMenuName(3300, planet.GetBombingResult(fleet).ToString());

	}
	/// <summary>
	/// Writes every localized label and attaches a Help hover tip to each button and section title;
	/// none of this text depends on the fleet or the planet.
	/// </summary>
	private void SetText()
	{
		defenceText.text = LanguageCollect.Instance.GetMenuName(388);
		buildingText.text = LanguageCollect.Instance.GetMenuName(394);
		assaultTitle.text = LanguageCollect.Instance.GetMenuName(213);
		bombingTitle.text = LanguageCollect.Instance.GetMenuName(212);
		plagueTitle.text = LanguageCollect.Instance.GetMenuName(261);
		nuclearTitle.text = LanguageCollect.Instance.GetMenuName(260);
		assaultText.text = LanguageCollect.Instance.GetMenuName(259);
		bombingText.text = LanguageCollect.Instance.GetMenuName(258);
		plagueText.text = LanguageCollect.Instance.GetMenuName(261);
		nuclearText.text = LanguageCollect.Instance.GetMenuName(260);
		cancelText.text = LanguageCollect.Instance.GetMenuName(12);
		assaultTipEffect.text = LanguageCollect.Instance.GetMenuName(3298);
		bombingTipEffect.text = LanguageCollect.Instance.GetMenuName(3298);
		plagueTipEffect.text = LanguageCollect.Instance.GetMenuName(3298);
		plagueTipResult.text = LanguageCollect.Instance.GetMenuName(3301);
		nuclearTipEffect.text = LanguageCollect.Instance.GetMenuName(3298);
		nuclearTipResult.text = LanguageCollect.Instance.GetMenuName(3302);
		noneText.text = LanguageCollect.Instance.GetMenuName(2);

		//hover
		assaultButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3788));
		bombingButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3789));
		nuclearButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3790));
		plagueButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3791));
		cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3792));
		defenceText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3795));
		buildingText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3796));
		assaultTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3766));
		bombingTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3767));
		nuclearTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3793));
		plagueTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3794));
	}


}
