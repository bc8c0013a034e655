/*
 * Runs one turn-based fleet battle on an isometric tile grid: it loads the map, places the fleets,
 * answers movement and range queries, tracks tactic points (TP), handles the loss of a flagship
 * and steps through the turn order. The static fields must hold the fleets, planet and arrival
 * turns before the scene starts. Start records each officer's experience and runs InitBattleData,
 * which picks a map and calls LoadMap to build the shared tiles dictionary, the start cells and
 * the four side slots. It then calls SetSideTurn and switches to BattleInitState. From then on
 * CheckSide steps through sideTurn, FleetEnter places arriving fleets, and the range and movement
 * queries all read tiles, converting cells to scene positions through PointToPostion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extends StateMachine, whose ChangeState moves the battle into its init, turn-begin and ending
/// states. Start, InitBattleData and LoadMap reset the instance fields for each battle. The static
/// fields carry the battle setup in from outside the scene.
/// </summary>
public class BattleController : StateMachine
{
    /// <summary>
    /// Static, so it can be set before the scene loads. Any value above zero makes InitBattleData
    /// use that planet's own map, and makes LoadMap place the planet, its buildings, forts and
    /// mines.
    /// </summary>
    [HideInInspector]
    public static int planetId = 0; //行星ID(0代表宇宙战)
    /// <summary>
    /// Start, InitBattleData, LoadMap, SetSideTurn and SetArrive read this fleet without a null
    /// check, so it must be set before the battle starts. The other three fleets may be null.
    /// </summary>
    [HideInInspector]
    public static Fleet attackFleet = null; //进攻方舰队
    /// <summary>
    /// May be null. LoadMap then takes the defender's position and faction from the planet given by
    /// planetId, so a battle without a defence fleet needs a valid planetId.
    /// </summary>
    [HideInInspector]
    public static Fleet defenceFleet = null; //防守方舰队
    [HideInInspector]
    public static Fleet attackAidFleet = null; //进攻方增援舰队
    [HideInInspector]
    public static Fleet defenceAidFleet = null; //防守方增援舰队
    [HideInInspector]
    public static int attackFleetArriveTurn = 0; //进攻方到达回合
    [HideInInspector]
    public static int defenceFleetArriveTurn = 0; //防守方到达回合
    /// <summary>
    /// SetArrive copies this into the arrival counter of whichever side holds the attack aid fleet.
    /// CheckArrive then counts that counter down once per round, on rounds that leave turnCount
    /// below 5.
    /// </summary>
    [HideInInspector]
    public static int attackAidFleetArriveTurn = 0; //进攻方增援到达回合
    [HideInInspector]
    public static int defenceAidFleetArriveTurn = 0; //防守方增援到达回合
    /// <summary>
    /// Read by BattleName for space battles: spaceWarCount is indexed with systemId - 1 and the
    /// place name comes from GetPlanet(systemId), so the value must be 1 or more.
    /// </summary>
    [HideInInspector]
    public static int systemId = 1; //星系ID
    /// <summary>
    /// With value 2, SetSideTurn and SetArrive treat a battle with no defence fleet as if the
    /// player's side were present from the start. LoadMap gives the player aid the defender's
    /// faction only when this is 3. DoBattleReport copies the value into the report unchanged.
    /// </summary>
    [HideInInspector]
    public static int noPlanetFleetType = 0; //无行星战斗类别(0非无行星战，1先攻是增援，2后攻是增援)
    /// <summary>
    /// InitBattleData replaces this with a new four-slot array for each battle. DoBattleReport
    /// hands the report a reference to it, so writes made after the report is built still show in
    /// the report until the array is replaced.
    /// </summary>
    [HideInInspector]
    public static int[] fleetKillPower = new int[4];
    [HideInInspector]
    public int[] sideDamage = new int[4]; //本方造成的伤害
    /// <summary>
    /// Maps fleet slots to battle sides. Index 0 is the attack fleet, 1 the attack aid, 2 the
    /// defence fleet and 3 the defence aid. The value is 1 for Player, 2 PlayerAid, 3 Enemy and 4
    /// EnemyAid, and 0 when LoadMap did not assign the slot. For example, if the player's fleet is
    /// the attack aid, LoadMap writes sideChange[1] = 1 and sideChange[0] = 2.
    /// </summary>
    [HideInInspector]
    public int[] sideChange = new int[4]; //sides交换数据
    /// <summary>
    /// Start fills each of these four lists with one Exp value per unit of the matching fleet, in
    /// unit order, before any battle logic runs. An absent fleet leaves its list empty.
    /// </summary>
    [HideInInspector]
    public List<int> attackUnitExps = new List<int>(); //进攻方舰队所有军官旧经验
    [HideInInspector]
    public List<int> attackAidUnitExps = new List<int>(); //进攻方增援舰队所有军官旧经验
    [HideInInspector]
    public List<int> defenceUnitExps = new List<int>(); //防守方舰队所有军官旧经验
    [HideInInspector]
    public List<int> defenceAidUnitExps = new List<int>(); //防守方增援舰队所有军官旧经验
    /// <summary>
    /// Set in InitBattleData: true when the player's faction owns the attack fleet or the attack
    /// aid fleet. It chooses the branch taken by LoadMap, SetSideTurn, SetArrive and
    /// EndCheckAidFleet.
    /// </summary>
    [HideInInspector]
    public bool playerAttack = true; //玩家是否进攻方
    [HideInInspector]
    public int turnCount; //战斗回合数
    /// <summary>
    /// SettleUnit adds to the list for the troop's side every troop that is not a fort, mine or
    /// torpedo. Nothing here ever removes troops, so every reader filters on isDestory and
    /// isRetreat instead.
    /// </summary>
    [HideInInspector]
    public List<Troop> playerTroops = new List<Troop>(); //玩家军队
    [HideInInspector]
    public Fleet playerFleet; //玩家舰队
    [HideInInspector]
    public List<Troop> enemyTroops = new List<Troop>(); //敌人军队
    [HideInInspector]
    public Fleet enemyFleet; //敌人舰队
    [HideInInspector]
    public List<Troop> playerAidTroops = new List<Troop>(); //玩家帮手军队
    [HideInInspector]
    public Fleet playerAidFleet; //玩家帮手舰队
    [HideInInspector]
    public List<Troop> enemyAidTroops = new List<Troop>(); //敌人帮手军队
    [HideInInspector]
    public Fleet enemyAidFleet; //敌人帮手舰队
    /// <summary>
    /// SettleUnit puts units of type 8 here, whatever their side. GetOurSide, GetFriendSide and
    /// GetEnemySide include this list and filter it by each troop's Side.
    /// </summary>
    [HideInInspector]
    public List<Troop> forts = new List<Troop>(); //防守据点
    /// <summary>
    /// Holds units of type 9. None of the side queries in this class read this list, so mines are
    /// only found through tiles[point].troop.
    /// </summary>
    [HideInInspector]
    public List<Troop> mines = new List<Troop>(); //轨道雷
    /// <summary>
    /// Holds units of types 10 and 11. Of the side queries, only GetEnemySide reads this list.
    /// </summary>
    [HideInInspector]
    public List<Troop> torpedos = new List<Troop>(); //鱼雷
    /// <summary>
    /// (-1, -1) means nothing is selected. ShowPlayerMoveRange and ShowOtherTroopMoveRange use
    /// GetTile on this point, which returns null for off-map points, so they need a real selection
    /// first.
    /// </summary>
    [HideInInspector]
    public Point selectPoint = new Point(-1, -1); //鼠标选择点
    [HideInInspector]
    public Troop actTroop; //出击的部队
    [HideInInspector]
    public UnitAbility actAbility; //出击使用的技能
    [HideInInspector]
    public Weapon actWeapon; //出击使用的武器
    /// <summary>
    /// Holds one MapTile per grid cell, keyed by point, with x from 0 to xMax - 1 and y from 0 to
    /// yMax - 1. LoadMap clears and rebuilds it. Indexing it directly with an off-map point throws,
    /// which is why most callers go through CheckPoint or GetTile.
    /// </summary>
    [HideInInspector]
    public Dictionary<Point, MapTile> tiles = new Dictionary<Point, MapTile>(); //地图tile
    /// <summary>
    /// Only CreateFog fills this. CheckFog refreshes every entry, so fog sprites do not change
    /// until CreateFog has run for the current map.
    /// </summary>
    private Dictionary<Point, Fog> fogs = new Dictionary<Point, Fog>(); //雾气Dictironary
    public Transform mapRoof; //地图父物体
    public Transform planetRoof; //星球父物体
    public Transform playerArmyRoof; //玩家军队父物体
    public Transform enemyArmyRoof; //敌方军队父物体
    public Transform playerAidRoof; //玩家帮手军队父物体
    public Transform enemyAidRoof; //敌方帮手军队父物体
    public Transform fortressRoof; //据点部队父物体
    public Transform mineRoof; //轨道雷部队父物体
    public Transform torpedoRoof; //鱼雷部队父物体
    public Transform buildingRoof; //建筑物父物体
    public Transform effectRoof; //特效父物体
    public Transform fogRoof; //雾气父物体
    public Transform actionRegion; //行动范围
    public Transform moveRegion; //移动范围
    public Transform indicator; //指示
    public Transform selectGrid; //指定格子
    public Transform enemySelect; //指定敌人
    /// <summary>
    /// Awake loads these sheets from Resources once. SetFaceSelectColor indexes faceSelectBlue and
    /// faceSelectWhite by the integer value of Directions, so each sheet needs one sprite for each
    /// direction value 0 to 3.
    /// </summary>
    [HideInInspector]
    public Sprite[] fogSprite;
    [HideInInspector]
    public Sprite[] faceSelectBlue; //方向指示（蓝）
    [HideInInspector]
    public Sprite[] faceSelectWhite; //方向指示（白）
    /// <summary>
    /// LoadMap sets xMax from the number of values in the first row of the stone layer and yMax
    /// from the row count. Every other layer is read up to the same width and height.
    /// </summary>
    [HideInInspector]
    public int xMax; //地图X尺寸
    [HideInInspector]
    public int yMax; //地图Y尺寸
    public bool isCamControll = false; //是否可以操作镜头
    /// <summary>
    /// Margins taken off each side of the camera bounds that LoadMap computes.
    /// </summary>
    private float camDistanceX; //鼠标移镜头动边界
    private float camDistanceY; //鼠标移镜头动边界
    /// <summary>
    /// Distance in pixels from a screen edge within which MoveCamera scrolls. It is compared with
    /// mousePosition, not with the live cursor.
    /// </summary>
    private int cameraBorder = 1; //方向移镜头动边界
    /// <summary>
    /// Speed of MoveCamera in world units per second; it is multiplied by Time.deltaTime each
    /// frame.
    /// </summary>
    private float cameraMoveSpeed = 3f; //镜头移动速度
    /// <summary>
    /// Camera bounds that LoadMap derives from the map size. SetCam, MoveCam, MoveCamera and
    /// MoveCloseCam all clamp the camera to them.
    /// </summary>
    private float cameraPosMinX; //镜头移动X最小值
    private float cameraPosMaxX; //镜头移动X最大值
    private float cameraPosMinY; //镜头移动Y最小值
    private float cameraPosMaxY; //镜头移动Y最大值
    /// <summary>
    /// Start cells read from the fleet layer in LoadMap: code 0 adds a cell to the defence list, 1
    /// to west, 2 to north, 3 to east and 4 to south.
    /// </summary>
    private List<Point> defenceBeginPos = new List<Point>(); //防守方开始位置
    private List<Point> westBeginPos = new List<Point>(); //西方进入位置
    private List<Point> northBeginPos = new List<Point>(); //北方进入位置
    private List<Point> eastBeginPos = new List<Point>(); //东方进入位置
    private List<Point> southBeginPos = new List<Point>(); //南方进入位置
    /// <summary>
    /// Points at one of the start lists above, not at a copy. Two fleets that enter from the same
    /// edge therefore share one list; FleetEnter copies the list before removing the cells it
    /// picks.
    /// </summary>
    [HideInInspector]
    public List<Point> playerPos = new List<Point>(); //玩家可设置在哪些点
    [HideInInspector]
    public List<Point> playerAidPos = new List<Point>(); //玩家帮手可设置在哪些点
    [HideInInspector]
    public List<Point> enemyPos = new List<Point>(); //敌人可设置在哪些点
    [HideInInspector]
    public List<Point> enemyAidPos = new List<Point>(); //敌人帮手可设置在哪些点
    /// <summary>
    /// Cap on TP gained through AddTp. TPClear raises it by Informations.tacticsCostAdd each time
    /// it empties that side's TP.
    /// </summary>
    [HideInInspector]
    public int playerTPMax; //玩家最大tp
    [HideInInspector]
    public int enemyTPMax; //敌人最大tp
    [HideInInspector]
    public int playerAidTPMax; //玩家帮手最大tp
    [HideInInspector]
    public int enemyAidTPMax; //敌人帮手最大tp
    [HideInInspector]
    public int playerTP; //玩家当前tp
    [HideInInspector]
    public int enemyTP; //敌人当前tp
    [HideInInspector]
    public int playerAidTP; //玩家帮手当前tp
    [HideInInspector]
    public int enemyAidTP; //敌人帮手当前tp
    /// <summary>
    /// CheckAI chooses these depending on whether the planet's owner is defending in place.
    /// </summary>
    public AIType enemyAI;
    public AIType playerAidAI;
    public AIType enemyAidAI;
    /// <summary>
    /// The first child SpriteRenderer of the loaded map prefab; ShowGrid switches it on and off.
    /// </summary>
    private SpriteRenderer mapGrid; //重选地图格子状态
    public FadeIn fadeIn; //淡入效果器
    public FadeOut fadeOut; //淡出效果器
    public BattleMainUIController mainUICtrl;
    public TroopActButtonController troopActCtrl;
    public TileInfoController tileInfoCtrl;
    public TroopDataUICtroller troopDataCtrl;
    public BattleInfoController commanderInfoCtrl;
    public BattleEndController battleEndCtrl;
    public BattleMissionUIController missionCtrl;
    public TurnShowController turnShowCtrl;
    public TacticsShow tacticsShow;
    public BattleName battleName;
    public FightCheckController fightCheckCtrl;
    public DialogueController dialogueCtrl;
    /// <summary>
    /// The order in which sides act each round, built by SetSideTurn. It can hold sides whose fleet
    /// has not arrived yet; CheckSide deals with those.
    /// </summary>
    public List<Sides> sideTurn = new List<Sides>(); //使用方顺序
    /// <summary>
    /// Index into sideTurn. InitBattleData sets it to -1 so that the first CheckSide moves it to 0.
    /// </summary>
    public int currentSide; //使用方
    /// <summary>
    /// The side that SettleFort and SettleMine give to every fort and mine. LoadMap picks it
    /// according to which fleet shares the planet's faction.
    /// </summary>
    public Sides fortSide;
    /// <summary>
    /// In all four counters, 0 means the side is present, -1 that the side has no such fleet, and a
    /// positive number how many more rounds pass before the fleet arrives. SetArrive sets them and
    /// CheckArrive counts them down.
    /// </summary>
    [HideInInspector]
    public int playerArrive; //玩家方到达回合
    [HideInInspector]
    public int playerAidArrive; //玩家帮手方到达回合
    [HideInInspector]
    public int enemyArrive; //敌人方到达回合
    [HideInInspector]
    public int enemyAidArrive; //敌人帮手方到达回合
    /// <summary>
    /// True once a side has arrived but its units are not yet placed. FleetEnter places them and
    /// clears the flag. EndCheckAidFleet treats a flag still set at the end as the fleet never
    /// having joined.
    /// </summary>
    [HideInInspector]
    public bool playerNeedArrange; //玩家方部队是否可以进入
    [HideInInspector]
    public bool playerAidNeedArrange; //玩家帮手方部队是否可以进入
    [HideInInspector]
    public bool enemyNeedArrange; //敌人方部队是否可以进入
    [HideInInspector]
    public bool enemyAidNeedArrange; //敌人帮手方部队是否可以进入
    /// <summary>
    /// FleetEnter sets this to true once the side's units are placed, and FlagShipFall sets it to
    /// false. While it is false, AddTp and AddDestroyTp give that side no TP.
    /// </summary>
    [HideInInspector]
    public bool playerFlagship;
    [HideInInspector]
    public bool playerAidFlagship;
    [HideInInspector]
    public bool enemyFlagship;
    [HideInInspector]
    public bool enemyAidFlagship;
    /// <summary>
    /// Filled by LoadMap. -1 marks an aid slot that has no fleet.
    /// </summary>
    public int playerFactionId = -1;
    public int enemyFactionId = -1;
    public int playerAidFactionId = -1;
    public int enemyAidFactionId = -1;
    /// <summary>
    /// The facing given to that side's units as they enter. LoadMap also uses it to pick the side's
    /// start list.
    /// </summary>
    private Directions playerDir = Directions.East;
    private Directions playerAidDir = Directions.East;
    private Directions enemyDir = Directions.East;
    private Directions enemyAidDir = Directions.East;
    public GameObject tipBack;
    public Text tipText;
    /// <summary>
    /// Screen position supplied through SetMousePosition. MoveCamera reads it for edge scrolling,
    /// and it keeps its last value until the next update.
    /// </summary>
    public Vector2 mousePosition;
    /// <summary>
    /// For each cell that has an entry in the building layer, LoadMap stores the layer's slot index
    /// here, even when the planet's slot at that index is empty.
    /// </summary>
    public Dictionary<Point, int> BuildingPoints = new Dictionary<Point, int>(); //军队建筑，指定坐标和建筑物

    /// <summary>
    /// Loads the fog and facing-arrow sprite sheets once, before Start needs them, and shows the
    /// battle title object.
    /// </summary>
    private void Awake()
    {
        this.battleName.gameObject.SetActive(true);
        this.fogSprite = Resources.LoadAll<Sprite>("Map/mapFog");
        this.faceSelectBlue = Resources.LoadAll<Sprite>("Map/faceSelectBlue");
        this.faceSelectWhite = Resources.LoadAll<Sprite>("Map/faceSelectWhite");
    }

    /// <summary>
    /// The camera moves each frame only while isCamControll is true; MoveCloseCam switches it off.
    /// </summary>
    private void Update()
    {
        if (this.isCamControll)
        {
            this.MoveCamera();
        }
    }

    public void SetMousePosition(Vector2 screenPosition)
    {
        this.mousePosition = screenPosition;
    }

    /// <summary>
    /// Records every officer's experience before the battle so it can be compared afterwards,
    /// clears the per-battle lists, and then runs InitBattleData as a coroutine.
    /// </summary>
    private void Start()
    {
        this.fadeIn.gameObject.SetActive(true);
        this.attackUnitExps.Clear();
        this.defenceUnitExps.Clear();
        this.attackAidUnitExps.Clear();
        this.defenceAidUnitExps.Clear();
        BuildingPoints.Clear();
        // southHero applies to one battle only. The first time a policy of effect type 117 fires
        // in FleetEnter, no side can trigger CheckSouthskyEvent again until this line resets the
        // flag.
        this.southHero = false;
        // attackFleet is read without a check, so it must be set; the three other fleets are
        // optional.
        for (int i = 0; i < attackFleet.units.Count; i++)
        {
            this.attackUnitExps.Add(attackFleet.units[i].Exp);
        }
        if (defenceFleet != null)
        {
            for (int j = 0; j < defenceFleet.units.Count; j++)
            {
                this.defenceUnitExps.Add(defenceFleet.units[j].Exp);
            }
        }
        if (attackAidFleet != null)
        {
            for (int k = 0; k < attackAidFleet.units.Count; k++)
            {
                this.attackAidUnitExps.Add(attackAidFleet.units[k].Exp);
            }
        }
        if (defenceAidFleet != null)
        {
            for (int l = 0; l < defenceAidFleet.units.Count; l++)
            {
                this.defenceAidUnitExps.Add(defenceAidFleet.units[l].Exp);
            }
        }
        base.StartCoroutine(this.InitBattleData());
    }

    /// <summary>
    /// Resets the selection and per-battle counters, decides whether the player attacks, and
    /// chooses a map type and id. It then waits for LoadMap, builds the turn order and switches to
    /// BattleInitState.
    /// </summary>
    public IEnumerator InitBattleData()
    {
        this.indicator.gameObject.SetActive(false);
        this.selectGrid.gameObject.SetActive(false);
        this.enemySelect.gameObject.SetActive(false);
        this.selectPoint = new Point(-1, -1);
        this.actTroop = null;
        this.sideDamage = new int[4];
        this.sideChange = new int[4];
        // type chooses the map family and id the file number. noFog stays false, so every tile
        // starts undiscovered.
        int type = 0, id = 1;
        bool noFog = false;
        if (attackFleet.faction == Controller.playFaction || (attackAidFleet != null && attackAidFleet.faction == Controller.playFaction))
        {
            this.playerAttack = true;
        }
        else
        {
            this.playerAttack = false;
        }
        // A planet battle uses the planet's own planetType as the map id. A space battle draws a
        // random id from a range set by how many aid fleets take part. Random.Range over ints
        // excludes the upper end, so both aid fleets give ids 1 to 4, one gives 5 to 8, and none
        // gives 9 to 12.
        if (planetId > 0)
        {
            type = 3;
            id = Informations.Instance.GetPlanet(planetId).planetType;
        }
        else if (attackAidFleet != null && defenceAidFleet != null)
        {
            type = 0;
            id = UnityEngine.Random.Range(1, 5);
        }
        else if (attackAidFleet != null || defenceAidFleet != null)
        {
            type = 1;
            id = UnityEngine.Random.Range(5, 9);
        }
        else
        {
            type = 2;
            id = UnityEngine.Random.Range(9, 13);
        }
        // A new array replaces the old one instead of clearing it, so a report built earlier keeps
        // its own array.
        fleetKillPower = new int[4];
        // Waiting for LoadMap to finish ensures tiles and the side slots exist before SetSideTurn
        // reads them.
        yield return this.LoadMap(type, id, noFog);
        this.SetSideTurn();
        // Starting at -1 makes the first CheckSide call land on index 0 of sideTurn.
        this.currentSide = -1;
        yield return new WaitForSeconds(0.2f);
        this.ChangeState<BattleInitState>();
        yield break;
    }

    /// <summary>
    /// Tears down the previous battle, reads the chosen map's comma-separated layers from
    /// Resources, and builds one MapTile per cell. It assigns the fleets to the player and enemy
    /// slots with their start cells and facings. For planet maps it also places the planet,
    /// buildings, forts and mines, and it ends with CheckFog.
    /// </summary>
    public IEnumerator LoadMap(int battleType, int id, bool noFog)
    {
        // Each root is emptied from its last child to its first. Object.Destroy only takes effect
        // at the end of the frame, so the old objects are briefly still present while the new map
        // is being built.
        for (int i = this.mapRoof.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(this.mapRoof.GetChild(i).gameObject);
        }
        for (int j = this.planetRoof.childCount - 1; j >= 0; j--)
        {
            UnityEngine.Object.Destroy(this.planetRoof.GetChild(j).gameObject);
        }
        for (int k = this.playerArmyRoof.childCount - 1; k >= 0; k--)
        {
            UnityEngine.Object.Destroy(this.playerArmyRoof.GetChild(k).gameObject);
        }
        for (int l = this.playerAidRoof.childCount - 1; l >= 0; l--)
        {
            UnityEngine.Object.Destroy(this.playerAidRoof.GetChild(l).gameObject);
        }
        for (int m = this.enemyArmyRoof.childCount - 1; m >= 0; m--)
        {
            UnityEngine.Object.Destroy(this.enemyArmyRoof.GetChild(m).gameObject);
        }
        for (int n = this.enemyAidRoof.childCount - 1; n >= 0; n--)
        {
            UnityEngine.Object.Destroy(this.enemyAidRoof.GetChild(n).gameObject);
        }
        for (int num6 = this.fortressRoof.childCount - 1; num6 >= 0; num6--)
        {
            UnityEngine.Object.Destroy(this.fortressRoof.GetChild(num6).gameObject);
        }
        for (int num7 = this.mineRoof.childCount - 1; num7 >= 0; num7--)
        {
            UnityEngine.Object.Destroy(this.mineRoof.GetChild(num7).gameObject);
        }
        for (int num8 = this.torpedoRoof.childCount - 1; num8 >= 0; num8--)
        {
            UnityEngine.Object.Destroy(this.torpedoRoof.GetChild(num8).gameObject);
        }
        for (int num9 = this.buildingRoof.childCount - 1; num9 >= 0; num9--)
        {
            UnityEngine.Object.Destroy(this.buildingRoof.GetChild(num9).gameObject);
        }
        for (int num10 = this.fogRoof.childCount - 1; num10 >= 0; num10--)
        {
            UnityEngine.Object.Destroy(this.fogRoof.GetChild(num10).gameObject);
        }
        for (int num11 = this.effectRoof.childCount - 1; num11 >= 0; num11--)
        {
            UnityEngine.Object.Destroy(this.effectRoof.GetChild(num11).gameObject);
        }
        this.ClearMoveRange();
        this.ClearActionRange();
        string stoneData = "";
        string planetData = "";
        string buildingData = "";
        string fortressData = "";
        string mineData = "";
        string armyData = "";
        string path = "";
        tiles.Clear();
        fogs.Clear();
        defenceBeginPos.Clear();
        westBeginPos.Clear();
        northBeginPos.Clear();
        eastBeginPos.Clear();
        southBeginPos.Clear();
        BuildingPoints.Clear();
        // Planet maps (type 3) use the P files, which have six layers. The three space types share
        // the S files, which have only stone and fleet layers, so those types differ only in the
        // id range InitBattleData draws from.
        if (battleType == 3)
        {
            stoneData = "Map/MapDatas/battleMapData/mapP" + id + "_stone";
            armyData = "Map/MapDatas/battleMapData/mapP" + id + "_fleet";
            buildingData = "Map/MapDatas/battleMapData/mapP" + id + "_building";
            fortressData = "Map/MapDatas/battleMapData/mapP" + id + "_fort";
            mineData = "Map/MapDatas/battleMapData/mapP" + id + "_mine";
            planetData = "Map/MapDatas/battleMapData/mapP" + id + "_planet";
            path = "Prefabs/Battle/Maps/mapP" + id;
        }
        else
        {
            stoneData = "Map/MapDatas/battleMapData/mapS" + id + "_stone";
            armyData = "Map/MapDatas/battleMapData/mapS" + id + "_fleet";
            path = "Prefabs/Battle/Maps/mapS" + id;
        }
        // The map prefab's first child must carry the grid SpriteRenderer that ShowGrid switches
        // on and off.
        GameObject mapModel = UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject;
        mapModel.transform.SetParent(this.mapRoof, false);
        this.mapGrid = mapModel.transform.GetChild(0).GetComponent<SpriteRenderer>();
        this.ShowGrid();
        yield return new WaitForSeconds(0.1f);
        TextAsset map = Resources.Load<TextAsset>(stoneData);
        TextAsset text2 = Resources.Load<TextAsset>(armyData);
        // Rows are split on carriage returns only. With CRLF text, every row after the first keeps
        // a leading line feed, which int.Parse accepts as leading white space.
        string[] lines = map.text.Split(new char[]
        {
            '\r'
        });
        // Reverse flips the rows so that row 0 of the array is the last text row, which makes y
        // count up from the bottom of the file. The final split piece keeps its place and is never
        // used as a row.
        this.Reverse(lines);
        string[][] strArray5 = new string[lines.Length - 1][];
        for (int num12 = 0; num12 < (lines.Length - 1); num12++)
        {
            strArray5[num12] = lines[num12].Split(new char[]
            {
                ','
            });
        }
        // The height is the number of split pieces minus the final one. The width comes from the
        // first row, so every row of every layer needs at least xMax values.
        this.yMax = lines.Length - 1;
        this.xMax = strArray5[0].Length;
        // The bounds follow PointToPostion. Cell (0, 0) sits at x 0.32, and each step in x or y
        // adds 0.32 to x. Each x step subtracts 0.16 from y and each y step adds 0.16. For a 20 by
        // 10 map, x runs from 0.32 to 9.92 and y from -3.2 to 1.6 before the margins are applied.
        this.cameraPosMinX = 0.32f + this.camDistanceX;
        this.cameraPosMaxX = (float)(0.32 + ((this.xMax + this.yMax) * 0.32)) - this.camDistanceX;
        this.cameraPosMinY = (float)(this.xMax * -0.16) + this.camDistanceY;
        this.cameraPosMaxY = (float)(this.yMax * 0.16) - this.camDistanceY;
        string[] strArray6 = text2.text.Split(new char[]
        {
            '\r'
        });
        this.Reverse(strArray6);
        string[][] strArray7 = new string[strArray6.Length - 1][];
        for (int num13 = 0; num13 < (strArray6.Length - 1); num13++)
        {
            strArray7[num13] = strArray6[num13].Split(new char[]
            {
                ','
            });
        }
        // Layers are indexed [row][column], so grid cell (x, y) reads strArray5[y][x]. In the
        // stone layer, any value of 0 or more makes a reef with cover 0.1, and a negative value
        // leaves the cell open.
        for (int num14 = 0; num14 < this.yMax; num14++)
        {
            for (int num15 = 0; num15 < this.xMax; num15++)
            {
                Point p = new Point(num15, num14);
                MapTile value = new MapTile
                {
                    point = p
                };
                if (int.Parse(strArray5[num14][num15]) >= 0)
                {
                    value.isReef = true;
                    value.cover = 0.1f;
                }
                // Fleet layer codes 0 to 4 put the cell in the defence, west, north, east or south
                // start list. Other non-negative codes are read but have no effect.
                if (int.Parse(strArray7[num14][num15]) >= 0)
                {
                    switch (int.Parse(strArray7[num14][num15]))
                    {
                        case 0:
                            this.defenceBeginPos.Add(p);
                            break;
                        case 1:
                            this.westBeginPos.Add(p);
                            break;
                        case 2:
                            this.northBeginPos.Add(p);
                            break;
                        case 3:
                            this.eastBeginPos.Add(p);
                            break;
                        case 4:
                            this.southBeginPos.Add(p);
                            break;
                    }
                }
                // InitBattleData always passes false, so tiles start unseen by both teams and
                // CheckFog reveals them.
                if (noFog)
                {
                    value.discover = true;
                    value.enemyDiscover = true;
                }
                this.tiles.Add(p, value);
            }
        }
        // The defender's position and faction come from the defence fleet when one exists, and
        // otherwise from the planet named by planetId.
        BiasPoint defPoint = new BiasPoint(-1, -1);
        int defFactionId = 0;
        if (defenceFleet != null)
        {
            defPoint = defenceFleet.point;
            defFactionId = defenceFleet.faction;
        }
        else
        {
            defPoint = Informations.Instance.GetPlanet(planetId).point;
            defFactionId = Informations.Instance.GetPlanet(planetId).faction;
        }
        // directions is the defending side's facing. SettleFort and SettleMine also give it to
        // forts and mines.
        Directions directions = defPoint.GetDirections(attackFleet.point);
        // A fleet enters from the edge opposite its facing toward the defender: East takes the
        // west starts, North the south, South the north and West the east. The main defence fleet
        // always takes the defence starts. sideChange records the slot-to-side mapping that
        // results.
        if (this.playerAttack)
        {
            this.enemyFleet = defenceFleet;
            this.sideChange[2] = 3;
            this.enemyPos = this.defenceBeginPos;
            this.enemyDir = directions;
            if (attackAidFleet == null)
            {
                this.playerFleet = attackFleet;
                this.sideChange[0] = 1;
                this.playerAidFleet = null;
                this.playerDir = attackFleet.point.GetDirections(defPoint);
                switch (this.playerDir)
                {
                    case Directions.East:
                        this.playerPos = this.westBeginPos;
                        break;
                    case Directions.North:
                        this.playerPos = this.southBeginPos;
                        break;
                    case Directions.South:
                        this.playerPos = this.northBeginPos;
                        break;
                    case Directions.West:
                        this.playerPos = this.eastBeginPos;
                        break;
                }
            }
            else
            {
                // When there is an attack aid, the fleet that belongs to the player becomes Player
                // and the other attacking fleet becomes PlayerAid, whichever of the two is the
                // main attack fleet.
                if (attackFleet.faction == Controller.playFaction)
                {
                    this.playerFleet = attackFleet;
                    this.sideChange[0] = 1;
                    this.playerAidFleet = attackAidFleet;
                    this.sideChange[1] = 2;
                    this.playerDir = attackFleet.point.GetDirections(defPoint);
                    this.playerAidDir = attackAidFleet.point.GetDirections(defPoint);
                }
                else
                {
                    this.playerFleet = attackAidFleet;
                    this.sideChange[1] = 1;
                    this.playerAidFleet = attackFleet;
                    this.sideChange[0] = 2;
                    this.playerDir = attackAidFleet.point.GetDirections(defPoint);
                    this.playerAidDir = attackFleet.point.GetDirections(defPoint);
                }
                switch (this.playerDir)
                {
                    case Directions.East:
                        this.playerPos = this.westBeginPos;
                        break;
                    case Directions.North:
                        this.playerPos = this.southBeginPos;
                        break;
                    case Directions.South:
                        this.playerPos = this.northBeginPos;
                        break;
                    case Directions.West:
                        this.playerPos = this.eastBeginPos;
                        break;
                }
                switch (this.playerAidDir)
                {
                    case Directions.East:
                        this.playerAidPos = this.westBeginPos;
                        break;
                    case Directions.North:
                        this.playerAidPos = this.southBeginPos;
                        break;
                    case Directions.South:
                        this.playerAidPos = this.northBeginPos;
                        break;
                    case Directions.West:
                        this.playerAidPos = this.eastBeginPos;
                        break;
                }
            }
            if (defenceAidFleet != null)
            {
                this.enemyAidFleet = defenceAidFleet;
                this.sideChange[3] = 4;
                this.enemyAidDir = defenceAidFleet.point.GetDirections(defPoint);
                switch (this.enemyAidDir)
                {
                    case Directions.East:
                        this.enemyAidPos = this.westBeginPos;
                        break;
                    case Directions.North:
                        this.enemyAidPos = this.southBeginPos;
                        break;
                    case Directions.South:
                        this.enemyAidPos = this.northBeginPos;
                        break;
                    case Directions.West:
                        this.enemyAidPos = this.eastBeginPos;
                        break;
                }
            }
            else
            {
                this.enemyAidFleet = null;
            }
        }
        else
        {
            // When the player defends without a defence aid, the defence fleet becomes the
            // player's fleet; it may be null for a planet that has no fleet. With an aid,
            // whichever defending fleet belongs to the player takes the Player slot, and the
            // defence starts go to whichever of the two is the main defence fleet.
            if (defenceAidFleet == null)
            {
                this.playerFleet = defenceFleet;
                this.sideChange[2] = 1;
                this.playerAidFleet = null;
                this.playerPos = this.defenceBeginPos;
                this.playerDir = directions;
            }
            else
            {
                if (defFactionId == Controller.playFaction)
                {
                    this.playerFleet = defenceFleet;
                    this.sideChange[2] = 1;
                    this.playerAidFleet = defenceAidFleet;
                    this.sideChange[3] = 2;
                    this.playerPos = this.defenceBeginPos;
                    this.playerDir = directions;
                    this.playerAidDir = defenceAidFleet.point.GetDirections(defPoint);
                    switch (this.playerAidDir)
                    {
                        case Directions.East:
                            this.playerAidPos = this.westBeginPos;
                            break;
                        case Directions.North:
                            this.playerAidPos = this.southBeginPos;
                            break;
                        case Directions.South:
                            this.playerAidPos = this.northBeginPos;
                            break;
                        case Directions.West:
                            this.playerAidPos = this.eastBeginPos;
                            break;
                    }
                }
                else
                {
                    this.playerAidFleet = defenceFleet;
                    this.sideChange[2] = 2;
                    this.playerFleet = defenceAidFleet;
                    this.sideChange[3] = 1;
                    this.playerAidPos = this.defenceBeginPos;
                    this.playerAidDir = directions;
                    this.playerDir = defenceAidFleet.point.GetDirections(defPoint);
                    switch (this.playerDir)
                    {
                        case Directions.East:
                            this.playerPos = this.westBeginPos;
                            break;
                        case Directions.North:
                            this.playerPos = this.southBeginPos;
                            break;
                        case Directions.South:
                            this.playerPos = this.northBeginPos;
                            break;
                        case Directions.West:
                            this.playerPos = this.eastBeginPos;
                            break;
                    }
                }
            }
            // When the player defends, the attack fleet is always the enemy's main fleet.
            this.enemyFleet = attackFleet;
            this.sideChange[0] = 3;
            this.enemyDir = attackFleet.point.GetDirections(defPoint);
            switch (this.enemyDir)
            {
                case Directions.East:
                    this.enemyPos = this.westBeginPos;
                    break;
                case Directions.North:
                    this.enemyPos = this.southBeginPos;
                    break;
                case Directions.South:
                    this.enemyPos = this.northBeginPos;
                    break;
                case Directions.West:
                    this.enemyPos = this.eastBeginPos;
                    break;
            }
            if (attackAidFleet != null)
            {
                this.enemyAidFleet = attackAidFleet;
                this.sideChange[1] = 4;
                this.enemyAidDir = attackAidFleet.point.GetDirections(defPoint);
                switch (this.enemyAidDir)
                {
                    case Directions.East:
                        this.enemyAidPos = this.westBeginPos;
                        break;
                    case Directions.North:
                        this.enemyAidPos = this.southBeginPos;
                        break;
                    case Directions.South:
                        this.enemyAidPos = this.northBeginPos;
                        break;
                    case Directions.West:
                        this.enemyAidPos = this.eastBeginPos;
                        break;
                }
            }
            else
            {
                this.enemyAidFleet = null;
            }
        }
        // A null player or enemy fleet means that side is the planet alone, so the defender's
        // faction stands in.
        if (this.playerFleet != null)
        {
            this.playerFactionId = this.playerFleet.faction;
        }
        else
        {
            this.playerFactionId = defFactionId;
        }
        if (this.enemyFleet != null)
        {
            this.enemyFactionId = this.enemyFleet.faction;
        }
        else
        {
            this.enemyFactionId = defFactionId;
        }
        if (playerAidFleet != null)
        {
            this.playerAidFactionId = this.playerAidFleet.faction;
        }
        else if (BattleController.noPlanetFleetType == 3)
        {
            this.playerAidFactionId = defFactionId;
        }
        else
        {
            this.playerAidFactionId = -1;
        }
        if (enemyAidFleet != null)
        {
            this.enemyAidFactionId = this.enemyAidFleet.faction;
        }
        else
        {
            this.enemyAidFactionId = -1;
        }
        if (battleType == 3)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(planetData);
            TextAsset textAsset2 = Resources.Load<TextAsset>(buildingData);
            TextAsset textAsset3 = Resources.Load<TextAsset>(fortressData);
            TextAsset textAsset4 = Resources.Load<TextAsset>(mineData);
            string[] strArray8 = textAsset.text.Split(new char[]
            {
                '\r'
            });
            this.Reverse(strArray8);
            string[][] strArray9 = new string[strArray8.Length - 1][];
            for (int num16 = 0; num16 < (strArray8.Length - 1); num16++)
            {
                strArray9[num16] = strArray8[num16].Split(new char[]
                {
                    ','
                });
            }
            string[] strArray10 = textAsset2.text.Split(new char[]
            {
                '\r'
            });
            this.Reverse(strArray10);
            string[][] strArray11 = new string[strArray10.Length - 1][];
            for (int num17 = 0; num17 < (strArray10.Length - 1); num17++)
            {
                strArray11[num17] = strArray10[num17].Split(new char[]
                {
                    ','
                });
            }
            string[] strArray12 = textAsset3.text.Split(new char[]
            {
                '\r'
            });
            this.Reverse(strArray12);
            string[][] strArray13 = new string[strArray12.Length - 1][];
            for (int num18 = 0; num18 < (strArray12.Length - 1); num18++)
            {
                strArray13[num18] = strArray12[num18].Split(new char[]
                {
                    ','
                });
            }
            string[] strArray14 = textAsset4.text.Split(new char[]
            {
                '\r'
            });
            this.Reverse(strArray14);
            string[][] strArray15 = new string[strArray14.Length - 1][];
            for (int num19 = 0; num19 < (strArray14.Length - 1); num19++)
            {
                strArray15[num19] = strArray14[num19].Split(new char[]
                {
                    ','
                });
            }
            // fortSide becomes the side whose fleet shares the planet's faction, or the main
            // defending side when that side has no fleet. If no branch matches, fortSide keeps the
            // value it already had.
            Planet planet = Informations.Instance.GetPlanet(planetId);
            if (this.playerAttack)
            {
                if (this.enemyFleet == null)
                {
                    this.fortSide = Sides.Enemy;
                }
                else if (this.enemyFleet != null && planet.faction == this.enemyFleet.faction)
                {
                    this.fortSide = Sides.Enemy;
                }
                else if (this.enemyAidFleet != null && planet.faction == this.enemyAidFleet.faction)
                {
                    this.fortSide = Sides.EnemyAid;
                }
            }
            else if (this.playerFleet == null)
            {
                this.fortSide = Sides.Player;
            }
            else if (this.playerFleet != null && planet.faction == this.playerFleet.faction)
            {
                this.fortSide = Sides.Player;
            }
            else if (this.playerAidFleet != null && planet.faction == this.playerAidFleet.faction)
            {
                this.fortSide = Sides.PlayerAid;
            }
            // All four planet layers are indexed like the stone layer. In each cell a non-negative
            // value places the planet, or selects a building, fort or mine slot; the value is the
            // index into the planet's matching orbital array.
            for (int num20 = 0; num20 < this.yMax; num20++)
            {
                for (int num21 = 0; num21 < this.xMax; num21++)
                {
                    Point p = new Point(num21, num20);
                    if (int.Parse(strArray9[num20][num21]) >= 0)
                    {
                        this.SettlePlanet(p);
                    }
                    if (int.Parse(strArray11[num20][num21]) >= 0)
                    {
                        int num22 = int.Parse(strArray11[num20][num21]);
                        this.SettleBuilding(num22, p);
                        // The slot index is recorded even when SettleBuilding finds the slot empty
                        // and places nothing.
                        this.BuildingPoints.Add(p, num22);
                    }
                    if (int.Parse(strArray13[num20][num21]) >= 0)
                    {
                        int order = int.Parse(strArray13[num20][num21]);
                        this.SettleFort(order, p, directions);
                    }
                    if (int.Parse(strArray15[num20][num21]) >= 0)
                    {
                        int order2 = int.Parse(strArray15[num20][num21]);
                        this.SettleMine(order2, p, directions);
                    }
                }
            }
        }
        yield return new WaitForSeconds(0.1f);
        // Fog is worked out only after the forts exist, because CheckFog uses the vision of every
        // live troop on each team, forts included.
        this.CheckFog();
        yield break;
    }

    /// <summary>
    /// Creates a troop object for one unit and files it under the root and list that match its unit
    /// type or side. If the requested cell is taken it moves the troop to the nearest free cell,
    /// then places it on the grid. With look set to true it also centres the camera on the troop
    /// and plays its entry effect.
    /// </summary>
    public Troop SettleUnit(Unit unit, Point point, Directions dir, Sides side, bool look)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/Troop")) as GameObject;
        Troop component = gameObject.GetComponent<Troop>();
        component.SetTroop(unit, side);
        // Types 8, 9, and 10 or 11 go to the fort, mine and torpedo lists whatever their side;
        // every other unit goes to the list for its side.
        if (unit.Type == 8)
        {
            gameObject.transform.SetParent(this.fortressRoof, false);
            this.forts.Add(component);
        }
        else if (unit.Type == 9)
        {
            gameObject.transform.SetParent(this.mineRoof, false);
            this.mines.Add(component);
        }
        else if (unit.Type == 10 || unit.Type == 11)
        {
            gameObject.transform.SetParent(this.torpedoRoof, false);
            this.torpedos.Add(component);
        }
        else
        {
            switch (side)
            {
                case Sides.Player:
                    gameObject.transform.SetParent(this.playerArmyRoof, false);
                    this.playerTroops.Add(component);
                    break;
                case Sides.PlayerAid:
                    gameObject.transform.SetParent(this.playerAidRoof, false);
                    this.playerAidTroops.Add(component);
                    break;
                case Sides.Enemy:
                    gameObject.transform.SetParent(this.enemyArmyRoof, false);
                    this.enemyTroops.Add(component);
                    break;
                case Sides.EnemyAid:
                    gameObject.transform.SetParent(this.enemyAidRoof, false);
                    this.enemyAidTroops.Add(component);
                    break;
            }
        }
        // When the cell is taken, the search widens one diamond at a time and takes the first free
        // cell in GetCircle's order, which scans x offsets upward from -radius, so at radius 1 the
        // left neighbour is tried first. A unit with Sail may take a reef, any other unit needs an
        // open cell. The loop ends only once such a cell is found.
        if (this.CheckPoint(point) && this.tiles[point].troop != null)
        {
            bool flag = false;
            int radius = 0;
            while (!flag)
            {
                radius++;
                foreach (Point item in this.GetCircle(point, radius, false))
                {
                    if (this.tiles[item].troop == null)
                    {
                        if (unit.AblityIds.Contains(UnitAbility.Sail))
                        {
                            point = item;
                            flag = true;
                            break;
                        }
                        if (!this.tiles[item].isReef)
                        {
                            point = item;
                            flag = true;
                            break;
                        }
                    }
                }
            }
        }
        component.point = point;
        component.dir = dir;
        base.StartCoroutine(component.SetSprite());
        // The scene position is set even for an off-map point, but only an on-map point is written
        // into tiles below.
        gameObject.transform.localPosition = BattleController.PointToPostion(point);
        if (look)
        {
            this.SetCam(point);
            component.BornShow();
        }
        component.level.ShowLevel(component.unit.Level);
        if (this.CheckPoint(point))
        {
            this.tiles[point].troop = component;
        }
        component.SortingOrder();
        // Fleet status 2 is checked before status 1, so a unit with both gets only effect 20.
        // Either status also sets the troop's morale to its maximum.
        if (unit.FleetStatus.Contains(2))
        {
            base.StartCoroutine(component.AddEffect(new TroopEffect(20, 0x63)));
            component.currentMorale = component.MaxMorale;
        }
        else if (unit.FleetStatus.Contains(1))
        {
            base.StartCoroutine(component.AddEffect(new TroopEffect(19, 0x63)));
            component.currentMorale = component.MaxMorale;
        }
        // The facing arrows stay hidden until SetFaceSelectColor turns them on.
        component.faceSelect.SetActive(false);
        return component;
    }

    /// <summary>
    /// Places the model for the battle's planet at a grid cell, tinted with the owning faction's
    /// colour style.
    /// </summary>
    public void SettlePlanet(Point point)
    {
        Planet planet = Informations.Instance.GetPlanet(planetId);
        int colorStyle = Informations.Instance.GetFaction(planet.faction).colorStyle;
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/PlanetModels/planetModel" + planet.planetType)) as GameObject;
        gameObject.transform.SetParent(this.planetRoof, false);
        gameObject.GetComponent<PlanetModelController>().SetColor(colorStyle);
        gameObject.transform.localPosition = BattleController.PointToPostion(point);
    }

    /// <summary>
    /// order indexes the planet's orbitalBuilding slots, and a value of 0 or less leaves the cell
    /// empty. Building ids 1, 2 and 3 give the tile a recovery rate of 0.3 for ship power, arm
    /// power and energy respectively. Any other id gets the model and the tile's building id only.
    /// </summary>
    public void SettleBuilding(int order, Point point)
    {
        int num = Informations.Instance.GetPlanet(planetId).orbitalBuilding[order];
        if (num > 0)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapItems/battleBuildings" + num)) as GameObject;
            gameObject.transform.SetParent(this.buildingRoof, false);
            gameObject.transform.localPosition = BattleController.PointToPostion(point);
            this.tiles[point].building = num;
            switch (num)
            {
                case 1:
                    this.tiles[point].ShipPowerRecover = 0.3f;
                    break;
                case 2:
                    this.tiles[point].ArmPowerRecover = 0.3f;
                    break;
                case 3:
                    this.tiles[point].energyRecover = 0.3f;
                    break;
            }
        }
    }

    /// <summary>
    /// Turns the fort in the planet's orbitalDefense slot into a unit, owned by a new fleet built
    /// from the planet, and places it for fortSide without moving the camera. A slot of 0 or less
    /// places nothing.
    /// </summary>
    public void SettleFort(int order, Point point, Directions dir)
    {
        Planet planet = Informations.Instance.GetPlanet(planetId);
        int id = planet.orbitalDefense[order];
        if (id > 0)
        {
            Building building = Informations.Instance.GetBuilding(id);
            Fleet fleet = new Fleet(planet);
            Unit unit = new Unit(building.unit, 0, fleet, false);
            Troop troop = this.SettleUnit(unit, point, dir, this.fortSide, false);
            this.tiles[point].troop = troop;
        }
    }

    /// <summary>
    /// Does what SettleFort does for orbitalMine slots, then gives the mine effect 15. A mine on
    /// the player's team gets its dive display. A mine on the enemy team has every unit sprite and
    /// its canvas switched off, so the player cannot see it.
    /// </summary>
    public void SettleMine(int order, Point point, Directions dir)
    {
        Planet planet = Informations.Instance.GetPlanet(planetId);
        int id = planet.orbitalMine[order];
        if (id > 0)
        {
            Building building = Informations.Instance.GetBuilding(id);
            Fleet fleet = new Fleet(planet);
            Unit unit = new Unit(building.unit, 0, fleet, false);
            Troop troop = this.SettleUnit(unit, point, dir, this.fortSide, false);
            this.tiles[point].troop = troop;
            // Effect 15 lets enemies move onto this cell (GetPointMoveCost) and keeps the troop
            // out of the hit markers in ShowWeaponRange and ShowAblityRange.
            base.StartCoroutine(troop.AddEffect(new TroopEffect(0xf, 0x64)));
            if (this.fortSide == Sides.Player || this.fortSide == Sides.PlayerAid)
            {
                if (!troop.diveShow)
                {
                    troop.OnDive(true);
                }
            }
            else
            {
                // GetNumber gives how many unit sprites to hide; the troop's canvas is hidden as
                // well.
                int number = troop.GetNumber();
                for (int i = 0; i < number; i++)
                {
                    troop.unitSprites[i].GetComponent<SpriteRenderer>().enabled = false;
                }
                troop.canvas.enabled = false;
            }
        }
    }

    /// <summary>
    /// Creates one fog object per cell, named after its coordinates (for example "x3y5"), and
    /// registers it in fogs. Dictionary.Add throws on a repeated point, so fogs must be empty
    /// first, as LoadMap leaves it.
    /// </summary>
    public void CreateFog()
    {
        for (int i = 0; i < this.xMax; i++)
        {
            for (int j = 0; j < this.yMax; j++)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/fog")) as GameObject;
                gameObject.transform.SetParent(this.fogRoof, false);
                Fog component = gameObject.GetComponent<Fog>();
                component.point = new Point(i, j);
                gameObject.transform.localPosition = BattleController.PointToPostion(component.point);
                gameObject.name = "x" + component.point.x + "y" + component.point.y;
                this.fogs.Add(component.point, component);
            }
        }
    }

    /// <summary>
    /// Reveals every cell inside the vision diamond of each live troop, separately for the player
    /// team (discover) and the enemy team (enemyDiscover). Flags are only ever set here, never
    /// cleared, so explored cells stay revealed. It then redraws every fog sprite and has each
    /// troop opposing the player recheck whether it can be seen.
    /// </summary>
    public void CheckFog()
    {
        foreach (Troop troop in this.GetFriendSide(Sides.Player))
        {
            int vision = troop.Vision;
            // GetCircle returns only on-map cells, so GetTile never returns null here. A vision of
            // 0 reveals just the troop's own cell.
            foreach (Point p in this.GetCircle(troop.point, vision, true))
            {
                this.GetTile(p).discover = true;
            }
        }
        foreach (Troop troop2 in this.GetFriendSide(Sides.Enemy))
        {
            int vision2 = troop2.Vision;
            foreach (Point p2 in this.GetCircle(troop2.point, vision2, true))
            {
                this.GetTile(p2).enemyDiscover = true;
            }
        }
        foreach (Fog fog in this.fogs.Values)
        {
            fog.CheckSprite();
        }
        foreach (Troop t in this.GetEnemySide(Sides.Player))
        {
            t.CheckEnemyVisible();
        }
    }

    /// <summary>
    /// Reveals the whole map to the player team and redraws through CheckFog.
    /// </summary>
    public void ClearFog()
    {
        foreach (MapTile mapTile in this.tiles.Values)
        {
            mapTile.discover = true;
        }
        this.CheckFog();
    }

    /// <summary>
    /// Reveals the whole map to the enemy team only. Fog sprites and enemy visibility are not
    /// refreshed here.
    /// </summary>
    public void ClearEnemyFog()
    {
        foreach (MapTile mapTile in this.tiles.Values)
        {
            mapTile.enemyDiscover = true;
        }
    }

    /// <summary>
    /// Inverse of PointToPostion, truncating toward zero. Example: for (1.28, -0.16), y = (int)(2 +
    /// (-0.5)) = (int)1.5 = 1 and x = (int)(2 - (-0.5)) = (int)2.5 = 2, giving grid (2, 1).
    /// </summary>
    public static Point PostionToPoint(Vector3 postion)
    {
        // The 0.32 offset in PointToPostion places every cell centre half a step inside the cell,
        // so the truncation here lands on the right cell.
        int num = (int)(postion.x / 0.64 + postion.y / 0.32);
        return new Point((int)(postion.x / 0.64 - postion.y / 0.32), num);
    }

    /// <summary>
    /// Isometric layout: each step in x or y moves 0.32 to the right, each x step moves 0.16 down
    /// and each y step moves 0.16 up. Grid (2, 1) maps to x = 0.32 + 3 × 0.32 = 1.28 and y = (1 -
    /// 2) × 0.16 = -0.16, with z 0.
    /// </summary>
    public static Vector3 PointToPostion(Point point)
    {
        float x = (float)(0.32 + ((point.x + point.y) * 0.32));
        float y = (float)((point.y - point.x) * 0.16);
        float z = 0f;
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Reverses every element except the last, in place. Example: [a, b, c, d, e] becomes [d, c, b,
    /// a, e]. num starts at 3, so the loop swaps 0 with 3 and then 1 with 2. LoadMap depends on the
    /// last element staying last, because it drops that element from every layer.
    /// </summary>
    public void Reverse(string[] arr)
    {
        int num = arr.Length - 2;
        for (int num2 = 0; num2 < num; num2++)
        {
            string text = arr[num];
            arr[num] = arr[num2];
            arr[num2] = text;
            num = num - 1;
        }
    }

    /// <summary>
    /// Moves the main camera straight to a cell, clamped to the LoadMap bounds, keeps its z and
    /// resets the orthographic size to 2.
    /// </summary>
    public void SetCam(Point point)
    {
        Vector3 vector = BattleController.PointToPostion(point);
        vector.x = ((vector.x > this.cameraPosMaxX) ? this.cameraPosMaxX : vector.x);
        vector.x = ((vector.x < this.cameraPosMinX) ? this.cameraPosMinX : vector.x);
        vector.y = ((vector.y > this.cameraPosMaxY) ? this.cameraPosMaxY : vector.y);
        vector.y = ((vector.y < this.cameraPosMinY) ? this.cameraPosMinY : vector.y);
        Camera.main.transform.position = new Vector3(vector.x, vector.y, Camera.main.transform.position.z);
        Camera.main.orthographicSize = 2f;
    }

    /// <summary>
    /// Moves the camera to a clamped world position over 0.1 seconds through the MoveTo extension,
    /// waits that long, then sets the zoom back to 2.
    /// </summary>
    public IEnumerator MoveCam(Vector3 pos)
    {
        pos.x = ((pos.x > this.cameraPosMaxX) ? this.cameraPosMaxX : pos.x);
        pos.x = ((pos.x < this.cameraPosMinX) ? this.cameraPosMinX : pos.x);
        pos.y = ((pos.y > this.cameraPosMaxY) ? this.cameraPosMaxY : pos.y);
        pos.y = ((pos.y < this.cameraPosMinY) ? this.cameraPosMinY : pos.y);
        Camera.main.transform.MoveTo(new Vector3(pos.x, pos.y, Camera.main.transform.position.z), 0.1f);
        yield return new WaitForSeconds(0.1f);
        Camera.main.orthographicSize = 2f;
        yield break;
    }

    /// <summary>
    /// Each axis moves on its own when mousePosition is within cameraBorder pixels of a screen edge
    /// or the matching WASD key is held. The speed is cameraMoveSpeed per second and the result is
    /// clamped to the bounds; at 60 frames a second one step is about 0.05 units. Opposite
    /// directions can both fire in one frame and cancel out.
    /// </summary>
    public void MoveCamera()
    {
        if (mousePosition.x <= cameraBorder || UnityEngine.Input.GetKey(KeyCode.A))
        {
            float x = Camera.main.transform.position.x;
            x = x - this.cameraMoveSpeed * Time.deltaTime;
            x = Mathf.Clamp(x, this.cameraPosMinX, this.cameraPosMaxX);
            Camera.main.transform.position = new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z);
        }
        if (mousePosition.x >= (Screen.width - cameraBorder) || UnityEngine.Input.GetKey(KeyCode.D))
        {
            float x2 = Camera.main.transform.position.x;
            x2 = x2 + this.cameraMoveSpeed * Time.deltaTime;
            x2 = Mathf.Clamp(x2, this.cameraPosMinX, this.cameraPosMaxX);
            Camera.main.transform.position = new Vector3(x2, Camera.main.transform.position.y, Camera.main.transform.position.z);
        }
        if (mousePosition.y <= cameraBorder || UnityEngine.Input.GetKey(KeyCode.S))
        {
            float y = Camera.main.transform.position.y;
            y = y - this.cameraMoveSpeed * Time.deltaTime;
            y = Mathf.Clamp(y, this.cameraPosMinY, this.cameraPosMaxY);
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, y, Camera.main.transform.position.z);
        }
        if (mousePosition.y >= (Screen.height - cameraBorder) || UnityEngine.Input.GetKey(KeyCode.W))
        {
            float y2 = Camera.main.transform.position.y;
            y2 = y2 + this.cameraMoveSpeed * Time.deltaTime;
            y2 = Mathf.Clamp(y2, this.cameraPosMinY, this.cameraPosMaxY);
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, y2, Camera.main.transform.position.z);
        }
    }

    /// <summary>
    /// True for cells with x from 0 to xMax - 1 and y from 0 to yMax - 1. Every lookup in tiles
    /// relies on this check.
    /// </summary>
    public bool CheckPoint(Point point)
    {
        return point.x < this.xMax && point.y < this.yMax && point.x >= 0 && point.y >= 0;
    }

    /// <summary>
    /// Returns null for off-map points, so any caller that uses the result without checking must
    /// pass an on-map point.
    /// </summary>
    public MapTile GetTile(Point point)
    {
        if (this.CheckPoint(point))
        {
            return this.tiles[point];
        }
        return null;
    }

    /// <summary>
    /// True when the point is off the map or the player team has discovered it.
    /// </summary>
    public bool CheckCover(Point point)
    {
        return !this.CheckPoint(point) || this.tiles[point].discover;
    }

    /// <summary>
    /// Returns the diamond of cells within Manhattan distance radius of center, clipped to the map.
    /// Unclipped, a radius r gives 2r² + 2r + 1 cells, so radius 2 gives 13. Cells come out in
    /// order of x offset from -radius to radius. With a radius of 0 or less the list holds only
    /// center when hasCenter is true, and is empty otherwise.
    /// </summary>
    public List<Point> GetCircle(Point center, int radius, bool hasCenter)
    {
        List<Point> list = new List<Point>();
        if (radius > 0)
        {
            for (int i = -radius; i <= radius; i++)
            {
                for (int j = -(radius - Mathf.Abs(i)); j <= (radius - Mathf.Abs(i)); j++)
                {
                    Point point = new Point(center.x + i, center.y + j);
                    if (this.CheckPoint(point))
                    {
                        list.Add(point);
                    }
                }
            }
            if (!hasCenter)
            {
                list.Remove(center);
            }
        }
        else if (hasCenter)
        {
            list.Add(center);
        }
        return list;
    }

    /// <summary>
    /// Returns the ring of cells at distance radiusMin to radiuMax by removing the inner diamond of
    /// radius radiusMin - 1. Example: 2 to 3 on an open map keeps the 8 cells at distance 2 and the
    /// 12 at distance 3. A radiusMin of 1 or less leaves the whole diamond without center.
    /// </summary>
    public List<Point> GetCircle(Point center, int radiusMin, int radiuMax)
    {
        List<Point> circle = this.GetCircle(center, radiuMax, false);
        if (radiusMin > 1)
        {
            List<Point> circle2 = this.GetCircle(center, radiusMin - 1, false);
            for (int i = circle.Count - 1; i >= 0; i--)
            {
                if (circle2.Contains(circle[i]))
                {
                    circle.RemoveAt(i);
                }
            }
        }
        return circle;
    }

    /// <summary>
    /// A straight line of up to length cells, starting next to center. West and East change x by -1
    /// and +1; North and South change y by +1 and -1. Off-map cells are skipped, so the line stops
    /// at the edge.
    /// </summary>
    public List<Point> GetDirect(Point center, Directions dir, int length)
    {
        List<Point> list = new List<Point>();
        switch (dir)
        {
            case Directions.West:
                for (int i = 1; i <= length; i++)
                {
                    Point point = new Point(center.x - i, center.y);
                    if (this.CheckPoint(point))
                    {
                        list.Add(point);
                    }
                }
                break;
            case Directions.North:
                for (int j = 1; j <= length; j++)
                {
                    Point point2 = new Point(center.x, center.y + j);
                    if (this.CheckPoint(point2))
                    {
                        list.Add(point2);
                    }
                }
                break;
            case Directions.East:
                for (int k = 1; k <= length; k++)
                {
                    Point point3 = new Point(center.x + k, center.y);
                    if (this.CheckPoint(point3))
                    {
                        list.Add(point3);
                    }
                }
                break;
            case Directions.South:
                for (int l = 1; l <= length; l++)
                {
                    Point item = new Point(center.x, center.y - l);
                    if (this.CheckPoint(item))
                    {
                        list.Add(item);
                    }
                }
                break;
        }
        return list;
    }

    /// <summary>
    /// All four straight lines together, in the order west, north, east, south. On an open map this
    /// gives 4 × length cells and never includes center.
    /// </summary>
    public List<Point> GetDirect(Point center, int length)
    {
        List<Point> list = new List<Point>();
        for (int i = 1; i <= length; i++)
        {
            Point point = new Point(center.x - i, center.y);
            if (this.CheckPoint(point))
            {
                list.Add(point);
            }
        }
        for (int j = 1; j <= length; j++)
        {
            Point point2 = new Point(center.x, center.y + j);
            if (this.CheckPoint(point2))
            {
                list.Add(point2);
            }
        }
        for (int k = 1; k <= length; k++)
        {
            Point point3 = new Point(center.x + k, center.y);
            if (this.CheckPoint(point3))
            {
                list.Add(point3);
            }
        }
        for (int l = 1; l <= length; l++)
        {
            Point item = new Point(center.x, center.y - l);
            if (this.CheckPoint(item))
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// A cone that widens away from center: the row at step i in the chosen direction spans 2i + 1
    /// cells. Length 2 on an open map gives 3 + 5 = 8 cells.
    /// </summary>
    public List<Point> GetFan(Point center, Directions dir, int length)
    {
        List<Point> list = new List<Point>();
        switch (dir)
        {
            case Directions.West:
                for (int i = 1; i <= length; i++)
                {
                    for (int j = -i; j <= i; j++)
                    {
                        Point point = new Point(center.x - i, center.y + j);
                        if (this.CheckPoint(point))
                        {
                            list.Add(point);
                        }
                    }
                }
                break;
            case Directions.North:
                for (int k = 1; k <= length; k++)
                {
                    for (int l = -k; l <= k; l++)
                    {
                        Point point2 = new Point(center.x + l, center.y + k);
                        if (this.CheckPoint(point2))
                        {
                            list.Add(point2);
                        }
                    }
                }
                break;
            case Directions.East:
                for (int m = 1; m <= length; m++)
                {
                    for (int n = -m; n <= m; n++)
                    {
                        Point point3 = new Point(center.x + m, center.y + n);
                        if (this.CheckPoint(point3))
                        {
                            list.Add(point3);
                        }
                    }
                }
                break;
            case Directions.South:
                for (int num = 1; num <= length; num++)
                {
                    for (int num2 = -num; num2 <= num; num2++)
                    {
                        Point item = new Point(center.x + num2, center.y - num);
                        if (this.CheckPoint(item))
                        {
                            list.Add(item);
                        }
                    }
                }
                break;
        }
        return list;
    }

    /// <summary>
    /// The full square of side 2 × length + 1 around center, center included; length 1 gives 9
    /// cells.
    /// </summary>
    public List<Point> GetFan(Point center, int length)
    {
        List<Point> list = new List<Point>();
        for (int i = -length; i <= length; i++)
        {
            for (int j = -length; j <= length; j++)
            {
                Point point = new Point(center.x + i, center.y + j);
                if (this.CheckPoint(point))
                {
                    list.Add(point);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Draws move markers only when the selected troop can still act (actionOver is false or
    /// hitAndRun is set) and its moveBackUp is null. The markers cover every cell from GetMoveArea,
    /// including occupied cells and the troop's own cell.
    /// </summary>
    public void ShowPlayerMoveRange()
    {
        this.ClearMoveRange();
        MapTile tile = this.GetTile(this.selectPoint);
        if (tile.troop != null && (!tile.troop.actionOver || tile.troop.hitAndRun) && tile.troop.moveBackUp == null)
        {
            Dictionary<Point, MoveCost> moveArea = this.GetMoveArea(tile.troop);
            if (moveArea.Count > 0)
            {
                foreach (Point item in new List<Point>(moveArea.Keys))
                {
                    GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/moveRegion")) as GameObject;
                    gameObject.transform.SetParent(this.moveRegion, false);
                    gameObject.transform.localPosition = BattleController.PointToPostion(item);
                }
            }
        }
    }

    /// <summary>
    /// Draws any selected troop's reach from GetAIMoveArea. Troops on the player team use the
    /// supply-style marker; all others use the attack-style marker.
    /// </summary>
    public void ShowOtherTroopMoveRange()
    {
        this.ClearMoveRange();
        MapTile tile = this.GetTile(this.selectPoint);
        if (tile.troop != null)
        {
            Dictionary<Point, MoveCost> aIMoveArea = this.GetAIMoveArea(tile.troop);
            if (aIMoveArea.Count > 0)
            {
                string path = "Prefabs/Battle/MapEffect/attackRegionShow";
                if (tile.troop.Side == Sides.PlayerAid || tile.troop.Side == Sides.Player)
                {
                    path = "Prefabs/Battle/MapEffect/supplyRegionShow";
                }
                foreach (Point item in new List<Point>(aIMoveArea.Keys))
                {
                    GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject;
                    gameObject.transform.SetParent(this.moveRegion, false);
                    gameObject.transform.localPosition = BattleController.PointToPostion(item);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every marker under moveRegion, including the lead range drawn by ShowLeadEffect.
    /// </summary>
    public void ClearMoveRange()
    {
        for (int i = this.moveRegion.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(this.moveRegion.GetChild(i).gameObject);
        }
    }

    public void ClearActionRange()
    {
        for (int i = this.actionRegion.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(this.actionRegion.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Cost of entering one cell: 0 for the troop's own cell, 1 for a passable cell and 101 for a
    /// blocked one, so subtracting a block from any movement below 101 leaves a negative remainder.
    /// A cell is blocked when it is off the map, not yet discovered by the troop's team, or holds
    /// an enemy without effect 15. It is also blocked when it holds a type 9, 10 or 11 unit of
    /// either team without effect 15, or is a reef and the troop lacks Sail.
    /// </summary>
    public int GetPointMoveCost(Troop troop, Point point)
    {
        if (!this.CheckPoint(point))
        {
            return 101;
        }
        if (point == troop.point)
        {
            return 0;
        }
        MapTile tile = this.GetTile(point);
        if (!tile.discover && (troop.Side == Sides.Player || troop.Side == Sides.PlayerAid))
        {
            return 101;
        }
        if (!tile.enemyDiscover && (troop.Side == Sides.Enemy || troop.Side == Sides.EnemyAid))
        {
            return 101;
        }
        if (tile.troop != null)
        {
            if (tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15))
            {
                return 101;
            }
            if (tile.troop.unit.Type == 9 || tile.troop.unit.Type == 10 || tile.troop.unit.Type == 11)
            {
                if (!tile.troop.EffectListContain(15))
                {
                    return 101;
                }
            }
        }
        if (tile.isReef)
        {
            if (troop.unit.AblityIds.Contains(UnitAbility.Sail))
            {
                return 1;
            }
            return 101;
        }
        return 1;
    }

    /// <summary>
    /// The cells a troop may end its move on: GetMoveArea minus every other occupied cell, except a
    /// cell held by an enemy with effect 15. Tracing the branches, a friendly troop is always
    /// removed. Because GetPointMoveCost gives friendly cells cost 1, a troop can pass through them
    /// but not stop on them.
    /// </summary>
    public Dictionary<Point, MoveCost> GetMoveTargetArea(Troop troop)
    {
        Dictionary<Point, MoveCost> dictionary = new Dictionary<Point, MoveCost>();
        dictionary = this.GetMoveArea(troop);
        if (dictionary.Count > 0)
        {
            List<Point> list = new List<Point>(dictionary.Keys);
            for (int i = 0; i < list.Count; i++)
            {
                MapTile tile = this.GetTile(list[i]);
                if (tile.troop != null && list[i] != troop.point)
                {
                    if (tile.troop.EffectListContain(15))
                    {
                        if (!troop.CheckEnemy(tile.troop))
                        {
                            dictionary.Remove(list[i]);
                        }
                    }
                    else if (!tile.troop.EffectListContain(15))
                    {
                        dictionary.Remove(list[i]);
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Breadth-first spread from the troop's cell. dictionary is the current frontier and
    /// dictionary2 the settled cells. Each round pushes the four neighbours of every frontier cell
    /// with movementLeft reduced by GetPointMoveCost, keeping only non-negative remainders, and
    /// keeping the larger remainder when two frontier cells reach the same neighbour. Each MoveCost
    /// also records the cell it came from, so a path can be traced back to the start, whose source
    /// is (-1, -1).
    /// </summary>
    public Dictionary<Point, MoveCost> GetMoveArea(Troop troop)
    {
        Dictionary<Point, MoveCost> dictionary = new Dictionary<Point, MoveCost>();
        Dictionary<Point, MoveCost> dictionary2 = new Dictionary<Point, MoveCost>();
        // Effects 4, 5 and 12 hold the troop in place: the result is empty and does not even
        // contain its own cell.
        if (troop.EffectListContain(4) || troop.EffectListContain(5) || troop.EffectListContain(12))
        {
            return dictionary2;
        }
        // Ability 17 skips path finding. Every passable cell within currentMove can be reached
        // directly, each with movementLeft 0 and the troop's own cell as its source.
        if (troop.unit.AblityIds.Contains(17))
        {
            foreach (Point point in this.GetCircle(troop.point, troop.currentMove, true))
            {
                if (this.GetPointMoveCost(troop, point) <= 1)
                {
                    MoveCost value = new MoveCost(0, troop.point);
                    dictionary2.Add(point, value);
                }
            }
            return dictionary2;
        }
        MoveCost value2 = new MoveCost(troop.currentMove, new Point(-1, -1));
        dictionary.Add(troop.point, value2);
        // Example with currentMove 2 on open space. Round one settles the start (2 left) and adds
        // four neighbours with 1 left. Round two settles those and adds eight cells with 0 left.
        // Round three settles the eight, whose neighbours would have -1 left and are dropped,
        // leaving the 13-cell diamond.
        while (dictionary.Count > 0)
        {
            List<Point> list = new List<Point>(dictionary.Keys);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Point[] array = new Point[]
                {
                    list[i].Up,
                    list[i].Down,
                    list[i].Left,
                    list[i].Right
                };
                for (int j = 0; j < 4; j++)
                {
                    if (!dictionary2.ContainsKey(array[j]))
                    {
                        // The remainder for the neighbour is the frontier cell's remainder minus
                        // the neighbour's cost. A blocked neighbour (cost 101) goes below zero
                        // unless the troop has 101 or more movement left.
                        int num = dictionary[list[i]].movementLeft - this.GetPointMoveCost(troop, array[j]);
                        if (num >= 0)
                        {
                            if (dictionary.ContainsKey(array[j]))
                            {
                                if (num > dictionary[array[j]].movementLeft)
                                {
                                    dictionary[array[j]] = new MoveCost(num, list[i]);
                                }
                            }
                            else
                            {
                                dictionary.Add(array[j], new MoveCost(num, list[i]));
                            }
                        }
                    }
                }
                // A frontier cell is settled only after all its neighbours have been pushed, and
                // settled cells are never revisited, so a cell's MoveCost is fixed in the round it
                // is settled.
                dictionary2.Add(list[i], dictionary[list[i]]);
                dictionary.Remove(list[i]);
            }
        }
        return dictionary2;
    }

    /// <summary>
    /// The same spread as GetMoveArea, but neighbours come from GetCircle(cell, 1, false) and costs
    /// from AIPointMoveCost with both flags false, which applies the same rules as
    /// GetPointMoveCost. The start's source is its own cell rather than (-1, -1).
    /// </summary>
    public Dictionary<Point, MoveCost> GetAIMoveArea(Troop troop)
    {
        Dictionary<Point, MoveCost> dictionary = new Dictionary<Point, MoveCost>();
        Dictionary<Point, MoveCost> dictionary2 = new Dictionary<Point, MoveCost>();
        MoveCost value = new MoveCost(troop.currentMove, troop.point);
        dictionary.Add(troop.point, value);
        if (troop.EffectListContain(4) || troop.EffectListContain(5) || troop.EffectListContain(12))
        {
            return dictionary2;
        }
        // For ability 17 the direct jump also skips cells held by a friendly troop, because
        // AIPointMoveCost is called here with isNoTroop set to true.
        if (troop.unit.AblityIds.Contains(17))
        {
            foreach (Point point in this.GetCircle(troop.point, troop.currentMove, true))
            {
                if (this.AIPointMoveCost(troop, point, false, true) <= 1)
                {
                    MoveCost value2 = new MoveCost(0, troop.point);
                    dictionary2.Add(point, value2);
                }
            }
            return dictionary2;
        }
        while (dictionary.Count > 0)
        {
            List<Point> list = new List<Point>(dictionary.Keys);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                List<Point> circle = this.GetCircle(list[i], 1, false);
                if (circle.Count > 0)
                {
                    for (int j = circle.Count - 1; j >= 0; j--)
                    {
                        if (!dictionary2.ContainsKey(circle[j]))
                        {
                            int num = dictionary[list[i]].movementLeft - this.AIPointMoveCost(troop, circle[j], false, false);
                            if (num >= 0)
                            {
                                if (dictionary.ContainsKey(circle[j]))
                                {
                                    if (num > dictionary[circle[j]].movementLeft)
                                    {
                                        dictionary[circle[j]] = new MoveCost(num, list[i]);
                                    }
                                }
                                else
                                {
                                    dictionary.Add(circle[j], new MoveCost(num, list[i]));
                                }
                            }
                        }
                    }
                }
                dictionary2.Add(list[i], dictionary[list[i]]);
                dictionary.Remove(list[i]);
            }
        }
        return dictionary2;
    }

    /// <summary>
    /// Narrows GetAIMoveArea to cells the troop can stand on: empty cells, cells holding an enemy
    /// with effect 15, and the troop's own cell.
    /// </summary>
    public List<Point> GetMoveAreaNoTroop(Troop troop)
    {
        List<Point> list = new List<Point>();
        Dictionary<Point, MoveCost> aIMoveArea = this.GetAIMoveArea(troop);
        if (aIMoveArea.Count > 0)
        {
            foreach (Point point in aIMoveArea.Keys)
            {
                MapTile tile = this.GetTile(point);
                if (tile.troop == null)
                {
                    list.Add(point);
                }
                else
                {
                    if (tile.troop.CheckEnemy(troop) && tile.troop.EffectListContain(15))
                    {
                        list.Add(point);
                    }
                    if (point == troop.point)
                    {
                        list.Add(point);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// A distance map for AI planning that covers the whole reachable map rather than one turn. The
    /// budget is 100, or 10000 when isFinding is set. With isFinding, fog and blocking troops are
    /// ignored and a reef costs 101 instead of stopping the spread. With isNoTroop, cells held by
    /// friendly troops other than the mover are removed from the result afterwards.
    /// </summary>
    public Dictionary<Point, MoveCost> AIMapMoveArea(Troop troop, bool isFinding, bool isNoTroop)
    {
        int point = 100;
        if (isFinding)
        {
            point = 10000;
        }
        Dictionary<Point, MoveCost> dictionary = new Dictionary<Point, MoveCost>();
        Dictionary<Point, MoveCost> dictionary2 = new Dictionary<Point, MoveCost>();
        MoveCost value = new MoveCost(point, troop.point);
        dictionary.Add(troop.point, value);
        // A troop held in place (effects 4, 5 or 12) gets back only its own cell, carrying the
        // full budget.
        if (troop.EffectListContain(4) || troop.EffectListContain(5) || troop.EffectListContain(12))
        {
            return dictionary;
        }
        // For ability 17 this returns every cell the troop could land on directly, with
        // movementLeft holding point2.Distance(troop.point) rather than a remainder; the troop's
        // own cell costs 0 and is left out.
        if (troop.unit.AblityIds.Contains(17))
        {
            List<Point> list = new List<Point>(this.tiles.Keys);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Point point2 = list[i];
                if (this.AIPointMoveCost(troop, point2, false, true) == 1)
                {
                    MoveCost value2 = new MoveCost(point2.Distance(troop.point), troop.point);
                    dictionary2.Add(point2, value2);
                }
            }
            return dictionary2;
        }
        while (dictionary.Count > 0)
        {
            List<Point> list2 = new List<Point>(dictionary.Keys);
            for (int j = list2.Count - 1; j >= 0; j--)
            {
                List<Point> circle = this.GetCircle(list2[j], 1, false);
                if (circle.Count > 0)
                {
                    for (int k = circle.Count - 1; k >= 0; k--)
                    {
                        if (!dictionary2.ContainsKey(circle[k]))
                        {
                            int num = dictionary[list2[j]].movementLeft - this.AIPointMoveCost(troop, circle[k], isFinding, false);
                            // Unlike the >= 0 test in GetMoveArea, the remainder here must stay
                            // above zero, so a budget of 100 allows at most 99 unit steps.
                            if (num > 0)
                            {
                                if (dictionary.ContainsKey(circle[k]))
                                {
                                    if (num > dictionary[circle[k]].movementLeft)
                                    {
                                        dictionary[circle[k]] = new MoveCost(num, list2[j]);
                                    }
                                }
                                else
                                {
                                    dictionary.Add(circle[k], new MoveCost(num, list2[j]));
                                }
                            }
                        }
                    }
                }
                dictionary2.Add(list2[j], dictionary[list2[j]]);
                dictionary.Remove(list2[j]);
            }
        }
        if (isNoTroop)
        {
            List<Point> list3 = new List<Point>(dictionary2.Keys);
            if (list3.Count > 0)
            {
                for (int l = list3.Count - 1; l >= 0; l--)
                {
                    // Cells held by troops that are not enemies are removed from the result,
                    // although the spread has already passed through them.
                    if (this.GetTile(list3[l]).troop != null && !this.GetTile(list3[l]).troop.CheckEnemy(troop) && list3[l] != troop.point)
                    {
                        dictionary2.Remove(list3[l]);
                    }
                }
            }
        }
        return dictionary2;
    }

    /// <summary>
    /// The cost rule shared by the AI searches. With isFinding false it follows the same rules as
    /// GetPointMoveCost. With isFinding true it skips the fog checks and the enemy and mine
    /// blocking checks; only the map edge, reefs and, when isNoTroop is set, friendly occupied
    /// cells still cost 101.
    /// </summary>
    public int AIPointMoveCost(Troop troop, Point point, bool isFinding, bool isNoTroop)
    {
        if (!this.CheckPoint(point))
        {
            return 101;
        }
        if (point == troop.point)
        {
            return 0;
        }
        MapTile tile = this.GetTile(point);
        if (!isFinding)
        {
            if (!tile.discover && (troop.Side == Sides.Player || troop.Side == Sides.PlayerAid))
            {
                return 101;
            }
            if (!tile.enemyDiscover && (troop.Side == Sides.Enemy || troop.Side == Sides.EnemyAid))
            {
                return 101;
            }
        }
        if (tile.troop != null)
        {
            if (!isFinding)
            {
                if (tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15))
                {
                    return 101;
                }
                if (tile.troop.unit.Type == 9 || tile.troop.unit.Type == 10 || tile.troop.unit.Type == 11)
                {
                    if (!tile.troop.EffectListContain(15))
                    {
                        return 101;
                    }
                }
            }
            // This check runs in both modes: with isNoTroop set, a cell held by a troop that is
            // not an enemy costs 101.
            if (isNoTroop && !tile.troop.CheckEnemy(troop) && point != troop.point)
            {
                return 101;
            }
        }
        if (tile.isReef)
        {
            if (troop.unit.AblityIds.Contains(UnitAbility.Sail))
            {
                return 1;
            }
            return 101;
        }
        return 1;
    }

    /// <summary>
    /// Maps a weapon's rangeType to a set of cells: 0 is the troop's own cell, 1 the ring from
    /// rangeMin to rangeMax, 2 the four adjacent cells and 3 a cross of rangeMax. Types 4 and 5
    /// give a cross when allDir is set, or otherwise a line in the troop's facing, of effectRange
    /// and rangeMax respectively. Type 6 gives a full square (allDir) or a fan of effectRange. Any
    /// other type gives an empty list.
    /// </summary>
    public List<Point> GetWeaponRange(Troop troop, UnitWeapon weapon, bool allDir)
    {
        List<Point> result = new List<Point>();
        switch (weapon.rangeType)
        {
            case 0:
                result.Add(troop.point);
                break;
            case 1:
                result = this.GetCircle(troop.point, weapon.rangeMin, weapon.rangeMax);
                break;
            case 2:
                result = this.GetCircle(troop.point, 1, false);
                break;
            case 3:
                result = this.GetDirect(troop.point, weapon.rangeMax);
                break;
            case 4:
                if (allDir)
                {
                    result = this.GetDirect(troop.point, weapon.effectRange);
                }
                else
                {
                    result = this.GetDirect(troop.point, troop.dir, weapon.effectRange);
                }
                break;
            case 5:
                if (allDir)
                {
                    result = this.GetDirect(troop.point, weapon.rangeMax);
                }
                else
                {
                    result = this.GetDirect(troop.point, troop.dir, weapon.rangeMax);
                }
                break;
            case 6:
                if (allDir)
                {
                    result = this.GetFan(troop.point, weapon.effectRange);
                }
                else
                {
                    result = this.GetFan(troop.point, troop.dir, weapon.effectRange);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// rangeType 0 gives the troop's own cell, 1 the diamond of ablity.range with its centre, and 2
    /// the four adjacent cells. Any other type gives an empty list.
    /// </summary>
    public List<Point> GetAblityRange(Troop troop, UnitAbility ablity, bool allDir)
    {
        List<Point> result = new List<Point>();
        switch (ablity.rangeType)
        {
            case 0:
                result.Add(troop.point);
                break;
            case 1:
                result = this.GetCircle(troop.point, ablity.range, true);
                break;
            case 2:
                result = this.GetCircle(troop.point, 1, false);
                break;
        }
        return result;
    }

    /// <summary>
    /// Clears the old action markers and draws a weapon's reach. Cells that will be hit get the
    /// strong attackRegion marker and the rest get attackRegionShow. weapon.target decides the
    /// split: 0 marks the effect diamond around the troop itself, and 1 marks discovered enemies
    /// without effect 15 inside the range. 2 marks the effect diamond around selectPoint when
    /// selectPoint is in range, and 3 marks the cells along the troop's current facing.
    /// </summary>
    public void ShowWeaponRange(Troop troop, UnitWeapon weapon)
    {
        this.ClearActionRange();
        List<Point> weaponRange = this.GetWeaponRange(troop, weapon, true);
        switch (weapon.target)
        {
            case 0:
                {
                    foreach (Point p in this.GetCircle(troop.point, weapon.effectRange, true))
                    {
                        GameObject showObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
                        showObj.transform.SetParent(this.actionRegion, false);
                        showObj.transform.localPosition = BattleController.PointToPostion(p);
                    }
                    break;
                }
            case 1:
                {
                    foreach (Point point in weaponRange)
                    {
                        MapTile tile = this.GetTile(point);
                        if (tile.discover && tile.troop != null && tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15))
                        {
                            GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
                            gameObject.transform.SetParent(this.actionRegion, false);
                            gameObject.transform.localPosition = BattleController.PointToPostion(point);
                        }
                        else
                        {
                            GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegionShow")) as GameObject;
                            gameObject2.transform.SetParent(this.actionRegion, false);
                            gameObject2.transform.localPosition = BattleController.PointToPostion(point);
                        }
                    }
                    break;
                }
            case 2:
                {
                    // Blast cells are removed from the range list so they are not drawn twice.
                    // Blast cells that lie outside the range are still drawn.
                    if (weaponRange.Contains(this.selectPoint))
                    {
                        foreach (Point p2 in this.GetCircle(selectPoint, weapon.effectRange, true))
                        {
                            weaponRange.Remove(p2);
                            GameObject showObj2 = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
                            showObj2.transform.SetParent(this.actionRegion, false);
                            showObj2.transform.localPosition = BattleController.PointToPostion(p2);
                        }
                    }
                    foreach (Point p3 in weaponRange)
                    {
                        GameObject showObj3 = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegionShow")) as GameObject;
                        showObj3.transform.SetParent(this.actionRegion, false);
                        showObj3.transform.localPosition = BattleController.PointToPostion(p3);
                    }
                    break;
                }
            case 3:
                {
                    // Weapon types that ignore direction return the same set with allDir false, so
                    // for them every cell is drawn as a hit.
                    List<Point> weaponRange2 = this.GetWeaponRange(troop, weapon, false);
                    foreach (Point p4 in weaponRange2)
                    {
                        weaponRange.Remove(p4);
                        GameObject showObj4 = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
                        showObj4.transform.SetParent(this.actionRegion, false);
                        showObj4.transform.localPosition = BattleController.PointToPostion(p4);
                    }
                    foreach (Point p5 in weaponRange)
                    {
                        GameObject showObj5 = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegionShow")) as GameObject;
                        showObj5.transform.SetParent(this.actionRegion, false);
                        showObj5.transform.localPosition = BattleController.PointToPostion(p5);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Adds hit markers for the weapon's facing-only range, without clearing earlier markers.
    /// </summary>
    public void ShowDirectDamageArea(Troop troop, UnitWeapon weapon)
    {
        List<Point> weaponRange = this.GetWeaponRange(troop, weapon, false);
        foreach (Point item in weaponRange)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
            gameObject.transform.SetParent(this.actionRegion, false);
            gameObject.transform.localPosition = BattleController.PointToPostion(item);
        }
    }

    /// <summary>
    /// Adds hit markers for the effect diamond around a chosen centre, centre included, without
    /// clearing earlier markers.
    /// </summary>
    public void ShowDamageArea(Point center, UnitWeapon weapon)
    {
        List<Point> circle = this.GetCircle(center, weapon.effectRange, true);
        foreach (Point item in circle)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
            gameObject.transform.SetParent(this.actionRegion, false);
            gameObject.transform.localPosition = BattleController.PointToPostion(item);
        }
    }

    /// <summary>
    /// Draws an ability's reach according to its target. Target 1 marks discovered enemies without
    /// effect 15 as attack cells, 4 marks cells holding a troop that is not an enemy as supply
    /// cells, and 0 marks the effect diamond around the caster, without its centre. Other targets
    /// leave the area empty after the clear.
    /// </summary>
    public void ShowAblityRange(Troop troop, UnitAbility ability)
    {
        this.ClearActionRange();
        List<Point> ablityRange = this.GetAblityRange(troop, ability, false);
        if (ability.target == 1)
        {
            foreach (Point point in ablityRange)
            {
                MapTile tile = this.GetTile(point);
                if (tile.discover && tile.troop != null && tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15))
                {
                    GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
                    gameObject.transform.SetParent(this.actionRegion, false);
                    gameObject.transform.localPosition = BattleController.PointToPostion(point);
                }
                else
                {
                    GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegionShow")) as GameObject;
                    gameObject2.transform.SetParent(this.actionRegion, false);
                    gameObject2.transform.localPosition = BattleController.PointToPostion(point);
                }
            }
        }
        else if (ability.target == 4)
        {
            foreach (Point point2 in ablityRange)
            {
                MapTile tile2 = this.GetTile(point2);
                bool flag = false;
                if (tile2.troop != null && !tile2.troop.CheckEnemy(troop))
                {
                    flag = true;
                }
                if (flag)
                {
                    GameObject gameObject3 = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/supplyRegion")) as GameObject;
                    gameObject3.transform.SetParent(this.actionRegion, false);
                    gameObject3.transform.localPosition = BattleController.PointToPostion(point2);
                }
                else
                {
                    GameObject gameObject4 = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/supplyRegionShow")) as GameObject;
                    gameObject4.transform.SetParent(this.actionRegion, false);
                    gameObject4.transform.localPosition = BattleController.PointToPostion(point2);
                }
            }
        }
        else if (ability.target == 0)
        {
            foreach (Point p in this.GetCircle(troop.point, ability.effectRange, false))
            {
                GameObject gameObject5 = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/supplyRegion")) as GameObject;
                gameObject5.transform.SetParent(this.actionRegion, false);
                gameObject5.transform.localPosition = BattleController.PointToPostion(p);
            }
        }
    }

    /// <summary>
    /// Shows the four facing arrows and makes the one whose index equals the integer value of
    /// troop.dir blue; the other three are white.
    /// </summary>
    public void SetFaceSelectColor(Troop troop)
    {
        troop.faceSelect.SetActive(true);
        for (int i = 0; i < 4; i++)
        {
            if (i == (int)troop.dir)
            {
                troop.faceSelectImages[i].sprite = this.faceSelectBlue[i];
            }
            else
            {
                troop.faceSelectImages[i].sprite = this.faceSelectWhite[i];
            }
        }
    }

    /// <summary>
    /// Shares the TP from a kill. The acting side gets the full amount, and every other side with a
    /// fleet and a living flagship gets 75%, enemies included. AddTp then applies each receiver's
    /// own bonuses and cap.
    /// </summary>
    public void AddDestroyTp(Sides side, int TpCount)
    {
        // The share is truncated: 10 × 0.75 = 7.5 gives 7, and 1 gives 0.
        int TpCount2 = (int)(TpCount * 0.75);
        switch (side)
        {
            case Sides.Player:
                if (this.playerFleet != null && this.playerFlagship)
                {
                    this.AddTp(Sides.Player, TpCount);
                }
                if (this.enemyFleet != null && this.enemyFlagship)
                {
                    this.AddTp(Sides.Enemy, TpCount2);
                }
                if (this.playerAidFleet != null && this.playerAidFlagship)
                {
                    this.AddTp(Sides.PlayerAid, TpCount2);
                }
                if (this.enemyAidFleet != null && this.enemyAidFlagship)
                {
                    this.AddTp(Sides.EnemyAid, TpCount2);
                    break;
                }
                break;
            case Sides.PlayerAid:
                if (this.playerFleet != null && this.playerFlagship)
                {
                    this.AddTp(Sides.Player, TpCount2);
                }
                if (this.enemyFleet != null && this.enemyFlagship)
                {
                    this.AddTp(Sides.Enemy, TpCount2);
                }
                if (this.playerAidFleet != null && this.playerAidFlagship)
                {
                    this.AddTp(Sides.PlayerAid, TpCount);
                }
                if (this.enemyAidFleet != null && this.enemyAidFlagship)
                {
                    this.AddTp(Sides.EnemyAid, TpCount2);
                    break;
                }
                break;
            case Sides.Enemy:
                if (this.playerFleet != null && this.playerFlagship)
                {
                    this.AddTp(Sides.Player, TpCount2);
                }
                if (this.enemyFleet != null && this.enemyFlagship)
                {
                    this.AddTp(Sides.Enemy, TpCount);
                }
                if (this.playerAidFleet != null && this.playerAidFlagship)
                {
                    this.AddTp(Sides.PlayerAid, TpCount2);
                }
                if (this.enemyAidFleet != null && this.enemyAidFlagship)
                {
                    this.AddTp(Sides.EnemyAid, TpCount2);
                    break;
                }
                break;
            case Sides.EnemyAid:
                if (this.playerFleet != null && this.playerFlagship)
                {
                    this.AddTp(Sides.Player, TpCount2);
                }
                if (this.enemyFleet != null && this.enemyFlagship)
                {
                    this.AddTp(Sides.Enemy, TpCount2);
                }
                if (this.playerAidFleet != null && this.playerAidFlagship)
                {
                    this.AddTp(Sides.PlayerAid, TpCount2);
                }
                if (this.enemyAidFleet != null && this.enemyAidFlagship)
                {
                    this.AddTp(Sides.EnemyAid, TpCount);
                    break;
                }
                break;
        }
    }

    /// <summary>
    /// Adds TP to one side only when it has a fleet, its flagship is up and its commander's tactics
    /// value is above 0. Skill 53 adds 20% and talent 117 adds 15%. The result is truncated and the
    /// total clamped to 0 through that side's cap; for example, 10 TP with both bonuses becomes 13.
    /// </summary>
    public void AddTp(Sides side, int TpCount)
    {
        double num = 1.0;
        switch (side)
        {
            case Sides.Player:
                if (this.playerFleet != null && this.playerFlagship && Informations.Instance.GetCommander(this.playerFleet.commander).tactics > 0)
                {
                    if (this.playerFleet.commander != 0)
                    {
                        if (Informations.Instance.GetCommander(this.playerFleet.commander).SkillsContain(53))
                        {
                            num += 0.2;
                        }
                        if (Informations.Instance.GetCommander(this.playerFleet.commander).talent == 117)
                        {
                            num += 0.15;
                        }
                    }
                    TpCount = (int)(TpCount * num);
                    this.playerTP = Mathf.Clamp(this.playerTP + TpCount, 0, this.playerTPMax);
                }
                break;
            case Sides.PlayerAid:
                if (this.playerAidFleet != null && this.playerAidFlagship && Informations.Instance.GetCommander(this.playerAidFleet.commander).tactics > 0)
                {
                    if (this.playerAidFleet.commander != 0)
                    {
                        if (Informations.Instance.GetCommander(this.playerAidFleet.commander).SkillsContain(53))
                        {
                            num += 0.2;
                        }
                        if (Informations.Instance.GetCommander(this.playerAidFleet.commander).talent == 117)
                        {
                            num += 0.15;
                        }
                    }
                    TpCount = (int)(TpCount * num);
                    this.playerAidTP = Mathf.Clamp(this.playerAidTP + TpCount, 0, this.playerAidTPMax);
                }
                break;
            case Sides.Enemy:
                if (this.enemyFleet != null && this.enemyFlagship && Informations.Instance.GetCommander(this.enemyFleet.commander).tactics > 0)
                {
                    if (this.enemyFleet.commander != 0)
                    {
                        if (Informations.Instance.GetCommander(this.enemyFleet.commander).SkillsContain(53))
                        {
                            num += 0.2;
                        }
                        if (Informations.Instance.GetCommander(this.enemyFleet.commander).talent == 117)
                        {
                            num += 0.15;
                        }
                    }
                    TpCount = (int)(TpCount * num);
                    this.enemyTP = Mathf.Clamp(this.enemyTP + TpCount, 0, this.enemyTPMax);
                }
                break;
            case Sides.EnemyAid:
                if (this.enemyAidFleet != null && this.enemyAidFlagship && Informations.Instance.GetCommander(this.enemyAidFleet.commander).tactics > 0)
                {
                    if (this.enemyAidFleet.commander != 0)
                    {
                        if (Informations.Instance.GetCommander(this.enemyAidFleet.commander).SkillsContain(53))
                        {
                            num += 0.2;
                        }
                        if (Informations.Instance.GetCommander(this.enemyAidFleet.commander).talent == 117)
                        {
                            num += 0.15;
                        }
                    }
                    TpCount = (int)(TpCount * num);
                    this.enemyAidTP = Mathf.Clamp(this.enemyAidTP + TpCount, 0, this.enemyAidTPMax);
                }
                break;
        }
        // The TP panels are redrawn whenever they are active, even when this call added nothing.
        if (this.mainUICtrl.playerBack.activeSelf)
        {
            this.mainUICtrl.ShowPlayerTP();
        }
        if (this.mainUICtrl.aiBack.activeSelf)
        {
            this.mainUICtrl.ShowAITP();
        }
    }

    /// <summary>
    /// Empties a side's TP after use and raises that side's cap by Informations.tacticsCostAdd, so
    /// every use lifts the next maximum. For example, a cap of 100 with an increase of 20 becomes
    /// 120.
    /// </summary>
    public void TPClear(Sides side)
    {
        switch (side)
        {
            case Sides.Player:
                this.playerTP = 0;
                this.playerTPMax += Informations.tacticsCostAdd;
                break;
            case Sides.PlayerAid:
                this.playerAidTP = 0;
                this.playerAidTPMax += Informations.tacticsCostAdd;
                break;
            case Sides.Enemy:
                this.enemyTP = 0;
                this.enemyTPMax += Informations.tacticsCostAdd;
                break;
            case Sides.EnemyAid:
                this.enemyAidTP = 0;
                this.enemyAidTPMax += Informations.tacticsCostAdd;
                break;
        }
        if (this.mainUICtrl.playerBack.activeSelf)
        {
            this.mainUICtrl.ShowPlayerTP();
        }
        if (this.mainUICtrl.aiBack.activeSelf)
        {
            this.mainUICtrl.ShowAITP();
        }
    }

    /// <summary>
    /// Stores in Informations a new report built from the static battle setup and the given result;
    /// CheckSide passes 1 when the turn limit is exceeded. EndCheckAidFleet edits this same report,
    /// so it must run after this method.
    /// </summary>
    public void DoBattleReport(int battleResult)
    {
        Informations.Instance.battleReport = new BattleReport
        {
            attackFleet = attackFleet,
            defenceFleet = defenceFleet,
            attackAidFleet = attackAidFleet,
            defenceAidFleet = defenceAidFleet,
            planetId = planetId,
            result = battleResult,
            noPlanetFleetType = noPlanetFleetType,
            fleetKillPower = fleetKillPower
        };
    }

    /// <summary>
    /// In a space battle every AI side gets NormalAttack. On a planet, a fleet of the planet's
    /// faction that sits on the planet's point defends. It gets ActiveDefence when its faction
    /// status is 2. Otherwise it gets ActiveDefence on a 50% roll if half its team's live count is
    /// at least the opposing count, and NormalDefence if not. Example: 6 friendly against 3
    /// opposing gives 3 ≥ 3, so the roll decides.
    /// </summary>
    public void CheckAI()
    {
        if (BattleController.planetId == 0)
        {
            this.enemyAI = AIType.NormalAttack;
            this.enemyAidAI = AIType.NormalAttack;
            this.playerAidAI = AIType.NormalAttack;
            return;
        }
        Planet planet = Informations.Instance.GetPlanet(BattleController.planetId);
        if (planet.faction == this.enemyFactionId && this.enemyFleet != null && this.enemyFleet.point == planet.point)
        {
            if (Informations.Instance.GetFaction(this.enemyFactionId).factionStatus == 2)
            {
                this.enemyAI = AIType.ActiveDefence;
            }
            else if ((GetFriendSide(Sides.Enemy).Count * 0.5) >= this.GetEnemySide(Sides.Enemy).Count && UnityEngine.Random.Range(0, 100) < 50)
            {
                this.enemyAI = AIType.ActiveDefence;
            }
            else
            {
                this.enemyAI = AIType.NormalDefence;
            }
            // When the enemy holds the planet, its aid always defends actively and the player's
            // aid attacks.
            this.enemyAidAI = AIType.ActiveDefence;
            this.playerAidAI = AIType.NormalAttack;
            return;
        }
        if (planet.faction == this.playerAidFactionId && this.playerAidFleet != null && this.playerAidFleet.point == planet.point)
        {
            if (Informations.Instance.GetFaction(this.playerAidFactionId).factionStatus == 2)
            {
                this.playerAidAI = AIType.ActiveDefence;
            }
            else if ((GetFriendSide(Sides.PlayerAid).Count * 0.5) >= this.GetEnemySide(Sides.PlayerAid).Count && UnityEngine.Random.Range(0, 100) < 50)
            {
                this.playerAidAI = AIType.ActiveDefence;
            }
            else
            {
                this.playerAidAI = AIType.NormalDefence;
            }
            this.enemyAI = AIType.NormalAttack;
            this.enemyAidAI = AIType.NormalAttack;
            return;
        }
        this.enemyAI = AIType.NormalAttack;
        this.enemyAidAI = AIType.NormalAttack;
        this.playerAidAI = AIType.NormalAttack;
    }

    /// <summary>
    /// Live troops (neither destroyed nor retreated) whose Side is exactly side, taken from the
    /// four army lists and the forts. Mines and torpedoes are not included.
    /// </summary>
    public List<Troop> GetOurSide(Sides side)
    {
        List<Troop> list = new List<Troop>();
        using (List<Troop>.Enumerator enumerator = this.playerTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop = enumerator.Current;
                if (!troop.isDestory && !troop.isRetreat && troop.Side == side)
                {
                    list.Add(troop);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.playerAidTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop2 = enumerator.Current;
                if (!troop2.isDestory && !troop2.isRetreat && troop2.Side == side)
                {
                    list.Add(troop2);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.enemyTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop3 = enumerator.Current;
                if (!troop3.isDestory && !troop3.isRetreat && troop3.Side == side)
                {
                    list.Add(troop3);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.enemyAidTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop4 = enumerator.Current;
                if (!troop4.isDestory && !troop4.isRetreat && troop4.Side == side)
                {
                    list.Add(troop4);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.forts.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop5 = enumerator.Current;
                if (!troop5.isDestory && !troop5.isRetreat && troop5.Side == side)
                {
                    list.Add(troop5);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Live troops on the same team as side, where Player and PlayerAid form one team and Enemy and
    /// EnemyAid the other. Forts are included; mines and torpedoes are not.
    /// </summary>
    public List<Troop> GetFriendSide(Sides side)
    {
        List<Troop> list = new List<Troop>();
        Sides sides;
        Sides sides2;
        if (side == Sides.Player || side == Sides.PlayerAid)
        {
            sides = Sides.Player;
            sides2 = Sides.PlayerAid;
        }
        else
        {
            sides = Sides.Enemy;
            sides2 = Sides.EnemyAid;
        }
        using (List<Troop>.Enumerator enumerator = this.playerTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop = enumerator.Current;
                if (!troop.isDestory && !troop.isRetreat && (troop.Side == sides || troop.Side == sides2))
                {
                    list.Add(troop);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.playerAidTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop2 = enumerator.Current;
                if (!troop2.isDestory && !troop2.isRetreat && (troop2.Side == sides || troop2.Side == sides2))
                {
                    list.Add(troop2);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.enemyTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop3 = enumerator.Current;
                if (!troop3.isDestory && !troop3.isRetreat && (troop3.Side == sides || troop3.Side == sides2))
                {
                    list.Add(troop3);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.enemyAidTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop4 = enumerator.Current;
                if (!troop4.isDestory && !troop4.isRetreat && (troop4.Side == sides || troop4.Side == sides2))
                {
                    list.Add(troop4);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.forts.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop5 = enumerator.Current;
                if (!troop5.isDestory && !troop5.isRetreat && (troop5.Side == sides || troop5.Side == sides2))
                {
                    list.Add(troop5);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Live troops on the opposing team, including forts and torpedoes but not mines.
    /// </summary>
    public List<Troop> GetEnemySide(Sides side)
    {
        List<Troop> list = new List<Troop>();
        Sides sides;
        Sides sides2;
        if (side == Sides.Player || side == Sides.PlayerAid)
        {
            sides = Sides.Enemy;
            sides2 = Sides.EnemyAid;
        }
        else
        {
            sides = Sides.Player;
            sides2 = Sides.PlayerAid;
        }
        using (List<Troop>.Enumerator enumerator = this.playerTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop = enumerator.Current;
                if (!troop.isDestory && !troop.isRetreat && (troop.Side == sides || troop.Side == sides2))
                {
                    list.Add(troop);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.playerAidTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop2 = enumerator.Current;
                if (!troop2.isDestory && !troop2.isRetreat && (troop2.Side == sides || troop2.Side == sides2))
                {
                    list.Add(troop2);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.enemyTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop3 = enumerator.Current;
                if (!troop3.isDestory && !troop3.isRetreat && (troop3.Side == sides || troop3.Side == sides2))
                {
                    list.Add(troop3);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.enemyAidTroops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop4 = enumerator.Current;
                if (!troop4.isDestory && !troop4.isRetreat && (troop4.Side == sides || troop4.Side == sides2))
                {
                    list.Add(troop4);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.forts.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop5 = enumerator.Current;
                if (!troop5.isDestory && !troop5.isRetreat && (troop5.Side == sides || troop5.Side == sides2))
                {
                    list.Add(troop5);
                }
            }
        }
        using (List<Troop>.Enumerator enumerator = this.torpedos.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Troop troop6 = enumerator.Current;
                if (!troop6.isDestory && !troop6.isRetreat && (troop6.Side == sides || troop6.Side == sides2))
                {
                    list.Add(troop6);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Shows the map grid according to the global grid-view setting; LoadMap must have set mapGrid
    /// first.
    /// </summary>
    public void ShowGrid()
    {
        this.mapGrid.enabled = Controller.isBattleGridView;
    }

    /// <summary>
    /// Builds the battle's title from how many battles have been fought at that place. Space
    /// battles use spaceWarCount indexed by systemId, planet battles use planetWarCount indexed by
    /// planetId, both counted from 1. The count is followed by one of four suffix texts chosen by
    /// its last digit.
    /// </summary>
    public string BattleName()
    {
        string text = "";
        if (BattleController.planetId == 0)
        {
            int num = Informations.Instance.spaceWarCount[BattleController.systemId - 1];
            text += num.ToString();
            // Suffix choice: 1 and 21 take text 0x215, 2 and 22 take 0x216, and 3 and 23 take
            // 0x217. 11, 12, 13 and all other endings take 0x218.
            if (num % 10 == 1 && num != 11)
            {
                text += LanguageCollect.Instance.GetMenuName(0x215);
            }
            else if (num % 10 == 2 && num != 12)
            {
                text += LanguageCollect.Instance.GetMenuName(0x216);
            }
            else if (num % 10 == 3 && num != 13)
            {
                text += LanguageCollect.Instance.GetMenuName(0x217);
            }
            else
            {
                text += LanguageCollect.Instance.GetMenuName(0x218);
            }
            return LanguageCollect.Instance.GetMenuName(0x21a, text, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.systemId).name));
        }
        int num2 = Informations.Instance.planetWarCount[BattleController.planetId - 1];
        text += num2.ToString();
        if (num2 % 10 == 1 && num2 != 11)
        {
            text += LanguageCollect.Instance.GetMenuName(0x215);
        }
        else if (num2 % 10 == 2 && num2 != 12)
        {
            text += LanguageCollect.Instance.GetMenuName(0x216);
        }
        else if (num2 % 10 == 3 && num2 != 13)
        {
            text += LanguageCollect.Instance.GetMenuName(0x217);
        }
        else
        {
            text += LanguageCollect.Instance.GetMenuName(0x218);
        }
        return LanguageCollect.Instance.GetMenuName(0x219, text, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
    }

    /// <summary>
    /// Builds the order in which sides act, after SetArrive has set the arrival counters; the
    /// attacking fleets act before the defending ones. If the player attacks with the main fleet,
    /// the order is Player, Enemy, then PlayerAid and EnemyAid if present. If the player is the
    /// attack aid, it is PlayerAid, Enemy, Player, then EnemyAid if present. If the player defends,
    /// Enemy always acts first.
    /// </summary>
    public void SetSideTurn()
    {
        this.SetArrive();
        this.sideTurn = new List<Sides>();
        if (this.playerAttack)
        {
            if (attackFleet.faction == Controller.playFaction)
            {
                this.sideTurn.Add(Sides.Player);
                this.sideTurn.Add(Sides.Enemy);
                if (attackAidFleet != null)
                {
                    this.sideTurn.Add(Sides.PlayerAid);
                }
                if (defenceAidFleet != null)
                {
                    this.sideTurn.Add(Sides.EnemyAid);
                    return;
                }
            }
            else
            {
                this.sideTurn.Add(Sides.PlayerAid);
                this.sideTurn.Add(Sides.Enemy);
                this.sideTurn.Add(Sides.Player);
                if (defenceAidFleet != null)
                {
                    this.sideTurn.Add(Sides.EnemyAid);
                    return;
                }
            }
        }
        else
        {
            this.sideTurn.Add(Sides.Enemy);
            // When the defence fleet belongs to the player, or noPlanetFleetType is 2, the order
            // is Enemy, Player, then EnemyAid and PlayerAid if present. Otherwise it is Enemy,
            // PlayerAid, EnemyAid if present, then Player.
            if ((defenceFleet != null && defenceFleet.faction == Controller.playFaction) || BattleController.noPlanetFleetType == 2)
            {
                this.sideTurn.Add(Sides.Player);
                if (attackAidFleet != null)
                {
                    this.sideTurn.Add(Sides.EnemyAid);
                }
                if (defenceAidFleet != null)
                {
                    this.sideTurn.Add(Sides.PlayerAid);
                    return;
                }
            }
            else
            {
                this.sideTurn.Add(Sides.PlayerAid);
                if (attackAidFleet != null)
                {
                    this.sideTurn.Add(Sides.EnemyAid);
                }
                this.sideTurn.Add(Sides.Player);
            }
        }
    }
    /// <summary>
    /// Set once a policy of effect type 117 has fired in FleetEnter. All four sides share this one
    /// flag, so the event happens at most once per battle; Start resets it.
    /// </summary>
    private bool southHero = false;
    /// <summary>
    /// Advances to the next side in sideTurn. Passing the end of the list starts a new round and
    /// wraps back to 0; the arrival counters are ticked only while the round count stays below 5.
    /// Once the round count passes Informations.battleTurnLimit, the battle ends with report result
    /// 1.
    /// </summary>
    public IEnumerator CheckSide()
    {
        this.currentSide++;
        // currentSide reaching the length of the list marks the end of a round.
        if (this.currentSide == this.sideTurn.Count)
        {
            this.turnCount++;
            if (this.turnCount < 5)
            {
                this.CheckArrive();
            }
            this.currentSide = 0;
        }
        // The limit is checked after the wrap, so the battle ends just as the first side of the
        // round after the last allowed one would begin.
        if (this.turnCount > Informations.battleTurnLimit)
        {
            this.DoBattleReport(1);
            this.ChangeState<BattleEndingState>();
        }
        else if (this.sideTurn[this.currentSide] == Sides.Player)
        {
            // A player-controlled side whose counter is not 0 is skipped by a recursive call,
            // which moves on to the next side.
            if (this.playerArrive == 0)
            {
                this.ChangeState<BattlePlayerTurnBeginState>();
            }
            else
            {
                yield return base.StartCoroutine(this.CheckSide());
            }
        }
        else if (this.sideTurn[this.currentSide] == Sides.PlayerAid && this.playerAidFleet != null && this.playerAidFleet.faction == Controller.playFaction)
        {
            if (this.playerAidArrive == 0)
            {
                this.ChangeState<BattlePlayerTurnBeginState>();
            }
            else
            {
                yield return base.StartCoroutine(this.CheckSide());
            }
        }
        else
        {
            // AI sides go to the other-turn state, whether they have arrived or not, and so does a
            // PlayerAid fleet that the player does not own.
            this.ChangeState<BattleOtherTurnBeginState>();
        }
        yield break;
    }

    /// <summary>
    /// Sets each side's arrival counter from who owns which fleet. Sides holding main fleets start
    /// at 0, aid fleets take the static arrival turn of their slot, and absent slots get -1. A side
    /// counts as present from the start when its counter is 0; the two player sides also need a
    /// fleet object.
    /// </summary>
    private void SetArrive()
    {
        if (this.playerAttack)
        {
            if (attackFleet.faction == Controller.playFaction)
            {
                this.playerArrive = 0;
                if (defenceFleet != null)
                {
                    this.enemyArrive = 0;
                }
                else
                {
                    this.enemyArrive = -1;
                }
                if (attackAidFleet != null)
                {
                    this.playerAidArrive = BattleController.attackAidFleetArriveTurn;
                }
                else
                {
                    this.playerAidArrive = -1;
                }
                if (defenceAidFleet != null)
                {
                    this.enemyAidArrive = BattleController.defenceAidFleetArriveTurn;
                }
                else
                {
                    this.enemyAidArrive = -1;
                }
            }
            else
            {
                this.playerAidArrive = 0;
                if (defenceFleet != null)
                {
                    this.enemyArrive = 0;
                }
                else
                {
                    this.enemyArrive = -1;
                }
                if (attackAidFleet != null)
                {
                    this.playerArrive = BattleController.attackAidFleetArriveTurn;
                }
                else
                {
                    this.playerAidArrive = -1;
                }
                if (defenceAidFleet != null)
                {
                    this.enemyAidArrive = BattleController.defenceAidFleetArriveTurn;
                }
                else
                {
                    this.enemyAidArrive = -1;
                }
            }
        }
        else
        {
            this.enemyArrive = 0;
            this.playerArrive = 0;
            if (attackAidFleet != null)
            {
                this.enemyAidArrive = BattleController.attackAidFleetArriveTurn;
            }
            else
            {
                this.enemyAidArrive = -1;
            }
            if (defenceFleet != null)
            {
                if (defenceFleet.faction == Controller.playFaction)
                {
                    if (defenceAidFleet != null)
                    {
                        this.playerAidArrive = BattleController.defenceAidFleetArriveTurn;
                    }
                    else
                    {
                        this.playerAidArrive = -1;
                    }
                }
                else
                {
                    this.playerAidArrive = 0;
                    if (defenceAidFleet != null)
                    {
                        this.playerArrive = BattleController.defenceAidFleetArriveTurn;
                    }
                }
            }
            else if (BattleController.noPlanetFleetType == 2)
            {
                this.playerArrive = 0;
                if (defenceAidFleet != null)
                {
                    this.playerAidArrive = BattleController.defenceAidFleetArriveTurn;
                }
                else
                {
                    this.playerAidArrive = -1;
                }
            }
            else
            {
                this.playerAidArrive = 0;
                if (defenceAidFleet != null)
                {
                    this.playerArrive = BattleController.defenceAidFleetArriveTurn;
                }
            }
        }
        if (this.playerArrive == 0 && this.playerFleet != null)
        {
            this.playerNeedArrange = true;
        }
        else
        {
            this.playerNeedArrange = false;
        }
        if (this.playerAidArrive == 0 && this.playerAidFleet != null)
        {
            this.playerAidNeedArrange = true;
        }
        else
        {
            this.playerAidNeedArrange = false;
        }
        if (this.enemyArrive == 0)
        {
            this.enemyNeedArrange = true;
        }
        else
        {
            this.enemyNeedArrange = false;
        }
        if (this.enemyAidArrive == 0)
        {
            this.enemyAidNeedArrange = true;
            return;
        }
        this.enemyAidNeedArrange = false;
    }

    /// <summary>
    /// Counts every waiting side down by one, and flags a side for FleetEnter when its counter
    /// reaches 0. CheckSide calls this only on wraps that leave turnCount below 5. For example, an
    /// arrival turn of 2 is flagged after the second such wrap.
    /// </summary>
    private void CheckArrive()
    {
        if (this.playerArrive > 0)
        {
            this.playerArrive--;
            if (this.playerArrive == 0 && !this.playerNeedArrange)
            {
                this.playerNeedArrange = true;
            }
        }
        if (this.playerAidArrive > 0)
        {
            this.playerAidArrive--;
            if (this.playerAidArrive == 0 && !this.playerAidNeedArrange)
            {
                this.playerAidNeedArrange = true;
            }
        }
        if (this.enemyArrive > 0)
        {
            this.enemyArrive--;
            if (this.enemyArrive == 0 && !this.enemyNeedArrange)
            {
                this.enemyNeedArrange = true;
            }
        }
        if (this.enemyAidArrive > 0)
        {
            this.enemyAidArrive--;
            if (this.enemyAidArrive == 0 && !this.enemyAidNeedArrange)
            {
                this.enemyAidNeedArrange = true;
            }
        }
    }

    /// <summary>
    /// Draws a flagship's lead range under moveRegion, so ClearMoveRange removes it as well; a
    /// troop that is not a flagship draws nothing.
    /// </summary>
    public void ShowLeadEffect(Troop troop)
    {
        if (troop.unit.flagShip)
        {
            List<Point> leadEffect = this.GetLeadEffect(troop);
            if (leadEffect.Count > 0)
            {
                foreach (Point point in leadEffect)
                {
                    GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/leadEffect")) as GameObject;
                    gameObject.transform.SetParent(this.moveRegion, false);
                    gameObject.transform.localPosition = BattleController.PointToPostion(point);
                }
            }
        }
    }

    /// <summary>
    /// The diamond of LeadRange cells around a live flagship, centre included; empty for any other
    /// troop.
    /// </summary>
    public List<Point> GetLeadEffect(Troop troop)
    {
        List<Point> result = new List<Point>();
        if (!troop.isDestory && !troop.isRetreat && troop.unit.flagShip)
        {
            result = this.GetCircle(troop.point, troop.unit.LeadRange, true);
        }
        return result;
    }

    /// <summary>
    /// True when the target is alive and inside the lead range of its own side's flagship. Only the
    /// first flagship found in that side's army list is checked: if it is gone or out of range, the
    /// search stops with false. Forts, mines and torpedoes are not searched, and a side without a
    /// fleet returns false.
    /// </summary>
    public bool InLeadRange(Troop target)
    {
        if (target.isDestory || target.isRetreat)
        {
            return false;
        }
        Sides side = target.Side;
        switch (side)
        {
            case Sides.Player:
                if (this.playerFleet != null)
                {
                    foreach (Troop troop in this.playerTroops)
                    {
                        if (troop.unit.flagShip)
                        {
                            if (troop.isDestory || troop.isRetreat || !this.GetLeadEffect(troop).Contains(target.point))
                            {
                                break;
                            }
                            return true;
                        }
                    }
                }
                break;
            case Sides.PlayerAid:
                if (this.playerAidFleet != null)
                {
                    foreach (Troop troop2 in this.playerAidTroops)
                    {
                        if (troop2.unit.flagShip)
                        {
                            if (troop2.isDestory || troop2.isRetreat || !this.GetLeadEffect(troop2).Contains(target.point))
                            {
                                break;
                            }
                            return true;
                        }
                    }
                }
                break;
            case Sides.Enemy:
                if (this.enemyFleet != null)
                {
                    foreach (Troop troop3 in this.enemyTroops)
                    {
                        if (troop3.unit.flagShip)
                        {
                            if (troop3.isDestory || troop3.isRetreat || !this.GetLeadEffect(troop3).Contains(target.point))
                            {
                                break;
                            }
                            return true;
                        }
                    }
                }
                break;
            case Sides.EnemyAid:
                if (this.enemyAidFleet != null)
                {
                    foreach (Troop troop4 in this.enemyAidTroops)
                    {
                        if (troop4.unit.flagShip)
                        {
                            if (troop4.isDestory || troop4.isRetreat || !this.GetLeadEffect(troop4).Contains(target.point))
                            {
                                break;
                            }
                            return true;
                        }
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Plays the commander's short line for a fallen flagship. The text depends on the kind of the
    /// commander's flag unit type: kinds 0 and 2 have their own lines, and any other kind uses text
    /// 636.
    /// </summary>
    public IEnumerator FlagShipFallSpeak(Sides side)
    {
        int commanderId = 0;
        switch (side)
        {
            case Sides.Player:
                commanderId = this.playerFleet.commander;
                break;
            case Sides.PlayerAid:
                commanderId = this.playerAidFleet.commander;
                break;
            case Sides.Enemy:
                commanderId = this.enemyFleet.commander;
                break;
            case Sides.EnemyAid:
                commanderId = this.enemyAidFleet.commander;
                break;
        }
        string s1 = LanguageCollect.Instance.GetMenuName(636);
        int unitType = Informations.Instance.GetCommander(commanderId).flagUnit;
        if (Informations.Instance.GetUnitTypeData(unitType).kind == 0)
        {
            s1 = LanguageCollect.Instance.GetMenuName(3427);
        }
        else if (Informations.Instance.GetUnitTypeData(unitType).kind == 2)
        {
            s1 = LanguageCollect.Instance.GetMenuName(638);
        }
        yield return base.StartCoroutine(dialogueCtrl.TalkShort(commanderId, s1, true));
        yield break;
    }

    /// <summary>
    /// Handles the loss of a side's flagship. The side's TP is zeroed, TP gain stops through the
    /// flagship flag, and an announcement is shown. Then every live troop in that side's own army
    /// list loses Informations.flagFallMorale, unless its faction has a policy of effect type 10.
    /// Morale is floored at 0. A troop left at 0 shows the name of ability 20 if it has that
    /// ability, and otherwise plays its disappear effect.
    /// </summary>
    public IEnumerator FlagShipFall(Sides side)
    {
        int commanderId = 0;
        List<Troop> leftList = new List<Troop>();
        switch (side)
        {
            case Sides.Player:
                this.playerTP = 0;
                this.playerFlagship = false;
                commanderId = this.playerFleet.commander;
                using (List<Troop>.Enumerator enumerator = this.playerTroops.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Troop troop = enumerator.Current;
                        if (!troop.isDestory && !troop.isRetreat && troop.Side == side)
                        {
                            leftList.Add(troop);
                        }
                    }
                    break;
                }
            case Sides.PlayerAid:
                this.playerAidTP = 0;
                this.playerAidFlagship = false;
                commanderId = this.playerAidFleet.commander;
                using (List<Troop>.Enumerator enumerator = this.playerAidTroops.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Troop troop2 = enumerator.Current;
                        if (!troop2.isDestory && !troop2.isRetreat && troop2.Side == side)
                        {
                            leftList.Add(troop2);
                        }
                    }
                    break;
                }
            case Sides.Enemy:
                this.enemyTP = 0;
                this.enemyFlagship = false;
                commanderId = this.enemyFleet.commander;
                using (List<Troop>.Enumerator enumerator = this.enemyTroops.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Troop troop3 = enumerator.Current;
                        if (!troop3.isDestory && !troop3.isRetreat && troop3.Side == side)
                        {
                            leftList.Add(troop3);
                        }
                    }
                    break;
                }
            case Sides.EnemyAid:
                this.enemyAidTP = 0;
                this.enemyAidFlagship = false;
                commanderId = this.enemyAidFleet.commander;
                using (List<Troop>.Enumerator enumerator = this.enemyAidTroops.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Troop troop4 = enumerator.Current;
                        if (!troop4.isDestory && !troop4.isRetreat && troop4.Side == side)
                        {
                            leftList.Add(troop4);
                        }
                    }
                    break;
                }
        }
        Commander commander = Informations.Instance.GetCommander(commanderId);
        string s1 = LanguageCollect.Instance.GetMenuName(637, LanguageCollect.Instance.GetMenuName(commander.name));
        int unitType = commander.flagUnit;
        if (Informations.Instance.GetUnitTypeData(unitType).kind == 0)
        {
            s1 = LanguageCollect.Instance.GetMenuName(3428, LanguageCollect.Instance.GetMenuName(commander.name));
        }
        else if (Informations.Instance.GetUnitTypeData(unitType).kind == 2)
        {
            s1 = LanguageCollect.Instance.GetMenuName(639, LanguageCollect.Instance.GetMenuName(commander.name));
        }
        yield return base.StartCoroutine(this.dialogueCtrl.EventShort(s1, true));
        if (this.mainUICtrl.playerBack.activeSelf)
        {
            this.mainUICtrl.ShowPlayerTP();
        }
        if (this.mainUICtrl.aiBack.activeSelf)
        {
            this.mainUICtrl.ShowAITP();
        }
        // Troops are handled from the end of leftList. leftList is a separate list, so changes to
        // the side lists during the animations do not affect this loop.
        for (int i = leftList.Count - 1; i >= 0; i--)
        {
            int beginMo = leftList[i].currentMorale;
            bool flag = true;
            List<Policy> availablePolicys = Informations.Instance.GetFaction(leftList[i].unit.Faction).GetAvailablePolicys();
            if (availablePolicys.Count > 0)
            {
                for (int j = availablePolicys.Count - 1; j >= 0; j--)
                {
                    if (availablePolicys[j].effectType == 10)
                    {
                        flag = false;
                        break;
                    }
                }
            }
            if (flag)
            {
                leftList[i].currentMorale -= Informations.flagFallMorale;
            }
            else
            {
                yield return base.StartCoroutine(leftList[i].TextAnim(2587, 0));
            }
            if (leftList[i].currentMorale <= 0)
            {
                leftList[i].currentMorale = 0;
            }
            // The camera move and morale animation are skipped for undiscovered cells and for
            // enemy troops with effect 15.
            if (this.GetTile(leftList[i].point).discover && (leftList[i].Side != Sides.Enemy && leftList[i].Side != Sides.EnemyAid || !leftList[i].EffectListContain(15)))
            {
                this.SetCam(leftList[i].point);
                base.StartCoroutine(leftList[i].TextAnim(631, 0));
                yield return base.StartCoroutine(leftList[i].MoraleAnim(beginMo, leftList[i].currentMorale));
            }
            if (leftList[i].currentMorale <= 0)
            {
                if (leftList[i].unit.AblityIds.Contains(20))
                {
                    yield return base.StartCoroutine(leftList[i].TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                }
                else
                {
                    yield return base.StartCoroutine(leftList[i].DisapearShow());
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Places every side flagged for placement whose turn it is, or every flagged side on round 1.
    /// Each unit takes a random cell, without repeats, from a copy of its side's start list, so the
    /// list needs at least as many cells as the fleet has units. SettleUnit moves a unit on if
    /// another fleet already holds the cell. A second pass then clears the flags of the sides that
    /// entered and may fire the policy 117 event.
    /// </summary>
    public IEnumerator FleetEnter()
    {
        yield return new WaitForSeconds(2f);
        if (this.playerNeedArrange)
        {
            // Player units are placed one at a time, with the camera following and a 0.5 second
            // pause. The commander then speaks, using text 606 on the first round and 298 later.
            // Talent 0x53 reveals the whole map to the player team.
            if (this.sideTurn[this.currentSide] == Sides.Player || this.turnCount == 1)
            {
                List<Point> settlePos = new List<Point>(this.playerPos);
                int i = 0;
                while (i < this.playerFleet.units.Count)
                {
                    Unit unit = this.playerFleet.units[i];
                    // Random.Range over ints excludes its upper end, so any remaining cell can be
                    // drawn. Removing the drawn cell keeps two units of the same fleet off one
                    // cell.
                    int index = UnityEngine.Random.Range(0, settlePos.Count);
                    Point point = settlePos[index];
                    settlePos.RemoveAt(index);
                    this.SettleUnit(unit, point, this.playerDir, Sides.Player, true);
                    this.CheckFog();
                    yield return new WaitForSeconds(0.5f);
                    int num = i;
                    i = num + 1;
                }
                Commander commander = Informations.Instance.GetCommander(this.playerFleet.commander);
                string str = LanguageCollect.Instance.GetMenuName(606, LanguageCollect.Instance.GetMenuName(commander.name));
                if (this.turnCount > 1)
                {
                    str = LanguageCollect.Instance.GetMenuName(298, LanguageCollect.Instance.GetMenuName(commander.name));
                }
                yield return base.StartCoroutine(this.dialogueCtrl.TalkShort(this.playerFleet.commander, str, true));
                if (commander.talent == 0x53)
                {
                    yield return base.StartCoroutine(this.dialogueCtrl.TalkShort(this.playerFleet.commander, LanguageCollect.Instance.GetMenuName(3452), true));
                    this.ClearFog();
                }
                this.playerFlagship = true;
            }
        }
        if (this.enemyNeedArrange)
        {
            // Enemy units are placed without pauses. The camera follows a unit only if the player
            // has discovered its cell.
            if (this.sideTurn[this.currentSide] == Sides.Enemy || this.turnCount == 1)
            {
                List<Point> settlePos2 = new List<Point>(this.enemyPos);
                for (int i2 = 0; i2 < this.enemyFleet.units.Count; i2++)
                {
                    Unit unit2 = this.enemyFleet.units[i2];
                    int index2 = UnityEngine.Random.Range(0, settlePos2.Count);
                    Point point2 = settlePos2[index2];
                    settlePos2.RemoveAt(index2);
                    this.SettleUnit(unit2, point2, this.enemyDir, Sides.Enemy, this.GetTile(point2).discover);
                    this.CheckFog();
                }
                yield return new WaitForSeconds(0.5f);
                // For the enemy team the same talent reveals the map to that team only.
                if (Informations.Instance.GetCommander(this.enemyFleet.commander).talent == 0x53)
                {
                    this.ClearEnemyFog();
                }
                this.enemyFlagship = true;
            }
        }
        if (this.playerAidNeedArrange)
        {
            if (this.sideTurn[this.currentSide] == Sides.PlayerAid || this.turnCount == 1)
            {
                List<Point> settlePos = new List<Point>(this.playerAidPos);
                int i = 0;
                while (i < this.playerAidFleet.units.Count)
                {
                    Unit unit = this.playerAidFleet.units[i];
                    int index = UnityEngine.Random.Range(0, settlePos.Count);
                    Point point = settlePos[index];
                    settlePos.RemoveAt(index);
                    this.SettleUnit(unit, point, this.playerAidDir, Sides.PlayerAid, true);
                    this.CheckFog();
                    yield return new WaitForSeconds(0.5f);
                    int num = i;
                    i = num + 1;
                }
                Commander commander2 = Informations.Instance.GetCommander(this.playerAidFleet.commander);
                string str2 = LanguageCollect.Instance.GetMenuName(606, LanguageCollect.Instance.GetMenuName(commander2.name));
                if (this.turnCount > 1)
                {
                    str2 = LanguageCollect.Instance.GetMenuName(298, LanguageCollect.Instance.GetMenuName(commander2.name));
                }
                yield return base.StartCoroutine(this.dialogueCtrl.TalkShort(this.playerAidFleet.commander, str2, true));
                if (commander2.talent == 0x53)
                {
                    yield return base.StartCoroutine(this.dialogueCtrl.TalkShort(this.playerAidFleet.commander, LanguageCollect.Instance.GetMenuName(3452), true));
                    this.ClearFog();
                }
                this.playerAidFlagship = true;
            }
        }
        if (this.enemyAidNeedArrange && (this.sideTurn[this.currentSide] == Sides.EnemyAid || this.turnCount == 1))
        {
            List<Point> settlePos2 = new List<Point>(this.enemyAidPos);
            for (int i2 = 0; i2 < this.enemyAidFleet.units.Count; i2++)
            {
                Unit unit2 = this.enemyAidFleet.units[i2];
                int index2 = UnityEngine.Random.Range(0, settlePos2.Count);
                Point point2 = settlePos2[index2];
                settlePos2.RemoveAt(index2);
                this.SettleUnit(unit2, point2, this.enemyAidDir, Sides.EnemyAid, this.GetTile(point2).discover);
                this.CheckFog();
            }
            yield return new WaitForSeconds(0.5f);
            if (Informations.Instance.GetCommander(this.enemyAidFleet.commander).talent == 0x53)
            {
                this.ClearEnemyFog();
            }
            this.enemyAidFlagship = true;
        }
        // The flags are cleared only after all four placements. The event below goes to the first
        // qualifying side in the order Player, Enemy, PlayerAid, EnemyAid.
        if (this.playerNeedArrange && (this.sideTurn[this.currentSide] == Sides.Player || this.turnCount == 1))
        {
            this.playerNeedArrange = false;
            if (!southHero)
            {
                bool southFlag = false;
                List<Policy> policys = Informations.Instance.GetFaction(playerFleet.faction).GetAvailablePolicys();
                if (policys.Count > 0)
                {
                    for (int i = policys.Count - 1; i >= 0; i--)
                    {
                        if (policys[i].effectType == 117)
                        {
                            southFlag = true;
                            break;
                        }
                    }
                }
                if (southFlag)
                {
                    southHero = true;
                    yield return base.StartCoroutine(CheckSouthskyEvent(Sides.Player));
                }
            }
        }
        if (this.enemyNeedArrange && (this.sideTurn[this.currentSide] == Sides.Enemy || this.turnCount == 1))
        {
            this.enemyNeedArrange = false;
            if (!southHero)
            {
                bool southFlag = false;
                List<Policy> policys = Informations.Instance.GetFaction(enemyFleet.faction).GetAvailablePolicys();
                if (policys.Count > 0)
                {
                    for (int i = policys.Count - 1; i >= 0; i--)
                    {
                        if (policys[i].effectType == 117)
                        {
                            southFlag = true;
                            break;
                        }
                    }
                }
                if (southFlag)
                {
                    southHero = true;
                    yield return base.StartCoroutine(CheckSouthskyEvent(Sides.Enemy));
                }
            }
        }
        if (this.playerAidNeedArrange && (this.sideTurn[this.currentSide] == Sides.PlayerAid || this.turnCount == 1))
        {
            this.playerAidNeedArrange = false;
            if (!southHero)
            {
                bool southFlag = false;
                List<Policy> policys = Informations.Instance.GetFaction(playerAidFleet.faction).GetAvailablePolicys();
                if (policys.Count > 0)
                {
                    for (int i = policys.Count - 1; i >= 0; i--)
                    {
                        if (policys[i].effectType == 117)
                        {
                            southFlag = true;
                            break;
                        }
                    }
                }
                if (southFlag)
                {
                    southHero = true;
                    yield return base.StartCoroutine(CheckSouthskyEvent(Sides.PlayerAid));
                }
            }
        }
        if (this.enemyAidNeedArrange && (this.sideTurn[this.currentSide] == Sides.EnemyAid || this.turnCount == 1))
        {
            this.enemyAidNeedArrange = false;
            if (!southHero)
            {
                bool southFlag = false;
                List<Policy> policys = Informations.Instance.GetFaction(enemyAidFleet.faction).GetAvailablePolicys();
                if (policys.Count > 0)
                {
                    for (int i = policys.Count - 1; i >= 0; i--)
                    {
                        if (policys[i].effectType == 117)
                        {
                            southFlag = true;
                            break;
                        }
                    }
                }
                if (southFlag)
                {
                    southHero = true;
                    yield return base.StartCoroutine(CheckSouthskyEvent(Sides.EnemyAid));
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Applies the morale loss from a faction policy of effect type 117. If the loss is above 0,
    /// the commander speaks and the event is announced. Every live troop in the opposing team's two
    /// army lists then loses that much morale, unless its own faction has a policy of effect type
    /// 10. Morale is not floored here. A troop at 0 or less shows ability 20's name or plays its
    /// disappear effect. Forts are not affected.
    /// </summary>
    private IEnumerator CheckSouthskyEvent(Sides side)
    {
        int factionId = 0;
        int commanderId = 0;
        switch (side)
        {
            case Sides.Player:
                factionId = this.playerFleet.faction;
                commanderId = this.playerFleet.commander;
                break;
            case Sides.PlayerAid:
                factionId = this.playerAidFleet.faction;
                commanderId = this.playerAidFleet.commander;
                break;
            case Sides.Enemy:
                factionId = this.enemyFleet.faction;
                commanderId = this.enemyFleet.commander;
                break;
            case Sides.EnemyAid:
                factionId = this.enemyAidFleet.faction;
                commanderId = this.enemyAidFleet.commander;
                break;
        }
        Faction faction = Informations.Instance.GetFaction(factionId);
        string faName = LanguageCollect.Instance.GetMenuName(faction.name);
        int moraleCount = 0;
        List<Policy> policys = faction.GetAvailablePolicys();
        if (policys.Count > 0)
        {
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 117)
                {
                    moraleCount = policys[i].parameter1;
                    // The loss is parameter1 of the first matching policy found scanning from the
                    // end of the list.
                    break;
                }
            }
        }
        if (moraleCount > 0)
        {
            yield return StartCoroutine(dialogueCtrl.TalkShort(commanderId, LanguageCollect.Instance.GetMenuName(3429, faName), false));
            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3430, faName, moraleCount.ToString()), true));
            // A player-team event hits both enemy army lists; an enemy-team event hits both player
            // army lists.
            if (side == Sides.Player || side == Sides.PlayerAid)
            {
                foreach (Troop troop in this.enemyTroops)
                {
                    if (!troop.isDestory && !troop.isRetreat)
                    {
                        int beginMo = troop.currentMorale;
                        bool flag = true;
                        List<Policy> policys2 = Informations.Instance.GetFaction(troop.unit.Faction).GetAvailablePolicys();
                        if (policys2.Count > 0)
                        {
                            for (int i = policys2.Count - 1; i >= 0; i--)
                            {
                                if (policys2[i].effectType == 10)
                                {
                                    flag = false;
                                    break;
                                }
                            }
                        }
                        if (flag)
                        {
                            troop.currentMorale -= moraleCount;
                            StartCoroutine(troop.TextAnim(2432, 0));
                            yield return StartCoroutine(troop.MoraleAnim(beginMo, troop.currentMorale));
                        }
                        else
                        {
                            yield return StartCoroutine(troop.TextAnim(2587, 0));
                        }
                        if (troop.currentMorale <= 0)
                        {
                            if (troop.unit.AblityIds.Contains(20) && this.GetTile(troop.point).discover)
                            {
                                yield return StartCoroutine(troop.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                            }
                            else
                            {
                                yield return StartCoroutine(troop.DisapearShow());
                            }
                        }
                    }
                }
                foreach (Troop troop2 in this.enemyAidTroops)
                {
                    if (!troop2.isDestory && !troop2.isRetreat)
                    {
                        int beginMo = troop2.currentMorale;
                        bool flag2 = true;
                        List<Policy> policys3 = Informations.Instance.GetFaction(troop2.unit.Faction).GetAvailablePolicys();
                        if (policys3.Count > 0)
                        {
                            for (int i = policys3.Count - 1; i >= 0; i--)
                            {
                                if (policys3[i].effectType == 10)
                                {
                                    flag2 = false;
                                    break;
                                }
                            }
                        }
                        if (flag2)
                        {
                            troop2.currentMorale -= moraleCount;
                            StartCoroutine(troop2.TextAnim(2432, 0));
                            yield return StartCoroutine(troop2.MoraleAnim(beginMo, troop2.currentMorale));
                        }
                        else
                        {
                            yield return StartCoroutine(troop2.TextAnim(2587, 0));
                        }
                        if (troop2.currentMorale <= 0)
                        {
                            if (troop2.unit.AblityIds.Contains(20) && this.GetTile(troop2.point).discover)
                            {
                                yield return StartCoroutine(troop2.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                            }
                            else
                            {
                                yield return StartCoroutine(troop2.DisapearShow());
                            }
                        }
                    }
                }
                yield break;
            }
            if (side != Sides.Enemy && side != Sides.EnemyAid)
            {
                yield break;
            }
            foreach (Troop troop3 in this.playerTroops)
            {
                if (!troop3.isDestory && !troop3.isRetreat)
                {
                    int beginMo = troop3.currentMorale;
                    bool flag3 = true;
                    List<Policy> policys4 = Informations.Instance.GetFaction(troop3.unit.Faction).GetAvailablePolicys();
                    if (policys4.Count > 0)
                    {
                        for (int i = policys4.Count - 1; i >= 0; i--)
                        {
                            if (policys4[i].effectType == 10)
                            {
                                flag3 = false;
                                break;
                            }
                        }
                    }
                    if (flag3)
                    {
                        troop3.currentMorale -= moraleCount;
                        StartCoroutine(troop3.TextAnim(2432, 0));
                        yield return StartCoroutine(troop3.MoraleAnim(beginMo, troop3.currentMorale));
                    }
                    else
                    {
                        yield return StartCoroutine(troop3.TextAnim(2587, 0));
                    }
                    if (troop3.currentMorale <= 0)
                    {
                        if (troop3.unit.AblityIds.Contains(20))
                        {
                            yield return StartCoroutine(troop3.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                        }
                        else
                        {
                            yield return StartCoroutine(troop3.DisapearShow());
                        }
                    }
                }
            }
            foreach (Troop troop4 in this.playerAidTroops)
            {
                if (!troop4.isDestory && !troop4.isRetreat)
                {
                    int beginMo = troop4.currentMorale;
                    bool flag4 = true;
                    List<Policy> policys5 = Informations.Instance.GetFaction(troop4.unit.Faction).GetAvailablePolicys();
                    if (policys5.Count > 0)
                    {
                        for (int i = policys5.Count - 1; i >= 0; i--)
                        {
                            if (policys5[i].effectType == 10)
                            {
                                flag4 = false;
                                break;
                            }
                        }
                    }
                    if (flag4)
                    {
                        troop4.currentMorale -= moraleCount;
                        StartCoroutine(troop4.TextAnim(2432, 0));
                        yield return StartCoroutine(troop4.MoraleAnim(beginMo, troop4.currentMorale));
                    }
                    else
                    {
                        yield return StartCoroutine(troop4.TextAnim(2587, 0));
                    }
                    if (troop4.currentMorale <= 0)
                    {
                        if (troop4.unit.AblityIds.Contains(20) && this.GetTile(troop4.point).discover)
                        {
                            yield return StartCoroutine(troop4.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                        }
                        else
                        {
                            yield return StartCoroutine(troop4.DisapearShow());
                        }
                    }
                }
            }
            yield break;
        }
        yield break;
    }

    /// <summary>
    /// Removes from the stored report any aid fleet that never joined the battle, meaning its side
    /// was still counting down, or had arrived but was not yet placed, when the battle ended.
    /// DoBattleReport must have created the report first.
    /// </summary>
    public void EndCheckAidFleet()
    {
        if (playerAttack)
        {
            if (attackFleet.faction == Controller.playFaction)
            {
                // In every branch, a positive counter or a placement flag still set on the side
                // holding an aid fleet means that fleet took no part, so it is removed from the
                // report.
                if (attackAidFleet != null && (this.playerAidArrive > 0 || this.playerAidNeedArrange))
                {
                    Informations.Instance.battleReport.attackAidFleet = null;
                }
                if (defenceAidFleet != null && (this.enemyAidArrive > 0 || this.enemyAidNeedArrange))
                {
                    Informations.Instance.battleReport.defenceAidFleet = null;
                    return;
                }
            }
            else
            {
                if (attackAidFleet != null && (this.playerArrive > 0 || this.playerNeedArrange))
                {
                    Informations.Instance.battleReport.attackAidFleet = null;
                }
                if (defenceAidFleet != null && (this.enemyAidArrive > 0 || this.enemyAidNeedArrange))
                {
                    Informations.Instance.battleReport.defenceAidFleet = null;
                    return;
                }
            }
        }
        else
        {
            if (attackAidFleet != null && (this.enemyAidArrive > 0 || this.enemyAidNeedArrange))
            {
                Informations.Instance.battleReport.attackAidFleet = null;
            }
            if (defenceFleet != null)
            {
                if (defenceFleet.faction == Controller.playFaction)
                {
                    if (defenceAidFleet != null && (this.playerAidArrive > 0 || this.playerAidNeedArrange))
                    {
                        Informations.Instance.battleReport.defenceAidFleet = null;
                        return;
                    }
                }
                else if (defenceAidFleet != null && (this.playerArrive > 0 || this.playerNeedArrange))
                {
                    Informations.Instance.battleReport.defenceAidFleet = null;
                    return;
                }
            }
            else if (defenceAidFleet != null)
            {
                if (defenceAidFleet.faction == Controller.playFaction)
                {
                    if (this.playerArrive > 0 || this.playerNeedArrange)
                    {
                        Informations.Instance.battleReport.defenceAidFleet = null;
                        return;
                    }
                }
                else if (this.playerAidArrive > 0 || this.playerAidNeedArrange)
                {
                    Informations.Instance.battleReport.defenceAidFleet = null;
                }
            }
        }
    }

    /// <summary>
    /// Chooses battle music for the side now acting, using its fleet's faction, or the planet
    /// owner's faction when the side has no fleet.
    /// </summary>
    public void PlayBackgroundMusic()
    {
        int num = 1;
        switch (this.sideTurn[this.currentSide])
        {
            case Sides.Player:
                if (this.playerFleet != null)
                {
                    num = this.playerFleet.faction;
                }
                else
                {
                    num = Informations.Instance.GetPlanet(BattleController.planetId).faction;
                }
                break;
            case Sides.PlayerAid:
                if (this.playerAidFleet != null)
                {
                    num = this.playerAidFleet.faction;
                }
                else
                {
                    num = Informations.Instance.GetPlanet(BattleController.planetId).faction;
                }
                break;
            case Sides.Enemy:
                if (this.enemyFleet != null)
                {
                    num = this.enemyFleet.faction;
                }
                else
                {
                    num = Informations.Instance.GetPlanet(BattleController.planetId).faction;
                }
                break;
            case Sides.EnemyAid:
                if (this.enemyAidFleet != null)
                {
                    num = this.enemyAidFleet.faction;
                }
                else
                {
                    num = Informations.Instance.GetPlanet(BattleController.planetId).faction;
                }
                break;
        }
        Faction faction = Informations.Instance.GetFaction(num);
        // Factions with a status above 5 get the rebel track. Others get the track named after
        // their factionSide; for example, side 2 plays Music/FactionSide2Battle.
        if (faction.factionStatus > 5)
        {
            SoundController.Instance.PlayBackgroundMusic("Music/RebelBattle");
        }
        else
        {
            SoundController.Instance.PlayBackgroundMusic("Music/FactionSide" + faction.factionSide + "Battle");
        }
    }

    /// <summary>
    /// Shows a help text by menu id, but only while help is switched on in Controller.
    /// </summary>
    public void ShowTip(int textId)
    {
        if (Controller.needHelp)
        {
            this.tipBack.SetActive(true);
            this.tipText.text = LanguageCollect.Instance.GetMenuName(textId);
        }
    }

    /// <summary>
    /// Same as the overload above, with the text given directly.
    /// </summary>
    public void ShowTip(string showText)
    {
        if (Controller.needHelp)
        {
            this.tipBack.SetActive(true);
            this.tipText.text = showText;
        }
    }

    /// <summary>
    /// Highlights a cell. On a discovered cell it moves selectGrid there and shows the lead range
    /// of any troop on it. When isSelect is set, it also places the indicator: "player" for a troop
    /// of the side now acting, "friend" for the other player side, none for an enemy with effect
    /// 15, and "enemy" otherwise. On an undiscovered cell both markers are hidden. The point must
    /// be on the map, because GetTile returns null otherwise.
    /// </summary>
    public void ShowTile(Point point, bool isSelect)
    {
        MapTile tile = this.GetTile(point);
        if (tile.discover)
        {
            if (isSelect)
            {
                if (tile.troop != null)
                {
                    this.indicator.gameObject.SetActive(true);
                    this.indicator.localPosition = BattleController.PointToPostion(point);
                    if (tile.troop.Side == Sides.Player || tile.troop.Side == Sides.PlayerAid)
                    {
                        if (tile.troop.Side == this.sideTurn[this.currentSide])
                        {
                            this.indicator.GetComponent<Animator>().Play("player");
                        }
                        else
                        {
                            this.indicator.GetComponent<Animator>().Play("friend");
                        }
                    }
                    else if (tile.troop.EffectListContain(15))
                    {
                        this.indicator.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.indicator.GetComponent<Animator>().Play("enemy");
                    }
                }
                else
                {
                    this.indicator.gameObject.SetActive(false);
                }
            }
            if (tile.troop != null)
            {
                this.ShowLeadEffect(tile.troop);
            }
            this.selectGrid.gameObject.SetActive(true);
            this.selectGrid.localPosition = BattleController.PointToPostion(point);
            return;
        }
        if (isSelect)
        {
            this.indicator.gameObject.SetActive(false);
        }
        this.selectGrid.gameObject.SetActive(false);
    }

    /// <summary>
    /// Zooms in on a discovered cell. It turns off manual camera control, clears the move markers,
    /// moves the camera over 0.1 seconds, waits 0.15 seconds and sets the size to 1. isCamControll
    /// stays false afterwards, so something else must switch it back on.
    /// </summary>
    public IEnumerator MoveCloseCam(Point point)
    {
        if (this.CheckPoint(point) && this.GetTile(point).discover)
        {
            Vector3 vector = BattleController.PointToPostion(point);
            vector.x = ((vector.x > this.cameraPosMaxX) ? this.cameraPosMaxX : vector.x);
            vector.x = ((vector.x < this.cameraPosMinX) ? this.cameraPosMinX : vector.x);
            vector.y = ((vector.y > this.cameraPosMaxY) ? this.cameraPosMaxY : vector.y);
            vector.y = ((vector.y < this.cameraPosMinY) ? this.cameraPosMinY : vector.y);
            this.isCamControll = false;
            this.ClearMoveRange();
            Camera.main.transform.MoveTo(new Vector3(vector.x, vector.y, Camera.main.transform.position.z), 0.1f);
            yield return new WaitForSeconds(0.15f);
            Camera.main.orthographicSize = 1f;
        }
        yield break;
    }
}
