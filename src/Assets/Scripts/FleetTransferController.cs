/*
 * Runs a screen for moving units between two fleets of the player's faction, picked by the
 * commander ids held in the strategy controller. InitFleet copies each fleet's units into working
 * lists, and ToLeft, ToRight and LeftRight edit only those lists, each calling Show to rebuild the
 * slot icons, cost totals and warning messages. SelectLeft and SelectRight track one chosen index
 * per side, and CheckArrow shows the move buttons that fit that choice. DoTransfer writes the
 * working lists back into the fleets, so the fleets do not change until it is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FleetTransferController : MonoBehaviour {
	public Text menuTitle;

	public Text actText;
	public Text backText;

	public Text leftLeadText;
	public Text rightLeadText;

	public Text moveLeft;
	public Text moveRight;
	public Text swap;

	public Button transferButtonToRight;
	public Button transferButtonToLeft;
	public Button transferButtonLeftRight;

	public Button actButton;
	public Button backButton;

	public PortraitController leftPortrait;
	public Text leftName;
	public Text leftLeadCount;
	/// <summary>
	/// Show indexes entries 0 to 14 here, so fifteen slot containers per side are expected.
	/// </summary>
	public RectTransform[] leftUnitSolts;
	/// <summary>
	/// Rebuilt by each Show call, with one button per unit that fits a visible slot, in slot order,
	/// so button i belongs to leftUnits[i].
	/// </summary>
	public List<Button> leftUnitButtons;

	public RectTransform leftMessagePanel;

	public PortraitController rightPortrait;
	public Text rightName;
	public Text rightLeadCount;
	public RectTransform[] rightUnitSolts;
	public List<Button> rightUnitButtons;

	public RectTransform rightMessagePanel;


	public StrategyController sCtrl;

	/// <summary>
	/// The two fleets being edited, found by InitFleet; their own unit lists stay untouched until
	/// DoTransfer.
	/// </summary>
	private Fleet leftAct;
	private Fleet rightAct;

	/// <summary>
	/// Selected unit index per side, where -1 means none. Index 0 can be highlighted, but every
	/// move check needs a value above 0, so the unit in slot 0 never moves.
	/// </summary>
	public int rightSelect = -1;
	public int leftSelect = -1;

	/// <summary>
	/// Working copies of each fleet's units; every move edits these, not the fleets.
	/// </summary>
	List<Unit> leftUnits = new List<Unit> ();
	List<Unit> rightUnits = new List<Unit> ();

	public void InitFleet () {
		Faction f = Informations.Instance.GetFaction (Controller.playFaction);
		// A fleet matching neither commander id is skipped, and a fleet whose commander matches
		// the left id is never taken as the right one.
		for (int i = 0; i < f.fleets.Count; i++) {
			if (f.fleets[i].commander == sCtrl.leftFleetId) {
				leftAct = f.fleets [i];
			} else if (f.fleets[i].commander == sCtrl.rightFleetId) {
				rightAct = f.fleets [i];
			}
		}

		// The lists are copied, not shared, so moves leave the fleets unchanged until DoTransfer.
		leftUnits.Clear ();
		rightUnits.Clear ();
		for (int i = 0; i < leftAct.units.Count; i++) {
			leftUnits.Add (leftAct.units [i]);
		}
		for (int i = 0; i < rightAct.units.Count; i++) {
			rightUnits.Add (rightAct.units [i]);
		}

		// Start with no selection, so all move buttons are hidden and confirm stays disabled until
		// Show judges both sides.
		transferButtonToRight.gameObject.SetActive (false);
		transferButtonToLeft.gameObject.SetActive (false);
		transferButtonLeftRight.gameObject.SetActive (false);
		actButton.GetComponent<CommonButton> ().Enable (false);
		rightSelect = -1;
		leftSelect = -1;
		Show ();
	}

	/// <summary>
	/// Replaces each fleet's units with its working list and points every unit's fleet reference at
	/// its new owner, so moved units no longer name the old fleet.
	/// </summary>
	public void DoTransfer () {
		leftAct.units.Clear ();
		rightAct.units.Clear ();
		for (int i = 0; i < leftUnits.Count; i++) {
			leftUnits[i].fleet = leftAct;
			leftAct.units.Add (leftUnits[i]);
		}
		for (int i = 0; i < rightUnits.Count; i++) {
			rightUnits[i].fleet = rightAct;
			rightAct.units.Add (rightUnits[i]);
		}
	}

	/// <summary>
	/// Sums Cost over the left working list; an empty side gives 0.
	/// </summary>
	int LeftTotalCost () {
		int r = 0;
		for (int i = 0; i < leftUnits.Count; i++) {
			r += leftUnits [i].Cost;
		}
		return r;
	}

	int RightTotalCost () {
		int r = 0;
		for (int i = 0; i < rightUnits.Count; i++) {
			r += rightUnits [i].Cost;
		}
		return r;
	}

	/// <summary>
	/// Redraws the whole screen from the working lists and current selections, then decides whether
	/// the transfer may be confirmed.
	/// </summary>
	public void Show () {
		// New lists on each call keep button indexes in step with the freshly built icons.
		rightUnitButtons = new List<Button> ();
		leftUnitButtons = new List<Button> ();
		SetText ();
		Commander c = Informations.Instance.GetCommander (leftAct.commander);
		leftPortrait.Show (c.portrait, true);
		leftName.text = LanguageCollect.Instance.GetMenuName (c.name);
		leftLeadCount.text = LeftTotalCost().ToString() + " / " + c.Military.ToString ();
		int i;
		// Slots below the commander's FleetLimit are shown and emptied, and the rest are hidden.
		// With FleetLimit 4 and 2 units, slots 0 and 1 get icons, slots 2 and 3 stay empty, and
		// slots 4 to 14 are hidden.
		for (i = 0; i < 15; i++) {
			if (i < c.FleetLimit) {
				leftUnitSolts [i].gameObject.SetActive (true);
				// Clears the icons left in this slot by the previous Show.
				for (int j = leftUnitSolts [i].childCount - 1; j >= 0; j--) {
					Destroy (leftUnitSolts[i].GetChild (j).gameObject);
				}
				if (leftUnits.Count > i) {
					GameObject unit = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/unitButton"));
					unit.transform.SetParent (leftUnitSolts [i], false);
					// An icon is highlighted when its index equals the stored selection, so a
					// selection survives the redraw.
					int order = i;
					unit.GetComponent<UnitIconButton> ().Show (leftUnits [order], true);
					unit.GetComponent<UnitIconButton> ().Select ((order == leftSelect));
					unit.GetComponent<HoverTipController> ().SetData (TipType.UnitData, leftUnits [order]);
					leftUnitButtons.Add (unit.GetComponent<Button> ());
				}
			} else {
				leftUnitSolts [i].gameObject.SetActive (false);
			}
		}
		c = Informations.Instance.GetCommander (rightAct.commander);
		rightPortrait.Show (c.portrait, true);
		rightName.text = LanguageCollect.Instance.GetMenuName (c.name);
		rightLeadCount.text = RightTotalCost ().ToString() + " / " + c.Military.ToString ();
		for (i = 0; i < 15; i++) {
			if (i < c.FleetLimit) {
				rightUnitSolts [i].gameObject.SetActive (true);
				for (int j = rightUnitSolts [i].childCount - 1; j >= 0; j--) {
					Destroy (rightUnitSolts[i].GetChild (j).gameObject);
				}
				if (rightUnits.Count > i) {
					GameObject unit = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/unitButton"));
					unit.transform.SetParent (rightUnitSolts [i], false);
					int order = i;
					unit.GetComponent<UnitIconButton> ().Show (rightUnits [order], true);
					unit.GetComponent<UnitIconButton> ().Select ((order == rightSelect));
					unit.GetComponent<HoverTipController> ().SetData (TipType.UnitData, rightUnits [order]);
					rightUnitButtons.Add (unit.GetComponent<Button> ());
				}
			} else {
				rightUnitSolts [i].gameObject.SetActive (false);
			}
		}

		for (int j = leftMessagePanel.childCount - 1; j >= 0; j--) {
			Destroy (leftMessagePanel.GetChild (j).gameObject);
		}
		for (int j = rightMessagePanel.childCount - 1; j >= 0; j--) {
			Destroy (rightMessagePanel.GetChild (j).gameObject);
		}

		// Set once the left side breaks any rule; a side that breaks none gets a single OK message
		// instead.
		bool cents = false;

		// Total cost above the commander's Military breaks a rule: costs 3, 4 and 5 against
		// Military 10 give 12 > 10.
		if (LeftTotalCost () > Informations.Instance.GetCommander (leftAct.commander).Military) {
			cents = true;
			GameObject transferMessage = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/transferMessage"));
			transferMessage.transform.SetParent (leftMessagePanel, false);
			transferMessage.GetComponent<Text> ().text = LanguageCollect.Instance.GetMenuName (3305);
		}

		// Counts units per Mold, only for units with Limit above 0 and starting at index 1, so the
		// unit in slot 0 is never counted.
		Dictionary<int, int> leftType = new Dictionary<int, int> ();
		for (i = 1; i < leftUnits.Count; i++) {
			if (leftUnits[i].Limit > 0) {
				int type = leftUnits [i].Mold;
				if (leftType.ContainsKey (type)) {
					leftType [type]++;
				} else {
					leftType.Add (type, 1);
				}
			}
		}
		if (leftType.Count > 0) {
			foreach (int type in leftType.Keys) {
				UnitTypeData data = Informations.Instance.GetUnitTypeData (type);
				// A type breaks the rule when its count exceeds the type's limit, e.g. three units
				// of a type with limit 2. A limit of 1 uses a separate message that takes only the
				// name.
				if (data.limit < leftType[type]) {
					cents = true;
					string name = LanguageCollect.Instance.GetMenuName (data.name);
					GameObject transferMessage = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/transferMessage"));
					transferMessage.transform.SetParent (leftMessagePanel, false);
					string messageStr = LanguageCollect.Instance.GetMenuName (3307, data.limit.ToString (), name);
					if (data.limit == 1) {
						messageStr = LanguageCollect.Instance.GetMenuName (3306, name);
					}
					transferMessage.GetComponent<Text> ().text = messageStr;
				}
			}
		}
		if (cents == false) {
			GameObject transferMessage = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/transferMessage"));
			transferMessage.transform.SetParent (leftMessagePanel, false);
			transferMessage.GetComponent<Text> ().text = LanguageCollect.Instance.GetMenuName (3304);
		}

		// The right side goes through the same cost and type checks, with its own flag and panel.
		bool rents = false;

		if (RightTotalCost () > Informations.Instance.GetCommander (rightAct.commander).Military) {
			rents = true;
			GameObject transferMessage = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/transferMessage"));
			transferMessage.transform.SetParent (rightMessagePanel, false);
			transferMessage.GetComponent<Text> ().text = LanguageCollect.Instance.GetMenuName (3305);
		}

		Dictionary<int, int> rightType = new Dictionary<int, int> ();
		for (i = 1; i < rightUnits.Count; i++) {
			if (rightUnits [i].Limit > 0) {
				int type = rightUnits [i].Mold;
				if (rightType.ContainsKey (type)) {
					rightType [type]++;
				} else {
					rightType.Add (type, 1);
				}
			}
		}
		if (rightType.Count > 0) {
			foreach (int type in rightType.Keys) {
				UnitTypeData data = Informations.Instance.GetUnitTypeData (type);
				if (data.limit < rightType[type]) {
					rents = true;
					string name = LanguageCollect.Instance.GetMenuName (data.name);
					GameObject transferMessage = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/transferMessage"));
					transferMessage.transform.SetParent (rightMessagePanel, false);
					string messageStr = LanguageCollect.Instance.GetMenuName (3307, data.limit.ToString (), name);
					if (data.limit == 1) {
						messageStr = LanguageCollect.Instance.GetMenuName (3306, name);
					}
					transferMessage.GetComponent<Text> ().text = messageStr;
				}
			}
		}
		if (rents == false) {
			GameObject transferMessage = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/transferMessage"));
			transferMessage.transform.SetParent (rightMessagePanel, false);
			transferMessage.GetComponent<Text> ().text = LanguageCollect.Instance.GetMenuName (3304);
		}

		// Confirm is enabled only when neither side breaks a rule, and its hover text changes to
		// match.
		actButton.GetComponent<CommonButton> ().Enable (cents == false && rents == false);

		if (cents == false && rents == false) {
			actButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3799));
		} else {
			actButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3802));
		}
	}

	/// <summary>
	/// Shows each move button only under the same conditions ToLeft, LeftRight and ToRight test
	/// before acting.
	/// </summary>
	public void CheckArrow () {
		transferButtonToLeft.gameObject.SetActive (leftSelect <= 0 && rightSelect > 0 && leftUnits.Count < Informations.Instance.GetCommander(leftAct.commander).FleetLimit);
		transferButtonLeftRight.gameObject.SetActive (leftSelect > 0 && rightSelect > 0);
		transferButtonToRight.gameObject.SetActive (leftSelect > 0 && rightSelect <= 0 && rightUnits.Count < Informations.Instance.GetCommander(rightAct.commander).FleetLimit);
	}

	/// <summary>
	/// Clicking the selected index clears it; any other index becomes the selection, and every left
	/// icon is re-highlighted.
	/// </summary>
	public void SelectLeft (int order) {
		if (leftSelect == order) {
			leftSelect = -1;
			leftUnitButtons [order].GetComponent<UnitIconButton> ().Select (false);
		} else {
			leftSelect = order;
			for (int i = 0; i < leftUnits.Count; i++) {
				int ord = i;
				leftUnitButtons [i].GetComponent<UnitIconButton> ().Select ((ord == order));
			}
		}
		CheckArrow ();
	}

	public void SelectRight (int order) {
		if (rightSelect == order) {
			rightSelect = -1;
			rightUnitButtons [order].GetComponent<UnitIconButton> ().Select (false);
		} else {
			rightSelect = order;
			for (int i = 0; i < rightUnits.Count; i++) {
				int ord = i;
				rightUnitButtons [i].GetComponent<UnitIconButton> ().Select ((ord == order));
			}
		}
		CheckArrow ();
	}

	/// <summary>
	/// Fills the fixed labels and hover tips from the language table; both sides share the same
	/// texts.
	/// </summary>
	void SetText () {
		menuTitle.text = LanguageCollect.Instance.GetMenuName (281);

		actText.text = LanguageCollect.Instance.GetMenuName (282);
		backText.text = LanguageCollect.Instance.GetMenuName (11);

		leftLeadText.text = LanguageCollect.Instance.GetMenuName (254);
		rightLeadText.text = LanguageCollect.Instance.GetMenuName (254);

		moveLeft.text = LanguageCollect.Instance.GetMenuName (572);
		moveRight.text = LanguageCollect.Instance.GetMenuName (572);
		swap.text = LanguageCollect.Instance.GetMenuName (3691);

		leftLeadText.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3797));
		rightLeadText.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3797));

		backButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3798));
		actButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3799));

		transferButtonToLeft.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3800));
		transferButtonToRight.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3800));
		transferButtonLeftRight.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3801));
	}

	/// <summary>
	/// Moves the selected right unit to the end of the left list if the left side is below its
	/// FleetLimit. The selection steps back one: with right units A, B and C and C selected, C
	/// moves left and B becomes selected. Remove drops the first matching reference.
	/// </summary>
	public void ToLeft () {
		if (leftSelect <= 0 && rightSelect > 0 && leftUnits.Count < Informations.Instance.GetCommander(leftAct.commander).FleetLimit) {
			Unit tunit = rightUnits [rightSelect];
			rightUnits.Remove (tunit);
			leftUnits.Add (tunit);
			rightSelect--;
			Show ();
		}
	}

	/// <summary>
	/// Mirror of ToLeft: the selected left unit goes to the end of the right list if the right side
	/// has room.
	/// </summary>
	public void ToRight () {
		if (leftSelect > 0 && rightSelect <= 0 && rightUnits.Count < Informations.Instance.GetCommander(rightAct.commander).FleetLimit) {
			Unit tunit = leftUnits [leftSelect];
			leftUnits.Remove (tunit);
			rightUnits.Add (tunit);
			leftSelect--;
			Show ();
		}
	}

	/// <summary>
	/// Each unit is appended to the end of the other list rather than taking the other's slot, and
	/// both selections step back one.
	/// </summary>
	public void LeftRight () {
		if (leftSelect > 0 && rightSelect > 0) {
			Unit ltunit = leftUnits [leftSelect];
			Unit rtunit = rightUnits [rightSelect];
			leftUnits.Remove (ltunit);
			rightUnits.Remove (rtunit);
			rightUnits.Add (ltunit);
			leftUnits.Add (rtunit);
			leftSelect--;
			rightSelect--;
			Show ();
		}
	}

}
