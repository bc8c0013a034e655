/*
 * Runs the screen that moves captured units from the player faction's garage into a fleet, and
 * that disbands units already in the fleet. InitShow stores the fleet, clears both selections to
 * -1 and sets the labels, then runs Show, which rebuilds the garage grid and the fleet grid from
 * the current data. Each rebuild ends by reapplying the stored selection on its side, and
 * selecting a unit on one side clears the other side. ToRight and IDisband change the data, reset
 * their selection and rerun Show. InitShow must come first, because every other member reads
 * currentFleet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FleetGarageController : MonoBehaviour
{
  public Text menuTitle;
  public Text keepingUnitsText; //보유유닛
  public Text disbandText; //해산
  public Text backText; //뒤로
  public Text moveText; //편입
  public Text leadText; //통솔

  public PortraitController fleetPortrait;
  public Text garageTitle; //보유유닛
  public Text keeingUnitsCount; //64/75
  public Text commanderName; //지휘관 이름

  public Text leadCount; //80/120

  public RectTransform unitPanel;
  public RectTransform[] fleetUnitSolts;

  public Button moveButton; //편입
  public Button disbandButton; //해산
  public Button backButton;

  public List<Button> keepingUnitButtons = new List<Button>();
  public List<Button> fleetUnitButtons = new List<Button>();

  private Fleet currentFleet;

  public int selectLeftUnitOrder;
  public int selectRightUnitOrder;
  /// <summary>
  /// -1 is the "nothing selected" value on both sides; any index outside the button list behaves
  /// the same way.
  /// </summary>
  public IEnumerator InitShow(Fleet fleet)
  {
      currentFleet = fleet;
      selectLeftUnitOrder = -1;
      selectRightUnitOrder = -1;
      ShowText();
      yield return StartCoroutine(Show());
  }

  private void ShowText()
  {
    menuTitle.text = LanguageCollect.Instance.GetMenuName(5530); //"이동"
    keepingUnitsText.text = LanguageCollect.Instance.GetMenuName(5527); //"보유유닛"
    disbandText.text = LanguageCollect.Instance.GetMenuName(279); //"해산"
    backText.text = LanguageCollect.Instance.GetMenuName(11); //"뒤로"
    moveText.text = LanguageCollect.Instance.GetMenuName(5517); //"편입"
    leadText.text = LanguageCollect.Instance.GetMenuName(254);//"통솔"
    disbandButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3832));

  }
  public IEnumerator Show()
  {
    // ShowGarage is started without being awaited, so only ShowFleet's short wait is yielded to
    // the caller.
    StartCoroutine(ShowGarage());
    yield return StartCoroutine(ShowFleet());
  }

  /// <summary>
  /// Rebuilds the garage grid with one slot per capacity step of garageLevel, and fills the first
  /// slots with the faction's captured units in list order. The faction must own at least one
  /// planet, because planets[0] is used to build fakeFleet. That fleet only serves as the owner of
  /// the Unit objects made for hover tips.
  /// </summary>
  public IEnumerator ShowGarage()
  {
    //초기화
    for (int i = unitPanel.childCount - 1; i >= 0; i--)
    {
      Destroy(unitPanel.GetChild(i).gameObject);
    }
    Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
    Fleet fakeFleet = new Fleet(Informations.Instance.GetPlanet(faction.planets[0]));
    //보유유닛 숫자
    int maxUnitSolt = Informations.garageUnitCountTable[faction.garageLevel];
    int keepingUnit = faction.capturedUnits.Count;
    // The level is shown one-based, so garageLevel 0 displays as 1.
    garageTitle.text = LanguageCollect.Instance.GetMenuName(5519, (faction.garageLevel + 1).ToString()); //"보유유닛 차고"
    keeingUnitsCount.text = keepingUnit + " / " + maxUnitSolt;

    //보유한 유닛
    keepingUnitButtons = new List<Button>();
    // Rounds up to whole rows of five: 12 slots gives 2 rows plus 1 for the remainder, so 3 rows
    // and a panel height of 210.
    int rows = maxUnitSolt / 5;
    if (maxUnitSolt % 5 > 0)
    {
      rows++;
    }
    unitPanel.sizeDelta = new Vector2(unitPanel.sizeDelta.x, 70 * rows);
    for (int i = 0; i < maxUnitSolt; i++)
    {
      int num = i;
      GameObject back = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/capturedUnitSolt"));
      back.transform.SetParent(unitPanel, false);
      RectTransform backTransform = back.GetComponent<RectTransform>();
      // Empties the slot prefab so that it holds only the unit button added below, if any.
      for (int j = backTransform.childCount - 1; j >= 0; j--)
      {
        Destroy(backTransform.GetChild(j).gameObject);
      }

      // A button's index in keepingUnitButtons equals the unit's index in capturedUnits.
      // SelectKeepingUnit and ToRight depend on this match. Captured units beyond maxUnitSolt get
      // no button.
      if (i < keepingUnit)
      {
        GameObject unitButton = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/capturedUnitButton"));
        unitButton.transform.SetParent(backTransform, false);
        unitButton.GetComponent<CapturedUnitIconButton>().Show(faction.capturedUnits[num], true);
        unitButton.GetComponent<HoverTipController>().SetData(TipType.UnitData, new Unit(faction.capturedUnits[num].id, faction.capturedUnits[num].exp, fakeFleet, false));
        keepingUnitButtons.Add(unitButton.GetComponent<Button>());
      }
    }

    SelectKeepingUnit(selectLeftUnitOrder);
    yield return new WaitForSeconds(0.1f);
  }

  /// <summary>
  /// Shows the commander and fills up to 15 fleet slots, so fleetUnitSolts needs at least 15
  /// entries. Slots past FleetLimit are hidden, and button indexes match currentFleet.units
  /// indexes.
  /// </summary>
  public IEnumerator ShowFleet()
  {
    Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
    Commander commander = Informations.Instance.GetCommander(currentFleet.commander);

    fleetPortrait.Show(commander.portrait, true);
    // Compares the fleet's total unit cost against the commander's Military value, which caps that
    // cost in SelectKeepingUnit.
    leadCount.text = currentFleet.TotalCost + " / " + commander.Military;
    commanderName.text = LanguageCollect.Instance.GetMenuName(commander.name);

    fleetUnitButtons = new List<Button>();
    for (int i = 0; i < 15; i++)
    {
      if (i < commander.FleetLimit)
      {
        fleetUnitSolts[i].gameObject.SetActive(true);
        for (int j = fleetUnitSolts[i].childCount - 1; j >= 0; j--)
        {
          Destroy(fleetUnitSolts[i].GetChild(j).gameObject);
        }
        if (currentFleet.units.Count > i)
        {
          GameObject unitButton = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitButton"));
          unitButton.transform.SetParent(fleetUnitSolts[i], false);
          int num = i;
          unitButton.GetComponent<UnitIconButton>().Show(currentFleet.units[num], true);
          unitButton.GetComponent<HoverTipController>().SetData(TipType.UnitData, currentFleet.units[num]);
          fleetUnitButtons.Add(unitButton.GetComponent<Button>());
        }
      }
      else
      {
        fleetUnitSolts[i].gameObject.SetActive(false);
      }
    }

    SelectFleetUnit(selectRightUnitOrder);
    yield return new WaitForSeconds(0.1f);
  }

  /// <summary>
  /// Highlights only the button at num and hides the move button when num is out of range. A valid
  /// num clears the fleet-side selection; calling SelectFleetUnit(-1) does not call back here, so
  /// there is no loop.
  /// </summary>
  public void SelectKeepingUnit(int num)
  {
    int max = keepingUnitButtons.Count;
    for (int i = 0; i < max; i++)
    {
      int num2 = i;
      keepingUnitButtons[i].GetComponent<CapturedUnitIconButton>().Select(num2 == num);
    }
    selectLeftUnitOrder = num;

    moveButton.gameObject.SetActive((num >= 0 && num < max));

    Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
    Commander commander = Informations.Instance.GetCommander(currentFleet.commander);
    if (num >= 0 && num < max)
    {
      SelectFleetUnit(-1);

      CapturedUnit capturedUnit = faction.capturedUnits[num];
      UnitTypeData unitTypeData = Informations.Instance.GetUnitTypeData(capturedUnit.id);
      bool move = true;
      // Example: TotalCost 70 plus a unit cost of 15 gives 85, which is over Military 80, so the
      // move is blocked.
      if (currentFleet.TotalCost + unitTypeData.cost > commander.Military)
      {
        move = false;
        moveButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3827));
      }

      // A limit of 0 or less means the unit type has no per-fleet cap.
      if (currentFleet.HasUnitTypeNum(capturedUnit.id) >= unitTypeData.limit && unitTypeData.limit > 0)
      {
        move = false;
        moveButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3828));
      }

      // The checks run in order and each failure overwrites the tip. If both the cost check and
      // this one fail, the player sees only this message.
      if (currentFleet.units.Count >= commander.FleetLimit)
      {
        move = false;
        moveButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3829));
      }
      if (move)
      {
        moveButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5538));
      }
      moveButton.GetComponent<CommonButton>().Enable(move);
    }
  }

  /// <summary>
  /// Mirrors SelectKeepingUnit for the fleet side. Disband is shown for any valid selection, but it
  /// is enabled only when that unit's Disband value is above 0.
  /// </summary>
  public void SelectFleetUnit(int num)
  {
    int max = fleetUnitButtons.Count;
    for (int i = 0; i < max; i++)
    {
      int num2 = i;
      fleetUnitButtons[i].GetComponent<UnitIconButton>().Select(num2 == num);
    }
    selectRightUnitOrder = num;

    if (num >= 0 && num < max)
    {
      SelectKeepingUnit(-1);
      disbandButton.gameObject.SetActive(true);
      disbandButton.GetComponent<CommonButton>().Enable((currentFleet.units[num].Disband > 0));
      if (currentFleet.units[num].Disband > 0)
      {
        disbandButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3832));
      }
      else
      {
        disbandButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3833));
      }
    }
    else
    {
      disbandButton.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Reads the captured unit's id and exp before RemoveAt, since removing it first would shift the
  /// list. The new Unit is owned by currentFleet and added at the end. The selection is cleared
  /// before Show so that the rebuilt grid has nothing highlighted.
  /// </summary>
  public IEnumerator ToRight()
  {
    Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
    if (selectLeftUnitOrder >= 0 && selectLeftUnitOrder < faction.capturedUnits.Count)
    {
      currentFleet.units.Add(new Unit(faction.capturedUnits[selectLeftUnitOrder].id, faction.capturedUnits[selectLeftUnitOrder].exp, currentFleet, false));
      faction.capturedUnits.RemoveAt(selectLeftUnitOrder);
      selectLeftUnitOrder = -1;
      yield return StartCoroutine(Show());
    }
  }

  /// <summary>
  /// Removal is left to the fleet's DiscardUnit. The selection is reset before Show so that it
  /// cannot point at a shifted index.
  /// </summary>
  public IEnumerator IDisband()
  {
    Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
    if (selectRightUnitOrder >= 0 && selectRightUnitOrder < currentFleet.units.Count)
    {
      currentFleet.DiscardUnit(selectRightUnitOrder);
      selectRightUnitOrder = -1;
      yield return StartCoroutine(Show());
    }
  }
}
