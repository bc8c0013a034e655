/*
 * Runs the strategy map: it owns a 150 by 75 grid of StrategyPoint cells that record which planet
 * and fleet sit where, and it handles the camera, the parallax backdrop and the map markers. Start
 * builds the grid and enters StrategyInitState. After that, Update calls MoveCamera every frame,
 * which applies wheel zoom, chooses bounds and speed for that zoom, pans from screen-edge or WASD
 * input and resyncs the minimap. PostoPoint and PointtoPos convert between scene positions and
 * grid points, which CreatePlanets, CreateFleets and the grid-drawing methods use to place
 * prefabs. ShowMoveGrid and SelectFleetShow act on the shared selectPoint, and the cell lookups
 * they depend on are only valid once CreatePlanets and CreateFleets have filled the grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;

public partial class StrategyController : StateMachine
{
    /// <summary>
    /// Passed to MoveCamera each frame; when false, edge and WASD panning stop, but wheel zoom and
    /// the minimap sync still run.
    /// </summary>
    public bool isCamControll; //カメラ制御が有効か

    /// <summary>
    /// The three backdrop layers are moved to a fraction of the camera position (for example 0.64,
    /// 0.54 and 0.42 at zoom 3), so nearer layers lag less and the map gets parallax.
    /// </summary>
    public Transform mapBack;    //背景
    public Transform mapStars;   //星
    public Transform mapStones;   //岩

    /// <summary>
    /// The containers from here down hold generated prefabs; each draw method destroys every child
    /// of its container before adding new ones.
    /// </summary>
    public Transform planetList;   //惑星リスト
    public Transform fleetList;    //艦隊リスト
    public Transform laneBack;   //ワープレーン
    public Transform moveGridBack; //移動可能グリッド
    public Transform fleetGridBack;
    public Transform targetGridBack; //選択グリッド
    public Transform selectGridBack; //クリック選択グリッド

    public GameObject mapGrid;         //マップグリッド

    //各マスの開始時
    private StrategyPoint[,] strategyPoints; //[150,75];

    //コントローラ
    public StrategyMainUIController mainCtrl;          //メインコントローラ
    public EnemyMonthUI enemyMonthCtrl;      //敵月換算
    public FleetMenuController FleetMenuCtrl;         //艦隊コマンド
    public OptionUIController optionUIController;     //オプション
    public SaveLoadUIController saveLoadCtrl;         //セーブ・ロード
    public FleetInfoController fleetInfoCtrl;         //艦隊情報
    public FleetFormationController fleetFromationCtrl;     //艦隊編成
    public FleetGarageController fleetGarageCtrl;        //艦隊格納庫
    public CaptureMenuController captureCtrl;          //拿捕コマンド
    public FleetTransferController fleetTransferCtrl;      //物品移送
    public MissionUIController missionCtrl;          //任務 
    public ReportUIController reportCtrl;           //報告
    public CommanderSkillChipController CommanderSkillChipCtrl; //兵器接続
    public PersonnelController personnelCtrl;         //人事
    public LevelUpUIController commanderLevelUpCtrl;     //指揮官強化
    public HireUIController hireCtrl;              //提督雇用
    public PlanetUIController planetCtrl;            //惑星解析
    public PolicyController policyCtrl;             //政策決定
    public RankUIController imperialRankCtrl;         //帝国内での立場
    public StartCheckController startCheckCtrl;       //遊戯開始確認
    public DiplomacyUIController diplomacyCtrl;         //外交
    public TradingUIController tradingCtrl;               //通商
    public MercenaryUIController mercenaryCtrl;          //傭兵隊
    public AssassinUIController assassinCtrl;          //暗殺衆
    public CapturedUnitDealController capturedUnitDealCtrl; //離反艦売却
    public GarageUIController garageCtrl;          //格納庫連結
    public DecodingUIController decodingCtrl;            //解析
    public RevolutionUIController revolutionCtrl;        //軍事クーデター
    public GameGoalUIController gameGoalCtrl;          //帝国中央管理局
    public ArkUIController arkCtrl;             //方舟
    public HiveMindController hiveMindCtrl;          //集合無意識

    public EventShow eventShow;            //イベント
    public DialogueController dialogueCtrl;       //会話

    public GameObject fadeIn; // フェードイン
    public FadeOut fadeOut;   // フェードアウト

    public AutoBattleController autoCtrl;         //自動戦闘
    
    public GameObject tipBack;
    public Text tipText;

    public GameObject tileSelectBack;
    public Button tileSelectPlanetButton;
    public Button tileSelectFleetButton;

    public Fleet selectFleet;              //選択された艦隊
    public int rightFleetId;           //右クリックしたfleetid
    public int leftFleetId;            //左クリックしたfleetid

    public bool gameOver;                  //ゲームオーバー

    public Vector2 mousePosition;                     //マウス位置

    private bool isCatchPriness; //クリック取り込み

    /// <summary>
    /// Cleared to false in Start.
    /// </summary>
    private bool onCapturedUnitDeal; //キャプチャーメニューで移送後離反艦売却が行われているか


    void Awake()
    {
        // MoveCamera only accepts sizes 2 to 4, and its branches test these exact integer values;
        // starting at 3 and stepping by one keeps the size integral so that one branch always
        // matches.
        Camera.main.orthographicSize = 3;   //2~4
        // Shows or hides the grid overlay once, following the global Controller flag at scene
        // load.
        mapGrid.SetActive(Controller.isStrategyGridView);
    }

    // Use this for initialization
    void Start()
    {
        // Every cell gets its own StrategyPoint so that GetStrategyPoint never returns a null cell
        // for an in-bounds point. The backdrop is then set to 1/4, 1/3 and 1/2 of the camera
        // position, but MoveCamera replaces these with zoom-based factors on every Update.
        strategyPoints = new StrategyPoint[150, 75];
        for (int x = 0; x < 150; x++)
        {
            for (int y = 0; y < 75; y++)
            {
                strategyPoints[x, y] = new StrategyPoint();
            }
        }

        /** 背景位置調整 **/
        mapBack.position = new Vector3(Camera.main.transform.position.x / 4.0f, Camera.main.transform.position.y / 4.0f, mapBack.position.z);
        mapStars.position = new Vector3(Camera.main.transform.position.x / 3.0f, Camera.main.transform.position.y / 3.0f, mapStars.position.z);
        mapStones.position = new Vector3(Camera.main.transform.position.x / 2.0f, Camera.main.transform.position.y / 2.0f, mapStones.position.z);
        SetTipData();

        // Both flags and the tooltip start off before the state machine moves to the init state,
        // which runs last so that it sees a fully built grid.
        isCatchPriness = false;
        onCapturedUnitDeal = false;
        tipBack.SetActive(false);
        ChangeState<StrategyInitState>();
    }

    public void SetMousePosition(Vector2 screenPosition)
    {
        // Stores a screen-space position; MoveCamera compares it with cameraBorder and
        // Screen.width or Screen.height to trigger edge scrolling.
        mousePosition = screenPosition;
    }

    /// <summary>
    /// ツールチップのセットデータ
    /// </summary>
    private void SetTipData()
    {
        // The button tooltips come from LanguageCollect menu entries looked up by numeric id.
        tileSelectPlanetButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3787));
        tileSelectFleetButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3786));
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so zoom, bounds, parallax and the minimap box are recalculated each
        // frame even when the camera does not move.
        MoveCamera(isCamControll);
    }

    //カメラ位置設定
    public void SetCam(Vector3 pos)
    {
        //カメラ移動制限区域内ならカメラ移動制限区域内位置を登録
        //カメラ移動制限区域外なら端っこの位置を登録
        pos.x = (pos.x > cameraPosMaxX) ? cameraPosMaxX : pos.x;
        // Each axis is clamped to the bounds that MoveCamera last set for the current zoom. For
        // example, at size 3 an x of 25 becomes 19.1.
        pos.x = (pos.x < cameraPosMinX) ? cameraPosMinX : pos.x;
        pos.y = (pos.y > cameraPosMaxY) ? cameraPosMaxY : pos.y;
        pos.y = (pos.y < cameraPosMinY) ? cameraPosMinY : pos.y;

        // Only when the clamped target differs from the current position does it move the camera,
        // refresh the backdrop and call mainCtrl.SetMinmapBox, so repeated calls with the same
        // target do nothing.
        if (Camera.main.transform.position.x != pos.x || Camera.main.transform.position.y != pos.y)
        {
            Camera.main.transform.position = new Vector3(pos.x, pos.y, Camera.main.transform.position.z);
            // The backdrop factors are picked by zoom level; a size outside 2 to 4 leaves the
            // backdrop where it was.
            if (Camera.main.orthographicSize == 2)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.6f, Camera.main.transform.position.y * 0.6f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.48f, Camera.main.transform.position.y * 0.48f, mapStars.position.z);
                mapStones.position = new Vector3(Camera.main.transform.position.x * 0.36f, Camera.main.transform.position.y * 0.36f, mapStones.position.z);
            }
            else if (Camera.main.orthographicSize == 3)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
                mapStones.position = new Vector3(Camera.main.transform.position.x * 0.42f, Camera.main.transform.position.y * 0.42f, mapStones.position.z);
            }
            else if (Camera.main.orthographicSize == 4)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
                mapStones.position = new Vector3(Camera.main.transform.position.x * 0.48f, Camera.main.transform.position.y * 0.48f, mapStones.position.z);
            }
            // Tells the main UI controller to redraw its minimap box after the camera jump.
            mainCtrl.SetMinmapBox();
        }
    }

    //カメラ移動
    public IEnumerator MoveCam(Vector3 pos)
    {
        // カメラ移動制限区域内ならカメラ移動制限区域内位置を登録
        // カメラ移動制限区域外なら端っこの位置を登録
        pos.x = (pos.x > cameraPosMaxX) ? cameraPosMaxX : pos.x;
        // Uses the same clamping as SetCam, so the animated move never leaves the current zoom
        // bounds.
        pos.x = (pos.x < cameraPosMinX) ? cameraPosMinX : pos.x;
        pos.y = (pos.y > cameraPosMaxY) ? cameraPosMaxY : pos.y;
        pos.y = (pos.y < cameraPosMinY) ? cameraPosMinY : pos.y;

        if (Camera.main.transform.position.x != pos.x || Camera.main.transform.position.y != pos.y)
        {
            // Hands the movement to MoveTo over 0.1 seconds instead of setting the position
            // directly. The backdrop lines below read the camera position right after this call.
            Camera.main.transform.MoveTo(new Vector3(pos.x, pos.y, Camera.main.transform.position.z), 0.1f);
            if (Camera.main.orthographicSize == 2)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
                mapStones.position = new Vector3(Camera.main.transform.position.x * 0.36f, Camera.main.transform.position.y * 0.36f, mapStones.position.z);
            }
            else if (Camera.main.orthographicSize == 3)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
                mapStones.position = new Vector3(Camera.main.transform.position.x * 0.42f, Camera.main.transform.position.y * 0.42f, mapStones.position.z);
            }
            else if (Camera.main.orthographicSize == 4)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
                mapStones.position = new Vector3(Camera.main.transform.position.x * 0.48f, Camera.main.transform.position.y * 0.48f, mapStones.position.z);
            }

            mainCtrl.SetMinmapBox();
            // A caller that yields on this coroutine resumes 0.1 seconds later, in step with the
            // MoveTo duration. If the camera is already at the target, the coroutine ends at once
            // without waiting.
            yield return new WaitForSeconds(0.1f);
        }
    }

    //カメラ移動
    public void MoveCamera(bool control)
    {
        //ズーム倍率設定
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && ReInput.players.GetPlayer(0).GetAxis("MouseWheel") < 0)
        {
            // Scrolling the wheel down (negative axis) grows the orthographic size, which zooms
            // out, capped at 4. Scrolling up shrinks it to at least 2. Neither happens while the
            // pointer is over a UI element, so scrolling a panel does not zoom the map.
            Camera.main.orthographicSize++;
            if (Camera.main.orthographicSize > 4)
            {
                Camera.main.orthographicSize = 4;
            }
        }
        else if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && ReInput.players.GetPlayer(0).GetAxis("MouseWheel") > 0)
        {
            Camera.main.orthographicSize--;
            if (Camera.main.orthographicSize < 2)
            {
                Camera.main.orthographicSize = 2;
            }
        }

        //ズーム倍率に合わせて移動範囲を変更
        //数値はUnty上で合わせた値
        if (Camera.main.orthographicSize == 2)
        {
            // The per-zoom values (set by hand in Unity) give the pan speed in world units per
            // second and the clamp box for the camera centre. A larger size shows more of the map,
            // so the allowed centre range shrinks: ±20.7 at size 2 and ±17.4 at size 4.
            cameraMoveSpeed = 10;
            cameraPosMinX = -20.7f;
            cameraPosMaxX = 20.7f;
            cameraPosMinY = -10.2f;
            cameraPosMaxY = 10.2f;
            mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
            mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
            mapStones.position = new Vector3(Camera.main.transform.position.x * 0.36f, Camera.main.transform.position.y * 0.36f, mapStones.position.z);
        }
        else if (Camera.main.orthographicSize == 3)
        {
            cameraMoveSpeed = 8;
            cameraPosMinX = -19.1f;
            cameraPosMaxX = 19.1f;
            cameraPosMinY = -9.2f;
            cameraPosMaxY = 9.2f;
            mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
            mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
            mapStones.position = new Vector3(Camera.main.transform.position.x * 0.42f, Camera.main.transform.position.y * 0.42f, mapStones.position.z);
        }
        else if (Camera.main.orthographicSize == 4)
        {
            cameraMoveSpeed = 10;
            cameraPosMinX = -17.4f;
            cameraPosMaxX = 17.4f;
            cameraPosMinY = -8.4f;
            cameraPosMaxY = 8.4f;
            mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
            mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
            mapStones.position = new Vector3(Camera.main.transform.position.x * 0.48f, Camera.main.transform.position.y * 0.48f, mapStones.position.z);
        }

        //キーボード移動
        if (control)
        {
            // Touching the left screen edge or holding A pans left by speed times deltaTime, so
            // speed does not depend on frame rate. For example, 8 times 0.016 gives 0.128 units in
            // one frame. The four checks are independent, so opposite inputs in the same frame
            // cancel out.
            if (mousePosition.x <= cameraBorder || Input.GetKey(KeyCode.A))
            {
                float x = Camera.main.transform.position.x;
                x -= cameraMoveSpeed * Time.deltaTime;
                // The step is clamped right away, so the camera stops at the zoom bounds and never
                // overshoots.
                x = Mathf.Clamp(x, cameraPosMinX, cameraPosMaxX);
                Camera.main.transform.position = new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z);
            }

            if (mousePosition.x >= Screen.width - cameraBorder || Input.GetKey(KeyCode.D))
            {
                float x = Camera.main.transform.position.x;
                x += cameraMoveSpeed * Time.deltaTime;
                x = Mathf.Clamp(x, cameraPosMinX, cameraPosMaxX);
                Camera.main.transform.position = new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z);
            }

            if (mousePosition.y <= cameraBorder || Input.GetKey(KeyCode.S))
            {
                float y = Camera.main.transform.position.y;
                y -= cameraMoveSpeed * Time.deltaTime;
                y = Mathf.Clamp(y, cameraPosMinY, cameraPosMaxY);
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, y, Camera.main.transform.position.z);
            }

            if (mousePosition.y >= Screen.height - cameraBorder || Input.GetKey(KeyCode.W))
            {
                float y = Camera.main.transform.position.y;
                y += cameraMoveSpeed * Time.deltaTime;
                y = Mathf.Clamp(y, cameraPosMinY, cameraPosMaxY);
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, y, Camera.main.transform.position.z);
            }
        }
        // Called on the main UI controller every frame, keeping its minimap box in line with the
        // camera even when nothing moved.
        mainCtrl.SetMinmapBox();
    }

    //ミニマップボックス設定
    public void SetMinmapBox()
    {
        // If the zoom is not 2, 3 or 4, all bounds stay 0 and the box is pinned at the centre.
        float minmapBoxMinX = 0; 
        float minmapBoxMaxX = 0;
        float minmapBoxMinY = 0;
        float minmapBoxMaxY = 0;

        if (Camera.main.orthographicSize == 2)
        {
            minmapBoxMinX = -144; 
            minmapBoxMaxX = 144;
            minmapBoxMinY = -67;
            minmapBoxMaxY = 67;
        }
        else if (Camera.main.orthographicSize == 3)
        {
            minmapBoxMinX = -160;
            minmapBoxMaxX = 160;
            minmapBoxMinY = -74;
            minmapBoxMaxY = 74;
        }
        else if (Camera.main.orthographicSize == 4)
        {
            minmapBoxMinX = -168;
            minmapBoxMaxX = 168;
            minmapBoxMinY = -83;
            minmapBoxMaxY = 83;
        }

        // The box's anchored UI position is clamped to the range for this zoom, written back, and
        // then turned into a camera target by dividing by 5.5. For example, a box at (55, 0) at
        // size 3 moves the camera to (10, 0).
        float x = Mathf.Clamp(mainCtrl.minmapBox.anchoredPosition.x, minmapBoxMinX, minmapBoxMaxX);
        float y = Mathf.Clamp(mainCtrl.minmapBox.anchoredPosition.y, minmapBoxMinY, minmapBoxMaxY);
        mainCtrl.minmapBox.anchoredPosition = new Vector2(x, y);
        // SetCam applies its own world-space bounds on top of this, so the camera may stop short
        // of where the box points.
        SetCam(new Vector3(x / 5.5f, y / 5.5f, 0));  //分数で計算
    }

    public BiasPoint PostoPoint(Vector3 pos)
    {
        // Shifts the scene position so the map's lower-left corner is the origin, then divides by
        // the 0.32 cell pitch to get fractional cell coordinates.
        float posx = (pos.x + 23.84f) / 0.32f;
        float posy = (pos.y + 11.92f) / 0.32f;
        // bias is the truncated sum of two terms in [0, 1], measuring how far the point is from
        // the middle of an x pair and from the middle of a y cell. It decides whether to round
        // into the neighbouring column and lift y by half a cell. For the scene origin, posx is
        // 74.5 and posy is 37.25, both terms are 0.5 and bias is 1.
        int bias = (int)(Mathf.Abs(posx % 2 - 1) + Mathf.Abs((posy % 1 - 0.5f) * 2));
        // C# evaluates bias * (int)posx % 2 left to right, as (bias * (int)posx) % 2. For the
        // origin example, both correction terms are 0, so x is 74, and y is (int)(37.25 + 0.5),
        // which is 37.
        int x = (int)(posx + (1 - bias) * (1 - (int)posx % 2) + bias * (int)posx % 2);
        int y = (int)(posy + 0.5 * bias);
        return new BiasPoint(x, y);
    }

    /// <summary>
    /// 地点→シーン位置
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Vector3 PointtoPos(BiasPoint point)
    {
        // Each column sits 0.32 apart from x = -23.84. Odd columns are raised by half a cell
        // through the integer point.x % 2 divided by 2.0. For example, (1, 0) maps to (-23.52,
        // -11.76) and (74, 37) maps to about (-0.16, -0.08).
        var xPos = (float)(point.x * 0.32 - 23.84);
        var yPos = (float)((point.y + (point.x % 2) / 2.0) * 0.32 - 11.92);
        return new Vector3(xPos, yPos, 0);
    }

    /// <summary>
    /// 惑星配置
    /// </summary>
    public void CreatePlanets()
    {
        //惑星クリア
        for (int i = planetList.childCount - 1; i >= 0; i--)
        {
            // Destroy is deferred to the end of the frame, so the old children are still present
            // while the new ones are added.
            Destroy(planetList.GetChild(i).gameObject);
        }
        string path = "Prefabs/Strategy/planet";
        // Planet ids run from planetNum down to 1. Each new prefab and its Planet are linked both
        // ways, placed by PointtoPos and recorded in the grid cell at the planet's point. A planet
        // whose point is off the 150 by 75 grid would throw on the array write.
        for (int i = Informations.planetNum; i > 0; i--)
        {
            Planet planet = Informations.Instance.GetPlanet(i);
            var planetObj = (GameObject)Instantiate(Resources.Load(path));
            planetObj.transform.SetParent(planetList, false);
            planetObj.GetComponent<MapPlanetController>().planet = planet;
            planet.controller = planetObj.GetComponent<MapPlanetController>();
            planetObj.GetComponent<MapPlanetController>().Show();
            BiasPoint p = planet.point;
            planetObj.GetComponent<Transform>().localPosition = PointtoPos(p);
            strategyPoints[p.x, p.y].planet = planet;
            planetObj.GetComponent<MapPlanetController>().SortingOrder();
        }

        //航路設定
        for (int j = 1; j <= Informations.spaceLaneNum; j++)
        {
            // Lane ids are 1-based, from 1 to spaceLaneNum, and each one is drawn by SetLane.
            int num = j;
            SetLane(num);
        }

        // The minimap is refreshed after all planets and lanes exist, so it reflects the new
        // layout.
        mainCtrl.ShowMinmap();    //ミニマップ
    }

    /// <summary>
    /// 艦隊配置
    /// </summary>
    public void CreateFleets()
    {
        //艦隊クリア
        for (int i = fleetList.childCount - 1; i >= 0; i--)
        {
            Destroy(fleetList.GetChild(i).gameObject);
        }
        string path = "Prefabs/Strategy/fleet";
        // Faction indices here are 0-based, unlike the 1-based planet ids. Only factions with a
        // positive factionStatus and at least one fleet are drawn.
        for (int j = Informations.factionNum - 1; j >= 0; j--)
        {
            Faction faction = Informations.Instance.GetFaction(j);
            if (faction.factionStatus > 0 && faction.fleets.Count > 0)
            {
                for (int i = faction.fleets.Count - 1; i >= 0; i--)
                {
                    Fleet fleet = faction.fleets[i];
                    // A map object is made only for fleets whose lost value is 0; any other value
                    // gets no prefab and no grid entry.
                    if (fleet.lost == 0) //行方不明
                    {
                        var fleetObj = (GameObject)Instantiate(Resources.Load(path));
                        fleetObj.transform.SetParent(fleetList, false);
                        fleetObj.GetComponent<MapFleetController>().fleet = fleet;
                        fleet.controller = fleetObj.GetComponent<MapFleetController>();
                        BiasPoint p = fleet.point;
                        fleetObj.GetComponent<Transform>().localPosition = PointtoPos(p);
                        // The cell holds one fleet reference, so a second fleet at the same point
                        // replaces the first in the grid, though both still get map objects.
                        strategyPoints[p.x, p.y].fleet = fleet;
                        fleetObj.GetComponent<MapFleetController>().Show();

                        Commander commander = Informations.Instance.GetCommander(fleet.commander);

                        for (int k = 0; k < fleet.units.Count; k++)
                        {
                            Unit u = fleet.units[k];

                            // Power and energy are clamped down to their current maximums when
                            // placed, so values above a maximum that has since dropped are cut
                            // back. Values below the maximum are left as they are.
                            if (u.power > u.PowerMax)
                            {
                                u.power = u.PowerMax;
                            }
                            if (u.energy > u.EnergyMax)
                            {
                                u.energy = u.EnergyMax;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// マップ上のマス情報取得
    /// </summary>
    /// /// <param name="point"></param>
    public StrategyPoint GetStrategyPoint(BiasPoint point)
    {
        // Out-of-range points give null instead of throwing. Callers must check for null, or call
        // CheckPoint first as SelectFleetShow does.
        if (CheckPoint(point))
        {
            return strategyPoints[point.x, point.y];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// マップ上のマスか取得
    /// </summary>
    /// /// <param name="point"></param>
    public bool CheckPoint(BiasPoint point)
    {
        // Valid points are 0 to xMax-1 and 0 to yMax-1. Reading strategyPoints is only safe while
        // xMax and yMax are no larger than the 150 by 75 array built in Start.
        if (point.x >= xMax || point.y >= yMax || point.x < 0 || point.y < 0)
        {
            return false;
        }
        else
        {
            return true; 
        }
    }

    /// <summary>
    /// 指定した座標を起点に、指定した距離にあるマスをすべて取得
    /// </summary>
    /// <param name="center"></param>
    /// <param name="radius"></param>
    public List<BiasPoint> GetCircle(BiasPoint center, int radius, bool hasCenter = false)
    {
        // Grows outward in radius steps. Each step collects the in-bounds North, South, West and
        // East neighbours of every point gathered so far and merges the new ones in.
        // De-duplication uses BiasPoint equality through List.Contains. The center is added even
        // if it is off the map. Radius 0 or below returns only the center, or an empty list when
        // hasCenter is false.
        List<BiasPoint> points = new List<BiasPoint>();
        points.Add(center);
        for (int i = 0; i < radius; i++)
        {
            List<BiasPoint> addPoints = new List<BiasPoint>();
            foreach (var p in points)
            {
                if (CheckPoint(p.North) && !addPoints.Contains(p.North)) addPoints.Add(p.North);
                if (CheckPoint(p.South) && !addPoints.Contains(p.South)) addPoints.Add(p.South);
                if (CheckPoint(p.West) && !addPoints.Contains(p.West)) addPoints.Add(p.West);
                if (CheckPoint(p.East) && !addPoints.Contains(p.East)) addPoints.Add(p.East);
            }
            foreach (var p in addPoints)
            {
                if (!points.Contains(p)) points.Add(p);
            }
        }
        if (!hasCenter)
        {
            points.Remove(center);
        }
        return points;
    }

    /// <summary>
    /// 指定した座標を起点に、指定した距離にあるマスをすべて取得
    /// </summary>
    /// <param name="center"></param>
    /// <param name="radiusMin"></param>
    /// <param name="radiusMax"></param>
    public List<BiasPoint> GetRange(BiasPoint center, int radiusMin, int radiusMax, bool hasCenter)
    {
        // Both circles include the center. Removing every point within radiusMin steps leaves the
        // band from radiusMin+1 to radiusMax. For example, radiusMin 1 and radiusMax 2 keeps only
        // the cells exactly two steps away, and radiusMin 0 removes just the center.
        List<BiasPoint> v2_points = GetCircle(center, radiusMax, true); ;

        List<BiasPoint> v1_points = GetCircle(center, radiusMin, true);

        if (v2_points.Count > 0)
        {
            if (v1_points.Count > 0)
            {
                for (int i = v2_points.Count - 1; i >= 0; i--)
                {
                    if (v1_points.Contains(v2_points[i]))
                    {
                        v2_points.RemoveAt(i);
                    }
                }
            }
            // The center is removed by the subtraction whenever radiusMin is 0 or more, so
            // hasCenter puts it back at the end of the list.
            if (hasCenter && !v2_points.Contains(center))
            {
                v2_points.Add(center);
            }
            return v2_points;
        }
        return null;
    }

    //選択グリッド生成
    public void CreateSelectGrid(BiasPoint point)
    {
        //クリア
        for (int i = selectGridBack.childCount - 1; i >= 0; i--)
        {
            // The selection marker is cleared on every call, so passing an invalid point just
            // removes the marker.
            Destroy(selectGridBack.GetChild(i).gameObject);
        }

        if (CheckPoint(point))
        {
            var moveGrid = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/FleetTag/fleetGridSelect"));
            moveGrid.transform.SetParent(selectGridBack, false);
            Vector3 pos = PointtoPos(point);
            moveGrid.GetComponent<Transform>().localPosition = pos;
        }
    }

    /// <summary>
    /// 艦隊選択状態表示切り替え
    /// </summary>
    /// <param name="isSelect"></param>
    public void SelectFleetShow(bool isSelect)
    {
        if (selectFleet != null)
        {
            // Turns off the highlight on the stored selectFleet first. Only the fleet now at
            // selectPoint is then set, so at most these two fleets are updated.
            selectFleet.controller.SelectShow(false);
        }
        if (CheckPoint(selectPoint) && GetStrategyPoint(selectPoint).fleet != null)
        {
            GetStrategyPoint(selectPoint).fleet.controller.SelectShow(isSelect);
        }
    }

    /// <summary>
    /// 移動可能グリッド生成
    /// </summary>
    public void ShowMoveGrid(bool anim)
    {
        // Both marker containers are emptied first, so if no fleet is at selectPoint, the only
        // thing drawn is the selection marker at the end.
        for (int i = moveGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(moveGridBack.GetChild(i).gameObject);
        }
        for (int i = fleetGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(fleetGridBack.GetChild(i).gameObject);
        }
        if (CheckPoint(selectPoint) && GetStrategyPoint(selectPoint).fleet != null)
        {
            Fleet selectedFleet = GetStrategyPoint(selectPoint).fleet;
            Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
            // For the player's own fleet, a valid moveBackPoint or actOver means no range is
            // drawn, only a player tag on its cell.
            if (selectedFleet.faction == Controller.playFaction && (CheckPoint(selectedFleet.moveBackPoint) || selectedFleet.actOver))
            {
                GameObject tag = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/FleetTag/fleetGridPlayer"));
                tag.transform.SetParent(fleetGridBack, false);
                tag.GetComponent<Transform>().localPosition = PointtoPos(selectPoint);
            }
            else
            {
                string path = "";
                // The prefab folder is chosen by how the player relates to the fleet, in this
                // order: own fleet, then a friend or a fleet whose fromFaction is the player, then
                // a faction the player can attack, then everything else.
                if (Controller.playFaction == selectedFleet.faction)
                {
                    path = "Prefabs/Strategy/FleetMove/fleetMovePlayer";
                }
                else if (playFaction.CheckFriend(selectedFleet.faction) || selectedFleet.fromFaction == Controller.playFaction)
                {
                    path = "Prefabs/Strategy/FleetMove/fleetMoveAlly";
                }
                else if (playFaction.AttackAbleFactions.Contains(selectedFleet.faction))
                {
                    path = "Prefabs/Strategy/FleetMove/fleetMoveEnemy";
                }
                else
                {
                    path = "Prefabs/Strategy/FleetMove/fleetMoveNone";
                }

                //艦隊情報クリック時のマス目
                List<BiasPoint> rangePoints = new List<BiasPoint>(GetMoveRange(selectedFleet, true).Keys);

                //常に表示のマス目
                List<BiasPoint> card_add_points = new List<BiasPoint>(GetMovePoints(selectedFleet, false));

                //艦隊情報クリック時のマス目から常に表示のものを削除
                for (int i = rangePoints.Count - 1; i >= 0; i--)
                {
                    if (card_add_points.Contains(rangePoints[i]))
                    {
                        rangePoints.Remove(rangePoints[i]);
                    }
                }

                //常に表示あり
                if (card_add_points.Count > 0)
                {
                    for (int i = card_add_points.Count - 1; i >= 0; i--)
                    {
                        // The prefab name is the relation path plus a suffix from GetMoveGridId,
                        // which receives both the cell and the whole set of drawn cells. Each
                        // grid's Animator is switched on or off by the anim argument.
                        var moveGrid = (GameObject)Instantiate(Resources.Load(path + GetMoveGridId(card_add_points[i], card_add_points)));
                        moveGrid.transform.SetParent(moveGridBack, false);
                        moveGrid.GetComponent<Animator>().enabled = anim;
                        Vector3 pos = PointtoPos(card_add_points[i]);
                        moveGrid.GetComponent<Transform>().localPosition = pos;
                    }
                }

                if (rangePoints.Count > 0)
                {
                    for (int i = rangePoints.Count - 1; i >= 0; i--)
                    {
                        StrategyPoint addPoint = GetStrategyPoint(rangePoints[i]);

                        // In the remaining reachable cells, every fleet gets a tag from
                        // CreateFleetTag.
                        if (addPoint.fleet != null)
                        {
                            CreateFleetTag(addPoint.fleet);
                        }
                        // An empty cell gets a tag only if its planet has a fort and the selected
                        // fleet's faction can attack the planet's owner. The tag's colour,
                        // however, comes from the player's relation to that owner, in the same
                        // order as the move prefab choice.
                        if (addPoint.fleet == null && addPoint.planet != null && addPoint.planet.HasFort() && Informations.Instance.GetFaction(selectedFleet.faction).AttackAbleFactions.Contains(addPoint.planet.faction))
                        {
                            string tagPath = "";
                            if (Controller.playFaction == addPoint.planet.faction)
                            {
                                tagPath = "Prefabs/Strategy/FleetTag/fleetGridPlayer";
                            }
                            else if (playFaction.CheckFriend(addPoint.planet.faction))
                            {
                                tagPath = "Prefabs/Strategy/FleetTag/fleetGridAlly";
                            }
                            else if (playFaction.AttackAbleFactions.Contains(addPoint.planet.faction))
                            {
                                tagPath = "Prefabs/Strategy/FleetTag/fleetGridEnemy";
                            }
                            else
                            {
                                tagPath = "Prefabs/Strategy/FleetTag/fleetGridNone";
                            }

                            GameObject tag = (GameObject)Instantiate(Resources.Load(tagPath));
                            tag.transform.SetParent(fleetGridBack, false);
                            Vector3 pos = PointtoPos(rangePoints[i]);
                            tag.GetComponent<Transform>().localPosition = pos;
                        }
                    }
                }
            }
        }

        //選択グリッド
        CreateSelectGrid(selectPoint);
    }
}
