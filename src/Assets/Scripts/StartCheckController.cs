/*
 * Switches one shared dialog panel between layouts by showing or hiding its timed, message and
 * demo sections, toggling the panel's own Image backdrop, and showing either the OK/cancel pair or
 * the single check button. Each label is filled from LanguageCollect.Instance.GetMenuName with a
 * numeric menu id. Callers pick a layout by calling one method, then attach their own click
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartCheckController : MonoBehaviour {
    public GameObject time;
    public Text timeText;
    public Text timeCount;
    public GameObject talk;
    public Text talkText;
    public GameObject demo;
    public Text demoText;
	public Button OKButton;
	public Button cancelButton;
	public Button checkButton;
	public Text okText;
	public Text cancelText;
	public Text checkText;

    /// <summary>
    /// Shows the message and demo sections with only the check button and no backdrop. Unlike the
    /// other layouts it does not remove button listeners, so handlers attached earlier still fire.
    /// </summary>
    public void FactionSelectNone() {
        time.SetActive(false);
        talk.SetActive(true);
        demo.SetActive(true);
		GetComponent<Image>().enabled = false;
		OKButton.gameObject.SetActive(false);
		cancelButton.gameObject.SetActive(false);
		checkButton.gameObject.SetActive(true);
        talkText.text = LanguageCollect.Instance.GetMenuName(80);
        demoText.text = LanguageCollect.Instance.GetMenuName(81);
        checkText.text = LanguageCollect.Instance.GetMenuName(11);
    }

    public void ExitGameCheck() {
		// Listeners are cleared before the panel is reused so handlers from a previous question
		// don't also run; callers must add new ones after this method returns.
		OKButton.onClick.RemoveAllListeners();
		cancelButton.onClick.RemoveAllListeners();
		checkButton.onClick.RemoveAllListeners();
        time.SetActive(false);
        talk.SetActive(true);
        demo.SetActive(false);
		GetComponent<Image>().enabled = true;
		OKButton.gameObject.SetActive(true);
		cancelButton.gameObject.SetActive(true);
		checkButton.gameObject.SetActive(false);
        talkText.text = LanguageCollect.Instance.GetMenuName(77);
        okText.text = LanguageCollect.Instance.GetMenuName(78);
        cancelText.text = LanguageCollect.Instance.GetMenuName(12);
    }

    /// <summary>
    /// Shows only the timed section, with OK and cancel and no backdrop; talkText is left as it was
    /// because its section is hidden.
    /// </summary>
    public void ResolutionCheck() {
		OKButton.onClick.RemoveAllListeners();
		cancelButton.onClick.RemoveAllListeners();
		checkButton.onClick.RemoveAllListeners();
        time.SetActive(true);
        talk.SetActive(false);
        demo.SetActive(false);
		GetComponent<Image>().enabled = false;
		OKButton.gameObject.SetActive(true);
		cancelButton.gameObject.SetActive(true);
		checkButton.gameObject.SetActive(false);
        timeText.text = LanguageCollect.Instance.GetMenuName(64);
        okText.text = LanguageCollect.Instance.GetMenuName(15);
        cancelText.text = LanguageCollect.Instance.GetMenuName(12);
    }

    /// <summary>
    /// A generic yes/no question: content, ok and cancel are menu ids used for the message, the OK
    /// label and the cancel label, shown over the backdrop.
    /// </summary>
    public void Ask(int content, int ok, int cancel) {
		OKButton.onClick.RemoveAllListeners();
		cancelButton.onClick.RemoveAllListeners();
		checkButton.onClick.RemoveAllListeners();
        time.SetActive(false);
        talk.SetActive(true);
        demo.SetActive(false);
		GetComponent<Image>().enabled = true;
		OKButton.gameObject.SetActive(true);
		cancelButton.gameObject.SetActive(true);
		checkButton.gameObject.SetActive(false);
        talkText.text = LanguageCollect.Instance.GetMenuName(content);
        okText.text = LanguageCollect.Instance.GetMenuName(ok);
        cancelText.text = LanguageCollect.Instance.GetMenuName(cancel);
    }

    /// <summary>
    /// The float id is cast to int, which truncates toward zero, so 12.9 selects menu id 12.
    /// </summary>
    public void Ask(int content, int ok, float cancel) => Ask(content, ok, (int)cancel);

    /// <summary>
    /// A single-button notice: the OK/cancel pair is hidden and check labels the only visible
    /// button.
    /// </summary>
    public void Check(int content, int check) {
		OKButton.onClick.RemoveAllListeners();
		cancelButton.onClick.RemoveAllListeners();
		checkButton.onClick.RemoveAllListeners();
        time.SetActive(false);
        talk.SetActive(true);
        demo.SetActive(false);
		GetComponent<Image>().enabled = true;
		OKButton.gameObject.SetActive(false);
		cancelButton.gameObject.SetActive(false);
		checkButton.gameObject.SetActive(true);
        talkText.text = LanguageCollect.Instance.GetMenuName(content);
        checkText.text = LanguageCollect.Instance.GetMenuName(check);
    }
}
