/*
 * Turns the comma-separated text tables under Resources/Data into the game's data objects.
 * ReadTable turns a file into rows keyed by column name, and small helpers (Int, Bool, Float,
 * IntList, Ints, Pairs) parse each cell, throwing a FormatException that names the table and
 * column. LoadTables fills the fixed tables and sets counts such as rankNum that LoadSnr relies
 * on, so it must run before LoadSnr. The scenario, language, building-position, animation and
 * conversation loaders each replace their part of Informations.Instance. Malformed data stops
 * loading with an exception; no loader skips a bad row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the game data from the text tables in Resources/Data into Informations and LanguageCollect.
/// A table is comma separated: the first line names the columns, empty lines and lines starting
/// with '#' are skipped. Cells are integers; a list in a cell is ';'-separated, a list of pairs
/// is "a:b;c:d".
/// </summary>
public class DataLoader
{
	/// <summary>
	/// Created on the first read of Instance and reused afterwards; there is no way to reset it.
	/// </summary>
	static DataLoader instance;

	public static DataLoader Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new DataLoader();
			}
			return instance;
		}
	}

	// Fixed messages of the start screens (text ids), from Data/messages
	public LanguageSet lsMain = new LanguageSet();
	/// <summary>
	/// These start empty and are replaced by LoadLanguageData, so they only hold messages after
	/// that call.
	/// </summary>
	public LanguageSet lsPublic = new LanguageSet();
	public LanguageSet lsEditFaction = new LanguageSet();

	#region Files

	/// <summary>
	/// Resources.Load takes the path without an extension under a Resources folder; a missing asset
	/// returns null, which becomes an exception naming the file.
	/// </summary>
	static string ReadText(string name)
	{
		TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
		if (asset == null)
		{
			throw new InvalidOperationException("Missing data file Resources/Data/" + name);
		}
		return asset.text;
	}

	/// <summary>
	/// Each row is a fresh dictionary from trimmed column name to trimmed cell text, plus the
	/// "#table" entry that error messages use to name the file.
	/// </summary>
	static List<Dictionary<string, string>> ReadTable(string name)
	{
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		string[] header = null;
		// Splitting on '\n' alone is enough for files with CRLF endings, because the Trim below
		// removes the trailing '\r'.
		string[] lines = ReadText(name).Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			// Comment and blank lines are skipped before the header is chosen, so the header is
			// the first line that is neither.
			if (line.Length == 0 || line[0] == '#')
			{
				continue;
			}
			// Cells cannot contain commas, which is why lists inside a cell use ';' and ':'.
			string[] cells = line.Split(',');
			if (header == null)
			{
				header = cells;
				continue;
			}
			// A row with too few or too many cells fails the whole load. The reported number is i
			// + 1, the 1-based line in the file, skipped lines included.
			if (cells.Length != header.Length)
			{
				throw new FormatException("Data/" + name + " line " + (i + 1) + ": " + cells.Length + " cells, " + header.Length + " columns");
			}
			Dictionary<string, string> row = new Dictionary<string, string>();
			row["#table"] = name;
			for (int j = 0; j < header.Length; j++)
			{
				row[header[j].Trim()] = cells[j].Trim();
			}
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>
	/// Callers reach every column through this method, so a column missing from the header fails
	/// here with the table and column named, not with a bare KeyNotFoundException.
	/// </summary>
	static string Cell(Dictionary<string, string> row, string column)
	{
		string cell;
		if (!row.TryGetValue(column, out cell))
		{
			throw new FormatException("Data/" + row["#table"] + " has no column " + column);
		}
		return cell;
	}

	/// <summary>
	/// An empty cell is not a number and throws; optional values must be written as 0.
	/// </summary>
	static int Int(Dictionary<string, string> row, string column)
	{
		string cell = Cell(row, column);
		int value;
		if (!int.TryParse(cell, out value))
		{
			throw new FormatException("Data/" + row["#table"] + ", column " + column + ": '" + cell + "' is not a number");
		}
		return value;
	}

	/// <summary>
	/// Any non-zero integer is true; "true"/"false" text fails in Int.
	/// </summary>
	static bool Bool(Dictionary<string, string> row, string column)
	{
		return Int(row, column) != 0;
	}

	/// <summary>
	/// Parsing with the invariant culture makes "1.5" read the same on every system locale. A bad
	/// value throws float.Parse's own FormatException, which does not name the table.
	/// </summary>
	static float Float(Dictionary<string, string> row, string column)
	{
		return float.Parse(Cell(row, column), System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// An empty cell gives an empty list. A cell like "1;;2" or a trailing ';' throws, because
	/// int.Parse gets an empty string.
	/// </summary>
	static List<int> IntList(Dictionary<string, string> row, string column)
	{
		List<int> list = new List<int>();
		string cell = Cell(row, column);
		if (cell.Length == 0)
		{
			return list;
		}
		string[] parts = cell.Split(';');
		for (int i = 0; i < parts.Length; i++)
		{
			list.Add(int.Parse(parts[i].Trim()));
		}
		return list;
	}

	/// <summary>
	/// A list of exactly length numbers.
	/// </summary>
	static int[] Ints(Dictionary<string, string> row, string column, int length)
	{
		// For example, "1;2" in a column that needs 3 values fails here, so every row yields an
		// array of the same fixed length.
		List<int> list = IntList(row, column);
		if (list.Count != length)
		{
			throw new FormatException("Data/" + row["#table"] + ", column " + column + ": " + list.Count + " values, " + length + " wanted");
		}
		return list.ToArray();
	}

	/// <summary>
	/// For example, "3:10;5:20" gives [3,10] and [5,20]. A part without ':' fails on pair[1] with
	/// an IndexOutOfRangeException, and extra ':' fields are ignored.
	/// </summary>
	static List<int[]> Pairs(Dictionary<string, string> row, string column)
	{
		List<int[]> pairs = new List<int[]>();
		string cell = Cell(row, column);
		if (cell.Length == 0)
		{
			return pairs;
		}
		string[] parts = cell.Split(';');
		for (int i = 0; i < parts.Length; i++)
		{
			string[] pair = parts[i].Split(':');
			pairs.Add(new int[] { int.Parse(pair[0].Trim()), int.Parse(pair[1].Trim()) });
		}
		return pairs;
	}

	/// <summary>
	/// Returns the largest key, not the count: keys 1, 2 and 5 give 5 where Count would give 3. An
	/// empty table gives 0, and so does a table whose keys are all negative, because max starts at
	/// 0.
	/// </summary>
	static int MaxKey<T>(Dictionary<int, T> table)
	{
		int max = 0;
		foreach (int key in table.Keys)
		{
			max = Math.Max(max, key);
		}
		return max;
	}

	#endregion

	#region Fixed tables (Informations.Reset)

	/// <summary>
	/// The tables that do not change in play: units, weapons, buildings, policies, custom options, ...
	/// </summary>
	internal void LoadTables(Informations info)
	{
		// Rows are stored under their id column, so a later row with the same id replaces an
		// earlier one.
		foreach (Dictionary<string, string> row in ReadTable("unit_types"))
		{
			UnitTypeData unit = new UnitTypeData();
			unit.id = Int(row, "id");
			unit.name = Int(row, "name");
			unit.model = Int(row, "model");
			unit.baseColor = Int(row, "baseColor");
			unit.kind = Int(row, "kind");
			unit.type = Int(row, "type");
			unit.organism = Int(row, "organism");
			unit.team = Bool(row, "team");
			unit.rank = Int(row, "rank");
			// The i-th "a:b" pair fills row i of unit.weapons in cell order; rows past the listed
			// pairs keep the values UnitTypeData gives them.
			List<int[]> weapons = Pairs(row, "weapons");
			for (int i = 0; i < weapons.Count; i++)
			{
				unit.weapons[i, 0] = weapons[i][0];
				unit.weapons[i, 1] = weapons[i][1];
			}
			// Abilities are copied into the first slots of unit.ablitys in cell order; slots past
			// the list keep their initial values.
			List<int> ablitys = IntList(row, "ablitys");
			for (int i = 0; i < ablitys.Count; i++)
			{
				unit.ablitys[i] = ablitys[i];
			}
			unit.cost = Int(row, "cost");
			unit.limit = Int(row, "limit");
			unit.power = Int(row, "power");
			unit.energy = Int(row, "energy");
			unit.agile = Int(row, "agile");
			unit.vision = Int(row, "vision");
			unit.move = Int(row, "move");
			unit.assault = Int(row, "assault");
			unit.bombardment = Int(row, "bombardment");
			unit.value = Int(row, "value");
			unit.buildGold = Int(row, "buildGold");
			unit.buildSupply = Int(row, "buildSupply");
			unit.upkeepSupply = Int(row, "upkeepSupply");
			unit.disbandSupply = Int(row, "disbandSupply");
			unit.buildGene = Int(row, "buildGene");
			unit.upkeepGene = Int(row, "upkeepGene");
			unit.disbandGene = Int(row, "disbandGene");
			unit.shield = Int(row, "shield");
			info.unitTypes[unit.id] = unit;
		}

		foreach (Dictionary<string, string> row in ReadTable("weapons"))
		{
			UnitWeapon weapon = new UnitWeapon();
			weapon.id = Int(row, "id");
			weapon.name = Int(row, "name");
			weapon.info = Int(row, "info");
			weapon.damageType = Int(row, "damageType");
			weapon.rangeType = Int(row, "rangeType");
			weapon.rangeMin = Int(row, "rangeMin");
			weapon.rangeMax = Int(row, "rangeMax");
			weapon.damage = Int(row, "damage");
			weapon.hit = Int(row, "hit");
			weapon.energy = Int(row, "energy");
			weapon.target = Int(row, "target");
			weapon.effectRange = Int(row, "effectRange");
			weapon.reduceDamage = Int(row, "reduceDamage");
			weapon.shieldDurability = Int(row, "shieldDurability");
			weapon.hitEffect = Int(row, "hitEffect");
			info.unitWeapons[weapon.id] = weapon;
		}

		foreach (Dictionary<string, string> row in ReadTable("abilities"))
		{
			UnitAbility ability = new UnitAbility();
			ability.id = Int(row, "id");
			ability.name = Int(row, "name");
			ability.info = Int(row, "info");
			ability.energy = Int(row, "energy");
			ability.target = Int(row, "target");
			ability.effectRange = Int(row, "effectRange");
			ability.rangeType = Int(row, "rangeType");
			ability.range = Int(row, "range");
			ability.isAct = Bool(row, "isAct");
			info.unitAbilities[ability.id] = ability;
		}

		foreach (Dictionary<string, string> row in ReadTable("effects"))
		{
			UnitEffect effect = new UnitEffect();
			effect.id = Int(row, "id");
			effect.name = Int(row, "name");
			effect.badEffect = Bool(row, "badEffect");
			effect.endType = Int(row, "endType");
			info.unitEffects[effect.id] = effect;
		}

		foreach (Dictionary<string, string> row in ReadTable("buildings"))
		{
			Building building = new Building();
			building.id = Int(row, "id");
			building.name = Int(row, "name");
			building.info = Int(row, "info");
			building.icon = Int(row, "icon");
			building.picture = Int(row, "picture");
			building.buildingType = Int(row, "buildingType");
			building.unit = Int(row, "unit");
			building.factionSide = Int(row, "factionSide");
			building.limit = Int(row, "limit");
			building.isNeedAilen = Bool(row, "isNeedAilen");
			building.buildGold = Int(row, "buildGold");
			building.upgrade1 = Int(row, "upgrade1");
			building.upgrade2 = Int(row, "upgrade2");
			building.remove = Int(row, "remove");
			building.assaultResist = Int(row, "assaultResist");
			building.bombingResist = Int(row, "bombingResist");
			// Each of these per-level columns must hold exactly 3 values, one per building level,
			// or loading stops.
			building.defenseMax = Ints(row, "defenseMax", 3);
			building.defenseMonthly = Ints(row, "defenseMonthly", 3);
			building.growthMonthly = Ints(row, "growthMonthly", 3);
			building.oppositionMonthly = Ints(row, "oppositionMonthly", 3);
			building.goldMonthly = Ints(row, "goldMonthly", 3);
			building.supplyMonthly = Ints(row, "supplyMonthly", 3);
			building.learningMonthly = Ints(row, "learningMonthly", 3);
			building.alienMonthly = Ints(row, "alienMonthly", 3);
			building.shipProductivity = Ints(row, "shipProductivity", 3);
			building.armProductivity = Ints(row, "armProductivity", 3);
			building.tradeMonthly = Ints(row, "tradeMonthly", 3);
			building.recruitCheaper = Ints(row, "recruitCheaper", 3);
			building.vaules = Ints(row, "vaules", 3);
			building.prestigeMonthly = Int(row, "prestigeMonthly");
			building.nationOppositionMonthly = Int(row, "nationOppositionMonthly");
			building.suggestWeight = Int(row, "suggestWeight");
			building.suggestNumber = Int(row, "suggestNumber");
			info.buildings[building.id] = building;
		}
		// The building count is taken as the highest id, so gaps in the ids still leave
		// buildingNum able to cover every id in a loop running up to it.
		Informations.buildingNum = MaxKey(info.buildings);

		foreach (Dictionary<string, string> row in ReadTable("policies"))
		{
			Policy policy = new Policy();
			int tree = Int(row, "tree");
			// Policy.id holds the order within its tree, not the dictionary key built below.
			policy.id = Int(row, "order");
			policy.name = Int(row, "name");
			policy.icon = Int(row, "icon");
			policy.needTime = Int(row, "needTime");
			policy.costType = Int(row, "costType");
			policy.cost = Int(row, "cost");
			policy.pos = new Point(Int(row, "posX"), Int(row, "posY"));
			policy.effectType = Int(row, "effectType");
			policy.parameter1 = Int(row, "parameter1");
			policy.parameter2 = Int(row, "parameter2");
			// The key packs tree and order together: tree 2, order 7 gives 207. This keeps trees
			// apart only while every order is below 100.
			info.policies[tree * 100 + policy.id] = policy;
		}

		foreach (Dictionary<string, string> row in ReadTable("ranks"))
		{
			Rank rank = new Rank();
			rank.id = Int(row, "id");
			rank.name = Int(row, "name");
			rank.info = Int(row, "info");
			rank.rankType = Int(row, "rankType");
			rank.claimCost = Int(row, "claimCost");
			rank.appointCost = Int(row, "appointCost");
			rank.dismissCost = Int(row, "dismissCost");
			rank.fleetLimit = Int(row, "fleetLimit");
			rank.military = Int(row, "military");
			rank.intellect = Int(row, "intellect");
			rank.admin = Int(row, "admin");
			info.ranks[rank.id] = rank;
		}
		// rankNum is the row count, not the highest id. LoadSnr reads exactly this many imperial
		// ranks, so the ranks table must be loaded before any scenario.
		Informations.rankNum = info.ranks.Count;

		foreach (Dictionary<string, string> row in ReadTable("chip_skills"))
		{
			ChipSkill chip = new ChipSkill();
			chip.id = Int(row, "id");
			chip.name = Int(row, "name");
			chip.info = Int(row, "info");
			chip.chipType = Int(row, "chipType");
			chip.retrieve = Int(row, "retrieve");
			info.chipSkills[chip.id] = chip;
		}
		// Like buildingNum, this is the highest id, so ids need not be contiguous.
		Informations.chipSkillNum = MaxKey(info.chipSkills);

		foreach (Dictionary<string, string> row in ReadTable("talents"))
		{
			CommanderTalent talent = new CommanderTalent();
			talent.id = Int(row, "id");
			talent.name = Int(row, "name");
			talent.info = Int(row, "info");
			info.talents[talent.id] = talent;
		}

		foreach (Dictionary<string, string> row in ReadTable("strategies"))
		{
			CommanderStrategy strategy = new CommanderStrategy();
			strategy.id = Int(row, "id");
			strategy.name = Int(row, "name");
			strategy.info = Int(row, "info");
			strategy.targetType = Int(row, "targetType");
			strategy.range = Int(row, "range");
			strategy.act = Bool(row, "act");
			info.strategies[strategy.id] = strategy;
		}

		foreach (Dictionary<string, string> row in ReadTable("tactics"))
		{
			CommanderTactics tactic = new CommanderTactics();
			tactic.id = Int(row, "id");
			tactic.name = Int(row, "name");
			tactic.info = Int(row, "info");
			info.tactics[tactic.id] = tactic;
		}

		foreach (Dictionary<string, string> row in ReadTable("fleet_status"))
		{
			FleetStatus status = new FleetStatus();
			status.id = Int(row, "id");
			status.name = Int(row, "name");
			status.info = Int(row, "info");
			info.fleetStatuses[status.id] = status;
		}

		foreach (Dictionary<string, string> row in ReadTable("dialogues"))
		{
			Dialogue dialogue = new Dialogue();
			dialogue.id = Int(row, "id");
			dialogue.speaker = Int(row, "speaker");
			dialogue.dialogue = Int(row, "dialogue");
			dialogue.nextId = Int(row, "nextId");
			dialogue.type = Int(row, "type");
			dialogue.roomData = Ints(row, "roomData", 6);
			info.dialogues[dialogue.id] = dialogue;
		}

		foreach (Dictionary<string, string> row in ReadTable("collection_commanders"))
		{
			CollectionCommander collection = new CollectionCommander();
			collection.id = Int(row, "id");
			collection.commander = Int(row, "commander");
			collection.need = Int(row, "need");
			info.collectionCommanders[collection.id] = collection;
		}

		foreach (Dictionary<string, string> row in ReadTable("collection_units"))
		{
			CollectionUnit collection = new CollectionUnit();
			collection.id = Int(row, "id");
			collection.unit = Int(row, "unit");
			collection.need = Int(row, "need");
			collection.needFaction = Int(row, "needFaction");
			collection.color = Int(row, "color");
			collection.commander = Int(row, "commander");
			info.collectionUnits[collection.id] = collection;
		}

		foreach (Dictionary<string, string> row in ReadTable("collection_events"))
		{
			CollectionEvent collection = new CollectionEvent();
			collection.id = Int(row, "id");
			collection.name = Int(row, "name");
			collection.desc = Int(row, "desc");
			collection.info = Int(row, "info");
			info.collectionEvents[collection.id] = collection;
		}

		foreach (Dictionary<string, string> row in ReadTable("custom_figures"))
		{
			CustomFigure figure = new CustomFigure();
			figure.id = Int(row, "id");
			figure.portrait = Int(row, "portrait");
			figure.model = Int(row, "model");
			figure.sex = Int(row, "sex");
			figure.historyCoId = Int(row, "historyCoId");
			figure.faveourUnitFirst = Int(row, "faveourUnitFirst");
			figure.faveourUnitSecond = Int(row, "faveourUnitSecond");
			info.customFigures[figure.id] = figure;
		}
		// The custom option tables use Count as their size, so their ids are expected to run
		// without gaps.
		Informations.customFigureNum = info.customFigures.Count;

		foreach (Dictionary<string, string> row in ReadTable("custom_flags"))
		{
			CustomFlag flag = new CustomFlag();
			flag.flag = Int(row, "flag");
			flag.color = Int(row, "color");
			// The id column serves only as the dictionary key; CustomFlag, CustomSide and
			// CustomPolicy do not store it.
			info.customFlags[Int(row, "id")] = flag;
		}
		Informations.customFlagNum = info.customFlags.Count;

		foreach (Dictionary<string, string> row in ReadTable("custom_sides"))
		{
			CustomSide side = new CustomSide();
			side.name = Int(row, "name");
			side.selectText = Int(row, "selectText");
			side.side = Int(row, "side");
			side.roomStyle = Int(row, "roomStyle");
			side.fleetModel = Int(row, "fleetModel");
			side.baseFort = Int(row, "baseFort");
			side.baseUnits = IntList(row, "baseUnits");
			side.officer = Int(row, "officer");
			info.customSides[Int(row, "id")] = side;
		}
		Informations.customSideNum = info.customSides.Count;

		foreach (Dictionary<string, string> row in ReadTable("custom_policies"))
		{
			CustomPolicy policy = new CustomPolicy();
			policy.name = Int(row, "name");
			policy.policy = Int(row, "policy");
			policy.uniqueUnits = IntList(row, "uniqueUnits");
			info.customPolicies[Int(row, "id")] = policy;
		}
		Informations.customPolicyNum = info.customPolicies.Count;
	}

	#endregion

	#region Loaders called by StartInitState

	/// <summary>
	/// The texts (Data/language, tab separated) and the fixed messages of the start screens (Data/messages).
	/// </summary>
	public void LoadLanguageData()
	{
		// The whole language file goes to LanguageCollect as one string; only the messages table
		// goes through ReadTable.
		LanguageCollect.Instance.Load(ReadText("language"));
		foreach (Dictionary<string, string> row in ReadTable("messages"))
		{
			LanguageSet set = new LanguageSet();
			set.messages = IntList(row, "messages").ToArray();
			// Each row replaces one whole LanguageSet, so a set listed twice keeps its last row. A
			// set name outside the three known ones stops loading.
			switch (Cell(row, "set"))
			{
				case "main":
					lsMain = set;
					break;
				case "public":
					lsPublic = set;
					break;
				case "editFaction":
					lsEditFaction = set;
					break;
				default:
					throw new FormatException("Data/messages: unknown set " + Cell(row, "set"));
			}
		}
	}

	/// <summary>
	/// Loads the start of scenario n (Data/snr{n}_*): commanders, factions 0..factionNum-1, the
	/// selectable factions, planets, lanes, fleets, imperial ranks and the rogue commanders.
	/// </summary>
	public void LoadSnr(int n)
	{
		Informations info = Informations.Instance;
		// Every table of scenario n is read from a file named with this prefix, for example
		// "snr3_planets".
		string snr = "snr" + n + "_";

		// Each table gets a fresh collection, so loading another scenario discards the previous
		// one's commanders, factions, planets and lanes instead of merging with them.
		info.commanders = new Dictionary<int, Commander>();
		foreach (Dictionary<string, string> row in ReadTable(snr + "commanders"))
		{
			Commander commander = new Commander();
			commander.id = Int(row, "id");
			commander.name = Int(row, "name");
			commander.info = Int(row, "info");
			commander.portrait = Int(row, "portrait");
			commander.npc = Int(row, "npc");
			commander.species = Int(row, "species");
			commander.personality = Int(row, "personality");
			commander.needPrestige = Int(row, "needPrestige");
			commander.military = Int(row, "military");
			commander.intellect = Int(row, "intellect");
			commander.admin = Int(row, "admin");
			commander.talent = Int(row, "talent");
			commander.strategy = Int(row, "strategy");
			commander.tactics = Int(row, "tactics");
			commander.levelUpType = Int(row, "levelUpType");
			commander.breeding = Int(row, "breeding");
			commander.flagUnit = Int(row, "flagUnit");
			commander.mostFaveourUnit = Int(row, "mostFaveourUnit");
			commander.skills = Ints(row, "skills", 6);
			commander.favourUnits = Ints(row, "favourUnits", 14);
			commander.star = Int(row, "star");
			commander.strategySpeeking = Int(row, "strategySpeeking");
			commander.tacticsSpeaking = Int(row, "tacticsSpeaking");
			commander.exp = Int(row, "exp");
			info.commanders[commander.id] = commander;
		}
		// commanderNum is the highest commander id, as for buildings.
		Informations.commanderNum = MaxKey(info.commanders);

		info.factions = new Dictionary<int, Faction>();
		foreach (Dictionary<string, string> row in ReadTable(snr + "factions"))
		{
			Faction faction = new Faction();
			faction.id = Int(row, "id");
			faction.name = Int(row, "name");
			faction.factionSide = Int(row, "factionSide");
			faction.factionStatus = Int(row, "factionStatus");
			faction.factionFlag = Int(row, "factionFlag");
			faction.colorStyle = Int(row, "colorStyle");
			faction.roomStyle = Int(row, "roomStyle");
			faction.fleetModel = Int(row, "fleetModel");
			faction.policyId = Int(row, "policyId");
			// Both arrays get one PolicyStatus per policy, indexed by order - 1, and
			// Informations.policyNum must already be set when this runs.
			faction.policyStatus = new PolicyStatus[Informations.policyNum];
			faction.alienStudyStatus = new PolicyStatus[Informations.policyNum];
			for (int i = 0; i < Informations.policyNum; i++)
			{
				faction.policyStatus[i] = new PolicyStatus();
				faction.alienStudyStatus[i] = new PolicyStatus();
			}
			foreach (int order in IntList(row, "policies"))
			{
				// Orders in the policies column are 1-based, so order 1 marks index 0. An order of
				// 0 or above policyNum throws IndexOutOfRangeException.
				faction.policyStatus[order - 1].learned = 2;
			}
			faction.startDialogue = Int(row, "startDialogue");
			faction.battleFallDialogue = Int(row, "battleFallDialogue");
			faction.leader = Int(row, "leader");
			faction.leaderTitle = Int(row, "leaderTitle");
			faction.officer = Int(row, "officer");
			faction.prestige = Int(row, "prestige");
			faction.gold = Int(row, "gold");
			faction.supply = Int(row, "supply");
			faction.learningPoint = Int(row, "learningPoint");
			faction.alienKnowledge = Int(row, "alienKnowledge");
			faction.lifeGene = Int(row, "lifeGene");
			faction.essence = Int(row, "essence");
			faction.influence = Int(row, "influence");
			faction.mercenaryReputation = Int(row, "mercenaryReputation");
			faction.assassinReputation = Int(row, "assassinReputation");
			faction.marshal = Int(row, "marshal");
			faction.counsellor = Int(row, "counsellor");
			faction.treasurer = Int(row, "treasurer");
			faction.garageLevel = Int(row, "garageLevel");
			faction.buildableForts = IntList(row, "buildableForts");
			faction.buildableUnits = IntList(row, "buildableUnits");
			faction.suzerain = Int(row, "suzerain");
			faction.vassals = IntList(row, "vassals");
			faction.allies = IntList(row, "allies");
			faction.enemies = IntList(row, "enemies");
			// Each "faction:value" pair sets relationTable at the other faction's id; factions not
			// listed keep the value Faction starts them with.
			foreach (int[] relation in Pairs(row, "relations"))
			{
				faction.relationTable[relation[0]] = relation[1];
			}
			info.factions[faction.id] = faction;
		}
		// Ids 0..factionNum-1 must all be present, because other code indexes factions by these
		// ids. Extra ids beyond that range are accepted.
		for (int i = 0; i < Informations.factionNum; i++)
		{
			if (!info.factions.ContainsKey(i))
			{
				throw new FormatException("Data/" + snr + "factions lacks faction " + i);
			}
		}

		info.factionSelects = new Dictionary<int, FactionSelect>();
		foreach (Dictionary<string, string> row in ReadTable(snr + "faction_select"))
		{
			FactionSelect select = new FactionSelect();
			select.id = Int(row, "id");
			select.name = Int(row, "name");
			select.info = Int(row, "info");
			select.declaration = Int(row, "declaration");
			select.factionSide = Int(row, "factionSide");
			select.factionFlag = Int(row, "factionFlag");
			select.colorStyle = Int(row, "colorStyle");
			select.leader = Int(row, "leader");
			select.prestige = Int(row, "prestige");
			select.gold = Int(row, "gold");
			select.supply = Int(row, "supply");
			select.lifeGene = Int(row, "lifeGene");
			select.essence = Int(row, "essence");
			select.uniqueUnits = IntList(row, "uniqueUnits");
			select.commanders = Int(row, "commanders");
			select.planets = IntList(row, "planets");
			info.factionSelects[select.id] = select;
		}
		// Counted by rows, so selectable faction ids are expected to be contiguous.
		Informations.factionSelectNum = info.factionSelects.Count;

		info.planets = new Dictionary<int, Planet>();
		foreach (Dictionary<string, string> row in ReadTable(snr + "planets"))
		{
			Planet planet = new Planet();
			planet.id = Int(row, "id");
			planet.name = Int(row, "name");
			planet.info = Int(row, "info");
			planet.planetType = Int(row, "planetType");
			planet.feature = Int(row, "feature");
			planet.culture = Int(row, "culture");
			planet.defense = Int(row, "defense");
			planet.resistance = Int(row, "resistance");
			planet.labourPoint = Int(row, "labourPoint");
			planet.HQlevel = Int(row, "HQlevel");
			planet.faction = Int(row, "faction");
			planet.point = new BiasPoint(Int(row, "x"), Int(row, "y"));
			planet.orbitalBuilding = Ints(row, "orbitalBuilding", 6);
			planet.orbitalBuildingLevel = Ints(row, "orbitalBuildingLevel", 6);
			planet.orbitalDefense = Ints(row, "orbitalDefense", 6);
			planet.orbitalMine = Ints(row, "orbitalMine", 6);
			planet.surfaceBuilding = Ints(row, "surfaceBuilding", 9);
			planet.surfaceBuildingLevel = Ints(row, "surfaceBuildingLevel", 9);
			planet.surfaceDefense = Ints(row, "surfaceDefense", 6);
			planet.isWasteland = Bool(row, "isWasteland");
			planet.laborSetting = Int(row, "laborSetting");
			info.planets[planet.id] = planet;
			// A planet's owner must appear in the factions table, or the lookup throws
			// KeyNotFoundException. Planets join the owner's list in file order.
			info.factions[planet.faction].planets.Add(planet.id);
		}
		// planetNum is the highest planet id, not the number of rows.
		Informations.planetNum = MaxKey(info.planets);

		info.lanes = new Dictionary<int, Lane>();
		// Lanes are kept twice: by id for lookup and as a list in file order, which sets
		// spaceLaneNum.
		info.laneTable = new List<Lane>();
		foreach (Dictionary<string, string> row in ReadTable(snr + "lanes"))
		{
			Lane lane = new Lane();
			lane.id = Int(row, "id");
			lane.planet1 = Int(row, "planet1");
			lane.planet2 = Int(row, "planet2");
			info.lanes[lane.id] = lane;
			info.laneTable.Add(lane);
		}
		Informations.spaceLaneNum = info.laneTable.Count;

		// Starts empty each time, so a scenario without a rogues row loads no rogues.
		// imperialRanks, by contrast, is only set when its row is present.
		info.rogueList = new List<Rogue>();
		foreach (Dictionary<string, string> row in ReadTable(snr + "info"))
		{
			switch (Cell(row, "key"))
			{
				case "imperialRanks":
					// The values cell must hold exactly rankNum numbers, which is why the ranks
					// table must be read before this.
					info.imperialRanks = Ints(row, "values", Informations.rankNum);
					break;
				case "rogues":
					foreach (int[] rogue in Pairs(row, "values"))
					{
						// Each "a:b" pair becomes one Rogue, in the order the cell lists them.
						info.rogueList.Add(new Rogue(rogue[0], rogue[1]));
					}
					break;
				default:
					throw new FormatException("Data/" + snr + "info: unknown key " + Cell(row, "key"));
			}
		}

		// Fleets last: a fleet buys its escorts from its commander's military, which counts his rank.
		foreach (Dictionary<string, string> row in ReadTable(snr + "fleets"))
		{
			int factionId = Int(row, "faction");
			BiasPoint point = new BiasPoint(Int(row, "x"), Int(row, "y"));
			// The fleet is built from its faction, commander and map cell; fullCost is read as 0
			// or non-zero.
			Fleet fleet = new Fleet(factionId, Int(row, "commander"), point, 0, Bool(row, "fullCost"));
			// lost is set after construction, so anything the constructor derives does not see it.
			fleet.lost = Int(row, "lost");
			// The faction must already exist; AddSortFleet places the fleet among that faction's
			// fleets.
			info.factions[factionId].AddSortFleet(fleet);
		}
	}

	/// <summary>
	/// Where the buildings of each planet type stand (Data/planet_building_pos): one point a row,
	/// kind "size" gives surfaceSize (x) and battleMapSize (y).
	/// </summary>
	public void LoadPlanetBuildingPosData()
	{
		Informations info = Informations.Instance;
		// A fresh dictionary, so calling this again rebuilds the positions instead of adding
		// duplicate points.
		info.planetBuildingPos = new Dictionary<int, PlanetBuildingPos>();
		foreach (Dictionary<string, string> row in ReadTable("planet_building_pos"))
		{
			int id = Int(row, "id");
			PlanetBuildingPos pos;
			// Rows sharing an id add to one PlanetBuildingPos; the first row with a new id creates
			// it.
			if (!info.planetBuildingPos.TryGetValue(id, out pos))
			{
				pos = new PlanetBuildingPos();
				pos.id = id;
				info.planetBuildingPos[id] = pos;
			}
			int x = Int(row, "x");
			int y = Int(row, "y");
			// Points are appended in file order, so a building slot's index is its row's position
			// among rows of the same id and kind.
			switch (Cell(row, "kind"))
			{
				case "size":
					// A size row overwrites earlier size rows for the same id; the last one wins.
					pos.surfaceSize = x;
					pos.battleMapSize = y;
					break;
				case "surfaceBuilding":
					pos.surfaceBuilding.Add(new Point(x, y));
					break;
				case "surfaceDefence":
					pos.surfaceDefence.Add(new Point(x, y));
					break;
				case "surfaceSpecial":
					pos.surfaceSpecial.Add(new Point(x, y));
					break;
				case "orbitalBuilding":
					pos.orbitalBuilding.Add(new Point(x, y));
					break;
				case "orbitalFort":
					pos.orbitalFort.Add(new Point(x, y));
					break;
				case "orbitalMine":
					pos.orbitalMine.Add(new Point(x, y));
					break;
				case "orbitalReef":
					pos.orbitalReef.Add(new Point(x, y));
					break;
				default:
					throw new FormatException("Data/planet_building_pos: unknown kind " + Cell(row, "kind"));
			}
		}
	}

	/// <summary>
	/// The points where a unit model's weapons fire, it is hit, it stands in combat and shows its
	/// shield, for each facing (Data/troop_anim: model, dir S/E/N/W, kind w1/w2/hurt/combat/shield, x, y, z).
	/// </summary>
	public void LoadTroopAnimData()
	{
		Informations info = Informations.Instance;
		// Replaced as a whole, so models missing from the file have no entry afterwards.
		info.troopAnims = new Dictionary<int, TroopAnimPoint>();
		foreach (Dictionary<string, string> row in ReadTable("troop_anim"))
		{
			int model = Int(row, "model");
			TroopAnimPoint anim;
			// The first row for a model creates all twelve point lists, so a lookup of any kind
			// never finds a null list for a model present in the file.
			if (!info.troopAnims.TryGetValue(model, out anim))
			{
				anim = new TroopAnimPoint();
				anim.weapon1PointS = new List<Vector3>();
				anim.weapon1PointE = new List<Vector3>();
				anim.weapon1PointN = new List<Vector3>();
				anim.weapon1PointW = new List<Vector3>();
				anim.weapon2PointS = new List<Vector3>();
				anim.weapon2PointE = new List<Vector3>();
				anim.weapon2PointN = new List<Vector3>();
				anim.weapon2PointW = new List<Vector3>();
				anim.hurtPointS = new List<Vector3>();
				anim.hurtPointE = new List<Vector3>();
				anim.hurtPointN = new List<Vector3>();
				anim.hurtPointW = new List<Vector3>();
				info.troopAnims[model] = anim;
			}
			// Coordinates go through Float, so they use '.' as the decimal point whatever the
			// system locale.
			Vector3 p = new Vector3(Float(row, "x"), Float(row, "y"), Float(row, "z"));
			string dir = Cell(row, "dir");
			switch (Cell(row, "kind"))
			{
				case "w1":
					// Weapon and hurt rows append in file order, so a model can have several
					// points per facing; the list index follows row order.
					Points(dir, anim.weapon1PointS, anim.weapon1PointE, anim.weapon1PointN, anim.weapon1PointW).Add(p);
					break;
				case "w2":
					Points(dir, anim.weapon2PointS, anim.weapon2PointE, anim.weapon2PointN, anim.weapon2PointW).Add(p);
					break;
				case "hurt":
					Points(dir, anim.hurtPointS, anim.hurtPointE, anim.hurtPointN, anim.hurtPointW).Add(p);
					break;
				case "combat":
					// Combat and shield rows hold one point per facing, so a later row replaces an
					// earlier one. Any direction other than S, E or N falls through to W here,
					// while Points throws on it.
					switch (dir)
					{
						case "S": anim.combatDistanceS = p; break;
						case "E": anim.combatDistanceE = p; break;
						case "N": anim.combatDistanceN = p; break;
						default: anim.combatDistanceW = p; break;
					}
					break;
				case "shield":
					switch (dir)
					{
						case "S": anim.shieldPointS = p; break;
						case "E": anim.shieldPointE = p; break;
						case "N": anim.shieldPointN = p; break;
						default: anim.shieldPointW = p; break;
					}
					break;
				default:
					throw new FormatException("Data/troop_anim: unknown kind " + Cell(row, "kind"));
			}
		}
	}

	/// <summary>
	/// Picks the list for a facing letter. Only the four exact capital letters are accepted.
	/// </summary>
	static List<Vector3> Points(string dir, List<Vector3> s, List<Vector3> e, List<Vector3> n, List<Vector3> w)
	{
		switch (dir)
		{
			case "S":
				return s;
			case "E":
				return e;
			case "N":
				return n;
			case "W":
				return w;
		}
		throw new FormatException("Data/troop_anim: unknown direction " + dir);
	}

	/// <summary>
	/// Lines two commanders exchange when they meet as enemies in battle (Data/battle_conversation_enemy).
	/// </summary>
	public void LoadBattleConversationEnemyData()
	{
		// The result is a rows-by-4 array in file order, and the count is its first dimension, so
		// the two stay equal.
		Informations.Instance.battleConversationEnemyTable = ReadConversations("battle_conversation_enemy");
		Informations.battleConversationEnemyNum = Informations.Instance.battleConversationEnemyTable.GetLength(0);
	}

	/// <summary>
	/// Lines two commanders exchange when they fight side by side (Data/battle_conversation_friend).
	/// </summary>
	public void LoadBattleConversationFriendData()
	{
		Informations.Instance.battleConversationFriendTable = ReadConversations("battle_conversation_friend");
		Informations.battleConversationFriendNum = Informations.Instance.battleConversationFriendTable.GetLength(0);
	}

	static int[,] ReadConversations(string name)
	{
		List<Dictionary<string, string>> rows = ReadTable(name);
		// Columns 0..3 hold the left commander, right commander, left text and right text, in that
		// order for every row.
		int[,] table = new int[rows.Count, 4];
		for (int i = 0; i < rows.Count; i++)
		{
			table[i, 0] = Int(rows[i], "commanderL");
			table[i, 1] = Int(rows[i], "commanderR");
			table[i, 2] = Int(rows[i], "textL");
			table[i, 3] = Int(rows[i], "textR");
		}
		return table;
	}

	#endregion
}
