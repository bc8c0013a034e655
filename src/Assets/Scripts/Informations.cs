using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world database: the fixed tables (units, weapons, buildings, policies, ...), the scenario
/// (factions, planets, commanders, fleets) and the campaign counters.
/// Reset() makes a new one and loads the fixed tables; DataLoader.LoadSnr loads a scenario into it.
/// Lookups return null for an id the tables lack.
/// </summary>
public class Informations
{
	public static Informations Instance { get; private set; }

	// Fixed by the code
	public static int factionNum = 41;
	public static int policyNum = 24;
	public static int saveSoltNum = 6;

	// Set from the tables when they load
	public static int planetNum;
	public static int commanderNum;
	public static int rankNum;
	public static int buildingNum;
	public static int spaceLaneNum;
	public static int factionSelectNum;
	public static int chipSkillNum;
	public static int customFigureNum;
	public static int customFlagNum;
	public static int customSideNum;
	public static int customPolicyNum;
	public static int battleConversationEnemyNum;
	public static int battleConversationFriendNum;

	// Controller sizes its collection records with these before any table loads
	public static int commanderCollectionCount = 6;
	public static int unitCollectionCount = 6;
	public static int eventCollectionCount = 50;

	// Calendar: year = month / 12 + beginYear
	public static int beginYear = 3040;

	// Commander growth: experience for each star, the star each chip slot opens at
	public static int[] commanderStarTable = new int[] { 0, 100, 250, 450, 700, 1000, 1400, 1900, 2500, 3200 };
	public static int[] commanderChipTable = new int[] { 1, 2, 4, 6, 8, 10 };

	// Rover garage: units kept, and cost of the next level
	public static int[] garageUnitCountTable = new int[] { 5, 8, 11, 15, 20, 26, 33, 41, 50 };
	public static int[] garageLevelUpTable = new int[] { 1000, 2000, 3000, 4500, 6000, 8000, 10000, 13000, 16000 };

	// Swap-palette textures, one per colour style
	public static Texture2D[] factionTextures = new Texture2D[32];

	// Where the alien invasion enters the 150x75 map, by Controller.alienDirection (south, east, north, west)
	public static Vector2[] alienInvadePoint = new Vector2[] { new Vector2(66, 14), new Vector2(96, 36), new Vector2(66, 58), new Vector2(36, 36) };

	// Economy
	public static int baseGold = 100;
	public static int baseSupply = 100;
	public static int baseGene = 50;
	public static int baseSalary = 10;
	public static int ChangeCapitalCostBase = 500;
	public static int ChangeCapitalCostAdd = 250;
	public static int removeChipCost = 100;
	public static int makeBioChipCost = 200;
	public static int makeSkillChipCost = 300;
	public static int winPrestige = 10;
	public static int failPrestige = 10;
	public static int strategySkillExp = 20;
	public static int strategySkillSuccessExp = 50;
	public static double AIAutoUnitExp = 0.1;

	// Strategy map
	public static int fleetMoveBase = 4;
	public static int commandRange = 2;
	public static int commandRecover = 10;

	// Battle
	public static int baseMorale = 100;
	public static int mapWeaponMorale = 10;
	public static int backHitMorale = 10;
	public static int sideHitMorale = 5;
	public static int flagFallMorale = 30;
	public static int baseCaptureRate = 20;
	public static int baseAutoCaptureRate = 10;
	public static int tacticsCost = 100;
	public static int tacticsCostAdd = 20;
	public static int tacticsAutoAdd = 10;
	public static int battleTurnLimit = 30;
	public static int radarRange = 4;

	// Fixed tables
	internal Dictionary<int, UnitTypeData> unitTypes = new Dictionary<int, UnitTypeData>();
	internal Dictionary<int, UnitWeapon> unitWeapons = new Dictionary<int, UnitWeapon>();
	internal Dictionary<int, UnitAbility> unitAbilities = new Dictionary<int, UnitAbility>();
	internal Dictionary<int, UnitEffect> unitEffects = new Dictionary<int, UnitEffect>();
	internal Dictionary<int, Building> buildings = new Dictionary<int, Building>();
	internal Dictionary<int, Policy> policies = new Dictionary<int, Policy>();
	internal Dictionary<int, Rank> ranks = new Dictionary<int, Rank>();
	internal Dictionary<int, ChipSkill> chipSkills = new Dictionary<int, ChipSkill>();
	internal Dictionary<int, CommanderTalent> talents = new Dictionary<int, CommanderTalent>();
	internal Dictionary<int, CommanderStrategy> strategies = new Dictionary<int, CommanderStrategy>();
	internal Dictionary<int, CommanderTactics> tactics = new Dictionary<int, CommanderTactics>();
	internal Dictionary<int, FleetStatus> fleetStatuses = new Dictionary<int, FleetStatus>();
	internal Dictionary<int, Dialogue> dialogues = new Dictionary<int, Dialogue>();
	internal Dictionary<int, CollectionCommander> collectionCommanders = new Dictionary<int, CollectionCommander>();
	internal Dictionary<int, CollectionUnit> collectionUnits = new Dictionary<int, CollectionUnit>();
	internal Dictionary<int, CollectionEvent> collectionEvents = new Dictionary<int, CollectionEvent>();
	internal Dictionary<int, CustomFigure> customFigures = new Dictionary<int, CustomFigure>();
	internal Dictionary<int, CustomFlag> customFlags = new Dictionary<int, CustomFlag>();
	internal Dictionary<int, CustomSide> customSides = new Dictionary<int, CustomSide>();
	internal Dictionary<int, CustomPolicy> customPolicies = new Dictionary<int, CustomPolicy>();
	internal Dictionary<int, TroopAnimPoint> troopAnims = new Dictionary<int, TroopAnimPoint>();
	internal Dictionary<int, PlanetBuildingPos> planetBuildingPos = new Dictionary<int, PlanetBuildingPos>();

