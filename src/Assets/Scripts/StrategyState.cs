/*
 * Base state that caches the sibling StrategyController in owner for subclasses.
 */
using UnityEngine;

public class StrategyState : State
{
    protected StrategyController owner;

    /// <summary>
    /// Overrides must call base.Awake, or owner stays null.
    /// </summary>
    protected virtual void Awake()
    {
        owner = GetComponent<StrategyController>();
    }
}
