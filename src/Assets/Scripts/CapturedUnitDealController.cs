/*
 * Runs the two-column screen that decides what happens to captured units: units left in the left
 * column are recycled for supply, and units in the right column are kept in the faction's garage.
 * InitShow loads up to 15 pending units into the left column, sizes both grids and resets
 * selection. Clicks select one unit per column, CheckArrow shows the matching arrow, and ToLeft,
 * ToRight and LeftRight move units and redraw through Show. DoTransfer commits the result: left
 * units become supply, right units join the garage, and the pending list is emptied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CapturedUnitDealController : MonoBehaviour
{
	/// <summary>
	/// Selected index in each column, -1 when nothing is selected; the index addresses both the
	/// unit list and the button list.
	/// </summary>
	public int rightSelect = -1;
	public int leftSelect = -1;
	public Text actText;
	public Text leftTitle;
	public Text rightTitle;
	public Text moveLeft;
	public Text moveRight;
	public Text swap;
	public Text recycleTitle;
	public Button transferButtonToRight;
	public Button transferButtonToLeft;
	public Button transferButtonLeftRight;
	public Button actButton;
	public Text recycleCount;
	public RectTransform[] leftUnitSolts;
	public List<Button> leftUnitButtons;
	public Text garageTitle;
	public Text garageLimitCount;
	public RectTransform[] rightUnitSolts;
	public List<Button> rightUnitButtons;

	/// <summary>
	/// Working copies changed by the move methods; nothing reaches the faction until DoTransfer.
	/// </summary>
	private List<CapturedUnit> leftUnits = new List<CapturedUnit>();
	private List<CapturedUnit> rightUnits = new List<CapturedUnit>();
	/// <summary>
	/// Visible slot counts fixed in InitShow; Show hides every slot at or beyond them.
	/// </summary>
	private int leftGridCount;
	private int rightGridCount;

	public void InitShow()
	{
		Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
		leftUnits.Clear();
		rightUnits.Clear();
		// Capped at 15, the number of slots Show draws; pending units past the fifteenth are not
		// loaded.
		leftGridCount = playFaction.capturedUnitsTemp.Count;
		if (leftGridCount > 15)
		{
			leftGridCount = 15;
		}
		for (int i = 0; i < leftGridCount; i++)
		{
			leftUnits.Add(playFaction.capturedUnitsTemp[i]);
		}		
		// Right grid size is the garage's free room, meaning the capacity for the garage level
		// minus units already stored. For example, capacity 10 with 4 stored gives 6 slots; this
		// is also capped at 15.
		rightGridCount = Informations.garageUnitCountTable[playFaction.garageLevel] - playFaction.capturedUnits.Count;
		if (rightGridCount > 15)
		{
			rightGridCount = 15;
		}
		transferButtonToRight.gameObject.SetActive(false);
		transferButtonToLeft.gameObject.SetActive(false);
		transferButtonLeftRight.gameObject.SetActive(false);
		// Listeners are cleared so repeated InitShow calls do not stack handlers; none are added
		// again here.
		transferButtonToRight.onClick.RemoveAllListeners();
		transferButtonToLeft.onClick.RemoveAllListeners();
		transferButtonLeftRight.onClick.RemoveAllListeners();
		actButton.onClick.RemoveAllListeners();
		rightSelect = -1;
		leftSelect = -1;

		SetText();
		Show();

	}
	public void DoTransfer()
	{
		Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);

		// Supply from every left unit is added both to the faction and to the disbandSupply total.
		int totalSupply = LeftTotalSupply();
		if (totalSupply > 0)
		{
			playFaction.supply += totalSupply;
			Informations.Instance.disbandSupply += totalSupply;
		}
		for (int i = 0; i < rightUnits.Count; i++)
		{
			playFaction.capturedUnits.Add(rightUnits[i]);
		}
		playFaction.capturedUnitsTemp.Clear();
		leftUnits.Clear();
		rightUnits.Clear();
	}
	/// <summary>
	/// Sums GetSupply over the left column; returns 0 when it is empty.
	/// </summary>
	private int LeftTotalSupply()
	{
		int value = 0;
		for (int i = 0; i < leftUnits.Count; i++)
		{
			value += leftUnits[i].GetSupply();
		}
		return value;
	}
	/// <summary>
	/// Free garage room after counting units already moved right: capacity 10 with 4 stored and 2
	/// moved gives 4. At 0 or below, ToRight refuses to move a unit.
	/// </summary>
	private int RightGarageLimit()
	{
		Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
		return Informations.garageUnitCountTable[playFaction.garageLevel] - playFaction.capturedUnits.Count - rightUnits.Count;
	}
	public void Show()
	{
		// Button lists are rebuilt on every redraw so their positions line up with the unit lists.
		rightUnitButtons = new List<Button>();
		leftUnitButtons = new List<Button>();

		Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);		
		recycleCount.text = LeftTotalSupply().ToString();//物资回收量
		garageTitle.text = LanguageCollect.Instance.GetMenuName(5519, (playFaction.garageLevel+1).ToString());//车库标题
		garageLimitCount.text = (playFaction.capturedUnits.Count + rightUnits.Count) + " / " + Informations.garageUnitCountTable[playFaction.garageLevel];//车库上限

        // A fleet built from the faction's first planet is used only to create the Unit shown in
        // each hover tip, so the faction needs at least one planet.
        Fleet planeFleet = new Fleet(Informations.Instance.GetPlanet(playFaction.planets[0]));
        for (int i = 0; i < 15; i++)
		{
			//显示俘虏部队
			if (leftGridCount > i)
			{
				leftUnitSolts[i].gameObject.SetActive(true);
				for (int j = leftUnitSolts[i].childCount - 1; j >= 0; j--)
				{
					Destroy(leftUnitSolts[i].GetChild(j).gameObject);
				}
				if (leftUnits.Count > i)
				{
					GameObject capturedUnitSlot = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/capturedUnitButton"));
					capturedUnitSlot.transform.SetParent(leftUnitSolts[i], false);
					// order copies i so each click handler captures its own slot index rather than
					// the shared loop variable.
					int order = i;
					capturedUnitSlot.GetComponent<CapturedUnitIconButton>().Show(leftUnits[order], false);
					capturedUnitSlot.GetComponent<CapturedUnitIconButton>().Select(order == leftSelect);                    
                    capturedUnitSlot.GetComponent<HoverTipController>().SetData(TipType.UnitData, new Unit(leftUnits[order].id, leftUnits[order].exp, planeFleet, false));
					capturedUnitSlot.GetComponent<Button>().onClick.AddListener(() =>
					{
						StartCoroutine(ISelectLeft(order));
					});
					leftUnitButtons.Add(capturedUnitSlot.GetComponent<Button>());
				}
			}
			else
			{
				leftUnitSolts[i].gameObject.SetActive(false);
			}
		}
		//显示可搬迁到左边的部队
		for (int i = 0; i < 15; i++)
		{
			if (rightGridCount > i)
			{
				rightUnitSolts[i].gameObject.SetActive(true);
				for (int j = rightUnitSolts[i].childCount - 1; j >= 0; j--)
				{
					Destroy(rightUnitSolts[i].GetChild(j).gameObject);
				}
				if (rightUnits.Count > i)
				{
					GameObject capturedUnitSlot = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/capturedUnitButton"));
					capturedUnitSlot.transform.SetParent(rightUnitSolts[i], false);
					int order = i;
					capturedUnitSlot.GetComponent<CapturedUnitIconButton>().Show(rightUnits[order], false);
					capturedUnitSlot.GetComponent<CapturedUnitIconButton>().Select(order == rightSelect);
                    capturedUnitSlot.GetComponent<HoverTipController>().SetData(TipType.UnitData, new Unit(rightUnits[order].id, rightUnits[order].exp, planeFleet, false));
					capturedUnitSlot.GetComponent<Button>().onClick.AddListener(() =>
					{
						StartCoroutine(ISelectRight(order));
					});
					rightUnitButtons.Add(capturedUnitSlot.GetComponent<Button>());
				}
			}
			else
			{
				rightUnitSolts[i].gameObject.SetActive(false);
			}
		}

	}
	/// <summary>
	/// At most one arrow is shown, since the three conditions cannot hold together: a right-only
	/// selection moves left, a left-only selection moves right, and both selected means swap. The
	/// move-right arrow is disabled, with an explanatory tip, when the garage has no room.
	/// </summary>
	public void CheckArrow()
	{
		transferButtonToLeft.gameObject.SetActive(leftSelect < 0 && rightSelect >= 0);
		transferButtonLeftRight.gameObject.SetActive(leftSelect >= 0 && rightSelect >= 0);
		transferButtonToRight.gameObject.SetActive(leftSelect >= 0 && rightSelect < 0);
		transferButtonToRight.GetComponent<CommonButton>().Enable(RightGarageLimit() > 0);
		if (RightGarageLimit() <= 0)
		{
			transferButtonToRight.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5521));
		}
		else
		{
			transferButtonToRight.GetComponent<HoverTipController>().SetData(TipType.None);
		}
	}

	/// <summary>
	/// After the click sound and a 0.1 s wait, clicking the selected unit again clears the
	/// selection. Clicking another unit selects it and clears the highlight on every other left
	/// button.
	/// </summary>
	public IEnumerator ISelectLeft(int order)
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.1f);
		if (leftSelect == order)
		{
			leftSelect = -1;
			leftUnitButtons[order].GetComponent<CapturedUnitIconButton>().Select(false);
		}
		else
		{			
			leftSelect = order;
			for (int i = 0; i < leftUnits.Count; i++)
			{
				int forOrder = i;
				leftUnitButtons[i].GetComponent<CapturedUnitIconButton>().Select(forOrder == order);
			}
		}
		CheckArrow();
	}
	public IEnumerator ISelectRight(int order)
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.1f);
		if (rightSelect == order)
		{
			rightSelect = -1;
			rightUnitButtons[order].GetComponent<CapturedUnitIconButton>().Select(false);
		}
		else
		{
			rightSelect = order;
			for (int i = 0; i < rightUnits.Count; i++)
			{
				int forOrder = i;
				rightUnitButtons[i].GetComponent<CapturedUnitIconButton>().Select(forOrder == order);
			}
		}
		CheckArrow();
	}
	private void SetText()
	{
		actText.text = LanguageCollect.Instance.GetMenuName(282);
		leftTitle.text = LanguageCollect.Instance.GetMenuName(5515);
		rightTitle.text = LanguageCollect.Instance.GetMenuName(5516);
		moveLeft.text = LanguageCollect.Instance.GetMenuName(572);
		moveRight.text = LanguageCollect.Instance.GetMenuName(572);
		swap.text = LanguageCollect.Instance.GetMenuName(3691);
		recycleTitle.text = LanguageCollect.Instance.GetMenuName(5518);
	}
	/// <summary>
	/// Only acts when just a right unit is selected; the unit is appended to the end of the left
	/// list and both columns are redrawn.
	/// </summary>
	public void ToLeft()
	{
		if (leftSelect < 0 && rightSelect >= 0)
		{
			CapturedUnit moveUnit = rightUnits[rightSelect];
			rightUnits.Remove(moveUnit);
			leftUnits.Add(moveUnit);
			rightSelect--;
			Show();
		}
	}
	public void ToRight()
	{
		if (leftSelect >= 0 && rightSelect < 0 && RightGarageLimit() > 0)
		{
			CapturedUnit moveUnit = leftUnits[leftSelect];
			leftUnits.Remove(moveUnit);
			rightUnits.Add(moveUnit);
			leftSelect--;
			Show();
		}
	}
	/// <summary>
	/// The swap removes both selected units and appends each to the end of the other list, so
	/// neither keeps its slot position.
	/// </summary>
	public void LeftRight()
	{
		if (leftSelect >= 0 && rightSelect >= 0)
		{
			CapturedUnit leftUnit = leftUnits[leftSelect];
			CapturedUnit rightUnit= rightUnits[rightSelect];
			leftUnits.Remove(leftUnit);
			rightUnits.Remove(rightUnit);
			rightUnits.Add(leftUnit);
			leftUnits.Add(rightUnit);
			leftSelect--;
			rightSelect--;
			Show();
		}
	}

}
