/*
 * One entry in a building purchase list: Show fills the name, the icon and a frame sprite picked
 * by building type, and clears the selection. Select toggles the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class BuildingBuyButton : MonoBehaviour
{
	private bool isSelect;
	public ImageController icon;
	public GameObject select;
	public Text buildingName;
	public int id;
	public Image box;
	public Sprite buildingBox;
	public Sprite defenceBox;

	public void Show(int num)
	{
		id = num;
		var building = Informations.Instance.GetBuilding(id);
		buildingName.text = LanguageCollect.Instance.GetMenuName(building.name);
		// Types 2 and 4 get the defence frame and types 0, 1 and 3 get the building frame. Any
		// other type keeps the current sprite.
		switch (building.buildingType)
		{
			case 0:
				box.sprite = buildingBox;
				break;
			case 1:
				box.sprite = buildingBox;
				break;
			case 2:
				box.sprite = defenceBox;
				break;
			case 3:
				box.sprite = buildingBox;
				break;
			case 4:
				box.sprite = defenceBox;
				break;
			default:
				break;
		}

		icon.Show(building.icon);
		isSelect = false;
		select.SetActive(isSelect);
	}

	public void Select(bool s)
	{
		isSelect = s;
		select.SetActive(isSelect);
	}
}
