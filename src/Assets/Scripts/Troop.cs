/*
 * Drives how a battle troop looks on the board. It builds one to three sprite children from a
 * prefab, arranges them by facing direction, and tints or fades their materials each frame to show
 * status effects. SetSprite rebuilds the sprites and then waits on ShowDirect, which positions,
 * sorts and sets their visibility; TeamCheckShow plays hits on the sprites lost when power drops
 * across a band and then calls SetSprite again. GetNumber links the sprite count to currentPower
 * against MaxPower. OnFire, OnPoison, OnWarning and OnDive set flags that Update reads through
 * CheckStatus, and each restarts the shared timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Troop : MonoBehaviour {
	public Unit unit;
	public Directions dir;

	/// <summary>
	/// Runtime values kept out of the Inspector; currentPower is compared with MaxPower in
	/// GetNumber and TeamCheckShow to decide how many sprites a team unit shows.
	/// </summary>
	[HideInInspector] public int currentPower;
	[HideInInspector] public int currentEnergy;
	[HideInInspector] public int currentMorale;
	[HideInInspector] public int currentMove;
	public Sides side;

	public bool isDestory;
	public bool isRetreat;
	public bool actionOver;
	public GameObject powBar;
	public GameObject enBar;
	public GameObject moBar;
	public GameObject sdBar;
	public Image pow;
	public Image en;
	public Image mo;
	public Image sd;
	public GameObject spriteBack;
	public Canvas canvas;
	public Animator floatShow;

	public GameObject flagUnit;

	public MoveBackUp moveBackUp;
	//选中时的光标
	public GameObject faceSelect;
	//0-白 1-绿 2-红
	public Image[] faceSelectImages;
	//等级星级展示
	public UnitLevelController level;
	/// <summary>
	/// Looks up the unit type data by unit.Mold on every read, so the value is never cached here.
	/// </summary>
	public int Rank { get { return Informations.Instance.GetUnitTypeData(unit.Mold).rank; } }

	public RectTransform ablityPanel;
	public RectTransform textPanel;

	//本单元图像的位置记录
	public Transform[] unitPos;
	//本单元图像的transform
	public Transform[] unitTransforms;

	/// <summary>
	/// diveShow makes CheckStatus run the two-second fade cycle; ShowDirect turns it on or off
	/// depending on effect 15 and side.
	/// </summary>
	public bool diveShow;
	/// <summary>
	/// These three flags are read every frame by CheckStatus, and each combination of them selects
	/// a different colour cycle.
	/// </summary>
	private bool onPoisonShow;
	private bool onFireShow;
	private bool onWarningShow;

	public float diveTime;
	/// <summary>
	/// Shared timer for whichever colour cycle is active; the cycle lasts two seconds for one flag,
	/// four for two and six for all three, and the timer resets to zero at the end.
	/// </summary>
	private float badEffectTime;
	private BattleController battleCtrl;

	public Sides tempSide;
	[HideInInspector]
	public int tempFaction;

	[HideInInspector]
	public List<Troop> killTroops;

	//护盾的耐久度
	[HideInInspector]
	public int currentShieldDurability;

	public bool reload;
	public bool hitAndRun;

	/// <summary>
	/// Indexes of sprite slots that can still be picked for a hit in TeamCheckShow; refilled with
	/// 0..beginNumber-1 when too short and emptied after each hit sequence.
	/// </summary>
	public List<int> teamHurts;
	public Troop launchTroop;

	/// <summary>
	/// Resets per-battle state before anything else runs, so a pooled or fresh troop starts with no
	/// status flicker, no kills and no shield.
	/// </summary>
	private void Awake() {
		moveBackUp = null;
		tempSide = Sides.None;
		tempFaction = 0;
		// Needs a GameObject named "Board" carrying a BattleController to exist when the troop
		// wakes; GameObject.Find returns null otherwise and the GetComponent call fails.
		battleCtrl = GameObject.Find("Board").GetComponent<BattleController>();
		canvas.worldCamera = Camera.main;
		floatShow.enabled = true;
		// The power, energy and morale bars start hidden; sdBar is left as set in the prefab.
		enBar.SetActive(false);
		powBar.SetActive(false);
		moBar.SetActive(false);
		diveShow = false;
		onFireShow = false;
		onPoisonShow = false;
		onWarningShow = false;
		killTroops = new List<Troop>();
		reload = false;
		hitAndRun = false;
		currentShieldDurability = 0;
		launchTroop = null;
    }
    /// <summary>
    /// Resetting badEffectTime restarts whatever cycle the new flag set selects from its first
    /// phase; the tint is cleared only when no flag remains set.
    /// </summary>
    public void OnFire(bool s) {
		onFireShow = s;
		badEffectTime = 0;
		ClearBadEffectColor();
	}
	public void OnPoison(bool s) {
		onPoisonShow = s;
		badEffectTime = 0;
		ClearBadEffectColor();
	}
	public void OnWarning(bool s) {
		onWarningShow = s;
		badEffectTime = 0;
		ClearBadEffectColor();
	}
	/// <summary>
	/// Returns early while any effect is still on, because CheckStatus keeps writing the colour
	/// each frame; otherwise it writes transparent black to the material colour on every sprite,
	/// removing the tint.
	/// </summary>
	private void ClearBadEffectColor() {
		if (onFireShow || onPoisonShow || onWarningShow) {
			return;
		}
		for (int i = 0; i < unitSprites.Count; i++) {
			unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
		}
	}
	/// <summary>
	/// Turning dive off sets the SpriteRenderer colour alpha back to 1 on the first GetNumber
	/// sprites, keeping their RGB, including any half-grey from SetSprite.
	/// </summary>
	public void OnDive(bool s) {
		diveShow = s;
		diveTime = 0;
		if (!s) {
			int number = GetNumber();
			for (int i = 0; i < number; i++) {
				Color color = unitSprites[i].GetComponent<SpriteRenderer>().color;
				unitSprites[i].GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 1f);
			}
		}
	}
	private void Update() {
		CheckStatus();
	}
	//检测状态
	private void CheckStatus() {
		// Uses the whole sprite list rather than GetNumber, so every sprite built by SetSprite is
		// faded or tinted.
		int number = unitSprites.Count;
		//潜水闪烁
		if (diveShow) {
			// Fade runs from 1 down to 0 in the first second, then back up to 1 in the second; for
			// example diveTime 0.25 gives 0.75 and 1.25 gives 0.25, and at 2 the timer restarts.
			diveTime += Time.deltaTime;
			if (diveTime < 1) {
				float valu = 1 - diveTime;
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetFloat("_SpriteFade", valu);
				}
			} else if (diveTime < 2) {
				float valu = diveTime - 1;
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetFloat("_SpriteFade", valu);
				}
			} else {
				diveTime = 0;
			}
		}
		// The branches go from all three flags to pairs to single flags, so a wider combination
		// must be tested before any narrower one, or a pair branch would catch it first.
		if (onFireShow && onPoisonShow && onWarningShow) {
			badEffectTime += Time.deltaTime;
			// Each phase lasts one second: the colour ramps up from zero to its full triple, then
			// back down. For example badEffectTime 0.5 gives (50, 15, 15). The factor stays
			// between 0 and 1 and the largest channel is 110, so the byte cast never wraps.
			if (badEffectTime < 1) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(100 * badEffectTime), (byte)(30 * badEffectTime), (byte)(30 * badEffectTime), 255));
				}
			} else if (badEffectTime < 2) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(100 * ((2 - badEffectTime))), (byte)(30 * (2 - badEffectTime)), (byte)(30 * (2 - badEffectTime)), 255));
				}
			} else if (badEffectTime < 3) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(40 * (badEffectTime - 2)), (byte)(90 * (badEffectTime - 2)), (byte)(20 * (badEffectTime - 2)), 255));
				}
			} else if (badEffectTime < 4) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(40 * (4 - badEffectTime)), (byte)(90 * (4 - badEffectTime)), (byte)(20 * (4 - badEffectTime)), 255));
				}
			} else if (badEffectTime < 5) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(110 * (badEffectTime - 4)), (byte)(100 * (badEffectTime - 4)), (byte)(30 * (badEffectTime - 4)), 255));
				}
			} else if (badEffectTime < 6) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(110 * (6 - badEffectTime)), (byte)(100 * (6 - badEffectTime)), (byte)(30 * (6 - badEffectTime)), 255));
				}
			} else {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				}
				badEffectTime = 0;
			}
		} else if (onFireShow && onPoisonShow) {
			badEffectTime += Time.deltaTime;
			if (badEffectTime < 1) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(100 * badEffectTime), (byte)(30 * badEffectTime), (byte)(30 * badEffectTime), 255));
				}
			} else if (badEffectTime < 2) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(100 * ((2 - badEffectTime))), (byte)(30 * (2 - badEffectTime)), (byte)(30 * (2 - badEffectTime)), 255));
				}
			} else if (badEffectTime < 3) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(40 * (badEffectTime - 2)), (byte)(90 * (badEffectTime - 2)), (byte)(20 * (badEffectTime - 2)), 255));
				}
			} else if (badEffectTime < 4) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(40 * (4 - badEffectTime)), (byte)(90 * (4 - badEffectTime)), (byte)(20 * (4 - badEffectTime)), 255));
				}
			} else {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				}
				badEffectTime = 0;
			}
		} else if (onFireShow && onWarningShow) {
			badEffectTime += Time.deltaTime;
			if (badEffectTime < 1) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(100 * badEffectTime), (byte)(30 * badEffectTime), (byte)(30 * badEffectTime), 255));
				}
			} else if (badEffectTime < 2) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(100 * ((2 - badEffectTime))), (byte)(30 * (2 - badEffectTime)), (byte)(30 * (2 - badEffectTime)), 255));
				}
			} else if (badEffectTime < 3) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(110 * (badEffectTime - 2)), (byte)(100 * (badEffectTime - 2)), (byte)(30 * (badEffectTime - 2)), 255));
				}
			} else if (badEffectTime < 4) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(110 * (4 - badEffectTime)), (byte)(100 * (4 - badEffectTime)), (byte)(30 * (4 - badEffectTime)), 255));
				}
			} else {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				}
				badEffectTime = 0;
			}
		} else if (onPoisonShow && onWarningShow) {
			badEffectTime += Time.deltaTime;
			if (badEffectTime < 1) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(40 * badEffectTime), (byte)(90 * badEffectTime), (byte)(20 * badEffectTime), 255));
				}
			} else if (badEffectTime < 2) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(40 * (2 - badEffectTime)), (byte)(90 * (2 - badEffectTime)), (byte)(20 * (2 - badEffectTime)), 255));
				}
			} else if (badEffectTime < 3) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(110 * (badEffectTime - 2)), (byte)(100 * (badEffectTime - 2)), (byte)(30 * (badEffectTime - 2)), 255));
				}
			} else if (badEffectTime < 4) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(110 * (4 - badEffectTime)), (byte)(100 * (4 - badEffectTime)), (byte)(30 * (4 - badEffectTime)), 255));
				}
			} else {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				}
				badEffectTime = 0;
			}
		} else if (onFireShow) {
			badEffectTime += Time.deltaTime;
			if (badEffectTime < 1) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(100 * badEffectTime), (byte)(30 * badEffectTime), (byte)(30 * badEffectTime), 255));
				}
			} else if (badEffectTime < 2) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(100 * ((2 - badEffectTime))), (byte)(30 * (2 - badEffectTime)), (byte)(30 * (2 - badEffectTime)), 255));
				}
			} else {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				}
				badEffectTime = 0;
			}
		} else if (onPoisonShow) {
			badEffectTime += Time.deltaTime;
			if (badEffectTime < 1) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(40 * badEffectTime), (byte)(90 * badEffectTime), (byte)(20 * badEffectTime), 255));
				}
			} else if (badEffectTime < 2) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(40 * (2 - badEffectTime)), (byte)(90 * (2 - badEffectTime)), (byte)(20 * (2 - badEffectTime)), 255));
				}
			} else {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				}
				badEffectTime = 0;
			}
		} else if (onWarningShow) {
			badEffectTime += Time.deltaTime;
			if (badEffectTime < 1) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(110 * badEffectTime), (byte)(100 * badEffectTime), (byte)(30 * badEffectTime), 255));
				}
			} else if (badEffectTime < 2) {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color32((byte)(110 * (2 - badEffectTime)), (byte)(100 * (2 - badEffectTime)), (byte)(30 * (2 - badEffectTime)), 255));
				}
			} else {
				for (int i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				}
				badEffectTime = 0;
			}
		}
	}

	//设置兵种的图像
	public IEnumerator SetSprite() {
		// GetNumber is read before the rebuild, so the sprite count matches currentPower at the
		// moment of the call.
		int number = GetNumber();
		flagUnit.SetActive(unit.flagShip);
		unitSprites.Clear();
		// Always visits three slots, so unitTransforms needs at least three entries; old children
		// are destroyed first so each call leaves only fresh sprites, and slots beyond the count
		// are hidden.
		for (int i = 0; i < 3; i++) {
			for (int j = unitTransforms[i].childCount - 1; j >= 0; j--) {
				Destroy(unitTransforms[i].GetChild(j).gameObject);
			}
			if (i < number) {
				unitTransforms[i].gameObject.SetActive(true);
				// The prefab is chosen by unit.Model, and the reload flag switches to the variant
				// with an "R" suffix.
				string path = "Prefabs/Battle/TroopSprite/troopSprite" + unit.Model;
				if (reload) {
					path += "R";
				}
				GameObject child = (GameObject)GameObject.Instantiate(Resources.Load(path));
				child.transform.SetParent(unitTransforms[i], false);
				unitSprites.Add(child.GetComponent<TroopSpriteController>());
				// A troop that has finished its action, unless it has hitAndRun, is drawn with
				// half-brightness RGB while keeping its alpha.
				if (actionOver && !hitAndRun) {
					child.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, child.GetComponent<SpriteRenderer>().color.a);

				}
			} else {
				unitTransforms[i].gameObject.SetActive(false);
			}
		}
		// Waits on ShowDirect, so a caller that yields on SetSprite resumes only after the layout
		// and visibility are final.
		yield return StartCoroutine(ShowDirect());
	}

	//团队兵种血量不足，检查兵种显示
	public IEnumerator TeamCheckShow(int beginPow) {
		// Does nothing on undiscovered tiles; enemy-side troops with effect 15 also skip, so no
		// hit is shown for them.
		if (battleCtrl.GetTile(point).discover) {
			if ((Side == Sides.Enemy || Side == Sides.EnemyAid) && EffectListContain(15)) {
				yield break;
			}
			if (unit.Team) {

				// Both counts use the same thresholds as GetNumber. For example, with MaxPower
				// 100, beginPow 80 gives 3 and currentPower 30 gives 1, so two sprites are hit.
				int beginNumber = 1;
				if (beginPow > MaxPower * 0.667f) {
					beginNumber = 3;
				} else if (beginPow > MaxPower * 0.334f) {
					beginNumber = 2;

				}
				int endNumber = 1;
				if (currentPower > MaxPower * 0.667f) {
					endNumber = 3;
				} else if (currentPower > MaxPower * 0.334f) {
					endNumber = 2;
				}
				int count = beginNumber - endNumber;
				if (count > 0) {
					// Refilled only when it holds fewer slots than are needed, with every slot
					// that was visible at beginPow.
					if (teamHurts.Count < count) {
						teamHurts.Clear();
						for (int i = 0; i < beginNumber; i++) {
							int a = i;
							teamHurts.Add(a);
						}
					}
					for (int i = 0; i < count; i++) {
						// Random.Range with ints excludes its upper bound, so the pick is always a
						// valid list index. Removing the value means the same slot can't be hit
						// twice in one sequence.
						int a = teamHurts[UnityEngine.Random.Range(0, teamHurts.Count)];
						teamHurts.Remove(a);
						string animationName = "hitSL";
						// Units with Organism above zero play "hitPL"; others play "hitSL".
						if (unit.Organism > 0) {
							animationName = "hitPL";
						}
						GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/hit"));
						obj.transform.SetParent(unitTransforms[a], false);
						obj.GetComponent<Animator>().Play(animationName);
						SoundController.Instance.PlaySound("Effect/Map/smallBlust");
						// Hits are spaced 0.2 seconds apart, and each sprite is hidden after its
						// delay so the hit effect shows over it first.
						yield return new WaitForSeconds(0.2f);
						unitSprites[a].GetComponent<SpriteRenderer>().enabled = false;
					}
					teamHurts.Clear();
				}
			}

			// At zero power the hit sprites stay hidden and no rebuild happens; otherwise
			// SetSprite rebuilds with the smaller count.
			if (currentPower > 0) {
				yield return SetSprite();
			}
		}
	}

	/// <summary>
	/// Every sprite gets Show with the troop's Faction and dir. GetNumber picks one of three
	/// layouts, and the slot transforms are then placed at entries of unitPos chosen by count and
	/// direction.
	/// </summary>
	public IEnumerator ShowDirect() {
		level.ShowLevel(unit.Level);
		int i, number = GetNumber();
		for (i = 0; i < number; i++) {
			unitSprites[i].Show(Faction, dir);
		}
		bool need = false;
		if (number == 1) {
			// A single sprite always uses unitPos[0], whatever the direction.
			unitTransforms[0].localPosition = unitPos[0].localPosition;
			if (unitSprites[0].transform.parent != unitTransforms[0]) {
				unitSprites[0].transform.SetParent(unitTransforms[0]);
			}
			// A sprite offset by more than 0.005 on x or y from its slot is tweened back to the
			// slot origin over 0.1 seconds, and need records that a tween is running.
			if (Mathf.Abs(unitSprites[0].transform.localPosition.x) > 0.005 || Mathf.Abs(unitSprites[0].transform.localPosition.y) > 0.005) {
				need = true;
				unitSprites[0].transform.MoveToLocal(new Vector3(0, 0, 0), 0.1f);
			}
		} else if (number == 2) {
			switch (dir) {//0-s 1-e 2-n 3-w
				// With two sprites, South and North use unitPos 3 and 2, and East and West use 4
				// and 1.
				case Directions.South:
					unitTransforms[0].localPosition = unitPos[3].localPosition;
					unitTransforms[1].localPosition = unitPos[2].localPosition;
					break;
				case Directions.East:
					unitTransforms[0].localPosition = unitPos[4].localPosition;
					unitTransforms[1].localPosition = unitPos[1].localPosition;
					break;
				case Directions.North:
					unitTransforms[0].localPosition = unitPos[3].localPosition;
					unitTransforms[1].localPosition = unitPos[2].localPosition;
					break;
				case Directions.West:
					unitTransforms[0].localPosition = unitPos[4].localPosition;
					unitTransforms[1].localPosition = unitPos[1].localPosition;
					break;
			}
			if (unitSprites[0].transform.parent != unitTransforms[0]) {
				unitSprites[0].transform.SetParent(unitTransforms[0]);
			}
			if (unitSprites[1].transform.parent != unitTransforms[1]) {
				unitSprites[1].transform.SetParent(unitTransforms[1]);
			}
			if (Mathf.Abs(unitSprites[0].transform.localPosition.x) > 0.005 || Mathf.Abs(unitSprites[0].transform.localPosition.y) > 0.005) {
				need = true;
				unitSprites[0].transform.MoveToLocal(new Vector3(0, 0, 0), 0.1f);
			}
			if (Mathf.Abs(unitSprites[1].transform.localPosition.x) > 0.005 || Mathf.Abs(unitSprites[1].transform.localPosition.y) > 0.005) {
				need = true;
				unitSprites[1].transform.MoveToLocal(new Vector3(0, 0, 0), 0.1f);
			}
		} else {

			// This branch covers three sprites, since GetNumber only returns 1 to 3. Each
			// direction uses three of unitPos 1 to 4, and unitPos[0] is used only by the
			// single-sprite layout.
			switch (dir) {//0-s 1-e 2-n 3-w
				case Directions.South:
					unitTransforms[0].localPosition = unitPos[4].localPosition;
					unitTransforms[1].localPosition = unitPos[3].localPosition;
					unitTransforms[2].localPosition = unitPos[2].localPosition;
					break;
				case Directions.East:
					unitTransforms[0].localPosition = unitPos[4].localPosition;
					unitTransforms[1].localPosition = unitPos[3].localPosition;
					unitTransforms[2].localPosition = unitPos[1].localPosition;
					break;
				case Directions.North:
					unitTransforms[0].localPosition = unitPos[3].localPosition;
					unitTransforms[1].localPosition = unitPos[2].localPosition;
					unitTransforms[2].localPosition = unitPos[1].localPosition;
					break;
				case Directions.West:
					unitTransforms[0].localPosition = unitPos[4].localPosition;
					unitTransforms[1].localPosition = unitPos[2].localPosition;
					unitTransforms[2].localPosition = unitPos[1].localPosition;
					break;
			}
			if (unitSprites[0].transform.parent != unitTransforms[0]) {
				unitSprites[0].transform.SetParent(unitTransforms[0]);
			}
			if (unitSprites[1].transform.parent != unitTransforms[1]) {
				unitSprites[1].transform.SetParent(unitTransforms[1]);
			}
			if (unitSprites[2].transform.parent != unitTransforms[2]) {
				unitSprites[2].transform.SetParent(unitTransforms[2]);
			}
			if (Mathf.Abs(unitSprites[0].transform.localPosition.x) > 0.005 || Mathf.Abs(unitSprites[0].transform.localPosition.y) > 0.005) {
				need = true;
				unitSprites[0].transform.MoveToLocal(new Vector3(0, 0, 0), 0.1f);
			}
			if (Mathf.Abs(unitSprites[1].transform.localPosition.x) > 0.005 || Mathf.Abs(unitSprites[1].transform.localPosition.y) > 0.005) {
				need = true;
				unitSprites[1].transform.MoveToLocal(new Vector3(0, 0, 0), 0.1f);
			}
			if (Mathf.Abs(unitSprites[2].transform.localPosition.x) > 0.005 || Mathf.Abs(unitSprites[2].transform.localPosition.y) > 0.005) {
				need = true;
				unitSprites[2].transform.MoveToLocal(new Vector3(0, 0, 0), 0.1f);
			}
		}
		// Waits only when some sprite was tweened, so that SortingOrder runs after the sprites
		// have reached their slots.
		if (need) {
			yield return new WaitForSeconds(0.1f);
		}
		SortingOrder();
		// A point off the board counts as discovered, since the tile is read only when CheckPoint
		// accepts the point.
		bool discover = true;
		if (battleCtrl.CheckPoint(point)) {
			discover = battleCtrl.GetTile(point).discover;
		}

		// With effect 15, player and player-aid troops stay visible with the dive flicker; all
		// other sides have their sprites and canvas hidden.
		if (EffectListContain(15)) {
			if (Side == Sides.Player || Side == Sides.PlayerAid) {
				for (i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().enabled = true;
				}
				canvas.enabled = true;
				diveShow = true;
				diveTime = 0;
			} else {
				for (i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().enabled = false;
				}
				canvas.enabled = false;
				diveShow = false;
			}
		} else {
			// Without effect 15, player-side troops are always shown. Other sides follow the
			// tile's discover flag, and any dive flicker is stopped.
			if (Side == Sides.Player || Side == Sides.PlayerAid) {
				for (i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().enabled = true;
				}
				canvas.enabled = true;
			} else {
				for (i = 0; i < number; i++) {
					unitSprites[i].GetComponent<SpriteRenderer>().enabled = discover;
				}
				canvas.enabled = discover;
			}
			diveShow = false;
		}
	}

    /// <summary>
    /// Non-team units always show one sprite. Team units show 3 above 66.7% of MaxPower and 2 above
    /// 33.4%; the tests are strict, so with MaxPower 90, a power of 60 gives 2 (the threshold is
    /// 60.03) and 61 gives 3.
    /// </summary>
    public int GetNumber() {
		int num = 1;
		if (unit.Team) {
			if (currentPower > MaxPower * 0.667f) {
				num = 3;
			} else if (currentPower > MaxPower * 0.334f) {
				num = 2;
			}
		}
		return num;
	}
}
