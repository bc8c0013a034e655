/*
 * Pops up a notice naming a newly gained chip with its type icon, then destroys itself 0.2 seconds
 * after Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChipGainShow : MonoBehaviour
{
    public Text gain;
    public Text chipName;
    public ImageController icon;

	public void Show(int chipId)
	{
		ChipSkill chip = Informations.Instance.GetChipSkill(chipId);
		chipName.text = LanguageCollect.Instance.GetMenuName(chip.name);
		icon.Show(chip.chipType);
        gain.text = LanguageCollect.Instance.GetMenuName(3354);
		StartCoroutine(IDestroy());
	}
	/// <summary>
	/// The object is destroyed by a coroutine, so it lives only for that short delay.
	/// </summary>
	private IEnumerator IDestroy()
	{
		yield return new WaitForSeconds(0.2f);
		Destroy(gameObject);
	}
}
