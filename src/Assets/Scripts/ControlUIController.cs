/*
 * Labels the controls page with its menu texts: title, select, cancel, camera move, camera zoom
 * and back. Only text is set here; no button is wired.
 */
using UnityEngine;
using UnityEngine.UI;

// The page that explains the mouse and keyboard controls.
public class ControlUIController : MonoBehaviour
{
	public Button back;

	public Text titleText;
	public Text selectText;
	public Text cancelText;
	public Text cameraMoveText;
	public Text cameraZoomText;
	public Text backText;

	public void Show()
	{
		titleText.text = LanguageCollect.Instance.GetMenuName(5798);
		selectText.text = LanguageCollect.Instance.GetMenuName(7213);
		cancelText.text = LanguageCollect.Instance.GetMenuName(7214);
		cameraMoveText.text = LanguageCollect.Instance.GetMenuName(7215);
		cameraZoomText.text = LanguageCollect.Instance.GetMenuName(7216);
		backText.text = LanguageCollect.Instance.GetMenuName(11);
	}
}
