/*
 * Fills a credits panel's role and name labels with localized strings, each looked up by a fixed
 * numeric key from the LanguageCollect singleton. The labels are assigned only when Show is
 * called, so calling it again refreshes them from the current lookup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeveloperUIController : MonoBehaviour
{
	public Button back;

	public Text devoleper;

	public Text designer;

	public Text programmer;

	public Text artist;

	public Text musicSupporter;

	public Text illustrator;

	public Text englishEditor;

	public Text designerName;

	public Text programmerName;

	public Text artistName;

	public Text musicSupporterName;

	public Text illustratorName;

	public Text copyright;

	public Text company;

	public Text backText;

	/// <summary>
	/// LanguageCollect.Instance and every Text field must be set before calling; if one lookup or
	/// label fails, the labels after it keep their previous text.
	/// </summary>
	public void Show()
	{
		devoleper.text = LanguageCollect.Instance.GetMenuName(39);
		designer.text = LanguageCollect.Instance.GetMenuName(71);
		programmer.text = LanguageCollect.Instance.GetMenuName(72);
		artist.text = LanguageCollect.Instance.GetMenuName(73);
		musicSupporter.text = LanguageCollect.Instance.GetMenuName(3290);
		illustrator.text = LanguageCollect.Instance.GetMenuName(5772);
		englishEditor.text = LanguageCollect.Instance.GetMenuName(5908);
		// All three names share key 74, so they show identical text.
		designerName.text = LanguageCollect.Instance.GetMenuName(74);
		programmerName.text = LanguageCollect.Instance.GetMenuName(74);
		artistName.text = LanguageCollect.Instance.GetMenuName(74);
		musicSupporterName.text = LanguageCollect.Instance.GetMenuName(3291);
		illustratorName.text = LanguageCollect.Instance.GetMenuName(5773);
		copyright.text = LanguageCollect.Instance.GetMenuName(75);
		company.text = LanguageCollect.Instance.GetMenuName(76);
		backText.text = LanguageCollect.Instance.GetMenuName(11);
	}
}
