/*
 * Draws one commander chip slot in one of three states and tracks its selection highlight. An
 * empty slot is either open, when the commander's star rating meets that slot's requirement, or
 * locked, showing the star level needed. A filled slot shows the chip's icon, name and skill hover
 * tip. Select switches the slot's sprites and animators between normal and selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChipSlotButton : MonoBehaviour
{
	public ImageController chip;
	public GameObject lockedPic;
	public Image slotImage;
	public Image textBackImage;
	public Sprite slotNormal;
	public Sprite slotSelect;
	public Sprite textBackNormal;
	public Sprite textBackSelect;
	public Text chipName;
	public RectTransform starBack;
	public Text unlockedText;

	private bool isSelect;
	public void Show(Commander co, int slotId)
	{
		if (co.skills[slotId] == 0)//if skill not exists
		{
			chip.gameObject.SetActive(false);

			//星级解锁
			for (int i = starBack.childCount - 1; i >= 0; i--)
			{
				Destroy(starBack.GetChild(i).gameObject);
			}
			// The requirement comes from commanderChipTable by slot index. For example, a slot
			// needing 3 stars opens once co.star is 3 or more, and until then the locked view
			// loads the star3 prefab.
			int needStar = Informations.commanderChipTable[slotId];
			if (needStar <= co.star)
			{
				lockedPic.SetActive(false);
				chipName.gameObject.SetActive(true);
				starBack.gameObject.SetActive(false);
				unlockedText.gameObject.SetActive(false);
				chipName.text = LanguageCollect.Instance.GetMenuName(3309);
				GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3834));						
			}
			else
			{
				lockedPic.SetActive(true);
				chipName.gameObject.SetActive(false);
				starBack.gameObject.SetActive(true);
				unlockedText.gameObject.SetActive(true);
				GameObject starIcon = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Star/star" + needStar));
				starIcon.transform.SetParent(starBack, false);
				unlockedText.text = LanguageCollect.Instance.GetMenuName(3308);
				GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3852));				
			}

		}
		else
		{
			chip.gameObject.SetActive(true);
			lockedPic.SetActive(false);
			chipName.gameObject.SetActive(true);
			starBack.gameObject.SetActive(false);
			unlockedText.gameObject.SetActive(false);
			ChipSkill skill = Informations.Instance.GetChipSkill(co.skills[slotId]);			
			chip.Show(skill.chipType);
			chipName.text = LanguageCollect.Instance.GetMenuName(skill.name);
			GetComponent<HoverTipController>().SetData(TipType.Skill, skill.id);			
		}
	}

	public void Select(bool s)
	{
		isSelect = s;
		CheckSelect();
	}
	private void CheckSelect()
	{
		// The slot and text-back animators run only while the slot is selected.
		if (isSelect)
		{
			slotImage.sprite = slotSelect;
			textBackImage.sprite = textBackSelect;
			slotImage.GetComponent<Animator>().enabled = true;
			textBackImage.GetComponent<Animator>().enabled = true;
		}
		else
		{
			slotImage.sprite = slotNormal;
			textBackImage.sprite = textBackNormal;
			slotImage.GetComponent<Animator>().enabled = false;
			textBackImage.GetComponent<Animator>().enabled = false;
		}
	}
}
