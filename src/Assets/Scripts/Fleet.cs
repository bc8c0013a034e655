/*
 * Models a fleet: a commander, a faction, a list of units and map state such as position and
 * action flags. The constructors copy a fleet, build one around a commander by spending the
 * commander's Military budget on units, or create an empty garrison for a planet. The properties
 * compute supply, move, attack and range values on demand from faction policies and commander
 * talents and skills, read through Informations.Instance, so nothing is cached. The recruit,
 * discard and train methods move resources between the fleet and its faction, and for the player
 * faction they also update Informations counters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fleet
{
	public int commander;
	public int faction;
	public List<Unit> units = new List<Unit> ();
	public int lost;
	public int hateFleet;
	/// <summary>
	/// Every constructor uses (-1,-1) to mean "no position", and point, moveBackPoint and deadPoint
	/// all start there.
	/// </summary>
	public BiasPoint point = new BiasPoint(-1, -1);
	/// <summary>
	/// These are status codes; SupplyRate drops to 0 while code 4 is present.
	/// </summary>
	public List<int> status = new List<int>();
	public bool actOver;
	public MapFleetController controller;
	public BiasPoint moveBackPoint = new BiasPoint(-1, -1);
	/// <summary>
	/// The planet constructor sets this to the planet's id, and GetRecruitUnit grants recruit
	/// experience only while it is 0.
	/// </summary>
	public int fortPlanet;
	public int rebelPlanet;
	public BiasPoint deadPoint = new BiasPoint(-1, -1);
	public bool isSleep;
	public Directions dir;
	public int breedingUsed;
	/// <summary>
	/// MonthlyStrategyPoint caps its monthly gain so this never passes 100.
	/// </summary>
	public int strategyPoint;
	/// <summary>
	/// This is the faction the fleet came from, or 0 for none; CheckEnemyFleet, CheckEnemyPlanet
	/// and CheckFromFleet read it.
	/// </summary>
	public int fromFaction;

	public Fleet (Fleet fleet)
	{
		commander = fleet.commander;
		faction = fleet.faction;
		// The list is new but holds the same Unit objects as the source fleet, so changing a unit
		// affects both fleets.
		units = new List<Unit> (fleet.units);
		lost = fleet.lost;
		point = fleet.point;
		status = new List<int> (fleet.status);
		actOver = fleet.actOver;
		controller = fleet.controller;
		moveBackPoint = fleet.moveBackPoint;
		fortPlanet = fleet.fortPlanet;
		rebelPlanet = fleet.rebelPlanet;
		deadPoint = fleet.deadPoint;
		isSleep = fleet.isSleep;
		dir = fleet.dir;
		breedingUsed = fleet.breedingUsed;
		strategyPoint = fleet.strategyPoint;
		// fromFaction is not taken from the source; the copy starts with no origin faction.
		fromFaction = 0;
	}

	/// <summary>
	/// Builds a commander's fleet with the flagship first, then fills it from the budget below.
	/// This overload records the origin faction, while the bool overload always sets it to 0.
	/// </summary>
	public Fleet (int fa, int co, BiasPoint po, int rebel, int from)
	{
		commander = co;
		faction = fa;
		point = po;
		actOver = false;
		moveBackPoint = new BiasPoint(-1, -1);
		deadPoint = new BiasPoint(-1, -1);
		Commander c = Informations.Instance.GetCommander (co);
		rebelPlanet = rebel;
		status = new List<int> ();
		units = new List<Unit>{ new Unit (c.flagUnit, 0, this, true) };
		breedingUsed = 0;
		strategyPoint = 0;
		fromFaction = from;

		//生成部队
		int cost = c.Military - Informations.Instance.GetUnitTypeData (c.flagUnit).cost;
		for (int i = 0; i < 14; i++) {
			//看预算够不够
			if (cost < 3) {
				break;
			}
			// favourUnits needs 14 entries whenever the budget lasts that many passes.
			int type = c.favourUnits [i];
			List<int> fact = Informations.Instance.GetFaction (faction).buildableUnits;
			List<int> able = new List<int> ();
			for (int j = 0; j < fact.Count; j++) {
				UnitTypeData temp2 = Informations.Instance.GetUnitTypeData (fact [j]);
				int num = 0;
				// Counts copies of this type already in the fleet, the flagship included, to test
				// against the type's limit.
				for (int k = 0; k < units.Count; k++) {
					if (units [k].Mold == fact [j]) {
						num++;
					}
				}
				if (temp2.type == type && temp2.cost <= cost) {
					// A limit of 0 means no cap; a positive limit allows at most that many copies.
					if (temp2.limit == 0 || (temp2.limit > 0 && num < temp2.limit)) {
						able.Add (fact [j]);
					}
				}
			}
			if (able.Count > 0) {
				//看指挥官最喜欢什么兵种有没有
				if (c.mostFaveourUnit > 0 && able.Contains (c.mostFaveourUnit)) {
					units.Add (new Unit (c.mostFaveourUnit, 0, this, false));
					cost -= Informations.Instance.GetUnitTypeData (c.mostFaveourUnit).cost;
				}
				//没有就买喜欢的兵种中最贵的一只
				else {
					// Sorting is ascending by value, so the last entry is the highest-value
					// candidate.
					able.Sort (delegate(int x, int y) {
						int v1 = Informations.Instance.GetUnitTypeData (x).value;
						int v2 = Informations.Instance.GetUnitTypeData (y).value;
						return v1.CompareTo (v2);
					});
					int id = able [able.Count - 1];
					units.Add (new Unit (id, 0, this, false));
					cost -= Informations.Instance.GetUnitTypeData (id).cost;
				}
			}
		}

	}

	/// <summary>
	/// When fullCost is true this matches the budgeted constructor; when it is false the fleet
	/// holds only the flagship. fromFaction is always 0 here.
	/// </summary>
	public Fleet (int fa, int co, BiasPoint po, int rebel, bool fullCost)
	{
		commander = co;
		faction = fa;
		point = po;
		actOver = false;
		moveBackPoint = new BiasPoint(-1, -1);
		deadPoint = new BiasPoint(-1, -1);
		Commander c = Informations.Instance.GetCommander (co);
		rebelPlanet = rebel;
		status = new List<int> ();
		units = new List<Unit>{ new Unit (c.flagUnit, 0, this, true) };
		breedingUsed = 0;
		strategyPoint = 0;
		fromFaction = 0;
	
		if (fullCost) {
			//生成部队
			int cost = c.Military - Informations.Instance.GetUnitTypeData (c.flagUnit).cost;
			for (int i = 0; i < 14; i++) {
				//看预算够不够
				if (cost < 3) {
					break;
				}
				int type = c.favourUnits [i];
				List<int> fact = Informations.Instance.GetFaction (faction).buildableUnits;
				List<int> able = new List<int> ();
				for (int j = 0; j < fact.Count; j++) {
					UnitTypeData temp2 = Informations.Instance.GetUnitTypeData (fact [j]);
					int num = 0;
					for (int k = 0; k < units.Count; k++) {
						if (units [k].Mold == fact [j]) {
							num++;
						}
					}
					if (temp2.type == type && temp2.cost <= cost) {
						if (temp2.limit == 0 || (temp2.limit > 0 && num < temp2.limit)) {
							able.Add (fact [j]);
						}
					}
				}
				if (able.Count > 0) {
					//看指挥官最喜欢什么兵种有没有
					if (c.mostFaveourUnit > 0 && able.Contains (c.mostFaveourUnit)) {
						units.Add (new Unit (c.mostFaveourUnit, 0, this, false));
						cost -= Informations.Instance.GetUnitTypeData (c.mostFaveourUnit).cost;
					}
					//没有就买喜欢的兵种中最贵的一只
					else {
						able.Sort (delegate(int x, int y) {
							int v1 = Informations.Instance.GetUnitTypeData (x).value;
							int v2 = Informations.Instance.GetUnitTypeData (y).value;
							return v1.CompareTo (v2);
						});
						int id = able [able.Count - 1];
						units.Add (new Unit (id, 0, this, false));
						cost -= Informations.Instance.GetUnitTypeData (id).cost;
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates the garrison fleet for planet p, led by the faction officer, with an empty unit list
	/// and no map position; fortPlanet ties it to the planet.
	/// </summary>
	public Fleet (Planet p)
	{
		faction = p.faction;
		Faction f = Informations.Instance.GetFaction (faction);
		commander = f.officer;
		units = new List<Unit>();
		point = new BiasPoint(-1, -1);
		moveBackPoint = new BiasPoint(-1, -1);
		deadPoint = new BiasPoint(-1, -1);
		fortPlanet = p.id;
		breedingUsed = 0;
		strategyPoint = 0;
		fromFaction = 0;
	}

	public Fleet ()
	{
	}

	/// <summary>
	/// The breeding cap is read from the commander each time.
	/// </summary>
	public int BreedingMax {
		get {
			Commander c = Informations.Instance.GetCommander (commander);
			return c.breeding;
		}
	}

	/// <summary>
	/// Returns a supply percent from 0 to 100. It starts at 20, or at 50 for a fleet standing on a
	/// planet of its own or of a friendly faction, unless its faction status is 2. For example, a
	/// fleet inside with a +40 policy and skill 17 gets 110, which is clamped to 100.
	/// </summary>
	public int SupplyRate {
		get { 
			int total = 20;
			Faction f = Informations.Instance.GetFaction (faction);
			List<Policy> policys = f.GetAvailablePolicys ();
			Commander c = Informations.Instance.GetCommander (commander);
			bool inside = false;
			// Counting as inside needs a controller and a point the map accepts; otherwise the
			// outside branch applies.
			if (controller != null && controller.sCtrl.CheckPoint (point)) {
				Planet p = controller.sCtrl.GetStrategyPoint (point).planet;
				if (p != null) {
					if (faction == p.faction || f.CheckFriend (p.faction)) {
						inside = true;
					}
				}
			}
			if (inside && f.factionStatus != 2) {
				total = 50;
				if (policys.Count > 0) {
					for (int i = policys.Count - 1; i >= 0; i--) {
						if (policys [i].effectType == 113) {
							total += policys [i].parameter1;
						}
					}
				}
				if (c != null && c.SkillsContain(17)) {
					total += 20;
				}
			} else {
				if (policys.Count > 0) {
					for (int i = policys.Count - 1; i >= 0; i--) {
						if (policys [i].effectType == 112) {
							total += policys [i].parameter1;
						}
					}
				}
				if (c != null && c.talent == 62) {
					total += 20;
				}
				if (c != null && c.SkillsContain (18)) {
					total += 10;
				}
			}
			if (total > 100) {
				total = 100;
			}
			// This is applied after the clamp, and talent 106 is checked last, so talent 106
			// overrides even status 4.
			if (status.Contains(4)) {
				total = 0;
			}
			if (c != null && c.talent == 106) {
				total = 100;
			}

			return total;
		}
	}

	public int TotalUpKeep {
		get {
			int total = 0;
			for (int i = 0; i < units.Count; i++) {
				total += units [i].Upkeep;
			}
			// Non-player factions pay half, using integer division, so 15 becomes 7.
			if (faction != Controller.playFaction) {
				total = total / 2;
			}
			return total;
		}
	}

	public int TotalCost {
		get {
			int total = 0;
			for (int i = 0; i < units.Count; i++) {
				total += units [i].Cost;
			}
			return total;
		}
	}

	public int TotalPowerMax {
		get { 
			int total = 0;
			for (int i = 0; i < units.Count; i++) {
				total += units [i].PowerMax;
			}
			return total;
		}
	}

	public int TotalPower {
		get { 
			int total = 0;
			for (int i = 0; i < units.Count; i++) {
				total += units [i].power;
			}
			return total;
		}
	}

	public int TotalEnergyMax {
		get { 
			int total = 0;
			for (int i = 0; i < units.Count; i++) {
				total += units [i].EnergyMax;
			}
			return total;
		}
	}

	public int TotalEnergy {
		get { 
			int total = 0;
			for (int i = 0; i < units.Count; i++) {
				total += units [i].energy;
			}
			return total;
		}
	}

	/// <summary>
	/// Sums unit assault, then scales it by 1 plus 1% per matching policy parameter, plus 0.3 for
	/// talent 17 and 0.1 for skill 3, and truncates. For example, 100 with a 20 policy and talent
	/// 17 gives 150.
	/// </summary>
	public int TotalAssault {
		get { 
			int total = 0;
			for (int i = 0; i < units.Count; i++) {
				total += units [i].Assault;
			}
			double more = 1;
			List<Policy> policys = Informations.Instance.GetFaction (faction).GetAvailablePolicys ();
			if (policys.Count > 0) {
				for (int i = policys.Count - 1; i >= 0; i--) {
					if (policys [i].effectType == 115) {
						more += 0.01 * policys [i].parameter1;
					}
				}
			}
			Commander c = Informations.Instance.GetCommander (commander);
			if (c.talent == 17) {
				more += 0.3;
			}
			if (c.SkillsContain (3)) {
				more += 0.1;
			}
			total = (int)(total * more);
			return total;
		}
	}

	public int TotalBombing {
		get { 
			int total = 0;
			for (int i = 0; i < units.Count; i++) {
				total += units [i].Bombing;
			}
			double more = 1;
			Faction f = Informations.Instance.GetFaction (faction);
			List<Policy> policys = f.GetAvailablePolicys ();
			if (policys.Count > 0) {
				for (int i = policys.Count - 1; i >= 0; i--) {
					if (policys [i].effectType == 116) {
						more += 0.01 * policys [i].parameter1;
					}
				}
			}
			// Every fleet in the faction whose commander has talent 16 adds 0.15, this fleet
			// included, so bombing depends on other fleets' commanders too.
			foreach (Fleet fl in f.fleets) {
				Commander c = Informations.Instance.GetCommander (fl.commander);
				if (c.talent == 16) {
					more += 0.15;
				}
			}
			Commander comm = Informations.Instance.GetCommander (commander);
			if (comm.SkillsContain(4)) {
				more += 0.1;
			}
			total = (int)(total * more);
			return total;
		}
	}

	public bool Nuclear {
		get { 
			bool flag = false;
			for (int i = 0; i < units.Count; i++) {
				// The loop does not stop at the first match; the result is true if any unit has
				// ability 5.
				if (units [i].AblityIds.Contains (5)) {
					flag = true;
				}
			}
			return flag;
		}
	}

	public bool Plague {
		get { 
			bool flag = false;
			List<Policy> policys = Informations.Instance.GetFaction (faction).GetAvailablePolicys ();
			if (policys.Count > 0) {
				for (int i = policys.Count - 1; i >= 0; i--) {
					// A matching policy counts only while history event 44 has not happened.
					if (policys [i].effectType == 11 && !Controller.historyEvents [44]) {
						flag = true;
						break;
					}
				}
			}
			return flag;
		}
	}

	/// <summary>
	/// Adds policy parameters to the base move, plus one step per commander bonus.
	/// </summary>
	public int Move {
		get { 
			int total = Informations.fleetMoveBase;
			List<Policy> policys = Informations.Instance.GetFaction (faction).GetAvailablePolicys ();
			if (policys.Count > 0) {
				for (int i = policys.Count - 1; i >= 0; i--) {
					if (policys [i].effectType == 111) {
						total += policys [i].parameter1;
					}
				}
			}
			// Commander bonuses apply only for a positive commander id. Talents 5 and 25 are
			// alternatives, each worth one step.
			if (commander > 0) {
				Commander c = Informations.Instance.GetCommander (commander);
				if (c.talent == 5) {
					total++;
				} else if (c.talent == 25) {
					total++;
				}
				if (c.SkillsContain (45)) {
					total++;
				}
			}
			return total;
		}
	}

	/// <summary>
	/// Builds a new unit of the given type without adding it to the fleet. Garrison fleets, with a
	/// non-zero fortPlanet, always get 0 experience. Other fleets count bonus levels from policies,
	/// commander skills and the feature of the planet at point, then take experience from the
	/// type's UnitExpTable at that level minus one.
	/// </summary>
	public Unit GetRecruitUnit (int unitType)
	{
		Faction f = Informations.Instance.GetFaction (faction);
		UnitTypeData ut = Informations.Instance.GetUnitTypeData (unitType);
		int exp = 0;
		int total = 0;
		if (fortPlanet == 0) {
			List<Policy> policys = Informations.Instance.GetFaction (faction).GetAvailablePolicys ();
			if (policys.Count > 0) {
				for (int i = policys.Count - 1; i >= 0; i--) {
					if (policys [i].effectType == 42) {
						total += policys [i].parameter1;
					}
					if (policys [i].effectType == 43 && ut.kind == 1) {
						total += policys [i].parameter1;
					}
					if (policys [i].effectType == 44 && ut.kind == 2) {
						total += policys [i].parameter1;
					}
					if (policys [i].effectType == 45 && ut.organism == 1) {
						total += policys [i].parameter1;
					}
					if (policys [i].effectType == 46 && ut.organism == 2) {
						total += policys [i].parameter1;
					}
					if (policys [i].effectType == 47 && ut.type == policys [i].parameter1) {
						total += policys [i].parameter2;
					}
				}
			}
			if (commander > 0) {
				Commander c = Informations.Instance.GetCommander (commander);
				if (c.SkillsContain (51)) {
					total += 1;
				}
				if (c.SkillsContain(77) && ut.organism > 0) {
					total += 1;
				}
			}
			// This needs controller to be set. At most one feature bonus applies, because the
			// checks are chained with else-if.
			StrategyPoint sp = controller.sCtrl.GetStrategyPoint (point);
			if (sp != null && sp.planet != null) {
				if (sp.planet.feature == 17 && ut.type == 6) {
					total += 1;
				} else if (sp.planet.feature == 18 && ut.kind == 1) {
					total += 1;
				} else if (sp.planet.feature == 19 && ut.type == 5) {
					total += 1;
				} else if (sp.planet.feature == 20 && ut.type == 7) {
					total += 1;
				}
			}
			if (total > 0) {
				// For example, two bonus levels read UnitExpTable[1]; the table must be at least
				// as long as the level count.
				exp = ut.UnitExpTable [total - 1];
			}
		}
		return new Unit (unitType, exp, this, false);
	}

	/// <summary>
	/// Adds a recruited unit. With spend, a type that costs gene is paid from the faction's
	/// lifeGene only, and any other type is paid in gold and supply. Balances are not checked here.
	/// For the player faction the same amounts are also subtracted from the Informations breeding
	/// or recruit counters.
	/// </summary>
	public void RecruitUnit (int id, bool spend = true)
	{
		Faction f = Informations.Instance.GetFaction (faction);
		UnitTypeData ut = Informations.Instance.GetUnitTypeData (id);
		if (spend) {
			if (ut.BuildGene (this) > 0) {
				f.lifeGene -= ut.BuildGene (this);
				if (faction == Controller.playFaction) {
					Informations.Instance.breedingGene -= ut.BuildGene (this);
				}
			} else {
				f.gold -= ut.BuildGold (this);
				f.supply -= ut.BuildSupply (this);
				if (faction == Controller.playFaction) {
					Informations.Instance.recruitGold -= ut.BuildGold (this);
					Informations.Instance.recruitSupply -= ut.BuildSupply (this);
				}
			}
		}
		units.Add (GetRecruitUnit (id));
	}

	/// <summary>
	/// Returns 0 when the point is not on the map or holds no planet; controller must be set.
	/// </summary>
	public int GetPlanetFeature(){
		int total = 0;
		if (controller.sCtrl.CheckPoint (point)) {
			StrategyPoint sp = controller.sCtrl.GetStrategyPoint (point);
			if (sp.planet != null) {
				total = sp.planet.feature;
			}
		}
		return total;
	}

	public int GetPlanetUnitCheaperRate(){
		int total = 0;
		if (controller.sCtrl.CheckPoint (point)) {
			StrategyPoint sp = controller.sCtrl.GetStrategyPoint (point);
			if (sp.planet != null) {
				total = sp.planet.GetUnitCheaperRate ();
			}
		}
		return total;
	}

	/// <summary>
	/// id is an index into units, not a unit type. Organic units, except type 102, refund their
	/// Disband value as lifeGene, and all others refund it as supply. The refund is read before the
	/// unit is removed.
	/// </summary>
	public void DiscardUnit (int id)
	{
		Faction f = Informations.Instance.GetFaction (faction);
		if (units [id].Organism == 1 && units [id].Mold != 102) {
			f.lifeGene += units [id].Disband;
			if (faction == Controller.playFaction) {
				Informations.Instance.disbandGene += units [id].Disband;
			}
		} else {
			f.supply += units [id].Disband;
			if (faction == Controller.playFaction) {
				Informations.Instance.disbandSupply += units [id].Disband;
			}
		}
		units.RemoveAt (id);
	}

	/// <summary>
	/// Adds policy parameters to the base range, plus one for skill 17 when there is a commander.
	/// </summary>
	public int CommandRange {
		get { 
			int total = Informations.commandRange;
			List<Policy> policys = Informations.Instance.GetFaction (faction).GetAvailablePolicys ();
			if (policys.Count > 0) {
				for (int i = policys.Count - 1; i >= 0; i--) {
					if (policys [i].effectType == 108) {
						total += policys [i].parameter1;
					}
				}
			}
			if (commander > 0) {
				Commander c = Informations.Instance.GetCommander (commander);
				if (c.SkillsContain (17)) {
					total++;
				}
			}
			return total;
		}
	}

	/// <summary>
	/// Adds policy parameters to the base recovery, plus 5 each for talent 59 and skill 8.
	/// </summary>
	public int CommandRecover {
		get { 
			int total = Informations.commandRecover;
			List<Policy> policys = Informations.Instance.GetFaction (faction).GetAvailablePolicys ();
			if (policys.Count > 0) {
				for (int i = policys.Count - 1; i >= 0; i--) {
					if (policys [i].effectType == 109) {
						total += policys [i].parameter1;
					}
				}
			}
			if (commander > 0) {
				Commander c = Informations.Instance.GetCommander (commander);
				if (c.talent == 59) {
					total += 5;
				}
				if (c.SkillsContain (8)) {
					total += 5;
				}
			}
			return total;
		}
	}

	/// <summary>
	/// The cost is 100 plus the upkeep of each unit below level 6, or 0 when no unit is below level
	/// 6. A discount multiplier then applies: 1% per policy parameter, 0.5 for talent 38 and 0.2
	/// for skill 30. For example, units with upkeep 20 and 30 give 150, and a 10 policy plus talent
	/// 38 leave a multiplier of 0.4, so the cost is 60.
	/// </summary>
	public int GetTrainCost(){
		int cost = 100;
		bool any = false;
		foreach(Unit u in units){
			if (u.Level < 6) {
				any = true;
				cost += u.Upkeep;
			}
		}
		if (!any) {
			return 0;
		}
		double x = 1;
		List<Policy> policys = Informations.Instance.GetFaction (faction).GetAvailablePolicys ();
		if (policys.Count > 0) {
			for (int i = policys.Count - 1; i >= 0; i--) {
				if (policys [i].effectType == 123) {
					x -= 0.01 * policys [i].parameter1;
				}
			}
		}
		Commander c = Informations.Instance.GetCommander (commander);
		if (c.talent == 38) {
			x -= 0.5;
		}
		if (c.SkillsContain (30)) {
			x -= 0.2;
		}
		cost = (int)(cost * x);
		return cost;
	}

	public void Train()
	{
		Faction f = Informations.Instance.GetFaction (faction);
		int cost = GetTrainCost ();
		// Status 2 factions pay in lifeGene and status 1 factions in supply, each only when the
		// balance covers the cost; otherwise nothing is charged and the training below still
		// happens.
		if (f.factionStatus == 2 && f.lifeGene >= cost) {
			f.lifeGene -= cost;
			if (f.id == Controller.playFaction) {
				Informations.Instance.trainGene -= cost;
			}
		} else if (f.factionStatus == 1 && f.supply >= cost) {
			f.supply -= cost;
			if (f.id == Controller.playFaction) {
				Informations.Instance.trainSupply -= cost;
			}
		}

		double x = 1;
		Commander c = Informations.Instance.GetCommander (commander);
		List<Policy> policys = f.GetAvailablePolicys ();
		if (policys.Count > 0) {
			for (int i = policys.Count - 1; i >= 0; i--) {
				if (policys [i].effectType == 120) {
					x += 0.01 * policys [i].parameter1;
				}
				if (policys [i].effectType == 122) {
					x += 0.01 * policys [i].parameter1;
				}
			}
		}
		if (c.SkillsContain (29)) {
			x += 0.15;
		}
		if (c.SkillsContain (31)) {
			x += 0.1;
		}
		foreach (Unit u in units) {
			// Each unit gains its DestoryExp times the bonus multiplier times a random factor from
			// 0.5 to 1.0, truncated.
			u.AddExp ((int)(u.DestoryExp * x * UnityEngine.Random.Range(0.5f, 1.0f)));
		}
		c.GetCommanderExp (10);
		// Training uses up the fleet's action: it is marked done, the controller is told, and the
		// stored return point is cleared.
		actOver = true;
		controller.CheckActOver ();
		moveBackPoint = new BiasPoint (-1, -1);
	}

	public int HasUnitTypeNum(int ut){
		int total = 0;
		for (int i = 0; i < units.Count; i++) {
			if (units [i].Mold == ut) {
				total += 1;
			}
		}
		return total;
	}

	/// <summary>
	/// The monthly gain is half the commander's Intellect, by integer division, times a multiplier
	/// of 1 plus 0.2 for each fleet in the faction with talent 35, plus 0.3 for skill 28. For
	/// example, Intellect 81 gives 40, and a multiplier of 1.5 makes 60; with 70 points already
	/// stored, the gain is cut to 30.
	/// </summary>
	public int MonthlyStrategyPoint()
	{
		double m = 1;
		Faction f = Informations.Instance.GetFaction (this.faction);
		for(int i =0;i<f.fleets.Count;i++){
			Fleet fl = f.fleets [i];
			if (Informations.Instance.GetCommander (fl.commander).talent == 35) {
				m += 0.2;
			}
		}
		Commander c = Informations.Instance.GetCommander (commander);
		if (c.SkillsContain (28)) {
			m += 0.3;
		}
		int total = (int)(c.Intellect / 2 * m);
		if (total + strategyPoint > 100) {
			total = 100 - strategyPoint;
		}
		return total;
	}

	public void RemoveFocus()
	{
		// Faction ids start at 1 here, so index 0 is skipped.
		for (int i = 1; i < Informations.factionNum; i++) {
			Informations.Instance.GetFaction(i).RemoveFocusFleet(commander);
		}
	}

	//some functions taking fromFaction into account

	public bool CheckEnemyFleet(Fleet target)
	{
		// The target is an enemy only if its faction is attackable and neither fleet came from the
		// other's faction. For example, a fleet with fromFaction 3 never treats a faction 3 fleet
		// as an enemy, and that fleet never treats it as one either.
		bool flag = false;
		if (Informations.Instance.GetFaction (faction).AttackAbleFactions.Contains (target.faction)) {
			if (fromFaction == 0 || fromFaction != target.faction) {
				if (target.fromFaction == 0 || target.fromFaction != faction) {
					flag = true;
				}
			}
		}
		return flag;
	}

	public bool CheckEnemyPlanet(Planet target)
	{
		bool flag = false;
		// Only this fleet's origin is checked, since a planet has no origin faction.
		if (Informations.Instance.GetFaction (faction).AttackAbleFactions.Contains (target.faction)) {
			if (fromFaction == 0 || fromFaction != target.faction) {
				flag = true;
			}
		}
		return flag;
	}

	public bool CheckFromFleet(Fleet target)
	{
		bool flag = false;
		// Returns true when either fleet came from the other's faction; a fromFaction of 0 never
		// matches.
		if (fromFaction > 0 && fromFaction == target.faction) {
			flag = true;
		} else if (target.fromFaction > 0 && target.fromFaction == faction) {
			flag = true;
		}
		return flag;
	}
}
