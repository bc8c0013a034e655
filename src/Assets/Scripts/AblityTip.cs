/*
 * Shows the hover tip for a unit ability, looked up by its id.
 */
using UnityEngine;

public class AblityTip : UnitAblityTip
{
    public override void Show(int id, int dir)
    {
        Show(Informations.Instance.GetUnitAbility(id), dir);
    }
}
