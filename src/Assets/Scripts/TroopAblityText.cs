/*
 * Shows a short banner label for a weapon, shield or ability, then removes itself. Each coroutine
 * collapses the background to zero width, sets its colour and text, tweens it open over 0.5 s and
 * destroys its own game object after 1 s. Because of that, an instance can run only one show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// UGUI文本展示
/// </summary>
public class TroopAblityText : MonoBehaviour
{
    public Image menuColor;             //背景
    public Text ablityName;             //名称

    public IEnumerator ShowWeapon(Troop troop, Weapon weapon)
    {
        // Zero x scale makes the later ScaleTo to 1 open the banner sideways.
        menuColor.rectTransform.localScale = new Vector3(0f, 1f, 1f);

        // One colour for Player and PlayerAid, another for every other side.
        if (troop.Side == Sides.Player || troop.Side == Sides.PlayerAid)
        {
            menuColor.color = new Color32(87, 138, 254, 255);
        }
        else
        {
            menuColor.color = new Color32(242, 75, 37, 255);
        }

        ablityName.text = weapon.Name;

        menuColor.rectTransform.ScaleTo(new Vector3(1f, 1f, 1f), 0.5f);

        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    public IEnumerator ShowShield(Troop troop, UnitWeapon weapon)
    {
        menuColor.rectTransform.localScale = new Vector3(0f, 1f, 1f);

        // Shields get a neutral colour whatever the side, and their text comes through
        // LanguageCollect, whereas ShowWeapon uses weapon.Name directly.
        menuColor.color = new Color32(127, 127, 127, 255);
        ablityName.text = LanguageCollect.Instance.GetMenuName(weapon.name);

        menuColor.rectTransform.ScaleTo(new Vector3(1f, 1f, 1f), 0.5f);
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    public IEnumerator ShowAblity(Troop troop, UnitAbility ablity)
    {
        menuColor.rectTransform.localScale = new Vector3(0f, 1f, 1f);

        if (troop.Side == Sides.Player || troop.Side == Sides.PlayerAid)
        {
            menuColor.color = new Color32(87, 138, 254, 255);
        }
        else
        {
            menuColor.color = new Color32(242, 75, 37, 255);
        }

        ablityName.text = LanguageCollect.Instance.GetMenuName(ablity.name);

        menuColor.rectTransform.ScaleTo(new Vector3(1f, 1f, 1f), 0.5f);

        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
