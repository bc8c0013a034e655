/*
 * Shows one imperial rank entry: its name, and either a vacant label or the holding commander's
 * portrait with the flag of the faction whose fleet that commander leads. Show resets the
 * selection highlight, and Select toggles it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImerialRankButton : MonoBehaviour
{
    public Text rankName;
    public GameObject select;
    public PortraitController portrait;
    public ImageController flag;
    public Text vacant;

    public int rankId;

    private bool isSelect;

    public void Show(int id)
    {
        // rankId is kept public, so other code can read which rank this button shows.
        rankId = id;
        Rank hRank = Informations.Instance.GetRank(rankId);
        rankName.text = LanguageCollect.Instance.GetMenuName(hRank.name);

        int hCommander = Informations.Instance.imperialRanks[rankId];
        // An imperialRanks value of 0 means the rank is vacant. The portrait and flag are hidden
        // and the vacant text is shown.
        if (hCommander == 0)
        {
            portrait.gameObject.SetActive(false);
            flag.gameObject.SetActive(false);
            vacant.gameObject.SetActive(true);
            vacant.text = LanguageCollect.Instance.GetMenuName(481);
        }
        else
        {
            vacant.gameObject.SetActive(false);
            Commander hComander = Informations.Instance.GetCommander(hCommander);

            int factionId = 0;
            // Factions are searched from id 1 upward for a fleet whose commander is the rank
            // holder. factionId stays 0 when no fleet matches, and the flag is then hidden.
            for (int i = 1; i < Informations.factionNum; i++)
            {
                Faction hFaction = Informations.Instance.GetFaction(i);
                if (hFaction.fleets.Count > 0)
                {
                    for (int f = 0; f < hFaction.fleets.Count; f++)
                    {
                        if (hFaction.fleets[f].commander == hCommander)
                        {
                            factionId = hFaction.id;
                            break;
                        }
                    }
                }

            }

            if (factionId == 0)
            {
                flag.gameObject.SetActive(false);
            }
            else
            {
                flag.gameObject.SetActive(true);
                Faction hFaction = Informations.Instance.GetFaction(factionId);
                flag.Show(hFaction.factionFlag);
            }

            portrait.gameObject.SetActive(true);
            portrait.Show(hComander.portrait, true);
        }


        // Every Show clears the highlight, so a refreshed button starts unselected until
        // Select(true) is called.
        isSelect = false;
        select.SetActive(isSelect);
    }

    public void Select(bool s)
    {
        isSelect = s;
        select.SetActive(isSelect);
    }
}
