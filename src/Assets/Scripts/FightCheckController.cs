/*
 * Fills a battle preview panel that compares two troops before a fight and lets the defending side
 * choose its response. AttackShow puts the defender on the left and the attacker on the right,
 * picks the defender's response by itself, and shows both sides' damage and hit rate with fight
 * and cancel buttons. CounterShow swaps the sides and adds counter-weapon, shield and dodge
 * buttons; each click handler calls CounterShow again with a fixed choice, and the choice shown is
 * kept in counterOrder. Both methods rebuild labels and tooltips, size the power, energy and
 * morale bars with PowerToLength and EnergyToLength, and fill tooltip breakdowns from GetHitTexts
 * and GetDamageTexts, which need bCtrl assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗检查器
/// </summary>
public class FightCheckController : MonoBehaviour
{
    // 文本
    public Text leftPowerTitle;                                     // 左动力源
    public Text leftEnergyTitle;                                     // 左能源
    public Text leftMoraleTitle;                                    // 左士气
    public Text leftHitTitle;                                       // 左反击军
    public Text rightPowerTitle;                                     // 右动力源
    public Text rightEnergyTitle;                                     // 右能源
    public Text rightMoraleTitle;                                    // 右士气
    public Text rightHitTitle;                                       // 右反击军
    public Text fightTitle;                                          // 攻击
    public Text cancelTitle;                                         // 取消
    public Text dodgeTitle;                                         // 闪避
    /// <summary>
    /// Not touched by SetText; CounterShow writes the defender's shield name here, and only when
    /// the shield button is shown.
    /// </summary>
    public Text shieldTitle;                                        // 盾名

    // 物件
    public GameObject leftAttackArrow;                         // 左攻击箭头
    /// <summary>
    /// Written only by CounterShow, where the left side is the attacker; it gets the attack-kind
    /// text picked from ambush and facing. AttackShow writes the right-side counterpart instead.
    /// </summary>
    public Text leftAttackText;                                // 左攻击文本
    /// <summary>
    /// Shows an icon numbered as the weapon ability id plus one, or the shield id plus one; it is
    /// hidden when the left side shows a dodge.
    /// </summary>
    public ImageController leftActionIcon;                      // 左动作图标
    public Text leftActionName;                                // 左动作名称
    /// <summary>
    /// Receives either the damage-type label keyed 340 plus damageType, or a fixed dodge or shield
    /// label.
    /// </summary>
    public Text leftActiontType;                               // 左动作方式
    /// <summary>
    /// Holds the damage and hit rate pair for the left side; it is hidden whenever that side shows
    /// a dodge or a shield response and shown for an attack or counter weapon.
    /// </summary>
    public GameObject leftHit;                                 // 左伤害
    public Text leftHitDamage;                                 // 左伤害值
    public Text leftHitRate;                                   // 左命中率
    public Text leftTroopName;                                // 左部队名
    public Text leftPowerCount;                                 // 左动力源量
    public Text leftEnergyCount;                                 // 左能源量
    public Text leftMoraleCount;                                // 左士气量
    /// <summary>
    /// Shows the faction's factionFlag; its hover tip is given the troop's Faction in both show
    /// methods.
    /// </summary>
    public ImageController leftFlag;                           // 左国旗
    public GameObject leftFlagship;                            // 左旗舰
    /// <summary>
    /// Each *Max transform is sized to the full bar length and the matching plain transform to the
    /// filled part, both 14 units tall. The widths come from PowerToLength, EnergyToLength, or
    /// MaxMorale capped at 128.
    /// </summary>
    public RectTransform leftPowerMax;                         // 左动力源最大
    public RectTransform leftEnergyMax;                         // 左能源最大
    public RectTransform leftMoraleMax;                        // 左士气最大
    public RectTransform leftPower;                             // 左动力源量
    public RectTransform leftEnergy;                             // 左能源量
    public RectTransform leftMorale;                            // 左士气量
    /// <summary>
    /// In these two methods exactly one of the two arrows is active: the right one in AttackShow
    /// and the left one in CounterShow, always on the attacking troop's side.
    /// </summary>
    public GameObject rightAttackArrow;                         // 右攻击箭头
    public Text rightAttackText;                                // 右攻击文本
    public ImageController rightActionIcon;                      // 右动作图标
    public Text rightActionName;                                // 右动作名称
    public Text rightActiontType;                               // 右动作方式
    public GameObject rightHit;                                 // 右伤害
    public Text rightHitDamage;                                 // 右伤害值
    public Text rightHitRate;                                   // 右命中率
    public Text rightTroopName;                                // 右部队名
    public Text rightPowerCount;                                 // 右动力源量
    public Text rightEnergyCount;                                 // 右能源量
    public Text rightMoraleCount;                                // 右士气量
    public ImageController rightFlag;                           // 右国旗
    public GameObject rightFlagship;                            // 右旗舰
    public RectTransform rightPowerMax;                         // 右动力源最大
    public RectTransform rightEnergyMax;                         // 右能源最大
    public RectTransform rightMoraleMax;                        // 右士气最大
    public RectTransform rightPower;                             // 右动力源量
    public RectTransform rightEnergy;                             // 右能源量
    public RectTransform rightMorale;                            // 右士气量
    /// <summary>
    /// Shown by both show methods. The cancel button is shown by AttackShow and hidden by
    /// CounterShow, so the defender's view can only confirm.
    /// </summary>
    public Button fightButton;                                 // 战斗按钮
    public Button cancelButton;                                // 取消按钮
    /// <summary>
    /// Hidden by AttackShow and shown by CounterShow, so it appears only while the defender's
    /// response buttons are on screen.
    /// </summary>
    public GameObject counterCommandBack;                      // 反击命令归还
    public Button dodgeButton;                                 // 闪避按钮
    /// <summary>
    /// CounterShow shows it only when the defender has a Shield whose id is not 46. Ids 45, 47 and
    /// 48 each have their own enable rule and reason tips.
    /// </summary>
    public Button shieldButton;                                 // 盾按钮
    /// <summary>
    /// Shown only when the defender's matching weapon slot is filled and that weapon's
    /// ability.target is 1. Its CommonSelectButton is enabled or disabled, and marked selected, by
    /// CounterShow.
    /// </summary>
    public Button countWeapon1Button;                           // 反击武器1按钮
    public Button countWeapon2Button;                           // 反击武器2按钮
    public Text countWeapon1Text;                              // 反击武器1文本
    public Text countWeapon2Text;                              // 反击武器2文本

    /// <summary>
    /// Written by CounterShow with the action order that is finally shown: 0 is dodge, 1 and 2 are
    /// counter weapons in slots 0 and 1, and 3 is the shield. With isBegin true this is the
    /// automatic choice; otherwise it is the value passed in by a button.
    /// </summary>
    public int counterOrder;                                   // 反击命令-对方防卫方式

    /// <summary>
    /// Must be assigned before any show method runs: the automatic choice and the button tests call
    /// GetWeaponRange on it, and GetHitTexts calls GetTile.
    /// </summary>
    public BattleController bCtrl;                             // 战斗管理器

    /// <summary>
    /// 设置提示数据
    /// </summary>
    private void SetTipData()
    {
        // 左动力源
        leftFlagship.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3815));
        // Attaches help tooltips to the flagship markers and bar titles of both sides, and to the
        // dodge, fight and cancel buttons. Each of these objects must carry a HoverTipController,
        // because the GetComponent result is used without a check. Both sides use the same menu
        // keys.
        leftPowerTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3817));
        // 左能源
        leftEnergyTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3818));
        // 左士气
        leftMoraleTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3907));
        // 右动力源
        rightFlagship.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3815));
        rightPowerTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3817));
        // 右能源
        rightEnergyTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3818));
        // 右士气
        rightMoraleTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3907));
        // These are defaults. CounterShow replaces the dodge tip again when the defender's
        // commander has talent 84.
        dodgeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3912));
        fightButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3913));
        cancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3914));
    }

    /// <summary>
    /// 设置文本
    /// </summary>
    private void SetText()
    {
        // Re-reads every fixed label from LanguageCollect on each show. The left and right titles
        // use the same keys. The shield title is not set here.
        leftPowerTitle.text = LanguageCollect.Instance.GetMenuName(27);
        leftEnergyTitle.text = LanguageCollect.Instance.GetMenuName(28);
        leftMoraleTitle.text = LanguageCollect.Instance.GetMenuName(29);
        leftHitTitle.text = LanguageCollect.Instance.GetMenuName(577);
        rightPowerTitle.text = LanguageCollect.Instance.GetMenuName(27);
        rightEnergyTitle.text = LanguageCollect.Instance.GetMenuName(28);
        rightMoraleTitle.text = LanguageCollect.Instance.GetMenuName(29);
        rightHitTitle.text = LanguageCollect.Instance.GetMenuName(577);
        fightTitle.text = LanguageCollect.Instance.GetMenuName(580);
        cancelTitle.text = LanguageCollect.Instance.GetMenuName(12);
        dodgeTitle.text = LanguageCollect.Instance.GetMenuName(578);
    }

    /// <summary>
    /// 攻击显示
    /// </summary>
    /// <param name="attackTroop">攻击部队</param>
    /// <param name="defenceTroop">防守部队</param>
    /// <param name="attackWeapon">攻击武器1</param>
    public void AttackShow(Troop attackTroop, Troop defenceTroop, Weapon attackWeapon, bool isAmbush)
    {
        // 设置文本
        SetText();
        // 设置提示数据
        SetTipData();

        // 左方显示----------------
        // 显示箭头
        leftAttackArrow.SetActive(false);
        // 设置名称
        leftTroopName.text = defenceTroop.Name;
        // 旗舰显示
        leftFlagship.SetActive(defenceTroop.unit.flagShip);
        // 国旗显示
        leftFlag.Show(Informations.Instance.GetFaction(defenceTroop.Faction).factionFlag);
        // AttackShow lays out the defender on the left with no arrow and the attacker on the right
        // with the arrow. It then picks the defender's response without asking, shows both sides'
        // damage and hit rate, and offers fight and cancel. The faction tooltip is keyed by the
        // troop's Faction id, and the flag image comes from the faction record.
        leftFlag.GetComponent<HoverTipController>().SetData(TipType.Faction, defenceTroop.Faction);
        //动力源显示
        leftPowerCount.text = defenceTroop.currentPower + " / " + defenceTroop.MaxPower;
        // 能源显示
        leftEnergyCount.text = defenceTroop.currentEnergy + " / " + defenceTroop.MaxEnergy;
        // 士气显示
        leftMoraleCount.text = defenceTroop.currentMorale + " / " + defenceTroop.MaxMorale;
        // 获取动力源最大长度
        int _PowerLength = PowerToLength(defenceTroop.MaxPower);
        // 获取士气最大长度
        int _MoraleLength = defenceTroop.MaxMorale;
        // The morale bar is one unit per point of MaxMorale, capped at 128. With MaxMorale 100 and
        // currentMorale 45 the full bar is 100 wide and the fill is (int)(100 × 0.45) = 45. The
        // power fill works the same way against PowerToLength: a length of 55 with 750 of 1500
        // power gives (int)27.5 = 27.
        if (_MoraleLength > 128)
        {
            _MoraleLength = 128;
        }

        // 获取动力源当前长度
        int _PowerCount = (int)(_PowerLength * (defenceTroop.currentPower / (float)defenceTroop.MaxPower));
        // 获取士气当前长度
        int _MoraleCount = (int)(_MoraleLength * (defenceTroop.currentMorale / (float)defenceTroop.MaxMorale));

        // 获取能源最大长度
        if (defenceTroop.MaxEnergy > 0)
        {
            // The energy bar is drawn only for troops with MaxEnergy above zero, so the
            // current/max division never runs with a zero divisor. With MaxEnergy 1500 the length
            // is 62, and 600 current energy fills (int)(62 × 0.4) = 24.
            int _EnergyLength = EnergyToLength(defenceTroop.MaxEnergy);
            // 获取能源当前长度
            int _EnergyCount = (int)(_EnergyLength * (defenceTroop.currentEnergy / (float)defenceTroop.MaxEnergy));
            // 能源最大
            leftEnergyMax.sizeDelta = new Vector2(_EnergyLength, 14f);
            // 能源
            leftEnergy.sizeDelta = new Vector2(_EnergyCount, 14f);
        }
        else
        {
            // A troop without energy gets zero-width bars, so a bar left over from a previously
            // shown troop does not stay on screen.
            leftEnergyMax.sizeDelta = new Vector2(0, 14f);
            leftEnergy.sizeDelta = new Vector2(0, 14f);
        }
        // 动力源最大
        leftPowerMax.sizeDelta = new Vector2(_PowerLength, 14f);
        // 士气最大
        leftMoraleMax.sizeDelta = new Vector2(_MoraleLength, 14f);
        // 动力源
        leftPower.sizeDelta = new Vector2(_PowerCount, 14f);
        // 士气
        leftMorale.sizeDelta = new Vector2(_MoraleCount, 14f);

        // 右方显示----------------
        // 显示箭头
        rightAttackArrow.SetActive(true);
        // 设置名称
        rightTroopName.text = attackTroop.Name;
        // 旗舰显示
        rightFlagship.SetActive(attackTroop.unit.flagShip);
        // 国旗显示
        rightFlag.Show(Informations.Instance.GetFaction(attackTroop.Faction).factionFlag);
        // The right half repeats the left-half steps, but for the attacker, and uses the
        // right-side widgets.
        rightFlag.GetComponent<HoverTipController>().SetData(TipType.Faction, attackTroop.Faction);
        //动力源显示
        rightPowerCount.text = attackTroop.currentPower + " / " + attackTroop.MaxPower;
        // 能源显示
        rightEnergyCount.text = attackTroop.currentEnergy + " / " + attackTroop.MaxEnergy;
        // 士气显示
        rightMoraleCount.text = attackTroop.currentMorale + " / " + attackTroop.MaxMorale;
        // 获取动力源最大长度
        int _RightPowerLength = PowerToLength(attackTroop.MaxPower);
        // 获取士气最大长度
        int _RightMoraleLength = attackTroop.MaxMorale;
        // The attacker's morale bar is capped at 128 in the same way as the defender's.
        if (_RightMoraleLength > 128)
        {
            _RightMoraleLength = 128;
        }
        // 获取动力源当前长度
        int _RightPowerCount = (int)(_RightPowerLength * (attackTroop.currentPower / (float)attackTroop.MaxPower));
        // 获取士气当前长度
        int _RightMoraleCount = (int)(_RightMoraleLength * (attackTroop.currentMorale / (float)attackTroop.MaxMorale));
        // 获取能源最大长度
        if (attackTroop.MaxEnergy > 0)
        {
            // The same zero-MaxEnergy guard as on the left side, applied to the attacker.
            int _RightEnergyLength = EnergyToLength(attackTroop.MaxEnergy);
            // 获取能源当前长度
            int _RightEnergyCount = (int)(_RightEnergyLength * (attackTroop.currentEnergy / (float)attackTroop.MaxEnergy));
            // 能源最大
            rightEnergyMax.sizeDelta = new Vector2(_RightEnergyLength, 14f);
            // 能源
            rightEnergy.sizeDelta = new Vector2(_RightEnergyCount, 14f);
        }
        else
        {
            rightEnergyMax.sizeDelta = new Vector2(0, 14f);
            rightEnergy.sizeDelta = new Vector2(0, 14f);
        }
        // 动力源最大
        rightPowerMax.sizeDelta = new Vector2(_RightPowerLength, 14f);
        // 士气最大
        rightMoraleMax.sizeDelta = new Vector2(_RightMoraleLength, 14f);
        // 动力源
        rightPower.sizeDelta = new Vector2(_RightPowerCount, 14f);
        // 士气
        rightMorale.sizeDelta = new Vector2(_RightMoraleCount, 14f);

        // 反击军 取得反击值
        bool suprise = false;
        // The facing is taken from the attacker relative to the defender, and it picks both the
        // attack-kind label and whether the hit counts as a surprise. The suprise flag set here
        // later blocks counter weapons.
        Facings facing = FacingsExtensions.GetFacing(attackTroop, defenceTroop);
        // An ambush always counts as a surprise and uses its own label, whatever the facing.
        if (isAmbush)
        {
            // 部队偷袭
            suprise = true;
            rightAttackText.text = LanguageCollect.Instance.GetMenuName(552);
        }
        else
        {
            // A front attack is never a surprise.
            if (facing == Facings.Front)
            {
                // 部队强袭
                rightAttackText.text = LanguageCollect.Instance.GetMenuName(549);
            }
            else if (facing == Facings.Side)
            {
                // A defender with ability 18 turns a side attack into the same front-attack label.
                if (defenceTroop.unit.AblityIds.Contains(18))
                {
                    // 部队强袭
                    rightAttackText.text = LanguageCollect.Instance.GetMenuName(549);
                }
                else
                {
                    // 部队攻其侧面
                    rightAttackText.text = LanguageCollect.Instance.GetMenuName(550);
                }
            }
            else if (facing == Facings.Back)
            {
                // From behind, ability 18 again turns the attack into a front attack. Without that
                // ability the back attack is labelled differently and sets suprise, which rules
                // out any counter weapon below.
                if (defenceTroop.unit.AblityIds.Contains(18))
                {
                    // 部队强袭
                    rightAttackText.text = LanguageCollect.Instance.GetMenuName(549);
                }
                else
                {
                    // 部队偷袭
                    suprise = true;
                    rightAttackText.text = LanguageCollect.Instance.GetMenuName(551);
                }
            }
        }

        // 防御武器（自动）
        int actionOrder = 0;
        // The automatic response is the first match in a fixed priority: shield 47 against
        // damageType 3, shield 48 against damageType 4, shield 45 against any damageType except 2
        // and 7, then the counter weapon in slot 0, then slot 1. If nothing matches, actionOrder
        // stays 0, which means dodge. Every shield case also needs no ambush, enough currentEnergy
        // for Shield.energy, and none of effects 3, 5 and 12, plus one effect per shield (10, 11
        // or 8).
        if (attackWeapon.ability.damageType == 3 && defenceTroop.Shield != null && defenceTroop.Shield.id == 47 && !isAmbush && !defenceTroop.EffectListContain(10) && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(12) && defenceTroop.currentEnergy >= defenceTroop.Shield.energy)
        {
            actionOrder = 3;
        }
        else if (attackWeapon.ability.damageType == 4 && defenceTroop.Shield != null && defenceTroop.Shield.id == 48 && !isAmbush && !defenceTroop.EffectListContain(11) && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(12) && defenceTroop.currentEnergy >= defenceTroop.Shield.energy)
        {
            actionOrder = 3;
        }
        else if (attackWeapon.ability.damageType != 2 && attackWeapon.ability.damageType != 7 && defenceTroop.Shield != null && defenceTroop.Shield.id == 45 && !isAmbush && !defenceTroop.EffectListContain(8) && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(12) && defenceTroop.currentEnergy >= defenceTroop.Shield.energy)
        {
            // Shield 45 is tried after 47 and 48, so a defender whose shield qualifies for one of
            // those is assigned that case first. In practice only one id can match, because all
            // three read the same Shield.
            actionOrder = 3;
        }
        else if (defenceTroop.Weapons[0] != null && defenceTroop.Weapons[0].ability.target == 1 && defenceTroop.currentEnergy >= defenceTroop.Weapons[0].Energy && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(6) && !defenceTroop.EffectListContain(12) && !suprise && bCtrl.GetWeaponRange(defenceTroop, defenceTroop.Weapons[0].ability, true).Contains(attackTroop.point) && (!attackTroop.EffectListContain(47) || attackTroop.unit.Type != 7) && (defenceTroop.Weapons[0].ability.damageType != 7 || attackTroop.unit.EnergyMax != 0))
        {
            // A counter needs: a slot-0 weapon whose ability.target is 1, enough energy, none of
            // effects 3, 5, 6 and 12, no surprise, and the attacker's point inside GetWeaponRange.
            // It is also blocked when the attacker has effect 47 and unit Type 7. A damageType 7
            // weapon additionally needs an attacker with nonzero EnergyMax.
            actionOrder = 1;
        }
        else if (defenceTroop.Weapons[1] != null && defenceTroop.Weapons[1].ability.target == 1 && defenceTroop.currentEnergy >= defenceTroop.Weapons[1].Energy && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(7) && !defenceTroop.EffectListContain(12) && !suprise && bCtrl.GetWeaponRange(defenceTroop, defenceTroop.Weapons[1].ability, true).Contains(attackTroop.point) && (!attackTroop.EffectListContain(47) || attackTroop.unit.Type != 7) && (defenceTroop.Weapons[1].ability.damageType != 7 || attackTroop.unit.EnergyMax != 0))
        {
            // Slot 1 uses the same rules as slot 0, except that effect 7 blocks it instead of
            // effect 6. It is reached only when every earlier case failed.
            actionOrder = 2;
        }

        // 回避
        if (actionOrder == 0)
        {
            // In the dodge case the icon is hidden and the damage line shows a fixed figure passed
            // into menu text 3439 as "10". The hit-rate container is hidden.
            leftActionName.text = LanguageCollect.Instance.GetMenuName(578);
            leftActionIcon.gameObject.SetActive(false);
            leftActionName.gameObject.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3912));
            leftActiontType.text = LanguageCollect.Instance.GetMenuName(3437);
            leftHitDamage.text = LanguageCollect.Instance.GetMenuName(3439, "10");
            // Talent 84 on the defender's commander doubles the shown dodge figure to "20" and
            // switches the tip. GetHitTexts matches this with a 20% reduction instead of 10%.
            if (defenceTroop.unit.Commander != null && defenceTroop.unit.Commander.talent == 84)
            {
                leftHitDamage.text = LanguageCollect.Instance.GetMenuName(3439, "20");
                leftActionName.gameObject.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3919));
            }
            // Clearing the tip with TipType.None overwrites any breakdown left over from an
            // earlier show, when the same label held counter damage.
            leftHitDamage.GetComponent<HoverTipController>().SetData(TipType.None);
            leftHit.SetActive(false);

        }
        // 反击
        else if (actionOrder == 1 || actionOrder == 2)
        {
            // Orders 1 and 2 map to weapon slots 0 and 1, so the order value minus one is the
            // index into Weapons.
            Weapon weapon = defenceTroop.Weapons[actionOrder - 1];
            leftActionIcon.gameObject.SetActive(true);
            leftActionIcon.Show(weapon.ability.id + 1);
            leftActionName.text = weapon.Name;
            leftActionName.GetComponent<HoverTipController>().SetData(TipType.None);
            // The tooltip gets the unit and the slot index, so it describes the weapon in that
            // slot.
            leftActionIcon.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, defenceTroop.unit, actionOrder - 1);
            int _HitType = weapon.ability.damageType;
            // The type label key is 340 plus the weapon's damageType; damageType 3, for example,
            // reads key 343.
            leftActiontType.text = LanguageCollect.Instance.GetMenuName(340 + _HitType);
            leftHit.SetActive(true);
            if (weapon.count > 1)
            {
                // Multi-shot weapons show per-shot damage and the shot count, for example "45×3"
                // for count 3. With count 1 or less only the number is shown.
                leftHitDamage.text = defenceTroop.GetDamage(attackTroop, weapon, null, true, false, 0) + "×" + weapon.count;
            }
            else
            {
                leftHitDamage.text = defenceTroop.GetDamage(attackTroop, weapon, null, true, false, 0).ToString();
            }
            // The counter is computed with countAttack true and autoFacing 0. Because
            // GetDamageTexts adds facing bonuses only for negative autoFacing, this preview never
            // lists side or back bonuses for the counter.
            leftHitDamage.GetComponent<HoverTipController>().SetData(TipType.TextList, GetDamageTexts(defenceTroop, attackTroop, weapon, null, true, false, 0));
            // The counter hit rate is computed without the dodge flag, because the attacker is not
            // dodging.
            leftHitRate.text = defenceTroop.CheckHit(attackTroop, weapon, false, false) + "%";
            leftHitRate.GetComponent<HoverTipController>().SetData(TipType.TextList, GetHitTexts(defenceTroop, attackTroop, weapon, false, false));
        }
        // 防御
        else
        {
            // The shield case (order 3) shows the shield's name, icon and reduceDamage value
            // instead of damage, and hides the hit-rate container.
            UnitWeapon shield = defenceTroop.Shield;
            leftActionIcon.gameObject.SetActive(true);
            leftActionIcon.Show(shield.id + 1);
            leftActionName.text = LanguageCollect.Instance.GetMenuName(shield.name);
            leftActionName.GetComponent<HoverTipController>().SetData(TipType.None);
            // The shield tooltip also gets the troop's currentShieldDurability, so it reflects
            // remaining durability rather than the unit's base shield.
            leftActionIcon.GetComponent<HoverTipController>().SetData(TipType.TroopShield, defenceTroop.unit, defenceTroop.currentShieldDurability);
            leftActiontType.text = LanguageCollect.Instance.GetMenuName(3438);
            leftHitDamage.text = LanguageCollect.Instance.GetMenuName(3440, shield.reduceDamage.ToString());
            leftHitDamage.GetComponent<HoverTipController>().SetData(TipType.None);
            leftHit.SetActive(false);
        }

        // 攻击1
        rightActionName.text = attackWeapon.Name;
        // The attacker's side always shows attackWeapon, whatever response the defender got.
        rightActionName.GetComponent<HoverTipController>().SetData(TipType.None);
        int _Type = attackWeapon.ability.damageType;
        rightActionIcon.gameObject.SetActive(true);
        rightActionIcon.Show(attackWeapon.ability.id + 1);
        int attackIndex = 0;
        // The tooltip needs the attacker's slot index. It is 1 when slot 1 holds a weapon with the
        // same ability id as attackWeapon, otherwise 0. If both slots share that id, slot 1 is
        // reported.
        if (attackTroop.Weapons[1] != null && attackTroop.Weapons[1].ability.id == attackWeapon.ability.id)
        {
            attackIndex = 1;
        }
        rightActionIcon.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, attackTroop.unit, attackIndex);
        rightActiontType.text = LanguageCollect.Instance.GetMenuName(340 + _Type);
        rightHit.SetActive(true);
        // Only when the defender shields is its Shield passed into GetDamage and the breakdown, so
        // the shown attack damage includes the shield reduction. In every other case null is
        // passed.
        if (actionOrder == 3)
        {
            if (attackWeapon.count > 1)
            {
                rightHitDamage.text = attackTroop.GetDamage(defenceTroop, attackWeapon, defenceTroop.Shield, false, isAmbush, -1) + "×" + attackWeapon.count;
            }
            else
            {
                rightHitDamage.text = attackTroop.GetDamage(defenceTroop, attackWeapon, defenceTroop.Shield, false, isAmbush, -1).ToString();
            }
            rightHitDamage.GetComponent<HoverTipController>().SetData(TipType.TextList, GetDamageTexts(attackTroop, defenceTroop, attackWeapon, defenceTroop.Shield, false, isAmbush, -1));
        }
        else
        {
            if (attackWeapon.count > 1)
            {
                rightHitDamage.text = attackTroop.GetDamage(defenceTroop, attackWeapon, null, false, isAmbush, -1) + "×" + attackWeapon.count;
            }
            else
            {
                rightHitDamage.text = attackTroop.GetDamage(defenceTroop, attackWeapon, null, false, isAmbush, -1).ToString();
            }
            rightHitDamage.GetComponent<HoverTipController>().SetData(TipType.TextList, GetDamageTexts(attackTroop, defenceTroop, attackWeapon, null, false, isAmbush, -1));
        }
        // The dodge flag passed to CheckHit and to the breakdown is true exactly when the
        // defender's response is a dodge (order 0). That lowers the attacker's shown hit chance.
        rightHitRate.text = attackTroop.CheckHit(defenceTroop, attackWeapon, actionOrder == 0, false) + "%";
        rightHitRate.GetComponent<HoverTipController>().SetData(TipType.TextList, GetHitTexts(attackTroop, defenceTroop, attackWeapon, actionOrder == 0, false));

        // 反击指示归还显示
        counterCommandBack.SetActive(false);
        // 战斗按钮显示
        fightButton.gameObject.SetActive(true);
        // 取消按钮显示
        cancelButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// 反击显示
    /// </summary>
    /// <param name="attackTroop">攻击部队</param>
    /// <param name="defenceTroop">防守部队</param>
    /// <param name="attackWeapon">攻击武器1</param>
    /// <param name="actionOrder">反击命令</param>
    public void CounterShow(Troop attackTroop, Troop defenceTroop, Weapon attackWeapon, int actionOrder, bool isAmbush, bool isBegin)
    {
        // 设置文本
        SetText();
        // 设置提示数据
        SetTipData();

        // 左方显示-----------------
        // 显示箭头
        leftAttackArrow.SetActive(true);
        // 设置名称
        leftTroopName.text = attackTroop.Name;
        // 旗舰显示
        leftFlagship.SetActive(attackTroop.unit.flagShip);
        // 国旗显示
        leftFlag.Show(Informations.Instance.GetFaction(attackTroop.Faction).factionFlag);
        // CounterShow is the defender's view. The attacker is on the left with the arrow and the
        // defender on the right. With isBegin true the response is chosen automatically; with
        // isBegin false the passed actionOrder is shown as it is. Clicking a response button calls
        // CounterShow again with isBegin false, which rebuilds the whole panel.
        leftFlag.GetComponent<HoverTipController>().SetData(TipType.Faction, attackTroop.Faction);
        //动力源显示
        leftPowerCount.text = attackTroop.currentPower + " / " + attackTroop.MaxPower;
        // 能源显示
        leftEnergyCount.text = attackTroop.currentEnergy + " / " + attackTroop.MaxEnergy;
        // 士气显示
        leftMoraleCount.text = attackTroop.currentMorale + " / " + attackTroop.MaxMorale;
        // 获取动力源最大长度
        int _PowerLength = PowerToLength(attackTroop.MaxPower);
        // 获取士气最大长度
        int _MoraleLength = attackTroop.MaxMorale;
        // The same morale cap of 128 as in AttackShow, here for the attacker on the left.
        if (_MoraleLength > 128)
        {
            _MoraleLength = 128;
        }
        // 获取动力源当前长度
        int _PowerCount = (int)(_PowerLength * (attackTroop.currentPower / (float)attackTroop.MaxPower));
        // 获取士气当前长度
        int _MoraleCount = (int)(_MoraleLength * (attackTroop.currentMorale / (float)attackTroop.MaxMorale));
         // 获取能源最大长度
        if (attackTroop.MaxEnergy > 0)
        {
            // Energy bars are drawn only when MaxEnergy is above zero, as in AttackShow.
            int _EnergyLength = EnergyToLength(attackTroop.MaxEnergy);
            // 获取能源当前长度
            int _EnergyCount = (int)(_EnergyLength * (attackTroop.currentEnergy / (float)attackTroop.MaxEnergy));
            // 能源最大
            leftEnergyMax.sizeDelta = new Vector2(_EnergyLength, 14f);
            // 能源
            leftEnergy.sizeDelta = new Vector2(_EnergyCount, 14f);
        }
        else
        {
            // Zero-width bars replace any previous troop's energy bars.
            leftEnergyMax.sizeDelta = new Vector2(0, 14f);
            leftEnergy.sizeDelta = new Vector2(0, 14f);
        }
        // 动力源最大
        leftPowerMax.sizeDelta = new Vector2(_PowerLength, 14f);
        // 士气最大
        leftMoraleMax.sizeDelta = new Vector2(_MoraleLength, 14f);
        // 动力源
        leftPower.sizeDelta = new Vector2(_PowerCount, 14f);
        // 士气
        leftMorale.sizeDelta = new Vector2(_MoraleCount, 14f);

        // 右方显示-----------------
        // 不显示箭头
        rightAttackArrow.SetActive(false);
        // 设置名称
        rightTroopName.text = defenceTroop.Name;
        // 旗舰显示
        rightFlagship.SetActive(defenceTroop.unit.flagShip);
        // 国旗显示
        rightFlag.Show(Informations.Instance.GetFaction(defenceTroop.Faction).factionFlag);
        // The right half now shows the defender, with bars built the same way as on the left.
        rightFlag.GetComponent<HoverTipController>().SetData(TipType.Faction, defenceTroop.Faction);
        //动力源显示
        rightPowerCount.text = defenceTroop.currentPower + " / " + defenceTroop.MaxPower;
        // 能源显示
        rightEnergyCount.text = defenceTroop.currentEnergy + " / " + defenceTroop.MaxEnergy;
        // 士气显示
        rightMoraleCount.text = defenceTroop.currentMorale + " / " + defenceTroop.MaxMorale;
        // 获取动力源最大长度
        int _RightPowerLength = PowerToLength(defenceTroop.MaxPower);
        // 获取士气最大长度
        int _RightMoraleLength = defenceTroop.MaxMorale;
        // The defender's morale bar is capped at 128 as well.
        if (_RightMoraleLength > 128)
        {
            _RightMoraleLength = 128;
        }
        // 获取动力源当前长度
        int _RightPowerCount = (int)(_RightPowerLength * (defenceTroop.currentPower / (float)defenceTroop.MaxPower));
        // 获取士气当前长度
        int _RightMoraleCount = (int)(_RightMoraleLength * (defenceTroop.currentMorale / (float)defenceTroop.MaxMorale));
        // 获取能源最大长度
        if (defenceTroop.MaxEnergy > 0)
        {
            // The same zero-MaxEnergy guard, for the defender.
            int _RightEnergyLength = EnergyToLength(defenceTroop.MaxEnergy);
            // 获取能源当前长度
            int _RightEnergyCount = (int)(_RightEnergyLength * (defenceTroop.currentEnergy / (float)defenceTroop.MaxEnergy));
            // 能源最大
            rightEnergyMax.sizeDelta = new Vector2(_RightEnergyLength, 14f);
            // 能源
            rightEnergy.sizeDelta = new Vector2(_RightEnergyCount, 14f);
        }
        else
        {
            rightEnergyMax.sizeDelta = new Vector2(0, 14f);
            rightEnergy.sizeDelta = new Vector2(0, 14f);
        }
        // 动力源最大
        rightPowerMax.sizeDelta = new Vector2(_RightPowerLength, 14f);
        // 士气最大
        rightMoraleMax.sizeDelta = new Vector2(_RightMoraleLength, 14f);
        // 动力源
        rightPower.sizeDelta = new Vector2(_RightPowerCount, 14f);
        // 士气
        rightMorale.sizeDelta = new Vector2(_RightMoraleCount, 14f);

        // 反击军 取得反击值
        bool suprise = false;

        // The facing and ambush logic matches AttackShow, but the label goes to leftAttackText
        // because the attacker is on the left. The suprise value set here is captured by the
        // counter-weapon click handlers below.
        Facings facing = FacingsExtensions.GetFacing(attackTroop, defenceTroop);
        // An ambush counts as a surprise and gets its own label, whatever the facing.
        if (isAmbush)
        {
            // 部队偷袭
            suprise = true;
            leftAttackText.text = LanguageCollect.Instance.GetMenuName(552);
        }
        else
        {
            if (facing == Facings.Front)
            {
                // 部队强袭
                leftAttackText.text = LanguageCollect.Instance.GetMenuName(549);
            }
            else if (facing == Facings.Side)
            {
                if (defenceTroop.unit.AblityIds.Contains(18))
                {
                    // 部队强袭
                    leftAttackText.text = LanguageCollect.Instance.GetMenuName(549);
                }
                else
                {
                    // 部队攻其侧面
                    leftAttackText.text = LanguageCollect.Instance.GetMenuName(550);
                }
            }
            else if (facing == Facings.Back)
            {
                // Ability 18 on the defender again turns a back attack into a front attack, with
                // no surprise.
                if (defenceTroop.unit.AblityIds.Contains(18))
                {
                    // 部队强袭
                    leftAttackText.text = LanguageCollect.Instance.GetMenuName(549);
                }
                else
                {
                    // 部队偷袭
                    suprise = true;
                    // A back attack without ability 18 is a surprise, which disables both
                    // counter-weapon buttons further down.
                    leftAttackText.text = LanguageCollect.Instance.GetMenuName(551);
                }
            }
        }


        // 防御武器（自动）
        if (isBegin)
        {
            // Only on the first show is the passed actionOrder thrown away and recomputed with the
            // same priority chain as AttackShow. This lets the panel open on the automatic choice,
            // while later button clicks keep the player's choice.
            actionOrder = 0;
            // Shield 47 only answers damageType 3 attacks, and it needs no ambush, energy at least
            // Shield.energy, and none of effects 10, 3, 5 and 12.
            if (attackWeapon.ability.damageType == 3 && defenceTroop.Shield != null && defenceTroop.Shield.id == 47 && !isAmbush && !defenceTroop.EffectListContain(10) && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(12) && defenceTroop.currentEnergy >= defenceTroop.Shield.energy )
            {
                actionOrder = 3;
            }
            else if (attackWeapon.ability.damageType == 4 && defenceTroop.Shield != null && defenceTroop.Shield.id == 48 && !isAmbush && !defenceTroop.EffectListContain(11) && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(12) && defenceTroop.currentEnergy >= defenceTroop.Shield.energy)
            {
                actionOrder = 3;
            }
            else if (attackWeapon.ability.damageType != 2 && attackWeapon.ability.damageType != 7 && defenceTroop.Shield != null && defenceTroop.Shield.id == 45 && !isAmbush && !defenceTroop.EffectListContain(8) && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(12) && defenceTroop.currentEnergy >= defenceTroop.Shield.energy)
            {
                // Shield 45 answers every damageType except 2 and 7. It is blocked by effect 8
                // instead of 10 or 11.
                actionOrder = 3;
            }
            else if (defenceTroop.Weapons[0] != null && defenceTroop.Weapons[0].ability.target == 1 && defenceTroop.currentEnergy >= defenceTroop.Weapons[0].Energy && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(6) && !defenceTroop.EffectListContain(12) && !suprise
                && bCtrl.GetWeaponRange(defenceTroop, defenceTroop.Weapons[0].ability, true).Contains(attackTroop.point) && (!attackTroop.EffectListContain(47) || attackTroop.unit.Type != 7)
                && (defenceTroop.Weapons[0].ability.damageType != 7 || attackTroop.unit.EnergyMax != 0))
            {
                // Counter-weapon conditions match AttackShow's: target 1, energy, effects 3, 5, 6
                // and 12 absent, no surprise, the attacker in range, the effect 47 with Type 7
                // block, and the damageType 7 energy test.
                actionOrder = 1;
            }
            else if (defenceTroop.Weapons[1] != null && defenceTroop.Weapons[1].ability.target == 1 && defenceTroop.currentEnergy >= defenceTroop.Weapons[1].Energy && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(7) && !defenceTroop.EffectListContain(12) && !suprise
                && bCtrl.GetWeaponRange(defenceTroop, defenceTroop.Weapons[1].ability, true).Contains(attackTroop.point) && (!attackTroop.EffectListContain(47) || attackTroop.unit.Type != 7)
                && (defenceTroop.Weapons[1].ability.damageType != 7 || attackTroop.unit.EnergyMax != 0))
            {
                // Slot 1 is blocked by effect 7 rather than 6. It is picked only when slot 0 did
                // not qualify.
                actionOrder = 2;
            }
        }
        // The stored value is the one the rest of this method lays out, so it matches what the
        // player sees when pressing fight.
        counterOrder = actionOrder;

        // 导致被害武器
        leftActionName.text = attackWeapon.Name;
        // The left side always shows the attacker's weapon and the damage it would deal, first
        // without any shield. The shield case below overwrites that damage.
        leftActionName.GetComponent<HoverTipController>().SetData(TipType.None);
        int _Type = attackWeapon.ability.damageType;
        // The type label key is 340 plus damageType, as for every weapon label on this panel.
        leftActiontType.text = LanguageCollect.Instance.GetMenuName( 340 + _Type);
        leftActionIcon.gameObject.SetActive(true);
        // The icon number is the ability id plus one.
        leftActionIcon.Show(attackWeapon.ability.id + 1);
        int attackIndex = 0;
        // Slot 1 is reported when its ability id equals attackWeapon's, otherwise slot 0.
        if (attackTroop.Weapons[1] != null && attackTroop.Weapons[1].ability.id == attackWeapon.ability.id)
        {
            attackIndex = 1;
        }
        leftActionIcon.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, attackTroop.unit, attackIndex);
        leftHit.SetActive(true);
        // Multi-shot weapons show "damage×count"; single shots show only the number.
        if (attackWeapon.count > 1)
        {
            leftHitDamage.text = attackTroop.GetDamage(defenceTroop, attackWeapon, null, false, isAmbush, -1) + "×" + attackWeapon.count;
        }
        else
        {
            leftHitDamage.text = attackTroop.GetDamage(defenceTroop, attackWeapon, null, false, isAmbush, -1).ToString();
        }
        // The breakdown uses autoFacing -1, so side and back bonuses are listed when they apply.
        leftHitDamage.GetComponent<HoverTipController>().SetData(TipType.TextList, GetDamageTexts(attackTroop, defenceTroop, attackWeapon, null, false, isAmbush, -1));
        // This hit rate assumes no dodge. If the shown response is a dodge, the default-selection
        // block at the end recomputes it with dodge true, so that block must stay after this line.
        leftHitRate.text = attackTroop.CheckHit(defenceTroop, attackWeapon, false, false) + "%";
        leftHitRate.GetComponent<HoverTipController>().SetData(TipType.TextList, GetHitTexts(attackTroop, defenceTroop, attackWeapon, false, false));

        // 显示反击指令归还
        counterCommandBack.SetActive(true);
        // 战斗按钮显示
        fightButton.gameObject.SetActive(true);
        // 取消按钮显示
        cancelButton.gameObject.SetActive(false);

        // 反击1选择
        if(defenceTroop.Weapons[0] != null && defenceTroop.Weapons[0].ability.target == 1)
        {
            // 显示反击1
            countWeapon1Button.gameObject.SetActive(true);
            // The button label is the weapon's Name. The button appears only for a filled slot
            // whose ability.target is 1, and it appears whether or not it can be used.
            countWeapon1Text.text = defenceTroop.Weapons[0].Name;
            // The button is enabled under the same conditions as the automatic slot-0 choice,
            // apart from the damageType 7 energy test. When enabled, its tip describes the weapon
            // in slot 0.
            if(!suprise && defenceTroop.currentEnergy >= defenceTroop.Weapons[0].Energy && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(6) && !defenceTroop.EffectListContain(12)
                && bCtrl.GetWeaponRange(defenceTroop, defenceTroop.Weapons[0].ability, true).Contains(attackTroop.point) && (!attackTroop.EffectListContain(47) || attackTroop.unit.Type != 7))
            {
                countWeapon1Button.GetComponent<CommonSelectButton>().Enable(true);
                countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, defenceTroop.unit, 0);
            }
            else
            {
                // When disabled, the tip shows only the first failing reason, in this order:
                // ambush, surprise, energy, effects 3, 5, 6 and 12, range, then the effect 47 with
                // Type 7 block.
                countWeapon1Button.GetComponent<CommonSelectButton>().Enable(false);
                // Ambush is checked before suprise because an ambush also sets suprise; this order
                // gives the ambush its own message.
                if(isAmbush)
                {
                    countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3915));
                }
                else if (suprise)
                {
                    countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3916));
                }
                else if (defenceTroop.currentEnergy < defenceTroop.Weapons[0].Energy)
                {
                    countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                }
                else if (defenceTroop.EffectListContain(3))
                {
                    // A blocking effect is reported by its own name, looked up through
                    // Informations and LanguageCollect.
                    countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(3).name));
                }
                else if (defenceTroop.EffectListContain(5))
                {
                    countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(5).name));
                }
                else if (defenceTroop.EffectListContain(6))
                {
                    countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(6).name));
                }
                else if (defenceTroop.EffectListContain(12))
                {
                    countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(12).name));
                }
                else if (!bCtrl.GetWeaponRange(defenceTroop, defenceTroop.Weapons[0].ability, true).Contains(attackTroop.point))
                {
                    // Range is tested with the same GetWeaponRange call as the enable test, so the
                    // message appears exactly when the attacker's point falls outside it.
                    countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3917));
                }
                else if (attackTroop.EffectListContain(47) && attackTroop.unit.Type == 7)
                {
                    countWeapon1Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3918));
                }
            }
            // The listeners are cleared before a new one is added. Without this, each rebuild
            // would stack another handler, and one click would run CounterShow several times.
            countWeapon1Button.GetComponent<Button>().onClick.RemoveAllListeners();
            // The lambda captures this call's troops, weapon and suprise, so a click rebuilds the
            // panel for the same matchup with order 1.
            countWeapon1Button.GetComponent<Button>().onClick.AddListener(() => SelectWeapon1( attackTroop, defenceTroop, attackWeapon, suprise ));
        }
        else
        {
            // 不显示反击1
            countWeapon1Button.gameObject.SetActive(false);
        }

        // 反击2选择
        if (defenceTroop.Weapons[1] != null && defenceTroop.Weapons[1].ability.target == 1)
        {
            // 显示反击2
            countWeapon2Button.gameObject.SetActive(true);
            // Slot 1 follows the slot 0 rules, with effect 7 in place of effect 6 in both the
            // enable test and the reason list.
            countWeapon2Text.text = defenceTroop.Weapons[1].Name;
            if (!suprise && defenceTroop.currentEnergy >= defenceTroop.Weapons[1].Energy && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(7) && !defenceTroop.EffectListContain(12)
                && bCtrl.GetWeaponRange(defenceTroop, defenceTroop.Weapons[1].ability, true).Contains(attackTroop.point) && (!attackTroop.EffectListContain(47) || attackTroop.unit.Type != 7))
            {
                // When enabled, the tip shows the unit's slot-1 weapon.
                countWeapon2Button.GetComponent<CommonSelectButton>().Enable(true);
                countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, defenceTroop.unit, 1);
            }
            else
            {
                countWeapon2Button.GetComponent<CommonSelectButton>().Enable(false);
                if (isAmbush)
                {
                    countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3915));
                }
                else if(suprise)
                {
                    countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3916));
                }
                else if (defenceTroop.currentEnergy < defenceTroop.Weapons[1].Energy)
                {
                    countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                }
                else if (defenceTroop.EffectListContain(3))
                {
                    countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(3).name));
                }
                else if (defenceTroop.EffectListContain(5))
                {
                    countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(5).name));
                }
                else if (defenceTroop.EffectListContain(7))
                {
                    // Effect 7 is the slot-specific block for the second weapon, just as effect 6
                    // is for the first.
                    countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(7).name));
                }
                else if (defenceTroop.EffectListContain(12))
                {
                    countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(12).name));
                }
                else if (!bCtrl.GetWeaponRange(defenceTroop, defenceTroop.Weapons[1].ability, true).Contains(attackTroop.point))
                {
                    countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3917));
                }
                else if (attackTroop.EffectListContain(47) && attackTroop.unit.Type == 7)
                {
                    countWeapon2Button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3918));
                }
            }
            // Clearing before adding keeps exactly one handler, which calls CounterShow with order
            // 2.
            countWeapon2Button.GetComponent<Button>().onClick.RemoveAllListeners();
            countWeapon2Button.GetComponent<Button>().onClick.AddListener(() => SelectWeapon2(attackTroop, defenceTroop, attackWeapon, suprise));
        }
        else
        {
            // 不显示反击2
            countWeapon2Button.gameObject.SetActive(false);
        }

        // 盾
        if (defenceTroop.Shield != null && defenceTroop.Shield.id != 46)
        {
            // Shield id 46 never gets a button. GetDamageTexts treats it instead as a passive
            // reduction that needs no selection.
            shieldButton.gameObject.SetActive(true);
            // The button title is the shield's localized name.
            shieldTitle.text = LanguageCollect.Instance.GetMenuName(defenceTroop.Shield.name);
            if (defenceTroop.Shield.id == 47)
            {
                // Shield 47 can be selected only against damageType 3, with no ambush, enough
                // energy, and none of effects 10, 3, 5 and 12.
                shieldButton.GetComponent<CommonSelectButton>().Enable(attackWeapon.ability.damageType == 3 && !isAmbush && defenceTroop.currentEnergy >= defenceTroop.Shield.energy && !defenceTroop.EffectListContain(10) && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(12));
                // The tip gives the first failing reason, in order: wrong damage type, ambush,
                // energy, then effects 10, 3, 5 and 12. If every test passes, it describes the
                // unit's shield.
                if (attackWeapon.ability.damageType != 3)
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3920));
                }
                else if (isAmbush)
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3915));
                }
                else if (defenceTroop.currentEnergy < defenceTroop.Shield.energy)
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                }
                else if (defenceTroop.EffectListContain(10))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(10).name));
                }
                else if (defenceTroop.EffectListContain(3))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(3).name));
                }
                else if (defenceTroop.EffectListContain(5))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(5).name));
                }
                else if (defenceTroop.EffectListContain(12))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(12).name));
                }
                else
                {
                    // All conditions hold, so the tip describes the shield itself instead of a
                    // reason.
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.UnitShield, defenceTroop.unit);
                }
            }
            else if (defenceTroop.Shield.id == 48)
            {
                // Shield 48 mirrors 47, but for damageType 4, with effect 11 as its specific
                // block.
                shieldButton.GetComponent<CommonSelectButton>().Enable(attackWeapon.ability.damageType == 4 && !isAmbush && defenceTroop.currentEnergy >= defenceTroop.Shield.energy && !defenceTroop.EffectListContain(11) && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(12));
                if (attackWeapon.ability.damageType != 4)
                {
                    // A wrong damage type gets its own message for shield 48, different from
                    // shield 47's.
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3921));
                }
                else if (isAmbush)
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3915));
                }
                else if (defenceTroop.currentEnergy < defenceTroop.Shield.energy)
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                }
                else if (defenceTroop.EffectListContain(11))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(11).name));
                }
                else if (defenceTroop.EffectListContain(3))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(3).name));
                }
                else if (defenceTroop.EffectListContain(5))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(5).name));
                }
                else if (defenceTroop.EffectListContain(12))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(12).name));
                }
                else
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.UnitShield, defenceTroop.unit);
                }
            }
            else if(defenceTroop.Shield.id == 45)
            {
                // Shield 45 is enabled for any damageType except 2 and 7, with no ambush, enough
                // energy, and none of effects 8, 3, 5 and 12.
                shieldButton.GetComponent<CommonSelectButton>().Enable(attackWeapon.ability.damageType != 2 && attackWeapon.ability.damageType != 7 && defenceTroop.currentEnergy >= defenceTroop.Shield.energy && !isAmbush && !defenceTroop.EffectListContain(8) && !defenceTroop.EffectListContain(3) && !defenceTroop.EffectListContain(5) && !defenceTroop.EffectListContain(12));
                // The first matching test picks the tip: damageType 7, then ambush, energy and
                // effects 8, 3, 5 and 12. Otherwise the tip describes the shield.
                if (attackWeapon.ability.damageType == 7)
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5813));
                }
                else if (isAmbush)
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3915));
                }
                else if (defenceTroop.currentEnergy < defenceTroop.Shield.energy)
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3900));
                }
                else if (defenceTroop.EffectListContain(8))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(8).name));
                }
                else if (defenceTroop.EffectListContain(3))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(3).name));
                }
                else if (defenceTroop.EffectListContain(5))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(5).name));
                }
                else if (defenceTroop.EffectListContain(12))
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(12).name));
                }
                else
                {
                    shieldButton.GetComponent<HoverTipController>().SetData(TipType.UnitShield, defenceTroop.unit);
                }
            }

            shieldButton.GetComponent<Button>().onClick.RemoveAllListeners();
            // The handler rebuilds the panel with order 3, passing on this call's isAmbush.
            shieldButton.GetComponent<Button>().onClick.AddListener(() => SelectShield(attackTroop, defenceTroop, attackWeapon, isAmbush));
        }
        else
        {
            // 不显示盾
            shieldButton.gameObject.SetActive(false);
        }

        // 闪避选择
        dodgeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3912));
        // The commander talent 84 tip replaces the default dodge tip, matching the larger dodge
        // figure shown for that talent.
        if(defenceTroop.unit.Commander != null && defenceTroop.unit.Commander.talent == 84)
        {
            dodgeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3919));
        }
        dodgeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        // Dodge is always available. Its handler is rebound on each show, like the other buttons,
        // so only one call runs per click.
        dodgeButton.GetComponent<Button>().onClick.AddListener(() => SelectDodgeButton(attackTroop, defenceTroop, attackWeapon, isAmbush));

        // 默认选中
        if (actionOrder == 0)
        {
            // The selection marks follow the shown order. Inactive buttons are skipped through
            // isActiveAndEnabled, because buttons hidden above need no state.
            dodgeButton.GetComponent<CommonSelectButton>().Select(true);
            if (shieldButton.isActiveAndEnabled)
            {
                shieldButton.GetComponent<CommonSelectButton>().Select(false);
            }
            if (countWeapon1Button.isActiveAndEnabled)
            {
                countWeapon1Button.GetComponent<CommonSelectButton>().Select(false);
            }
            if (countWeapon2Button.isActiveAndEnabled)
            {
                countWeapon2Button.GetComponent<CommonSelectButton>().Select(false);
            }

            // On a dodge the defender's side hides its icon and hit container and shows the fixed
            // dodge figure, which becomes "20" with talent 84.
            rightActionIcon.gameObject.SetActive(false);
            rightActionName.text = LanguageCollect.Instance.GetMenuName(578);
            rightActionName.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3912));
            rightActiontType.text = LanguageCollect.Instance.GetMenuName(3437);
            rightHitDamage.text = LanguageCollect.Instance.GetMenuName(3439, "10");
            if (defenceTroop.unit.Commander != null && defenceTroop.unit.Commander.talent == 84)
            {
                rightHitDamage.text = LanguageCollect.Instance.GetMenuName(3439, "20");
                rightActionName.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3919));
            }
            // Clearing the tip overwrites a damage breakdown that a previous counter-weapon view
            // may have left on this label.
            rightHitDamage.GetComponent<HoverTipController>().SetData(TipType.None);
            rightHit.SetActive(false);
            // The attacker's hit rate is recomputed with dodge true, overwriting the value written
            // earlier. The breakdown then includes the 10% or 20% dodge line.
            leftHitRate.text = attackTroop.CheckHit(defenceTroop, attackWeapon, true, false) + "%";
            leftHitRate.GetComponent<HoverTipController>().SetData(TipType.TextList, GetHitTexts(attackTroop, defenceTroop, attackWeapon, true, false));
        }
        else if(actionOrder == 1 || actionOrder == 2)
        {
            // Only the matching counter button is marked selected, and only if it is active.
            dodgeButton.GetComponent<CommonSelectButton>().Select(false);
            if (shieldButton.isActiveAndEnabled)
            {
                shieldButton.GetComponent<CommonSelectButton>().Select(false);
            }
            if (countWeapon1Button.isActiveAndEnabled)
            {
                countWeapon1Button.GetComponent<CommonSelectButton>().Select(actionOrder == 1);
            }
            if (countWeapon2Button.isActiveAndEnabled)
            {
                countWeapon2Button.GetComponent<CommonSelectButton>().Select(actionOrder == 2);
            }

            // Orders 1 and 2 map to weapon slots 0 and 1.
            Weapon weapon = defenceTroop.Weapons[actionOrder - 1];
            rightActionIcon.gameObject.SetActive(true);
            rightActionIcon.Show(weapon.ability.id + 1);
            rightActionName.text = weapon.Name;
            rightActionName.GetComponent<HoverTipController>().SetData(TipType.None);
            rightActionIcon.GetComponent<HoverTipController>().SetData(TipType.UnitWeapon, defenceTroop.unit, actionOrder - 1);
            int _HitType = weapon.ability.damageType;
            rightActiontType.text = LanguageCollect.Instance.GetMenuName(340 + _HitType);
            rightHit.SetActive(true);
            if (weapon.count > 1)
            {
                // Unlike AttackShow, which passes 0, the counter preview here passes autoFacing
                // -1, so facing bonuses can appear in GetDamage and in the breakdown.
                rightHitDamage.text = defenceTroop.GetDamage(attackTroop, weapon, null, true, false, -1) + "×" + weapon.count;
            }
            else
            {
                rightHitDamage.text = defenceTroop.GetDamage(attackTroop, weapon, null, true, false, -1).ToString();
            }
            rightHitDamage.GetComponent<HoverTipController>().SetData(TipType.TextList, GetDamageTexts(defenceTroop, attackTroop, weapon, null, true, false, -1));
            // The counter's hit rate assumes the attacker does not dodge.
            rightHitRate.text = defenceTroop.CheckHit(attackTroop, weapon, false, false) + "%";
            rightHitRate.GetComponent<HoverTipController>().SetData(TipType.TextList, GetHitTexts(defenceTroop, attackTroop, weapon, false, false));
        }
        else
        {
            dodgeButton.GetComponent<CommonSelectButton>().Select(false);
            // In the shield case the shield button is marked selected without the active check the
            // other buttons get.
            shieldButton.GetComponent<CommonSelectButton>().Select(true);
            if (countWeapon1Button.isActiveAndEnabled)
            {
                countWeapon1Button.GetComponent<CommonSelectButton>().Select(false);
            }
            if (countWeapon2Button.isActiveAndEnabled)
            {
                countWeapon2Button.GetComponent<CommonSelectButton>().Select(false);
            }

            // The defender's side shows the shield's icon, name and reduceDamage value. Its
            // tooltip carries the current durability.
            UnitWeapon shield = defenceTroop.Shield;
            rightActiontType.text = LanguageCollect.Instance.GetMenuName(3438);
            rightActionIcon.gameObject.SetActive(true);
            rightActionIcon.Show(shield.id + 1);
            rightHitDamage.text = LanguageCollect.Instance.GetMenuName(3440, shield.reduceDamage.ToString());
            rightHitDamage.GetComponent<HoverTipController>().SetData(TipType.None);
            rightActionName.text = LanguageCollect.Instance.GetMenuName(shield.name);
            rightActionName.GetComponent<HoverTipController>().SetData(TipType.None);
            rightActionIcon.gameObject.GetComponent<HoverTipController>().SetData(TipType.TroopShield, defenceTroop.unit, defenceTroop.currentShieldDurability);
            rightHit.SetActive(false);
            // 获取伤害
            if (attackWeapon.count > 1)
            {
                // The attacker's damage is recomputed with the defender's Shield passed in,
                // overwriting the unshielded value written earlier. The breakdown then lists the
                // shield reduction. This must stay after the earlier damage block.
                leftHitDamage.text = attackTroop.GetDamage(defenceTroop, attackWeapon, defenceTroop.Shield, false, isAmbush, -1) + "×" + attackWeapon.count;
            }
            else
            {
                leftHitDamage.text = attackTroop.GetDamage(defenceTroop, attackWeapon, defenceTroop.Shield, false, isAmbush, -1).ToString();
            }
            leftHitDamage.GetComponent<HoverTipController>().SetData(TipType.TextList, GetDamageTexts(attackTroop, defenceTroop, attackWeapon, defenceTroop.Shield, false, isAmbush, -1));
        }
    }

    /// <summary>
    /// 选择回避按钮
    /// </summary>
    public void SelectDodgeButton(Troop attackTroop, Troop defenceTroop, Weapon attackWeapon, bool isAmbush)
    {
        // Plays the button sound, then rebuilds the panel with order 0 and isBegin false, so the
        // dodge stays selected instead of being recomputed.
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        CounterShow(attackTroop, defenceTroop, attackWeapon, 0, isAmbush, false);
    }


    /// <summary>
    /// 选择盾按钮
    /// </summary>
    public void SelectShield(Troop attackTroop, Troop defenceTroop, Weapon attackWeapon, bool isAmbush)
    {
        // Rebuilds with order 3 and isBegin false, keeping the shield as the shown response.
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        CounterShow(attackTroop, defenceTroop, attackWeapon, 3, isAmbush, false);
    }

    /// <summary>
    /// 选择反击武器1
    /// </summary>
    public void SelectWeapon1(Troop attackTroop, Troop defenceTroop, Weapon attackWeapon,  bool suprise)
    {
        // Rebuilds with order 1 and isBegin false, so the slot-0 counter stays selected and
        // counterOrder becomes 1.
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        CounterShow(attackTroop, defenceTroop, attackWeapon, 1, suprise, false);
    }

    /// <summary>
    /// 选择反击武器2
    /// </summary>
    public void SelectWeapon2(Troop attackTroop, Troop defenceTroop, Weapon attackWeapon,  bool suprise)
    {
        // Rebuilds with order 2 and isBegin false, so counterOrder becomes 2.
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        CounterShow(attackTroop, defenceTroop, attackWeapon, 2, suprise, false);

    }

    /// <summary>
    /// 计算命中到文本
    /// </summary>
    private TextList GetHitTexts(Troop attack, Troop target, Weapon weapon, bool dodge, bool auto)
    {
        // Builds the hit-rate tooltip as a list of label and value pairs. The first pair is the
        // total from Troop.CheckHit; the rest is a breakdown rebuilt here. A rule change in
        // CheckHit needs a matching change here for the tooltip to agree.
        TextList textList = new TextList();
        textList.Add(LanguageCollect.Instance.GetMenuName(3922), attack.CheckHit(target, weapon, dodge, auto) + "%");
        // damageType 1 and damageType 7 attacks get one 100% line after the total and skip the
        // rest of the breakdown.
        if ( weapon.ability.damageType == 1)
        {
            textList.Add(LanguageCollect.Instance.GetMenuName(3923), "100%");
            return textList;
        }
        else if (weapon.ability.damageType == 7)
        {
            textList.Add(LanguageCollect.Instance.GetMenuName(3924), "100%");
            return textList;
        }
        else
        {
            // Target effect 71, effect 48 against damageType 4, and effect 66 on a Type 3 unit
            // each end the list with a 0% line. They are checked in that order, so only the first
            // match is listed.
            if (target.EffectListContain(71))
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(71).name), "0%");
                return textList;
            }
            if (weapon.ability.damageType == 4 && target.EffectListContain(48))
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(48).name), "0%");
                return textList;
            }

            if (target.EffectListContain(66) && target.unit.Type == 3)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(66).name), "0%");
                return textList;
            }

            // The guaranteed-hit cases come after the 0% ones: ability id 1 with attacker effect
            // 18, attacker effect 74, and effect 54 on a Type 2 attacker. Each ends the list with
            // 100%.
            if (weapon.ability.id == 1 && attack.EffectListContain(18))
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(18).name), "100%");
                return textList;
            }

            if(attack.EffectListContain(74))
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(74).name), "100%");
                return textList;
            }
            if (attack.EffectListContain(54) && attack.unit.Type == 2)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(54).name), "100%");
                return textList;
            }

            // 基础命中
            textList.Add(LanguageCollect.Instance.GetMenuName(3925), " + " + weapon.ability.hit + "%");
            // 掩护
            if (!auto)
            {
                // Cover is listed only when auto is false. Both show methods pass false. The tile
                // is looked up at the target's point through bCtrl.
                MapTile tile = bCtrl.GetTile(target.point);
                if (tile.cover > 0)
                {
                    // Cover is a fraction shown as a percentage: a tile cover of 0.25 gives "-
                    // 25%".
                    textList.Add(LanguageCollect.Instance.GetMenuName(558), " - " + (int)(tile.cover * 100) + "%");
                }                
            }
            // 机动
            int _Value = (target.Agile - attack.Agile) / 2;
            // Agility counts only when the target is more agile. Target 70 against attacker 50
            // gives (70 − 50) / 2 = 10, shown as "- 10%". Equal or lower target agility adds no
            // line, and integer division drops odd halves.
            if (_Value > 0)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(276), " - " + _Value + "%");
            }
            // The defending faction's available policies supply the reductions below. The
            // faction's factionSide also feeds the attacker talent 34 line.
            Faction defence = Informations.Instance.GetFaction(target.Faction);
            // 防卫军队决策
            List<Policy> armyPolicys = defence.GetAvailablePolicys();
            if (armyPolicys.Count > 0)
            {
                // Policies are read from last to first, so the tooltip lists them in reverse list
                // order.
                for (int i = armyPolicys.Count - 1; i >= 0; i--)
                {
                    // Effect type 105 applies when parameter1 equals the weapon's damageType and
                    // subtracts parameter2 percent. Type 107 does the same, but only for a Type 6
                    // target.
                    if (armyPolicys[i].effectType == 105 && weapon.ability.damageType == armyPolicys[i].parameter1)
                    {
                        textList.Add(LanguageCollect.Instance.GetMenuName(armyPolicys[i].name), " - " + armyPolicys[i].parameter2 + "%");
                    }
                    if (target.unit.Type == 6 && armyPolicys[i].effectType == 107 && weapon.ability.damageType == armyPolicys[i].parameter1)
                    {
                        textList.Add(LanguageCollect.Instance.GetMenuName(armyPolicys[i].name), " - " + armyPolicys[i].parameter2 + "%");
                    }
                }
            }
            // 协同
            if (target.EffectListContain(14))
            {
                // Target effect 14 is listed as a 20% increase.
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(14).name), " + " + "20%");
            }
            // 侦察
            if (target.unit.AblityIds.Contains(27))
            {
                // Ability 27 lists 5% less, and it also unlocks extra lines: each policy with
                // effect type 144, commander talent 79 and skill 67. None of these appear without
                // the ability.
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitAbility(27).name), " - " + "5%");
                // 侦查军决策
                if (armyPolicys.Count > 0)
                {
                    for (int i = armyPolicys.Count - 1; i >= 0; i--)
                    {
                        if (armyPolicys[i].effectType == 144)
                        {
                            textList.Add(LanguageCollect.Instance.GetMenuName(armyPolicys[i].name), " - " + armyPolicys[i].parameter2 + "%");
                        }
                    }
                }
                // 士官额外增加
                if (target.unit.Commander != null)
                {
                    // Both commander lines require a commander, and each subtracts a fixed 5%.
                    if (target.unit.Commander.talent == 79)
                    {
                        textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(79).name), " - " + "5%");
                    }
                    if (target.unit.Commander.SkillsContain(67))
                    {
                        textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(67).name), " - " + "5%");
                    }
                }
            }
            // 士官额外回避
            if (target.unit.Commander != null)
            {
                // Commander talent 85 and skill 54 each subtract 5% for any weapon. Skill 71
                // subtracts 15%, but only against damageType 8.
                if (target.unit.Commander.talent == 85)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(85).name), " - " + "5%");
                }
                if (target.unit.Commander.SkillsContain(54))
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(54).name), " - " + "5%");
                }
                if (target.unit.Commander.SkillsContain(71) && weapon.ability.damageType == 8)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(71).name), " - " + "15%");
                }
            }
            // 攻击方士官天赋对特定阵营的命中加成
            if (attack.unit.Commander != null && attack.unit.Commander.talent == 34)
            {

                // The attacker's commander talent 34 adds 15%, but only when the defending
                // faction's factionSide is 10.
                if (defence.factionSide == 10)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(34).name), " + " + 15 + "%");
                }
            }

            // buff判断
            foreach ( TroopEffect effect in target.effectList)
            {
                // Each effect instance on the target adds its own line, so two entries with the
                // same id would list twice. Effect 24 counts only on a Type 7 target and effect 89
                // only on Kind 1.
                if (effect.effect.id == 24 && target.unit.Type == 7)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(24).name), " - " + "30%");
                }
                if (effect.effect.id == 86)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(86).name), " - " + "20%");
                }
                if (effect.effect.id == 89 && target.unit.Kind == 1)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(89).name), " - " + "20%");
                }
                if (effect.effect.id == 95)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(85).name), " - " + "30%");
                }
            }
            foreach (TroopEffect effect in attack.effectList)
            {
                // The attacker's effects are scanned the same way, one line per instance. Effect
                // 58 is the one entry here that lowers the hit chance.
                if (effect.effect.id == 28)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(28).name), " + " + "20%");
                }
                if (effect.effect.id == 39)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(39).name), " + " + "30%");
                }
                if (effect.effect.id == 46 && attack.unit.Type == 4)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(46).name), " + " + "30%");
                }
                if (effect.effect.id == 53)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(53).name), " + " + "10%");
                }
                if (effect.effect.id == 58)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(58).name), " - " + "30%");
                }
            }
            // 回避
            if (dodge )
            {
                // The dodge line matches the dodge figure shown elsewhere: 20% with commander
                // talent 84, otherwise 10%.
                if (target.unit.Commander != null && target.unit.Commander.talent == 84)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(1076), " - " + "20%");
                }
                else
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(578), " - " + "10%");
                }
            }
        }
        // Lists that end early have already been returned; this return covers the full breakdown
        // path.
        return textList;
    }

    /// <summary>
    /// 计算伤害到文本
    /// </summary>
    private TextList GetDamageTexts(Troop attack, Troop enemy, Weapon weapon, UnitWeapon enemyShield, bool countAttack, bool ambush, int autoFacing)
    {
        // Builds the damage tooltip. Most bonus lines show the weapon's base damage times that
        // bonus's fraction, truncated, rather than a compounded value. _AttackBonus collects the
        // fractions so that the later shield, cap and shield-type lines start from the combined
        // figure. Only the text list is returned.
        TextList textList = new TextList();
        // 伤害
        int _Damage = attack.GetDamage(enemy, weapon, enemyShield, countAttack, ambush, autoFacing);
        // The first entry is Troop.GetDamage's result with the same arguments. Everything after it
        // is reconstructed here and can differ from GetDamage if its rules change alone.
        textList.Add(LanguageCollect.Instance.GetMenuName(3926), _Damage.ToString());

        // 基础伤害
        int _FirstDamage = weapon.ability.damage;
        // The base is the weapon ability's damage. Each percentage line is taken from this value:
        // a 0.3 bonus on base 100 lists "+ 30".
        textList.Add(LanguageCollect.Instance.GetMenuName(3927), _FirstDamage.ToString());

        Faction attackFaction = Informations.Instance.GetFaction(attack.Faction);
        Faction defenceFaction = Informations.Instance.GetFaction(enemy.Faction);
        // The attacker's policies give bonuses and the defender's policies give reductions. Both
        // lists come from GetAvailablePolicys on the two factions.
        List<Policy> affactPolicys = attackFaction.GetAvailablePolicys();
        List<Policy> defencePolicys = defenceFaction.GetAvailablePolicys();
        // 计算攻击加成
        double _AttackBonus = 1f;
        // damageType 7 follows a separate short path. Only effect 57 can raise it, the result is
        // capped at the enemy's currentEnergy, and the method returns before any other bonus.
        if (weapon.ability.damageType == 7)
        {
            // 慢性辐射
            if (attack.EffectListContain(57))
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(57).name), "+ " + (int)(_FirstDamage * 0.5));
                _AttackBonus += 0.5f;
            }

            // Example: base 100 with effect 57 gives 100 × 1.5 = 150. Against 120 current energy,
            // the cap line lists "- 30". The capped value is not used further because the list
            // returns next.
            _FirstDamage = (int)(_FirstDamage * _AttackBonus);
            if (enemy.currentEnergy < _FirstDamage)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(3928), " - " + (_FirstDamage - enemy.currentEnergy));
                _FirstDamage = enemy.currentEnergy;
            }
            return textList;
        }
        // 偷袭加成 
        if (ambush)
        {
            // An ambush lists 30% of base, each attacker policy with effect type 119 adds
            // parameter1 percent, and effect 30 adds 60%. With base 100, one policy of 20 and
            // effect 30, the lines read +30, +20 and +60, and _AttackBonus becomes 2.1.
            textList.Add(LanguageCollect.Instance.GetMenuName(552), " + " + (int)(_FirstDamage * 0.3));
            _AttackBonus += 0.3;
            if (affactPolicys.Count > 0)
            {
                for (int i = affactPolicys.Count - 1; i >= 0; i--)
                {
                    if (affactPolicys[i].effectType == 119)
                    {
                        textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                        _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                    }
                }
            }
            if (attack.EffectListContain(30))
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(30).name), " + " + (int)(_FirstDamage * 0.6));
                _AttackBonus += 0.6;
            }
        }
        else
        {
            // 强袭加成（侧面加成，背面加成）
            if (!enemy.unit.AblityIds.Contains(18) && autoFacing < 0 && weapon.ability.target == 1)
            {
                // Facing bonuses apply only without an ambush, when the enemy lacks ability 18,
                // when autoFacing is negative, and when the weapon's ability.target is 1.
                // AttackShow's counter preview passes 0 and never reaches this branch.
                Facings facing = FacingsExtensions.GetFacing(attack, enemy);

                // A back attack adds 30% of base and a side attack adds 20%. Both add policy type
                // 118 at parameter1 percent and effect 30 at 60%. A front attack adds nothing
                // here.
                if (facing == Facings.Back)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(551), "+ " + (int)(_FirstDamage * 0.3));
                    _AttackBonus += 0.3;
                    if (affactPolicys.Count > 0)
                    {
                        for (int i = affactPolicys.Count - 1; i >= 0; i--)
                        {
                            if (affactPolicys[i].effectType == 118)
                            {
                                textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                                _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                            }
                        }
                    }

                    if (attack.EffectListContain(30))
                    {
                        textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(30).name), " + " + (int)(_FirstDamage * 0.6));
                        _AttackBonus += 0.6;
                    }
                }
                else if (facing == Facings.Side)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(550), "+ " + (int)(_FirstDamage * 0.2));
                    _AttackBonus += 0.2;

                    if (affactPolicys.Count > 0)
                    {
                        for (int i = affactPolicys.Count - 1; i >= 0; i--)
                        {
                            if (affactPolicys[i].effectType == 118)
                            {
                                textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                                _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                            }
                        }
                    }

                    if (attack.EffectListContain(30))
                    {
                        textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(30).name), " + " + (int)(_FirstDamage * 0.6));
                        _AttackBonus += 0.6;
                    }
                }
            }
        }

        // 军决策加成（针对种类，针对系列，针对组织，针对旗舰，针对无人机， 针对导弹， 针对能源盾，针对区域屏障， 针对阵营）
        if (affactPolicys.Count > 0)
        {
            // Attacker policies are matched against enemy traits. Each match adds its percentage
            // of base: usually parameter1, or parameter2 when parameter1 names a Type or
            // factionSide. With several matching policies, each adds its own line.
            for (int i = affactPolicys.Count - 1; i >= 0; i--)
            {
                if (affactPolicys[i].effectType == 84 && enemy.unit.Kind == 1)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                }
                if (affactPolicys[i].effectType == 85 && enemy.unit.Kind == 2)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                }
                if (affactPolicys[i].effectType == 86 && enemy.unit.Organism == 1)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                }
                if (affactPolicys[i].effectType == 87 && enemy.unit.Organism == 2)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                }
                if (affactPolicys[i].effectType == 88 && enemy.unit.flagShip == true)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                }
                // Types 89 and 91 compare the enemy's unit Type with parameter1 and use parameter2
                // as the percentage. Type 91 also needs a Type 6 attacker.
                if (affactPolicys[i].effectType == 89 && enemy.unit.Type == affactPolicys[i].parameter1)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter2)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter2);
                }
                if (affactPolicys[i].effectType == 90 && enemy.unit.Kind == 1 && attack.unit.Type == 6)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                }
                if (affactPolicys[i].effectType == 91 && enemy.unit.Type == affactPolicys[i].parameter1 && attack.unit.Type == 6)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter2)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter2);
                }
                // Type 92 reads the enemyShield argument, so it counts only when a shield 45 is
                // being used against this attack. Type 93 reads the enemy's own Shield 46 and is
                // cancelled by enemy effect 9, the same test the passive reduction below uses.
                if (affactPolicys[i].effectType == 92 && enemyShield != null && enemyShield.id == 45)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                }
                if (affactPolicys[i].effectType == 93 && enemy.Shield != null && enemy.Shield.id == 46 && !enemy.EffectListContain(9) )
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                }
                // Types 103 and 148 are opposite tests on the defender's factionSide against
                // parameter1: equal for 103 and not equal for 148.
                if (affactPolicys[i].effectType == 103 && defenceFaction.factionSide == affactPolicys[i].parameter1)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter2)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter2);
                }
                // Type 138 applies only when countAttack is true, meaning the damage belongs to a
                // counter.
                if (affactPolicys[i].effectType == 138 && countAttack)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter1)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter1);
                }
                if (affactPolicys[i].effectType == 148 && defenceFaction.factionSide != affactPolicys[i].parameter1)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(affactPolicys[i].name), " + " + (int)(_FirstDamage * (0.01 * affactPolicys[i].parameter2)));
                    _AttackBonus += (0.01 * affactPolicys[i].parameter2);
                }
            }
        }
        // 减伤加成（针对弹头）
        if (defencePolicys.Count > 0)
        {
            for (int i = defencePolicys.Count - 1; i >= 0; i--)
            {
                // Defender policies 104 and 106 lower the bonus by parameter2 percent when
                // parameter1 equals the weapon's damageType. Type 106 also needs a Type 6
                // attacker.
                if (defencePolicys[i].effectType == 104 && weapon.ability.damageType == defencePolicys[i].parameter1)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(defencePolicys[i].name), " - " + (int)(_FirstDamage * (0.01 * defencePolicys[i].parameter2)));
                    _AttackBonus -= (0.01 * defencePolicys[i].parameter2);
                }
                if (attack.unit.Type == 6 && defencePolicys[i].effectType == 106 && weapon.ability.damageType == defencePolicys[i].parameter1)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(defencePolicys[i].name), " - " + (int)(_FirstDamage * (0.01 * defencePolicys[i].parameter2)));
                    _AttackBonus -= (0.01 * defencePolicys[i].parameter2);
                }
            }
        }

        // Buff加成
        foreach (TroopEffect effect in attack.effectList)
        {
            // Attacker effects are scanned per instance. Several add fixed fractions, and some
            // require the attacker's Type, the weapon's ability id or damageType, or the enemy's
            // Type.
            if (effect.effect.id == 21)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(21).name), " + " + (int)(_FirstDamage * 0.3));
                _AttackBonus += 0.3;
            }
            if (effect.effect.id == 27 && attack.unit.Type == 6)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(27).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 32 && attack.unit.Type == 6)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(32).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            if (effect.effect.id == 33 && attack.unit.Type == 4)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(33).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 34 && attack.unit.Type == 6)
            {
                // Effects 34, 44, 60, 78 and 85 add a full 100% and list the whole base, which is
                // why these lines print _FirstDamage without a multiplier.
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(34).name), " + " + _FirstDamage);
                _AttackBonus += 1.0f;
            }
            if (effect.effect.id == 35 && weapon.ability.id == 1)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(35).name), " + " + (int)(_FirstDamage * 0.6));
                _AttackBonus += 0.6;
            }
            if (effect.effect.id == 37 && attack.unit.Type == 1)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(37).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 38 && attack.unit.Type == 2)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(38).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 44)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(44).name), " + " + _FirstDamage);
                _AttackBonus += 1.0f;
            }
            if (effect.effect.id == 49 && weapon.ability.damageType == 1)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(49).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 52)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(52).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 53)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(53).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            if (effect.effect.id == 55 && attack.unit.Type == 7)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(55).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            if (effect.effect.id == 60 && attack.unit.flagShip)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(60).name), " + " + _FirstDamage);
                _AttackBonus += 1.0f;
            }
            if (effect.effect.id == 61 && attack.unit.Type == 6)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(61).name), " + " + (int)(_FirstDamage * 0.3));
                _AttackBonus += 0.3;
            }
            if (effect.effect.id == 62 && weapon.ability.damageType == 2)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(62).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 64)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(64).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 65)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(65).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            if (effect.effect.id == 78)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(78).name), " + " + _FirstDamage);
                _AttackBonus += 1.0f;
            }
            // Effect 81 adds 80%, but only against an enemy whose Organism is above zero.
            if (effect.effect.id == 81 && enemy.unit.Organism > 0)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(81).name), " + " + (int)(_FirstDamage * 0.8));
                _AttackBonus += 0.8;
            }
            if (effect.effect.id == 83 && attack.unit.Type == 7)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(83).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 85 && attack.unit.Type == 7 && enemy.unit.Type == 7)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(85).name), " + " + _FirstDamage);
                _AttackBonus += 1.0f;
            }
            if (effect.effect.id == 87 && weapon.ability.id == 4)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(87).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 88 && weapon.ability.id == 12)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(88).name), " + " + (int)(_FirstDamage * 0.5f));
                _AttackBonus += 0.5f;
            }
            if (effect.effect.id == 91 && weapon.ability.damageType == 1)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(91).name), " + " + (int)(_FirstDamage * 0.4));
                _AttackBonus += 0.4;
            }
            if (effect.effect.id == 92 && weapon.ability.damageType == 3)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(92).name), " + " + (int)(_FirstDamage * 0.4));
                _AttackBonus += 0.4;
            }
            if (effect.effect.id == 93 && weapon.ability.damageType == 4)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(93).name), " + " + (int)(_FirstDamage * 0.4));
                _AttackBonus += 0.4;
            }
        }

        // 减伤Buff加成
        foreach (TroopEffect effect in enemy.effectList)
        {
            // Effect 26 on the enemy subtracts 30% of base. Effect 67 subtracts 70%, but only for
            // counter damage. Effect 75 subtracts 50% on a Type 6 enemy.
            if (effect.effect.id == 26)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(26).name), " - " + (int)(_FirstDamage * 0.3));
                _AttackBonus -= 0.3;
            }
            if (effect.effect.id == 34 && enemy.unit.Type == 6)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(34).name), " + " + _FirstDamage);
                _AttackBonus += 1.0f;
            }
            if (effect.effect.id == 67 && countAttack)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(67).name), " - " + (int)(_FirstDamage * 0.7));
                _AttackBonus -= 0.7;
            }
            if (effect.effect.id == 75 && enemy.unit.Type == 6)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(75).name), " - " + (int)(_FirstDamage * 0.5f));
                _AttackBonus -= 0.5f;
            }
        }

        // 士官加成
        if (attack.unit.Commander != null)
        {
            // Only one commander talent line can apply, because the talent checks form an else-if
            // chain and a commander has a single talent. The chip skills after it are independent,
            // so several can stack.
            if (attack.unit.Commander.talent == 21 && defenceFaction.factionSide == 3)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(21).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            else if (attack.unit.Commander.talent == 13 && defenceFaction.factionSide == 4)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(13).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            else if (attack.unit.Commander.talent == 19 && (attack.Side == Sides.PlayerAid || attack.Side == Sides.EnemyAid))
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(19).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            else if (attack.unit.Commander.talent == 30 && defenceFaction.factionSide == 1)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(30).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            else if (attack.unit.Commander.talent == 33 && defenceFaction.factionSide == 10)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(33).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            else if (attack.unit.Commander.talent == 82)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(82).name), " + " + (int)(_FirstDamage * 0.1));
                _AttackBonus += 0.1;
            }
            else if (attack.unit.Commander.talent == 93 && enemy.unit.Type == 6 )
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(93).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }

            // 追加技能
            if (attack.unit.Commander.SkillsContain(9) && enemy.unit.Type == 8)
            {
                // Skills 9 to 14 each add 10% against one specific enemy Type. Skill 61 adds 10%
                // against any enemy with Organism above zero. Skills 79 and 80 add 20% against
                // Types 12 and 13.
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(9).name), " + " + (int)(_FirstDamage * 0.1));
                _AttackBonus += 0.1;
            }
            if (attack.unit.Commander.SkillsContain(10) && enemy.unit.Type == 6)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(10).name), " + " + (int)(_FirstDamage * 0.1));
                _AttackBonus += 0.1;
            }
            if (attack.unit.Commander.SkillsContain(11) && enemy.unit.Type == 1)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(11).name), " + " + (int)(_FirstDamage * 0.1));
                _AttackBonus += 0.1;
            }
            if (attack.unit.Commander.SkillsContain(12) && enemy.unit.Type == 2)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(12).name), " + " + (int)(_FirstDamage * 0.1));
                _AttackBonus += 0.1;
            }
            if (attack.unit.Commander.SkillsContain(13) && enemy.unit.Type == 5)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(13).name), " + " + (int)(_FirstDamage * 0.1));
                _AttackBonus += 0.1;
            }
            if (attack.unit.Commander.SkillsContain(14) && enemy.unit.Type == 7)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(14).name), " + " + (int)(_FirstDamage * 0.1));
                _AttackBonus += 0.1;
            }
            if (attack.unit.Commander.SkillsContain(61) && enemy.unit.Organism > 0)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(61).name), " + " + (int)(_FirstDamage * 0.1));
                _AttackBonus += 0.1;
            }
            if (attack.unit.Commander.SkillsContain(79) && enemy.unit.Type == 12)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(79).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
            if (attack.unit.Commander.SkillsContain(80) && enemy.unit.Type == 13)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(80).name), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
        }

        // The enemy commander's skill 70 reduces damageType 8 attacks by 20% of base.
        if ( enemy.unit.Commander != null && enemy.unit.Commander.SkillsContain(70) && weapon.ability.damageType == 8)
        {
            textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetChipSkill(70).name), " - " + (int)(_FirstDamage * 0.2));
            _AttackBonus -= 0.2;
        }


        // 士气追加
        if (!enemy.unit.AblityIds.Contains(20))
        {
            // Unless the enemy has ability 20, low morale raises damage: 30 or less adds 40%, and
            // 31 to 70 adds 20%. Above 70 adds nothing.
            if (enemy.currentMorale <= 30)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(2162), " + " + (int)(_FirstDamage * 0.4));
                _AttackBonus += 0.4;
            }
            else if (enemy.currentMorale <= 70)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(2161), " + " + (int)(_FirstDamage * 0.2));
                _AttackBonus += 0.2;
            }
        }

        // The combined figure truncates base times the summed bonus. Base 100 with bonus 1.5 gives
        // 150, which the shield lines below work from.
        int _OtherChanged = (int)(_FirstDamage * _AttackBonus);

        // 盾和额外减伤
        double _DurabilityBonus = 0f;
        // Shield 45 reduces by reduceDamage percent, except against damageType 2, and only when it
        // was passed in as the chosen response. With reduceDamage 40 and 150 damage, the line
        // reads "- 60" and 90 remains.
        if (enemyShield != null && enemyShield.id == 45 && weapon.ability.damageType != 2)
        {
            _DurabilityBonus = enemyShield.reduceDamage * 0.01;
            textList.Add(LanguageCollect.Instance.GetMenuName(2105), " - " + (int)(_OtherChanged * _DurabilityBonus));
            _AttackBonus *= (1 - _DurabilityBonus);
        }
        // The enemy's own shield 46 reduces passively unless effect 9 is present. It applies
        // whether or not a response was chosen.
        if (enemy.Shield != null && enemy.Shield.id == 46 && !enemy.EffectListContain(9))
        {
            _DurabilityBonus = enemy.Shield.reduceDamage * 0.01;
            if (enemy.EffectListContain(69))
            {
                // Effect 69 makes shield 46 remove everything: the fraction becomes 1, and the
                // line lists the whole combined figure.
                _DurabilityBonus = 1.0f;
                textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(69).name), " - " + _OtherChanged);
            }
            else
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(2106), " - " + (int)(_OtherChanged * _DurabilityBonus));
                
            }
            _AttackBonus *= (1-_DurabilityBonus);
        }

        // This is the damage left after the shield fraction, truncated. With no shield the
        // fraction is 0 and the value equals the combined figure.
        int _DurabilityChanged = (int)(_OtherChanged * (1 - _DurabilityBonus));

        // 兵士限制
        if (enemy.unit.Team)
        {
            // For a Team enemy the per-hit cap is a third of MaxPower, rounded up: MaxPower 100
            // gives 33 with remainder 1, so the cap is 34.
            int _AreaDefence = enemy.MaxPower / 3;

            if (enemy.MaxPower % 3 > 0)
            {
                _AreaDefence++;
            }

            // The cap applies only when the weapon's base damage exceeds it. Then the damage is
            // limited to the lower of the cap and currentPower. With a cap of 34, 90 damage and 20
            // current power, the line reads "- 70" and 20 remains.
            if (weapon.ability.damage > _AreaDefence)
            {
                if (_AreaDefence > enemy.currentPower)
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(3928), " - " + (_DurabilityChanged - enemy.currentPower));
                    _DurabilityChanged = enemy.currentPower;
                }
                else
                {
                    textList.Add(LanguageCollect.Instance.GetMenuName(3928), " - " + (_DurabilityChanged - _AreaDefence));
                    _DurabilityChanged = _AreaDefence;
                }
            }
        }
        else
        {
            // For other enemies the damage is limited only by currentPower. 90 damage against 70
            // power lists "- 20".
            if (_DurabilityChanged > enemy.currentPower)
            {
                textList.Add(LanguageCollect.Instance.GetMenuName(3928), " - " + (_DurabilityChanged - enemy.currentPower));
                _DurabilityChanged = enemy.currentPower;
            }
        }

        // 护盾类
        if (enemy.EffectListContain(63))
        {
            // Enemy effect 63, or shield 47 against damageType 3, or shield 48 against damageType
            // 4, lists the whole remaining damage as removed. Only the first matching case is
            // listed.
            textList.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(63).name), " - " + _DurabilityChanged);
        }
        else if (enemyShield != null && enemyShield.id == 47 && weapon.ability.damageType == 3)
        {
            textList.Add(LanguageCollect.Instance.GetMenuName(2107), " - " + _DurabilityChanged);
        }
        else if (enemyShield != null && enemyShield.id == 48 && weapon.ability.damageType == 4)
        {
            textList.Add(LanguageCollect.Instance.GetMenuName(2108), " - " + _DurabilityChanged);
        }


        // The returned list always starts with the GetDamage total and the base damage, with every
        // reduction line after any bonus lines.
        return textList;
    }

    /// <summary>
    /// 动力源转换长度
    /// </summary>
    private int PowerToLength(int power)
    {
        // Maps a power value to a bar width, with less width per point as power grows and a cap of
        // 128. 800 gives 800 / 25 = 32. 1500 gives 40 + 500 / 33 = 55. 2500 gives 73 + 500 / 40 =
        // 85. 3500 gives 98 + 500 / 50 = 108.
        int _Long = 0;
        if( power > 1000)
        {
            _Long += 40;
            if (power > 2000)
            {
                _Long += 33;
                if (power > 3000)
                {
                    _Long += 25;
                    if (power > 4000)
                    {
                        _Long += 20;
                        // Above 4000 each 100 power adds one unit on top of 118. 5000 gives 128,
                        // and anything larger is clamped back to 128 below.
                        _Long += (power - 4000) / 100;
                    }
                    else
                    {
                        _Long += (power - 3000) / 50;
                    }
                }
                else
                {
                    _Long += (power - 2000) / 40;
                }
            }
            else
            {
                _Long += (power - 1000) / 33;
            }
        }
        else
        {
            _Long = power / 25;
        }
        // The clamp keeps every power bar within 128 units, the same limit used for morale bars.
        if(_Long > 128 )
        {
            _Long = 128;
        }
        return _Long;
    }

    /// <summary>
    /// 能源转换长度
    /// </summary>
    private int EnergyToLength(int energy)
    {
        // Maps an energy value to a bar width in steps, like PowerToLength. 600 gives 600 / 20 =
        // 30. 1500 gives 50 + 500 / 40 = 62. 2500 gives 75 + 500 / 50 = 85. 3500 gives 95 + 500 /
        // 67 = 102. 4500 gives 110 + 500 / 100 = 115.
        int _Long = 0;
        if (energy > 1000)
        {
            _Long += 50;
            if (energy > 2000)
            {
                _Long += 25;
                if (energy > 3000)
                {
                    _Long += 20;
                    if (energy > 4000)
                    {
                        _Long += 15;
                        if (energy > 5000)
                        {
                            _Long += 10;
                            _Long += (energy - 4000) / 200;
                        }
                        else
                        {
                            _Long += (energy - 4000) / 100;
                        }
                    }
                    else
                    {
                        _Long += (energy - 3000) / 67;
                    }
                }
                else
                {
                    _Long += (energy - 2000) / 50;
                }
            }
            else
            {
                _Long += (energy - 1000) / 40;
            }
        }
        else
        {
            // Up to 1000 energy, each 20 points gives one unit, so 1000 maps to 50, where the next
            // step starts.
            _Long = energy / 20;
        }
        // Energy bars share the 128 cap with power and morale bars, so the three bars stay within
        // the same width.
        if (_Long > 128)
        {
            _Long = 128;
        }
        return _Long;
    }
}
