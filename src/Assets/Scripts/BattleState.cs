/*
 * Base class for battle states; Awake caches the BattleController on the same GameObject as owner.
 */
using UnityEngine;
using I2.Loc;

public class BattleState : State
{
    protected BattleController owner;

    protected virtual void Awake()
    {
        owner = GetComponent<BattleController>();
    }
}
