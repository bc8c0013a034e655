/*
 * Fills one effect row with the effect's localized name, a remaining-turns label shown only at
 * three turns or fewer (menu text 151 for one turn, 152 for two or three), and a hover tip
 * carrying the effect id and time.
 */
using UnityEngine;
using UnityEngine.UI;

public class TroopEffectShow : MonoBehaviour
{
    public Text effectName, lastTurn;
    public void Show(TroopEffect effect)
    {
        UnitEffect e = effect.effect;
        int time = effect.time;
        effectName.text = LanguageCollect.Instance.GetMenuName(e.name);
        lastTurn.gameObject.SetActive(time <= 3);
        if (time == 1)
            lastTurn.text = time + LanguageCollect.Instance.GetMenuName(151);
        else if (time <= 3)
            lastTurn.text = time + LanguageCollect.Instance.GetMenuName(152);
        GetComponent<HoverTipController>().SetData(TipType.Effect, e.id, time);
    }

}
