/*
 * Shows one of the playing faction's planets in a list. Show picks the planet at the given
 * position, builds its orbital icon, and chooses a status text and colour. CheckSelect sets the
 * sprite, width and name colour from isSelect. Hover widens the button and reveals the status
 * without changing isSelect. Leaving restores the selection look, so the status shows while
 * selected or hovered and is hidden otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlanetListButton : BaseButton {

    public RectTransform plaentBack;

    public Sprite normalSprite;
    public Sprite selectSprite;

    public Text plaentName;
	public Text status;

    private bool isSelect = false;
    public int id;

	/// <summary>
	/// Button widths when unselected and when selected or hovered; the height stays 36.
	/// </summary>
	private int normalLength = 120;
	private int selectLength = 160;

	public void Show(int order)
	{
        Faction fa = Informations.Instance.GetFaction(Controller.playFaction);
		// order indexes fa.planets, so it must be below that list's count.
		id = fa.planets[order];
		Planet planet = Informations.Instance.GetPlanet(id);
		for (var i = plaentBack.childCount - 1; i >= 0;i--){   
			Destroy(plaentBack.GetChild(i).gameObject);   
		}  	
		// The prefab path ends with planet.planetType, so each planet type needs a matching
		// orbitalPlanet prefab.
		GameObject unitPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/OrbitalPlanet/orbitalPlanet" + planet.planetType));
		unitPrefab.transform.SetParent(plaentBack,false);
		unitPrefab.GetComponent<StrategyUIPlanetController>().SetColor(fa.colorStyle);
		plaentName.text = LanguageCollect.Instance.GetMenuName(planet.name);

        // First match wins. CheckSeige above zero greys the icon and shows red text. Otherwise,
        // resistance over 60 shows red text, then an upgrade and then a new build show green, and
        // anything else shows grey. Example: resistance 70 on a planet that can upgrade still
        // shows the red resistance text.
        if(planet.controller.sCtrl.CheckSeige(planet)>0){
            unitPrefab.GetComponent<Image>().color = new Color32(127, 127, 127, 255);
            status.text = LanguageCollect.Instance.GetMenuName(132);
            status.color = new Color32(160,40,40,255);
        }
        else if(planet.resistance>60){
            unitPrefab.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            status.text = LanguageCollect.Instance.GetMenuName(3293);
            status.color = new Color32(160,40,40,255);
        }
        else if(planet.CanUpgrade()){
            unitPrefab.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            status.text = LanguageCollect.Instance.GetMenuName(131);
            status.color = new Color32(90, 220, 50, 255);
        }
        else if(planet.CanBuildNew()){
            unitPrefab.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            status.text = LanguageCollect.Instance.GetMenuName(130);
            status.color = new Color32(90, 220, 50, 255);
        }else{
            unitPrefab.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            status.text = LanguageCollect.Instance.GetMenuName(3294);
            status.color = new Color32(180,180,180,255);
        }

        isSelect=false;

        CheckSelect();
    }

    public void CheckSelect()
    {
        if (isSelect)
        {
            GetComponent<Image>().sprite = selectSprite;
            GetComponent<RectTransform>().sizeDelta = new Vector2(selectLength, 36);
            plaentName.color = new Color32(30, 30, 30, 255);
			status.gameObject.SetActive(true);
        }
        else
        {
            GetComponent<Image>().sprite = normalSprite;
            GetComponent<RectTransform>().sizeDelta = new Vector2(normalLength, 36);
            plaentName.color = new Color32(254, 254, 254, 255);
			status.gameObject.SetActive(false);
        }
    }

    public void Select(bool s)
    {
        isSelect = s;
        CheckSelect();
    }


    public override void ExitDo()
    {
        CheckSelect();
        base.ExitDo();
    }

	public override void EnterDo()
	{
        // Hover leaves the name colour light. ExitDo calls CheckSelect to undo the sprite, width
        // and status.
        GetComponent<Image>().sprite = selectSprite;
        GetComponent<RectTransform>().sizeDelta = new Vector2(selectLength, 36);
		status.gameObject.SetActive(true);
        base.EnterDo();
	}
}
