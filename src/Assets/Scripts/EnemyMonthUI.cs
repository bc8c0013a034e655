/*
 * Shows a faction's flag and localized name, plus a fixed localized menu label, all looked up from
 * the faction id given to Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyMonthUI : MonoBehaviour
{
    public ImageController flag;
    public Text factionText;
    public Text actingText;

    public void Show(int factionId)
    {
        Faction f = Informations.Instance.GetFaction(factionId);
        flag.Show(f.factionFlag);
        factionText.text = LanguageCollect.Instance.GetMenuName(f.name);
        actingText.text = LanguageCollect.Instance.GetMenuName(447);
    }
}
