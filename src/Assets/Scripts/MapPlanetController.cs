/*
 * Draws one planet on the strategy map. Show rebuilds the planet model tinted with its owner's
 * colour style, then sets the defence bar, siege flag, mission mark and capital marker. The
 * owner's relation to the player picks the name colour, outline material and backing prefab.
 * Wasteland planets are greyed out and get no backing or bar. SortingOrder and DefenseAnim are not
 * called by Show and must be invoked separately after the model exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//戦略画面の惑星コントローラー
public class MapPlanetController : MonoBehaviour {
    public Transform planetSprite; //制御する惑星の位置
    public Canvas canvas;
    public RectTransform planetDefenceBack; //惑星の防御力下地
    public RectTransform defence; //惑星の防御力
    public GameObject seigeFlagBack; //包囲部隊の旗の下地
    public GameObject fortBack; //要塞アイテムを所持している時の表示
    public GameObject capitalBack; //首都中枢の表示
    public Text nameText;
    public Planet planet; //表示する惑星情報

    public Material outLinePlayer;
    public Material outLineAlly;
    public Material outLineEnemy;
    public Material outLineNone;
    public Material outLineBase;
    public ImageController planetFlag;
    public ImageController seigeFlag;
    public Text task;

    public StrategyController sCtrl;
    private void Awake() {
        sCtrl = GameObject.Find("StrategyController").GetComponent<StrategyController>();
    }

    //惑星用の関数をまとめている
    public void Show() {
        SetFaction();
        SetDefence();
        CheckSeige();
        CheckMission();
        CheckCaptial();
    }

    //ミッション対象の惑星に「！」表示をする処理
    public void CheckMission() {
        // Hidden first; either the tutorial step or a mercenary mission aimed at this planet id
        // turns it on.
        task.gameObject.SetActive(false);
        task.text = LanguageCollect.Instance.GetMenuName(3292);
        //チュートリアルフラン
        if (Controller.teachStep == 3 && !Controller.teachStepSuccess && planet.id == 5) {
            task.gameObject.SetActive(true);
        }
        //傭兵ミッション
        if(Informations.Instance.GetFaction(Controller.playFaction).currentMercenaryMission.planetId == planet.id) {
            task.gameObject.SetActive(true);
        }
    }

    //惑星の色設定や上部の表示を制御
    public void SetFaction() {
        // Backing width is a tenth of DefenseMax plus 2, on the same scale as the bar in
        // SetDefence. For example, DefenseMax 500 gives 52 around a full bar of 50.
        int defenseReate = planet.DefenseMax / 10 + 2;
        //全部を一旦消去
        for (int i = planetSprite.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(planetSprite.GetChild(i).gameObject);
        }
        for (int i = planetDefenceBack.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(planetDefenceBack.GetChild(i).gameObject);
        }

        int planetFaction = planet.faction;
        int factionColorStyle = Informations.Instance.GetFaction(planetFaction).colorStyle;

        fortBack.SetActive(planet.HasFort());
        nameText.text = LanguageCollect.Instance.GetMenuName(planet.name);
        GameObject planetModel = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/PlanetModels/" + "planetModel" + planet.planetType));
        planetModel.transform.SetParent(planetSprite, false);
        planetModel.GetComponent<PlanetModelController>().SetColor(factionColorStyle);

        // Planets reuse the fleet power backing prefabs with the same Player, Ally, Enemy or None
        // suffix.
        string resDir = "Prefabs/UI/Strategy/FleetPowerBack/" + "fleetPowerBack";
        //同盟色
        planetFlag.Show(Informations.Instance.GetFaction(planetFaction).factionFlag);
        planetFlag.gameObject.SetActive(!planet.isWasteland);
        Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
        // Wasteland is checked first and returns early, so no new backing is made after the old
        // one was cleared, and the flag stays hidden.
        if (planet.isWasteland) {
            nameText.color = new Color32(127, 127, 127, 255);
            planetModel.GetComponent<SpriteRenderer>().material = outLineBase;
            return;
        } else if (planetFaction == Controller.playFaction) {
            nameText.color = new Color32(87, 138, 254, 255);
            planetModel.GetComponent<SpriteRenderer>().material = outLinePlayer;
            resDir += "Player";
        } else if (planetFaction == 0) {
            nameText.color = new Color32(252, 199, 61, 255);
            planetModel.GetComponent<SpriteRenderer>().material = outLineNone;
            resDir += "None";
        } else if (playerFaction.CheckFriend(planetFaction)) {
            nameText.color = new Color32(141, 234, 102, 255);
            planetModel.GetComponent<SpriteRenderer>().material = outLineAlly;
            resDir += "Ally";
        } else if (playerFaction.AttackAbleFactions.Contains(planetFaction)) {
            nameText.color = new Color32(242, 75, 37, 255);
            planetModel.GetComponent<SpriteRenderer>().material = outLineEnemy;
            resDir += "Enemy";
        } else {
            nameText.color = new Color32(252, 199, 61, 255);
            planetModel.GetComponent<SpriteRenderer>().material = outLineNone;
            resDir += "None";
        }

        GameObject planetDefencePrefab = (GameObject)Instantiate(Resources.Load(resDir));
        planetDefencePrefab.transform.SetParent(planetDefenceBack, false);
        planetDefencePrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(defenseReate, 10);
    }

    //防御力のバーを調整
    public void SetDefence() {
        if (planet.isWasteland) {
            defence.gameObject.SetActive(false);
        } else {
            defence.gameObject.SetActive(true);
            // Uses integer division by 10, so defense 305 gives a bar 30 long and 8 high.
            int length = planet.defense / 10;
            defence.sizeDelta = new Vector2(length, 8);
        }

    }

    //包囲中か否か
    public void CheckSeige() {
        // The CheckSeige result is used as a faction id, and only a value above 0 counts as a
        // siege. A wasteland never shows the flag.
        bool isSeige = sCtrl.CheckSeige(planet) > 0 && !planet.isWasteland;
        seigeFlagBack.SetActive(isSeige);
        //包囲時
        if (isSeige) {
            Faction seigeFaction = Informations.Instance.GetFaction(sCtrl.CheckSeige(planet));
            seigeFlag.Show(seigeFaction.factionFlag);
        }
    }

    //首都かどうか
    public void CheckCaptial() {
        // Shown only on a player-owned planet whose id matches the capital StrategyController
        // returns for that faction.
        capitalBack.gameObject.SetActive(planet.faction == Controller.playFaction && sCtrl.GetCapital(planet.faction) == planet.id);
    }

    //船団と惑星の重なり順を変更
    public void SortingOrder() {
        // Uses the first SpriteRenderer under planetSprite, which is the model SetFaction made,
        // with the same x minus y order as fleets.
        planetSprite.GetComponentInChildren<SpriteRenderer>().sortingOrder = planet.point.x - planet.point.y;
        canvas.sortingOrder = planet.point.x - planet.point.y;
    }

    //惑星防御力バーのアニメーション
    public IEnumerator DefenseAnim(int previous, int now) {
        // Run through StartCoroutine. It takes ten steps 0.05 s apart and passes progress 0.1
        // through 1.0, with start and end lengths on SetDefence's scale. For example, previous 400
        // and now 300 move the bar between 40 and 30.
        for (int i = 1; i <= 10; i++) {
            yield return new WaitForSeconds(0.05f);
            defence.sizeDelta = new Vector2(EasingEquations.EaseInQuad(previous / 10.0f, now / 10.0f, i * 0.1f), 8);
        }
    }
}
