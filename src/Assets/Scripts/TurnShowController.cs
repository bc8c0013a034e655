/*
 * Shows whose turn it is: reads the side at bCtrl.currentSide in bCtrl.sideTurn, takes that side's
 * faction flag and commander, and writes the commander name and the turn count into localized
 * templates.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnShowController : MonoBehaviour
{
    public ImageController flag;
    public Text fleetName, turnNum;
    public BattleController bCtrl;

    public void Show()
    {
        // Defaults: if the side matches no case, the faction from Controller.playFaction and
        // commander id 0 are used.
        int comId = 0;
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        switch (bCtrl.sideTurn[bCtrl.currentSide])
        {
            case Sides.Player:
                f = Informations.Instance.GetFaction(bCtrl.playerFactionId);
                // When a side has no fleet, the faction's officer is shown as the commander.
                if (bCtrl.playerFleet != null)
                    comId = bCtrl.playerFleet.commander;
                else
                    comId = f.officer;
                break;
            case Sides.PlayerAid:
                f = Informations.Instance.GetFaction(bCtrl.playerAidFactionId);
                if (bCtrl.playerAidFleet != null)
                    comId = bCtrl.playerAidFleet.commander;
                else
                    comId = f.officer;
                break;
            case Sides.Enemy:
                f = Informations.Instance.GetFaction(bCtrl.enemyFactionId);
                if (bCtrl.enemyFleet != null)
                    comId = bCtrl.enemyFleet.commander;
                else
                    comId = f.officer;
                break;
            case Sides.EnemyAid:
                f = Informations.Instance.GetFaction(bCtrl.enemyAidFactionId);
                if (bCtrl.enemyAidFleet != null)
                    comId = bCtrl.enemyAidFleet.commander;
                else
                    comId = f.officer;
                break;
        }
        int fid = f.factionFlag;
        flag.Show(fid);
        // Menu text 603 takes the commander's localized name as its argument, and 543 takes the
        // turn count.
        fleetName.text = LanguageCollect.Instance.GetMenuName(603, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(comId).name));
        turnNum.text = LanguageCollect.Instance.GetMenuName(543, bCtrl.turnCount.ToString());
    }

}
