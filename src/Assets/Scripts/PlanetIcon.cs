/*
 * Sets a planet icon's star sprite from the colour style of the faction that owns or claims the
 * planet, and toggles its selection highlight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlanetIcon : MonoBehaviour
{
	public int id;

	public Image image;

	public Sprite[] stars;

	public GameObject selected;

	public void Show()
	{
		int faction = Informations.Instance.GetPlanet(this.id).faction;
		int colorStyle = Informations.Instance.GetFaction(faction).colorStyle;
		this.image.sprite = this.stars[colorStyle];
	}

	public void CustomShow()
	{
		int sprite = 0;
		// Faction selections are numbered from 1 up to factionSelectNum, and the first one that
		// lists this planet sets the colour.
		for (int i = 1; i <= Informations.factionSelectNum; i++)
		{
			FactionSelect factionSelect = Informations.Instance.GetFaction1Select(i);
			if (factionSelect.planets.Contains(this.id))
			{
				sprite = factionSelect.colorStyle;
				break;
			}
		}
		// Zero also covers a match whose colorStyle is 0. In either case the first three custom
		// factions are checked for this planet as their home, using their flag colour. If none
		// matches, sprite 0 is used.
		if (sprite == 0)
		{
			for (int j = 0; j < 3; j++)
			{
				CustomFaction customFaction = Informations.Instance.customFactions[j];
				if (customFaction.planet == this.id)
				{
					sprite = Informations.Instance.GetCustomFlag(customFaction.flag).color;
					break;
				}
			}
		}
		this.image.sprite = this.stars[sprite];
	}

	public void Select(bool s)
	{
		this.selected.SetActive(s);
	}
}
