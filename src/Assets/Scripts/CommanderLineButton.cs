/*
 * Fills one commander row with the localized name, the military, intellect and admin values, and
 * the rank name. This is a plain MonoBehaviour with no press handling, and selection only toggles
 * the select marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommanderLineButton : MonoBehaviour
{
    public Text nameText;
    public Text militaryCount;
    public Text intellectCount;
    public Text adminCount;
    public Text rankName;
    public GameObject select;

    private bool isSelect = false;

    public int id;

    public void Show(int coId)
    {
        id = coId;
        Commander commander = Informations.Instance.GetCommander(coId);
        nameText.text = LanguageCollect.Instance.GetMenuName(commander.name);
        
        int rankId = commander.GetRank();

        militaryCount.text = commander.military.ToString();
        intellectCount.text = commander.intellect.ToString();
        adminCount.text = commander.admin.ToString();

        // A rank id of zero or below means no rank: the name shows -- and no bonuses are added.
        if(rankId > 0)
        {
            Rank rank = Informations.Instance.GetRank(rankId);
            rankName.text = LanguageCollect.Instance.GetMenuName(rank.name);
            if (rank.military > 0)
            {
                // Only positive bonuses are added; military 45 with a rank bonus of 3 shows
                // 45(+3).
                militaryCount.text += "(+" + rank.military + ")";
            }
            if (rank.intellect > 0)
            {
                intellectCount.text += "(+" + rank.intellect + ")";
            }
            if (rank.admin > 0)
            {
                adminCount.text += "(+" + rank.admin + ")";
            }
        }
        else
        {
            rankName.text = "--";
        }

        // Show keeps the current isSelect instead of resetting it, so a reused row stays marked.
        select.SetActive(isSelect);
    }

	public void Select(bool s)
    {
        isSelect = s;
        select.SetActive(isSelect);
    }
}