	// Scenario
	internal Dictionary<int, Faction> factions = new Dictionary<int, Faction>();
	internal Dictionary<int, FactionSelect> factionSelects = new Dictionary<int, FactionSelect>();
	internal Dictionary<int, Planet> planets = new Dictionary<int, Planet>();
	internal Dictionary<int, Commander> commanders = new Dictionary<int, Commander>();
	internal Dictionary<int, Lane> lanes = new Dictionary<int, Lane>();
	public List<Lane> laneTable = new List<Lane>();
	public int[] imperialRanks = new int[0];
	public List<Rogue> rogueList = new List<Rogue>();
	public List<Rogue> alienRogueList = new List<Rogue>();

	// Battle conversations: commanderL, commanderR, textL, textR
	public int[,] battleConversationEnemyTable = new int[0, 4];
	public int[,] battleConversationFriendTable = new int[0, 4];

	// Campaign
	public BattleReport battleReport;
	public Mission strategyMission;
	public CustomCommander[] customCommanderTable = new CustomCommander[20];
	public CustomFaction[] customFactions = new CustomFaction[3];
	public int[] spaceWarCount = new int[80];
	public int[] planetWarCount = new int[80];

	// The player's income and spending of the month, by source
	public int planetGold;
	public int manageGold;
	public int recruitGold;
	public int salaryGold;
	public int retrieveGold;
	public int diplomacyGold;
	public int eventGold;
	public int tradeGold;
	public int investGold;
	public int revolutionGold;
	public int planetSupply;
	public int recruitSupply;
	public int upkeepSupply;
	public int disbandSupply;
	public int trainSupply;
	public int diplomacySupply;
	public int eventSupply;
	public int tradeSupply;
	public int battleGene;
	public int planetGene;
	public int policyGenen;
	public int breedingGene;
	public int upkeepGene;
	public int disbandGene;
	public int trainGene;
	public int eventGene;
	public int essenceGet;
	public int essenceSpent;

	/// <summary>
	/// Drops the world and loads the fixed tables again; a scenario comes with DataLoader.LoadSnr.
	/// </summary>
	public static void Reset()
	{
		Instance = new Informations();
		for (int i = 0; i < 3; i++)
		{
			Instance.customFactions[i] = new CustomFaction();
		}
		for (int i = 0; i < factionTextures.Length; i++)
		{
			factionTextures[i] = Resources.Load<Texture2D>("Textures/FactionColor/factionColor" + i);
		}
		DataLoader.Instance.LoadTables(Instance);
	}

	static T Find<T>(Dictionary<int, T> table, int id) where T : class
	{
		T item;
		table.TryGetValue(id, out item);
		return item;
	}

	public Faction GetFaction(int id)
	{
		return Find(factions, id);
	}

	public FactionSelect GetFaction1Select(int id)
	{
		return Find(factionSelects, id);
	}

	public Planet GetPlanet(int id)
	{
		return Find(planets, id);
	}

	public Commander GetCommander(int id)
	{
		return Find(commanders, id);
	}

	public Lane GetLane(int id)
	{
		return Find(lanes, id);
	}

	public UnitTypeData GetUnitTypeData(int id)
	{
		return Find(unitTypes, id);
	}

	public UnitWeapon GetUnitWeapon(int id)
	{
		return Find(unitWeapons, id);
	}

	public UnitAbility GetUnitAbility(int id)
	{
		return Find(unitAbilities, id);
	}

	public UnitEffect GetUnitEffect(int id)
	{
		return Find(unitEffects, id);
	}

	public Building GetBuilding(int id)
	{
		return Find(buildings, id);
	}

	/// <summary>
	/// The policy of a tree (Faction.policyId; 13 is the alien tree) at an order 1..policyNum.
	/// </summary>
	public Policy GetPolicy(int tree, int order)
	{
		return Find(policies, tree * 100 + order);
	}

	/// <summary>
	/// The rank at index 0..rankNum-1, the same index as imperialRanks.
	/// </summary>
	public Rank GetRank(int index)
	{
		return Find(ranks, index);
	}

	public ChipSkill GetChipSkill(int id)
	{
		return Find(chipSkills, id);
	}

	public CommanderTalent GetCommanderTalent(int id)
	{
		return Find(talents, id);
	}

	public CommanderStrategy GetCommanderStrategy(int id)
	{
		return Find(strategies, id);
	}

	public CommanderTactics GetCommanderTactics(int id)
	{
		return Find(tactics, id);
	}

	public FleetStatus GetFleetStatus(int id)
	{
		return Find(fleetStatuses, id);
	}

	public Dialogue GetDialogue(int id)
	{
		return Find(dialogues, id);
	}

	/// <summary>
	/// The animation points of a unit model (UnitTypeData.model).
	/// </summary>
	public TroopAnimPoint GetTroopAnim(int model)
	{
		return Find(troopAnims, model);
	}

	public CollectionCommander GetCollectionCommander(int order)
	{
		return Find(collectionCommanders, order);
	}

	public CollectionUnit GetCollectionUnit(int order)
	{
		return Find(collectionUnits, order);
	}

	public CollectionEvent GetCollectionEvent(int order)
	{
		return Find(collectionEvents, order);
	}

	public CustomFigure GetCustomFigure(int id)
	{
		return Find(customFigures, id);
	}

	public CustomFlag GetCustomFlag(int id)
	{
		return Find(customFlags, id);
	}

	public CustomSide GetCustomSide(int id)
	{
		return Find(customSides, id);
	}

	public CustomPolicy GetCustomPolicy(int id)
	{
		return Find(customPolicies, id);
	}
}
