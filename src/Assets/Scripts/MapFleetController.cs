/*
 * Draws one fleet on the strategy map. Show rebuilds the fleet model, gauge backing and commander
 * face, then sizes the power gauge, sets draw order, and sets the acted marker and the mission
 * mark. SetFaction must run before SelectShow, SortingOrder or CheckActOver, because it creates
 * the model held in sr and the two backing images those methods use. The fleet's relation to the
 * player faction picks both the outline material and which backing prefabs are loaded. Gauge
 * length comes from PowerToLength, capped at 128.
 */
using UnityEngine;
using UnityEngine.UI;

//戦略画面の船団コントローラー
public class MapFleetController : MonoBehaviour {
    public Transform fleetSprite; //制御する船団の位置
    public Canvas canvas;
    public RectTransform fleetPowerBack; //船団出力下地
    public RectTransform fleetPower; //船団出力
    public RectTransform faceBack; //提督画像の下
    public Fleet fleet; //表示する船団情報

    public Material outLinePlayer;
    public Material outLineAlly;
    public Material outLineEnemy;
    public Material outLineNone;
    public GameObject end;
    public PortraitController portrait; //司令官立ち絵
    public Text task;

    public StrategyController sCtrl;
    /// <summary>
    /// Holds the instantiated fleet model; it is replaced each time SetFaction runs.
    /// </summary>
    private GameObject sr; //プレハブの動作制御で使う情報記録

    private Image powerBackImage;
    private Image faceBackImage;

    private void Awake() {
        // Needs an object named StrategyController in the scene when this component wakes.
        sCtrl = GameObject.Find("StrategyController").GetComponent<StrategyController>();
    }

    public void Show() {
        SetFaction();
        SetPower();
        SortingOrder();
        CheckActOver();
        CheckMission();
    }

    //選択の有無
    public void SelectShow(bool isSelect) {
        // A selected fleet gets opaque backings and order 999 for both sprite and canvas, so it
        // draws above the map order values. Deselecting halves the alpha and recomputes the order
        // from the fleet's position.
        if (isSelect) {
            powerBackImage.color = new Color(1, 1, 1, 1);
            faceBackImage.color = new Color(1, 1, 1, 1);
            sr.GetComponent<SpriteRenderer>().sortingOrder = 999;
            canvas.sortingOrder = 999;
        } else {
            powerBackImage.color = new Color(1, 1, 1, 0.5f);
            faceBackImage.color = new Color(1, 1, 1, 0.5f);
            SortingOrder();
        }

    }

    //チュートリアルミッションのプレイヤー船団に「！」表示をする処理
    public void CheckMission() {
        // The mark is hidden first, and each check below can only turn it on, so any single match
        // shows it.
        task.gameObject.SetActive(false);
        task.text = LanguageCollect.Instance.GetMenuName(3292);
        //チュートリアルダークベルク
        if (Controller.teachStep == 1 && !Controller.teachStepSuccess && fleet.commander == 20) {
            task.gameObject.SetActive(true);
        }
        //ストラテジーミッション
        if (Informations.Instance.strategyMission != null) {
            Mission mi = Informations.Instance.strategyMission;
            // Target 1 compares targetCount with the fleet's commander id; target 2 compares it
            // with rebelPlanet.
            if (mi.target == 1 && mi.targetCount == fleet.commander) {
                task.gameObject.SetActive(true);
            } else if (mi.target == 2 && mi.targetCount == fleet.rebelPlanet) {
                task.gameObject.SetActive(true);
            }
        }

        //暗殺ミッション
        Faction f=Informations.Instance.GetFaction(Controller.playFaction);
        // Needs a positive targetFa and a match on faction, commander and rebelPlanet together.
        if (f.currentAssassinMission.targetFa > 0 && fleet.faction == f.currentAssassinMission.targetFa
            && fleet.commander == f.currentAssassinMission.targetCo && fleet.rebelPlanet == f.currentAssassinMission.targetRebel) {
            task.gameObject.SetActive(true);
        }

    }

