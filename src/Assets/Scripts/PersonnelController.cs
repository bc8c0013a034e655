/*
 * Builds and refreshes the personnel screen for the player's faction. Show fills the labels and
 * hover tips from LanguageCollect, prints the faction's marshal, counsellor and treasurer effect
 * values, and rebuilds one PersonnelButton per faction commander inside commanderBack.
 * SelectCommander then takes an index into that commander list, highlights the matching button and
 * sets which role and banish buttons are enabled. Show must run before SelectCommander, because
 * both rely on pensonnelButtons and FactionCommanders() being in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PersonnelController : MonoBehaviour
{
	public Text menuText;

	public Text fireText;

	public Text marshalText;

	public Text counselorText;

	public Text treasurerText;

	public Text back;

	public Text effectTitle;

	public Text effectText1;

	public Text effectText2;

	public Text effectText3;

	public Text tipText;

	public RectTransform commanderBack;

	public Button banishButton;

	public Button marshalButton;

	public Button counselorButton;

	public Button treasurerButton;

	public Button backButton;

	/// <summary>
	/// Buttons created by the latest Show call, in the same order as FactionCommanders(), so a list
	/// index is also a commander index.
	/// </summary>
	public List<Button> pensonnelButtons;

	/// <summary>
	/// Index of the selected commander in FactionCommanders(), not a commander id.
	/// </summary>
	public int selectOrder;

	public void Show()
	{
		this.menuText.text = LanguageCollect.Instance.GetMenuName(114);
		this.fireText.text = LanguageCollect.Instance.GetMenuName(410);
		this.marshalText.text = LanguageCollect.Instance.GetMenuName(411);
		this.counselorText.text = LanguageCollect.Instance.GetMenuName(412);
		this.treasurerText.text = LanguageCollect.Instance.GetMenuName(413);
		this.banishButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3756));
		this.marshalButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3758));
		this.counselorButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3759));
		this.treasurerButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3757));
		this.back.text = LanguageCollect.Instance.GetMenuName(11);
		this.tipText.text = LanguageCollect.Instance.GetMenuName(414);
		this.effectTitle.text = LanguageCollect.Instance.GetMenuName(3985);
		// Every value on this screen comes from the faction that Controller.playFaction points to.
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		this.effectText1.text = LanguageCollect.Instance.GetMenuName(3982, new object[]
		{
			faction.GetMarshalEffect().ToString()
		});
		this.effectText2.text = LanguageCollect.Instance.GetMenuName(3983, new object[]
		{
			faction.GetCounsellorEffect().ToString()
		});
		this.effectText3.text = LanguageCollect.Instance.GetMenuName(3984, new object[]
		{
			faction.GetTreasurerEffect().ToString()
		});
		// A zero effect is drawn in darker grey (127) and any other value in lighter grey (180),
		// so inactive roles look dimmed.
		if (faction.GetMarshalEffect() == 0)
		{
			this.effectText1.color = new Color32(127, 127, 127, byte.MaxValue);
		}
		else
		{
			this.effectText1.color = new Color32(180, 180, 180, byte.MaxValue);
		}
		if (faction.GetCounsellorEffect() == 0)
		{
			this.effectText2.color = new Color32(127, 127, 127, byte.MaxValue);
		}
		else
		{
			this.effectText2.color = new Color32(180, 180, 180, byte.MaxValue);
		}
		if (faction.GetTreasurerEffect() == 0)
		{
			this.effectText3.color = new Color32(127, 127, 127, byte.MaxValue);
		}
		else
		{
			this.effectText3.color = new Color32(180, 180, 180, byte.MaxValue);
		}
		// Removes the buttons left by an earlier Show, so calling it again does not stack
		// duplicates.
		for (int i = this.commanderBack.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(this.commanderBack.GetChild(i).gameObject);
		}
		this.pensonnelButtons = new List<Button>();
		// The content width grows by 134 for each fleet after the first, which sets how far the
		// row can scroll.
		this.commanderBack.sizeDelta = new Vector2(134 * (faction.fleets.Count - 1), this.commanderBack.sizeDelta.y);
		// Buttons sit 134 units apart from a 2-unit inset, so the first three go at x = 2, 136 and
		// 270.
		int j = 2;
		int count = faction.FactionCommanders().Count;
		if (count > 0)
		{
			List<int> obj = faction.FactionCommanders();
			for (int k = 0; k < count; k++)
			{
				int i_ = obj[k];
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/personnelButton"));
				gameObject.transform.SetParent(this.commanderBack, false);
				gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(j, 0f);
				gameObject.GetComponent<PersonnelButton>().Show(i_);
				this.pensonnelButtons.Add(gameObject.GetComponent<Button>());
				j += 134;
			}
		}
	}

	public void SelectCommander(int order)
	{
		this.selectOrder = order;
		for (int i = 0; i < this.pensonnelButtons.Count; i++)
		{
			int order2 = i;
			this.pensonnelButtons[i].GetComponent<PersonnelButton>().Select(order2 == order);
		}
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		// Turns the selected index into a commander id, which the role checks below compare
		// against.
		int num = faction.FactionCommanders()[order];
		// A role button is disabled when the selected commander already holds that role; tip 3760
		// then replaces the usual tip for that role.
		this.counselorButton.GetComponent<CommonButton>().Enable(faction.GetCounsellor() != num);
		this.marshalButton.GetComponent<CommonButton>().Enable(faction.GetMarshal() != num);
		this.treasurerButton.GetComponent<CommonButton>().Enable(faction.GetTreasurer() != num);
		// For these two faction/commander pairs, banish is disabled and a pair-specific tip is
		// shown. Every other commander gets the normal banish tip.
		if (faction.id == 1 && num == 2)
		{
			this.banishButton.GetComponent<CommonButton>().Enable(false);
			this.banishButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5436));
		}
		else if (faction.id == 2 && num == 9)
		{
			this.banishButton.GetComponent<CommonButton>().Enable(false);
			this.banishButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5437));
		}
		else
		{
			this.banishButton.GetComponent<CommonButton>().Enable(true);
			this.banishButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3756));
		}
		if (faction.GetCounsellor() == num)
		{
			this.counselorButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3760));
		}
		else
		{
			this.counselorButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3759));
		}
		if (faction.GetMarshal() == num)
		{
			this.marshalButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3760));
		}
		else
		{
			this.marshalButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3758));
		}
		if (faction.GetTreasurer() == num)
		{
			this.treasurerButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3760));
			// Returning here keeps the normal treasurer tip from overwriting tip 3760.
			return;
		}
		this.treasurerButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3757));
	}
}
