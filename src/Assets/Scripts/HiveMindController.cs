/*
 * Fills the hive mind screen for the player faction: the essence count, the call-dragon panel and
 * the 13 apostle entries. ShowAll sets the labels once and then runs the other parts. ShowEssence
 * and ShowDragon are public, so they can be rerun on their own after essence or the dragon state
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HiveMindController : MonoBehaviour
{
    public Image portrait;

    public GameObject callDragonBack;

    public Text callDragonButtonText;

    public Text callDragonNeed;

    public Text titleText;

    public Text backText;

    public Text essenceCount;

    public Image essenceIcon;

    public Button callDragonButton;

    public Button backButton;

    public ApostleController[] apostles;

    public void ShowAll()
    {
        ShowText();
        ShowEssence();
        ShowDragon();

        // The apostles array must hold at least 13 controllers. Entry k shows apostle id k + 70,
        // so entries 0 to 12 map to ids 70 to 82.
        for (int apostleNum = 0; apostleNum < 13;apostleNum++)
        {
            int apostleId = apostleNum + 70;
            apostles[apostleNum].Show(apostleId);
        }
    }

    private void ShowText()
    {
        callDragonButtonText.text = LanguageCollect.Instance.GetMenuName(5919);
        titleText.text = LanguageCollect.Instance.GetMenuName(5915);
        backText.text = LanguageCollect.Instance.GetMenuName(11);
    }

    public void ShowEssence()
    {
        Faction hFaction = Informations.Instance.GetFaction(Controller.playFaction);
        essenceCount.text = hFaction.essence.ToString();
        essenceIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5486));
    }

    public void ShowDragon()
    {
        Faction hFaction = Informations.Instance.GetFaction(Controller.playFaction);

        // The portrait is greyed to half brightness before the StartBlackDragon event and after
        // the dragon dies, and is shown at full colour only in between.
        if (!Controller.historyEvents[HistoryEvents.StartBlackDragon] || Controller.blackDragonDead)
        {
            portrait.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
        else
        {
            portrait.color = new Color(1, 1, 1, 1);
        }

        // The call panel exists only until StartBlackDragon has happened. Inside it, an essence of
        // at least 10 enables the button, shows the need text in white and sets one tip; below 10
        // the button is disabled, the text turns red and a different tip is set.
        if (!Controller.historyEvents[HistoryEvents.StartBlackDragon])
        {
            callDragonBack.gameObject.SetActive(true);
            if (hFaction.essence >= 10)
            {
                callDragonNeed.color = new Color32(254, 254, 254, 255);
                callDragonButton.GetComponent<CommonButton>().Enable(true);
                callDragonButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5918));
            }
            else
            {
                callDragonNeed.color = new Color32(160, 40, 40, 255);
                callDragonButton.GetComponent<CommonButton>().Enable(false);
                callDragonButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5929));
            }
        }
        else
        {
            callDragonBack.gameObject.SetActive(false);
        }
    }
}
