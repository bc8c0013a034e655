/*
 * Shows a planet's level sprite and a selection marker; Show stores the planet id and picks the
 * sprite, while Select toggles the marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExchangeIcon : MonoBehaviour
{
    public Image level;
    public Sprite[] levelSprites;
    public GameObject select;
    public int planetId;

    public void Show(int pId)
    {
        planetId = pId;
        Planet p = Informations.Instance.GetPlanet(pId);
        int lvl = 0;
        // Scans the nine surface slots and takes the level of the first slot holding building type
        // 14.
        for (int i = 0; i < 9; i++)
        {
            if (p.surfaceBuilding[i]==14)
            {
                lvl = p.surfaceBuildingLevel[i];
                break;
            }
        }
        // Sprites are indexed from level 1, so level 3 shows levelSprites[2].
        level.sprite = levelSprites[lvl-1];
    }

    public void Select(bool s)
    {
        select.SetActive(s);
    }
}
