/*
 * Drives one building icon slot: Show records the building's type, id, level and order, clears the
 * selection highlight, picks a frame sprite by type and fills the inner icon and hover tip. Select
 * and LevelFlash then toggle the highlight and the level-flash animation.
 */
using UnityEngine;
using UnityEngine.UI;


public class BuildingIconButton : MonoBehaviour
{
	public GameObject select;
	public BuildingIcon iconCtrl;
	public bool isSelect;
	public int buildingType;
	public int buildingOrder;
	public int buildingId;
	public int buildingLevel;
	public Animator levelFlash;
	public Image box;
	public Sprite buildingBox;
	public Sprite defenceBox;

	//0:太空军事 1:太空民生 2:太空防御 3:地面军事 4:地面防御
	public void Show(int type, int id, int lv, int order, bool forbidden)
	{
		buildingType = type;
		buildingOrder = order;
		buildingId = id;
		buildingLevel = lv;
		isSelect = false;
		select.SetActive(isSelect);
		switch (buildingType)
		{
			case 0: box.sprite = buildingBox; break;
			case 1: box.sprite = buildingBox; break;
			case 2: box.sprite = defenceBox; break;
			case 3: box.sprite = buildingBox; break;
			case 4: box.sprite = defenceBox; break;
		}

		// An id of zero or below means an empty slot, so the icon is hidden and the hover tip is
		// not set.
		if (id <= 0)
		{			
			iconCtrl.gameObject.SetActive(false);
		}
		else
		{
			iconCtrl.gameObject.SetActive(true);
			iconCtrl.Show(id, lv, forbidden);
			GetComponent<HoverTipController>().SetData(TipType.Building, id, lv);
		}
	}
	public void Select(bool s)
	{
		isSelect = s;		
		select.SetActive(isSelect);
	}
	public void LevelFlash(bool s)
	{
		levelFlash.enabled = s;
	}
}