    public void SetFaction() {
        int faction = fleet.faction;
        Faction f = Informations.Instance.GetFaction(faction);
        // The backing is 2 wider than the full gauge, so the 8-high bar sits inside the 10-high
        // frame. For example, TotalPowerMax 20000 gives length 70 and width 72.
        int fleetWidth = PowerToLength(fleet.TotalPowerMax) + 2;
        //全部を一旦消去
        for (int i = fleetSprite.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(fleetSprite.GetChild(i).gameObject);
        }
        for (int i = fleetPowerBack.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(fleetPowerBack.GetChild(i).gameObject);
        }
        for (int i = faceBack.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(faceBack.GetChild(i).gameObject);
        }

        string resDir = "Prefabs/Strategy/FleetModels/" + "fleetModel" + f.fleetModel;
        sr = (GameObject)Instantiate(Resources.Load(resDir));
        sr.transform.SetParent(fleetSprite, false);
        sr.GetComponent<FleetModelController>().SetModel(f.colorStyle, fleet.dir);

        string resDir2 = "Prefabs/UI/Strategy/FleetPowerBack/" + "fleetPowerBack";
        string resDir3 = "Prefabs/UI/Strategy/FleetFaceBack/" + "fleetFaceBack";
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        // The checks run in order: own faction, then a friend or a fleet whose fromFaction is the
        // player, then an attackable faction, else neutral. The suffix selects prefabs such as
        // fleetPowerBackAlly and fleetFaceBackAlly.
        if (faction == Controller.playFaction) {
            sr.GetComponent<SpriteRenderer>().material = outLinePlayer;
            resDir2 += "Player";

            resDir3 += "Player";
        } else if (player.CheckFriend(faction) || fleet.fromFaction == Controller.playFaction) {
            sr.GetComponent<SpriteRenderer>().material = outLineAlly;
            resDir2 += "Ally";

            resDir3 += "Ally";
        } else if (player.AttackAbleFactions.Contains(faction) && fleet.fromFaction != Controller.playFaction) {
            sr.GetComponent<SpriteRenderer>().material = outLineEnemy;
            resDir2 += "Enemy";

            resDir3 += "Enemy";
        } else {
            sr.GetComponent<SpriteRenderer>().material = outLineNone;
            resDir2 += "None";

            resDir3 += "None";
        }

        GameObject fleetPowerBackPrefab = (GameObject)Instantiate(Resources.Load(resDir2));
        fleetPowerBackPrefab.transform.SetParent(fleetPowerBack, false);
        fleetPowerBackPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(fleetWidth, 10);
        powerBackImage = fleetPowerBackPrefab.GetComponent<Image>();

        GameObject faceBackPrefab = (GameObject)Instantiate(Resources.Load(resDir3));
        faceBackPrefab.transform.SetParent(faceBack, false);
        faceBackImage = faceBackPrefab.GetComponent<Image>();

        end.SetActive(false);
        if (fleet.faction == Controller.playFaction) {
            // Only player fleets animate. Other fleets are snapped back to local zero so no
            // animated offset remains.
            sr.GetComponent<Animator>().enabled = true;
        } else {
            sr.GetComponent<Animator>().enabled = false;
            sr.transform.localPosition = new Vector3(0, 0, 0);
        }

        portrait.Show(Informations.Instance.GetCommander(fleet.commander).portrait, true);
    }

    //船団のパワーを示すゲージを表示
    public void SetPower() {
        // Gauge length is the capped full length scaled by the current fraction. TotalPowerMax
        // 20000 gives 70, and TotalPower 10000 then yields 70 * 0.5 = 35.
        int power = (int)(PowerToLength(fleet.TotalPowerMax) * (fleet.TotalPower / (float)fleet.TotalPowerMax));
        fleetPower.sizeDelta = new Vector2(power, 8);
    }

    //船団と惑星の重なり順を変更
    public void SortingOrder() {
        // The order is x minus y, so point (5, 2) draws at 3 and (2, 5) at -3. A higher order
        // draws on top, and planets use the same formula, so fleets and planets interleave.
        sr.GetComponent<SpriteRenderer>().sortingOrder = fleet.point.x - fleet.point.y;
        canvas.sortingOrder = fleet.point.x - fleet.point.y;
    }

    //行動終了かどうかで地図での扱いを変更
    public void CheckActOver() {
        if (fleet.faction == Controller.playFaction) {
            // An acted player fleet shows the end marker and freezes at rest. A fleet that has not
            // acted animates unless isSleep is set.
            if (fleet.actOver) {
                end.SetActive(true);
                sr.GetComponent<Animator>().enabled = false;
                sr.transform.localPosition = new Vector3(0, 0, 0);
            } else {
                end.SetActive(false);
                sr.GetComponent<Animator>().enabled = !fleet.isSleep;
            }
        } else {
            end.SetActive(false);
            sr.GetComponent<Animator>().enabled = false;
            sr.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    //船団出力をゲージの長さ（最大128）に変換
    private int PowerToLength(int power) {
        // The scale is piecewise, with integer division throughout. Below 10000 it is one unit per
        // 250 power; each higher band adds a fixed step of 40, 33, 25 or 20 and then divides by
        // 333, 400, 500 or 1000. So 5000 gives 20, 15000 gives 40 + 15 = 55, 25000 gives 73 + 12 =
        // 85, 35000 gives 98 + 10 = 108, and 50000 gives 118 + 10 = 128.
        int parameter = 0;
        if (power > 10000) {
            //万の位
            parameter += 40;
            if (power > 20000) {
                //2万の位
                parameter += 33;
                if (power > 30000) {
                    //3万の位
                    parameter += 25;
                    if (power > 40000) {
                        //4万超
                        parameter += 20;
                        parameter += (power - 40000) / 1000;
                    } else {
                        parameter += (power - 30000) / 500;
                    }
                } else {
                    parameter += (power - 20000) / 400;
                }
            } else {
                parameter += (power - 10000) / 333;
            }
        } else {
            parameter = power / 250;
        }
        // Above 60000 the sum passes 128 and is clamped; for example, 70000 would give 148.
        if (parameter > 128) {
            parameter = 128;
        }
        return parameter;
    }

}
