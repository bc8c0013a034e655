/*
 * Runs the options menu's three tabs (video, audio, helper). SelectStatus stores the tab index in
 * nowStatus and calls Show. Show marks the matching LineTextButton, activates only that tab's
 * panel and calls the panel's Show so its contents refresh each time the tab opens. On Start the
 * helper tab opens first, then the titles are filled from menu strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionUIController : MonoBehaviour {
    public Text menuTitle;
    public Text videoTitle;
    public Text soundTitle;
    public Text helperTitle;
    public int nowStatus;

    public Button videoButton;
    public Button audioButton;
    public Button helperButton;

    public VideoSettingController videoPanel;
    public AudioSettingController audioPanel;
    public HelperSettingController helperPanel;

    /// <summary>
    /// Selects tab 2 first, so the helper panel is the one visible when the menu opens.
    /// </summary>
    void Start()
    {
        SelectStatus(2);
        menuTitle.text=LanguageCollect.Instance.GetMenuName(5797);
        videoTitle.text=LanguageCollect.Instance.GetMenuName(36);
        soundTitle.text=LanguageCollect.Instance.GetMenuName(37);
        helperTitle.text=LanguageCollect.Instance.GetMenuName(38);
    }

    /// <summary>
    /// Only nowStatus 0 (video), 1 (audio) and 2 (helper) have a case. Any other value leaves the
    /// buttons and panels as they were.
    /// </summary>
    private void Show()
    {
        switch(nowStatus)
        {
            case 0:
                videoButton.GetComponent<LineTextButton>().Select(true);
                audioButton.GetComponent<LineTextButton>().Select(false);
                helperButton.GetComponent<LineTextButton>().Select(false);
                videoPanel.gameObject.SetActive(true);
                audioPanel.gameObject.SetActive(false);
                helperPanel.gameObject.SetActive(false);
                videoPanel.Show();
                break;
            case 1:
                videoButton.GetComponent<LineTextButton>().Select(false);
                audioButton.GetComponent<LineTextButton>().Select(true);
                helperButton.GetComponent<LineTextButton>().Select(false);
                videoPanel.gameObject.SetActive(false);
                audioPanel.gameObject.SetActive(true);
                helperPanel.gameObject.SetActive(false);
                audioPanel.Show();
                break;
            case 2:
                videoButton.GetComponent<LineTextButton>().Select(false);
                audioButton.GetComponent<LineTextButton>().Select(false);
                helperButton.GetComponent<LineTextButton>().Select(true);
                videoPanel.gameObject.SetActive(false);
                audioPanel.gameObject.SetActive(false);
                helperPanel.gameObject.SetActive(true);
                helperPanel.Show();
                break;
        }
    }

    /// <summary>
    /// Sets the tab and redraws. Calling it with the current index still refreshes that panel's
    /// contents.
    /// </summary>
    public void SelectStatus(int num)
    {
        nowStatus=num;
        Show();
    }
}
