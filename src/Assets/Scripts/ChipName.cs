/*
 * Shows a chip's type icon and localized name, and stores the chip id in a public field.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChipName : MonoBehaviour
{
	public ImageController icon;
	public Text chipName;
	public int id;
	public void Show(int chipId)
	{
		id = chipId;
		ChipSkill chip = Informations.Instance.GetChipSkill(id);
		icon.Show(chip.chipType);
		chipName.text = LanguageCollect.Instance.GetMenuName(chip.name);
	}
}
