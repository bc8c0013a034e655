/*
 * Draws a building's icon, an optional level badge and a forbidden marker for building id b.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Rewired;

public class BuildingIcon : MonoBehaviour
{
	public Image building;
	public Image level;

	public List<Sprite> buidingSprites;
	public Sprite[] levelSprites;

	public GameObject forbiddenIcon;

	public void Show(int b, int lv, bool forbidden)
	{
		int iconNum = Informations.Instance.GetBuilding(b).icon;

		// Icon numbers start at 1, so icon 1 uses buidingSprites[0].
		building.sprite = buidingSprites[iconNum - 1];

		// Only levels 1 to 3 show a badge, using levelSprites[lv - 1]; any other level hides it.
		if (lv > 0 && lv <= 3)
		{
			level.gameObject.SetActive(true);
			level.sprite = levelSprites[lv - 1];
		}
		else
		{
			level.gameObject.SetActive(false);
		}

		// The forbidden marker is only updated for types below 3; for other types it keeps its
		// previous state.
		if (Informations.Instance.GetBuilding(b).buildingType < 3)
		{
			forbiddenIcon.SetActive(forbidden);
		}
	}
}
