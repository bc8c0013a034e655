/*
 * Fills one report row with an icon, a localized label from a menu ID, and a signed amount. The
 * four Show methods differ only in the icon index they pass, from 1 to 4.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportLine : MonoBehaviour {

    public Text reportName;
    public Text reportCount;
    public ImageController icon;

    /// <summary>
    /// Positive counts get a "+ " prefix; zero and negatives print as they are. For example, 5
    /// shows "+ 5", -3 shows "-3", and 0 shows "0".
    /// </summary>
    public void ShowGold(int reportText, int count) {
        icon.Show(1);
        reportName.text = LanguageCollect.Instance.GetMenuName(reportText);
        if (count > 0) {
            reportCount.text = "+ " + count.ToString();
        } else {
            reportCount.text = count.ToString();
        }
    }

    public void ShowSupply(int reportText, int count) {
        icon.Show(2);
        reportName.text = LanguageCollect.Instance.GetMenuName(reportText);
        if (count > 0) {
            reportCount.text = "+ " + count.ToString();
        } else {
            reportCount.text = count.ToString();
        }
    }

    public void ShowGene(int reportText, int count) {
        icon.Show(3);
        reportName.text = LanguageCollect.Instance.GetMenuName(reportText);
        if (count > 0) {
            reportCount.text = "+ " + count.ToString();
        } else {
            reportCount.text = count.ToString();
        }
    }

    public void ShowEssence(int reportText, int count) {
        icon.Show(4);
        reportName.text = LanguageCollect.Instance.GetMenuName(reportText);
        if (count > 0) {
            reportCount.text = "+ " + count.ToString();
        } else {
            reportCount.text = count.ToString();
        }
    }

}
