/*
 * Plays a tactics banner for one commander. Show snaps the portrait panel off to the left, clears
 * both texts and starts HeroShow. HeroShow slides the panel in with a sound and fills the tactic
 * texts 0.3 seconds later. Update keeps looping the speed line on its own.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TacticsShow : MonoBehaviour
{
	public RectTransform speendLine;
	public PortraitController heroHead;
	public Text tacticsName;
	public Text tacticsDesc;
	public RectTransform heroBack;
	/// <summary>
	/// Speed in units per second, so the line crosses 0 to 480 in about 0.25 seconds before it
	/// wraps back to the origin.
	/// </summary>
	private float speed = 1920;

	public void Show(int co)
	{
		heroBack.anchoredPosition = new Vector2 (-620, -1);
		tacticsName.text = "";
		tacticsDesc.text = "";

		StartCoroutine (HeroShow (co));
	}

	IEnumerator HeroShow(int co)
	{
		yield return new WaitForSeconds (0.1f);

		Commander commander = Informations.Instance.GetCommander (co);
		CommanderTactics tacticsinfo = Informations.Instance.GetCommanderTactics (commander.tactics);

		heroHead.Show (commander.portrait, false);

		heroBack.AnchorTo (new Vector2 (180, -1), 0.3f);
		SoundController.Instance.PlaySound ("Effect/UI/tacticSound");
		yield return new WaitForSeconds (0.3f);
		tacticsName.text = LanguageCollect.Instance.GetMenuName (tacticsinfo.name);
		tacticsDesc.text = LanguageCollect.Instance.GetMenuName(tacticsinfo.info);
	}

	void Update()
	{
		if (speendLine.anchoredPosition.x < 480) {
			speendLine.anchoredPosition = new Vector2 (speendLine.anchoredPosition.x + Time.deltaTime * speed, speendLine.anchoredPosition.y);
		} else {
			speendLine.anchoredPosition = new Vector2 (0, 0);
		}
	}
}
