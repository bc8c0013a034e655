/*
 * Fills one row of a commander selection list and tracks whether that commander is picked. Show
 * copies the commander's name, stats, talent, strategy, tactics, flag unit and species text into
 * the row. It then checks whether the commander leads one of the first three custom factions. A
 * leader row shows that faction's flag in place of the select marker, and the stored flagId then
 * makes Select, AllSelect and AllCancel do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveCommanderLineButton : MonoBehaviour
{
    public Text nameText;
    public Text speciesText;

    public Text militaryCount;
    public Text intellectCount;
    public Text adminCount;

    public Text talentName;
    public Text strategyName;
    public Text tacticsName;
    public Text flagunitName;    

    public GameObject select;
    public ImageController flag;
    public GameObject grid;

    public bool isSelect;
    /// <summary>
    /// Stays 0 for a selectable row. Show sets it to a leader faction's flag id, and only a nonzero
    /// id locks the row.
    /// </summary>
    int flagId;

    public void Show(ActiveCommander ac)
    {
        CustomCommander c = Informations.Instance.customCommanderTable[ac.ccId];
        nameText.text = c.name;
        militaryCount.text = c.military.ToString();
        intellectCount.text = c.intellect.ToString();
        adminCount.text = c.admin.ToString();
        // An id of 0 skips the lookup and shows menu text 2; strategy and tactics follow the same
        // rule.
        if (c.talent == 0)
        {
            talentName.text = LanguageCollect.Instance.GetMenuName(2);
        }
        else
        {
            talentName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(c.talent).name);
        }
        if (c.strategy == 0)
        {
            strategyName.text = LanguageCollect.Instance.GetMenuName(2);
        }
        else
        {
            strategyName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderStrategy(c.strategy).name);
        }
        if (c.tactics == 0)
        {
            tacticsName.text = LanguageCollect.Instance.GetMenuName(2);
        }
        else
        {
            tacticsName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(c.tactics).name);
        }
        flagunitName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(c.flagUnit).name);
        // A figure sex below 2 picks menu text 6330; any other value picks 6331.
        if(Informations.Instance.GetCustomFigure(c.figure).sex < 2)
            speciesText.text = LanguageCollect.Instance.GetMenuName(6330);
        else
            speciesText.text = LanguageCollect.Instance.GetMenuName(6331);

        isSelect = ac.isActived;
        select.SetActive(isSelect);
        flag.gameObject.SetActive(false);
        flagId = 0;

        // Only customFactions 0 to 2 are checked, so that table needs at least three entries; the
        // first match returns early. isSelect keeps ac.isActived even though a leader row hides
        // the marker.
        for (int i = 0; i < 3; i++)
        {
            CustomFaction f = Informations.Instance.customFactions[i];
            if (f.leader == c.id)
            {
                select.SetActive(false);
                grid.SetActive(false);
                flag.gameObject.SetActive(true);
                CustomFlag cFlag = Informations.Instance.GetCustomFlag(f.flag);
                flagId = cFlag.flag;
                flag.Show(flagId);
                return;
            }
        }
    }
    public void Select()
    {
        if (flagId == 0)
        {
            isSelect = !isSelect;
            select.SetActive(isSelect);
        }
    }
    public void AllSelect()
    {
        if (flagId == 0)
        {
            isSelect = true;
            select.SetActive(isSelect);
        }
    }
    public void AllCancel()
    {
        if (flagId == 0)
        {
            isSelect = false;
            select.SetActive(isSelect);
        }
    }
}
